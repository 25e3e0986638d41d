using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    static class Seen
    {
        public static string[] Values(string screen, string id) =>
            Regex.Matches(screen, "  " + id + @" \[TextView\] ""([^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        public static string[] Trexes(string screen) => Values(screen, "(?:Generic_)?labelDescriptionShort");

        public static object Scalar(string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + db))
            using (var cmd = new SqliteCommand(sql, c)) { c.Open(); return cmd.ExecuteScalar(); }
        }

        public static string Until(Phone phone, Func<string, bool> done)
        {
            string screen = phone.Run("screen");
            for (int i = 0; i < 30 && !done(screen); i++) screen = phone.Run("wait 1");
            return screen;
        }

        public static Phone Menu(TestServer server, string data = null)
        {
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
                Assert.True(Seen.Trexes(screen).Length == 20 && Seen.Trexes(screen)[0] == "Courthouse Square Walk");
                var miles = Seen.Values(screen, "TrexMap_Footer_labelSelectedTrexDistance").Select(d => double.Parse(d.Replace(" mi", ""))).ToArray();
                Assert.True(miles[0] == 0.25 && miles.SequenceEqual(miles.OrderBy(d => d)));

                Func<string, int> thumbs = x => Regex.Matches(x, @"Generic_imageIcon \[ImageView\] bg=\(image").Count;
                Assert.Equal(8, thumbs(Seen.Until(phone, x => thumbs(x) >= 8)));
                phone.Run("seek lvTrexListings 15");
                Assert.Equal(24, Seen.Trexes(phone.WaitFor("    row 23:")).Distinct().Count());

                phone.Run("tap buttonFeatured");
                Assert.Equal(new[] { "Courthouse Square Walk", "Railroad Depot Trail", "Union Station Stroll", "Jesse James Bank" },
                    Seen.Trexes(Seen.Until(phone, x => Seen.Trexes(x).Length < 20)));
                Assert.Equal(new[] { "Art", "Food", "History", "Nature" }, Seen.Values(phone.Run("back"), "DataEntry_labelRejectReason"));
            }
        }

        [Fact]
        public void ASearchNarrowsTheListAndOneThatMatchesNothingEmptiesIt()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                phone.Run("pick lvTrexCategories 2");
                Func<string, int, string[]> search = (city, n) =>
                {
                    foreach (string c in new[] { "tap buttonSearch", "type textCity " + city, "tap buttonSearch" }) phone.Run(c);
                    string screen = Seen.Until(phone, x => x.Contains("== TrexListings") && Seen.Trexes(x).Length == n);
                    Assert.DoesNotContain("[crash]", screen);
                    return Seen.Values(screen, "Generic_labelCountryStateCity");
                };
                string[] places = search("Kansas City", 5);
                Assert.True(places.Length == 5 && places.All(p => p.StartsWith("US-Kansas City,")));
                Assert.Empty(search("Nowhere", 0));
            }
        }

        [Fact]
        public void TheMyTrexTabListsOnlyTheSignedInUsersTrexes()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                Seen.SignIn(phone);
                string screen = phone.Run("pick lvTrexCategories 2");
                Assert.All(Seen.Values(screen, "TrexCellGeneral_labelUserName"), u => Assert.Equal("alice", u));
                Assert.Equal(5, Seen.Trexes(screen).Length);
            }
        }

        static DataTable Ask(TestServer server, params object[] kv)
        {
            var t = new DataTable("TrexMainByProximity|x");
            for (int i = 0; i < kv.Length; i += 2) t.Columns.Add((string)kv[i], kv[i + 1].GetType()).DefaultValue = kv[i + 1];
            t.Rows.Add(t.NewRow());
            return new wsEvveNix.EvveNix { Url = server.Url + "/Service.asmx" }.EvveNixGetTrexInProximity(new DataSet("EvveNix") { Tables = { t } }).Tables[0];
        }

        static string[] Names(DataTable t) => t.Rows.Cast<DataRow>().Select(r => r["DescriptionShort"] + "|" + r["CreatedBy"] + "|" + r["DistanceInMeters"]).ToArray();

        static DataTable History(TestServer server, params object[] kv) =>
            Ask(server, new object[] { "GeoLat", 39.18108, "GeoLong", -94.488098, "Codes", "'HISTORY'" }.Concat(kv).ToArray());

        [Fact]
        public void TheServerKeepsTheProximityPagesInOrderAndAppliesTheCriteria()
        {
            using (var server = TestServer.Start())
            {
                var d = History(server, "Proximity", 5000, "HowMany", 100).Rows.Cast<DataRow>().Select(r => (double)r["DistanceInMeters"]).ToArray();
                Assert.True(d[0] == 0 && d.Last() <= 5000 && d.SequenceEqual(d.OrderBy(x => x)));

                DataTable second = History(server, "RowIndex", 21);
                Assert.Equal(Names(History(server, "HowMany", 100)), Names(History(server)).Concat(Names(second)));
                Assert.Equal(4, second.Rows.Count);
                Assert.Equal(2, History(server, "City", "Liberty").Rows.Count);
                Assert.Equal(4, History(server, "Featured", 1).Rows.Count);
                var bobs = Names(Ask(server, "GeoLat", 0.0, "GeoLong", 0.0, "UserOnly", 1, "CreatedBy", "bob"));
                Assert.True(bobs.Length > 0 && bobs.All(n => n.Contains("|bob|")));

                DataTable bad = Ask(server, "GeoLat", "north", "GeoLong", -94.4);
                Assert.Equal("ERROR", bad.TableName);
                Assert.Contains("GeoLat", bad.Rows[0]["Description"].ToString());
            }
        }
    }
}
