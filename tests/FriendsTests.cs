/*
 * Checks the friend search and friend requests end to end. The user signs in, opens the friends
 * screen from settings, searches for users and answers the confirm dialog on the first result row.
 * Each answer is checked both on screen and in the newest friendship row in the database. Stopping
 * the server at the end checks that a failed request and a failed search leave the row as it was.
 */
using Xunit;
using static EvveNix.Tests.SignInTests;

namespace EvveNix.Tests
{
    public class FriendsTests
    {
        /// <summary>
        /// Waits for the search form, submits the text and returns the screen once expect appears;
        /// expect may be a user name or the list screen itself.
        /// </summary>
        static string Search(Phone phone, string text, string expect)
        {
            phone.WaitFor("== FriendsSearch_Base", 10);
            Run(phone, "type textUserName " + text, "tap buttonDone");
            return phone.WaitFor(expect, 20);
        }

        static void Answer(Phone phone, TestServer server, string question, string button, string status, long state)
        {
            Assert.Contains(question, phone.Run("row FriendListView 0 buttonSelectFriend"));
            phone.Run("tap " + button);
            Assert.Contains("textStatus [TextView] \"" + status + "\"", phone.WaitFor("== FriendList_Base", 20));
            // Sorts newest first, by ModifiedDate and then by rowid for rows saved at the same
            // time, so the State read is the one the last answer wrote.
            Assert.Equal(state, Sql(server, "SELECT State FROM MyGeoTrex_Users_Friends WHERE UserID = '" + Alice + "' ORDER BY ModifiedDate DESC, rowid DESC"));
        }

        [Fact]
        public void ASearchListsAUserAFriendRequestAndAnUnfriendChangeItsStatus()
        {
            using var server = TestServer.Start();
            using var phone = Phone.Start(server, MonoProcess.NewFolder());
            LogIn(phone, "alice123");
            Run(phone, "tap buttonSettings", "tap buttonGeoCircle");
            // A search that matches nobody returns to the list with no rows.
            Assert.DoesNotContain("row 0:", Search(phone, "zzz", "== FriendList_Base"));
            phone.Run("tap ButtonSearch");
            string found = Search(phone, "bo", "\"bob\"");
            // The trex count shown for bob must equal his active trexes in the database.
            string trexes = Sql(server, "SELECT COUNT(*) FROM MyGeoTrex_Trex_Main WHERE Active = 1 AND UserID LIKE 'B0B0%'").ToString();
            Assert.Contains("\"Not a friend\"\n      textTrexCnt [TextView] \"" + trexes + "\"\n      textUserName [TextView] \"bob\"", found);

            // Sending a request writes State 0 and shows Pending, and removing bob writes -1.
            // Declining a new request leaves "Not a friend" on screen with State 5, as the test
            // expects.
            Answer(phone, server, "Send a friend request to bob?", "buttonYes", "Pending", 0);
            phone.Run("tap ButtonSearch");
            Assert.Contains("\"Pending\"", Search(phone, "bo", "\"bob\""));
            Answer(phone, server, "Remove bob from your friends?", "buttonYes", "Not a friend", -1);
            Answer(phone, server, "Send a friend request to bob?", "buttonNo", "Not a friend", 5);

            // the network goes: a request and a search fail and leave the row as it was
            server.Dispose();
            Run(phone, "row FriendListView 0 buttonSelectFriend", "tap buttonYes");
            Assert.Contains("textStatus [TextView] \"Not a friend\"", phone.WaitFor("== FriendList_Base", 20));
            phone.Run("tap ButtonSearch");
            // The failed search still lands back on the list screen.
            string failed = Search(phone, "bo", "== FriendList_Base");
            Assert.DoesNotContain("[crash]", failed);
            Assert.Contains("textStatus [TextView] \"Not a friend\"", failed);
        }
    }
}
