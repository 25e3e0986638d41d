/*
 * Checks user settings. Values chosen on the settings screen outlive a phone restart on the same
 * data folder and change what the listings show. The debug screen reports, mails and clears the
 * log. UserData's category list builds a DataTable filter. Run, imported from SignInTests, sends
 * several commands in turn.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;
using static EvveNix.Tests.SignInTests;

namespace EvveNix.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Ends at checkbox_, so appending checked or unchecked tests the tick beside the Art row.
        /// The checked form cannot match an unticked row, because there un follows checkbox_.
        /// </summary>
        const string Art = "\"Art\"\n      UserSettings_buttonCheckBox [ImageButton] bg=themes/standard/checkbox_";
        const string Advanced = "buttonAdvancedMode [ImageButton] bg=themes/standard/checkbox_checked";

        [Fact]
        public void SettingsSurviveARestartAndAnUntickedCategoryLeavesMyTrex()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            {
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    Assert.Contains(Advanced, Run(phone, "tap buttonSettings", "tap buttonAdvancedMode"));
                    // Index 3 of the range spinner reads as 25 miles after the restart.
                    phone.Run("pick buttonShowTrexWithin 3");
                    Assert.Contains(Art + "checked", phone.Screen);
                    Assert.Contains(Art + "unchecked", phone.Run("row lvTrexTypes 0 UserSettings_buttonCheckBox"));
                    // Picking a category straight after Settings must open no listing.
                    Assert.DoesNotContain("[progress]", Run(phone, "tap buttonDone", "pick lvTrexCategories 0"));   // no listing opens from Settings
                    string myTrex = Run(phone, "tap buttonEvveNix", "tap buttonCancel");
                    Assert.DoesNotContain("\"Art\"", myTrex);
                    Assert.Contains("\"Food\"", myTrex);
                }
                // The same data folder is reused, so this run must load the saved settings.
                using (var phone = Phone.Start(server, data))
                {
                    phone.WaitFor("== MainSubMenu");
                    string settings = phone.Run("tap buttonSettings");
                    Assert.Contains(Advanced, settings);
                    Assert.Contains("buttonShowTrexWithin [Spinner] \"25 miles\"", settings);
                    Assert.Contains(Art + "unchecked", settings);
                    // Index 0 of the unit spinner is kilometres, and listing distances then end in
                    // km.
                    Assert.Contains("buttonDistanceIn [Spinner] \"Kilometers\"", phone.Run("pick buttonDistanceIn 0"));
                    Run(phone, "tap buttonDone", "tap buttonSelectATrex", "pick lvTrexCategories 2");
                    Assert.Matches("labelSelectedTrexDistance \\[TextView\\] \"[0-9.]+ km\"", phone.WaitFor(" km\""));
                }
            }
        }

        [Fact]
        public void TheDebugScreenShowsTheLogMailsTheDatabaseAndClearsTheLog()
        {
            string data = MonoProcess.NewFolder();
            // Using declarations dispose the phone first and the server last, when the method
            // ends.
            using var server = TestServer.Start();
            using var phone = Phone.Start(server, data);
            phone.WaitFor("== MainSubMenu");
            string debug = Run(phone, "tap buttonSettings", "tap buttonDebug");
            Assert.Contains("NOT ALL REQUIRED DATABASE RECORDS RETREIVED", debug);
            Assert.Contains("VersionInfo [TextView] \"Ver: 1.0\"", debug);
            Assert.Contains("[intent] android.intent.action.SENDTO mailto:support@evvenix.example file://" + data + "/Database/MGT.db3", phone.Run("tap ButtonEmailDatabase"));
            Assert.Contains("[intent] android.intent.action.SENDTO mailto:support@evvenix.example file://" + data + "/Logs.txt", phone.Run("tap ButtonEmailLogs"));
            Assert.Contains("NOT ALL REQUIRED DATABASE RECORDS RETREIVED", File.ReadAllText(Path.Combine(data, "Logs.txt")));
            // Clearing empties the log text, so the line ends right after its type tag.
            Assert.Contains("LogsBody [TextView]\n", phone.Run("tap ButtonClearLogs"));
            Assert.Contains("== UserSettingsViewController", phone.Run("tap ButtonContinue"));
        }

        [Fact]
        public void TheCategoryFilterHidesTheListedCodesAndAnEmptyStoredListLoadsAsAList()
        {
            // The constructor is not run, so only the members this test sets are in play.
            var user = (UserData)FormatterServices.GetUninitializedObject(typeof(UserData));
            user.AvailableTrexTypes = user.SaveAvailableTrexTypes("");
            // An empty stored list loads as an empty list, with an empty filter and no stored
            // text.
            Assert.Equal(new object[] { 0, "", null }, new object[] { user.AvailableTrexTypes.Count, user.TrexToShow(), user.GetAvailableTrexTypes() });

            user.AvailableTrexTypes = user.SaveAvailableTrexTypes("ART|O'K");
            Assert.Equal("ART|O'K", user.GetAvailableTrexTypes());
            var codes = new DataTable();
            codes.Columns.Add("Code");
            foreach (string c in new[] { "ART", "FOOD", "O'K" }) codes.Rows.Add(c);
            // Only FOOD passes the filter, so the code that holds a quote is excluded as well,
            // which needs the filter to escape it.
            Assert.Equal(new[] { "FOOD" }, codes.Select(user.TrexToShow()).Select(r => r[0]));
        }
    }
}
