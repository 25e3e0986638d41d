using System;
using System.Data;
using System.IO;
using System.Linq;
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
        const string Path0 = "pick lvTrexCategories 2\nrow lvTrexListings 0 Generic_buttonSelecttrex";

        static string Run(Phone phone, string commands) { foreach (string c in commands.Split('\n')) phone.Run(c); return phone.Screen; }

        static object Scalar(TestServer server, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.DataDir, "server.db3")))
            {
                c.Open();
                using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
            }
        }

        static DataSet Ask(string table, params object[] cols)
        {
            var dt = new DataTable(table);
            for (int i = 0; i < cols.Length; i += 2) dt.Columns.Add((string)cols[i], cols[i + 1].GetType()).DefaultValue = cols[i + 1];
            dt.Rows.Add(dt.NewRow());
            var ds = new DataSet("MyGeoTrex");
            ds.Tables.Add(dt);
            return ds;
        }

        [Fact]
        public void ASignedInUserRatesATrexAndItsCommentsShowTheRating()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, data)) phone.WaitFor("== MainSubMenu");
                string prefs = Path.Combine(data, "shared_prefs", "EvveNix.xml");
                File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\"UserName\"></", "\"UserName\">alice</")
                    .Replace("00000000-0000-0000-0000-000000000000", Alice).Replace("\"AutoLogin\" value=\"true\"", "\"AutoLogin\" value=\"false\""));
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    string screen = Run(phone, "pick lvTrexCategories 2\nrow lvTrexListings 1 Generic_buttonSelecttrex");
                    Assert.Contains("labelShortDescription [TextView] \"Pioneer Trails Loop\"", screen);
                    Assert.Contains("textLongDescription [TextView] \"Pioneer Trails Loop is a history trex", screen);
                    screen = Run(phone, "tap buttonAdditionalInfo\ntap textPhoneNumber");
                    Assert.Contains("textWebsite [TextView] \"http://www.example.com/trex/2\"", screen);   // this trex's, not the first listed
                    Assert.Contains("[intent] android.intent.action.CALL tel:816-555-1001", screen);
                    screen = Run(phone, "tap buttonDone\ntap buttonRating\ntap buttonRating4\ntype textComments Lovely square\ntap buttonRate");
                    Assert.Contains("== GeoTrexpedition", screen);
                    screen = Run(phone, "back\nrow lvTrexListings 1 Generic_buttonUserComments");
                    string row = screen.Substring(screen.IndexOf("row 0:"), screen.IndexOf("row 1:") - screen.IndexOf("row 0:"));
                    Assert.Contains("\"Lovely square\"", row);
                    Assert.Contains("\"alice\"", row);
                    Assert.Equal(4, row.Split(new[] { "star_active" }, StringSplitOptions.None).Length - 1);
                }
                Assert.Equal(1L, Scalar(server, "SELECT COUNT(*) FROM MyGeoTrex_Users_Logs_TrexMain WHERE UserID = '" + Alice + "' AND TrexMainGUID = '" + "7E000000-0000-4000-8000-000000000002" + "'"));
            }
        }

        [Fact]
        public void TheServerUpsertsStatsByGuidAndAveragesOnlyActiveStarRatings()
        {
            using (var server = TestServer.Start())
            {
                var ws = new wsMyGeoTrex.MyGeoTrex { Url = server.Url + "/Service.asmx" };
                Func<int, int, int, string, DataSet> rate = (stars, type, active, guid) => Ask("MyGeoTrex_Trex_Main_Users_Ratings", "UserID", Alice,
                    "TrexMainGUID", Trex, "Rating", stars, "Comments", "c" + stars, "CreatedBy", "alice", "CreatedDate", DateTime.Now, "Active", active, "RatingType", type, "GUID", guid);
                string mine = Guid.NewGuid().ToString();
                ws.MyGeoTrexUpdateStats(rate(1, 0, 1, mine));
                Assert.Equal("OK", ws.MyGeoTrexUpdateStats(rate(5, 0, 1, mine)).Tables[0].Rows[0]["Status"]);   // same GUID: updated
                ws.MyGeoTrexUpdateStats(rate(1, 1, 1, Guid.NewGuid().ToString()));                              // abuse report
                ws.MyGeoTrexUpdateStats(rate(1, 0, 0, Guid.NewGuid().ToString()));                              // inactive
                Assert.Equal(1L, Scalar(server, "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main_Users_Ratings WHERE GUID = '" + mine + "'"));
                Assert.Equal(Scalar(server, "SELECT AVG(Rating) FROM MyGeoTrex_Trex_Main_Users_Ratings WHERE TrexMainGUID = '" + Trex + "' AND Active = 1 AND RatingType = 0 AND Rating > 1"),
                    Scalar(server, "SELECT Rating FROM MyGeoTrex_Trex_Main WHERE GUID = '" + Trex + "'"));   // the 1-star rows do not count
                Assert.Equal("ERROR", ws.MyGeoTrexUpdateStats(Ask("NoSuchTable", "GUID", mine)).Tables[0].TableName.ToUpper());

                DataTable comments = new wsEvveNix.EvveNix { Url = ws.Url }.EvveNixGetUserRatings(Ask("UserRatings", "TrexMainGUID", Trex, "Active", 1)).Tables[0];
                Assert.Equal("c5", comments.Rows[0]["Comments"]);
                Assert.DoesNotContain(comments.Rows.Cast<DataRow>(), r => r["Comments"].ToString() == "c1");
            }
        }

        [Fact]
        public void AGuestWalksTheStopsNearestFirstFiltersThemAndOpensOne()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                phone.WaitFor("== MainSubMenu");
                Assert.Contains("textViewBody [TextView] \"You must sign in", Run(phone, Path0 + "\ntap buttonRating"));
                string screen = Run(phone, "tap buttonNo\ntap buttonContinue");
                Assert.Contains("v1_lblDescription [TextView] \"Courthouse Steps\"", screen);
                Assert.Contains("v4_lblDistance [TextView] \"0.50 mi\"", screen);
                Assert.Contains("v1_Background [ImageView] bg=(image", screen);   // the icon fetched for the tile
                screen = Run(phone, "gps 39.18 -94.49");
                Assert.Contains("v4_lblDescription [TextView] \"Blacksmith Shop\"", screen);
                Assert.Contains("v4_lblDistance [TextView] \"0.61 mi\"", screen);
                screen = Run(phone, "tap buttonLevel2");
                Assert.Contains("v3_lblDescription [TextView] \"Pioneer Spring\"", screen);
                Assert.DoesNotContain("Courthouse Steps", screen);
                screen = Run(phone, "tap buttonSearch\ntype textSearch Bank");
                Assert.Contains("v1_lblDescription [TextView] \"Old Bank Corner\"", screen);
                Assert.DoesNotContain("v2_lblDescription", screen);
                screen = Run(phone, "tap v1_buttonImage");
                Assert.Contains("== GeoTrexpeditionItems", screen);
                Assert.Contains("labelLongDescription [TextView] \"Stop 2: Old Bank Corner.", screen);
                Assert.DoesNotContain("[crash]", Run(phone, "tap buttonExitGeoTrex\ntap buttonExit\nback\ngps 39.181 -94.489"));   // the scroller let go of the GPS
            }
        }

        [Fact]
        public void TheServerAnswersStopsAndEventsAsTheAppReadsThem()
        {
            using (var server = TestServer.Start())
            {
                var ws = new wsMyGeoTrex.MyGeoTrex { Url = server.Url + "/Service.asmx" };
                DataTable items = ws.MyGeoTrexGetTrexItem(Ask("MyGeoTrex|" + Alice, "TrexMainGUID", Trex.ToLower(), "Language", "en-us", "BaseOnly", 1, "Mode", "BASEITEMINFO")).Tables[0];
                Assert.Equal(6, items.Rows.Count);
                Assert.Equal("BASEITEMINFO", items.Rows[0]["Mode"]);
                Assert.All(items.Rows.Cast<DataRow>(), r => { Assert.Equal(r["GUID"].ToString().ToUpper(), r["GUID"]); Assert.Equal(Trex, r["TrexMainGUID"]);
                    Assert.Equal("en-us", r["Language"]); Assert.Equal(DBNull.Value, r["IconImage"]); Assert.Equal(1L, Convert.ToInt64(r["HasIconImage"])); });
                string stop = items.Rows[1]["GUID"].ToString();
                Assert.Equal("ERROR", ws.MyGeoTrexGetTrexItem(Ask("MyGeoTrex", "TrexMainGUID", Trex, "Mode", "NOSUCHMODE")).Tables[0].TableName.ToUpper());

                DataTable desc = ws.MyGeoTrexGetTrexItem(Ask("MyGeoTrex", "DataType", "TREXMAINITEMSDESC", "TrexMainGUID", Trex, "TrexMainItemsGUID", stop)).Tables["MyGeoTrex_Trex_Main_Items"];
                Assert.StartsWith("Stop 2: Old Bank Corner.", desc.Rows[0]["DescriptionLong"].ToString());
                Assert.True(desc.Columns.Contains("FontColor") && !desc.Columns.Contains("IconImage"));

                DataRow icon = new wsEvveNix.EvveNix { Url = ws.Url }.EvveNixGetTrexMedia(Ask("TrexMainMedia", "GUID", stop, "MediaType", "ITEMSTHUMBNAIL")).Tables[0].Rows[0];
                Assert.Equal(stop, icon["GUID"]);
                Assert.NotEmpty((byte[])icon["IconImage"]);

                DateTime asked = DateTime.Now;
                DataRow ev = ws.MyGeoTrexGetEvents(Ask("MyGeoTrex|" + Alice, "GUID", Trex, "Language", "en-us")).Tables[0].Rows.Cast<DataRow>().Single();
                Assert.Equal(stop, ev["TrexMainItemsGUID"]);
                Assert.Equal(0, Convert.ToInt32(ev["DontNotify"]));
                Assert.Equal(Scalar(server, "SELECT TimeOfDay FROM MyGeoTrex_Trex_Main_Items_Events"), ((DateTime)ev["TimeOfDay"]).ToString("s"));
                Assert.True((DateTime)ev["StartDate"] <= asked && asked <= (DateTime)ev["EndDate"]);
            }
        }

        [Fact]
        public void AReminderComesOnlyAtItsMinutesAndYesOpensItsStop()
        {
            using (var server = TestServer.Start())
            {
                // The seed event is due in 5 minutes (a reminder minute), a second one in 3 (not one).
                Scalar(server, "UPDATE MyGeoTrex_Trex_Main_Items_Events SET TimeOfDay = strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '+310 seconds') WHERE TrexMainGUID = '" + Trex + "'");
                Scalar(server, "INSERT INTO MyGeoTrex_Trex_Main_Items_Events (GUID, TrexMainGUID, TrexMainItemsGUID, Language, Description, Duration, Occurs, DaysOfWeek, TimeOfDay) " +
                    "SELECT 'E2', TrexMainGUID, '5D2E6864-3F35-53FA-900C-C926959E4C5A', Language, 'Clock chimes', 60, 0, 127, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '+190 seconds') FROM MyGeoTrex_Trex_Main_Items_Events WHERE TrexMainGUID = '" + Trex + "'");
                Globals.wsURL = server.Url + "/Service.asmx";
                var phone = new Device.Phone(MonoProcess.NewFolder());
                Func<string, string> until = text => { string s = ""; for (int i = 0; i < 40 && !s.Contains(text); i++) s = phone.Run("wait 1"); return s; };
                phone.Start();
                until("== MainSubMenu");
                foreach (string c in (Path0 + "\ntap buttonContinue").Split('\n')) phone.Run(c);
                for (int i = 0; i < 20 && !(Globals.geoTrexEvents != null && Globals.geoTrexEvents.timer.Enabled); i++) phone.Run("wait 1");
                ThreadPool.QueueUserWorkItem(o => Globals.geoTrexEvents.TestEvent());
                string screen = until("== AlertWindow");
                Assert.Contains("Bank robbery re-enactment at Old Bank Corner starts in 5 minutes", screen);
                phone.Run("tap buttonYes");
                screen = until("== GeoTrexpeditionItems");
                Assert.Contains("labelShortDescription [TextView] \"Old Bank Corner\"", screen);
                Assert.DoesNotContain("Clock chimes", screen + phone.Run("wait 2"));
                foreach (string c in "tap buttonExitGeoTrex\ntap buttonExit\nback".Split('\n')) phone.Run(c);
            }
        }
    }
}
