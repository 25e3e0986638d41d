/*
 * Shows the results of a friend search in a list. At start, and on each search click, it opens
 * FriendsSearch_Base; a pool thread then waits for that activity to become the global alert
 * context and subscribes to its button event. When the first button is pressed, the typed name
 * goes to the web service in an asynchronous call while a spinner is shown. The returned table
 * then replaces the list's data view and adapter on the UI thread. Finish removes the button
 * handlers.
 */
using System;
using System.Linq;
using System.Data;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Locations;

using EvveNix.wsEvveNix;

namespace EvveNix
{
	[Activity (ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode=SoftInput.AdjustPan, Theme="@style/Theme.NoTitle")]		
	public class FriendList_Base : Activity
	{
		#region NIB Outlets

		private ImageView imageBackground = null;
		private TextView labelTitle = null;
		private Button buttonDone = null;
		private ImageButton buttonSearch = null;
		private ListView lvFriendList = null;

		#endregion

		#region Member Variables
		private Adapter_FriendList Adapter;
		private DataView dvFriendList;
		private DataTable dtFriendList;

		//Web service Handle
		private EvveNix.wsEvveNix.EvveNix ws = null;

		#endregion

		#region Public Methods
		public FriendList_Base()
		{
		}

		#endregion

		#region Base Methods
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Globals.AlertWindowContext = this;

			SetContentView(Resource.Layout.FriendList);

			SetupOutlets ();
			SetupTheme ();
			SetupLabels ();
			SetupEvents ();

			// Calling the click handler directly opens the search window as soon as the list
			// screen is created.
			buttonSearch_Click (null, null);
		}
		public override void Finish ()
		{
			base.Finish ();

			// Handlers are detached whenever the activity finishes, whether through the Done
			// button or another call to Finish.
			this.Dispose ();
		}

		public void Dispose()
		{
			RemoveEvents ();
		}
		#endregion

		#region Private Methods
		private void SetupOutlets()
		{
			this.imageBackground = this.FindViewById<ImageView>(Resource.Id.ImageBackground);
			this.labelTitle = this.FindViewById<TextView>(Resource.Id.LabelTitle);

			buttonSearch= FindViewById<ImageButton>(Resource.Id.ButtonSearch);
			buttonDone = FindViewById<Button>(Resource.Id.ButtonDone);
			lvFriendList = FindViewById<ListView>(Resource.Id.FriendListView);


		}

		private void SetupTheme()
		{
			this.imageBackground.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg_ipad.png"), null));

			buttonDone.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" +  (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));
			buttonSearch.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open(Globals.UserData.Theme  + "/button_search" + (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));
		}

		private void SetupLabels()
		{
			//Get the Form Labels.  They are stored in a pipe seperated string sorted by Tag in the Code Field
			DataRow[] drLabels = Globals.dtNIBLabels.Select ("Code='FRIENDLIST'");
			int iTag = 0;

			if (drLabels.Length > 0) {
				foreach (string str in drLabels [0] ["Description"].ToString ().Split ('|')) {
					if (this.labelTitle.Tag != null && Convert.ToInt16 (this.labelTitle.Tag.ToString ()) == iTag) {
						this.labelTitle.Text = str;
					}

					if (buttonDone.Tag != null && Convert.ToInt16 (buttonDone.Tag.ToString ()) == iTag) {
						this.buttonDone.Text = str;
					}
					iTag++;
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

		#endregion

		#region Events
		private void SetupEvents()
		{
			this.buttonDone.Click += new EventHandler(buttonDone_Click);
			this.buttonSearch.Click += new EventHandler(buttonSearch_Click);

		}

		private void RemoveEvents()
		{
			this.buttonDone.Click -= new EventHandler(buttonDone_Click);
			this.buttonSearch.Click -= new EventHandler(buttonSearch_Click);
		}
		#endregion

		void buttonDone_Click (object sender, EventArgs e)
		{
			this.Finish ();
		}

		void buttonSearch_Click (object sender, EventArgs e)
		{
			Globals.AlertWindowContext = this;
			Intent searchWindow = new Intent (this, typeof(FriendsSearch_Base));
			this.StartActivity (searchWindow);

			// A pool thread waits for the search window, so this handler returns and the UI thread
			// can start that activity.
			ThreadPool.QueueUserWorkItem (o => WaitForActivityToLoad ());
		}

		void WaitForActivityToLoad ()
		{
			// This polls twice a second with no time limit; it ends only when the shared context
			// has become a FriendsSearch_Base instance.
			while (Globals.AlertWindowContext.GetType () != typeof(FriendsSearch_Base)) {
				System.Threading.Thread.Sleep (500);
			}

			//Subscribe to the alert button click handler

			FriendsSearch_Base tmp = (FriendsSearch_Base)Globals.AlertWindowContext;

			tmp.ButtonPressed += new FriendsSearch_Base.ButtonPressedEvent (FriendList_Base_ButtonPressed);
		}

		void FriendList_Base_ButtonPressed (object o, FriendsSearch_Base.ButtonPressedEventArgs e)
		{
			//Unsubscribe from the alert button click handler
			FriendsSearch_Base tmp = (FriendsSearch_Base)Globals.AlertWindowContext;
			
			// The handler detaches itself first, so each subscription handles one press; the next
			// search click subscribes again.
			tmp.ButtonPressed -= new FriendsSearch_Base.ButtonPressedEvent (FriendList_Base_ButtonPressed);

			//Check the search and load the list from the ws
			string searchPhrase = "%" + tmp.textUserName.Text + "%";

			//Button Pressed = search
			if (e.ButtonIndex == 0) {

				// The spinner is kept in a shared global so the completion handler can dismiss it.
				Globals.pd = new ProgressDialog (this);
				Globals.pd.SetProgressStyle (ProgressDialogStyle.Spinner);
				Globals.pd.SetTitle (Globals.GEN_LOADING);
				Globals.pd.Show ();

				ws = new EvveNix.wsEvveNix.EvveNix ();

				ws.Url = Globals.wsURL;

				DataSet ds = new DataSet ("EvveNix");

				// The table name carries the web service method name and the user ID joined by a
				// pipe; for example user 42 gives "EvveNix_ListUsers|42".
				DataTable dt = new DataTable ("EvveNix_ListUsers|" + Globals.UserData.UserID);
				// The column defaults fill the single row added below: the UserID column carries
				// the user name, and UserToList carries the pattern, for example "%rex%" for
				// "rex".
				dt.Columns.Add ("UserID").DefaultValue = Globals.UserData.UserName;
				dt.Columns.Add ("UserToList").DefaultValue = searchPhrase;

				dt.Rows.Add (dt.NewRow ());

				ds.Tables.Add (dt);

				// The completion handler is attached before the call starts, so a fast reply is
				// not missed.
				ws.GetUserListCompleted += new GetUserListCompletedEventHandler (Handle_GetUserListCompleted);

				ws.GetUserListAsync (ds);
			}
		}

		void Handle_GetUserListCompleted (object sender, EvveNix.wsEvveNix.GetUserListCompletedEventArgs e)
		{
			ws.GetUserListCompleted -= new EvveNix.wsEvveNix.GetUserListCompletedEventHandler(Handle_GetUserListCompleted);

			// The reply can arrive off the UI thread, so the dialog and list are only touched
			// inside RunOnUiThread.
			this.RunOnUiThread (delegate {
				if (Globals.pd != null) {
					Globals.pd.Dismiss ();
					Globals.pd.Dispose ();
					Globals.pd = null;
				}

				ws.GetUserListCompleted -= new EvveNix.wsEvveNix.GetUserListCompletedEventHandler(Handle_GetUserListCompleted);
				ws.Dispose ();
				ws = null;

				// A failed call, a null result, or a DataSet named "error", leaves the previous list
				// showing.
				if (e.Error == null && e.Result != null && e.Result.DataSetName != "error") {
					// The first result table needs the UserName, TrexCount, FriendStatus and
					// FriendType columns that the adapter and the sort read.
					this.dtFriendList = e.Result.Tables[0];
					this.dvFriendList = new DataView(dtFriendList);

					if(Adapter != null)
						Adapter.Dispose();

					Adapter = new Adapter_FriendList (this, this.dvFriendList);
					// The sort is set on the DataView that the adapter shares, so its positions
					// follow FriendType and then UserName.
					Adapter.dataView.Sort = "FriendType, UserName";
					this.lvFriendList.Adapter = Adapter;
				}
			});
		}
	}
}
