/*
 * Builds a list cell for one row. It inflates a layout, looks up an image and five text views, and
 * paints a themed background from the app's assets. No events are attached and no labels are
 * filled, so Dispose has nothing to undo.
 */
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Java.IO;
using Java.Lang;
using Android.Locations;

namespace EvveNix
{
	[Activity (Theme="@style/Theme.NoTitle",  ScreenOrientation=global::Android.Content.PM.ScreenOrientation.Portrait)]
	public class TrexTypesCellView
	{
		//LAYOUT PARAMETERS
		public View view;
		/// <summary>
		/// Row this cell was built for; no code in this class reads it.
		/// </summary>
		public DataRow dr;

		public ImageView imageBackground;
		public ImageView imageIcon;
		public TextView lblDescription;
		
		public TextView lblPeopleOnTrexDesc;
		public TextView lblQty;
		public TextView lblPeopleOnTrexQty;
		public TextView lblSubDescription;

		public TrexTypesCellView (Activity context, DataRow row)
		{
			// Inflated with a null parent, so the caller attaches the view.
			view = context.LayoutInflater.Inflate (Resource.Layout.MGTREXTYPESCELLVIEW, null);
			dr = row;
			SetupOutlets();
			SetupTheme();
			SetupLabels ();
			SetupEvents ();
		}

		public void Dispose()
		{
			RemoveEvents();
		}


		private void SetupOutlets()
		{
			imageBackground = view.FindViewById<ImageView>(Resource.Id.Generic_imageBackground);
			imageIcon = view.FindViewById<ImageView>(Resource.Id.Generic_imageIcon);
			
			
			lblDescription = view.FindViewById<TextView>(Resource.Id.DataEntry_labelRejectReason);
			lblPeopleOnTrexDesc = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_lblUD2Text);
			
			lblQty = view.FindViewById<TextView>(Resource.Id.DataEntry_editTextProTrex);
			lblPeopleOnTrexQty = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_editTextUD2Text);
			lblSubDescription = view.FindViewById<TextView>(Resource.Id.DataEntry_textViewSearchBy);
		}

		/// <summary>
		/// The asset path joins the theme folder and device type, e.g. theme "Blue" on a non-iPad
		/// device gives "Blue/menu_bg_iphone.png"; a missing asset makes Assets.Open throw.
		/// </summary>
		private void SetupTheme()
		{
			//Img Menu Block
			imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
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
		}

		private void RemoveEvents()
		{
		}


	}
}
