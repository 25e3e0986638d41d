using System;
using System.Data;
using System.Linq;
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
	public class NewGeoTrexItemAdditionalInfo : Activity
	{
		#region Variable Declaration

		private ImageView imageBackground;
		private TextView labelHeader;
		private TextView labelCity;
		private TextView labelState;
		private TextView labelCountry;
		private TextView labelPostalCode;
		private TextView labelCopyright;
		private TextView labelSponsor;
		private TextView labelEmail;
		private TextView labelPhoneNumber;
		private TextView labelWebsite;
		private EditText textCity;
		private EditText textState;
		private EditText textCountry;
		private EditText textPostalCode;
		private EditText textCopyright;
		private EditText textSponsor;
		private EditText textEmail;
		private EditText textPhoneNumber;
		private EditText textWebsite;
		private Button buttonBack;
		private Button buttonNext;

		#endregion

		#region Constructors

		public NewGeoTrexItemAdditionalInfo ()
		{
		}

		#endregion

		#region Methods Implemented

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Records this activity as the current one in the shared Globals slot, replacing the
			// previous screen's entry.
			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView (Resource.Layout.NewGeoTrexItemAdditionalInfo);
			// SetContentView must precede these calls, or every FindViewById in SetupOutlets
			// returns null.
			SetupOutlets ();
			SetupTheme ();
			SetupLabels();
			SetupEvents ();
		}
		/// <summary>
		/// Detaches the Back and Next handlers through RemoveEvents, so these buttons no longer
		/// call into this activity.
		/// </summary>
		public void Dispose()
		{
			RemoveEvents();
		}

		#endregion


		#region Custom Methods

		private void SetupOutlets()
		{
			this.imageBackground = FindViewById<ImageView> (Resource.Id.ImageBackground);
			this.labelHeader = FindViewById<TextView> (Resource.Id.labelHeader);
			this.labelCity = FindViewById<TextView> (Resource.Id.labelCity);
			this.labelState = FindViewById<TextView> (Resource.Id.labelState);
			this.labelCountry = FindViewById<TextView> (Resource.Id.labelCountry);
			this.labelPostalCode = FindViewById<TextView> (Resource.Id.labelPostalCode);
			this.labelCopyright = FindViewById<TextView> (Resource.Id.labelCopyright);
			this.labelSponsor = FindViewById<TextView> (Resource.Id.labelSponsor);
			this.labelEmail = FindViewById<TextView> (Resource.Id.labelEmail);
			this.labelPhoneNumber = FindViewById<TextView> (Resource.Id.labelPhoneNumber);
			this.labelWebsite = FindViewById<TextView> (Resource.Id.labelWebsite);
			this.textCity = FindViewById<EditText> (Resource.Id.textCity);
			this.textState = FindViewById<EditText> (Resource.Id.textState);
			this.textCountry = FindViewById<EditText> (Resource.Id.textCountry);
			this.textPostalCode = FindViewById<EditText> (Resource.Id.textPostalCode);
			this.textCopyright = FindViewById<EditText> (Resource.Id.textCopyright);
			this.textSponsor = FindViewById<EditText> (Resource.Id.textSponsor);
			this.textEmail = FindViewById<EditText> (Resource.Id.textEmail);
			this.textPhoneNumber = FindViewById<EditText> (Resource.Id.textPhoneNumber);
			this.textWebsite = FindViewById<EditText> (Resource.Id.textWebsite);
			this.buttonBack = FindViewById<Button> (Resource.Id.buttonBack);
			this.buttonNext = FindViewById<Button> (Resource.Id.buttonNext);
		}
		private void SetupTheme()
		{
			// Example: with Theme "dark" on an iPad, this opens "dark/menu_bg_ipad.png". A missing
			// asset makes Assets.Open throw.
			this.imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonBack.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonNext.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}


		private void SetupLabels()
		{
			DataRow[] niblabel;
			// The lookup key is the second dot-separated part of the Java class name. For example,
			// "pkg.Screen" gives Code='Screen'. A name with no dot makes the index throw
			// IndexOutOfRangeException.
			niblabel = Globals.dtNIBLabels.Select ("Code='" + this.Class.Name.Split ('.') [1] + "'");
			int iTag = 0;
			// With no matching row, every label and button keeps the text from the layout.
			if (niblabel.Length > 0)
			{

				// Only the first matching row counts. Its Description is split on '|' into
				// captions numbered from 0.
				foreach (string item in niblabel [0] ["Description"].ToString ().Split ('|')) {

					// A view with no Tag is skipped. A Tag that is not a valid Int16 makes
					// Convert.ToInt16 throw FormatException or OverflowException.
					if (this.labelHeader.Tag != null && Convert.ToInt16 (this.labelHeader.Tag.ToString ()) == iTag) {
						this.labelHeader.Text = item;
					}

					if (this.labelCity.Tag != null && Convert.ToInt16 (this.labelCity.Tag.ToString ()) == iTag) {
						this.labelCity.Text = item;
					}

					if (this.labelCopyright.Tag != null && Convert.ToInt16 (this.labelCopyright.Tag.ToString ()) == iTag) {
						this.labelCopyright.Text = item;
					}

					if (this.labelCountry.Tag != null && Convert.ToInt16 (this.labelCountry.Tag.ToString ()) == iTag) {
						this.labelCountry.Text = item;
					}

					if (this.labelEmail.Tag != null && Convert.ToInt16 (this.labelEmail.Tag.ToString ()) == iTag) {
						this.labelEmail.Text = item;
					}

					// labelHeader is tested again here. It gets the same piece as in the first
					// test, so its text ends up the same.
					if (this.labelHeader.Tag != null && Convert.ToInt16 (this.labelHeader.Tag.ToString ()) == iTag) {
						this.labelHeader.Text = item;
					}

					if (this.labelPhoneNumber.Tag != null && Convert.ToInt16 (this.labelPhoneNumber.Tag.ToString ()) == iTag) {
						this.labelPhoneNumber.Text = item;
					}

					if (this.labelPostalCode.Tag != null && Convert.ToInt16 (this.labelPostalCode.Tag.ToString ()) == iTag) {
						this.labelPostalCode.Text = item;
					}

					if (this.labelSponsor.Tag != null && Convert.ToInt16 (this.labelSponsor.Tag.ToString ()) == iTag) {
						this.labelSponsor.Text = item;
					}

					if (this.labelState.Tag != null && Convert.ToInt16 (this.labelState.Tag.ToString ()) == iTag) {
						this.labelState.Text = item;
					}

					if (this.labelWebsite.Tag != null && Convert.ToInt16 (this.labelWebsite.Tag.ToString ()) == iTag) {
						this.labelWebsite.Text = item;
					}

					// Buttons derive from TextView, so they take captions the same way as the
					// labels.
					if (this.buttonBack.Tag != null && Convert.ToInt16 (this.buttonBack.Tag.ToString ()) == iTag) {
						this.buttonBack.Text = item;
					}

					if (this.buttonNext.Tag != null && Convert.ToInt16 (this.buttonNext.Tag.ToString ()) == iTag) {
						this.buttonNext.Text = item;
					}

					// Example: with Description "Details|City|State" and labelState tagged "2",
					// labelState shows "State". Tags beyond the last piece change nothing.
					iTag++;
				}
			}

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
			this.buttonBack.Click += new EventHandler (buttonBack_Click);
			this.buttonNext.Click += new EventHandler (buttonNext_Click);
		}

		private void RemoveEvents ()
		{
			// A newly constructed delegate still removes the attached one, because delegates
			// compare equal by target and method.
			this.buttonBack.Click -= new EventHandler (buttonBack_Click);
			this.buttonNext.Click -= new EventHandler (buttonNext_Click);
		}

		#endregion

		#region buttonNext_Click

		/// <summary>
		/// Handles the buttonNext_Click event.
		/// </summary>
		private void buttonNext_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonBack_Click

		/// <summary>
		/// Handles the buttonBack_Click event.
		/// </summary>
		private void buttonBack_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
	}
}
