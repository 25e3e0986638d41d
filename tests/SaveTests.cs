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
                phone.Run("pick lvTrexCategories 2");
                phone.Run("row lvTrexListings 0 Generic_buttonSave");
                phone.Run("back");
                phone.Run("tap buttonSelectATrex");
                phone.Run("pick lvTrexCategories 0");
                phone.Run("row lvTrexListings 1 Generic_buttonSave");
                phone.Run("back");

                string menu = phone.Run("tap buttonSaved");
                Assert.Equal(new[] { "Art", "History" }, Seen.Values(menu, "DataEntry_labelRejectReason"));
                Assert.Equal(new[] { "Crossroads Murals" }, Seen.Trexes(phone.Run("pick lvTrexCategories 0")));
                phone.Run("back");
                Assert.Equal(new[] { "Courthouse Square Walk" }, Seen.Trexes(phone.Run("pick lvTrexCategories 1")));
            }
            using (var phone = Seen.Menu(null, data))
            {
                phone.Run("tap buttonSaved");
                phone.Run("pick lvTrexCategories 1");
                Assert.Contains("\"Courthouse Square Walk\"", phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex"));
                phone.Run("tap buttonContinue");
                string scroller = phone.WaitFor("== GeoTrexItemsScroller");
                Assert.Contains("v1_lblDescription [TextView] \"Courthouse Steps\"", scroller);
                Assert.Contains("v2_lblDescription [TextView] \"Old Bank Corner\"", scroller);
            }
            Assert.Equal(1L, Seen.Scalar(data + "/Database/MGT.db3", "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main_Items_Events"));
        }

        [Fact]
        public void ARowsStarTogglesAndItsUserNameSendsAFriendRequestThatTheServerStores()
        {
            using (var server = TestServer.Start())
            using (var phone = Seen.Menu(server))
            {
                Seen.SignIn(phone, "alice", "alice123");
                phone.Run("tap buttonSelectATrex");
                phone.Run("pick lvTrexCategories 2");
                Assert.Contains("favorites_color.png", phone.Run("row lvTrexListings 1 Generic_buttonFavorite"));
                Assert.Contains("Send a friend request to bob?", phone.Run("row lvTrexListings 1 Generic_buttonUserName"));
                phone.Run("tap buttonYes");
                string sql = "SELECT COUNT(*) FROM MyGeoTrex_Users_Friends WHERE UserID = 'A11CE000-0000-4000-8000-000000000001' AND FriendUserName = 'bob' AND State = 0";
                Seen.Until(phone, x => Convert.ToInt32(Seen.Scalar(server.DataDir + "/server.db3", sql)) == 1);
                Assert.Equal(1L, Seen.Scalar(server.DataDir + "/server.db3", sql));
            }
        }

        [Fact]
        public void SaveDataSetInsertsNewRowsAndUpdatesKnownOnesInPlace()
        {
            string dir = MonoProcess.NewFolder();
            Globals.BaseDir = dir;
            var db = new Database(dir + "/Database/MGT.db3", "alice");
            db.SetupProcs("Database/InsertProcedures.txt", Database.SPType.Insert);
            db.SetupProcs("Database/UpdateProcedures.txt", Database.SPType.Update);

            var ds = new DataSet("MyGeoTrex");
            DataTable t = ds.Tables.Add("MyGeoTrex_Codes");
            foreach (string c in new[] { "GUID", "Code", "CodeType", "CreatedBy", "ModifiedBy" }) t.Columns.Add(c);
            t.Columns.Add("Active", typeof(int));
            t.Columns.Add("CreatedDate", typeof(DateTime));
            t.Columns.Add("ModifiedDate", typeof(DateTime));
            t.Rows.Add("G1", "First", "TREXTYPE", "bob", "bob", 1, DateTime.Now, DateTime.Now);
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));

            t.Rows[0]["Code"] = "Second";
            Assert.True(db.SaveDataSet(ds, "MyGeoTrex", "alice", true));
            string file = dir + "/Database/MGT.db3";
            Assert.Equal("alice", Seen.Scalar(file, "SELECT ModifiedBy FROM MyGeoTrex_Codes WHERE GUID = 'G1'"));

            DataSet again = ds.Copy();
            again.Tables[0].Rows[0]["Code"] = "Third";
            again.Tables[0].AcceptChanges();
            again.Tables[0].Rows[0].SetAdded();
            Assert.True(db.SaveDataSet(again, "MyGeoTrex", "alice", true));

            Assert.Equal(1L, Seen.Scalar(file, "SELECT COUNT(*) FROM MyGeoTrex_Codes"));
            Assert.Equal("Third", Seen.Scalar(file, "SELECT Code FROM MyGeoTrex_Codes WHERE GUID = 'G1'"));
            Assert.Equal(DataRowState.Unchanged, t.Rows[0].RowState);
        }
    }
}
