/*
 * Backs a screen with eight caption and text-entry pairs plus back and done buttons. OnCreate
 * inflates the layout and caches every view. It then paints the background and both buttons from
 * theme assets and fills captions from the shared label table, keyed by this activity's class
 * name. SetupEvents and RemoveEvents attach and remove no handlers in this class.
 */
using System;
using System.Data;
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
	public class NewGeoTrexpedition_UserDefs : Activity
	{
		#region Data

		/// <summary>
		/// Filled by SetupOutlets after the layout is inflated; labelHeader and the eight text
		/// fields are looked up but not otherwise touched in this class.
		/// </summary>
		ImageView imageBackground;
		Button buttonDone;
		Button buttonBack;

		TextView labelHeader;
		TextView labelUserDef1;
		TextView labelUserDef2;
		TextView labelUserDef3;
		TextView labelUserDef4;
		TextView labelUserDef5;
		TextView labelUserDef6;
		TextView labelUserDef7;
		TextView labelUserDef8;

		EditText textUserDef1;
		EditText textUserDef2;
		EditText textUserDef3;
		EditText textUserDef4;
		EditText textUserDef5;
		EditText textUserDef6;
		EditText textUserDef7;
		EditText textUserDef8;

		#endregion
		#region Constructors

		public NewGeoTrexpedition_UserDefs()
		{

		}

		#endregion
		#region Life Cycle

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Makes this activity the global alert context until another screen replaces it.
			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView(Resource.Layout.NewGeoTrexpedition_UserDefs);

			// Order matters: the outlet lookup needs the inflated layout, and the theme and label
			// steps read the fields it fills.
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
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			buttonDone		= FindViewById<Button>(Resource.Id.buttonDone);
			buttonBack		= FindViewById<Button>(Resource.Id.buttonBack);

			labelHeader		= FindViewById<TextView>(Resource.Id.labelHeader);
			labelUserDef1	= FindViewById<TextView>(Resource.Id.labelUserDef1);
			labelUserDef2	= FindViewById<TextView>(Resource.Id.labelUserDef2);
			labelUserDef3	= FindViewById<TextView>(Resource.Id.labelUserDef3);
			labelUserDef4	= FindViewById<TextView>(Resource.Id.labelUserDef4);
			labelUserDef5	= FindViewById<TextView>(Resource.Id.labelUserDef5);
			labelUserDef6	= FindViewById<TextView>(Resource.Id.labelUserDef6);
			labelUserDef7	= FindViewById<TextView>(Resource.Id.labelUserDef7);
			labelUserDef8	= FindViewById<TextView>(Resource.Id.labelUserDef8);

			textUserDef1	= FindViewById<EditText>(Resource.Id.textUserDef1);
			textUserDef2	= FindViewById<EditText>(Resource.Id.textUserDef2);
			textUserDef3	= FindViewById<EditText>(Resource.Id.textUserDef3);
			textUserDef4	= FindViewById<EditText>(Resource.Id.textUserDef4);
			textUserDef5	= FindViewById<EditText>(Resource.Id.textUserDef5);
			textUserDef6	= FindViewById<EditText>(Resource.Id.textUserDef6);
			textUserDef7	= FindViewById<EditText>(Resource.Id.textUserDef7);
			textUserDef8	= FindViewById<EditText>(Resource.Id.textUserDef8);
		}

		void SetupTheme()
		{
			// Asset names follow the pattern theme folder, base name, device suffix: a theme
			// folder "Dark" on an iPad gives "Dark/menu_bg_ipad.png". Each call opens a fresh
			// asset stream.
			this.imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));

			this.buttonBack.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonDone.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}
		
		void SetupLabels()
		{
			DataRow[] rows;

			// The Code key is the second dot-separated segment of the Java class name; a name with
			// no dot makes the index throw.
			rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");

			// With no matching row, every caption stays as the layout defined it.
			if (rows.Length != 0)
			{
				Int32 itemCount = 0;
				
				// Pieces of the first row's Description, split on '|', go by position to controls
				// whose Tag parses to that position. With "Back|Done|Name" and labelUserDef1
				// tagged "2", the label reads "Name". A button and a label that share a tag get
				// the same text, and a non-numeric Tag makes Convert.ToInt16 throw.
				foreach (string s in rows[0]["Description"].ToString().Split('|'))
				{
					//buttons
					if ( buttonBack.Tag != null && Convert.ToInt16(buttonBack.Tag.ToString()) == itemCount) buttonBack.Text = s;
					if ( buttonDone.Tag != null && Convert.ToInt16(buttonDone.Tag.ToString()) == itemCount) buttonDone.Text = s;

					//labels
					if ( labelUserDef1.Tag != null && Convert.ToInt16(labelUserDef1.Tag.ToString()) == itemCount) labelUserDef1.Text = s;
					if ( labelUserDef2.Tag != null && Convert.ToInt16(labelUserDef2.Tag.ToString()) == itemCount) labelUserDef2.Text = s;
					if ( labelUserDef3.Tag != null && Convert.ToInt16(labelUserDef3.Tag.ToString()) == itemCount) labelUserDef3.Text = s;
					if ( labelUserDef4.Tag != null && Convert.ToInt16(labelUserDef4.Tag.ToString()) == itemCount) labelUserDef4.Text = s;
					if ( labelUserDef5.Tag != null && Convert.ToInt16(labelUserDef5.Tag.ToString()) == itemCount) labelUserDef5.Text = s;
					if ( labelUserDef6.Tag != null && Convert.ToInt16(labelUserDef6.Tag.ToString()) == itemCount) labelUserDef6.Text = s;
					if ( labelUserDef7.Tag != null && Convert.ToInt16(labelUserDef7.Tag.ToString()) == itemCount) labelUserDef7.Text = s;
					if ( labelUserDef8.Tag != null && Convert.ToInt16(labelUserDef8.Tag.ToString()) == itemCount) labelUserDef8.Text = s;

					// Moves to the next position, so each piece reaches only controls tagged with
					// its own index.
					itemCount ++;
				}
			}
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
		}
		
		void RemoveEvents()
		{
		}
		
		#endregion
	}
}
