/*
 * Checks Twitter and Facebook linking and sharing from the trex page, using the test server's
 * /social/posts endpoint as the record of posts the app actually sent. WaitForPost polls that
 * endpoint and moves the phone on one second per try. OpenFirstTrex goes from the main menu to a
 * trex page and returns the name shown there, so each test builds its expected share text from it.
 * Tokens are checked in the device preferences file, read by Prefs as raw XML.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EvveNix.Tests
{
    public class SocialTests
    {
        static string Prefs(string data)
        {
            return File.ReadAllText(Path.Combine(data, "shared_prefs", "EvveNix.xml"));
        }

        /// <summary>Lets the device run until the stand-in has recorded a post holding the text.</summary>
        static string WaitForPost(TestServer server, Phone phone, string text)
        {
            // Checks once before any wait, so a post already recorded returns at once. At most 30
            // one-second waits follow, and the last response is returned whether or not it holds
            // the text, leaving the failure to the caller's assert.
            string posts = server.Get("/social/posts");
            for (int i = 0; i < 30 && !posts.Contains(text); i++)
            {
                phone.Run("wait 1");
                posts = server.Get("/social/posts");
            }
            return posts;
        }

        /// <summary>From the main menu (after another tab was used): the first trex of the first category.</summary>
        static string OpenFirstTrex(Phone phone)
        {
            // Assumes the main menu is showing. Waiting for the row button's name makes sure the
            // listing has loaded before row 0 is tapped.
            phone.Run("tap buttonSelectATrex");
            phone.Run("pick lvTrexCategories 0");
            phone.WaitFor("Generic_buttonSelecttrex");
            phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex");
            // Takes the quoted text after the labelShortDescription TextView, and gives an empty
            // string if the pattern does not match.
            return Regex.Match(phone.WaitFor("labelShortDescription"), "labelShortDescription \\[TextView\\] \"([^\"]+)\"").Groups[1].Value;
        }

        [Fact]
        public void TwitterConnectedFromTheLoginScreenSharesATrexOnlyWhenConfirmed()
        {
            string data = MonoProcess.NewFolder();
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, data))
            {
                phone.WaitFor("== MainSubMenu");
                phone.Run("tap buttonEvveNix");
                phone.Run("tap btnTwitter");
                // Connecting from the login screen ends in a signed-in alert and a saved
                // TwitterToken made of digits, a dash and word characters.
                Assert.Contains("You are now signed in.", phone.WaitFor("== AlertWindow"));
                Assert.Matches("name=\"TwitterToken\">\\d+-\\w+<", Prefs(data));
                phone.Run("tap buttonNo");
                phone.Run("tap buttonCancel");

                string trex = OpenFirstTrex(phone);
                // Only the linked network's share button appears on the trex page.
                Assert.Contains("buttonTwitter [ImageButton]", phone.Screen);
                Assert.DoesNotContain("buttonFacebook [ImageButton]", phone.Screen);

                phone.Run("tap buttonTwitter");
                Assert.Contains("I am on the trex " + trex + " #evvenix", phone.WaitFor("Share on Twitter"));
                // Here buttonYes turns the share down, so the post list must still be empty two
                // seconds later.
                phone.Run("tap buttonYes");
                phone.Run("wait 2");
                Assert.Equal("", server.Get("/social/posts"));

                phone.Run("tap buttonTwitter");
                phone.WaitFor("Share on Twitter");
                // On this dialog buttonNo carries the label Yes, so tapping it confirms the share.
                Assert.Contains("buttonNo [Button] \"Yes\"", phone.Screen);
                phone.Run("tap buttonNo");
                // The server records a post as network|message with a trailing newline, and the
                // message ends with the hashtag.
                Assert.Equal("twitter|I am on the trex " + trex + " #evvenix\n", WaitForPost(server, phone, "twitter|"));
                // After sharing, the phone is back on the trex page.
                Assert.Contains("== GeoTrexpedition", phone.Run("screen"));

                // the network goes between the sign-in page and the token exchange: nothing is stored or shown
                server.Dispose();
                phone.Run("back");
                phone.Run("back");
                phone.Run("tap buttonEvveNix");
                phone.Run("tap btnTwitter");
                // Opens the authorization screen directly with a callback holding a token and a
                // verifier. With the server disposed, the token exchange cannot finish.
                phone.Run("start AuthorizationViewController url=http://cb.example/done?oauth_token=t&oauth_verifier=v callbackURL=http://cb.example/done mode=twitter");
                Assert.DoesNotContain("You are now signed in.", phone.Run("wait 2"));
                // A token of the earlier form is still in the preferences after the failed
                // exchange.
                Assert.Matches("name=\"TwitterToken\">\\d+-\\w+<", Prefs(data));
            }
        }

        [Fact]
        public void FacebookLinkedFromSettingsUnlinksOnASecondTapAndPostsToTheWall()
        {
            string data = MonoProcess.NewFolder();
            // Declared outside the first phone so the second run can check that linking again
            // saved a different token.
            string token;
            using (var server = TestServer.Start())
            {
                using (var first = Phone.Start(server, data))
                {
                    first.WaitFor("== MainSubMenu");
                    first.Run("tap buttonSettings");
                    first.Run("tap buttonFacebook");
                    first.WaitFor("You are now signed in.");
                    first.Run("tap buttonNo");
                    // A linked account shows as a checked button in settings.
                    Assert.Contains("buttonFacebook [ImageButton] bg=themes/standard/checkbox_checked.png", first.Screen);
                    token = Regex.Match(Prefs(data), "name=\"FacebookToken\">(\\w+)<").Groups[1].Value;
                    Assert.NotEqual("", token);
                    // A second tap unlinks and sets the button back to unchecked.
                    Assert.Contains("buttonFacebook [ImageButton] bg=themes/standard/checkbox_unchecked.png", first.Run("tap buttonFacebook"));
                }
                using var phone = Phone.Start(server, data);
                phone.WaitFor("== MainSubMenu");
                // The unlinked state survives a restart.
                Assert.Contains("buttonFacebook [ImageButton] bg=themes/standard/checkbox_unchecked.png", phone.Run("tap buttonSettings"));
                phone.Run("tap buttonFacebook");
                phone.WaitFor("You are now signed in.");
                phone.Run("tap buttonNo");
                // The old token no longer appears after linking again.
                Assert.DoesNotContain(token, Prefs(data));
                phone.Run("tap buttonDone");

                string trex = OpenFirstTrex(phone);
                phone.Run("tap buttonFacebook");
                phone.WaitFor("Share on Facebook");
                phone.Run("tap buttonNo");
                // The Facebook message holds a literal backslash-n before the site name, as the
                // escaped string shows, and has no hashtag, unlike the Twitter one.
                Assert.Equal("facebook|I am on the trex " + trex + "\\nwww.evvenix.example\n", WaitForPost(server, phone, "facebook|"));
            }
        }

        [Fact]
        public void TheSignInScreenClosesOnlyWhenTheBrowserReachesTheCallback()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                phone.WaitFor("== MainSubMenu");
                // the stand-in answers an unknown request token with a page of its own: no callback
                phone.Run("start AuthorizationViewController url=" + server.Url + "/oauth/authorize?oauth_token=none callbackURL=http://cb.example/done mode=twitter");
                // After two seconds of waiting, the authorization screen is still the one shown.
                Assert.Contains("== AuthorizationViewController", phone.Run("wait 2"));
                // back closes it before the next start.
                phone.Run("back");
                // a callback whose first key is neither access_* nor oauth_* still closes the screen
                phone.Run("start AuthorizationViewController url=http://cb.example/done?error=denied callbackURL=http://cb.example/done mode=twitter");
                // A callback that reaches its URL returns the phone to the main menu within 10 as
                // the timeout argument.
                Assert.Contains("== MainSubMenu", phone.WaitFor("== MainSubMenu", 10));
                Assert.DoesNotContain("[crash]", phone.Screen);
            }
        }
    }
}
