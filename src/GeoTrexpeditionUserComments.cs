/*
 * Shows the user comments for one item in a translucent, portrait-locked activity. OnCreate reads
 * the TrexMainGUID extra, opens a progress dialog in Globals.pd if none is showing, and asks the
 * web service for the active user ratings of that GUID. The completion handler binds the returned
 * rows to the list on the UI thread and closes the dialog. Done finishes the activity, which
 * detaches the button and clears the loaded table.
 */
using System;
using System.Data;
using System.Json;
using System.ComponentModel;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Database;

using Java.Lang;
using Java.Lang.Reflect;
using Java.Util;

using EvveNix.wsEvveNix;

namespace EvveNix
{
	[Activity (Theme="@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class GeoTrexpeditionUserComments : Activity
	{
		#region Outlets
		
		private ListView        lvUserComments  = null;
		private Adapter_UserComments 	Adapter 	= null;
				
		private ImageView   imageBackground		= null;
		
		private Button  	buttonDone 			= null;

		private DataView	dvUserComments		= null;
		private DataTable 	dtUserComments		= null;
		private DataSet  	ds 					= null;
		
		#endregion
		
		#region Constructors
		
		public GeoTrexpeditionUserComments ()
		{
		}
		
		#endregion
		
		#region Helpers
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			Globals.AlertWindowContext = this;

			this.SetContentView (Resource.Layout.GeoTrexpeditionUserComments);
			
			SetupOutlets ();
			SetupTheme ();
			SetupLabels ();
			SetupEvents ();

			// A dialog already held in Globals.pd is reused, not replaced. The completion handler
			// hides and releases whichever dialog is there.
			if (Globals.pd == null)
			{
				Globals.pd = new ProgressDialog (this);
				Globals.pd.SetProgressStyle (ProgressDialogStyle.Spinner);
				Globals.pd.SetTitle (Globals.GEN_LOADING);
				Globals.pd.Show ();
			}

			ds = new DataSet ("EvveNix");
			DataTable dt = new DataTable ("UserRatings");

			// Parameters travel as column defaults of one row: the item GUID from the intent
			// extra, and Active = 1.
			dt.Columns.Add ("TrexMainGUID", typeof(string)).DefaultValue = Intent.GetStringExtra ("TrexMainGUID");
			dt.Columns.Add ("Active", typeof(int)).DefaultValue = 1;

			dt.Rows.Add (dt.NewRow ());
			ds.Tables.Add (dt);

			// A local client. Its single completion goes to
			// HandleWsEvveNixGetUserRatingsCompleted.
			wsEvveNix.EvveNix mapForgeWs 	= new EvveNix.wsEvveNix.EvveNix();
			mapForgeWs.Url = Globals.wsURL;	
			mapForgeWs.EvveNixGetUserRatingsCompleted += new EvveNixGetUserRatingsCompletedEventHandler (HandleWsEvveNixGetUserRatingsCompleted);
			mapForgeWs.EvveNixGetUserRatingsAsync (ds);
		}

		private void HandleWsEvveNixGetUserRatingsCompleted (object sender, EvveNixGetUserRatingsCompletedEventArgs args)
		{
			// The result table is copied so this screen owns the rows it later clears and
			// disposes. A failed call leaves the list empty and still hides the dialog.
			dtUserComments = args.Error == null ? args.Result.Tables [0].Copy () : new DataTable ();
			dvUserComments = new DataView (dtUserComments);

			// Binding the adapter and closing the dialog touch views, so both are posted to the UI
			// thread.
			this.RunOnUiThread( () => {
				Adapter = new Adapter_UserComments(this, dvUserComments);
				Adapter.dataView.Sort = string.Empty;

				lvUserComments.Adapter = Adapter;

				if (Globals.pd != null)
				{
					Globals.pd.Hide ();
					Globals.pd.Dispose ();
					Globals.pd = null;
				}
			});
		}

		public override void Finish ()
		{
			base.Finish ();
			Dispose();
		}
		
		#endregion
		
		#region Methods
		
		public void Dispose()
		{
			RemoveEvents ();

			// The view is set only once the service has answered, so finishing earlier skips the
			// clear and dispose.
			if (dvUserComments != null)
			{
				// Clears the rows of the copied table before both objects are disposed.
				dvUserComments.Table.Clear ();

				dvUserComments.Dispose ();
				dtUserComments.Dispose ();
			}
		}
		
		private void SetupOutlets()
		{
			this.imageBackground 		= base.FindViewById<ImageView> (Resource.Id.imageBackground);
			this.buttonDone 			= base.FindViewById<Button> (Resource.Id.buttonDone);

			this.lvUserComments		    = base.FindViewById<ListView> (Resource.Id.lvUserComments);
		}
		
		private void SetupTheme()
		{
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));

			buttonDone.SetBackgroundDrawable (	Drawable.CreateFromStream (Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));
		}
				
		private void SetupLabels()
		{
			// The label code is the part of the Java class name after its first dot, so the name
			// must contain a dot.
			DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split(new char[] { '.' })[1] + "'");

			int i = 0;

			if (dr.Length != 0)
			{
				string[] sNibTags = dr[0]["Description"].ToString().Split('|');

				foreach (string s in sNibTags)
				{
					// The Done button's Tag must hold a number. It selects which bar-separated
					// part becomes the button text.
					if (buttonDone.Tag != null && System.Convert.ToInt16(buttonDone.Tag.ToString()) == i)
						buttonDone.Text = s;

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
			this.buttonDone.Click += new EventHandler (buttonDone_Click);
		}
		
		private void RemoveEvents()
		{
			this.buttonDone.Click -= new EventHandler (buttonDone_Click);
		}
		
		private void buttonDone_Click (object sender, EventArgs e)
		{
			// Finish is overridden to call Dispose after base.Finish.
			this.Finish();
		}
		
		#endregion
	}
}
