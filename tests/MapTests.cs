/*
 * Checks the device stub's map screens against the server's sample data: the listing map, the
 * stops map of one trex and pin colours taken from each trex's colour field. Each test starts a
 * server and a phone in new folders, drives them with typed commands and asserts on the returned
 * screen text. Sql writes straight into the server's database file before a phone starts. History
 * is the shared route into the listing that the other test classes reuse.
 */
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace EvveNix.Tests
{
    public class MapTests
    {
        internal static void Sql(TestServer server, string sql)
        {
            // The server keeps its database as server.db3 in its data folder, and this edits that
            // file directly, outside the server.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.DataDir, "server.db3")))
            {
                c.Open();
                using (var cmd = new SqliteCommand(sql, c)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Starts the phone and opens the History listing.</summary>
        internal static string History(Phone phone)
        {
            phone.WaitFor("== MainSubMenu");
            phone.Run("pick lvTrexCategories 2");
            // The wait ends once a listing row's short description label appears.
            return phone.WaitFor("Generic_labelDescriptionShort");
        }

        static int Count(string screen, string pattern)
        {
            // Multiline lets ^ match at the start of each line, so a pattern beginning with four
            // spaces counts only lines at that indent, such as each row of a listing or each
            // marker of a map.
            return Regex.Matches(screen, pattern, RegexOptions.Multiline).Count;
        }

        [Fact]
        public void TheListingMapHoldsOneMarkerPerTrexAndACalloutOpensThatTrex()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                string listing = History(phone);
                // The footer distance is checked here so that the callout below can be compared
                // with the same 0.56 mi.
                Assert.Contains("TrexMap_Footer_labelSelectedTrexDistance [TextView] \"0.56 mi\"", listing);

                phone.Run("tap buttonMap");
                string map = phone.WaitFor("marker 0");
                // The row count of the listing must equal the marker count of the map.
                Assert.Equal(Count(listing, @"^    row \d+:"), Count(map, @"^    marker \d+ "));

                phone.Run("marker 1");
                string callout = phone.WaitFor("imageThumbNail [ImageView] bg=(image");
                Assert.Contains("labelShortDescription [TextView] \"Pioneer Trails Loop\"", callout);
                Assert.Contains("labelDistance [TextView] \"0.56 mi\"", callout);

                // Tapping the map-type button switches to Hybrid, which shows both on the button
                // and in the map's type line.
                string hybrid = phone.Run("tap buttonMapView");
                Assert.Contains("buttonMapView [Button] \"Hybrid\"", hybrid);
                Assert.Contains("type=Hybrid", hybrid);

                // Closing the callout removes its select button. Reopening marker 1 and selecting
                // it opens the trex page for that same trex.
                Assert.DoesNotContain("buttonSelect", phone.Run("tap buttonClose"));
                phone.Run("marker 1");
                string trex = phone.Run("tap buttonSelect");
                Assert.Contains("== GeoTrexpedition", trex);
                Assert.Contains("labelShortDescription [TextView] \"Pioneer Trails Loop\"", trex);
                phone.Run("back");
                // Going back from the trex and finishing the map returns to the listing.
                Assert.Contains("== TrexListings", phone.Run("tap buttonFinish"));
            }
        }

        [Fact]
        public void TheStopsMapHoldsEveryStopAndSelectingOneOpensThatStop()
        {
            using (var server = TestServer.Start())
            using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
            {
                History(phone);
                // Selects the first trex and continues to its stops, then waits for the scroller's
                // first description.
                phone.Run("row lvTrexListings 0 Generic_buttonSelecttrex");
                phone.Run("tap buttonContinue");
                phone.WaitFor("v1_lblDescription");
                // a map opened on one stop outside listing mode leaves the trex's other stops in place
                Assert.Contains("marker 0 \"Old Bank Corner\"", phone.Run("start GeoTrexMapView SingleItem=F6DEBFB6-C1A0-59F9-9049-1A72D06C24F5"));
                phone.Run("tap buttonFinish");

                // The stops map opened from the scroller holds six markers, one for each stop of
                // this trex.
                string map = phone.Run("tap buttonMore");
                Assert.Equal(6, Count(map, @"^    marker \d+ "));

                phone.Run("marker 1");
                string stop = phone.Run("tap buttonSelect");
                Assert.Contains("== GeoTrexpeditionItems", stop);
                Assert.Contains("labelShortDescription [TextView] \"Old Bank Corner\"", stop);

                // From a stop page the map shows only that stop, as marker 0, and selecting it
                // opens the stop page again.
                string single = phone.Run("tap buttonMapView");
                Assert.Equal(1, Count(single, @"^    marker \d+ "));
                Assert.Contains("marker 0 \"Old Bank Corner\"", single);
                phone.Run("marker 0");
                Assert.Contains("== GeoTrexpeditionItems", phone.Run("tap buttonSelect"));
                Assert.DoesNotContain("[crash]", phone.Screen);
            }
        }

        [Fact]
        public void PinColoursFollowMapPinColor()
        {
            using (var server = TestServer.Start())
            {
                // a hue over 300 keeps the default pin; no colour gives hue 0; the hex pairs are read from offset 3
                Sql(server, "UPDATE MyGeoTrex_Trex_Main SET MapPinColor = CASE GUID " +
                    "WHEN '7E000000-0000-4000-8000-000000000001' THEN '#FFFF0080' " +
                    "WHEN '7E000000-0000-4000-8000-000000000002' THEN '' " +
                    "WHEN '7E000000-0000-4000-8000-000000000003' THEN '#0000FF00' ELSE MapPinColor END");
                // The colours are written before the phone starts, so the listing it loads already
                // carries them. The ELSE branch leaves every other trex's colour unchanged.
                using (var phone = Phone.Start(server, MonoProcess.NewFolder()))
                {
                    History(phone);
                    phone.Run("tap buttonMap");
                    string map = phone.WaitFor("marker 0");
                    // Each expected line pairs a trex's name and coordinates with its pin colour:
                    // default, 0 or 120.
                    Assert.Contains("\"Courthouse Square Walk\" 39.18108,-94.488098 color=default", map);
                    Assert.Contains("\"Pioneer Trails Loop\" 39.183002,-94.480461 color=0", map);
                    Assert.Contains("\"Old Jail Museum\" 39.17654,-94.470739 color=120", map);
                }
            }
        }
    }
}
