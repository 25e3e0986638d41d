/*
 * Drives the app through a scripted phone against a test server and checks browsing by reading the
 * text dump of the screen. The Seen helpers pull TextView values out of that dump by id, poll it
 * until a condition holds, and open the app at its main menu or sign in. The three tests use these
 * helpers to check three things: a category's paging, distances and featured list; the city
 * search; and the list of the signed-in user's own trexes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    static class Seen
    {
        /// <summary>
        /// Matches lines made of two spaces, the id, " [TextView] " and a quoted text, and gives
        /// the texts in screen order. The id goes into the pattern unescaped, so it may itself be a
        /// pattern, as in Trexes.
        /// </summary>
        public static string[] Values(string screen, string id) =>
            Regex.Matches(screen, "  " + id + @" \[TextView\] ""([^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Matches both labelDescriptionShort and Generic_labelDescriptionShort, so trex names are
        /// found whichever of the two cell ids the list uses.
        /// </summary>
        public static string[] Trexes(string screen) => Values(screen, "(?:Generic_)?labelDescriptionShort");

        public static object Scalar(string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + db))
            using (var cmd = new SqliteCommand(sql, c)) { c.Open(); return cmd.ExecuteScalar(); }
        }

        /// <summary>
        /// Polls up to 30 times, sending "wait 1" between looks, and returns the last screen even
        /// if done never became true, so the caller's assertion reports the failure.
        /// </summary>
        public static string Until(Phone phone, Func<string, bool> done)
        {
            string screen = phone.Run("screen");
            for (int i = 0; i < 30 && !done(screen); i++) screen = phone.Run("wait 1");
            return screen;
        }

        public static Phone Menu(TestServer server, string data = null)
        {
            // Uses a fresh data folder unless one is given, and returns only once the first list
            // row appears, so the menu list has loaded.
            var phone = Phone.Start(server, data ?? MonoProcess.NewFolder());
            phone.WaitFor("    row 0:");
            return phone;
        }

        public static void SignIn(Phone phone)
        {
            foreach (string c in new[] { "tap buttonEvveNix", "type textusername alice", "type textpass alice123", "tap btnLogin" }) phone.Run(c);
            phone.WaitFor("== MainSubMenu");
        }
    }

    public class BrowseTests
    {
        [Fact]
        public void ACategoryListsItsTrexesNearestFirstPagesOnScrollAndShowsTheFeatured()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                string screen = phone.Run("pick lvTrexCategories 2");
                // The first page holds 20 trexes, and the nearest one comes first.
                Assert.True(Seen.Trexes(screen).Length == 20 && Seen.Trexes(screen)[0] == "Courthouse Square Walk");
                var miles = Seen.Values(screen, "TrexMap_Footer_labelSelectedTrexDistance").Select(d => double.Parse(d.Replace(" mi", ""))).ToArray();
                // Distances are shown as text such as "0.25 mi", and the shown list must already
                // be in ascending order.
                Assert.True(miles[0] == 0.25 && miles.SequenceEqual(miles.OrderBy(d => d)));

                Func<string, int> thumbs = x => Regex.Matches(x, @"Generic_imageIcon \[ImageView\] bg=\(image").Count;
                // Thumbnails arrive after the list text, so the count of image backgrounds is
                // polled until it reaches eight.
                Assert.Equal(8, thumbs(Seen.Until(phone, x => thumbs(x) >= 8)));
                phone.Run("seek lvTrexListings 15");
                // Scrolling near the end loads the next page: once row 23 shows there are 24
                // distinct names, so the added rows are not repeats of the first page.
                Assert.Equal(24, Seen.Trexes(phone.WaitFor("    row 23:")).Distinct().Count());

                phone.Run("tap buttonFeatured");
                Assert.Equal(new[] { "Courthouse Square Walk", "Railroad Depot Trail", "Union Station Stroll", "Jesse James Bank" },
                    Seen.Trexes(Seen.Until(phone, x => Seen.Trexes(x).Length < 20)));
                Assert.Equal(new[] { "Art", "Food", "History", "Nature" }, Seen.Values(phone.Run("back"), "DataEntry_labelRejectReason"));
                // Disposing the server inside the using block makes every later request from the
                // phone go unanswered.
                server.Dispose();
                Assert.DoesNotContain("[crash]", phone.Run("pick lvTrexCategories 2"));   // no answer: an empty list
            }
        }

        [Fact]
        public void ASearchNarrowsTheListAndOneThatMatchesNothingEmptiesIt()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                phone.Run("pick lvTrexCategories 2");
                // Each search opens the form, types the city and submits, then waits for the
                // listings screen with exactly n trexes; a crash on that screen fails the test at
                // once.
                Func<string, int, string[]> search = (city, n) =>
                {
                    foreach (string c in new[] { "tap buttonSearch", "type textCity " + city, "tap buttonSearch" }) phone.Run(c);
                    string screen = Seen.Until(phone, x => x.Contains("== TrexListings") && Seen.Trexes(x).Length == n);
                    Assert.DoesNotContain("[crash]", screen);
                    return Seen.Values(screen, "Generic_labelCountryStateCity");
                };
                string[] places = search("Kansas City", 5);
                Assert.True(places.Length == 5 && places.All(p => p.StartsWith("US-Kansas City,")));
                // A city with no trexes must empty the list rather than leave the earlier results.
                Assert.Empty(search("Nowhere", 0));
            }
        }

        [Fact]
        public void TheMyTrexTabListsOnlyTheSignedInUsersTrexes()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                phone.Run("gps 39.18108 -94.4881");   // the tab's counts are taken at this fix
                // The new fix brings up the notifier, which has to be dismissed before signing in.
                phone.WaitFor("== GeoTrexpeditionNotifierView");
                phone.Run("tap buttonDone");
                Seen.SignIn(phone);
                Assert.Contains("TrexCellGeneral_editTextUD2Text [TextView] \"24/24\"", phone.Screen);
                string screen = phone.Run("pick lvTrexCategories 2");
                // Every user name in the category list must be alice, and exactly five of her
                // trexes are listed.
                Assert.All(Seen.Values(screen, "TrexCellGeneral_labelUserName"), u => Assert.Equal("alice", u));
                Assert.Equal(5, Seen.Trexes(screen).Length);
            }
        }
    }
}
