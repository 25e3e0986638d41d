/*
 * Opens screens that no other screen starts by using the device stub's start command. For each one
 * it checks the heading, one control that its layout or code fills, and where its closing tap
 * returns. It then checks the two modes of ActionDialog and a sample activity's click counter.
 */
using Xunit;

namespace EvveNix.Tests
{
    public class OrphanScreensTests
    {
        [Fact]
        public void EachScreenThatNothingStartsOpensWithItsLabelsAndClosesWhereItsCodeCloses()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                phone.WaitFor("== MainSubMenu");
                // the trex page first: the two views of a trex open over it (Globals.drTemp set by the listing row)
                phone.Run("pick lvTrexCategories 0");
                phone.WaitFor("Generic_buttonSelecttrex");
                phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex");
                phone.WaitFor("== GeoTrexpedition");
                // activity, a view as its labels (or its code) fill it, the tap that its code closes it with
                string[,] screens =
                {
                    { "GeoTrexpeditionUserDefs", "buttonDone [Button] \"Done\"", "tap buttonDone" },
                    { "GeoTrexItemMapView", "GeoTrexItemMapView_background [ImageView] bg=themes/standard/menu_bg_iphone.png", "tap GeoTrexItemMapView_buttonclose" },
                    { "GeoTrexItemMapView", "GeoTrexItemMapView_buttonclose [ImageButton] bg=themes/standard/back_button_iphone.png", "tap GeoTrexItemMapView_buttonclose" },
                    { "NewGeoTrexpedition", "labelHeader [TextView] \"New Trex\"", null },
                    { "NewGeoTrexpeditionItems", "buttonAdd [Button] \"+\"", null },
                    { "NewGeoTrexpeditionItem", "labelKeyPadID [TextView] \"Keypad ID\"", null },
                    { "NewGeoTrexItemAdditionalInfo", "labelWebsite [TextView] \"Website\"", null },
                    { "NewGeoTrexpedition_UserDefs", "labelUserDef8 [TextView] \"User Field 8\"", null },
                    { "Wizzard_MyGeoTrex_Create", "labelGeoSpotPublish [TextView] \"Publish\"", "tap buttonCancel" },
                    { "Wizzard_MyGeoTrex_Items_Create", "labelLongDescriptionPreview [TextView] \"Long Description\"", "tap buttonDone" },
                    { "MyGeoTrexSave", "buttonSaveRemote [Button] \"Remote\"", null },
                    { "Picker_DateType", "buttonDone [Button] \"Done\"", "tap buttonDone" },
                    { "MyGeoTrexCellView", "ImageBackground [ImageView] bg=themes/standard/menu_bg_iphone.png", null },
                    { "GeoTrexAuthorization", "btnCancel [Button] \"Cancel\"", null },
                    { "Ads_Fullscreen", "== Ads_Fullscreen", null },
                };
                // below holds the screen expected under the next screen that closes. A row without
                // a close tap stays open and becomes below, so Wizzard_MyGeoTrex_Create, closed
                // with buttonCancel, must return to NewGeoTrexpedition_UserDefs, the last screen
                // left open before it.
                string below = "GeoTrexpedition";
                for (int i = 0; i < screens.GetLength(0); i++)
                {
                    string screen = phone.Run("start " + screens[i, 0]);
                    // Carriage returns are stripped so that the heading and its newline match on
                    // any platform.
                    Assert.StartsWith("== " + screens[i, 0] + "\n", screen.Replace("\r", ""));
                    Assert.Contains(screens[i, 1], screen);
                    // A null tap means the screen has no closing tap to try and stays open.
                    if (screens[i, 2] == null) below = screens[i, 0];
                    else Assert.StartsWith("== " + below + "\n", phone.Run(screens[i, 2]).Replace("\r", ""));
                }

                // Saving mode with ShowProgress shows only the bordered bar, while Loading mode
                // shows progressBar1.
                string dialog = phone.Run("start ActionDialog Mode=Saving ShowProgress=true");
                Assert.Contains("labelText [TextView] \"Saving\"", dialog);
                Assert.Contains("progressBar_bordered", dialog);
                Assert.DoesNotContain("progressBar1", dialog);
                Assert.Contains("progressBar1", phone.Run("start ActionDialog Mode=Loading"));

                phone.Run("start Activity1");
                phone.Run("tap myButton");
                // The first tap is counted as well, so the second tap shows 2 clicks.
                Assert.Contains("myButton [Button] \"2 clicks!\"", phone.Run("tap myButton"));
            }
        }
    }
}
