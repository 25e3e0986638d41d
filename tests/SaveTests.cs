/*
 * Checks saving on the device. Trexes saved while online are listed by category and open offline
 * from the device's own database. A listing row's favourite and friend-request buttons reach the
 * server. The in-process Database class inserts or updates the rows of a DataSet. The first test
 * keeps one data folder across two phone runs, the second run without a server, and edits the
 * device's MGT.db3 between them. The last test calls Database directly, with no stub processes.
 */
using System;
using System.Data;
using Xunit;

namespace EvveNix.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SavedTrexesAreListedByCategoryAndOneOpensWithItsStopsWithoutTheServer()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server, data))
            {
                // Saves the first History trex and the second Art trex, going back to the menu
                // after each one.
                foreach (string c in new[] { "pick lvTrexCategories 2", "row lvTrexListings 0 Generic_buttonSave", "back",
                    "pick lvTrexCategories 0", "row lvTrexListings 1 Generic_buttonSave", "back" }) phone.Run(c);
                string menu = phone.Run("tap buttonSaved");
                // The saved menu lists just the two categories that hold a saved trex, with Art
                // before History.
                Assert.Equal(new[] { "Art", "History" }, Seen.Values(menu, "DataEntry_labelRejectReason"));
                Assert.Equal(new[] { "Crossroads Murals" }, Seen.Trexes(phone.Run("pick lvTrexCategories 0")));
                Assert.DoesNotContain("[crash]", phone.Run("tap buttonFeatured"));
                phone.Run("back");
                Assert.Equal(new[] { "Courthouse Square Walk" }, Seen.Trexes(phone.Run("pick lvTrexCategories 1")));
            }
            // The first phone process has been disposed by this point, so the device database is
            // edited while nothing else runs on it.
            Seen.Scalar(data + "/Database/MGT.db3", "UPDATE MyGeoTrex_Trex_Main SET SplashImage = NULL");   // a saved trex without its splash image
            // A null server points the phone at a closed loopback port, so everything below must
            // come from the saved copy.
            using (var phone = Phone.Start(null, data))
            {
                Assert.DoesNotContain("[crash]", phone.WaitFor("== MainSubMenu"));
                phone.Run("tap buttonSaved");
                phone.Run("pick lvTrexCategories 1");
                string trex = phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex");
                Assert.Contains("\"Courthouse Square Walk\"", trex);
                Assert.DoesNotContain("[crash]", trex);
                phone.Run("tap buttonContinue");
                Assert.Contains("v2_lblDescription [TextView] \"Old Bank Corner\"", phone.WaitFor("== GeoTrexItemsScroller"));
                phone.Run("back");
                // Opening the stops a second time checks that the scroller still opens cleanly
                // after going back.
                phone.Run("tap buttonContinue");   // the stops a second time
                Assert.DoesNotContain("[crash]", phone.WaitFor("v4_lblDescription"));
                phone.Run("tap buttonMore");
                // a stop the scroller does not show takes its picture from the device
                Assert.Contains("imageThumbNail [ImageView] bg=(image", phone.Run("marker 5"));
            }
            // Once the second phone is gone, the device database must hold exactly one event row.
            Assert.Equal(1L, Seen.Scalar(data + "/Database/MGT.db3", "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main_Items_Events"));
        }

        [Fact]
        public void ARowsStarTogglesAndItsUserNameSendsAFriendRequestThatTheServerStores()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                Seen.SignIn(phone);
                phone.Run("tap buttonSelectATrex");
                phone.Run("pick lvTrexCategories 2");
                Assert.Contains("favorites_color.png", phone.Run("row lvTrexListings 1 Generic_buttonFavorite"));
                Assert.Contains("Send a friend request to bob?", phone.Run("row lvTrexListings 1 Generic_buttonUserName"));
                phone.Run("tap buttonYes");
                // The count is queried again on every call, so polling sees the row as soon as the
                // server stores it with state 0.
                Func<object> sent = () => Seen.Scalar(server.DataDir + "/server.db3", "SELECT COUNT(*) FROM MyGeoTrex_Users_Friends " +
                    "WHERE UserID = 'A11CE000-0000-4000-8000-000000000001' AND FriendUserName = 'bob' AND State = 0");
                Seen.Until(phone, x => 1L.Equals(sent()));
                Assert.Equal(1L, sent());
            }
        }

        [Fact]
        public void SaveDataSetInsertsNewRowsAndUpdatesKnownOnesInPlace()
        {
            // Both paths sit in a new folder, so the tables start empty.
            string dir = MonoProcess.NewFolder(), file = dir + "/Database/MGT.db3";
            Globals.BaseDir = dir;
            var db = new Database(file, "alice");
            // Insert and update statements are loaded from the two text files before any save.
            db.SetupProcs("Database/InsertProcedures.txt", Database.SPType.Insert);
            db.SetupProcs("Database/UpdateProcedures.txt", Database.SPType.Update);
            var ds = new DataSet("MyGeoTrex");
            DataTable t = ds.Tables.Add("MyGeoTrex_Codes");
            // Active is an int, columns ending in Date are DateTime and the rest are strings, so
            // CreatedDate becomes DateTime and Code becomes string.
            foreach (string c in new[] { "GUID", "Code", "CodeType", "CreatedBy", "ModifiedBy", "Active", "CreatedDate", "ModifiedDate" })
                t.Columns.Add(c, c == "Active" ? typeof(int) : c.EndsWith("Date") ? typeof(DateTime) : typeof(string));
            t.Rows.Add("G1", "First", "TREXTYPE", "bob", "bob", 1, DateTime.Now, DateTime.Now);
            // The row is new, so the first save inserts it.
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));

            t.Rows[0]["Code"] = "Second";
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));
            // The modifier column takes the user passed to SaveDataSet, not the value stored in
            // the row.
            Assert.Equal("alice", Seen.Scalar(file, "SELECT ModifiedBy FROM MyGeoTrex_Codes"));
            // A successful save accepts the table's changes.
            Assert.Equal(DataRowState.Unchanged, t.Rows[0].RowState);

            t.Rows[0]["Code"] = "Third";
            t.AcceptChanges();
            // SetAdded makes the saved row look new again. The count of 1 below shows that the
            // save updated the row with the known GUID instead of adding a second one.
            t.Rows[0].SetAdded();
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));
            Assert.Equal("1 Third", Seen.Scalar(file, "SELECT COUNT(*) || ' ' || MAX(Code) FROM MyGeoTrex_Codes"));

            DataTable items = db.GetDataTable("MyGeoTrex_Trex_Main_Items", "SELECT * FROM MyGeoTrex_Trex_Main_Items");   // its REAL columns read as Single
            DataRow item = items.NewRow();
            item["GUID"] = "I1";
            item["DistanceInMeters"] = 602.5f;
            items.Rows.Add(item);
            ds.Tables.Add(items);
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));
            // 602.5 is exactly representable as a Single, so reading it back as a double must give
            // 602.5 with no rounding.
            Assert.Equal(602.5, Convert.ToDouble(Seen.Scalar(file, "SELECT DistanceInMeters FROM MyGeoTrex_Trex_Main_Items")));
        }
    }
}
