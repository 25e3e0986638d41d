/*
 * Checks sound, video and recording on the device stub by reading the [media] lines that the stub
 * prints onto each screen. Each test opens the first History trex, whose GUID the Courthouse
 * constant holds. Expected URLs are built from the server's address, and expected files from the
 * phone's data folder. Sound and video come from the server's media folder, while the recording
 * test writes into the data folder itself.
 */
using System.IO;
using Xunit;

namespace EvveNix.Tests
{
    public class MediaTests
    {
        /// <summary>
        /// The trex's GUID names both its temporary video file and its recording on the device.
        /// </summary>
        const string Courthouse = "7E000000-0000-4000-8000-000000000001";

        /// <summary>Opens the first trex of the History listing (Courthouse Square Walk: sound and video).</summary>
        static string OpenTrex(Phone phone)
        {
            MapTests.History(phone);
            // Taps the select button of listing row 0 and returns the trex page.
            return phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex");
        }

        [Fact]
        public void ATrexSoundPlaysFromTheServerWithThePauseArtAndATapPausesIt()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                // Before any tap, the sound button shows the play art.
                Assert.Contains("buttonSound [ImageButton] bg=themes/standard/button_play_iphone.png", OpenTrex(phone));
                phone.Run("tap buttonSound");
                // Playing streams from the server URL, not from a local copy, and swaps the art to
                // pause.
                string playing = phone.WaitFor("[media] playing " + server.Url + "/media/courthouse.mp3");
                Assert.Contains("buttonSound [ImageButton] bg=themes/standard/button_pause_iphone.png", playing);

                // A second tap pauses the same URL and restores the play art.
                string paused = phone.Run("tap buttonSound");
                Assert.Contains("[media] paused " + server.Url + "/media/courthouse.mp3", paused);
                Assert.Contains("buttonSound [ImageButton] bg=themes/standard/button_play_iphone.png", paused);

                phone.Run("tap buttonSound");
                // The third tap resumes playback, and this wait lets the sound reach its end. A
                // tap after that starts it again.
                phone.WaitFor("[media] stopped " + server.Url + "/media/courthouse.mp3");   // played to its end
                Assert.Contains("[media] playing " + server.Url + "/media/courthouse.mp3", phone.Run("tap buttonSound"));

                // a stop's sound; leaving the stop, then the trex, lets go of each player
                phone.Run("tap buttonContinue");
                phone.WaitFor("v1_lblDescription");
                phone.Run("tap v1_buttonImage");
                phone.Run("tap buttonSound");
                phone.WaitFor("[media] playing " + server.Url + "/media/steps.mp3");
                // Exiting the stop must print no further line about the stop's sound.
                Assert.DoesNotContain("steps.mp3", phone.Run("tap buttonExitGeoTrex"));
                phone.Run("tap buttonExit");
                Assert.DoesNotContain("[media]", phone.Run("tap buttonCancel"));
            }
        }

        [Fact]
        public void ATrexVideoIsWrittenToTheTempFolderPlayedAndClosedWhenDone()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, data))
            {
                OpenTrex(phone);
                phone.Run("tap buttonMovie");
                // The video is copied to tmp/<GUID>.mp4 under the phone's data folder and played
                // from that file URL.
                string file = Path.Combine(data, "tmp", Courthouse + ".mp4");
                string video = phone.WaitFor("[media] playing file://" + file);
                Assert.Contains("== MediaPlayer", video);
                // The copy must match the server's file byte for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.DataDir, "media", "courthouse.mp4")), File.ReadAllBytes(file));
                // Within 15 seconds the player finishes and the trex page returns.
                Assert.Contains("== GeoTrexpedition", phone.WaitFor("== GeoTrexpedition", 15));

                // no saved copy of this trex on the device: the screen closes
                string local = phone.Run("start MediaPlayer GUID=" + Courthouse + " FromLocalDB=true");
                Assert.Contains("== GeoTrexpedition", local);
                Assert.DoesNotContain("[progress]", local);

                // the server is gone: the wait closes and the user is told
                server.Dispose();
                phone.Run("tap buttonMovie");
                // Up to 30 one-second waits are allowed for the alert to appear.
                Assert.DoesNotContain("[progress]", phone.WaitFor("== AlertWindow", 30));
            }
        }

        [Fact]
        public void TheScrollersSoundAndVideoButtonsPlayTheShownStopsMedia()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                OpenTrex(phone);
                phone.Run("tap buttonContinue");
                // Continue opens the scroller on its first stop, Courthouse Steps, whose sound and
                // video are steps.mp3 and steps.mp4 on the server.
                Assert.Contains("v1_lblDescription [TextView] \"Courthouse Steps\"", phone.WaitFor("v1_lblDescription"));
                Assert.Contains("[media] playing " + server.Url + "/media/steps.mp3", phone.Run("tap buttonSound"));
                Assert.Contains("[media] playing " + server.Url + "/media/steps.mp4", phone.Run("tap buttonVideo"));
            }
        }

        [Fact]
        public void ARecordingMakesTheTrexsFileAndPlayPlaysIt()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, data))
            {
                OpenTrex(phone);
                // Recordings go to <GUID>.3gpp directly in the data folder, not in tmp.
                string file = Path.Combine(data, Courthouse + ".3gpp");
                Assert.Contains("== AudioRecorderViewController", phone.Run("start AudioRecorderViewController"));
                // Record taps alternate between starting and stopping. The second start writes the
                // same file again.
                Assert.Contains("[media] recording " + file, phone.Run("tap buttonRecord"));
                Assert.DoesNotContain("[crash]", phone.Run("tap buttonRecord"));
                Assert.Contains("[media] recording " + file, phone.Run("tap buttonRecord"));   // a second recording
                Assert.DoesNotContain("[crash]", phone.Run("tap buttonRecord"));
                // Play and pause act on the file just recorded.
                Assert.Contains("[media] playing " + file, phone.Run("tap buttonPlay"));
                Assert.Contains("[media] paused " + file, phone.Run("tap buttonPause"));
                string left = phone.Run("tap buttonCancel");
                Assert.Contains("== GeoTrexpedition", left);
                Assert.DoesNotContain("[media]", left);   // the recorder and its player let go
            }
        }
    }
}
