/*
 * Checks app start-up: the main menu built from the server's categories, a second start that
 * reuses the codes saved by the first, and a first start with no server. The second-start test
 * compares the menu part of both screens. It then reads the app's errors.txt in the shared data
 * folder to see which modified date the last start sent for the codes.
 */
using System.IO;
using Xunit;

namespace EvveNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheLauncherOpensTheMainMenuWithTheServersCategories()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                string screen = phone.WaitFor("== MainSubMenu");

                Assert.Contains("lblSelectATrex [TextView] \"Select a Trex\"", screen);
                Assert.Contains("DataEntry_labelRejectReason [TextView] \"History\"", screen);
                Assert.Contains("DataEntry_textViewSearchBy [TextView] \"Parks, trails and lakes\"", screen);
                // The server's category data fills the menu cells, including the 24/24 count.
                Assert.Contains("TrexCellGeneral_editTextUD2Text [TextView] \"24/24\"", screen);
            }
        }

        [Fact]
        public void ASecondStartAsksOnlyForNewerCodesAndShowsTheSameMenu()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                string first;
                using (var phone = Phone.Start(server, data)) first = phone.WaitFor("== MainSubMenu");
                using (var phone = Phone.Start(server, data))
                {
                    string second = phone.WaitFor("== MainSubMenu");
                    // Compares from the MainSubMenu marker onward, so any text before the menu
                    // heading does not count.
                    Assert.Equal(first.Substring(first.IndexOf("== MainSubMenu")), second.Substring(second.IndexOf("== MainSubMenu")));
                }
            }
            string log = File.ReadAllText(Path.Combine(data, "errors.txt"));
            // LastIndexOf picks the entry written by the second start. Only that entry's first
            // line is checked for 1900, and the log from there on must show the update step.
            string secondStart = log.Substring(log.LastIndexOf("THE VALUE SENT FOR MGT_CODES ModifiedDate"));
            Assert.DoesNotContain("1900", secondStart.Substring(0, secondStart.IndexOf('\n')));
            Assert.Contains("Retreive updated Base Codes", secondStart);
        }

        [Fact]
        public void AFirstStartWithoutTheServerAsksForAConnection()
        {
            // A null server with a new folder means nothing was ever downloaded, so an alert
            // asking for a connection appears.
            using (var phone = Phone.Start(null, MonoProcess.NewFolder()))
            {
                string screen = phone.WaitFor("== AlertWindow", 20);
                Assert.Contains("GEN_RequiredToConntect1stTime", screen);
                // Dismissing the alert must not crash the app.
                Assert.DoesNotContain("[crash]", phone.Run("tap buttonNo"));
            }
        }
    }
}
