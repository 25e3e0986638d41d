/*
 * Shows the nearby items found by the notifier in a translucent, portrait-locked activity.
 * OnCreate turns notifications off, binds Globals.dvTrexNotifier to the list adapter, and starts a
 * timer whose first tick requests thumbnails for up to the first eight rows. When scrolling stops,
 * thumbnails for the visible rows are requested too. All requests go through one web client, and
 * QueuedImages keeps a GUID from being requested twice. The completion handler caches the image
 * bytes in Globals.mediaCacheListings and refreshes the list. Both buttons finish the activity,
 * which turns notifications back on.
 */
using System;
using System.Data;
using System.Json;
using System.Timers;
using System.Collections.Generic;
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
	public class GeoTrexpeditionNotifierView : Activity
	{
		#region Outlets
		
		private ListView        lvTrexNearBy    = null;
		private Adapter_TrexNotifier 	Adapter  = null;
				
		private ImageView   imageBackground		= null;
		
		private Button  	buttonDone 			= null;
		private Button  	buttonIgnore 		= null;
		
		private TextView	labelHeader			= null;
		
		private DataSet  	ds 					= null;
		private DataTable 	dtTmp				= null;

		/// <summary>
		/// Fires once 500 ms after OnCreate, because its handler stops it. The tick runs on a
		/// thread-pool thread, not the UI thread.
		/// </summary>
		private System.Timers.Timer 	        tmrDelay = new System.Timers.Timer(500);

		/// <summary>
		/// Lookup Web Service
		/// </summary>
		private wsEvveNix.EvveNix _MGTws 	= new EvveNix.wsEvveNix.EvveNix();

		/// <summary>
		/// GUIDs with a thumbnail request outstanding. An entry is removed only when a matching
		/// result is stored.
		/// </summary>
		private List<string> QueuedImages = new List<string>();

		#endregion
		
		#region Constructors
		
		public GeoTrexpeditionNotifierView ()
		{
		}
		
		#endregion
		
		#region Helpers
		
		protected override void OnCreate (Bundle bundle)
		{
            // Set first so that GPS updates arriving while this screen is open start no new
            // lookup. Finish sets it back.
            Globals.EnableNotifier = false;

			base.OnCreate (bundle);

			// The notifier's later UI-thread calls and activity starts go through this activity.
			Globals.AlertWindowContext = this;

			this.SetContentView (Resource.Layout.GeoTrexpeditionNotifierView);
			
			SetupOutlets ();
			SetupTheme ();
			SetupLabels ();
			SetupEvents ();

			Adapter = new Adapter_TrexNotifier(this, Globals.dvTrexNotifier);

			Adapter.dataView.Sort = string.Empty;

            lvTrexNearBy.Adapter = Adapter;
            lvTrexNearBy.ScrollStateChanged += new EventHandler<AbsListView.ScrollStateChangedEventArgs>(lvTrexNearBy_ScrollStateChanged);

			tmrDelay.Stop();
			tmrDelay.Elapsed += new ElapsedEventHandler(tmrDelay_Elapsed);
			tmrDelay.Start();
		}

        void lvTrexNearBy_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState == ScrollState.Idle)
            {
                DataRow dr = null;

                // Once scrolling stops, this requests images only for the rows in view, skipping
                // GUIDs already cached.
                for (int i = e.View.FirstVisiblePosition; i <= e.View.LastVisiblePosition; i++)
                {
                    dr = Adapter[i];

                    // Cache keys are GUID|table name|ThumbNail, the same format the completion
                    // handler stores under.
                    if (!Globals.mediaCacheListings.ContainsItem(dr ["GUID"].ToString () + "|" + Globals.dvTrexNotifier.Table.TableName + "|ThumbNail"))
                    {
                        GetThumbNailAsync(dr ["GUID"].ToString ());
                    }
                }
            }
        }

		void tmrDelay_Elapsed (object sender, ElapsedEventArgs e)
		{
			tmrDelay.Stop();

			// At most eight rows, and fewer when the list is shorter.
			for (int d = 0; d < 8; d++)
			{
				if (d >= Globals.dvTrexNotifier.Count)
					break;

				if (!Globals.mediaCacheListings.ContainsItem(Globals.dvTrexNotifier[d].Row ["GUID"].ToString () + "|" + Globals.dvTrexNotifier.Table.TableName + "|ThumbNail"))
				{
                    GetThumbNailAsync(Globals.dvTrexNotifier[d].Row ["GUID"].ToString ());
				}
			}
		}

		public override void Finish ()
		{
            Globals.EnableNotifier = true;
            base.Finish ();
			// Dispose runs after base.Finish and detaches the button and web client handlers.
			Dispose();
		}
		
		#endregion
		
		#region Methods
		
		public void Dispose()
		{
			RemoveEvents ();
		}
		
		private void SetupOutlets()
		{
			this.buttonDone 			= base.FindViewById<Button> (Resource.Id.buttonDone);
			this.buttonIgnore			= base.FindViewById<Button> (Resource.Id.buttonIgnore);
			
			this.labelHeader			= base.FindViewById<TextView> (Resource.Id.labelHeader);
			
			this.imageBackground 		= base.FindViewById<ImageView> (Resource.Id.imageBackground);
			this.lvTrexNearBy 			= base.FindViewById<ListView> (Resource.Id.lvTrexNearBy);
		}
		
		private void SetupTheme()
		{
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));

			buttonDone.SetBackgroundDrawable (	Drawable.CreateFromStream (Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));
			buttonIgnore.SetBackgroundDrawable (Drawable.CreateFromStream (Application.Context.Assets.Open (Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));
		}
				
		private void SetupLabels()
		{
			// Description holds bar-separated texts. A control whose numeric Tag equals n gets
			// part n, counting from 0; for example, Tag 1 takes the second part.
			DataRow[] dr = Globals.dtNIBLabels.Select("Code='GeoTrexpeditionNotifier'");

			int i = 0;

			if (dr.Length != 0)
			{
				string[] sNibTags = dr[0]["Description"].ToString().Split('|');

				foreach (string s in sNibTags)
				{
					if (labelHeader.Tag != null && System.Convert.ToInt16(labelHeader.Tag.ToString()) == i)
						labelHeader.Text = s;

					if (buttonDone.Tag != null && System.Convert.ToInt16(buttonDone.Tag.ToString()) == i)
						buttonDone.Text = s;

					if (buttonIgnore.Tag != null && System.Convert.ToInt16(buttonIgnore.Tag.ToString()) == i)
						buttonIgnore.Text = s;

					i++;
				}
			}
		}

        private void SetupEvents()
        {
			this.buttonDone.Click += new EventHandler (buttonDone_Click);
			this.buttonIgnore.Click += new EventHandler (buttonIgnore_Click);
			_MGTws.EvveNixGetThumbNailsCompleted += new EvveNixGetThumbNailsCompletedEventHandler(Handle_MGTwsEvveNixGetThumbNailsCompleted);
        }
       
		private void RemoveEvents()
		{
			this.buttonDone.Click -= new EventHandler (buttonDone_Click);
			this.buttonIgnore.Click -= new EventHandler (buttonIgnore_Click);
			_MGTws.EvveNixGetThumbNailsCompleted -= new EvveNixGetThumbNailsCompletedEventHandler(Handle_MGTwsEvveNixGetThumbNailsCompleted);
		}

		private void buttonIgnore_Click (object sender, EventArgs e)
		{
			this.RunOnUiThread( () => {
				Finish();
			});
		}
		
		private void buttonDone_Click (object sender, EventArgs e)
		{
			this.RunOnUiThread( () => {
				Finish();
			});
		}
		
		/// <summary>
		/// Gets the thumb nail async.
		/// </summary>
		private void GetThumbNailAsync (string TrexMainGUID)
		{
            // Offline, nothing is requested and the GUID is not queued, so a later scroll can try
            // again.
            if (!Globals.NetworkReachable)
            {
                return;
            }
            else
            {
				// A GUID already waiting for a result is not requested twice.
				if (QueuedImages.Exists(element => element == TrexMainGUID))
					return;

				QueuedImages.Add (TrexMainGUID);

                try
                {
					ds = new DataSet ("EvveNix");
					dtTmp = new DataTable ("EvveNix|" + Globals.UserData.UserID);

					dtTmp.Columns.Add ("TableName", typeof(string)).DefaultValue = "EVVENIX_TREX_MAIN";

					dtTmp.Columns.Add ("GUID", typeof(string)).DefaultValue = TrexMainGUID;

					dtTmp.Rows.Add (dtTmp.NewRow ());

					ds.Tables.Add (dtTmp);

					_MGTws.Url = Globals.wsURL;	

					// The result arrives in Handle_MGTwsEvveNixGetThumbNailsCompleted. The GUID is
					// also passed as the call's user state.
					_MGTws.EvveNixGetThumbNailsAsync (ds, TrexMainGUID);

					ds = null;
					dtTmp = null;

					System.GC.Collect();
                }
                catch (System.Exception ex)
                {
                    Globals.WriteLogFile("Error: TrexItemViewController-->GetThumbNailAsync: " + ex.Message);
                }
            }
		}

		private void Handle_MGTwsEvveNixGetThumbNailsCompleted (object sender, EvveNix.wsEvveNix.EvveNixGetThumbNailsCompletedEventArgs args)
		{
            try
            {
				// A null result or an ERROR table returns here, before the GUID leaves
				// QueuedImages and before the list refresh.
				if (args.Result == null || args.Result.Tables[0].TableName.ToUpper() == "ERROR")
				{
					return;
				}

				DataRow[] drAry = Globals.dvTrexNotifier.Table.Select ("GUID='" + args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "'");

				if (drAry.Length == 0)
				{
					return;
				}
				else
				{
					try
					{
						DataRow dr = drAry [0];

						QueuedImages.Remove (dr ["GUID"].ToString ());

						// The image bytes go into the shared cache under GUID|table
						// name|ThumbNail. The row itself only gets a one-byte marker in its
						// ThumbNail column.
						Globals.mediaCacheListings.AddItem (dr ["GUID"].ToString () + "|" + Globals.dvTrexNotifier.Table.TableName + "|ThumbNail", (byte[])args.Result.Tables [0].Rows [0] ["ThumbNail"]);

						dr ["ThumbNail"] = new byte[]{ 1 };

						drAry = null;
						dr = null;
					}
					catch
					{
					}
				}

				System.GC.Collect();
            }
            catch (System.Exception ex)
            {
                Globals.WriteLogFile("Error: TrexItemViewController-->Handle_MGTwsEvveNixGetThumbNailsCompleted: " + ex.Message + "\n" + ex.StackTrace);
            }

			// Runs after exceptions caught above as well, so the list redraws whenever no early
			// return was taken.
			this.RunOnUiThread( () => {
				Adapter.NotifyDataSetChanged();
			});
		}
		
		#endregion
	}
}
