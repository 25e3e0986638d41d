/*
 * Exercises sign-in and account creation against a test server, driving a Phone by text commands
 * and checking its screen dumps and saved state. Sql opens the server's server.db3 in its DataDir
 * for one scalar query. Prefs reads the device's shared preferences XML from the data folder. Run
 * feeds commands in order and returns the last screen, and LogIn walks from the main menu through
 * the login form. Each test reuses one data folder across several Phone starts, so saved
 * preferences carry over, and it edits the server database between starts to set up a case.
 */
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// The UserID the preferences must hold once alice signs in, compared as the exact text of
        /// the stored XML element.
        /// </summary>
        internal const string Alice = "A11CE000-0000-4000-8000-000000000001";

        /// <summary>
        /// Returns the first column of the first row, opening and closing a new connection on each
        /// call so no handle to the server's database stays open between steps.
        /// </summary>
        internal static object Sql(TestServer server, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.DataDir, "server.db3")))
            using (var cmd = new SqliteCommand(sql, c)) { c.Open(); return cmd.ExecuteScalar(); }
        }

        /// <summary>
        /// Reads the whole file as text, so assertions match raw XML fragments such as the UserID
        /// element rather than parsed values.
        /// </summary>
        internal static string Prefs(string data) => File.ReadAllText(Path.Combine(data, "shared_prefs", "EvveNix.xml"));

        internal static string Run(Phone phone, params string[] commands)
        {
            foreach (string c in commands) phone.Run(c);
            return phone.Screen;
        }

        /// <summary>
        /// Needs the main menu to appear first, and the Contains assert fails at once if
        /// buttonEvveNix does not open User_Login. expect lets a caller wait for another screen,
        /// such as the alert after a wrong password, with 20 as the timeout argument.
        /// </summary>
        internal static string LogIn(Phone phone, string password, string expect = "== MainSubMenu")
        {
            phone.WaitFor("== MainSubMenu");
            Assert.Contains("== User_Login", phone.Run("tap buttonEvveNix"));
            Run(phone, "type textusername alice", "type textpass " + password, "tap btnLogin");
            return phone.WaitFor(expect, 20);
        }

        [Fact]
        public void AWrongPasswordFailsTheRightOneIsStoredAndAutoLoginSignsInAtTheNextStart()
        {
            // Both phone starts use this folder, so the second start sees what the first one
            // saved.
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, data))
                {
                    Assert.Contains("Login failed", LogIn(phone, "wrong", "== AlertWindow"));
                    // Dismissing the failure alert returns to the form, where only the password is
                    // retyped and the username typed by LogIn is kept.
                    Run(phone, "tap buttonNo", "type textpass alice123", "check checkBoxAutoLogin", "tap btnLogin");
                    phone.WaitFor("== MainSubMenu", 20);
                    Assert.Contains("<string name=\"UserID\">" + Alice + "</string>", Prefs(data));
                }
                // Clearing LastLoginDate lets the later check prove that the second start signed
                // in by itself, without the login form.
                Sql(server, "UPDATE MyGeoTrex_Users SET LastLoginDate = NULL");
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    Assert.NotEqual(System.DBNull.Value, Sql(server, "SELECT LastLoginDate FROM MyGeoTrex_Users WHERE UserName = 'alice'"));
                    string myTrex = phone.Run("tap buttonEvveNix");
                    // With auto login on, buttonEvveNix goes past the login screen straight to the
                    // signed-in page that holds History.
                    Assert.DoesNotContain("== User_Login", myTrex);
                    Assert.Contains("\"History\"", myTrex);
                    // Turning auto login off in settings brings the login form back on the next
                    // tap.
                    Assert.Contains("== User_Login", Run(phone, "tap buttonSettings", "tap buttonAutoLogin", "tap buttonDone", "tap buttonEvveNix"));
                    // With the server gone a correct password still fails, so the sign-in needs
                    // the server's answer.
                    server.Dispose();
                    Run(phone, "type textusername alice", "type textpass alice123", "tap btnLogin");
                    Assert.Contains("Login failed", phone.WaitFor("Login failed", 10));
                }
            }
        }

        [Fact]
        public void ANewAccountIsCheckedStoredAndSignedInAndItsNameIsThenTaken()
        {
            string data = MonoProcess.NewFolder();
            using var server = TestServer.Start();
            // The en_GB locale makes dates day-first, which the Birthday LIKE '25/03/2000%' query
            // below relies on.
            using var phone = Phone.Start(server, data, "LANG", "en_GB.UTF-8");   // a day-first device
            phone.WaitFor("== MainSubMenu");
            // A three-letter name breaks the 6 to 20 length rule.
            Assert.Contains("must be 6 to 20 characters", Run(phone, "tap buttonEvveNix", "tap btnNewAccount", "type textUsername dav", "tap buttonSave"));
            // Once the alert is dismissed, the valid name shows the checked image, and the picks
            // here must be saved as Sex 'M' and ShowAge '1' for the query below to find the row.
            Assert.Contains("imageUserOK [ImageView] bg=themes/standard/checkbox_checked.png", Run(phone, "tap buttonNo", "type textUsername dave123",
                "type textPassword dave1234", "type textPasswordConfirm dave1234", "type textEmail d@x.example", "type textEmailConfirm d@x.example",
                "pick buttonSex 1", "tap buttonShowAge", "date buttonBirthday 2000-03-25", "tap buttonBirthday"));
            phone.Run("tap buttonSave");
            phone.WaitFor("== User_Login", 20);
            // Every entered field must match. If any was saved wrongly, id is null, the UserID
            // element compared below is empty, and the prefs assert fails.
            object id = Sql(server, "SELECT UserID FROM MyGeoTrex_Users WHERE UserName = 'dave123' AND Email = 'd@x.example' AND Sex = 'M' AND ShowAge = '1' AND Birthday LIKE '25/03/2000%'");
            Assert.Contains("<string name=\"UserID\">" + id + "</string>", Prefs(data));

            // Typing the name just created into a new form is enough to bring up the in-use
            // warning.
            Assert.Contains("That user name is already in use", Run(phone, "tap btnNewAccount", "type textUsername dave123"));
            phone.Dispose();

            using var again = Phone.Start(server, data);
            again.WaitFor("== MainSubMenu");
            // Picking a category after cancelling sign-in leads back to User_Login, while the same
            // pick after signing in opens TrexListings.
            Assert.Contains("== User_Login", Run(again, "tap buttonEvveNix", "tap buttonCancel", "pick lvTrexCategories 0"));
            Assert.Contains("== MainSubMenu", Run(again, "type textusername dave123", "type textpass dave1234", "tap btnLogin"));
            Assert.Contains("== TrexListings", again.Run("pick lvTrexCategories 0"));
            again.Dispose();

            // A null server starts the phone with no server, and checking a name then must not
            // crash.
            using var offline = Phone.Start(null, data);
            offline.WaitFor("== MainSubMenu");
            Assert.DoesNotContain("[crash]", Run(offline, "tap buttonEvveNix", "tap btnNewAccount", "type textUsername erin123"));
        }
    }
}
