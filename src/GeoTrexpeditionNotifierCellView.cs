/*
 * Builds one list cell for a nearby item: it inflates the cell layout, finds its child views, sets
 * the themed background, and wires two buttons to the DataRow it was given. The select button
 * opens GeoTrexpedition for the row's GUID, marked as coming from the notifier. The comments
 * button opens GeoTrexpeditionUserComments for the same GUID. Dispose detaches both click
 * handlers.
 */
using System;
using System.Data;

using Java.Lang;
using Java.Lang.Reflect;
using Java.IO;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace EvveNix
{
	public class GeoTrexpeditionNotifierCellView
	{
		#region Outlets
		
		public ImageView 	imageBackground;
		public ImageView	imageRating1;
		public ImageView	imageRating2;
		public ImageView	imageRating3;
		public ImageView	imageRating4;
		public ImageView	imageRating5;
		public ImageView    imageIcon;
		public ImageButton  buttonSelectTrex;
		public ImageButton  buttonUserComments;
		public TextView		labelDescriptionShort;
		public TextView 	labelDistance;
		public TextView 	labelCountryStateCity;
		public View			view;
		public DataRow 		dr;
		
		public Activity context;

		#endregion
		
		#region Constructors
		
		public GeoTrexpeditionNotifierCellView (Activity context, DataRow row)
		{
			this.context = context;
			
			// Inflated with no parent, so the caller decides where the view is attached.
			view = context.LayoutInflater.Inflate (Resource.Layout.GeoTrexpeditionNotifierCellView, null);
			
			// The row is kept for the click handlers, which read its GUID column.
			this.dr = row;
			
			// Order matters: the outlets must be found before theming and event wiring touch them.
			SetupOutlets ();
			SetupTheme ();
			SetupLabels ();
			SetupEvents ();
		}
		
		#endregion
		
		#region Methods
		
		public void Dispose()
		{
			RemoveEvents ();
		}
		
		private void SetupOutlets ()
		{
			imageBackground 			= view.FindViewById<ImageView> 	(Resource.Id.imageBackground);
			imageRating1				= view.FindViewById<ImageView>	(Resource.Id.imageRating1);
			imageRating2				= view.FindViewById<ImageView>	(Resource.Id.imageRating2);
			imageRating3				= view.FindViewById<ImageView>	(Resource.Id.imageRating3);
			imageRating4				= view.FindViewById<ImageView>	(Resource.Id.imageRating4);
			imageRating5				= view.FindViewById<ImageView>	(Resource.Id.imageRating5);
			imageIcon 					= view.FindViewById<ImageView> 	(Resource.Id.imageIcon);
			labelDescriptionShort 	    = view.FindViewById<TextView>   (Resource.Id.labelDescriptionShort);
			labelDistance        		= view.FindViewById<TextView>   (Resource.Id.labelDistance);
			labelCountryStateCity 		= view.FindViewById<TextView>	(Resource.Id.labelCountryStateCity);
			buttonUserComments  		= view.FindViewById<ImageButton>(Resource.Id.buttonUserComments);
			buttonSelectTrex			= view.FindViewById<ImageButton>(Resource.Id.buttonSelectTrex);
		}

		private void SetupTheme()
		{
			// The asset name is the theme folder plus menu_bg and a device suffix. For example,
			// theme X on a non-iPad device opens X/menu_bg_iphone.png.
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open (Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad":"_iphone") + ".png"), null));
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
			buttonUserComments.Click += buttonUserComments_Click;
			buttonSelectTrex.Click += buttonSelectTrex_Click;
		}

		private void buttonSelectTrex_Click (object sender, EventArgs e)
		{
			Intent it = new Intent(context, typeof(GeoTrexpedition));

			it.PutExtra ("TrexMainGUID", dr ["GUID"].ToString ());
			// FromNotifier is passed as the string "true", not as a boolean extra.
			it.PutExtra ("FromNotifier", "true");

		    // Besides the GUID extra, the whole row is handed over through Globals.drTemp.
		    Globals.drTemp = dr;

            context.StartActivity(it);
		}

		private void RemoveEvents()
		{
			// Removes the same method groups added in SetupEvents, so clicks stop reaching this
			// instance.
			this.buttonUserComments.Click -= buttonUserComments_Click;
			this.buttonSelectTrex.Click -= buttonSelectTrex_Click;
		}

		private void buttonUserComments_Click (object sender, EventArgs e)
		{
			Intent it = new Intent(context, typeof(GeoTrexpeditionUserComments));

			it.PutExtra ("TrexMainGUID", dr ["GUID"].ToString ());

			context.StartActivity(it);
		}
	
		#endregion
	}
}
