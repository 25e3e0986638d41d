using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace EvveNix.Tests
{
    public class SettingsTests
    {
        const string Art = "\"Art\"\n      UserSettings_buttonCheckBox [ImageButton] bg=themes/standard/checkbox_";

        [Fact]
        public void SettingsSurviveARestartAndAnUntickedCategoryLeavesMyTrex()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    phone.Run("tap buttonSettings");
                    Assert.Contains("buttonAdvancedMode [ImageButton] bg=themes/standard/checkbox_checked.png", phone.Run("tap buttonAdvancedMode"));
                    Assert.Contains("buttonShowTrexWithin [Spinner] \"25 miles\"", phone.Run("pick buttonShowTrexWithin 3"));
                    Assert.Contains("<float name=\"ProximityInMeters\" value=\"40234\" />", SignInTests.Prefs(data));
                    // a fresh install: every category ticked; unticking one hides it
                    Assert.Contains(Art + "checked", phone.Screen);
                    Assert.Contains(Art + "unchecked", phone.Run("row lvTrexTypes 0 UserSettings_buttonCheckBox"));
                    Assert.Contains("buttonDistanceIn [Spinner] \"Kilometers\"", phone.Run("pick buttonDistanceIn 0"));
                    phone.Run("tap buttonDone");
                    phone.Run("tap buttonEvveNix");
                    string myTrex = phone.Run("tap buttonCancel");
                    Assert.DoesNotContain("\"Art\"", myTrex);
                    Assert.Contains("\"Food\"", myTrex);
                }
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    phone.Run("pick lvTrexCategories 2");
                    Assert.Matches("labelSelectedTrexDistance \\[TextView\\] \"[0-9.]+ km\"", phone.WaitFor(" km\""));
                    phone.Run("back");
                    string settings = phone.Run("tap buttonSettings");
                    Assert.Contains("buttonAdvancedMode [ImageButton] bg=themes/standard/checkbox_checked.png", settings);
                    Assert.Contains("buttonDistanceIn [Spinner] \"Kilometers\"", settings);
                    Assert.Contains(Art + "unchecked", settings);
                }
            }
        }

        [Fact]
        public void TheDebugScreenShowsTheLogMailsTheDatabaseAndClearsTheLog()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, data))
            {
                phone.WaitFor("== MainSubMenu");
                phone.Run("tap buttonSettings");
                string debug = phone.Run("tap buttonDebug");
                Assert.Contains("NOT ALL REQUIRED DATABASE RECORDS RETREIVED", debug);
                Assert.Contains("VersionInfo [TextView] \"Ver: 1.0\"", debug);
                Assert.Contains("[intent] android.intent.action.SENDTO file://" + data + "/Database/MGT.db3", phone.Run("tap ButtonEmailDatabase"));
                Assert.Contains("LogsBody [TextView]\n", phone.Run("tap ButtonClearLogs"));
                Assert.False(File.Exists(Path.Combine(data, "errors.txt")));
                Assert.Contains("== UserSettingsViewController", phone.Run("tap ButtonContinue"));
            }
        }

        [Fact]
        public void TheCategoryFilterHidesTheListedCodesAndAnEmptyStoredListLoadsAsAList()
        {
            var user = (UserData)FormatterServices.GetUninitializedObject(typeof(UserData));
            user.AvailableTrexTypes = user.SaveAvailableTrexTypes("");
            Assert.Empty(user.AvailableTrexTypes);
            Assert.Equal(string.Empty, user.TrexToShow());
            Assert.Null(user.GetAvailableTrexTypes());

            user.AvailableTrexTypes = user.SaveAvailableTrexTypes("ART|O'K");
            Assert.Equal("ART|O'K", user.GetAvailableTrexTypes());
            var codes = new DataTable();
            codes.Columns.Add("Code");
            foreach (string c in new[] { "ART", "FOOD", "O'K" }) codes.Rows.Add(c);
            var view = new DataView(codes) { RowFilter = user.TrexToShow() };
            Assert.Equal(1, view.Count);
            Assert.Equal("FOOD", view[0]["Code"]);
        }
    }
}
