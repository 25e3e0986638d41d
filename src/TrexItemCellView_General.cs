/*
 * Builds one list cell for a row of item data. The constructor inflates a layout, looks up its
 * child views and wires five button handlers, which Dispose later detaches. The buttons do five
 * things: open a detail activity or a comments activity for the row, save the row locally, flip
 * the row's IsFavorite flag and refresh the owning adapter, or offer to send a friend request to
 * the row's creator. For the friend request, an alert is shown, and a pool thread polls
 * Globals.ActivityComplete until it is set. That thread then posts a one-row DataSet through the
 * web service while a spinner held in the shared Globals.pd is shown, and the completion handler
 * closes it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Threading;
using EvveNix.wsEvveNix;

namespace EvveNix
{
	public class TrexItemCellView_General
	{
		//LAYOUT PARAMETERS
		public View view;

		/// <summary>
		/// Row shown by this cell; handlers read its GUID and CreatedBy columns and write
		/// IsFavorite in place, so the change lands in the table that holds the row.
		/// </summary>
		public DataRow dr;
		public Activity context;
		/// <summary>
		/// Owning adapter; the favorite handler calls NotifyDataSetChanged on it so the list
		/// redraws after the row changes.
		/// </summary>
		private BaseAdapter adapter;
		
		public ImageView imageBackground;
		public ImageView imageIcon;
		public ImageView imageUnderConstruction;

		public ImageView imageRating1;
		public ImageView imageRating2;
		public ImageView imageRating3;
		public ImageView imageRating4;
		public ImageView imageRating5;
		
		public TextView labelDescriptionShort;
		public TextView labelDistance;
		public TextView labelDescriptionLong;
		public TextView labelCountryStateCity;
		public TextView labelUserName;
		
		public TextView lblUD1Text;
		public TextView lblUD2Text;
		public TextView lblUD3Text;
		public TextView lblUD4Text;
		
		public ImageButton buttonFavorite;
		public ImageButton buttonSave;
		public ImageButton buttonUserComments;
		public ImageButton buttonUserName;
		public ImageButton buttonSelectTrex;
		
		public TrexItemCellView_General (Activity context, DataRow row, BaseAdapter adapter)
		{
			this.adapter = adapter;
			this.context = context;
			// Inflated with a null parent, so the caller decides where the returned view is
			// placed.
			view = context.LayoutInflater.Inflate (Resource.Layout.MGTREXITEMCELLVIEW_GENERAL, null);
			dr = row;
			// SetupOutlets must run before SetupEvents, because the handlers attach to the button
			// fields it fills; FindViewById gives null for an id missing from the layout, and
			// SetupEvents would then throw.
			SetupOutlets();
			SetupTheme();
			SetupLabels ();
			SetupEvents ();
		}

		/// <summary>
		/// Only detaches the click handlers; the view, row and adapter stay referenced.
		/// </summary>
		public void Dispose()
		{
			RemoveEvents();
		}

		private void SetupOutlets()
		{
			imageBackground = view.FindViewById<ImageView>(Resource.Id.Generic_imageBackground);
			imageIcon = view.FindViewById<ImageView>(Resource.Id.Generic_imageIcon);
			imageUnderConstruction = view.FindViewById<ImageView>(Resource.Id.Generic_imageUnderConstruction);
			
			imageRating1 = view.FindViewById<ImageView>(Resource.Id.Generic_imageRating1);
			imageRating2 = view.FindViewById<ImageView>(Resource.Id.Generic_imageRating2);
			imageRating3 = view.FindViewById<ImageView>(Resource.Id.Generic_imageRating3);
			imageRating4 = view.FindViewById<ImageView>(Resource.Id.Generic_imageRating4);
			imageRating5 = view.FindViewById<ImageView>(Resource.Id.Generic_imageRating5);
			
			labelDescriptionShort = view.FindViewById<TextView>(Resource.Id.Generic_labelDescriptionShort);
			labelDistance = view.FindViewById<TextView>(Resource.Id.TrexMap_Footer_labelSelectedTrexDistance);
			labelDescriptionLong = view.FindViewById<TextView>(Resource.Id.Generic_labelDescriptionLong);
			labelCountryStateCity = view.FindViewById<TextView>(Resource.Id.Generic_labelCountryStateCity);
			labelUserName = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_labelUserName);
			
			buttonFavorite = view.FindViewById<ImageButton>(Resource.Id.Generic_buttonFavorite);
			buttonSave = view.FindViewById<ImageButton>(Resource.Id.Generic_buttonSave);
			buttonUserComments = view.FindViewById<ImageButton>(Resource.Id.Generic_buttonUserComments);
			buttonUserName = view.FindViewById<ImageButton>(Resource.Id.Generic_buttonUserName);
			buttonSelectTrex = view.FindViewById<ImageButton>(Resource.Id.Generic_buttonSelecttrex);

			lblUD1Text = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_lblUD1Text);
			lblUD2Text = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_lblUD2Text);
			lblUD3Text = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_lblUD3Text);
			lblUD4Text = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_lblUD4Text);
		}

		private void SetupTheme()
		{

		}

		private void SetupLabels()
		{
			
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
			buttonFavorite.Click += new EventHandler(buttonFavorite_Click);
			buttonSave.Click += new EventHandler(buttonSave_Click);
			buttonUserComments.Click += new EventHandler(buttonUserComments_Click);
	
			buttonUserName.Click += new EventHandler(buttonUserName_Click); 
			buttonSelectTrex.Click += new EventHandler (buttonSelectTrex_Click);
		}

		
		void buttonSelectTrex_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent (context, typeof (GeoTrexpedition));
			// Hands the row on two ways: its GUID as an intent extra and the row itself through
			// Globals.drTemp, which is assigned before StartActivity is called.
			intent.PutExtra ("TrexMainGUID", dr ["GUID"].ToString ());
			// The flag travels as the string "false", not as a bool extra.
			intent.PutExtra ("FromNotifier", "false");
			Globals.drTemp = dr;
			context.StartActivity (intent);
		}
		
		private void RemoveEvents()
		{
			// Removing a freshly built EventHandler works because delegate equality compares
			// target and method, so each line drops the handler SetupEvents added for that method
			// on this instance.
			buttonFavorite.Click -= new EventHandler(buttonFavorite_Click);
			buttonSave.Click -= new EventHandler(buttonSave_Click);
			buttonUserComments.Click -= new EventHandler(buttonUserComments_Click);

			buttonUserName.Click -= new EventHandler(buttonUserName_Click); 
			buttonSelectTrex.Click -= new EventHandler (buttonSelectTrex_Click);
		}

		void buttonUserName_Click (object sender, EventArgs e)
		{
			// Does nothing when the network is unreachable or the user's name is blank after
			// trimming.
			if(Globals.NetworkReachable && Globals.UserData.UserName.Trim() != string.Empty)
			{
				// Takes the first message row for FRIENDREQUESTSUBMIT in the user's language and
				// splits its Description on '|'; index 1 receives the creator's name in place of
				// <FRIENDNAME>. No matching row, or a text with no '|', throws here.
				string[] AlertMessage = Globals.dtMessages.Select("Code='FRIENDREQUESTSUBMIT' and Language='" + Globals.UserData.Language + "'")[0]["Description"].ToString().Split('|');
				AlertMessage[1] = AlertMessage[1].Replace("<FRIENDNAME>", dr["CreatedBy"].ToString());
				Globals.AlertMessage(AlertMessage , string.Empty , true , true);
				// Waiting happens on a pool thread so the UI thread stays free to show and handle
				// the alert.
				ThreadPool.QueueUserWorkItem( 
				                             o => 
				                             { 
					WaitForResponse(); 
				});
			}
		}

		private void WaitForResponse()
		{
			// Polls the shared flag every 500 ms and goes on only once it is true.
			while(!Globals.ActivityComplete)
			{
				Thread.Sleep(500);
			}
			//Submit the Friend Request Update.....
			int State = 0;
			// Maps the pressed alert button to a State: index 0 gives 0, index 1 gives 5, and any
			// other index, e.g. 2, returns without sending anything.
			switch(Globals.MSGButtonResultIndex)
			{
			case 0:  // Send Request
				State = 0;
				break;
			case 1: // To-Do List
				State = 5;
				break;
			default:
				return;
			}

			// Every value in the row comes from column DefaultValues: NewRow fills each column
			// with its default, so the single row carries this user, the creator as friend, State,
			// two timestamps taken now and a fresh GUID.
			DataSet ds = new DataSet("EvveNix");
			DataTable dt = new DataTable("EvveNix_Users_Friends");
			dt.Columns.Add("UserID" , typeof(string)).DefaultValue = Globals.UserData.UserID;
			dt.Columns.Add("FriendUserName" , typeof(string)).DefaultValue = dr["CreatedBy"].ToString(); 
			dt.Columns.Add("Comments" , typeof(string)).DefaultValue = string.Empty; 
			dt.Columns.Add("CreatedBy" , typeof(string)).DefaultValue = Globals.UserData.UserName;
			dt.Columns.Add("CreatedDate" , typeof(DateTime)).DefaultValue = DateTime.Now;
			dt.Columns.Add("ModifiedBy" , typeof(string)).DefaultValue = Globals.UserData.UserName;
			dt.Columns.Add("ModifiedDate" , typeof(DateTime)).DefaultValue = DateTime.Now;
			dt.Columns.Add("Active" , typeof(int)).DefaultValue = 1;
			dt.Columns.Add("State" , typeof(int)).DefaultValue = State;
			dt.Columns.Add("GUID" , typeof(string)).DefaultValue = Guid.NewGuid().ToString();
			dt.Rows.Add(dt.NewRow() );
			// The service call takes the whole DataSet, so the table must be added to it before
			// the call.
			ds.Tables.Add(dt);

			wsEvveNix.EvveNix ws = new wsEvveNix.EvveNix();
			ws.Url = Globals.wsURL;
			try
			{
				// Attached before the async call starts, so the completion event cannot be raised
				// before a handler is there.
				ws.EvveNixUpdateStatsCompleted += new EvveNixUpdateStatsCompletedEventHandler(HandleWsEvveNixUpdateStatsCompleted);
				// The spinner is queued for the UI thread before the async call starts, so the
				// reply's close always comes after it.
				context.RunOnUiThread( () => 
				                      {
					Globals.pd = new ProgressDialog(context);
					Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
					Globals.pd.SetTitle(Globals.GEN_PLEASEWAIT);
					Globals.pd.Show();
				});
				// Returns at once; the catch below logs only exceptions raised while starting the
				// call, not errors carried in the completion args.
				ws.EvveNixUpdateStatsAsync(ds);
			}
			catch (Exception ex)
			{
				Globals.WriteLogFile("Error Saving Rating!: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs when the service call completes, whatever the outcome, and closes and clears the
		/// shared spinner on the UI thread; the null check keeps an already-cleared spinner from
		/// throwing.
		/// </summary>
		private void HandleWsEvveNixUpdateStatsCompleted(object sender, EvveNixUpdateStatsCompletedEventArgs args)
		{
			context.RunOnUiThread( () => 
			{
				if(Globals.pd != null)
				{
					Globals.pd.Hide();
					Globals.pd.Dispose();
					Globals.pd = null;
				}
			});
		}
		
		void buttonUserComments_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent (context , typeof(GeoTrexpeditionUserComments));
			// Only the GUID is passed; the comments activity gets no other row data.
			intent.PutExtra("TrexMainGUID" , dr["GUID"].ToString());
			context.StartActivity(intent);
		}
		
		void buttonSave_Click (object sender, EventArgs e)
		{
			Globals.SaveTrexToLocal(dr);
		}
		
		void buttonFavorite_Click (object sender, EventArgs e)
		{
				// Flips IsFavorite: 0 becomes 1, and any nonzero value, e.g. 2, becomes 0. The
				// value is read through Convert.ToInt16, so a DBNull here throws.
				dr["IsFavorite"] = Convert.ToInt16(dr["IsFavorite"]) == 0 ? 1 : 0;
				if(Convert.ToInt16(dr["IsFavorite"]) == 0)
				{
					// Dim image means not a favorite, the colored image means a favorite.
					buttonFavorite.SetBackgroundDrawable(Globals.ImageFavoritesDim);
				}
				else
				{
					buttonFavorite.SetBackgroundDrawable(Globals.ImageFavoritesColor);
				}
				// Redraws the list so other views of the row show the new flag.
				adapter.NotifyDataSetChanged();
		}
	}
}
