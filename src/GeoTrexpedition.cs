/*
 * Shows one tour record taken from Globals.drTemp: short and long descriptions, a main image,
 * optional sound and video buttons, share and rating buttons, and Cancel, Continue and Additional
 * Info buttons. OnCreate reads the row, builds the view, posts a stats row to the web service and
 * puts a copy of the row into the shared Globals.dsCurrentGeoTrexpedition. When the row is marked
 * local, the whole tour is loaded from the local database on a worker thread. Continue makes sure
 * an items table is in that shared DataSet, fetching it from the service or the local database
 * when it is missing, and then starts GeoTrexItemsScroller. Worker-thread results go back through
 * RunOnUiThread before views are touched, and Finish calls Dispose to release the shared Globals
 * state.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RestSharp;
using System.Data;
using System.Threading;
using EvveNix.Facebook;
using EvveNix.Twitter;
using EvveNix.wsMyGeoTrex;


namespace EvveNix
{
    /// <summary>
    /// Portrait-only activity for one tour; it expects Globals.drTemp to hold the tour row before
    /// it starts, because OnCreate reads every value from that row.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme="@style/Theme.NoTitle")]		
	public class GeoTrexpedition : Activity
	{
		ImageView imageBackground;
		ImageButton imageMain;
		ImageButton buttonSound;
		ImageButton buttonMovie;
		ImageButton buttonTwitter;
		ImageButton buttonFacebook;
        ImageButton buttonRating;
		TextView labelShortDescription;
		TextView textLongDescription;
		Button buttonAdditionalInfo;
		Button buttonCancel;
		Button buttonContinue;
		/// <summary>
		/// The tour row, taken from Globals.drTemp in OnCreate; its columns are read by name
		/// throughout, and the web image handler writes SplashImage back into it.
		/// </summary>
		DataRow drMain;
        DataTable dtStats;
        DataSet dsStats;
        /// <summary>
        /// A new GUID for each instance of the screen; it becomes the default GUID of the single
        /// stats row sent by UpdateStats.
        /// </summary>
        string statGUID = Guid.NewGuid().ToString();
        string TrexMainGUID;
        /// <summary>
        /// Read from the row's IsLocal column and not from the intent; it chooses between the local
        /// database and the web service for images and items.
        /// </summary>
        bool isLocal;
        bool fromNotifier;

        /// <summary>
        /// Built in OnCreate from the tour GUID and the row's Code column.
        /// </summary>
        MGT_Ads ads;
		
		EvveNix.wsMyGeoTrex.MyGeoTrex wsStats;
        /// <summary>
        /// This screen's own spinner for Continue, kept apart from the shared Globals.pd that the
        /// local load and the sound button use.
        /// </summary>
        private ProgressDialog pd;
        private GetItemsAsync asyncGetItems;

        /// <summary>
        /// Null until the first sound tap; a null player makes the next tap fetch and prepare the
        /// audio again.
        /// </summary>
        Android.Media.MediaPlayer player;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// The notifier is switched off while this screen is open; Dispose sets it back from
			// the user's AutoNotify setting.
			Globals.AlertWindowContext = this;
            Globals.EnableNotifier = false;

            TrexMainGUID = Intent.GetStringExtra("TrexMainGUID");
            isLocal = Convert.ToBoolean(Globals.drTemp["IsLocal"]);
            // Convert.ToBoolean on a string returns false for a null string, so a missing
            // FromNotifier extra reads as false.
            fromNotifier = Convert.ToBoolean(Intent.GetStringExtra("FromNotifier"));

            drMain = Globals.drTemp;
			
			// drMain must be assigned before this line, because the ads object takes the row's
			// Code.
			ads = new MGT_Ads(this.TrexMainGUID, drMain["Code"].ToString());

			SetContentView (Resource.Layout.GeoTrexpedition);
			
			// The views are looked up first because SetupTheme, SetupLabels and SetupEvents all
			// use the fields that SetupOutlets fills.
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
			
			textLongDescription.Text = drMain["DescriptionLong"].ToString();
			labelShortDescription.Text = drMain["DescriptionShort"].ToString();

            // The stats row is posted as soon as the screen opens, before any image or data is
            // loaded.
            UpdateStats();
						
			// A DataTable can belong to only one DataSet, so the row is copied into a new table of
			// its table's columns. Later changes to drMain do not reach this copy.
			Globals.dsCurrentGeoTrexpedition = new DataSet();
			Globals.dsCurrentGeoTrexpedition.Tables.Add(drMain.Table.Clone());
			Globals.dsCurrentGeoTrexpedition.Tables[0].ImportRow(drMain);
			
			// GetMainImage uses the listing cache, the row's SplashImage or a web request, in that
			// order of preference.
			GetMainImage();
			
			if (Convert.ToInt16(drMain["BlockAds"]) == 0)
			{
			}

            // A flag value of 1 shows the button; any other value makes it Invisible, so it still
            // keeps its place in the layout.
            buttonSound.Visibility = Convert.ToInt32(drMain["HasMediaSound"]) == 1 ? ViewStates.Visible : ViewStates.Invisible;
            buttonMovie.Visibility = Convert.ToInt32(drMain["HasMediaVideo"]) == 1 ? ViewStates.Visible : ViewStates.Invisible;

            // For a local tour the spinner is shown here and closed by LoadEntireTrex when it
            // finishes, whether or not the load succeeds.
            if (isLocal)
            {
                Globals.pd = new ProgressDialog(this);
                Globals.pd.SetMessage(Globals.GEN_PLEASEWAIT);
                Globals.pd.SetIcon(0);
                Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
                Globals.pd.Show();

                ThreadPool.QueueUserWorkItem(o => LoadEntireTrex());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and replaces the one-row DataSet built in OnCreate with a
        /// full one: the main table goes in at index 0 and the items table at index 1. The splash
        /// image is applied through RunOnUiThread, and the item images are moved into the new image
        /// cache.
        /// </summary>
        private void LoadEntireTrex()
        {
            // This throws away the copy of drMain made in OnCreate; the DataSet's name carries the
            // user ID.
            Globals.dsCurrentGeoTrexpedition = new DataSet("MyGeoTrexCreateGeoTrexpedition|" + Globals.UserData.UserID);
            
            try
            {
                // The cache has to exist before AddImagesToCache runs below, because that method
                // adds into it.
                Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
                Globals.dsCurrentGeoTrexpedition.Tables.Add(Globals.Database.Get_MyGeoTrex_Trex_MainByTrexMainGUIDLanguage(this.TrexMainGUID, Globals.UserData.Language));
                Globals.dsCurrentGeoTrexpedition.Tables.Add(Globals.Database.Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguage(this.TrexMainGUID, Globals.UserData.Language, DateTime.Now, 0));
                           
                RunOnUiThread(() =>
                {
                    // This assumes the main table has at least one row with SplashImage set. An
                    // empty table or a DBNull throws here, on the UI thread, and this catch logs it.
                    try
                    {
                        imageMain.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(((byte[])Globals.dsCurrentGeoTrexpedition.Tables[0].Rows[0]["SplashImage"]), 0, ((byte[])Globals.dsCurrentGeoTrexpedition.Tables[0].Rows[0]["SplashImage"]).Length)));
                    }
                    catch (Exception e)
                    {
                        Globals.WriteLogFile("GetTrexpetionFullFromLocalDB failed\n" + "Error: " + e.Message + "\n" + e.StackTrace);
                    }
                });

                // The UI lambda above is only queued, so it can still be running while this line
                // moves the item images into the cache on the worker thread.
                AddImagesToCache(Globals.dsCurrentGeoTrexpedition.Tables[1]);
            }
            catch (Exception e)
            {
                Globals.WriteLogFile("GetTrexpetionFullFromLocalDB failed\n" + "Error: " + e.Message + "\n" + e.StackTrace);
            }
            
            // This runs after the try block, whether or not it failed, so the spinner always
            // closes and GeoTrexEvents is always created for the local tour.
            RunOnUiThread(() => 
			{
				Globals.pd.Dismiss(); Globals.pd.Dispose(); Globals.pd = null;
				Globals.geoTrexEvents = new GeoTrexEvents(this, drMain["GUID"].ToString(), isLocal);
			});
        }

        /// <summary>
        /// For each item row, a non-null IconImage or SplashImage is stored in
        /// Globals.mediaCacheTrex, and the column is then replaced with a one-byte array, so the
        /// table holds a non-null marker while the bytes live in the cache. For example, a row with
        /// GUID g and both images gives two cache keys, g|MyGeoTrex_Trex_Main_Items|IconImage and
        /// g|MyGeoTrex_Trex_Main_Items|SplashImage.
        /// </summary>
        private void AddImagesToCache(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["IconImage"] != System.DBNull.Value)
                {
                    Globals.mediaCacheTrex.AddItem(dt.Rows[i]["GUID"].ToString() + "|" + "MyGeoTrex_Trex_Main_Items" + "|" + "IconImage", (byte[])dt.Rows[i]["IconImage"]);
                    dt.Rows[i]["IconImage"] = new byte[] { 0x01 };
                }

                if (dt.Rows[i]["SplashImage"] != System.DBNull.Value)
                {
                    Globals.mediaCacheTrex.AddItem(dt.Rows[i]["GUID"].ToString() + "|" + "MyGeoTrex_Trex_Main_Items" + "|" + "SplashImage", (byte[])dt.Rows[i]["SplashImage"]);
                    dt.Rows[i]["SplashImage"] = new byte[] { 0x01 };
                }
            }
        }

        /// <summary>
        /// Sets imageMain in layers. A cached listing thumbnail, keyed GUID|TableName|ThumbNail, is
        /// drawn first if present, and the row's SplashImage then replaces it. With no splash, the
        /// thumbnail is tried again with Globals.ImagePicture as the fallback, and a non-local tour
        /// also requests its media from the web service. Any exception in the outer block is
        /// swallowed, so the view keeps whatever was last set.
        /// </summary>
        private void GetMainImage()
        {
            try
            {
				if (Globals.mediaCacheListings.ContainsItem(drMain["GUID"].ToString() + "|" + drMain.Table.TableName + "|ThumbNail"))
				{
                    imageMain.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(Globals.mediaCacheListings.GetItem(drMain["GUID"].ToString() + "|" + drMain.Table.TableName + "|ThumbNail"), 0, Globals.mediaCacheListings.GetItem(drMain["GUID"].ToString() + "|" + drMain.Table.TableName + "|ThumbNail").Length)));
				}
				
				if (drMain["SplashImage"] != System.DBNull.Value)
				{
                    imageMain.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(((byte[])drMain["SplashImage"]), 0, ((byte[])drMain["SplashImage"]).Length)));
				}
				else
				{
					try
					{
                        imageMain.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(Globals.mediaCacheListings.GetItem(drMain["GUID"].ToString() + "|" + drMain.Table.TableName + "|ThumbNail"), 0, Globals.mediaCacheListings.GetItem(drMain["GUID"].ToString() + "|" + drMain.Table.TableName + "|ThumbNail").Length)));
					}
					catch (Exception)
					{
                        // Reached when the thumbnail is missing from the cache or cannot be
                        // decoded.
                        imageMain.SetBackgroundDrawable(Globals.ImagePicture);
					}
				
                    if (!isLocal)
                    {
                        var ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();	
			            ws.Url = Globals.wsURL;	
					    ws.MyGeoTrexGetTrexMediaCompleted += new EvveNix.wsMyGeoTrex.MyGeoTrexGetTrexMediaCompletedEventHandler(Handle_MGTwsMyGeoTrexGetTrexMediaCompleted);
                        // The request DataSet has one table named TrexMainMedia|UserID, with a
                        // single row of MediaType TREXMAIN and the tour GUID.
                        DataSet ds = new DataSet("MyGeoTrex");
                        DataTable dt = new DataTable("TrexMainMedia|" + Globals.UserData.UserID);
                        dt.Columns.Add("MediaType", typeof(System.String));
                        dt.Columns.Add("GUID", typeof(System.String));
                        DataRow newRow = dt.NewRow();
                        newRow["MediaType"] = "TREXMAIN";
                        newRow["GUID"] = drMain["GUID"].ToString();
                        dt.Rows.Add(newRow);
                        ds.Tables.Add(dt);
						ws.MyGeoTrexGetTrexMediaAsync(ds);
					}
				}			
			}
			catch (Exception)
			{
			}
        }

        /// <summary>
        /// Runs its work on the UI thread. The image is applied only when the result is non-null,
        /// has no Errors table and its first table has a first row with a non-null SplashImage. The
        /// bytes are stored back into drMain before they are decoded, so later reads of the row see
        /// them.
        /// </summary>
        void Handle_MGTwsMyGeoTrexGetTrexMediaCompleted(object sender, EvveNix.wsMyGeoTrex.MyGeoTrexGetTrexMediaCompletedEventArgs args)
        {
			RunOnUiThread(() =>
			{
        		try
                {
                    if (args.Result != null && !args.Result.Tables.Contains("Errors") && args.Result.Tables[0].Rows.Count > 0 && args.Result.Tables[0].Rows[0]["SplashImage"] != System.DBNull.Value)
                    {
                        drMain["SplashImage"] = args.Result.Tables[0].Rows[0]["SplashImage"];
                        imageMain.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(((byte[])drMain["SplashImage"]), 0, ((byte[])drMain["SplashImage"]).Length)));
                    }
                }
                catch (Exception)
                {
                    Globals.WriteLogFile("Error GeoTrexpedition.cs Async Image Load");
                }
			});
        }

        /// <summary>
        /// Builds a one-row table whose values all come from column defaults: the user, the tour
        /// GUID, OnTrex 1, MarkedFavorite and SavedLocally 0, Active 1, both timestamps set to now,
        /// and statGUID. It sends the table asynchronously; no completion handler is attached here.
        /// </summary>
        private void UpdateStats()
        {
            dtStats = new DataTable("MyGeoTrex_Users_Logs_TrexMain");
            dtStats.Columns.Add("UserID", typeof(System.String)).DefaultValue = Globals.UserData.UserID;
            dtStats.Columns.Add("TrexMainGUID", typeof(System.String)).DefaultValue = drMain["GUID"].ToString();
            dtStats.Columns.Add("MarkedFavorite", typeof(int)).DefaultValue = 0;
            dtStats.Columns.Add("SavedLocally", typeof(int)).DefaultValue = 0;
            dtStats.Columns.Add("OnTrex", typeof(int)).DefaultValue = 1;
            dtStats.Columns.Add("CreatedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
            dtStats.Columns.Add("CreatedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
            dtStats.Columns.Add("ModifiedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
            dtStats.Columns.Add("ModifiedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
            dtStats.Columns.Add("Active", typeof(int)).DefaultValue = 1;
            dtStats.Columns.Add("GUID", typeof(System.String)).DefaultValue = statGUID;

            // NewRow fills each column from its DefaultValue, which is why no field is set on the
            // row directly.
            dtStats.Rows.Add(dtStats.NewRow());

            dsStats = new DataSet("MyGeoTrex");
            dsStats.Tables.Add(dtStats);

            wsStats = new EvveNix.wsMyGeoTrex.MyGeoTrex();
            wsStats.Url = Globals.wsURL;
            wsStats.MyGeoTrexUpdateStatsAsync(dsStats);
        }

        /// <summary>
        /// This hides Activity.Dispose with "new" and is called from Finish. Click handlers are
        /// removed first, the notifier follows the user's setting again and the sound player is
        /// released, then the global tour data, the events object, the caches and any pending item
        /// loader are released and nulled.
        /// </summary>
        public new void Dispose()
        {
            RemoveEvents();
            Globals.EnableNotifier = Globals.UserData.AutoNotify;

            if (player != null)
            {
                player.Release();
                player = null;
            }

            Globals.dsCurrentGeoTrexpedition.Tables.Clear();
            Globals.dsCurrentGeoTrexpedition.Dispose();
            Globals.dsCurrentGeoTrexpedition = null;

            if (Globals.geoTrexEvents != null)
            {
                Globals.geoTrexEvents.Dispose();
                Globals.geoTrexEvents = null;
            }

            dsStats.Dispose();
            dsStats = null;

            if (Globals.mediaCacheTrex != null)
            {
                Globals.mediaCacheTrex.Dispose();
                Globals.mediaCacheTrex = null;
            }

            if (asyncGetItems != null)
            {
                asyncGetItems.Completed -= new GetItemsAsync.CompletedEvent(asyncGetItems_Completed);
                asyncGetItems.Dispose();
                asyncGetItems = null;
            }

            if (Globals.geoTrexEvents != null)
            {
                Globals.geoTrexEvents.Dispose();
                Globals.geoTrexEvents = null;
            }
        }

        /// <summary>
        /// Binds the fields to the views of Resource.Layout.GeoTrexpedition, so it must run after
        /// SetContentView.
        /// </summary>
        private void SetupOutlets()
		{
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			imageMain = FindViewById<ImageButton>(Resource.Id.imageMain);
			labelShortDescription = FindViewById<TextView>(Resource.Id.labelShortDescription);
			textLongDescription = FindViewById<TextView>(Resource.Id.textLongDescription);
			imageMain = FindViewById<ImageButton>(Resource.Id.imageMain);
			buttonSound = FindViewById<ImageButton>(Resource.Id.buttonSound);
			buttonMovie = FindViewById<ImageButton>(Resource.Id.buttonMovie);
			buttonFacebook = FindViewById<ImageButton>(Resource.Id.buttonFacebook);
			buttonTwitter = FindViewById<ImageButton>(Resource.Id.buttonTwitter);
            buttonRating = FindViewById<ImageButton>(Resource.Id.buttonRating);

			buttonAdditionalInfo = FindViewById<Button>(Resource.Id.buttonAdditionalInfo);
			buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
			buttonContinue = FindViewById<Button>(Resource.Id.buttonContinue);
		}
		
		/// <summary>
		/// Loads button backgrounds from the asset folder named by the user's theme. The
		/// large-button asset gets a suffix chosen by Globals.deviceType: with a theme folder T on
		/// the iPad type the path is T/button_large_ipad.png, and on any other type it is
		/// T/button_large_iphone.png. Each share button is shown only when its stored token differs
		/// from string.Empty, and is set to Gone otherwise, so it takes no space in the layout.
		/// </summary>
		private void SetupTheme()
		{
			buttonAdditionalInfo.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonContinue.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			
			buttonFacebook.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "facebook-logo.png"), null));
            buttonRating.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "star_active.png"), null));
			buttonTwitter.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "twitter-logo.png"), null));
			
			if(Globals.UserData.TwitterToken != string.Empty)
				buttonTwitter.Visibility = ViewStates.Visible;
			else
				buttonTwitter.Visibility = ViewStates.Gone;
			
			if(Globals.UserData.FacebookToken != string.Empty)
				buttonFacebook.Visibility = ViewStates.Visible;
			else
				buttonFacebook.Visibility = ViewStates.Gone;
			               
            buttonSound.SetBackgroundDrawable(Globals.ImageSound);
            buttonMovie.SetBackgroundDrawable(Globals.ImageMovie);
		}
		
		/// <summary>
		/// Looks up the dtNIBLabels row whose Code matches the second dot-separated part of the
		/// class name, splits its Description on '|', and gives each button the piece at the index
		/// held in its Tag. For example, with the Description A|B|C and a Continue tag of "2",
		/// Continue shows C. Buttons with a null Tag keep their layout text, and without a matching
		/// row nothing changes. A Tag that is not a number throws.
		/// </summary>
		private void SetupLabels()
		{
		    DataRow[] drTemp = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
	
			int i = 0;
			if (drTemp.Length > 0)
			{
				foreach(string s in drTemp[0]["Description"].ToString().Split('|'))
				{
					if(buttonAdditionalInfo.Tag != null && Convert.ToInt16(buttonAdditionalInfo.Tag.ToString()) == i)
					{
						buttonAdditionalInfo.Text = s;
					}
					if(buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == i)
					{
						buttonCancel.Text = s;
					}
					if(buttonContinue.Tag != null && Convert.ToInt16(buttonContinue.Tag.ToString()) == i)
					{
						buttonContinue.Text = s;
					}
					i++;
				}
            }
		}
		
		private bool Save()
		{
			return true;
		}
		
		private bool Validatecontrol()
		{
			return true;
		}
		
		/// <summary>
		/// The base Finish runs first and then Dispose, so the shared Globals state is released as
		/// the screen closes.
		/// </summary>
		public override void Finish()
		{
			base.Finish();
			Dispose();
		}
		
		/// <summary>
		/// Each handler added here is removed in RemoveEvents; removing works with a new delegate
		/// because delegates compare equal by target and method.
		/// </summary>
		private void SetupEvents()
		{
				
			buttonAdditionalInfo.Click += new EventHandler(buttonAdditionalInfo_Click);
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			buttonContinue.Click += new EventHandler(buttonContinue_Click);
			buttonFacebook.Click += new EventHandler(buttonFacebook_Click);
			buttonMovie.Click += new EventHandler(buttonMovie_Click);
			buttonSound.Click += new EventHandler(buttonSound_Click);
			buttonTwitter.Click += new EventHandler(buttonTwitter_Click);
            buttonRating.Click += new EventHandler(buttonRating_Click);
		}

        /// <summary>
        /// A user whose UserID equals this fixed value gets the MUSTHAVEACCOUNT alert; any other
        /// user opens RateTrex for this tour.
        /// </summary>
        private void buttonRating_Click(object sender, EventArgs e)
        {
            if (Globals.UserData.UserID == "00000000-0000-0000-0000-000000000000")
            {
                Globals.AlertMessage(Globals.MessageCode.MUSTHAVEACCOUNT);
            }
            else
            {
                var i = new Intent(this, typeof(RateTrex));
                i.PutExtra("TrexMainGUID", TrexMainGUID);
                this.StartActivity(i);
            }
        }

        private void RemoveEvents()
        {
            buttonAdditionalInfo.Click -= new EventHandler(buttonAdditionalInfo_Click);
            buttonCancel.Click -= new EventHandler(buttonCancel_Click);
            buttonContinue.Click -= new EventHandler(buttonContinue_Click);
            buttonFacebook.Click -= new EventHandler(buttonFacebook_Click);
            buttonMovie.Click -= new EventHandler(buttonMovie_Click);
            buttonSound.Click -= new EventHandler(buttonSound_Click);
            buttonTwitter.Click -= new EventHandler(buttonTwitter_Click);
            buttonRating.Click -= new EventHandler(buttonRating_Click);
        }

		/// <summary>
		/// Posts the short description, and the API object is disposed as soon as the call returns.
		/// </summary>
		private void buttonTwitter_Click(object sender, EventArgs e)
		{
			var twitter = new TwitterAPI("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", null);
			twitter.PostTweet(drMain["DescriptionShort"].ToString(), "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", this);
            twitter.Dispose();
            twitter = null;
		}
		
		/// <summary>
		/// The first tap, with no player, shows the shared spinner and prepares the audio on a
		/// worker thread. Later taps toggle between pause and play, and swap the icon to the themed
		/// button_play or button_pause asset with the device suffix.
		/// </summary>
		private void buttonSound_Click(object sender, EventArgs e)
		{
            if (player == null)
            {
                Globals.pd = new ProgressDialog(this);
                Globals.pd.SetMessage(Globals.GEN_PLEASEWAIT);
                Globals.pd.SetIcon(0);
                Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
                Globals.pd.Show();

                ThreadPool.QueueUserWorkItem(o => GetAudioFile());
            }
            else
            {
                if (player.IsPlaying)
                {
                    player.Pause();
                    buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_play" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
                }
                else
                {
                    player.Start();
                    buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_pause" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
                }
            }

		}

        private void GetAudioFile()
        {
            
            try
            {
                // The MediaPlayer is created on this worker thread, so a source that cannot be set
                // is caught below. Preparing is asynchronous: player_Prepared starts playback and
                // player_Error closes the spinner when the source cannot be opened.
                player = new Android.Media.MediaPlayer();
                // The audio source is the URI held in the row's MediaSoundFilename column.
                player.SetDataSource(this, Android.Net.Uri.Parse(drMain["MediaSoundFilename"].ToString()));
                player.Prepared += new EventHandler(player_Prepared);
                player.Completion += new EventHandler(player_Completion);
                player.Error += new EventHandler<Android.Media.MediaPlayer.ErrorEventArgs>(player_Error);
                player.PrepareAsync();
            }
            catch
            {
                // Clearing the player here makes the next tap try the fetch again instead of
                // toggling a player that failed.
                RunOnUiThread(() =>
                {
                    if (Globals.pd != null)
                    {
                        Globals.pd.Dismiss(); Globals.pd.Dispose(); Globals.pd = null;
                    }
                    player = null;
                });
            }
        }

        /// <summary>
        /// The source could not be opened: the spinner closes and the player is dropped, so the
        /// next tap tries again.
        /// </summary>
        void player_Error(object sender, Android.Media.MediaPlayer.ErrorEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (Globals.pd != null)
                {
                    Globals.pd.Dismiss(); Globals.pd.Dispose(); Globals.pd = null;
                }
                player.Release();
                player = null;
            });
        }

        /// <summary>
        /// On completion the player is kept, so the next tap goes through the toggle branch and
        /// plays it again rather than creating a new player.
        /// </summary>
        void player_Completion(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                buttonSound.SetBackgroundDrawable(Globals.ImageSound);
            });
        }

        /// <summary>
        /// Closes the shared spinner once the audio is ready, starts playback and switches the icon
        /// to the pause asset.
        /// </summary>
        void player_Prepared(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (Globals.pd != null)
                {
                    Globals.pd.Dismiss(); Globals.pd.Dispose(); Globals.pd = null;
                }

                player.Start();
                buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/" + "button_pause" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            });
        }
		
		/// <summary>
		/// Opens the MediaPlayer activity with the video URL, the MyGeoTrex_Trex_Main table name,
		/// the tour GUID and a flag telling it whether the data comes from the local database.
		/// </summary>
		private void buttonMovie_Click(object sender, EventArgs e)		
		{
			var i = new Intent(this, typeof(MediaPlayer));
	        i.PutExtra("MediaURL", drMain["MediaVideoFilename"].ToString());
	        i.PutExtra("Table", "MyGeoTrex_Trex_Main");
	        i.PutExtra("GUID", drMain["GUID"].ToString());
            i.PutExtra("FromLocalDB", isLocal);
            System.Console.WriteLine("Video:" + drMain["MediaVideoFilename"].ToString());
	        this.StartActivity(i);
		}
		
		/// <summary>
		/// Posts the short description to the wall with the FACEBOOK_IMONA status code, then
		/// disposes the API object.
		/// </summary>
		private void buttonFacebook_Click(object sender, EventArgs e)
		{
			var facebook = new EvveNix.Facebook.FacebookAPINew("YOUR_FACEBOOK_APP_KEY", "YOUR_FACEBOOK_APP_SECRET", null);
			facebook.WallPost(drMain["DescriptionShort"].ToString(), FacebookAPINew.StatusCode.FACEBOOK_IMONA, this);
            facebook.Dispose();
            facebook = null;
		}
		
		/// <summary>
		/// Shows this screen's own spinner and then makes sure the items table is in
		/// Globals.dsCurrentGeoTrexpedition. A remote tour fetches it through GetItemsAsync and
		/// continues in asyncGetItems_Completed. A local tour reads it on a worker thread in
		/// GetSavedItemsAsync. If the table is already there, the scroller opens at once. Every
		/// path ends in LoadScroller, which closes the spinner.
		/// </summary>
		private void buttonContinue_Click(object sender, EventArgs e)
		{
            pd = new ProgressDialog(this);
            pd.SetMessage(Globals.GEN_PLEASEWAIT);
            pd.SetIcon(0);
            pd.SetProgressStyle(ProgressDialogStyle.Spinner);
            pd.Show();
			
			if (!Globals.dsCurrentGeoTrexpedition.Tables.Contains("MyGeoTrex_Trex_Main_Items"))
            {
                if (!isLocal)
                {
                    asyncGetItems = new GetItemsAsync(drMain["GUID"].ToString(), Globals.dsCurrentGeoTrexpedition);
			        asyncGetItems.GetItems(GetItemsAsync.ItemType.BaseItemInfo, string.Empty);
			        asyncGetItems.Completed += new GetItemsAsync.CompletedEvent(asyncGetItems_Completed);
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(o => GetSavedItemsAsync());
                }
			}
			else
            {
				LoadScroller();
			}
		}

        /// <summary>
        /// Closes the spinner opened by buttonContinue_Click and starts GeoTrexItemsScroller with
        /// the tour GUID and the local flag; it expects pd to have been set by that click.
        /// </summary>
        private void LoadScroller()
        {
            pd.Dismiss();
            pd.Dispose();
            pd = null;

            GeoTrexItemsScroller GTIS = new GeoTrexItemsScroller();
            var i = new Intent(this, typeof(GeoTrexItemsScroller));
            i.PutExtra("TrexMainGUID", TrexMainGUID);
            i.PutExtra("IsLocal", isLocal);
            this.StartActivity(i);
        }

        /// <summary>
        /// Adds the items table and the item descriptions table for the tour from the local
        /// database to the shared DataSet, then opens the scroller.
        /// </summary>
        private void GetSavedItemsAsync()
        {
            Globals.dsCurrentGeoTrexpedition.Tables.Add(Globals.Database.Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguage(drMain["GUID"].ToString(), Globals.UserData.Language, DateTime.Now, 0));
            Globals.dsCurrentGeoTrexpedition.Tables.Add(Globals.Database.Get_MyGeoTrex_Trex_Main_Items_DescriptionsByTrexMainGUIDLanguage(drMain["GUID"].ToString(), Globals.UserData.Language));

            LoadScroller();
        }

        /// <summary>
        /// The remote path ends here. The loader is unsubscribed and disposed, and GeoTrexEvents is
        /// created; for a local tour, LoadEntireTrex creates it instead.
        /// </summary>
        private void asyncGetItems_Completed(object o, GetItemsAsync.CompletedEventArgs e)
        {
            asyncGetItems.Completed -= new GetItemsAsync.CompletedEvent(asyncGetItems_Completed);
            asyncGetItems.Dispose();
            Globals.geoTrexEvents = new GeoTrexEvents(this, drMain["GUID"].ToString(), isLocal);
            LoadScroller();
        }
		
		/// <summary>
		/// Finish also runs Dispose, which releases the shared tour data and caches.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Finish();
		}
		
		/// <summary>
		/// Opens the additional-info screen with only the local flag, so that screen takes the tour
		/// data from the shared Globals state.
		/// </summary>
		private void buttonAdditionalInfo_Click(object sender, EventArgs e)
		{
			var ss = new GeoTrexpeditionAdditionalInfo();
			var i = new Intent(this, typeof(GeoTrexpeditionAdditionalInfo));
			i.PutExtra("IsLocal", isLocal);
			this.StartActivity(i);
		}
    }
}
