/*
 * Shows a themed pop-up screen whose only action closes it. OnCreate binds the layout's views to
 * fields, loads the theme images, applies localized text from a shared label table and wires the
 * Done button; Dispose unwires it. Every later setup step reads fields filled by SetupOutlets, so
 * that step must run first.
 */
using System;
using System.Data;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Java.IO;
using I = Mono.Data.Sqlite;
using EvveNix.wsMyGeoTrex;


namespace EvveNix
{
	[Activity(Label = "My Activity")]			
	public class GeoTrexpeditionUserDefs : Activity
	{
		#region Controls
		ImageView imageBackground;
		TextView labelUserDef1;
		TextView textUserDef1;
		TextView labelUserDef2;
		TextView textUserDef2;
		TextView labelUserDef3;
		TextView textUserDef3;
		TextView labelUserDef4;
		TextView textUserDef4;
		TextView labelUserDef5;
		TextView textUserDef5;
		TextView labelUserDef6;
		TextView textUserDef6;
		TextView labelUserDef7;
		TextView textUserDef7;
		TextView labelUserDef8;
		TextView textUserDef8;
		Button buttonDone;
		#endregion
		
		#region Life Cycles
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Registers this activity in Globals as the context for alert windows.
			Globals.AlertWindowContext = this;
			// Must precede SetupOutlets, since FindViewById searches the content view set here.
			SetContentView (Resource.Layout.GeoTrexpeditionCampDefs);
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
		#region Setup and Cleanup
		void SetupOutlets()
		{
			imageBackground = FindViewById<ImageView>(Resource.Id.imageViewPopUpDialogBackground);
			buttonDone = FindViewById<Button>(Resource.Id.buttonDone);	
			labelUserDef1 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef1);
			textUserDef1 = FindViewById<TextView>(Resource.Id.textViewUserDef1);
			labelUserDef2 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef2);
			textUserDef2 = FindViewById<TextView>(Resource.Id.textViewUserDef2);
			labelUserDef3 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef3);
			textUserDef3 = FindViewById<TextView>(Resource.Id.textViewUserDef3);
			labelUserDef4 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef4);
			textUserDef4 = FindViewById<TextView>(Resource.Id.textViewUserDef4);
			labelUserDef5 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef5);
			textUserDef5 = FindViewById<TextView>(Resource.Id.textViewUserDef5);
			labelUserDef6 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef6);
			textUserDef6 = FindViewById<TextView>(Resource.Id.textViewUserDef6);
			labelUserDef7 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef7);
			textUserDef7 = FindViewById<TextView>(Resource.Id.textViewUserDef7);
			labelUserDef8 = FindViewById<TextView>(Resource.Id.textViewLabelUserDef8);
			textUserDef8 = FindViewById<TextView>(Resource.Id.textViewUserDef8);
		}
		
		void SetupTheme()
		{
			// The asset path is theme folder, file base name, device suffix and extension; for
			// theme folder T on a non-iPad device this opens T/menu_bg_iphone.png, and the button
			// image below follows the same pattern.
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
			buttonDone.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
		}
		
		void SetupLabels()
		{
			// Looks up the label row whose Code equals the second dot-separated segment of the
			// Java class name, so a name a.B gives code B; a name with no dot has no index 1 and
			// throws.
			DataRow[] drLang = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1].ToString() + "'"); 
			
			int i = 0;
			if(drLang.Length != 0)
			{
				// Description holds pipe-separated texts, and position i goes to a control whose
				// Tag is i: with Description Done|Back and the button's Tag 0, the button reads
				// Done, while a button with no Tag keeps its layout text.
				foreach(string s in drLang[0]["Description"].ToString().Split('|'))
				{
					if(buttonDone.Tag != null && Convert.ToInt16(buttonDone.Tag.ToString()) == i)
					{
						buttonDone.Text = s;
					}
						
					i++;			
				}	
			}
		}
		
		bool Save()
		{
			return true;
		}
		
		bool Validatecontrol()
		{
			return true;
		}
		
		void SetupEvents()
		{
			buttonDone.Click += new EventHandler(buttonDone_Click);
		}
		
		void RemoveEvents()
		{
			// A fresh delegate removes the handler because delegates compare equal when target and
			// method match, so this detaches the one added in SetupEvents.
			buttonDone.Click -= new EventHandler(buttonDone_Click);
		}
		#endregion
		
		#region Event Handlers
		void buttonDone_Click(object sender, EventArgs e)
		{
			Finish();				
		}
		#endregion
	}
}
