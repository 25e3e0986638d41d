/*
 * Shows a read-only detail screen for the current GeoTrexpedition, filling text fields from the
 * first row of the first table in the shared dataset held by Globals. OnCreate loads the layout,
 * binds the views, applies theme images, replaces label captions with text from a shared label
 * table, wires click handlers and then copies each column into its field. The steps run in that
 * order because each one uses fields set by the one before. Tapping the phone number or website
 * hands it to the system dialer or a viewer. The Done button finishes the activity, and Finish
 * then detaches the handlers through Dispose.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Content.PM;
using System;
using Android.Content.Res;
using System.Data;
using System.Diagnostics;
using Android.Graphics.Drawables;

namespace EvveNix
{
	[Activity (Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]			
	public class GeoTrexpeditionAdditionalInfo : Activity
	{
		#region private members
		/// <summary>
		/// Row being shown; every field value and the label lookup key come from it, so it must be
		/// set before SetupLabels runs.
		/// </summary>
		private DataRow drMain;
		
		private ImageView	    imageBackground; 
		private Button 			buttonDone;
		
		//Labels
		private TextView labelHeader;
		private TextView labelCity;
		private TextView textCity;
		private TextView labelState;
		private TextView textState;
		private TextView labelPostal;
		private TextView textPostal;
		private TextView labelCountry;
		private TextView textCountry;
		private TextView labelCopyright;
		private TextView textCopyright;
		private TextView labelSponsor;
		private TextView textSponsor;
		private TextView labelPhoneNumber;
		private TextView textPhoneNumber;
		private TextView labelWebsite;
		private TextView textWebsite;
		private TextView labelUserDef1;
		private TextView textUserDef1;
		private TextView labelUserDef2;
		private TextView textUserDef2;
		private TextView labelUserDef3;
		private TextView textUserDef3;
		private TextView labelUserDef4;
		private TextView textUserDef4;
		private TextView labelUserDef5;
		private TextView textUserDef5;
		private TextView labelUserDef6;
		private TextView textUserDef6;
		private TextView labelUserDef7;
		private TextView textUserDef7;
		private TextView labelUserDef8;
		private TextView textUserDef8;
		#endregion 
		
		public GeoTrexpeditionAdditionalInfo ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Points the shared alert context held by Globals at this activity.
			Globals.AlertWindowContext = this;

			// Throws if the current dataset's first table has no rows, so a GeoTrexpedition must
			// be loaded before this screen opens.
			drMain = Globals.dsCurrentGeoTrexpedition.Tables[0].Rows[0];		
		
			// Create your application here
			SetContentView (Resource.Layout.GeoTrexpeditionAdditionalInfo);
				
			// Views must be bound right after SetContentView, because SetupTheme, SetupLabels and
			// SetupEvents all dereference these fields.
			SetupOutlets ();
			SetupTheme ();
			
			// Underlines the two fields that SetupEvents makes tappable.
			textPhoneNumber.PaintFlags = PaintFlags.UnderlineText;
			textWebsite.PaintFlags = PaintFlags.UnderlineText;

			SetupLabels ();
			SetupEvents ();
			
			// Populate contorls
			textCity.Text = drMain["City"].ToString();
			// A DBNull column converts to an empty string, so a missing value shows as a blank
			// field.
			textCopyright.Text = drMain["CopyrightINfo"].ToString();
			textCountry.Text = drMain["Country"].ToString();
			textPhoneNumber.Text = drMain["PhoneNumber"].ToString();
			textPostal.Text = drMain["PostalCode"].ToString();
			textSponsor.Text = drMain["SponsorName"].ToString();
			textState.Text = drMain["State"].ToString();
			textUserDef1.Text = drMain["UserDef1"].ToString();
			textUserDef2.Text = drMain["UserDef2"].ToString();
			textUserDef3.Text = drMain["UserDef3"].ToString();
			textUserDef4.Text = drMain["UserDef4"].ToString();
			textUserDef5.Text = drMain["UserDef5"].ToString();
			textUserDef6.Text = drMain["UserDef6"].ToString();
			textUserDef7.Text = drMain["UserDef7"].ToString();
			textUserDef8.Text = drMain["UserDef8"].ToString();
			textWebsite.Text = drMain["Website"].ToString();
		}
		
		/// <summary>
		/// Runs Dispose after the base call, so the click handlers are detached whenever the screen
		/// closes through Finish.
		/// </summary>
		public override void Finish ()
		{
			base.Finish ();
			this.Dispose ();
		}
		
		/// <summary>
		/// Hides rather than overrides the base Dispose, so it runs only when called through this
		/// type, as Finish does.
		/// </summary>
		public new void Dispose ()
		{		
			RemoveEvents ();
		}
		
		/// <summary>
		/// Each id must exist in this layout with the matching view type; a missing id leaves its
		/// field null and a later step throws on it.
		/// </summary>
		private void SetupOutlets ()	
		{
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			buttonDone = FindViewById<Button>(Resource.Id.buttonDone);

			labelHeader = FindViewById<TextView>(Resource.Id.labelHeader);
			labelCity = FindViewById<TextView>(Resource.Id.labelCity);
			textCity = FindViewById<TextView>(Resource.Id.textCity);
			labelState = FindViewById<TextView>(Resource.Id.labelState);
			textState = FindViewById<TextView>(Resource.Id.textState);
			labelPostal = FindViewById<TextView>(Resource.Id.labelPostal);
			textPostal = FindViewById<TextView>(Resource.Id.textPostal);
			labelCountry = FindViewById<TextView>(Resource.Id.labelCountry);
			textCountry = FindViewById<TextView>(Resource.Id.textCountry);
			labelCopyright = FindViewById<TextView>(Resource.Id.labelCopyright);
			textCopyright = FindViewById<TextView>(Resource.Id.textCopyright);
			labelSponsor = FindViewById<TextView>(Resource.Id.labelSponsor);
			textSponsor = FindViewById<TextView>(Resource.Id.textSponsor);
			labelPhoneNumber = FindViewById<TextView>(Resource.Id.labelPhoneNumber);
			textPhoneNumber = FindViewById<TextView>(Resource.Id.textPhoneNumber);
			labelWebsite = FindViewById<TextView>(Resource.Id.labelWebsite);
			textWebsite = FindViewById<TextView>(Resource.Id.textWebsite);
			labelUserDef1 = FindViewById<TextView>(Resource.Id.labelUserDef1);
			textUserDef1 = FindViewById<TextView>(Resource.Id.textUserDef1);
			labelUserDef2 = FindViewById<TextView>(Resource.Id.labelUserDef2);
			textUserDef2 = FindViewById<TextView>(Resource.Id.textUserDef2);
			labelUserDef3 = FindViewById<TextView>(Resource.Id.labelUserDef3);
			textUserDef3 = FindViewById<TextView>(Resource.Id.textUserDef3);
			labelUserDef4 = FindViewById<TextView>(Resource.Id.labelUserDef4);
			textUserDef4 = FindViewById<TextView>(Resource.Id.textUserDef4);
			labelUserDef5 = FindViewById<TextView>(Resource.Id.labelUserDef5);
			textUserDef5 = FindViewById<TextView>(Resource.Id.textUserDef5);
			labelUserDef6 = FindViewById<TextView>(Resource.Id.labelUserDef6);
			textUserDef6 = FindViewById<TextView>(Resource.Id.textUserDef6);
			labelUserDef7 = FindViewById<TextView>(Resource.Id.labelUserDef7);
			textUserDef7 = FindViewById<TextView>(Resource.Id.textUserDef7);
			labelUserDef8 = FindViewById<TextView>(Resource.Id.labelUserDef8);
			textUserDef8 = FindViewById<TextView>(Resource.Id.textUserDef8);
		}

		private void SetupTheme ()
		{
			// The asset path is theme folder, image name, device suffix and .png; with theme Blue
			// on a non-iPad device this opens Blue/menu_bg_iphone.png.
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonDone.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}
		
		#region Events
		/// <summary>
		/// Looks up a label row keyed by the second dot-separated part of the Java class name, an
		/// underscore and this row's Code, with quotes doubled for the filter. Its Description is
		/// split on '|', and piece i goes to every control whose Tag parses to i. For example,
		/// Description "Town|Region" with labelCity tagged 0 and labelState tagged 1 sets those two
		/// captions. Untagged controls keep their layout text, and a tag that is not a 16-bit
		/// integer throws.
		/// </summary>
		private void SetupLabels()
		{		
			DataRow[] misDR = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "_" + drMain["Code"].ToString().Replace("'", "''") + "'");
  			int iCountControl = 0;
			// Only the first matching row is used; with no match every caption stays as laid out.
			if (misDR.Length > 0)
				foreach (var item in misDR[0]["Description"].ToString().Split('|'))
				{
					if (labelCity.Tag != null && Convert.ToInt16(labelCity.Tag.ToString()) == iCountControl)
						labelCity.Text = item.ToString();
					if (labelCopyright.Tag != null && Convert.ToInt16( labelCopyright.Tag.ToString()) == iCountControl)
						labelCopyright.Text = item.ToString();
					if (labelCountry.Tag != null && Convert.ToInt16( labelCountry.Tag.ToString()) == iCountControl)
						labelCountry.Text = item.ToString();									
					if (labelHeader.Tag != null && Convert.ToInt16( labelHeader.Tag.ToString()) == iCountControl)
						labelHeader.Text = item.ToString();									
					if (labelPhoneNumber.Tag != null && Convert.ToInt16( labelPhoneNumber.Tag.ToString()) == iCountControl)
						labelPhoneNumber.Text = item.ToString();									
					if (labelPostal.Tag != null && Convert.ToInt16( labelPostal.Tag.ToString()) == iCountControl)
						labelPostal.Text = item.ToString();											
					if (labelSponsor.Tag!= null &&  Convert.ToInt16(labelSponsor.Tag.ToString()) == iCountControl)
						labelSponsor.Text = item.ToString();					
					if (labelState.Tag!= null &&  Convert.ToInt16(labelState.Tag.ToString()) == iCountControl)
						labelState.Text = item.ToString();										
					if (labelUserDef1.Tag != null && Convert.ToInt16(labelUserDef1.Tag.ToString()) == iCountControl)
						labelUserDef1.Text = item.ToString();					
					if (labelUserDef2.Tag != null && Convert.ToInt16(labelUserDef2.Tag.ToString()) == iCountControl)
						labelUserDef2.Text = item.ToString();									
					if (labelUserDef3.Tag != null && Convert.ToInt16(labelUserDef3.Tag.ToString()) == iCountControl)
						labelUserDef3.Text = item.ToString();					
					if (labelUserDef4.Tag != null && Convert.ToInt16(labelUserDef4.Tag.ToString()) == iCountControl)
						labelUserDef4.Text = item.ToString();									
					if (labelUserDef5.Tag != null && Convert.ToInt16(labelUserDef5.Tag.ToString()) == iCountControl)
						labelUserDef5.Text = item.ToString();					
					if (labelUserDef6.Tag != null && Convert.ToInt16(labelUserDef6.Tag.ToString()) == iCountControl)
						labelUserDef6.Text = item.ToString();										
					if (labelUserDef7.Tag != null && Convert.ToInt16(labelUserDef7.Tag.ToString()) == iCountControl)
						labelUserDef7.Text = item.ToString();					
					if (labelUserDef8.Tag != null && Convert.ToInt16(labelUserDef8.Tag.ToString()) == iCountControl)
						labelUserDef8.Text = item.ToString();									
					if (labelWebsite.Tag != null && Convert.ToInt16(labelWebsite.Tag.ToString()) == iCountControl)
						labelWebsite.Text = item.ToString();
					if (buttonDone.Tag != null && Convert.ToInt16(buttonDone.Tag.ToString()) == iCountControl)
						buttonDone.Text = item.ToString();
					
					// Index of the next '|' piece, compared against each control's tag.
					iCountControl = iCountControl + 1;
				}			
		}
		
		private bool Save ()
		{
			return true;
		}
		
		private bool Validatecontrol ()
		{				
			return true;
		}
		
		/// <summary>
		/// Each handler added here has a matching removal in RemoveEvents, which Dispose calls on
		/// Finish.
		/// </summary>
		private void SetupEvents ()
		{				
			buttonDone.Click += new EventHandler (buttonDone_Click);
			
			textWebsite.Click += new EventHandler(textWebsite_Click);
			textPhoneNumber.Click += new EventHandler(textPhoneNumber_Click);
		}

		void textPhoneNumber_Click (object sender, EventArgs e)
		{
			// Builds a tel: URI from the shown text, so 5550100 becomes tel:5550100; ActionCall
			// dials it directly, which Android allows only with the call-phone permission.
			var callUri = Android.Net.Uri.Parse("tel:" + textPhoneNumber.Text);
 			var callIntent = new Intent(Intent.ActionCall, callUri);
     		StartActivity(callIntent);
		}

		void textWebsite_Click (object sender, EventArgs e)
		{
     		// The website text is parsed as it stands, and Android picks an app that views that
     		// URI; starting it throws if no app can.
     		var browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(textWebsite.Text));
     		StartActivity(browserIntent);
		}		
		
		private void RemoveEvents ()
		{
			// A new delegate to the same method on the same instance compares equal, so this
			// removes the one added in SetupEvents.
			buttonDone.Click -= new EventHandler (buttonDone_Click);
			
			textWebsite.Click -= new EventHandler(textWebsite_Click);
			textPhoneNumber.Click -= new EventHandler(textPhoneNumber_Click);
		}			
	
		void buttonDone_Click (object sender, EventArgs e)
		{
			// Goes through the overridden Finish, which also detaches these handlers.
			Finish ();
		}
		#endregion	
	}
}
