/*
 * Checks that a GPS fix opens the nearby-trex notifier only when it should. Each test gets a phone
 * at the main menu from Seen.Menu, feeds positions with the gps command and reads the notifier
 * rows, nearest first, through Seen's helpers. The second test relies on lookups being skipped
 * within five seconds of the previous one, and for an unchanged position.
 */
using System.Linq;
using Xunit;

namespace EvveNix.Tests
{
    public class NotifierTests
    {
        [Fact]
        public void AFixNearTrexesOpensTheNotifierNearestFirstAndSelectingOneOpensIt()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                foreach (string c in new[] { "pick lvTrexCategories 2", "row lvTrexListings 0 Generic_buttonSelecttrex", "back", "back" }) phone.Run(c);
                // This fix sits on the first trex, so that trex lists at 0.00 mi and the next one
                // at 0.43 mi.
                phone.Run("gps 39.18108 -94.4881");
                string screen = phone.WaitFor("== GeoTrexpeditionNotifierView");
                Assert.Equal(new[] { "Courthouse Square Walk", "Pioneer Trails Loop" }, Seen.Trexes(screen).Take(2));
                Assert.Equal(new[] { "0.00 mi", "0.43 mi" }, Seen.Values(screen, "labelDistance").Take(2));
                Assert.Contains("== MainSubMenu", phone.Run("tap buttonDone"));

                // Waiting five seconds gets past the interval between lookups, so the next,
                // distant fix is looked up.
                phone.Run("wait 5");
                phone.Run("gps 39.35281 -94.346346");
                Assert.Equal("Jesse James Bank", Seen.Trexes(phone.WaitFor("== GeoTrexpeditionNotifierView"))[0]);
                Assert.Contains("labelShortDescription [TextView] \"Jesse James Bank\"", phone.Run("row lvTrexNearBy 0 buttonSelectTrex"));
            }
        }

        [Fact]
        public void NoNotifierOpensWhenTheUserHasNotMovedOrHasTurnedAutoNotifyOff()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                // a move within 5 seconds of the last lookup (here one that found nothing) is not looked up
                phone.Run("gps 10 10");
                phone.Run("gps 39.1811 -94.4881");
                // The menu still shows after five seconds, so the skipped move stays skipped.
                Assert.Contains("== MainSubMenu", phone.Run("wait 5"));
                phone.Run("gps 39.18108 -94.4881");
                phone.WaitFor("== GeoTrexpeditionNotifierView");
                phone.Run("tap buttonDone");
                // The same position again opens nothing within two seconds.
                phone.Run("gps 39.18108 -94.4881");
                Assert.Contains("== MainSubMenu", phone.Run("wait 2"));

                phone.Run("tap buttonSettings");
                // Turning auto-notify off shows an unticked box, and a later distant fix opens
                // nothing.
                Assert.Contains("checkbox_unchecked.png", phone.Run("tap buttonAutoNotify"));
                phone.Run("tap buttonDone");
                phone.Run("gps 39.35281 -94.346346");
                Assert.Contains("== MainSubMenu", phone.Run("wait 2"));
            }
        }
    }
}
