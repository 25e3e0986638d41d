/*
 * Shows the rows of the expedition's main items table four at a time as tiles with a thumbnail,
 * short description and distance, and shows the long description and the sound and video buttons
 * for the first tile. A DataView over the table holds the current filter (search text, keypad ID
 * or level) and the current sort (distance, or short description while the slider is shown), and
 * SetupCurrentViews fills the tiles starting from a row index. In local mode thumbnails are read
 * from the local database into the shared Globals.mediaCacheTrex cache. Otherwise they come from
 * four GetMediaAsync loaders, and their SendUpdated event draws each image on whichever tile
 * carries that row's GUID in its tag. GPS updates rewrite DistanceInMeters on every row and refill
 * the tiles, while the InSlider, InSetupCurrentViews and InUpdateLocation flags keep these paths
 * from running over each other. Finish removes the handlers that SetupEvents attached, including
 * the static GPS event, and disposes the loaders.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;

using Mono.Data.Sqlite;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace EvveNix
{
    /// <summary>
    /// Locks the screen to portrait, and pans the window rather than resizing it when the soft
    /// keyboard opens over the search or keypad field.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class GeoTrexItemsScroller : Activity
    {
        ImageView imageBackground;
        ImageView imageThumbNail;

        TextView lblHeader;
        TextView lblShortDescription;
        TextView lblLongDescription;
        TextView labelKeyPadID;
        TextView labelSearch;
	
        ImageButton buttonSound;
        ImageButton buttonVideo;
        ImageButton buttonSearch;

        /// <summary>
        /// Visible only while auto scroll is off. Its range runs from 0 to the filtered row count,
        /// and its position is the row index of the first tile.
        /// </summary>
        SeekBar slider;

        Button buttonAutoScroll;
        Button buttonExit;
        Button buttonMore;
        /// <summary>
        /// The ten level buttons are filled by ShowLevels in level order. Each distinct level takes
        /// the next button, and any level past the tenth gets none.
        /// </summary>
        Button buttonLevel1;
        Button buttonLevel2;
        Button buttonLevel3;
        Button buttonLevel4;
        Button buttonLevel5;
        Button buttonLevel6;
        Button buttonLevel7;
        Button buttonLevel8;
        Button buttonLevel9;
        Button buttonLevel10;

        EditText textKeyPadID;
        EditText textSearch;

        /// <summary>
        /// Holds the level buttons. It is hidden when no row in the table has a level other than
        /// '0'.
        /// </summary>
        ScrollView scrollViewLevel;

        /// <summary>
        /// Tile 1 of 4. Each tile's ImageButton carries the GUID of the row it shows in its Tag,
        /// which is how clicks, image callbacks and the sound and video buttons find the row. Tile
        /// 1 also drives the long description and the sound and video buttons.
        /// </summary>
        ImageView v1_Background;
        ImageButton v1_buttonImage;
        TextView v1_lblDistance;
        TextView v1_lblDescription;
        ProgressBar v1_ActivityIndicator;

        ImageView v2_Background;
        ImageButton v2_buttonImage;
        TextView v2_lblDistance;
        TextView v2_lblDescription;
        ProgressBar v2_ActivityIndicator;

        ImageView v3_Background;
        ImageButton v3_buttonImage;
        TextView v3_lblDistance;
        TextView v3_lblDescription;
        ProgressBar v3_ActivityIndicator;

        ImageView v4_Background;
        ImageButton v4_buttonImage;
        TextView v4_lblDistance;
        TextView v4_lblDescription;
        ProgressBar v4_ActivityIndicator;

        /// <summary>
        /// View over the main items table. Its RowFilter and Sort decide which rows the tiles show
        /// and in what order, and currIndex and the slider hold index positions into it.
        /// </summary>
        private DataView dvItems;

        /// <summary>
        /// Four image loaders created in OnCreate. Slot 0 also serves as the lookup for whether a
        /// thumbnail has already been fetched, and GetImageAsyncAvailable hands out the first slot
        /// that is not busy.
        /// </summary>
        private GetMediaAsync[] getMediaAsync;
        /// <summary>
        /// The loader most recently handed a request by GetImageForSingleView.
        /// </summary>
        private GetMediaAsync mediaAsync;

        /// <summary>
        /// True while the tiles follow distance order with the slider hidden. Only the auto scroll
        /// button toggles it.
        /// </summary>
        private bool AutoScroll = true;
        /// <summary>
        /// True while the user drags the slider. It suppresses thumbnail requests and location
        /// refreshes, so a fast drag across many rows does not start one fetch per row.
        /// </summary>
        private bool InSlider = false;
        /// <summary>
        /// Read from the launching intent. When true, thumbnails are read from the local database
        /// instead of the async loaders, and the flag is passed on to the activities this one
        /// opens.
        /// </summary>
        private bool IsLocal = false;
        /// <summary>
        /// Index into dvItems of the row shown in the first tile. It is reset to 0 when auto scroll
        /// is toggled, and set to the slider's position when the user lets go of the slider.
        /// </summary>
        private int currIndex = 0;
        /// <summary>
        /// Path of the last sound or video file handed to a media player.
        /// </summary>
        private string Path = string.Empty;

        /// <summary>
        /// Whether the search field is shown. Turning it off clears the row filter, but
        /// currentFilter keeps its text.
        /// </summary>
        private bool InSearch = false;
        /// <summary>
        /// The search text last typed. ShowSearch restores it into the field, and buttonLevel_Click
        /// combines it with the level filter even while the search field is hidden.
        /// </summary>
        private string currentFilter = string.Empty;
        /// <summary>
        /// Re-entry guard for SetupCurrentViews. A call that arrives while a fill is in progress is
        /// dropped, not queued, and location updates are skipped while the flag is set.
        /// </summary>
        private bool InSetupCurrentViews = false;
        /// <summary>
        /// Set while a location update is being applied, so a second update that arrives in the
        /// meantime is ignored.
        /// </summary>
        private bool InUpdateLocation = false;
        //-------------------------------------------------------------------
        // Name: GeoTrexItemsScroller
        // Desc: Constructor
        //-------------------------------------------------------------------
        public GeoTrexItemsScroller()
            : base()
        {
        }
        //-------------------------------------------------------------------
        // Name: OnCreate
        // Desc: This function is called when the scene is created.
        //-------------------------------------------------------------------
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Globals.AlertWindowContext = this;
            // Defaults to false, which means the remote loader path, when the launching intent
            // carries no IsLocal extra.
            IsLocal = Intent.GetBooleanExtra("IsLocal", false);
            // The layout must be set before SetupOutlets, because FindViewById searches the
            // current content view and would return null otherwise.
            SetContentView(Resource.Layout.ScrollerTemplate7);

            // Order matters here: the theme, label and event setup all use the view fields that
            // SetupOutlets fills.
            SetupOutlets();
            SetupTheme();
            SetupLabels();
            SetupEvents();

            // The array exists before ShowSearch and the later steps run, but its slots stay null
            // until the loop below; SetupSingleView checks slot 0 for null.
            getMediaAsync = new GetMediaAsync[4];

            // The table is fetched by this name, so dvItems.Table.TableName equals the literal
            // used in the media cache keys. Both key spellings in SetupSingleView therefore name
            // the same cache entry.
            dvItems = new DataView(Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"]);
            // currentFilter is empty at this point, so every row is in view.
            dvItems.RowFilter = currentFilter;
            // Distance sort is the default. ShowLevels, called below, sorts by Level while it
            // finds the levels and then restores the distance order.
            dvItems.Sort = "DistanceInMeters";

            // Auto scroll starts on, so the slider starts hidden until buttonAutoScroll_Click
            // shows it.
            slider.Visibility = ViewStates.Gone;

            // ShowSearch runs before ShowLevels with InSearch false, which leaves the view
            // unfiltered when ShowLevels walks it to collect every level.
            ShowSearch();
            ShowLevels();
            ShowKeyPadID();
            
            // Each loader reports a finished image through SendUpdated, which MediaUpdated
            // handles.
            for (int i = 0; i < 4; i++)
            {
                getMediaAsync[i] = new GetMediaAsync(true, IsLocal);
                getMediaAsync[i].SendUpdated += MediaUpdated;
            }
            // The first fill starts at row 0 in distance order.
            SetupCurrentViews(currIndex);
        }
        //-------------------------------------------------------------------
        // Name: MediaUpdated
        // Desc:
        //-------------------------------------------------------------------
        void MediaUpdated(object o, GetMediaAsyncUpdatedEventArgs e)
        {
            // View changes must happen on the UI thread, so the work is wrapped in RunOnUiThread
            // whichever thread raised the event.
            RunOnUiThread(() =>
            {
                ProgressBar ActivityIndicator;
                ImageView Background;
                // Finds the tile that currently shows this GUID. If the user has moved on and no
                // tile shows it, both outputs stay null and nothing is drawn.
                GetVisibleItem(e.drRow["GUID"].ToString(), out ActivityIndicator, out Background);
                if (ActivityIndicator != null)
                {
                    ActivityIndicator.Visibility = ViewStates.Gone;
                    // The image is read from the shared cache under the key
                    // GUID|MyGeoTrex_Trex_Main_Items|IconImage, so the loader is expected to have
                    // stored it there before raising the event.
                    Background.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(
                                                                                                Globals.mediaCacheTrex.GetItem(e.drRow["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage"),
                                                                                                0,
                                                                                                Globals.mediaCacheTrex.GetItem(e.drRow["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage").Length)));
                }
            });
        }
        //-------------------------------------------------------------------
        // Name: GetVisibleItem
        // Desc: 
        //-------------------------------------------------------------------
        public void GetVisibleItem(string TrexMainItemsGUID, out ProgressBar ActivityIndicator, out ImageView Background)
        {
            // Both outputs start null, so a GUID that no tile shows yields nulls, and MediaUpdated
            // then skips drawing. All four tiles are checked with no early exit, so if two tiles
            // held the same GUID the later one would win. For example, with tags A, B, C and D,
            // GUID C returns v3's spinner and background.
            ActivityIndicator = null;
            Background = null;
            // Search which One
            if ((v1_buttonImage.Tag != null) && (v1_buttonImage.Tag.ToString() == TrexMainItemsGUID))
            {
                ActivityIndicator = v1_ActivityIndicator;
                Background = v1_Background;
            }
            if ((v2_buttonImage.Tag != null) && (v2_buttonImage.Tag.ToString() == TrexMainItemsGUID))
            {
                ActivityIndicator = v2_ActivityIndicator;
                Background = v2_Background;
            }
            if ((v3_buttonImage.Tag != null) && (v3_buttonImage.Tag.ToString() == TrexMainItemsGUID))
            {
                ActivityIndicator = v3_ActivityIndicator;
                Background = v3_Background;
            }
            if ((v4_buttonImage.Tag != null) && (v4_buttonImage.Tag.ToString() == TrexMainItemsGUID))
            {
                ActivityIndicator = v4_ActivityIndicator;
                Background = v4_Background;
            }
        }
        //-------------------------------------------------------------------
        // Name: Finish
        // Desc: Releases the events (the GPS one too) as the screen closes
        //-------------------------------------------------------------------
        public override void Finish()
        {
            // The base Finish runs first, and then Dispose removes this activity's handlers.
            base.Finish();
            Dispose();
        }
        //-------------------------------------------------------------------
        // Name: Dispose
        // Desc: 
        //-------------------------------------------------------------------
        public void Dispose()
        {
            // RemoveEvents drops the control handlers and the static Globals.SendUpdateLocation
            // subscription, which would otherwise keep calling into this activity after it closes.
            RemoveEvents();

            // Loop through the GetMediaAsync objects and kill that event
            for (int i = 0; i < getMediaAsync.Length; i++)
            {
                // Each loader is unhooked before it is disposed, so a loader that finishes now no
                // longer reaches MediaUpdated.
                getMediaAsync[i].SendUpdated -= MediaUpdated;
                getMediaAsync[i].Dispose(true);
            }
        }
        //-------------------------------------------------------------------
        // Name: GetImageAsyncAvailable
        // Desc: 
        //-------------------------------------------------------------------
        GetMediaAsync GetImageAsyncAvailable()
        {
            // Slots are scanned in order from 0 to 3, and the first one that is not busy is
            // returned. If all four are busy the result is null and the caller skips the request,
            // leaving the default image on that tile until a later fill asks again.
            for (int i = 0; i < 4; i++)
            {
                if ((getMediaAsync[i] != null) && (!getMediaAsync[i].IsGettingImage))
                    return getMediaAsync[i];
            }

            return null;
        }
        //-------------------------------------------------------------------
        // Name: EscapeFilterValue
        // Desc: Escapes a value for use inside a quoted filter expression
        //-------------------------------------------------------------------
        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so the value stays inside the quoted literal of a DataView
            // filter expression; for example, it's becomes it''s. A null value becomes an empty
            // string.
            return (value == null) ? string.Empty : value.Replace("'", "''");
        }
        //-------------------------------------------------------------------
        // Name: ShowKeyPadID
        // Desc: 
        //-------------------------------------------------------------------
        private void ShowKeyPadID()
        {
            // Check to see if any trex main items has a key pad ID in it
            if (dvItems.Table.Select("KeyPadID<>''").Length > 0)
            {
                // The test runs on the whole table, not on the filtered view, so the keypad
                // field's visibility does not change with the current filter. The field shows when
                // at least one row has a KeyPadID that is not the empty string.
                labelKeyPadID.Visibility = ViewStates.Visible;
                textKeyPadID.Visibility = ViewStates.Visible;
            }
            else
            {
                labelKeyPadID.Visibility = ViewStates.Gone;
                textKeyPadID.Visibility = ViewStates.Gone;
            }
        }
        //-------------------------------------------------------------------
        // Name: ShowSearch
        // Desc: 
        //-------------------------------------------------------------------
        private void ShowSearch()
        {
            // The field's visibility follows InSearch. The field is refilled with currentFilter,
            // so the last search text reappears when the field is shown again.
            labelSearch.Visibility = InSearch ? ViewStates.Visible : ViewStates.Gone;
            textSearch.Visibility = InSearch ? ViewStates.Visible : ViewStates.Gone;
            textSearch.Text = currentFilter;

            // The filter set here replaces any keypad or level filter, and leaving search mode
            // clears the filter so every row is shown. For example, currentFilter cave gives
            // DescriptionShort LIKE '%cave%'.
            if (InSearch)
                dvItems.RowFilter = "DescriptionShort LIKE '%" + EscapeFilterValue(currentFilter) + "%'";
            else
                dvItems.RowFilter = string.Empty;
        }
        //-------------------------------------------------------------------
        // Name: ShowLevels
        // Desc: 
        //-------------------------------------------------------------------
        private void ShowLevels()
        {
            // Check to see if any trex main items has a level in it
            if (dvItems.Table.Select("Level<>'0'").Length > 0)
            {
                // Like ShowKeyPadID, this test reads the whole table. All ten buttons are hidden
                // first, so a shorter level list than before leaves no stale buttons showing.
                scrollViewLevel.Visibility = ViewStates.Visible;
                buttonLevel1.Visibility = ViewStates.Gone;
                buttonLevel2.Visibility = ViewStates.Gone;
                buttonLevel3.Visibility = ViewStates.Gone;
                buttonLevel4.Visibility = ViewStates.Gone;
                buttonLevel5.Visibility = ViewStates.Gone;
                buttonLevel6.Visibility = ViewStates.Gone;
                buttonLevel7.Visibility = ViewStates.Gone;
                buttonLevel8.Visibility = ViewStates.Gone;
                buttonLevel9.Visibility = ViewStates.Gone;
                buttonLevel10.Visibility = ViewStates.Gone;

                // Sorting by Level places equal levels next to each other, so a change of value
                // during the walk marks a new level.
                dvItems.Sort = "Level";

                string levelDescription = string.Empty;
                int intButtonID = 0;

                // The walk covers only the rows in the current filter. For example, sorted levels
                // 0, 1, 1, 3 give buttons '0', '1' and '3' in that order; level '0' also gets a
                // button once any other level exists.
                for (int i = 0; i < dvItems.Count; i++)
                {
                    if (levelDescription != dvItems[i].Row["Level"].ToString())
                    {
                        levelDescription = dvItems[i].Row["Level"].ToString();
                        // intButtonID counts the distinct levels seen so far. Values of 10 and
                        // above match no case, so levels past the tenth get no button.
                        switch (intButtonID)
                        {
                            case 0:
                                buttonLevel1.Text = levelDescription;
                                buttonLevel1.Visibility = ViewStates.Visible;
                                break;
                            case 1:
                                buttonLevel2.Text = levelDescription;
                                buttonLevel2.Visibility = ViewStates.Visible;
                                break;
                            case 2:
                                buttonLevel3.Text = levelDescription;
                                buttonLevel3.Visibility = ViewStates.Visible;
                                break;
                            case 3:
                                buttonLevel4.Text = levelDescription;
                                buttonLevel4.Visibility = ViewStates.Visible;
                                break;
                            case 4:
                                buttonLevel5.Text = levelDescription;
                                buttonLevel5.Visibility = ViewStates.Visible;
                                break;
                            case 5:
                                buttonLevel6.Text = levelDescription;
                                buttonLevel6.Visibility = ViewStates.Visible;
                                break;
                            case 6:
                                buttonLevel7.Text = levelDescription;
                                buttonLevel7.Visibility = ViewStates.Visible;
                                break;
                            case 7:
                                buttonLevel8.Text = levelDescription;
                                buttonLevel8.Visibility = ViewStates.Visible;
                                break;
                            case 8:
                                buttonLevel9.Text = levelDescription;
                                buttonLevel9.Visibility = ViewStates.Visible;
                                break;
                            case 9:
                                buttonLevel10.Text = levelDescription;
                                buttonLevel10.Visibility = ViewStates.Visible;
                                break;
                        }
                        intButtonID++;
                    }
                }
                // Restores the distance order that OnCreate set. ShowLevels is only called from
                // OnCreate, so the DescriptionShort sort of manual mode is never in place here.
                dvItems.Sort = "DistanceInMeters";
            }
            else
            {
                // With no levels the whole strip is hidden, not just the buttons.
                scrollViewLevel.Visibility = ViewStates.Gone;
            }
        }
        //-------------------------------------------------------------------
        // Name: SetupCurrentViews
        // Desc: 
        //-------------------------------------------------------------------
        private void SetupCurrentViews(int index)
        {
            // intIndex counts the rows already placed, which selects the tile (0 to 3) for the
            // next row.
            int intIndex = 0;

            // Nested or concurrent calls return at once. The flag is cleared at the end so that
            // the next call runs.
            if (!InSetupCurrentViews)
            {
                InSetupCurrentViews = true;
                // All tiles are hidden first, and only the ones that receive a row are shown again
                // by SetupSingleView. For example, index 5 with 7 rows in view fills tiles 1 and 2
                // from rows 5 and 6 and leaves tiles 3 and 4 hidden. An index at or past the row
                // count leaves all four hidden.
                HideViews();

                // The loop runs to the end of the view; rows after the fourth match no case in the
                // switch and change nothing.
                for (int i = index; i < dvItems.Count; i++)
                {
                    switch (intIndex)
                    {
                        case 0:
                            SetupSingleView(dvItems[i].Row,
                                            v1_ActivityIndicator,
                                            v1_Background,
                                            v1_buttonImage,
                                            v1_lblDescription,
                                            v1_lblDistance);

                            // Only the first tile's row sets the long description (empty text when
                            // it is DBNull) and the sound and video buttons, each of which shows
                            // only when its Has flag equals 1. When no row is placed, these keep
                            // whatever the previous fill set.
                            RunOnUiThread(() =>
                            {
                                lblLongDescription.Text = (dvItems[i].Row["DescriptionLong"] == DBNull.Value) ? string.Empty : dvItems[i].Row["DescriptionLong"].ToString();
                                buttonSound.Visibility = (Convert.ToInt16(dvItems[i].Row["HasMediaSound"]) == 1) ? ViewStates.Visible : ViewStates.Gone;
                                buttonVideo.Visibility = (Convert.ToInt16(dvItems[i].Row["HasMediaVideo"]) == 1) ? ViewStates.Visible : ViewStates.Gone;
                            });
                            break;
                        case 1:
                            SetupSingleView(dvItems[i].Row,
                                            v2_ActivityIndicator,
                                            v2_Background,
                                            v2_buttonImage,
                                            v2_lblDescription,
                                            v2_lblDistance);
                            break;
                        case 2:
                            SetupSingleView(dvItems[i].Row,
                                            v3_ActivityIndicator,
                                            v3_Background,
                                            v3_buttonImage,
                                            v3_lblDescription,
                                            v3_lblDistance);
                            break;
                        case 3:
                            SetupSingleView(dvItems[i].Row,
                                            v4_ActivityIndicator,
                                            v4_Background,
                                            v4_buttonImage,
                                            v4_lblDescription,
                                            v4_lblDistance);
                            break;
                    }
                    intIndex++;
                }

                InSetupCurrentViews = false;
            }
        }
        //-------------------------------------------------------------------
        // Name: SetupSingleView
        // Desc: 
        //-------------------------------------------------------------------
        private void SetupSingleView(DataRow row,
                                     ProgressBar ActivityIndicator,
                                     ImageView Background,
                                     ImageButton ButtonImage,
                                     TextView Description,
                                     TextView Distance)
        {
            // We need to save off the GUID so we know which GUID was clicked later... this allows us to open up
            // more information about this item
            ButtonImage.Tag = row["GUID"].ToString();

            // Was there a thumbnail?
            if (Convert.ToInt32(row["HasIconImage"]) != 0)
            {
                // A spinner is shown for a remote thumbnail that loader 0 does not yet hold under
                // the key GUID|table|IconImage. In local mode, or once the loader holds the image,
                // the spinner is hidden.
                if (!IsLocal && (getMediaAsync[0] != null) && (getMediaAsync[0].GetMediaItem(row["GUID"].ToString() + "|" + dvItems.Table.TableName + "|IconImage") == null))
                {
                    RunOnUiThread(() =>
                    {
                        ActivityIndicator.Visibility = ViewStates.Visible;
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        ActivityIndicator.Visibility = ViewStates.Gone;
                    });
                }

                // See if we already obtained the image from the server
                if (Convert.ToInt32(row["HasIconImage"]) != 0)
                {
                    // Local mode reads the bytes straight from the database into the shared cache,
                    // once per GUID for as long as the cache keeps the entry, and then draws them.
                    if (IsLocal)
                    {
                        // Closing the scroller drops the shared cache, and this first fill runs
                        // before the loaders below make a new one.
                        if (Globals.mediaCacheTrex == null)
                            Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
                        if (row["HasIconImage"] != DBNull.Value)
                        {
                            // Only a cache miss goes to the database, and the GUID's quotes are
                            // doubled for the SQL literal. The query is expected to return a row,
                            // since Rows[0] is read without a check.
                            if (Globals.mediaCacheTrex.GetItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage") == null)
                            {
                                DataTable dtPic = Globals.Database.dbMGT.GetDataTable("tmp", "SELECT IconImage FROM MyGeoTrex_Trex_Main_Items WHERE GUID='" + row["GUID"].ToString().Replace("'", "''") + "'");
                                Globals.mediaCacheTrex.AddItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage", (byte[])dtPic.Rows[0]["IconImage"]);
                            }

                            try
                            {
                                RunOnUiThread(() =>
                                {
                                    ActivityIndicator.Visibility = ViewStates.Gone;
                                    Background.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(
                                                                                                           Globals.mediaCacheTrex.GetItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage"),
                                                                                                           0,
                                                                                                           Globals.mediaCacheTrex.GetItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage").Length)));
                                });
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                Background.SetBackgroundDrawable(Globals.ImageDefaultSmall);
                            });
                        }
                    }
                    else if ((getMediaAsync[0] != null) && (getMediaAsync[0].ContainsMediaItem(row["GUID"].ToString() + "|" + dvItems.Table.TableName + "|IconImage")))
                    {
                        // In remote mode, with the thumbnail already fetched, the image is drawn
                        // from Globals.mediaCacheTrex, the same cache that MediaUpdated reads.
                        RunOnUiThread(() =>
                        {
                            Background.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(
                                                                                                  Globals.mediaCacheTrex.GetItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage"),
                                                                                                  0,
                                                                                                  Globals.mediaCacheTrex.GetItem(row["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|IconImage").Length)));

                        });
                    }
                    else
                    {
                        // In remote mode, with the thumbnail not yet fetched, the placeholder is
                        // drawn now and a loader is asked for the image, which MediaUpdated draws
                        // when it arrives.
                        RunOnUiThread(() =>
                        {
                            Background.SetBackgroundDrawable(Globals.ImageDefaultSmall);
                        });

                        // No requests are made while the slider is dragged.
                        // slider_StopTrackingTouch refills the tiles with InSlider false, and that
                        // fill sends the requests for the rows where the drag stopped.
                        if (!InSlider)
                            GetImageForSingleView(row["GUID"].ToString());
                    }
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Background.SetBackgroundDrawable(Globals.ImageDefaultSmall);
                    });
                }

            }
            // Posted after the earlier UI work, so the spinner setting here wins; it is based on
            // whether the row's own IconImage column is still DBNull. This block also shows the
            // tile's views and sets the description text and the distance, which
            // Globals.DisplayDistance formats from the row's GeoLat and GeoLong.
            RunOnUiThread(() =>
            {
                ActivityIndicator.Visibility = (row["IconImage"] == DBNull.Value) ? ViewStates.Visible : ViewStates.Gone;
                Background.Visibility = ViewStates.Visible;
                ButtonImage.Visibility = ViewStates.Visible;
                Description.Visibility = ViewStates.Visible;
                Distance.Visibility = ViewStates.Visible; 
                
                Description.Text = row["DescriptionShort"].ToString();
                Distance.Text = Globals.DisplayDistance(Convert.ToDouble(row["GeoLat"]), Convert.ToDouble(row["GeoLong"]), false);
            });
        }
        //-------------------------------------------------------------------
        // Name: GetImageForSingleView
        // Desc: 
        //-------------------------------------------------------------------
        private void GetImageForSingleView(string TrexItemGUID)
        {
            DataRow[] items;

            try
            {
                // The GUID is upper-cased before the lookup, so it matches rows whose stored GUID
                // is upper case. An empty result makes GetValue(0) throw, which the catch below
                // logs, and no request is made.
                items = dvItems.Table.Select("GUID='" + TrexItemGUID.ToUpper() + "'");
                DataRow thisItem = (DataRow)items.GetValue(0);
                // Check to see if we should get it
                if ((Convert.ToInt32(thisItem["HasIconImage"]) != 0) && (thisItem["IconImage"] == DBNull.Value))
                {
                    // An image is fetched only when the row says it has an icon and its IconImage
                    // column is still empty. If every loader is busy, nothing is requested this
                    // time.
                    mediaAsync = GetImageAsyncAvailable();
                    
                    if (mediaAsync != null)
                    {
                        // Request the image in another thread
                        mediaAsync.Initialize(GetMediaAsync.MediaType.ItemsThumbNail, thisItem, false);
                        // Initialize binds the loader to this row before the fetch starts, and the
                        // result comes back through SendUpdated to MediaUpdated.
                        mediaAsync.GetGeoTrexItemsMediaAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing row, is logged, and the tile keeps the
                // placeholder.
                Globals.WriteLogFile("Error: ScrollerBase-->GetImageForSingleView(): " + ex.Message);
            }
        }
        //-------------------------------------------------------------------
        // Name: HideViews
        // Desc: 
        //-------------------------------------------------------------------
        private void HideViews()
        {
            // Hide everything - and then we will set them up again
            v1_ActivityIndicator.Visibility = ViewStates.Gone;
            // Only visibility is reset here. Text, tags and images stay until SetupSingleView
            // overwrites them.
            v1_Background.Visibility = ViewStates.Gone;
            v1_buttonImage.Visibility = ViewStates.Gone;
            v1_lblDescription.Visibility = ViewStates.Gone;
            v1_lblDistance.Visibility = ViewStates.Gone;

            v2_ActivityIndicator.Visibility = ViewStates.Gone;
            v2_Background.Visibility = ViewStates.Gone;
            v2_buttonImage.Visibility = ViewStates.Gone;
            v2_lblDescription.Visibility = ViewStates.Gone;
            v2_lblDistance.Visibility = ViewStates.Gone;

            v3_ActivityIndicator.Visibility = ViewStates.Gone;
            v3_Background.Visibility = ViewStates.Gone;
            v3_buttonImage.Visibility = ViewStates.Gone;
            v3_lblDescription.Visibility = ViewStates.Gone;
            v3_lblDistance.Visibility = ViewStates.Gone;

            v4_ActivityIndicator.Visibility = ViewStates.Gone;
            v4_Background.Visibility = ViewStates.Gone;
            v4_buttonImage.Visibility = ViewStates.Gone;
            v4_lblDescription.Visibility = ViewStates.Gone;
            v4_lblDistance.Visibility = ViewStates.Gone;
        }
        //-------------------------------------------------------------------
        // Name: SetupOutlets
        // Desc: 
        //-------------------------------------------------------------------
        private void SetupOutlets()
        {
            // Every field here must be set before SetupTheme, SetupLabels and SetupEvents run. An
            // id missing from the layout leaves its field null.
            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
            imageThumbNail = FindViewById<ImageView>(Resource.Id.imageThumbNail);

            lblHeader = FindViewById<TextView>(Resource.Id.labelHeader);
            lblShortDescription = FindViewById<TextView>(Resource.Id.labelShortDescription);
            lblLongDescription = FindViewById<TextView>(Resource.Id.labelLongDescription);
            labelKeyPadID = FindViewById<TextView>(Resource.Id.labelKeyPadID);
            labelSearch = FindViewById<TextView>(Resource.Id.labelSearch);

            buttonSound = FindViewById<ImageButton>(Resource.Id.buttonSound);
            buttonVideo = FindViewById<ImageButton>(Resource.Id.buttonVideo);
            buttonSearch = FindViewById<ImageButton>(Resource.Id.buttonSearch);

            slider = FindViewById<SeekBar>(Resource.Id.seekBarScroll);

            buttonExit = FindViewById<Button>(Resource.Id.buttonExit);
            buttonMore = FindViewById<Button>(Resource.Id.buttonMore);
            buttonAutoScroll = FindViewById<Button>(Resource.Id.buttonAutoScroll);
            buttonLevel1 = FindViewById<Button>(Resource.Id.buttonLevel1);
            buttonLevel2 = FindViewById<Button>(Resource.Id.buttonLevel2);
            buttonLevel3 = FindViewById<Button>(Resource.Id.buttonLevel3);
            buttonLevel4 = FindViewById<Button>(Resource.Id.buttonLevel4);
            buttonLevel5 = FindViewById<Button>(Resource.Id.buttonLevel5);
            buttonLevel6 = FindViewById<Button>(Resource.Id.buttonLevel6);
            buttonLevel7 = FindViewById<Button>(Resource.Id.buttonLevel7);
            buttonLevel8 = FindViewById<Button>(Resource.Id.buttonLevel8);
            buttonLevel9 = FindViewById<Button>(Resource.Id.buttonLevel9);
            buttonLevel10 = FindViewById<Button>(Resource.Id.buttonLevel10);

            textKeyPadID = FindViewById<EditText>(Resource.Id.textKeyPadID);
            textSearch = FindViewById<EditText>(Resource.Id.textSearch);
            scrollViewLevel = FindViewById<ScrollView>(Resource.Id.scrollViewLevel);

            v1_Background = FindViewById<ImageView>(Resource.Id.v1_Background);
            v1_buttonImage = FindViewById<ImageButton>(Resource.Id.v1_buttonImage);
            v1_lblDistance = FindViewById<TextView>(Resource.Id.v1_lblDistance);
            v1_lblDescription = FindViewById<TextView>(Resource.Id.v1_lblDescription);
            v1_ActivityIndicator = FindViewById<ProgressBar>(Resource.Id.v1_ActivityIndicator);

            v2_Background = FindViewById<ImageView>(Resource.Id.v2_Background);
            v2_buttonImage = FindViewById<ImageButton>(Resource.Id.v2_buttonImage);
            v2_lblDistance = FindViewById<TextView>(Resource.Id.v2_lblDistance);
            v2_lblDescription = FindViewById<TextView>(Resource.Id.v2_lblDescription);
            v2_ActivityIndicator = FindViewById<ProgressBar>(Resource.Id.v2_ActivityIndicator);

            v3_Background = FindViewById<ImageView>(Resource.Id.v3_Background);
            v3_buttonImage = FindViewById<ImageButton>(Resource.Id.v3_buttonImage);
            v3_lblDistance = FindViewById<TextView>(Resource.Id.v3_lblDistance);
            v3_lblDescription = FindViewById<TextView>(Resource.Id.v3_lblDescription);
            v3_ActivityIndicator = FindViewById<ProgressBar>(Resource.Id.v3_ActivityIndicator);

            v4_Background = FindViewById<ImageView>(Resource.Id.v4_Background);
            v4_buttonImage = FindViewById<ImageButton>(Resource.Id.v4_buttonImage);
            v4_lblDistance = FindViewById<TextView>(Resource.Id.v4_lblDistance);
            v4_lblDescription = FindViewById<TextView>(Resource.Id.v4_lblDescription);
            v4_ActivityIndicator = FindViewById<ProgressBar>(Resource.Id.v4_ActivityIndicator);
        }
        //-------------------------------------------------------------------
        // Name: SetupTheme
        // Desc: Load theme into objects
        //-------------------------------------------------------------------
        private void SetupTheme()
        {
            // Each image is read from the assets folder named by the user's theme, with a suffix
            // chosen by device type. For example, theme Dark on the iPad device type opens
            // Dark/button_large_ipad.png, and any other type uses the _iphone suffix.
            buttonAutoScroll.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonExit.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonMore.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_play" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonVideo.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_movie" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            // The search button uses a shared drawable from Globals rather than a themed asset.
            buttonSearch.SetBackgroundDrawable(Globals.ImageSearch);
        }
        //-------------------------------------------------------------------
        // Name: SetupLabels
        // Desc: Setup all the controls captions, etc
        //-------------------------------------------------------------------
        private void SetupLabels()
        {
            //Get all records for this window first
            DataRow[] Rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
            // Captions come from the dtNIBLabels row whose Code is the second dot-separated part
            // of this activity's Java class name. Its Description holds a list of captions
            // separated by |.
            int intIndex = 0;
            if (Rows.Length > 0)
            {
                // Each control whose Tag holds a number gets the caption at that position. For
                // example, Description Exit|On|Off with buttonExit.Tag 0 puts Exit on that button.
                // Tags must parse as Int16. Controls with no Tag or no matching position keep
                // their layout text, and if no row matches, every caption stays as it is.
                // buttonAutoScroll_Click reads positions 1 and 2 directly.
                String[] Parsed = Rows[0]["Description"].ToString().Split('|');
                foreach (String Caption in Parsed)
                {
                    if ((buttonExit.Tag != null) && (Convert.ToInt16(buttonExit.Tag.ToString()) == intIndex))
                        buttonExit.Text = Caption;
                    if ((buttonAutoScroll.Tag != null) && (Convert.ToInt16(buttonAutoScroll.Tag.ToString()) == intIndex))
                        buttonAutoScroll.Text = Caption;
                    if ((buttonMore.Tag != null) && (Convert.ToInt16(buttonMore.Tag.ToString()) == intIndex))
                        buttonMore.Text = Caption;
                    if ((labelKeyPadID.Tag != null) && (Convert.ToInt16(labelKeyPadID.Tag.ToString()) == intIndex))
                        labelKeyPadID.Text = Caption;
                    if ((labelSearch.Tag != null) && (Convert.ToInt16(labelSearch.Tag.ToString()) == intIndex))
                        labelSearch.Text = Caption;

                    intIndex++;
                }
            }
        }
        //-------------------------------------------------------------------
        // Name: Save
        // Desc: 
        //-------------------------------------------------------------------
        private bool Save()
        {
            return true;
        }
        //-------------------------------------------------------------------
        // Name: Validatecontrol
        // Desc:
        //-------------------------------------------------------------------
        private bool Validatecontrol()
        {
            return true;
        }
        //-------------------------------------------------------------------
        // Name: SetupEvents
        // Desc: Attach all events to the controls
        //-------------------------------------------------------------------
        private void SetupEvents()
        {
            // All handlers are attached once here and removed in RemoveEvents. The two text
            // handlers also detach and reattach themselves while they run.
            slider.ProgressChanged += new EventHandler<SeekBar.ProgressChangedEventArgs>(slider_ProgressChanged);
            slider.StopTrackingTouch += new EventHandler<SeekBar.StopTrackingTouchEventArgs>(slider_StopTrackingTouch);
            buttonAutoScroll.Click += new EventHandler(buttonAutoScroll_Click);
            buttonMore.Click += new EventHandler(buttonMore_Click);
            buttonSearch.Click += new EventHandler(buttonSearch_Click);
            buttonSound.Click += new EventHandler(buttonSound_Click);
            buttonVideo.Click += new EventHandler(buttonVideo_Click);
            buttonExit.Click += new EventHandler(buttonExit_Click);

            // The four tiles share one click handler, which reads the row GUID from the clicked
            // button's Tag.
            v1_buttonImage.Click += new EventHandler(buttonImage_Click);
            v2_buttonImage.Click += new EventHandler(buttonImage_Click);
            v3_buttonImage.Click += new EventHandler(buttonImage_Click);
            v4_buttonImage.Click += new EventHandler(buttonImage_Click);

            // The level buttons share one handler, which filters by the clicked button's caption.
            buttonLevel1.Click += new EventHandler(buttonLevel_Click);
            buttonLevel2.Click += new EventHandler(buttonLevel_Click);
            buttonLevel3.Click += new EventHandler(buttonLevel_Click);
            buttonLevel4.Click += new EventHandler(buttonLevel_Click);
            buttonLevel5.Click += new EventHandler(buttonLevel_Click);
            buttonLevel6.Click += new EventHandler(buttonLevel_Click);
            buttonLevel7.Click += new EventHandler(buttonLevel_Click);
            buttonLevel8.Click += new EventHandler(buttonLevel_Click);
            buttonLevel9.Click += new EventHandler(buttonLevel_Click);
            buttonLevel10.Click += new EventHandler(buttonLevel_Click);
            

            // Globals.SendUpdateLocation is static, so this subscription outlives the view unless
            // RemoveEvents takes it off.
            Globals.SendUpdateLocation += new Globals.GPSLocationUpdated(Globals_SendUpdateLocation);

            textKeyPadID.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textKeyPadID_AfterTextChanged);
            textSearch.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textSearch_AfterTextChanged);
        }
        //-------------------------------------------------------------------
        // Name: textSearch_AfterTextChanged
        // Desc: 
        //-------------------------------------------------------------------
        void textSearch_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            // The handler is detached while it runs because the Text assignment below raises
            // AfterTextChanged again. It is reattached at the end.
            textSearch.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textSearch_AfterTextChanged);
            // Check for new lines and filter it out
            if ((textSearch.Text.Contains("\n")) || (textSearch.Text.Contains("\r")))
            {
                // A typed newline ends input: the keyboard is hidden and the newline is stripped
                // from the text.
                InputMethodManager imm = (InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(textSearch.WindowToken, 0);

                textSearch.Text = textSearch.Text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            }
            // The filter set here replaces any keypad or level filter. currIndex is kept, so a
            // start index past the new match count leaves every tile hidden; for example,
            // currIndex 3 with two matches shows none.
            currentFilter = textSearch.Text;
            dvItems.RowFilter = "DescriptionShort LIKE '%" + EscapeFilterValue(currentFilter) + "%'";

            SetupCurrentViews(currIndex);
            textSearch.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textSearch_AfterTextChanged);
        }
        //-------------------------------------------------------------------
        // Name: textKeyPadID_AfterTextChanged
        // Desc: 
        //-------------------------------------------------------------------
        void textKeyPadID_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            // Same pattern as the search handler: it is detached so that its own Text change does
            // not re-enter it.
            textKeyPadID.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textKeyPadID_AfterTextChanged);
            // Check for new lines and filter it out
            if ((textKeyPadID.Text.Contains("\n")) || (textKeyPadID.Text.Contains("\r")))
            {
                InputMethodManager imm = (InputMethodManager)this.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(textKeyPadID.WindowToken, 0);

                textKeyPadID.Text = textKeyPadID.Text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            }
            // The keypad filter replaces any search or level filter. Its text is not stored, so
            // neither buttonLevel_Click nor ShowSearch brings it back.
            dvItems.RowFilter = "KeyPadID LIKE '%" + EscapeFilterValue(textKeyPadID.Text.Replace("\r", string.Empty).Replace("\n", string.Empty)) + "%'";

            SetupCurrentViews(currIndex);
            textKeyPadID.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textKeyPadID_AfterTextChanged);
        }
        //-------------------------------------------------------------------
        // Name: Globals_SendUpdateLocation
        // Desc: 
        //-------------------------------------------------------------------
        void Globals_SendUpdateLocation(object o, Location e)
        {
            // Null locations are ignored, as are updates that arrive during another update, a
            // slider drag or a tile fill. A skipped update is not retried, so distances wait for
            // the next one.
            if ((e != null) && (!InUpdateLocation) && (!InSlider) && (!InSetupCurrentViews))
            {
                InUpdateLocation = true;
                RunOnUiThread(() =>
                { 
                    // Distances are written to every row of the table, not only the filtered ones,
                    // so rows hidden by a filter are already current when the filter changes.
                    DataTable dt = Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"];
                    // DistanceBetween writes its result in meters into element 0 of this array.
                    float[] fDist = new float[1];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        try
                        {
                            // The casts need GeoLat and GeoLong stored as doubles. A row where
                            // they are not throws, is logged to the console and keeps its old
                            // distance, while the loop goes on.
                            Location.DistanceBetween(e.Latitude, e.Longitude, (double)dt.Rows[i]["GeoLat"], (double)dt.Rows[i]["GeoLong"], fDist);
                            // In auto scroll mode the view is sorted by this column, so these
                            // writes reorder it. The refill below then uses the same start index
                            // in the new order and may put different rows in the tiles.
                            dt.Rows[i]["DistanceInMeters"] = Convert.ToDouble(fDist[0]);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                        }
                    }
                });

                SetupCurrentViews(currIndex);

                InUpdateLocation = false;
            }
        }
        //-------------------------------------------------------------------
        // Name: slider_StopTrackingTouch
        // Desc: 
        //-------------------------------------------------------------------
        void slider_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            // InSlider is cleared before the refill, which lets SetupSingleView request thumbnails
            // for the rows where the drag ended; those requests were skipped during the drag.
            InSlider = false;
            // The slider position becomes the new first row.
            currIndex = e.SeekBar.Progress;
            SetupCurrentViews(e.SeekBar.Progress);
        }
        //-------------------------------------------------------------------
        // Name: buttonExit_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Finish();
        }
        //-------------------------------------------------------------------
        // Name: buttonAutoScroll_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonAutoScroll_Click(object sender, EventArgs e)
        {
            AutoScroll = !AutoScroll;

            // Captions 1 and 2 of this activity's label row name the two modes: caption 1 while
            // auto scroll is on, caption 2 while it is off.
            DataRow[] Rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
            buttonAutoScroll.Text = AutoScroll ? Rows[0]["Description"].ToString().Split('|')[1] : Rows[0]["Description"].ToString().Split('|')[2];
            // The slider appears only in manual mode. Its maximum is the row count, so with 12
            // rows it runs from 0 to 12, and at 12 every tile is hidden.
            slider.Visibility = AutoScroll ? ViewStates.Gone : ViewStates.Visible;
            slider.Max = dvItems.Count;
            // In either mode, both the slider and currIndex go back to the first row.
            slider.Progress = 0;
            currIndex = 0;
            // Manual mode sorts by short description and auto mode by distance. The sort is chosen
            // from the slider visibility set just above.
            dvItems.Sort = (slider.Visibility == ViewStates.Visible) ? "DescriptionShort" : "DistanceInMeters";
            SetupCurrentViews(0);
        }
        //-------------------------------------------------------------------
        // Name: RemoveEvents
        // Desc: Removes all events from the controls
        //-------------------------------------------------------------------
        private void RemoveEvents()
        {
            // Removal works with new delegate objects because delegates compare equal when they
            // wrap the same method on the same instance.
            slider.ProgressChanged -= new EventHandler<SeekBar.ProgressChangedEventArgs>(slider_ProgressChanged);
            slider.StopTrackingTouch -= new EventHandler<SeekBar.StopTrackingTouchEventArgs>(slider_StopTrackingTouch);
            buttonAutoScroll.Click -= new EventHandler(buttonAutoScroll_Click);
            buttonMore.Click -= new EventHandler(buttonMore_Click);
            buttonSearch.Click -= new EventHandler(buttonSearch_Click);
            buttonSound.Click -= new EventHandler(buttonSound_Click);
            buttonVideo.Click -= new EventHandler(buttonVideo_Click);
            buttonExit.Click -= new EventHandler(buttonExit_Click);

            v1_buttonImage.Click -= new EventHandler(buttonImage_Click);
            v2_buttonImage.Click -= new EventHandler(buttonImage_Click);
            v3_buttonImage.Click -= new EventHandler(buttonImage_Click);
            v4_buttonImage.Click -= new EventHandler(buttonImage_Click);

            buttonLevel1.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel2.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel3.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel4.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel5.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel6.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel7.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel8.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel9.Click -= new EventHandler(buttonLevel_Click);
            buttonLevel10.Click -= new EventHandler(buttonLevel_Click);
          

            Globals.SendUpdateLocation -= new Globals.GPSLocationUpdated(Globals_SendUpdateLocation);

            textKeyPadID.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textKeyPadID_AfterTextChanged);
            textSearch.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textSearch_AfterTextChanged);
        }
        //-------------------------------------------------------------------
        // Name: slider_ProgressChanged
        // Desc: 
        //-------------------------------------------------------------------
        void slider_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // FromUser is false for changes made in code, such as the reset in
            // buttonAutoScroll_Click, so only a drag sets InSlider. Each step refills the tiles
            // from that index, but no thumbnails are requested while the user drags.
            InSlider = e.FromUser;
            SetupCurrentViews(e.Progress);
        }
        //-------------------------------------------------------------------
        // Name: buttonLevel_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonLevel_Click(object sender, EventArgs e)
        {
            // Keeps the search text and adds the level, but drops any keypad filter.
            if (currentFilter != string.Empty)
                dvItems.RowFilter = "DescriptionShort LIKE '%" + EscapeFilterValue(currentFilter) + "%' AND Level='" + EscapeFilterValue(((Button)sender).Text) + "'";
            else
                dvItems.RowFilter = "Level='" + EscapeFilterValue(((Button)sender).Text) + "'";
            SetupCurrentViews(currIndex);
        }
        //-------------------------------------------------------------------
        // Name: buttonImage_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonImage_Click(object sender, EventArgs e)
        {
            // Opens the item detail screen for the tile's row, passing the GUID from the button's
            // Tag and the IsLocal mode.
            Intent myIntent = new Intent(this, typeof(GeoTrexpeditionItems));
            myIntent.PutExtra("TrexMainItemGUID", ((ImageButton)sender).Tag.ToString());
            myIntent.PutExtra("IsLocal", IsLocal);
            this.StartActivity(myIntent);
        }
        //-------------------------------------------------------------------
        // Name: buttonVideo_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonVideo_Click(object sender, EventArgs e)
        {
            // The player is not kept or released after it starts.
            Path = dvItems.Table.Select("GUID='" + v1_buttonImage.Tag + "'")[0]["MediaVideoFilename"].ToString();
            // The row is the one shown in tile 1, found by its Tag in the whole table, and its
            // MediaVideoFilename is used as the player's data source. Prepare runs synchronously
            // on the UI thread before playback starts.
            Android.Media.MediaPlayer player = new Android.Media.MediaPlayer();
            player.SetDataSource(Path);
            player.Prepare();
            player.Start();
        }
        //-------------------------------------------------------------------
        // Name: buttonSound_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonSound_Click(object sender, EventArgs e)
        {
            // Play sound
            Path = dvItems.Table.Select("GUID='" + v1_buttonImage.Tag + "'")[0]["MediaSoundFilename"].ToString();
            // Same steps as the video button, using the MediaSoundFilename column of tile 1's row.
            Android.Media.MediaPlayer player = new Android.Media.MediaPlayer();
            player.SetDataSource(Path);
            player.Prepare();
            player.Start();
        }
        //-------------------------------------------------------------------
        // Name: buttonSearch_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // ShowSearch changes the filter before the refill. Showing the field reapplies the
            // stored search text, and hiding it clears every filter.
            InSearch = !InSearch;
            ShowSearch();
            SetupCurrentViews(currIndex);
        }
        //-------------------------------------------------------------------
        // Name: buttonMore_Click
        // Desc: 
        //-------------------------------------------------------------------
        private void buttonMore_Click(object sender, EventArgs e)
        {
            // Opens the map screen and passes the local or remote mode on to it.
            Intent myIntent = new Intent(this, typeof(GeoTrexMapView));
            myIntent.PutExtra("IsLocal", IsLocal);
            this.StartActivity(myIntent);
        }
    }
}
