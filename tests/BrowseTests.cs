using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    /// <summary>Reads the rows of the last list on a screen and asks the server's or the phone's database.</summary>
    static class Seen
    {
        public static string[] Values(string screen, string id)
        {
            return Regex.Matches(screen, "  " + id + @" \[TextView\] ""([^""]*)""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        public static string[] Trexes(string screen) { return Values(screen, "(?:Generic_)?labelDescriptionShort"); }

        public static object Scalar(string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + db))
            {
                c.Open();
                using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
            }
        }

        public static string Until(Phone phone, Func<string, bool> done, int seconds = 30)
        {
            string screen = phone.Run("screen");
            for (int i = 0; i < seconds && !done(screen); i++) screen = phone.Run("wait 1");
            return screen;
        }

        public static Phone Menu(TestServer server, string data = null)
        {
            var phone = Phone.Start(server, data ?? MonoProcess.NewFolder());
            phone.WaitFor("lvTrexCategories [ListView]\n    row 0:");
            return phone;
        }

        public static void SignIn(Phone phone, string user, string password)
        {
            phone.Run("tap buttonEvveNix");
            phone.Run("type textusername " + user);
            phone.Run("type textpass " + password);
            phone.Run("tap btnLogin");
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
                Assert.Equal(20, Seen.Trexes(screen).Length);
                Assert.Equal("Courthouse Square Walk", Seen.Trexes(screen)[0]);
                double[] miles = Seen.Values(screen, "TrexMap_Footer_labelSelectedTrexDistance").Select(d => double.Parse(d.Replace(" mi", ""))).ToArray();
                Assert.Equal(0.25, miles[0]);
                Assert.Equal(miles.OrderBy(d => d), miles);

                phone.Run("seek lvTrexListings 15");
                Assert.Equal(24, Seen.Trexes(phone.WaitFor("    row 23:")).Distinct().Count());

                phone.Run("tap buttonFeatured");
                var featured = Seen.Trexes(Seen.Until(phone, x => Seen.Trexes(x).Length < 20));
                Assert.Equal(new[] { "Courthouse Square Walk", "Railroad Depot Trail", "Union Station Stroll", "Jesse James Bank" }, featured);
                Assert.Contains("== MainSubMenu", phone.Run("back"));
            }
        }

        [Fact]
        public void ASearchNarrowsTheListAndOneThatMatchesNothingEmptiesIt()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                phone.Run("pick lvTrexCategories 2");
                Assert.Contains("== Search", phone.Run("tap buttonSearch"));
                phone.Run("type textCity Kansas City");
                phone.Run("tap buttonSearch");
                string screen = Seen.Until(phone, x => x.Contains("== TrexListings") && Seen.Trexes(x).Length < 20);
                Assert.Equal(5, Seen.Trexes(screen).Length);
                Assert.All(Seen.Values(screen, "Generic_labelCountryStateCity"), p => Assert.StartsWith("US-Kansas City,", p));

                phone.Run("tap buttonSearch");
                phone.Run("type textCity Nowhere");
                phone.Run("tap buttonSearch");
                screen = Seen.Until(phone, x => x.Contains("== TrexListings") && Seen.Trexes(x).Length == 0);
                Assert.Empty(Seen.Trexes(screen));
                Assert.DoesNotContain("[crash]", screen);
            }
        }

        [Fact]
        public void TheMyTrexTabListsOnlyTheSignedInUsersTrexes()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                Seen.SignIn(phone, "alice", "alice123");
                string screen = phone.Run("pick lvTrexCategories 2");
                Assert.All(Seen.Values(screen, "TrexCellGeneral_labelUserName"), u => Assert.Equal("alice", u));
                Assert.Equal(Convert.ToInt32(Seen.Scalar(server.DataDir + "/server.db3",
                    "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main WHERE CreatedBy = 'alice' AND Code = 'HISTORY' AND Active = 1")), Seen.Trexes(screen).Length);
            }
        }

        static DataTable Ask(TestServer server, params object[] kv)
        {
            var t = new DataTable("TrexMainByProximity|x");
            for (int i = 0; i < kv.Length; i += 2) t.Columns.Add((string)kv[i], kv[i + 1].GetType()).DefaultValue = kv[i + 1];
            t.Rows.Add(t.NewRow());
            var ds = new DataSet("EvveNix");
            ds.Tables.Add(t);
            return new wsEvveNix.EvveNix { Url = server.Url + "/Service.asmx" }.EvveNixGetTrexInProximity(ds).Tables[0];
        }

        static string[] Names(DataTable t) { return t.Rows.Cast<DataRow>().Select(r => r["DescriptionShort"].ToString()).ToArray(); }

        [Fact]
        public void TheServerKeepsTheProximityPagesInOrderAndAppliesTheCriteria()
        {
            using (var server = TestServer.Start())
            {
                object[] history = { "GeoLat", 39.18108, "GeoLong", -94.488098, "Codes", "'HISTORY'", "Language", "en-us" };
                DataTable near = Ask(server, history.Concat(new object[] { "Proximity", 5000, "HowMany", 100 }).ToArray());
                Assert.Equal("TrexMainInProximity", near.TableName);
                var d = near.Rows.Cast<DataRow>().Select(r => (double)r["DistanceInMeters"]).ToArray();
                Assert.Equal(0, d[0]);
                Assert.True(d.Last() <= 5000 && d.SequenceEqual(d.OrderBy(x => x)));

                DataTable all = Ask(server, history.Concat(new object[] { "HowMany", 100 }).ToArray());
                DataTable first = Ask(server, history.Concat(new object[] { "HowMany", 20 }).ToArray());
                DataTable second = Ask(server, history.Concat(new object[] { "HowMany", 20, "RowIndex", 21 }).ToArray());
                Assert.Equal(Names(all), Names(first).Concat(Names(second)));
                Assert.Equal(4, second.Rows.Count);

                Assert.All(Names(Ask(server, history.Concat(new object[] { "City", "Liberty" }).ToArray())), n => Assert.Contains(n, new[] { "Liberty Arsenal", "Jesse James Bank" }));
                Assert.Equal(4, Ask(server, history.Concat(new object[] { "Featured", 1 }).ToArray()).Rows.Count);
                DataTable bobs = Ask(server, "GeoLat", 0.0, "GeoLong", 0.0, "Codes", "'HISTORY'", "UserOnly", 1, "CreatedBy", "bob");
                Assert.NotEmpty(bobs.Rows);
                Assert.All(bobs.Rows.Cast<DataRow>(), r => Assert.Equal("bob", r["CreatedBy"]));

                DataTable bad = Ask(server, "GeoLat", "north", "GeoLong", -94.4);
                Assert.Equal("ERROR", bad.TableName);
                Assert.Contains("GeoLat", bad.Rows[0]["Description"].ToString());
            }
        }
    }
}
