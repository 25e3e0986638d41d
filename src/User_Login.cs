/*
 * Shows a themed login screen and signs the user in, either against credentials already held in
 * Globals.UserData or through an asynchronous web service call. OnCreate binds the views, loads
 * background images from assets, sets their text from a label table, and then wires the event
 * handlers. A successful login from either path goes through LoginUser, which saves the user data,
 * moves local expedition rows over to the user's ID and turns GPS location on. Finish detaches
 * every handler that SetupEvents attached.
 */
using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Net;
using Android.Content.PM;
using Android.Views.InputMethods;
using EvveNix.wsMyGeoTrex;
using Android.Graphics.Drawables.Shapes;
using Mono.Data.Sqlite;
using Android.Provider;
using EvveNix.Twitter;
using EvveNix.Facebook;
using System.Data;

namespace EvveNix
{
	/// <summary>
	/// Keeps the screen in portrait, and AdjustPan pans the window instead of resizing it when the
	/// keyboard opens.
	/// </summary>
	[Activity (Theme = "@style/Theme.NoTitle",
		ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class User_Login : Activity
	{
	    #region Variable Declarations
		private ImageView imageBackground;
		private CheckBox checkBoxAutoLogin;
		private Button buttonLogin;
		private Button buttonCancel;
		private Button btnNewAccount;
		private TextView labelHeader;
		private TextView labelUsername;
		private TextView labelPassword;
		private TextView labelErrors;
		private EditText textUsername;
		private EditText textPassword;
		private ImageButton btnFacebook;
		private ImageButton btnTwitter;
		/// <summary>
		/// The service client and request tables are fields so they outlive buttonLogin_Click while
		/// the async call is pending.
		/// </summary>
		private wsMyGeoTrex.MyGeoTrex _MGTws;
		private DataSet dsTmp;
		private DataTable dtTmp;
		#endregion 

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// Set first; the login callback sets it again before it raises its failure alert.
			Globals.AlertWindowContext = this;
			SetContentView (Resource.Layout.User_Login);
			// SetupOutlets must come first because the other setup steps dereference the view
			// fields it fills.
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
		}
		
		public override void Finish () 
		{
			base.Finish ();
			// Dispose here only calls RemoveEvents, so each Finish unhooks the click and text
			// handlers.
			this.Dispose();
		} 
		
		public void Dispose()
		{
			RemoveEvents();
		}
		
		private void SetupOutlets()
		{
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			checkBoxAutoLogin = FindViewById<CheckBox>(Resource.Id.checkBoxAutoLogin);
			labelHeader = FindViewById<TextView>(Resource.Id.labelHeader);
			labelUsername = FindViewById<TextView>(Resource.Id.textTitle);
			labelPassword = FindViewById<TextView>(Resource.Id.textViewpass);
			labelErrors = FindViewById<TextView>(Resource.Id.tvErrors);
			buttonLogin = FindViewById<Button>(Resource.Id.btnLogin);
			buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
			btnNewAccount = FindViewById<Button>(Resource.Id.btnNewAccount);
			btnFacebook = FindViewById<ImageButton>(Resource.Id.btnFacebook);
			btnTwitter = FindViewById<ImageButton>(Resource.Id.btnTwitter);
			textUsername = FindViewById<EditText>(Resource.Id.textusername);
			textPassword = FindViewById<EditText>(Resource.Id.textpass);
		}
		
		private void SetupTheme()
		{
			// The asset path is theme + name + device suffix + ".png". For example, theme "Blue"
			// with an iPad device type gives "Blue/menu_bg_ipad.png", and any other device type
			// gives "Blue/menu_bg_iphone.png".
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));      
			buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonLogin.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			btnFacebook.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/facebook-connect.png"), null));
			btnNewAccount.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			btnTwitter.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/twitter-connect.png"), null));
		}
		
		private void SetupLabels()
		{
			// The lookup code is the second dot-separated part of the Java class name, so a name
			// like "a.User_Login" selects Code='User_Login'. If no row matches, no view text
			// changes.
			DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split(new Char[] {'.'})[1] + "'");
			int i = 0;

			if (dr.Length != 0)
			{															
		    	// Description is split on '|' and piece i goes to each view whose Tag parses to i.
		    	// For example, "Sign in|Cancel" puts "Cancel" on a view tagged "1". Views with a
		    	// null Tag keep their layout text, and any non-null Tag must be numeric text.
		    	foreach (string s in dr[0]["Description"].ToString().Split(new Char[] {'|'}) )
		    	{
			    	if (buttonLogin.Tag != null && Convert.ToInt16(buttonLogin.Tag.ToString()) == i)
			   			buttonLogin.Text = s;			   	
		    	
		      		if (buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == i)
		       			buttonCancel.Text = s;							

		      		if (btnNewAccount.Tag != null && Convert.ToInt16(btnNewAccount.Tag.ToString()) == i)
		       			btnNewAccount.Text = s;													

		      		if (labelHeader.Tag != null && Convert.ToInt16(labelHeader.Tag.ToString()) == i)
		       			labelHeader.Text = s;																	

		      		if (labelPassword.Tag != null && Convert.ToInt16(labelPassword.Tag.ToString()) == i)
		       			labelPassword.Text = s;																	

		      		if (labelUsername.Tag != null && Convert.ToInt16(labelUsername.Tag.ToString()) == i)
		       			labelUsername.Text = s;																	
		       			
		      		if (checkBoxAutoLogin.Tag != null && Convert.ToInt16(checkBoxAutoLogin.Tag.ToString()) == i)
		       			checkBoxAutoLogin.Text = s;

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
		
		private void SetupEvents()
		{
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			buttonLogin.Click 	+= new EventHandler(buttonLogin_Click);
			btnFacebook.Click	+= new EventHandler(btnFacebook_Click);
			btnNewAccount.Click += new EventHandler(btnNewAccount_Click);
			btnTwitter.Click	+= new EventHandler(btnTwitter_Click);
			textUsername.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
		}
		
		/// <summary>
		/// TextWatcher method to remove line breaks from the entered user name and hide the keyboard.
		/// </summary>
		private void textUsername_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			// The handler detaches itself before writing Text because that write raises
			// AfterTextChanged again, and it reattaches at the end. Removing with a new delegate
			// works because delegates compare by target and method.
			textUsername.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
			if (textUsername.Text.Contains("\n") || textUsername.Text.Contains("\r"))
			{
				InputMethodManager imm = (InputMethodManager)GetSystemService (Android.Content.Context.InputMethodService);
			    imm.HideSoftInputFromWindow (textUsername.WindowToken, 0);				
				// For example, "bob\n" becomes "bob". This covers the Enter key on a single-line
				// field.
				textUsername.Text = textUsername.Text.Replace("\r", string.Empty).Replace("\n", string.Empty);
			}
			textUsername.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
		}	
			
		private void RemoveEvents()
		{
			buttonCancel.Click -= new EventHandler(buttonCancel_Click);
			buttonLogin.Click -= new EventHandler(buttonLogin_Click);
			btnFacebook.Click -= new EventHandler(btnFacebook_Click);
			btnNewAccount.Click -= new EventHandler(btnNewAccount_Click);
			btnTwitter.Click -= new EventHandler(btnTwitter_Click);
			textUsername.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
		}
		
		private void btnTwitter_Click(object sender, EventArgs e)
		{
			// Builds the Twitter client with the given key strings and starts OAuth from this
			// activity.
			TwitterAPI api = new TwitterAPI("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", null);
			api.Authenticate_OAUTH(this );			
		}
		
		private void btnNewAccount_Click(object sender, EventArgs e)
		{
			// Starts the account screen without finishing this one, so Back returns here.
			Intent intent = new Intent(this, typeof(User_CreateAccount));
			this.StartActivity (intent);
		}
		
		private void btnFacebook_Click(object sender, EventArgs e)
		{		
			FacebookAPINew api = new FacebookAPINew("YOUR_FACEBOOK_APP_KEY", "YOUR_FACEBOOK_APP_SECRET", null);
			api.Authenticate_OAUTH(this );		
		}
		
		private void buttonLogin_Click(object sender, EventArgs e)
		{
			if (Globals.UserData.UserName == textUsername.Text && Globals.UserData.Password == textPassword.Text)
			{
				LoginUser();
				Finish();
			}
			else if (Globals.NetworkReachable)
			{
				// The dialog is kept in Globals.pd so that Handle_MGTwsGetLoginCompleted can
				// dismiss it.
				Globals.pd = new ProgressDialog(this);
				Globals.pd.SetMessage(Globals.GEN_LOADING);
				Globals.pd.SetIcon(0);
				Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
				Globals.pd.Show();

			    _MGTws = new wsMyGeoTrex.MyGeoTrex();
		    	_MGTws.Url = Globals.wsURL;
		    	dsTmp = new DataSet("MyGeoTrex");
		    	dtTmp = new DataTable("Login");
				// The column DefaultValues are what fill the single row created by NewRow, so the
				// service receives one "Login" row with the username, password and device ID
				// inside the "MyGeoTrex" dataset.
				dtTmp.Columns.Add("UserName", typeof(string)).DefaultValue = textUsername.Text;
				dtTmp.Columns.Add("Password", typeof(string)).DefaultValue = textPassword.Text;
				dtTmp.Columns.Add("DeviceID", typeof(string)).DefaultValue = GetDeviceID();
				dtTmp.Rows.Add(dtTmp.NewRow());
				dsTmp.Tables.Add(dtTmp);
		    	// A new client and subscription are made on each click, and the handler is
		    	// attached before the call starts.
		    	_MGTws.GetLoginCompleted += new GetLoginCompletedEventHandler(Handle_MGTwsGetLoginCompleted);
				_MGTws.GetLoginAsync(dsTmp);
			}
			else
			{				 
				Globals.AlertMessage(Globals.MessageCode.GEN_UnableToConnect, true );
			}
		}
		
		/// <summary>
		/// Returns TelephonyManager.DeviceId, which is sent as the DeviceID column.
		/// </summary>
		private string GetDeviceID()
		{
			Android.Telephony.TelephonyManager manager = (Android.Telephony.TelephonyManager)GetSystemService(Android.Content.Context.TelephonyService);
			return manager.DeviceId;						
		}
		
        private void Handle_MGTwsGetLoginCompleted (object sender, GetLoginCompletedEventArgs args)
		{
			try 
			{
				// Android views may only be touched on the UI thread, so dismissing the dialog,
				// showing alerts and calling Finish are all posted through RunOnUiThread.
				RunOnUiThread(() => {							
					if (Globals.pd != null)
					{
						Globals.pd.Dismiss();
						Globals.pd.Dispose();
						Globals.pd = null;
					}
				});			
	
				// The reply is accepted only when there is no error, the dataset is named
				// "MyGeoTrex" and its first table is named "Login" (both compared
				// case-insensitively), and that table has at least one row. Anything else shows
				// the login-failed alert.
				if (args.Error != null || args.Result == null || args.Result.DataSetName.ToUpper() != "MYGEOTREX" || args.Result.Tables.Count == 0 || args.Result.Tables[0].TableName.ToUpper() != "LOGIN" || args.Result.Tables[0].Rows.Count == 0)
				{
					RunOnUiThread(() => {
						Globals.AlertWindowContext = this;
						Globals.AlertMessage(Globals.MessageCode.GEN_LoginFailed, false);
					});
					return;
				}
				// Only the first row's UserID is read.
				Globals.UserData.UserID = args.Result.Tables[0].Rows[0]["UserID"].ToString();
		    	
			    Globals.UserData.LoggedIn = true;
			    Globals.UserData.UserName = textUsername.Text;
			    Globals.UserData.Password = textPassword.Text;
				Globals.UserData.Save();
				// LoginUser sets LoggedIn again, records AutoLogin and saves a second time.
				LoginUser();
		    	
				RunOnUiThread(() => {							
					Finish();
				});
			}
			catch
			{
			
			}
			// Runs after both the success and the failure paths, including when the catch block is
			// taken.
			GC.Collect();
		}

		public bool LoginUser()
		{
		    Globals.UserData.LoggedIn = true;
			// The AutoLogin setting comes straight from the checkbox at the moment of login.
			Globals.UserData.AutoLogin = checkBoxAutoLogin.Checked;			
			Globals.UserData.Save();
			UpdateSaveLocalGeoTrex();
			Globals.GPSLocationOn = true;
			return true;
		}
		
		private void UpdateSaveLocalGeoTrex()
		{			
			// Single quotes in the UserID are doubled for the SQL literal, so O'Neil becomes
			// O''Neil, and a null UserID is written as an empty string. Only rows whose UserID
			// equals the literal in the WHERE clause are reassigned.
			string SQLExec = "UPDATE MyGeoTrex_Trex_Main SET UserID='" + (Globals.UserData.UserID ?? string.Empty).Replace("'", "''") + "' WHERE UserID='00000000-0000-0000-0000-000000000000'";
			Globals.Database.dbMGT.ExecuteCommand(Database.CmdType.ExecuteNonQuery, SQLExec);
			
			if (Globals.dsMyNewGeoTrexpedition != null)
			{
				// The same reassignment is applied to the in-memory dataset. AcceptChanges then
				// marks those rows Unchanged, so they no longer appear as modified.
				DataRow[] dr = Globals.dsMyNewGeoTrexpedition.Tables["MyGeoTrex_Trex_Main"].Select("UserID='00000000-0000-0000-0000-000000000000'");
				for (int i = 0; i < dr.Length; i++)
				{
					dr[i]["UserID"] = Globals.UserData.UserID;
				}
				Globals.dsMyNewGeoTrexpedition.AcceptChanges();
			}
		}

		/// <summary>
		/// Cancel finishes without logging in, which also unhooks the handlers.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Finish();
		}		
	}
}
