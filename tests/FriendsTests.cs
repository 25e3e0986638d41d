using System.Data;
using System.Linq;
using Xunit;

namespace EvveNix.Tests
{
    public class FriendsTests
    {
        static string Search(Phone phone, string text)
        {
            phone.WaitFor("== FriendsSearch_Base", 10);
            phone.Run("type textUserName " + text);
            phone.Run("tap buttonDone");
            return phone.WaitFor("FriendListView [ListView]", 20);
        }

        static string Answer(Phone phone, string question, string button)
        {
            Assert.Contains(question, phone.Run("row FriendListView 0 buttonSelectFriend"));
            phone.Run("tap " + button);
            return phone.WaitFor("== FriendList_Base", 20);
        }

        static object State(TestServer server)
        {
            return SignInTests.Sql(server, "SELECT State FROM MyGeoTrex_Users_Friends WHERE UserID = '" + SignInTests.Alice + "' AND FriendUserName = 'bob' ORDER BY ModifiedDate DESC, rowid DESC LIMIT 1");
        }

        [Fact]
        public void ASearchListsAUserAFriendRequestAndAnUnfriendChangeItsStatus()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                SignInTests.LogIn(phone, "alice", "alice123");
                phone.Run("tap buttonSettings");
                phone.Run("tap buttonGeoCircle");
                Assert.DoesNotContain("row 0:", Search(phone, "zzz"));

                phone.Run("tap ButtonSearch");
                string found = Search(phone, "bo");
                string trexes = SignInTests.Sql(server, "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main WHERE Active = 1 AND UserID LIKE 'B0B0%'").ToString();
                Assert.Contains("textStatus [TextView] \"Not a friend\"\n      textTrexCnt [TextView] \"" + trexes + "\"\n      textUserName [TextView] \"bob\"", found);
                Assert.DoesNotContain("\"alice\"", found);

                Assert.Contains("\"Pending\"", Answer(phone, "Send a friend request to bob?", "buttonYes"));
                Assert.Equal(0L, State(server));
                phone.Run("tap ButtonSearch");
                Assert.Contains("\"Pending\"", Search(phone, "bo"));

                Assert.Contains("\"Not a friend\"", Answer(phone, "Remove bob from your friends?", "buttonYes"));
                Assert.Equal(-1L, State(server));
                // "Later" keeps them apart (as the listing row's request does)
                Assert.Contains("\"Not a friend\"", Answer(phone, "Send a friend request to bob?", "buttonNo"));
                Assert.Equal(5L, State(server));
                Assert.DoesNotContain("[crash]", phone.Screen);
            }
        }

        [Fact]
        public void TheServerListsMatchingUsersButTheCallerWithTheCallersLatestFriendState()
        {
            using (var server = TestServer.Start())
            {
                DataTable List(string pattern)
                {
                    var ds = new DataSet("EvveNix");
                    DataTable dt = ds.Tables.Add("EvveNix_ListUsers|" + SignInTests.Alice);
                    dt.Columns.Add("UserID").DefaultValue = "alice";
                    dt.Columns.Add("UserToList").DefaultValue = pattern;
                    dt.Rows.Add(dt.NewRow());
                    return new EvveNix.wsEvveNix.EvveNix { Url = server.Url + "/Service.asmx" }.GetUserList(ds).Tables[0];
                }
                Assert.Equal(0, List("%zzz%").Rows.Count);
                DataTable all = List("%%");
                Assert.DoesNotContain(all.Rows.Cast<DataRow>(), r => (string)r["UserName"] == "alice");
                DataRow bob = List("%o%").Rows[0];
                Assert.Equal(new object[] { "bob", 5, "" }, new[] { bob["UserName"], bob["FriendStatus"], bob["OrigGUID"] });

                SignInTests.Sql(server, "INSERT INTO MyGeoTrex_Users_Friends (GUID, UserID, FriendUserName, State, ModifiedDate) VALUES " +
                    "('F1', '" + SignInTests.Alice + "', 'bob', 0, '2026-01-01T00:00:00'), ('F2', '" + SignInTests.Alice + "', 'bob', 4, '2026-02-01T00:00:00')");
                bob = List("bob").Rows[0];
                Assert.Equal(new object[] { 4, "F2", SignInTests.Alice }, new[] { bob["FriendStatus"], bob["OrigGUID"], bob["OrigUserID"] });
                SignInTests.Sql(server, "UPDATE MyGeoTrex_Users_Friends SET State = -1 WHERE GUID = 'F2'");
                Assert.Equal(5, List("bob").Rows[0]["FriendStatus"]);
            }
        }
    }
}
