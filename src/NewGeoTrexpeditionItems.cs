/*
 * Backs a screen with add, delete and back buttons over a themed background. OnCreate inflates the
 * layout and then runs SetupOutlets, SetupTheme, SetupLabels and SetupEvents in that order,
 * because each later step uses the button fields the first one fills. Dispose detaches the
 * handlers again.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.Locations;
using Android.Runtime;
using Java.IO;

namespace EvveNix
{
	[Activity(Label = "My Activity")]			
	public class NewGeoTrexpeditionItems : Activity
	{
		#region Data

		ImageView imageBackground;
		Button buttonAdd;
		Button buttonDelete;
		Button buttonBack;

		#endregion
		#region Constructors

		public NewGeoTrexpeditionItems()
		{

		}

		#endregion
		#region Life Cycle

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Registers this activity as the global alert context, replacing whichever screen set
			// it before.
			Globals.AlertWindowContext = this; 

			// Create your application here
			SetContentView(Resource.Layout.NewGeoTrexpeditionItems);

			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
		}

		public void Dispose()
		{
			RemoveEvents();
		}

		#endregion
		#region Methods

		void SetupOutlets()
		{
			// Must run after SetContentView; a lookup made before the layout is inflated would
			// leave every field null.
			imageBackground	= FindViewById<ImageView>(Resource.Id.imageBackground);
			buttonAdd		= FindViewById<Button>(Resource.Id.buttonAdd);
			buttonBack		= FindViewById<Button>(Resource.Id.buttonBack);
			buttonDelete	= FindViewById<Button>(Resource.Id.buttonDelete);
		}

		void SetupTheme()
		{
			this.imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));

			this.buttonAdd.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			// The back button uses a drawable shared through Globals. The other two open theme
			// assets with the same device-suffix rule as the background, for example "_ipad" when
			// the device type is iPad.
			this.buttonBack.SetBackgroundDrawable(Globals.ImageBackButton);
			this.buttonDelete.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_trash" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}

		void SetupLabels()
		{
			// The add button gets a fixed "+" caption instead of text from the label table.
			this.buttonAdd.Text = "+";
		}
		
		Boolean Save()
		{
			return true;
		}
		
		Boolean Validatecontrol()
		{
			return true;
		}
		
		void SetupEvents()
		{
			this.buttonAdd.Click += buttonAdd_Click;
			this.buttonBack.Click += buttonBack_Click;
			this.buttonDelete.Click += buttonDelete_Click;
		}
		
		void RemoveEvents()
		{
			// Each -= removes the delegate that SetupEvents added for the same method.
			this.buttonAdd.Click -= buttonAdd_Click;
			this.buttonBack.Click -= buttonBack_Click;
			this.buttonDelete.Click -= buttonDelete_Click;
		}

		#endregion
		#region Events
		
		void buttonDelete_Click(object sender, EventArgs e)
		{
		}
		
		void buttonBack_Click(object sender, EventArgs e)
		{
		}
		
		void buttonAdd_Click(object sender, EventArgs e)
		{
		}

		#endregion
	}
}
