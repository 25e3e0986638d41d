/*
 * Runs a settings screen that reads and writes the shared Globals.UserData object. OnCreate finds
 * the layout controls and paints them from the current theme and saved flags. It fills their texts
 * from Globals.dtNIBLabels, loads three spinners and a list from code rows, and only then attaches
 * the event handlers. Each image-button toggle flips one flag, saves UserData and redraws its
 * checked or unchecked image. Each spinner handler maps the chosen description back to its code
 * row and saves that code, and the Done button finishes the activity and detaches the handlers.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using System.Timers;
using Android.Graphics;
using System.Data;
using System;

namespace EvveNix
{
	/// <summary>
	/// Declared as an activity so it can be started with StartActivity, with the screen held in
	/// portrait.
	/// </summary>
	[Activity (Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class UserSettingsViewController : Activity
	{
		#region Data Members
		#region Control Data Members
		private ImageView imageBackground;
		private ImageView imageGeoTrexpedition;
		private ScrollView	scrollView;
		
		private ListView	lvTrexTypes;
		
		private Button buttonDone;
		private Button buttonTutorial;
		private Button buttonDebug;
		private Button buttonGeoCircle;
		
		private Spinner buttonDefaultLanguage;
		private Spinner buttonShowTrexWithin;
		private Spinner buttonDistanceIn;
		
		private TextView labelDefaultLanguage;
		private TextView labelLocationServices;
		private TextView labelAutoNotify;
		private TextView labelAutoLogin;
		private TextView labelShowTrexWithin;
		private TextView labelShowDistanceIn;
		private TextView labelGeoTrexAvailable;
		private TextView labelAdvancedMode;
		private TextView labelIgnoreLanguage;
		private TextView labelCheckNetworkStatus;
		private TextView labelSaveMediaToLibrary;
		private TextView labelTitle;
			
		private ImageButton buttonAutoLogin;
		private ImageButton buttonLocationServices;
		private ImageButton buttonAutoNotify;
		private ImageButton	buttonFacebook;
		private ImageButton	buttonTwitter;
		private ImageButton buttonAdvancedMode;
		private ImageButton	buttonFacebookConnect;
		private ImageButton	buttonTwitterConnect;
		private ImageButton buttonIgnoreLanguage;
		private ImageButton buttonCheckNetworkStatus;
		private ImageButton	buttonSaveMediaToLibrary;
		
		/// <summary>
		/// These adapters hold only the Description texts built by BuildCombo, so the selection
		/// handlers find the code by searching for the chosen text again.
		/// </summary>
		private ArrayAdapter<String> 	arrTrexWithin;
		private ArrayAdapter<String> 	arrDistanceIn;
		private ArrayAdapter<String> 	arrDefaultLanguage;
		private TextView 				results;
		#endregion
		#region Specific Data Members
		/// <summary>
		/// Kept as a field so lvTrexTypes_ItemClick can map a list position back to its row in the
		/// same view the list adapter was built on.
		/// </summary>
		private DataView 			dvTrexTypes;
		#endregion
		#endregion
		
		/// <summary>
		/// Picks how BuildCombo compares the default value with each row's Code: as
		/// case-insensitive text or as a numeric value.
		/// </summary>
		enum Mode
		{
			String = 0,
			Numeric = 1
		}				

		public UserSettingsViewController ()
		{
		}
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Registers this activity as the shared alert context before any other setup runs.
			Globals.AlertWindowContext = this;
			
			SetContentView(Resource.Layout.UserSettingsView);
			// SetupOutlets must run before SetupTheme, SetupLabels and the spinner code, since all
			// of them use the control fields it assigns, which are null until then.
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			
			// Receives the preselected position from each BuildCombo call and is reused for all
			// three spinners.
			Int32 x;
			
			// One DataView serves the unit, language and proximity lists by changing RowFilter and
			// Sort between uses; this works because BuildCombo copies the descriptions into a new
			// array before the filter changes.
			DataView dv = new DataView(Globals.dtMessages);
			dv.RowFilter = "CodeType='DISTANCEIN' AND Language='" + Globals.UserData.Language + "'";
			dv.Sort = "Description";
			// The unit row to preselect is matched by Code against METERS or MILES, chosen from
			// the saved Metric flag.
			String[] s = BuildCombo(dv, Globals.UserData.Metric ? "METERS" : "MILES", Mode.String, out x);
			arrDistanceIn = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerItem, s);
			arrDistanceIn.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			buttonDistanceIn.Adapter = arrDistanceIn;
			// When BuildCombo found no match this is 0, the first row in Description order.
			buttonDistanceIn.SetSelection(x);
			dv.RowFilter = "CodeType='LANGUAGE' AND Language='" + Globals.UserData.Language + "'";
			dv.Sort = "Description";
			s = BuildCombo(dv, Globals.UserData.Language, Mode.String, out x);
			arrDefaultLanguage = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerItem, s);
			arrDefaultLanguage.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			buttonDefaultLanguage.Adapter = arrDefaultLanguage;
			buttonDefaultLanguage.SetSelection(x);
			// The proximity CodeType depends on the unit, e.g. PROXIMITY_KM when Metric is true
			// and PROXIMITY_MI otherwise.
			dv.RowFilter = "CodeType='PROXIMITY_" + (Globals.UserData.Metric ? "KM" : "MI") + "' AND Language='" + Globals.UserData.Language + "'";
			dv.Sort = "Code";
			// The saved distance is rounded to a whole number, turned into text and compared as a
			// double against each Code, e.g. 500.4 becomes "500" and matches a Code of 500 or
			// 500.0.
			s = BuildCombo(dv, Convert.ToInt64(Globals.UserData.ProximityInMeters).ToString(), Mode.Numeric, out x);
			arrTrexWithin = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleSpinnerItem, s);
			arrTrexWithin.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			buttonShowTrexWithin.Adapter = arrTrexWithin;
			buttonShowTrexWithin.SetSelection(x);
			dvTrexTypes = new DataView(Globals.Database.Get_MYGeoTrex_CodesByCodeTypeLanguage("TREXTYPE", Globals.UserData.Language));
			dvTrexTypes.Sort = "Description";
			// The list adapter gets the view sorted by Description, so list positions follow that
			// order.
			lvTrexTypes.Adapter = new Adapter_UserSettingsViewController(this, dvTrexTypes);
			
			// Handlers are attached last, after every spinner has its adapter and preselected
			// item.
			SetupEvents();
		}
		/// <summary>
		/// Copies the Description of every row, in view order, into a new array. It reports through
		/// defaultIndex the position whose Code equals defaultValue. With Mode.String the match
		/// ignores case, so "miles" matches a Code of "MILES"; with Mode.Numeric both sides are
		/// converted to double. If no row matches, the index stays 0; if several match, the last
		/// one wins because the loop never stops early. An empty view yields an empty array.
		/// </summary>
		private String[] BuildCombo(DataView dv, String defaultValue, Mode mode, out Int32 defaultIndex)
		{
			String[] s = new String[dv.Count];
			defaultIndex = 0;
			for (Int32 i = 0; i < dv.Count; i++)
			{
				s[i] = dv[i].Row["Description"].ToString();
				if (mode == Mode.String && defaultValue.ToLower() == dv[i].Row["Code"].ToString().ToLower())
				{
					defaultIndex = i;
				}
				else if (mode != Mode.String && Convert.ToDouble(defaultValue) == Convert.ToDouble(dv[i].Row["Code"].ToString()))
				{
					defaultIndex = i;
				}
			}
			
			return s;
		}
		/// <summary>
		/// Only detaches the event handlers; buttonDone_Click calls it right after Finish.
		/// </summary>
		public void Dispose ()
		{
			RemoveEvents();
		}
		/// <summary>
		/// Casts each control found by id in the UserSettingsView layout into its field; an id
		/// missing from the layout leaves the field null, and a view of another type makes the cast
		/// throw.
		/// </summary>
		private void SetupOutlets()
		{
			// Control OutLets
			scrollView						= (ScrollView)this.FindViewById(Resource.Id.scrollView);
			
			lvTrexTypes 					= (ListView)this.FindViewById(Resource.Id.lvTrexTypes);
	
			imageBackground					= (ImageView)this.FindViewById(Resource.Id.imageBackground);
			imageGeoTrexpedition			= (ImageView)this.FindViewById(Resource.Id.imageGeoTrexpedition);
		
			buttonDone						= (Button)this.FindViewById(Resource.Id.buttonDone);
			buttonTutorial					= (Button)this.FindViewById(Resource.Id.buttonTutorial);
			buttonDebug						= (Button)this.FindViewById(Resource.Id.buttonDebug);
			buttonGeoCircle					= (Button)this.FindViewById(Resource.Id.buttonGeoCircle);
			
			buttonDefaultLanguage			= (Spinner)this.FindViewById(Resource.Id.buttonDefaultLanguage);
			buttonShowTrexWithin			= (Spinner)this.FindViewById(Resource.Id.buttonShowTrexWithin);
			buttonDistanceIn				= (Spinner)this.FindViewById(Resource.Id.buttonDistanceIn);
			
			labelDefaultLanguage			= (TextView)this.FindViewById(Resource.Id.label_DefaultLanguage);
			labelLocationServices			= (TextView)this.FindViewById(Resource.Id.label_LocationServices);
			labelAutoNotify					= (TextView)this.FindViewById(Resource.Id.label_AutoNotify);
			labelAutoLogin					= (TextView)this.FindViewById(Resource.Id.label_AutoLogin);
			labelAutoLogin					= (TextView)this.FindViewById(Resource.Id.label_AutoLogin);
			labelShowDistanceIn				= (TextView)this.FindViewById(Resource.Id.label_ShowDistanceIn);
			labelShowTrexWithin				= (TextView)this.FindViewById(Resource.Id.label_ShowTrexWithin);
			labelGeoTrexAvailable			= (TextView)this.FindViewById(Resource.Id.label_GeoTrexAvailable);
			labelAdvancedMode				= (TextView)this.FindViewById(Resource.Id.label_AdvancedMode);
			labelIgnoreLanguage				= (TextView)this.FindViewById(Resource.Id.label_IgnoreLanguage);
			labelCheckNetworkStatus			= (TextView)this.FindViewById(Resource.Id.label_CheckNetworkStatus);
			labelSaveMediaToLibrary			= (TextView)this.FindViewById(Resource.Id.label_SaveMediaToLibrary);
			labelTitle						= (TextView)this.FindViewById(Resource.Id.labelTitle);
			
			buttonAutoLogin					= (ImageButton)this.FindViewById(Resource.Id.buttonAutoLogin);
			buttonLocationServices			= (ImageButton)this.FindViewById(Resource.Id.buttonLocationServices);
			buttonAutoNotify				= (ImageButton)this.FindViewById(Resource.Id.buttonAutoNotify);
			buttonFacebook					= (ImageButton)this.FindViewById(Resource.Id.buttonFacebook);
			buttonTwitter					= (ImageButton)this.FindViewById(Resource.Id.buttonTwitter);
			buttonAdvancedMode				= (ImageButton)this.FindViewById(Resource.Id.buttonAdvancedMode);
			buttonFacebookConnect			= (ImageButton)this.FindViewById(Resource.Id.buttonFacebookConnect);
			buttonTwitterConnect			= (ImageButton)this.FindViewById(Resource.Id.buttonTwitterConnect);
			buttonIgnoreLanguage			= (ImageButton)this.FindViewById(Resource.Id.buttonIgnoreLanguage);
			buttonCheckNetworkStatus		= (ImageButton)this.FindViewById(Resource.Id.buttonCheckNetworkStatus);
			buttonSaveMediaToLibrary		= (ImageButton)this.FindViewById(Resource.Id.buttonSaveMediaToLibrary);
		}
		private void SetupTheme ()
		{
			// Asset paths are built from the theme folder and the device type, e.g. a theme folder
			// named Dark on a device that is not DeviceType.iPad gives Dark/menu_bg_iphone.png;
			// both images load the same file.
			imageBackground.SetBackgroundDrawable						(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			imageGeoTrexpedition.SetBackgroundDrawable					(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			
			// Each toggle button shows the shared checked or unchecked drawable according to the
			// saved flag it controls.
			buttonAdvancedMode.SetBackgroundDrawable					(Globals.UserData.AdvancedMode ? 		Globals.ImageChecked : Globals.ImageUnChecked);
			buttonAutoLogin.SetBackgroundDrawable						(Globals.UserData.AutoLogin ? 			Globals.ImageChecked : Globals.ImageUnChecked);
			buttonAutoNotify.SetBackgroundDrawable						(Globals.UserData.AutoNotify ? 			Globals.ImageChecked : Globals.ImageUnChecked);
			buttonCheckNetworkStatus.SetBackgroundDrawable				(Globals.UserData.CheckNetworkStatus ? 	Globals.ImageChecked : Globals.ImageUnChecked);
			buttonIgnoreLanguage.SetBackgroundDrawable					(Globals.UserData.IgnoreLanguage ? 		Globals.ImageChecked : Globals.ImageUnChecked);
			buttonLocationServices.SetBackgroundDrawable				(Globals.UserData.GPSEnabled ? 			Globals.ImageChecked : Globals.ImageUnChecked);
			buttonSaveMediaToLibrary.SetBackgroundDrawable				(Globals.UserData.SaveMediaToLibrary ? 	Globals.ImageChecked : Globals.ImageUnChecked);
			
			buttonDebug.SetBackgroundDrawable							(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonDefaultLanguage.SetBackgroundDrawable					(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonDistanceIn.SetBackgroundDrawable						(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonDone.SetBackgroundDrawable							(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonGeoCircle.SetBackgroundDrawable						(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonShowTrexWithin.SetBackgroundDrawable					(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			buttonTutorial.SetBackgroundDrawable						(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") +".png"), null));
			
			// The social buttons show as checked only when their token is neither null nor empty.
			buttonFacebook.SetBackgroundDrawable						((Globals.UserData.FacebookToken != null && Globals.UserData.FacebookToken != string.Empty) ?	Globals.ImageChecked : Globals.ImageUnChecked);
			buttonFacebookConnect.SetBackgroundDrawable					(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/facebook-connect.png"), null));
			
			buttonTwitter.SetBackgroundDrawable							((Globals.UserData.TwitterToken != null && Globals.UserData.TwitterToken != string.Empty) ?	Globals.ImageChecked : Globals.ImageUnChecked);
			buttonTwitterConnect.SetBackgroundDrawable					(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/twitter-connect.png"), null));
		}
		private void SetupLabels()
		{
			// Looks up the label row whose Code is the second dot-separated part of this
			// activity's Java class name; a name without a dot makes the index throw.
			DataRow[] rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
			Int32 i = 0;
			// If no row is found, every control keeps the text set in the layout.
			if (rows.Length > 0)
			{
				// The Description holds texts separated by '|', and the i-th piece goes to each
				// control whose Tag parses to i. For example, with "Settings|Done" a control
				// tagged 1 gets "Done". Controls without a Tag are skipped, a Tag that is not a
				// whole number makes Convert.ToInt16 throw, and pieces that no control is tagged
				// with are ignored.
				foreach (string s in rows[0]["Description"].ToString().Split('|'))
				{                
					if (buttonDone.Tag 						!= null && Convert.ToInt16(buttonDone.Tag.ToString()) 						== i) buttonDone.Text 					= s;
					if (buttonDebug.Tag						!= null && Convert.ToInt16(buttonDebug.Tag.ToString()) 						== i) buttonDebug.Text 					= s;
					if (buttonTutorial.Tag 					!= null && Convert.ToInt16(buttonTutorial.Tag.ToString()) 					== i) buttonTutorial.Text 				= s;
										
					if (labelAdvancedMode.Tag				!= null && Convert.ToInt16(labelAdvancedMode.Tag.ToString()) 				== i) labelAdvancedMode.Text			= s;
					if (labelAutoLogin.Tag 					!= null && Convert.ToInt16(labelAutoLogin.Tag.ToString()) 					== i) labelAutoLogin.Text 				= s;
					if (labelAutoNotify.Tag 				!= null && Convert.ToInt16(labelAutoNotify.Tag.ToString()) 					== i) labelAutoNotify.Text 				= s;
					if (labelCheckNetworkStatus.Tag 		!= null && Convert.ToInt16(labelCheckNetworkStatus.Tag.ToString()) 			== i) labelCheckNetworkStatus.Text 		= s;
					if (labelDefaultLanguage.Tag 			!= null && Convert.ToInt16(labelDefaultLanguage.Tag.ToString()) 			== i) labelDefaultLanguage.Text 		= s;
					if (labelGeoTrexAvailable.Tag			!= null && Convert.ToInt16(labelGeoTrexAvailable.Tag.ToString()) 			== i) labelGeoTrexAvailable.Text 		= s;
					if (labelIgnoreLanguage.Tag				!= null && Convert.ToInt16(labelIgnoreLanguage.Tag.ToString()) 				== i) labelIgnoreLanguage.Text 			= s;
					if (labelLocationServices.Tag 			!= null && Convert.ToInt16(labelLocationServices.Tag.ToString()) 			== i) labelLocationServices.Text		= s;
					if (labelSaveMediaToLibrary.Tag 		!= null && Convert.ToInt16(labelSaveMediaToLibrary.Tag.ToString()) 			== i) labelSaveMediaToLibrary.Text		= s;
					if (labelShowDistanceIn.Tag 			!= null && Convert.ToInt16(labelShowDistanceIn.Tag.ToString()) 				== i) labelShowDistanceIn.Text 			= s;
					if (labelShowTrexWithin.Tag 			!= null && Convert.ToInt16(labelShowTrexWithin.Tag.ToString()) 				== i) labelShowTrexWithin.Text 			= s;
					if (labelTitle.Tag						!= null && Convert.ToInt16(labelTitle.Tag.ToString()) 						== i) labelTitle.Text 					= s;
					
					i++;
				}
			}
		}
		private Boolean Save ()
		{
			return true;
		}
		private Boolean Validatecontrol ()
		{
			return true;
		}
		/// <summary>
		/// Only the controls listed here respond.
		/// </summary>
		private void SetupEvents()
		{
			buttonAdvancedMode.Click					+= new EventHandler(buttonAdvancedMode_Click);
			buttonAutoLogin.Click						+= new EventHandler(buttonAutoLogin_Click);
			buttonAutoNotify.Click						+= new EventHandler(buttonAutoNotify_Click);
			buttonCheckNetworkStatus.Click				+= new EventHandler(buttonCheckNetworkStatus_Click);
			buttonDebug.Click							+= new EventHandler(buttonDebug_Click);
			buttonDone.Click							+= new EventHandler(buttonDone_Click);
			buttonFacebook.Click						+= new EventHandler(buttonFacebook_Click);
			buttonGeoCircle.Click						+= new EventHandler(buttonGeoCircle_Click);
			buttonIgnoreLanguage.Click					+= new EventHandler(buttonIgnoreLanguage_Click);
			buttonLocationServices.Click				+= new EventHandler(buttonLocationServices_Click);
			buttonSaveMediaToLibrary.Click				+= new EventHandler(buttonSaveMediaToLibrary_Click);
			buttonTutorial.Click						+= new EventHandler(buttonTutorial_Click);
			buttonTwitter.Click							+= new EventHandler(buttonTwitter_Click);
			lvTrexTypes.ItemClick						+= new EventHandler<AdapterView.ItemClickEventArgs>(lvTrexTypes_ItemClick);
			buttonShowTrexWithin.ItemSelected			+= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonShowTrexWithin_ItemSelected);
			buttonDistanceIn.ItemSelected				+= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonDistanceIn_ItemClick);
			buttonDefaultLanguage.ItemSelected			+= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonDefaultLanguage_ItemClick);
		}
		/// <summary>
		/// Each -= works with a new delegate instance because delegates compare equal when they
		/// share target and method, so the matching handler added in SetupEvents is removed.
		/// </summary>
		private void RemoveEvents()
		{
			buttonAdvancedMode.Click					-= new EventHandler(buttonAdvancedMode_Click);
			buttonAutoLogin.Click						-= new EventHandler(buttonAutoLogin_Click);
			buttonAutoNotify.Click						-= new EventHandler(buttonAutoNotify_Click);
			buttonCheckNetworkStatus.Click				-= new EventHandler(buttonCheckNetworkStatus_Click);
			buttonDebug.Click							-= new EventHandler(buttonDebug_Click);
			buttonDone.Click							-= new EventHandler(buttonDone_Click);
			buttonFacebook.Click						-= new EventHandler(buttonFacebook_Click);
			buttonGeoCircle.Click						-= new EventHandler(buttonGeoCircle_Click);
			buttonIgnoreLanguage.Click					-= new EventHandler(buttonIgnoreLanguage_Click);
			buttonLocationServices.Click				-= new EventHandler(buttonLocationServices_Click);
			buttonSaveMediaToLibrary.Click				-= new EventHandler(buttonSaveMediaToLibrary_Click);
			buttonTutorial.Click						-= new EventHandler(buttonTutorial_Click);
			buttonTwitter.Click							-= new EventHandler(buttonTwitter_Click);
			lvTrexTypes.ItemClick						-= new EventHandler<AdapterView.ItemClickEventArgs>(lvTrexTypes_ItemClick);
			buttonDistanceIn.ItemSelected				-= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonDistanceIn_ItemClick);
			buttonDefaultLanguage.ItemSelected			-= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonDefaultLanguage_ItemClick);
		}
		private void lvTrexTypes_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The tapped position indexes dvTrexTypes directly because the list adapter was built
			// on this same view.
			DataRow dr = dvTrexTypes[e.Position].Row;
		}
		/// <summary>
		/// The same button links and unlinks the account. A non-empty token means the account is
		/// linked, so a click clears both the token and its secret. The checkbox image is reset at
		/// once and the change is saved.
		/// </summary>
		private void buttonTwitter_Click (object sender, EventArgs e)
		{
			if (Globals.UserData.TwitterToken != string.Empty)
			{
				buttonTwitter.SetBackgroundDrawable(Globals.ImageUnChecked);
				Globals.UserData.TwitterToken = string.Empty;
				Globals.UserData.TwitterTokenSecret = string.Empty;
				Globals.UserData.Save();
			}
			else
			{
				// When no token is stored, linking is handed to TwitterAPI with this activity and
				// buttonTwitter; nothing in this method stores a token or changes the image on
				// this path.
				EvveNix.Twitter.TwitterAPI twitter = new Twitter.TwitterAPI("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", buttonTwitter);
				twitter.Authenticate_OAUTH(this);
			}
		}
		private void buttonTutorial_Click (object sender, EventArgs e)
		{
			
		}

		private void buttonShowTrexWithin_ItemSelected (object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// The spinner holds only descriptions, so the chosen text is looked up again among the
			// proximity rows for the current unit and language. Single quotes are doubled so the
			// text stays one literal inside the DataTable filter expression.
			DataRow[] dr = Globals.dtMessages.Select("CodeType='PROXIMITY_" + (Globals.UserData.Metric ? "KM" : "MI") + "' AND Language='" + Globals.UserData.Language + "' AND Description='" + buttonShowTrexWithin.SelectedItem.ToString().Replace("'", "''") + "'");
			if (dr.Length > 0)
			{
				// The first matching row's Code is stored as a float, e.g. a Code of 1000 gives
				// 1000f; with no match nothing is changed or saved.
				Globals.UserData.ProximityInMeters = (float)Convert.ToDouble(dr[0]["Code"]);
				Globals.UserData.Save();
			}
		}
		private void buttonSaveMediaToLibrary_Click (object sender, EventArgs e)
		{
			Globals.UserData.SaveMediaToLibrary = !Globals.UserData.SaveMediaToLibrary;
			Globals.UserData.Save();
			buttonSaveMediaToLibrary.SetBackgroundDrawable	(Globals.UserData.SaveMediaToLibrary ? 	Globals.ImageChecked : Globals.ImageUnChecked);
			// Logs the value read back through Globals.GetPreference after Save has run.
			System.Console.WriteLine("SaveMediaToLibrary: " + Globals.GetPreference ("SaveMediaToLibrary"));
		}
		private void buttonLocationServices_Click (object sender, EventArgs e)
		{
			Globals.UserData.GPSEnabled = !Globals.UserData.GPSEnabled;
			Globals.UserData.Save();
			buttonLocationServices.SetBackgroundDrawable	(Globals.UserData.GPSEnabled ? 	Globals.ImageChecked : Globals.ImageUnChecked);
		}
		private void buttonIgnoreLanguage_Click (object sender, EventArgs e)
		{
			Globals.UserData.IgnoreLanguage = !Globals.UserData.IgnoreLanguage;
			Globals.UserData.Save();
			buttonIgnoreLanguage.SetBackgroundDrawable(Globals.UserData.IgnoreLanguage ? 	Globals.ImageChecked : Globals.ImageUnChecked);
		}
		private void buttonGeoCircle_Click (object sender, EventArgs e)
		{
			// Opening FriendList_Base needs a non-null, non-empty UserName; otherwise the
			// MUSTHAVEACCOUNT alert is shown and no activity starts.
			if (Globals.UserData.UserName != null && Globals.UserData.UserName != string.Empty)
			{
				Intent newActivity = new Intent(this, typeof(FriendList_Base));
				StartActivity(newActivity);
			}
			else
			{
				Globals.AlertMessage(Globals.MessageCode.MUSTHAVEACCOUNT);
			}
		}
		private void buttonFacebook_Click (object sender, EventArgs e)
		{
			// A non-empty token counts as linked. A click then clears the token and resets its
			// expiry to a fixed past date parsed with the current culture, redraws the image as
			// unchecked and saves.
			if (Globals.UserData.FacebookToken != string.Empty)
			{
				buttonFacebook.SetBackgroundDrawable(Globals.ImageUnChecked);
				Globals.UserData.FacebookToken = string.Empty;
				Globals.UserData.FacebookTokenExpires = DateTime.Parse("1/1/1900");
				Globals.UserData.Save();
			}
			else
			{
				// When no token is stored, linking is handed to FacebookAPINew with this activity
				// and buttonFacebook; this method itself stores nothing on this path.
				EvveNix.Facebook.FacebookAPINew	facebook = new Facebook.FacebookAPINew("YOUR_FACEBOOK_APP_ID", "YOUR_FACEBOOK_APP_SECRET", buttonFacebook);
				facebook.Authenticate_OAUTH(this);
			}
		}
		private void buttonDone_Click (object sender, EventArgs e)
		{
			// Finish only asks for the activity to close, so Dispose still runs afterwards in this
			// handler and detaches the event handlers.
			Finish();
			Dispose();
		}
		private void buttonDistanceIn_ItemClick (object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Looks up the chosen description among DISTANCEIN rows for the current language, with
			// single quotes doubled for the filter; with no match nothing is saved.
			DataRow[] dr = Globals.dtMessages.Select("CodeType='DISTANCEIN' AND Language='" + Globals.UserData.Language + "' AND Description='" + buttonDistanceIn.SelectedItem.ToString().Replace("'", "''") + "'");
			if (dr.Length > 0)
			{
				// Any code other than "miles", compared without case, sets Metric to true, e.g.
				// METERS gives true and MILES gives false.
				Globals.UserData.Metric = dr[0]["Code"].ToString().ToLower() == "miles" ? false : true;
				Globals.UserData.Save();
			}
		}
		private void buttonDefaultLanguage_ItemClick (object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// The lookup filters by the language stored before this change, which is the language
			// the spinner texts were built in.
			DataRow[] dr = Globals.dtMessages.Select("CodeType='LANGUAGE' AND Language='" + Globals.UserData.Language + "' AND Description='" + buttonDefaultLanguage.SelectedItem.ToString().Replace("'", "''") + "'");
			if (dr.Length > 0)
			{
				// The spinners are not rebuilt here, so their texts keep the language they were
				// built in until OnCreate runs again.
				Globals.UserData.Language = dr[0]["Code"].ToString();
				Globals.UserData.Save();
			}
		}
		private void buttonDebug_Click (object sender, EventArgs e)
		{
			StartActivity(typeof(DebugInformation));
		}
		private void buttonCheckNetworkStatus_Click (object sender, EventArgs e)
		{
			Globals.UserData.CheckNetworkStatus = !Globals.UserData.CheckNetworkStatus;
			Globals.UserData.Save();
			buttonCheckNetworkStatus.SetBackgroundDrawable	(Globals.UserData.CheckNetworkStatus ? 	Globals.ImageChecked : Globals.ImageUnChecked);
		}
		private void buttonAutoNotify_Click (object sender, EventArgs e)
		{
			Globals.UserData.AutoNotify = !Globals.UserData.AutoNotify;
			Globals.UserData.Save();
			buttonAutoNotify.SetBackgroundDrawable			(Globals.UserData.AutoNotify ? 	Globals.ImageChecked : Globals.ImageUnChecked);
		}
		/// <summary>
		/// Turning auto-login off also clears the signed-in identity: the user name is emptied,
		/// the UserID is set to the all-zero GUID string and the sign-in ends. This is done before Save,
		/// so the flag and the identity are stored together.
		/// </summary>
		private void buttonAutoLogin_Click (object sender, EventArgs e)
		{
			Globals.UserData.AutoLogin = !Globals.UserData.AutoLogin;
			buttonAutoLogin.SetBackgroundDrawable			(Globals.UserData.AutoLogin ? 	Globals.ImageChecked : Globals.ImageUnChecked);
			
			if (!Globals.UserData.AutoLogin)
			{
				Globals.UserData.UserName = string.Empty;
				Globals.UserData.UserID = "00000000-0000-0000-0000-000000000000";
				Globals.UserData.LoggedIn = false;
			}
			Globals.UserData.Save();
		}
		private void buttonAdvancedMode_Click (object sender, EventArgs e)
		{
			Globals.UserData.AdvancedMode = !Globals.UserData.AdvancedMode;
			Globals.UserData.Save();
			buttonAdvancedMode.SetBackgroundDrawable(Globals.UserData.AdvancedMode ? 	Globals.ImageChecked : Globals.ImageUnChecked);
		}
	}
}
