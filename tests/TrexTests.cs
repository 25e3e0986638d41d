/*
 * Drives trex pages end to end: rating and comments by a signed-in user, a guest walking a trex's
 * stops as GPS positions change, and event reminders. Run splits a newline-separated script into
 * commands. Scalar queries or edits the server database, both to check results and to set up
 * events before a phone starts. The reminder test builds a Device.Phone in process, points
 * Globals.wsURL at the server and starts the event check itself through Globals.geoTrexEvents,
 * waiting on screens with a loop of its own.
 */
using System;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    // The in-process phone holds the app's statics: nothing else may run beside it.
    [CollectionDefinition("TrexTests", DisableParallelization = true)]
    public class TrexTestsCollection { }

    // Open a trex (page, info, rating, comments); walk its stops (tiles, stop page, reminders).
    [Collection("TrexTests")]
    public class TrexTests
    {
        const string Trex = "7E000000-0000-4000-8000-000000000001", Alice = "A11CE000-0000-4000-8000-000000000001";
        /// <summary>
        /// Picks the category at index 2 and selects the trex in listing row 0. Each line is one
        /// command for Run.
        /// </summary>
        const string Path0 = "pick lvTrexCategories 2\nrow lvTrexListings 0 Generic_buttonSelecttrex";

        /// <summary>
        /// Unlike SignInTests.Run, this takes one string and splits it at newlines, so scripts such
        /// as Path0 can be joined with more commands.
        /// </summary>
        static string Run(Phone phone, string commands) { foreach (string c in commands.Split('\n')) phone.Run(c); return phone.Screen; }

        /// <summary>
        /// Same pattern as SignInTests.Sql. It is used here to count rows and to run UPDATE and
        /// INSERT statements, whose result is ignored.
        /// </summary>
        static object Scalar(TestServer server, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.DataDir, "server.db3")))
            {
                c.Open();
                using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ASignedInUserRatesATrexAndItsCommentsShowTheRating()
        {
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
                {
                    // Signs in as alice so rating is allowed. The guest test gets the sign-in
                    // alert instead.
                    SignInTests.LogIn(phone, "alice123");
                    // Opens row 1 rather than row 0 of that category, so the website check can
                    // tell this trex's data from the first one's.
                    string screen = Run(phone, "tap buttonSelectATrex\npick lvTrexCategories 2\nrow lvTrexListings 1 Generic_buttonSelecttrex");
                    Assert.Contains("labelShortDescription [TextView] \"Pioneer Trails Loop\"", screen);
                    Assert.Contains("textLongDescription [TextView] \"Pioneer Trails Loop is a history trex", screen);
                    screen = Run(phone, "tap buttonAdditionalInfo\ntap textPhoneNumber");
                    Assert.Contains("textWebsite [TextView] \"http://www.example.com/trex/2\"", screen);   // this trex's, not the first listed
                    // Tapping the phone number must raise a CALL intent for that number, shown in
                    // the screen dump.
                    Assert.Contains("[intent] android.intent.action.CALL tel:816-555-1001", screen);
                    screen = Run(phone, "tap buttonDone\ntap buttonRating\ntap buttonRating4\ntype textComments Lovely square\ntap buttonRate");
                    Assert.Contains("== GeoTrexpedition", screen);
                    screen = Run(phone, "back\nrow lvTrexListings 1 Generic_buttonUserComments");
                    // Cuts the text between row 0: and row 1:, so the checks below apply to the
                    // first comment only. This needs both markers on screen, or IndexOf returns -1
                    // and Substring throws.
                    string row = screen.Substring(screen.IndexOf("row 0:"), screen.IndexOf("row 1:") - screen.IndexOf("row 0:"));
                    Assert.Contains("\"Lovely square\"", row);
                    Assert.Contains("\"alice\"", row);
                    // Splitting on star_active gives one more piece than there are matches, so 4
                    // active stars give 5 pieces.
                    Assert.Equal(4, row.Split(new[] { "star_active" }, StringSplitOptions.None).Length - 1);
                    server.Dispose();   // the comments call fails: an empty list, the dialog hidden
                    screen = Run(phone, "tap buttonDone\nrow lvTrexListings 1 Generic_buttonUserComments\nwait 2");
                    Assert.Contains("== GeoTrexpeditionUserComments", screen);
                    Assert.DoesNotContain("[progress]", screen);
                }
                // The database file is read directly, so this count still works after
                // server.Dispose. It expects exactly one log row for alice on the second trex.
                Assert.Equal(1L, Scalar(server, "SELECT COUNT(*) FROM MyGeoTrex_Users_Logs_TrexMain WHERE UserID = '" + Alice + "' AND TrexMainGUID = '" + "7E000000-0000-4000-8000-000000000002" + "'"));
            }
        }

        [Fact]
        public void AGuestWalksTheStopsNearestFirstFiltersThemAndOpensOne()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                phone.WaitFor("== MainSubMenu");
                // A guest who taps rating gets the sign-in alert rather than the rating screen.
                Assert.Contains("textViewBody [TextView] \"You must sign in", Run(phone, Path0 + "\ntap buttonRating"));
                Run(phone, "tap buttonNo\ntap buttonContinue");
                // Waits for both the distance label and the tile image, so the asserts below never
                // run with only one of them on screen.
                string screen = Seen.Until(phone, x => x.Contains("v4_lblDistance") && x.Contains("v1_Background [ImageView] bg=(image"));
                Assert.Contains("v1_lblDescription [TextView] \"Courthouse Steps\"", screen);
                Assert.Contains("v4_lblDistance [TextView] \"0.50 mi\"", screen);
                Assert.Contains("v1_Background [ImageView] bg=(image", screen);   // the icon fetched for the tile
                // The new position brings Blacksmith Shop into the fourth tile at 0.61 mi.
                screen = Run(phone, "gps 39.18 -94.49");
                Assert.Contains("v4_lblDescription [TextView] \"Blacksmith Shop\"", screen);
                Assert.Contains("v4_lblDistance [TextView] \"0.61 mi\"", screen);
                // the slider's place survives a location update; after auto scroll is back, updates redraw the tiles again
                Run(phone, "tap buttonAutoScroll\nseek seekBarScroll 2");
                // With auto scroll off, the first tile stays on Courthouse Steps after the new
                // position.
                Assert.Contains("v1_lblDescription [TextView] \"Courthouse Steps\"", Run(phone, "gps 39.181 -94.489"));
                screen = Run(phone, "tap buttonAutoScroll\ngps 39.18 -94.49");
                Assert.Contains("v4_lblDescription [TextView] \"Blacksmith Shop\"", screen);
                Assert.Contains("v4_lblDistance [TextView] \"0.61 mi\"", screen);
                // The level 2 filter shows Pioneer Spring and leaves out Courthouse Steps.
                screen = Run(phone, "tap buttonLevel2");
                Assert.Contains("v3_lblDescription [TextView] \"Pioneer Spring\"", screen);
                Assert.DoesNotContain("Courthouse Steps", screen);
                // Searching for Bank leaves one tile, so only v1 is filled.
                screen = Run(phone, "tap buttonSearch\ntype textSearch Bank");
                Assert.Contains("v1_lblDescription [TextView] \"Old Bank Corner\"", screen);
                Assert.DoesNotContain("v2_lblDescription", screen);
                screen = Run(phone, "tap v1_buttonImage");
                Assert.Contains("== GeoTrexpeditionItems", screen);
                Assert.Contains("labelLongDescription [TextView] \"Stop 2: Old Bank Corner.", screen);
                Assert.DoesNotContain("[crash]", Run(phone, "tap buttonExitGeoTrex\ntap buttonExit\nback\ngps 39.181 -94.489"));   // the scroller let go of the GPS
                Run(phone, "row lvTrexListings 1 Generic_buttonSelecttrex\ntap buttonContinue");   // Pioneer Trails Loop has no events
                // Passes once the progress marker is gone, which Seen.Until waits for.
                Assert.DoesNotContain("[progress]", Seen.Until(phone, x => !x.Contains("[progress]")));
            }
        }

        [Fact]
        public void AReminderComesOnlyAtItsMinutesAndYesOpensItsStop()
        {
            using (var server = TestServer.Start())
            {
                // The seed event is due in 5 minutes (a reminder minute), a second one in 3 (not one), a monthly one in 5 but on yesterday's day of the month.
                Scalar(server, "UPDATE MyGeoTrex_Trex_Main_Items_Events SET TimeOfDay = strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '+310 seconds') WHERE TrexMainGUID = '" + Trex + "'");
                // E2 takes the seed row's trex and language with its own item, Occurs 0 and a time
                // 190 seconds ahead, a little over three minutes.
                Scalar(server, "INSERT INTO MyGeoTrex_Trex_Main_Items_Events (GUID, TrexMainGUID, TrexMainItemsGUID, Language, Description, Duration, Occurs, DaysOfWeek, TimeOfDay) " +
                    "SELECT 'E2', TrexMainGUID, '5D2E6864-3F35-53FA-900C-C926959E4C5A', Language, 'Clock chimes', 60, 0, 127, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '+190 seconds') FROM MyGeoTrex_Trex_Main_Items_Events WHERE TrexMainGUID = '" + Trex + "'");
                // E3 copies an existing event's item, end date and time of day, and changes its
                // description, Occurs and start date.
                Scalar(server, "INSERT INTO MyGeoTrex_Trex_Main_Items_Events (GUID, TrexMainGUID, TrexMainItemsGUID, Language, Description, Duration, Occurs, DaysOfWeek, StartDate, EndDate, TimeOfDay) " +
                    "SELECT 'E3', TrexMainGUID, TrexMainItemsGUID, Language, 'Market day', 60, 3, 127, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 day'), EndDate, TimeOfDay FROM MyGeoTrex_Trex_Main_Items_Events WHERE GUID = '7CB9676D-E21A-528E-8CE6-9A315674D48B'");
                // The in-process phone reaches the server through this static instead of an
                // argument to Phone.Start.
                Globals.wsURL = server.Url + "/Service.asmx";
                var phone = new Device.Phone(MonoProcess.NewFolder());
                // Makes up to 40 one-second waits and returns the first screen that holds the
                // text, or the last screen after 40 tries.
                Func<string, string> until = text => { string s = ""; for (int i = 0; i < 40 && !s.Contains(text); i++) s = phone.Run("wait 1"); return s; };
                phone.Start();
                until("== MainSubMenu");
                foreach (string c in (Path0 + "\ntap buttonContinue").Split('\n')) phone.Run(c);
                // Waits up to 20 seconds for the events object to exist and its timer to be on, so
                // TestEvent runs only once reminders are active.
                for (int i = 0; i < 20 && !(Globals.geoTrexEvents != null && Globals.geoTrexEvents.timer.Enabled); i++) phone.Run("wait 1");
                // TestEvent runs on a pool thread, so this thread can keep moving the phone on
                // until the alert appears.
                ThreadPool.QueueUserWorkItem(o => Globals.geoTrexEvents.TestEvent());
                string screen = until("== AlertWindow");
                Assert.Contains("Bank robbery re-enactment at Old Bank Corner starts in 5 minutes", screen);
                phone.Run("tap buttonYes");
                screen = until("== GeoTrexpeditionItems");
                Assert.Contains("labelShortDescription [TextView] \"Old Bank Corner\"", screen);
                // E2, three minutes away, must bring no prompt even after two more seconds.
                Assert.DoesNotContain("Clock chimes", screen + phone.Run("wait 2"));
                ThreadPool.QueueUserWorkItem(o => Globals.geoTrexEvents.TestEvent());
                // A second TestEvent run must still raise no Market day within three seconds.
                Assert.DoesNotContain("Market day", screen + phone.Run("wait 3"));
                // Backs out of the stop and trex pages before the test ends.
                foreach (string c in "tap buttonExitGeoTrex\ntap buttonExit\nback".Split('\n')) phone.Run(c);
            }
        }
    }
}
