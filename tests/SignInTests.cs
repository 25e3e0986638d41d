using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    public class SignInTests
    {
        internal const string Alice = "A11CE000-0000-4000-8000-000000000001";

        internal static object Sql(TestServer server, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.DataDir, "server.db3")))
            {
                c.Open();
                using (var cmd = new SqliteCommand(sql, c)) return cmd.ExecuteScalar();
            }
        }

        internal static string Prefs(string data)
        {
            return File.ReadAllText(Path.Combine(data, "shared_prefs", "EvveNix.xml"));
        }

        /// <summary>From the main menu of a fresh phone: the My Trex tab opens the login screen; signs in.</summary>
        internal static string LogIn(Phone phone, string user, string password, bool autoLogin = false)
        {
            phone.WaitFor("== MainSubMenu");
            Assert.Contains("== User_Login", phone.Run("tap buttonEvveNix"));
            phone.Run("type textusername " + user);
            phone.Run("type textpass " + password);
            if (autoLogin) phone.Run("check checkBoxAutoLogin");
            phone.Run("tap btnLogin");
            return phone.WaitFor("== MainSubMenu", 20);
        }

        internal static EvveNix.wsMyGeoTrex.MyGeoTrex Ws(TestServer server)
        {
            return new EvveNix.wsMyGeoTrex.MyGeoTrex { Url = server.Url + "/Service.asmx" };
        }

        static DataSet Request(string table, params string[] values)
        {
            var ds = new DataSet("MyGeoTrex");
            DataTable dt = ds.Tables.Add(table);
            for (int i = 0; i < values.Length; i += 2) dt.Columns.Add(values[i]).DefaultValue = values[i + 1];
            dt.Rows.Add(dt.NewRow());
            return ds;
        }

        [Fact]
        public void AWrongPasswordFailsTheRightOneIsStoredAndAutoLoginSignsInAtTheNextStart()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, data))
                {
                    Assert.Contains("Login failed", LogInScreen(phone, "alice", "wrong"));
                    phone.Run("tap buttonNo");
                    Assert.Contains("== User_Login", phone.Screen);
                    phone.Run("type textpass alice123");
                    phone.Run("check checkBoxAutoLogin");
                    phone.Run("tap btnLogin");
                    phone.WaitFor("== MainSubMenu", 20);
                    Assert.Contains("<string name=\"UserID\">" + Alice + "</string>", Prefs(data));
                }
                Sql(server, "UPDATE MyGeoTrex_Users SET LastLoginDate = NULL");
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    Assert.NotEqual(System.DBNull.Value, Sql(server, "SELECT LastLoginDate FROM MyGeoTrex_Users WHERE UserName = 'alice'"));
                    // signed in: the My Trex tab lists the categories without asking for a login
                    string myTrex = phone.Run("tap buttonEvveNix");
                    Assert.DoesNotContain("== User_Login", myTrex);
                    Assert.Contains("\"History\"", myTrex);
                }
            }
        }

        static string LogInScreen(Phone phone, string user, string password)
        {
            phone.WaitFor("== MainSubMenu");
            phone.Run("tap buttonEvveNix");
            phone.Run("type textusername " + user);
            phone.Run("type textpass " + password);
            phone.Run("tap btnLogin");
            return phone.WaitFor("== AlertWindow", 20);
        }

        [Fact]
        public void ANewAccountIsCheckedStoredAndSignedInAndItsNameIsThenTaken()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, data))
            {
                phone.WaitFor("== MainSubMenu");
                phone.Run("tap buttonEvveNix");
                Assert.Contains("== User_CreateAccount", phone.Run("tap btnNewAccount"));
                phone.Run("type textUsername dav");
                Assert.Contains("must be 6 to 20 characters", phone.Run("tap buttonSave"));
                phone.Run("tap buttonNo");
                foreach (string line in new[] { "type textUsername dave123", "type textPassword dave1234", "type textPasswordConfirm dave1234",
                    "type textEmail d@x.example", "type textEmailConfirm d@x.example", "pick buttonSex 1", "tap buttonShowAge" })
                    phone.Run(line);
                Assert.Contains("imageUserOK [ImageView] bg=themes/standard/checkbox_checked.png", phone.Screen);
                phone.Run("tap buttonSave");
                Assert.Contains("== User_Login", phone.WaitFor("== User_Login", 20));
                string id = (string)Sql(server, "SELECT UserID FROM MyGeoTrex_Users WHERE UserName = 'dave123' AND Email = 'd@x.example' AND Sex = 'M' AND ShowAge = '1'");
                Assert.Contains("<string name=\"UserID\">" + id + "</string>", Prefs(data));

                phone.Run("tap btnNewAccount");
                Assert.Contains("That user name is already in use", phone.Run("type textUsername dave123"));
                phone.Run("tap buttonNo");
                phone.Run("tap buttonCancel");
                phone.Run("type textusername dave123");
                phone.Run("type textpass dave1234");
                Assert.Contains("== MainSubMenu", phone.Run("tap btnLogin"));
            }
        }

        [Fact]
        public void TheServerChecksNamesAndPasswordsAndRefusesTakenNamesAndMissingEmails()
        {
            using (var server = TestServer.Start())
            {
                var ws = Ws(server);
                Assert.Equal("ERROR", ws.GetLogin(null).Tables[0].TableName);
                Assert.Equal("ERROR", ws.GetLogin(Request("Login", "UserName", "alice", "Password", "Alice123")).Tables[0].TableName);
                DataTable login = ws.GetLogin(Request("Login", "UserName", "alice", "Password", "alice123")).Tables[0];
                Assert.Equal(new object[] { "Login", Alice }, new object[] { login.TableName, login.Rows[0]["UserID"] });

                string Status(DataSet ds) => ds.Tables[0].Rows[0]["Status"].ToString();
                Assert.Equal("OK", Status(ws.ValidateUser(Request("MyGeoTrex_UserData|", "Username", "erin99"))));
                Assert.NotEqual("OK", Status(ws.ValidateUser(Request("MyGeoTrex_UserData|", "Username", "bob"))));
                Assert.NotEqual("OK", Status(ws.CreateAccount(Request("MyGeoTrex_UserData|", "Username", "bob", "Password", "x12345", "Email", "b@x.example"))));
                Assert.NotEqual("OK", Status(ws.CreateAccount(Request("MyGeoTrex_UserData|", "Username", "erin99", "Password", "x12345", "Email", " "))));
                DataSet made = ws.CreateAccount(Request("MyGeoTrex_UserData|", "Username", "erin99", "Password", "x12345", "Email", "e@x.example"));
                Assert.Equal("OK", Status(made));
                Assert.Equal(made.Tables[0].Rows[0]["UserID"], ws.GetLogin(Request("Login", "UserName", "erin99", "Password", "x12345")).Tables[0].Rows[0]["UserID"]);
                Assert.NotEqual("OK", Status(ws.ValidateUser(Request("MyGeoTrex_UserData|", "Username", "erin99"))));
            }
        }
    }
}
