/*
 * Shows one themed screen. OnCreate inflates the layout, binds its three views, and then loads a
 * background image from the app assets. The image is chosen by the user's theme and the device
 * type. Label and event setup have empty bodies, so only the background gets styled.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

namespace EvveNix
{
	[Activity (Label = "My Activity")]			
	public class MyGeoTrexCellView : Activity
	{
		#region Variable Declaration

		private ImageView imageBackground;
		private ImageView iconImage;
		private TextView trexDescription;

		#endregion

		#region Constructors

		public MyGeoTrexCellView ()
		{
		}

		#endregion

		#region Methods Implemented

		/// <summary>
		/// The order matters. SetContentView must run before SetupOutlets, and SetupOutlets must
		/// fill the fields before SetupTheme reads imageBackground.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView (Resource.Layout.MyGeoTrexCellView);
			SetupOutlets ();
			SetupTheme ();
			SetupLabels();
			SetupEvents ();
		}
		public void Dispose()
		{
			RemoveEvents();
		}

		#endregion


		#region Custom Methods

		private void SetupOutlets()
		{
			this.imageBackground = FindViewById<ImageView> (Resource.Id.ImageBackground);
			this.iconImage = FindViewById<ImageView> (Resource.Id.iconImage);
			this.trexDescription = FindViewById<TextView> (Resource.Id.trexDescength);
		}
		private void SetupTheme()
		{
			// Path example: with Theme "dark" on a device that is not iPad, this opens
			// "dark/menu_bg_iphone.png". Assets.Open throws if that asset does not exist.
			this.imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}


		private void SetupLabels()
		{
		}

		private Boolean Save ()
		{
			return true;
		}

		private Boolean Validatecontrol ()
		{
			return true;
		}

		private void SetupEvents ()
		{
		}

		private void RemoveEvents ()
		{
		}

		#endregion
	}
}
