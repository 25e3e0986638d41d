/*
 * Shows one item of the current GeoTrexpedition, with its short and long descriptions, a splash
 * image, and buttons for map view, sound, video and social posting. The item is found in the
 * shared dataset by the GUID passed in the intent. Missing long text is fetched from the web
 * service on a pool thread, and the splash image through GetMediaAsync; both write into shared
 * Globals state that later openings reuse. Sound playback keeps one MediaPlayer in a field, and
 * whether that field is null decides what a tap does. Finish runs Dispose, which detaches the
 * handlers, releases the player and restarts the shared events timer.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Locations;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using RestSharp;
using System.Threading;
using Android.Content.Res;
using System.Data;
using System;
using EvveNix.Twitter;
using EvveNix.Facebook;
using Android.Media;
using Android.Webkit;

namespace EvveNix
{
	[Activity (Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]			
	public class GeoTrexpeditionItems : Activity
	{
		#region Private Fields
		
		private ImageView 		imageBackground;
		private ImageView 		imageSplash;
		private Button 			buttonMapView;
		private Button 			buttonExitGeoTrex;
		private TextView		labelShortDescription;
		private TextView		labelLongDescription;
		private ImageButton 	buttonTwitter;
		private ImageButton 	buttonFacebook;
		private ImageButton 	buttonSound;
		private ImageButton 	buttonVideo;

		/// <summary>
		/// Item row from the MyGeoTrex_Trex_Main_Items table; its GUID and table name form the
		/// media cache keys.
		/// </summary>
		DataRow _drTrexMainItem;
		/// <summary>
		/// Set only when a splash download is started.
		/// </summary>
		GetMediaAsync asyncMediaSplashImage;

		/// <summary>
		/// Null until the first sound tap builds it, and null again after an error, a failed setup
		/// or Dispose; buttonSound_Click branches on it.
		/// </summary>
		Android.Media.MediaPlayer player;
		
		#endregion
		
		public GeoTrexpeditionItems ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			Globals.AlertWindowContext = this;

			// A missing extra becomes an empty GUID, and quotes are doubled for the filter. If no
			// row matches, indexing [0] throws, so callers must pass a GUID present in the table.
			_drTrexMainItem = Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"].Select("GUID='" + (this.Intent.GetStringExtra("TrexMainItemGUID") ?? string.Empty).Replace("'", "''") + "'")[0];			 			
			
			SetContentView (Resource.Layout.GeoTrexpeditionItems);

			SetupOutlets 	();
			SetupTheme		();
			SetupLabels 	();
			SetupEvents		();

			// Each social button shows only when a token for that service is stored; Gone also
			// frees its space in the layout.
			buttonFacebook.Visibility = Globals.UserData.FacebookToken != string.Empty ? ViewStates.Visible : ViewStates.Gone;
			buttonTwitter.Visibility = Globals.UserData.TwitterToken != string.Empty ? ViewStates.Visible : ViewStates.Gone;
			
			
			// The long text and its font fields are fetched from the web service, off the UI
			// thread, only when they are missing; the long text is shown when they come. They are
			// written back into the shared row on the UI thread, so later openings reuse them.
			if (_drTrexMainItem["DescriptionLong"] == DBNull.Value || _drTrexMainItem["DescriptionLong"].ToString() == string.Empty)
			{
				// Reads the row's TrexMainGUID and GUID on the pool thread to request only the
				// description data for this item.
				ThreadPool.QueueUserWorkItem(o => {
					DataSet ds = Globals.wsMyGeoTrex.GetMyGeoTrexGetTrexItem(_drTrexMainItem["TrexMainGUID"].ToString(), _drTrexMainItem["GUID"].ToString(), EvveNix.MGTGetWebService.ItemsDataType.TREXMAINITEMSDESC);
					
					// A null result leaves the row and the label unchanged, so the next opening
					// tries again.
					if (ds != null)
						RunOnUiThread(() => {
							// Takes the first result row and stores all four fields as strings.
							_drTrexMainItem["DescriptionLong"] = ds.Tables[0].Rows[0]["DescriptionLong"].ToString();
							_drTrexMainItem["FontName"] = ds.Tables[0].Rows[0]["FontName"].ToString();
							_drTrexMainItem["FontSize"] = ds.Tables[0].Rows[0]["FontSize"].ToString();
							_drTrexMainItem["FontStyle"] = ds.Tables[0].Rows[0]["FontStyle"].ToString();
							labelLongDescription.Text = _drTrexMainItem["DescriptionLong"].ToString();
						});
				});
			}
			
			// These run right after the fetch is queued, so when a fetch was needed the long label
			// starts with the empty value and the callback fills it in.
			labelShortDescription.Text = _drTrexMainItem["DescriptionShort"].ToString();
			labelLongDescription.Text = _drTrexMainItem["DescriptionLong"].ToString();
			
			// Only a flag of 1 shows a media button; Invisible keeps the button's space in the
			// layout, unlike Gone.
			buttonSound.Visibility = Convert.ToInt16(_drTrexMainItem["HasMediaSound"]) == 1 ? ViewStates.Visible : ViewStates.Invisible;
			buttonVideo.Visibility = Convert.ToInt16(_drTrexMainItem["HasMediaVideo"]) == 1 ? ViewStates.Visible : ViewStates.Invisible;					

			// Downloads the splash only when the item has one, it is not yet cached under
			// GUID|table|SplashImage, and the screen was not opened for local data.
			if (Convert.ToInt32(_drTrexMainItem["HasSplashImage"]) == 1 && !Globals.mediaCacheTrex.ContainsItem(_drTrexMainItem["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|SplashImage") && !Intent.GetBooleanExtra("IsLocal", false))
			{
				asyncMediaSplashImage = new GetMediaAsync(EvveNix.GetMediaAsync.MediaType.ItemsSplash, _drTrexMainItem, true);
				asyncMediaSplashImage.GetGeoTrexItemsMediaAsync();														
				// The handler reads the image from the cache rather than from the event arguments.
				asyncMediaSplashImage.SendUpdated += new GetMediaAsync.GetMediaAsyncUpdated(HandleAsyncMediaSplashImageSendUpdated);								
			}
			
			// This key uses the row's table name, which is MyGeoTrex_Trex_Main_Items since the row
			// was selected from that table, so it matches the key checked above; without a cached
			// image the shared placeholder picture is shown.
			if (Globals.mediaCacheTrex.ContainsItem(_drTrexMainItem["GUID"].ToString() + "|" + _drTrexMainItem.Table.TableName + "|SplashImage") )
			{							
				// Decodes the whole cached byte array into a bitmap; GetItem is called once for
				// the bytes and once more for their length.
				imageSplash.SetBackgroundDrawable(new BitmapDrawable(Android.Graphics.BitmapFactory.DecodeByteArray(Globals.mediaCacheTrex.GetItem(_drTrexMainItem["GUID"].ToString() + "|" + _drTrexMainItem.Table.TableName + "|SplashImage") , 0, Globals.mediaCacheTrex.GetItem(_drTrexMainItem["GUID"].ToString() + "|" + _drTrexMainItem.Table.TableName + "|SplashImage").Length)));					
			}
			else
				imageSplash.SetBackgroundDrawable(Globals.ImagePicture);															
		}


		/// <summary>
		/// Runs when the splash fetch reports; if the cache now holds the image, it is decoded and
		/// set on the UI thread. Any exception is dropped, leaving the current image in place.
		/// </summary>
		void HandleAsyncMediaSplashImageSendUpdated (object o, GetMediaAsyncUpdatedEventArgs e)
		{
			try
			{
				if (Globals.mediaCacheTrex.GetItem(_drTrexMainItem["GUID"].ToString() + "|MyGeoTrex_Trex_Main_Items|SplashImage") != null)
				{
					RunOnUiThread(()=> imageSplash.SetBackgroundDrawable(new BitmapDrawable(Android.Graphics.BitmapFactory.DecodeByteArray(Globals.mediaCacheTrex.GetItem(_drTrexMainItem["GUID"].ToString() + "|" + _drTrexMainItem.Table.TableName + "|SplashImage") , 0, Globals.mediaCacheTrex.GetItem(_drTrexMainItem["GUID"].ToString() + "|" + _drTrexMainItem.Table.TableName + "|SplashImage").Length))));
				}
			}
			catch (Exception)
			{
				
			}
		}

		public override void Finish ()
		{
			// Dispose follows the base call, so every close through Finish also runs the cleanup.
			base.Finish ();
			this.Dispose ();
		}
		
		/// <summary>
		/// Besides detaching the handlers and releasing the sound player, this restarts the shared
		/// events timer, presumably paused while this screen is open.
		/// </summary>
		public new void Dispose ()
		{		
			// Detaches the click handlers first, then releases the player's native resources and
			// clears the field.
			RemoveEvents ();
			if (player != null)
			{
				player.Release();
				player = null;
			}
			if (Globals.geoTrexEvents != null)
			{
				Globals.geoTrexEvents.timer.Enabled = true;
				Globals.geoTrexEvents.timer.Start();
			}
		}
		
		#region private methods
		
		private void SetupOutlets ()	
		{
			// SetupTheme, SetupLabels and SetupEvents dereference these, so this runs first after
			// SetContentView.
			buttonMapView = FindViewById<Button>(Resource.Id.buttonMapView);
			buttonExitGeoTrex = FindViewById<Button>(Resource.Id.buttonExitGeoTrex);
			labelShortDescription = FindViewById<TextView>(Resource.Id.labelShortDescription);
			labelLongDescription = FindViewById<TextView>(Resource.Id.labelLongDescription);
			buttonTwitter = FindViewById<ImageButton>(Resource.Id.buttonTwitter);
			buttonFacebook = FindViewById<ImageButton>(Resource.Id.buttonFacebook);
			buttonSound = FindViewById<ImageButton>(Resource.Id.buttonSound);
			buttonVideo = FindViewById<ImageButton>(Resource.Id.buttonVideo);
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			imageSplash = FindViewById<ImageView>(Resource.Id.imageSplash);
		}			
		
		private void SetupTheme ()
		{
			// Both large buttons share one background, chosen by theme folder and an _ipad or
			// _iphone suffix.
			buttonExitGeoTrex.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonMapView.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonFacebook.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/facebook-logo.png"), null));
			buttonTwitter.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/twitter-logo.png"), null));
			
			// Sound and video icons come ready-made from Globals rather than from theme assets.
			buttonSound.SetBackgroundDrawable(Globals.ImageSound);
			buttonVideo.SetBackgroundDrawable(Globals.ImageMovie);
		}
		
		#region Events
		private void SetupLabels()
		{		
			// The label key here is only the class-name segment, with no item code appended; piece
			// i of the Description goes to whichever button's Tag parses to i.
			DataRow[] misDR = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
  			int iCountControl = 0;
			if (misDR.Length > 0)
				foreach (var item in misDR[0]["Description"].ToString().Split('|'))
				{
					if (buttonMapView.Tag != null && Convert.ToInt16(buttonMapView.Tag.ToString()) == iCountControl)
						buttonMapView.Text = item.ToString();
					if (buttonExitGeoTrex.Tag != null && Convert.ToInt16( buttonExitGeoTrex.Tag.ToString()) == iCountControl)
						buttonExitGeoTrex.Text = item.ToString();
					iCountControl = iCountControl + 1;
				}			
		}
		
		private bool Save ()
		{
			return true;
		}
		
		private bool Validatecontrol ()
		{				
			return true;
		}
		
		private void SetupEvents ()
		{				
			// Every handler added here has a matching removal in RemoveEvents.
			buttonExitGeoTrex.Click += new EventHandler (buttonExitGeoTrex_Click);
			buttonFacebook.Click += new EventHandler(buttonFacebook_Click);
			buttonMapView.Click += new EventHandler(buttonMapView_Click);
			buttonSound.Click += new EventHandler(buttonSound_Click);
			buttonTwitter.Click += new EventHandler(buttonTwitter_Click);
			buttonVideo.Click += new EventHandler(buttonVideo_Click);
		}		
		
		private void RemoveEvents ()
		{
			buttonExitGeoTrex.Click -= new EventHandler (buttonExitGeoTrex_Click);
			buttonFacebook.Click -= new EventHandler(buttonFacebook_Click);
			buttonMapView.Click -= new EventHandler(buttonMapView_Click);
			buttonSound.Click -= new EventHandler(buttonSound_Click);
			buttonTwitter.Click -= new EventHandler(buttonTwitter_Click);
			buttonVideo.Click -= new EventHandler(buttonVideo_Click);
		}			

		private void buttonVideo_Click (object sender, EventArgs e)
		{
			// Passes the video file name, a table name, the item GUID and the local-data flag to
			// the MediaPlayer screen.
			Intent i = new Intent(this, typeof(MediaPlayer));
			i.PutExtra("MediaURL", _drTrexMainItem["MediaVideoFilename"].ToString());
			i.PutExtra("Table", "MyGeoTrex_Trex_Main");
			i.PutExtra("GUID", _drTrexMainItem["GUID"].ToString());
			i.PutExtra("FromLocalDB", Intent.GetBooleanExtra("IsLocal", false));
			Console.WriteLine("Video:" + _drTrexMainItem["MediaVideoFilename"].ToString());
			StartActivity(i);
		}

		private void buttonTwitter_Click (object sender, EventArgs e)
		{
			// Posts the item's short description through TwitterAPI with this activity as context,
			// then disposes the client.
			TwitterAPI twitter = new EvveNix.Twitter.TwitterAPI("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", null);												
			twitter.PostTweet(_drTrexMainItem["DescriptionShort"].ToString(), "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", this);
			twitter.Dispose();
			twitter = null;			
		}

		/// <summary>
		/// With no player, shows the shared spinner and builds a player on a pool thread; otherwise
		/// toggles between pause and play and swaps the matching image. After playback completes
		/// the player is kept, so a later tap lands in the else branch and Start plays the sound
		/// again.
		/// </summary>
		private void buttonSound_Click (object sender, EventArgs e)
		{
			if(player == null)
			{			
				// Globals.pd is a single shared dialog; player_Prepared, player_Error and the
				// catch in GetAudioFile each dismiss and clear it.
				Globals.pd = new ProgressDialog (this);
				Globals.pd.SetMessage(Globals.GEN_PLEASEWAIT);
				Globals.pd.SetIcon(0);
				Globals.pd.SetProgressStyle (ProgressDialogStyle.Spinner);
				Globals.pd.Show ();
				ThreadPool.QueueUserWorkItem(o => GetAudioFile());
			}
			else
			{
				if(player.IsPlaying)
				{
					player.Pause();
					buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_play" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
				}
				else
				{
					player.Start();
					buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_pause" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
				}


			}
    	}			
	
  		/// <summary>
  		/// The player is created on this worker thread, so the catch covers a source that cannot
  		/// be set; it closes the spinner and drops the player, and the next tap tries again.
  		/// </summary>
  		void GetAudioFile ()
		{
			try{
				player = new Android.Media.MediaPlayer ();
				// The row's sound file name is parsed as a URI, so the column must hold one that
				// the player can open.
				player.SetDataSource (this, Android.Net.Uri.Parse (_drTrexMainItem["MediaSoundFilename"].ToString ()));
				// Handlers are attached before PrepareAsync, so the Prepared or Error event cannot
				// fire unobserved.
				player.Prepared += new EventHandler (player_Prepared);
				player.Completion += new EventHandler (player_Completion);
				player.Error += new EventHandler<Android.Media.MediaPlayer.ErrorEventArgs> (player_Error);
				// Preparation is asynchronous; player_Prepared dismisses the spinner and
				// starts playback, player_Error closes it when the source cannot be opened.
				player.PrepareAsync ();
			}
			catch
			{
				// The spinner was created on the UI thread, so it is closed there.
				RunOnUiThread(() => {
															
					if (Globals.pd != null) {
						Globals.pd.Dismiss ();
						Globals.pd.Dispose ();
						Globals.pd = null;
					}
					player = null;
				});		
			}
		}		
		
		void player_Error (object sender, Android.Media.MediaPlayer.ErrorEventArgs e)
		{
			RunOnUiThread(()=> {
				if (Globals.pd != null) {
					Globals.pd.Dismiss ();
					Globals.pd.Dispose ();
					Globals.pd = null;
				}
				// Releasing and nulling the player returns buttonSound_Click to its first branch,
				// so the next tap builds a new one.
				player.Release();
				player = null;
			});	
		}		
		
		void player_Completion (object sender, EventArgs e)
		{
			RunOnUiThread(()=> {
				// Resets the icon to the default sound image; the player is kept so it can be
				// played again.
				buttonSound.SetBackgroundDrawable(Globals.ImageSound);
			});	
		}		
		
		void player_Prepared (object sender, EventArgs e)
		{
			RunOnUiThread(() => {								
								if (Globals.pd != null) {
						Globals.pd.Dismiss ();
						Globals.pd.Dispose ();
						Globals.pd = null;
					}					
					
					// Playback starts as soon as preparation ends, and the icon switches to pause
					// so the next tap pauses.
					player.Start();
					buttonSound.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_pause" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));					
				}			
			);											
		}		
		
		private void buttonMapView_Click(object sender, EventArgs e)
		{
			// Opens the map in read-only single-item mode for this item's GUID, and passes on the
			// local-data flag.
			Intent i = new Intent(this, typeof(GeoTrexMapView));
			i.PutExtra("IsEditMode", false);		
			i.PutExtra("IsTrexListingMode", true);
			i.PutExtra("TrexMode", "singletrex");
			i.PutExtra("SingleItem", _drTrexMainItem["GUID"].ToString());
			i.PutExtra("IsLocal", Intent.GetBooleanExtra("IsLocal", false));
			this.StartActivity(i);			
		}

		private void buttonFacebook_Click (object sender, EventArgs e)
		{
			// Posts the short description to the wall with a fixed status code, then disposes the
			// client.
			EvveNix.Facebook.FacebookAPINew facebook = new EvveNix.Facebook.FacebookAPINew("YOUR_FACEBOOK_API_KEY", "YOUR_FACEBOOK_API_SECRET", null);			
			facebook.WallPost(_drTrexMainItem["DescriptionShort"].ToString(), EvveNix.Facebook.FacebookAPINew.StatusCode.FACEBOOK_IMONASUBTREX, this);		
			facebook.Dispose();
			facebook = null;
		}
			
		void buttonExitGeoTrex_Click (object sender, EventArgs e)
		{
			// Finish runs Dispose, so leaving here also restarts the shared events timer.
			Finish ();
		}
		#endregion		
		#endregion
	}	

}
