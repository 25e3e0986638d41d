/*
 * Builds the entry form for a new expedition record. It has description, level and keypad fields,
 * start and end date buttons, publish and category buttons, and media image buttons, all inside a
 * scroll view. OnCreate inflates the layout and binds every view to a field. It then skins the
 * background and four large buttons from theme assets, and three media buttons from drawables held
 * in Globals. Next it fills captions from Globals.dtNIBLabels and attaches ten click handlers.
 * Each later step dereferences fields set by SetupOutlets, so that order must hold. Dispose
 * detaches the same ten handlers through RemoveEvents.
 */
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
	/// <summary>
	/// Registers this class in the generated Android manifest so an intent can launch it. Label
	/// sets the title shown for it.
	/// </summary>
	[Activity (Label = "My Activity")]			
	public class NewGeoTrexpedition : Activity
	{
		#region Variable Declaration

		private ImageView imageBackground;
		private TextView labelHeader;
		private TextView labelStartsDate;
		private TextView labelEndsDate;
		private TextView labelEnterDescription;
		private TextView labelDescriptionLong;
		private TextView labelPublish;
		private TextView labelLevel;
		private TextView labelKeyPadID;
		private TextView labelMapColor;
		private EditText textDescription;
		private EditText textDescriptionLong;
		private EditText textLevel;
		private EditText textKeyPadID;
		private Button buttonNext;
		private Button buttonGeoCrumbs;
		private Button buttonCancel;
		private Button buttonSave;
		/// <summary>
		/// The date controls are typed as Button to match their FindViewById&lt;Button&gt; lookups,
		/// so the layout must declare them as buttons.
		/// </summary>
		private Button textStartsDate;
		private Button textEndsDate;
		private Button btnPublish;
		private Button buttonSelectACategory;
		/// <summary>
		/// ImageButton derives from ImageView, not TextView, so these have no Text and SetupLabels
		/// leaves them out. Four of them get images in SetupTheme instead.
		/// </summary>
		private ImageButton buttonDefaultImage;
		private ImageButton buttonSetGeoHotSpot;
		private ImageButton buttonSound;
		private ImageButton buttonMovie;
		private ImageButton buttonMapColor;
		private ScrollView scrollView;
		

		#endregion

		#region Constructors

		public NewGeoTrexpedition ()
		{
		}

		#endregion

		#region Methods Implemented

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Overwrites the shared Globals slot with this activity, so code that reads
			// AlertWindowContext afterwards gets this form.
			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView (Resource.Layout.NewGeoTrexpedition);
			// SetupOutlets must stay first, because SetupTheme, SetupLabels and SetupEvents all
			// dereference the fields it fills.
			SetupOutlets ();
			SetupTheme ();
			SetupLabels();
			SetupEvents ();
		}
		/// <summary>
		/// Calls RemoveEvents so the ten click handlers stop referencing this activity.
		/// </summary>
		public void Dispose()
		{
			RemoveEvents();
		}

		#endregion


		#region Custom Methods

		private void SetupOutlets()
		{
			// Each lookup searches the hierarchy set by SetContentView. An id absent from this
			// layout yields null, and any later step that uses that field would throw
			// NullReferenceException.
			this.imageBackground = FindViewById<ImageView> (Resource.Id.ImageBackground);
			this.labelHeader = FindViewById<TextView> (Resource.Id.labelHeader);
			this.labelStartsDate = FindViewById<TextView> (Resource.Id.labelStartsDate);
			this.labelEndsDate = FindViewById<TextView> (Resource.Id.labelEndsDate);
			this.labelEnterDescription = FindViewById<TextView> (Resource.Id.labelEnterDescription);
			this.labelDescriptionLong = FindViewById<TextView> (Resource.Id.labelDescriptionLong);
			this.labelPublish = FindViewById<TextView> (Resource.Id.labelPublish);
			this.labelLevel = FindViewById<TextView> (Resource.Id.labelLevel);
			this.labelKeyPadID = FindViewById<TextView> (Resource.Id.labelKeyPadID);
			this.labelMapColor = FindViewById<TextView> (Resource.Id.labelMapColor);
			this.textDescription = FindViewById<EditText> (Resource.Id.textDescription);
			this.textDescriptionLong = FindViewById<EditText> (Resource.Id.textDescriptionLong);
			this.textLevel = FindViewById<EditText> (Resource.Id.textLevel);
			this.textKeyPadID = FindViewById<EditText> (Resource.Id.textKeyPadID);
			this.buttonNext = FindViewById<Button> (Resource.Id.buttonNext);
			this.buttonGeoCrumbs = FindViewById<Button> (Resource.Id.buttonGeoCrumbs);
			this.buttonCancel = FindViewById<Button> (Resource.Id.buttonCancel);
			this.buttonSave = FindViewById<Button> (Resource.Id.buttonSave);
			this.buttonSelectACategory = FindViewById<Button> (Resource.Id.buttonSelectACategory);
			this.btnPublish = FindViewById<Button> (Resource.Id.btnPublish);
			this.textStartsDate = FindViewById<Button> (Resource.Id.textStartsDate);
			this.textEndsDate = FindViewById<Button> (Resource.Id.textEndsDate);
			this.buttonDefaultImage = FindViewById<ImageButton> (Resource.Id.buttonDefaultImage);
			this.buttonSetGeoHotSpot = FindViewById<ImageButton> (Resource.Id.buttonSetGeoHotSpot);
			this.buttonSound = FindViewById<ImageButton> (Resource.Id.buttonSound);
			this.buttonMovie = FindViewById<ImageButton> (Resource.Id.buttonMovie);
			this.buttonMapColor = FindViewById<ImageButton> (Resource.Id.buttonMapColor);
			this.scrollView = FindViewById<ScrollView> (Resource.Id.scrollView);
		}
		private void SetupTheme()
		{
			// The path is the theme folder, plus "/menu_bg", plus "_ipad" or "_iphone", plus
			// ".png". For example, Theme "dark" on a device that is not iPad opens
			// "dark/menu_bg_iphone.png".
			this.imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			// Cancel, GeoCrumbs, Next and Save all use the button_large asset. Each call opens its
			// own stream and builds its own Drawable.
			this.buttonCancel.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonGeoCrumbs.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonNext.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonSave.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			// These three take drawables already held in Globals instead of reading assets, so no
			// device suffix is chosen for them here.
			this.buttonMovie.SetBackgroundDrawable(Globals.ImageMovie);
			this.buttonSound.SetBackgroundDrawable(Globals.ImageSound);
			this.buttonDefaultImage.SetBackgroundDrawable(Globals.ImagePicture);
			// The hotspot image has no device suffix. Theme "dark" opens "dark/gps.png" on every
			// device type.
			this.buttonSetGeoHotSpot.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/gps.png"), null));
		}


		private void SetupLabels()
		{
			DataRow[] niblabel;
			// The filter uses the second dot-separated part of the Java class name. "pkg.Screen"
			// gives Code='Screen' and "a.b.C" gives "b", while a name with no dot throws
			// IndexOutOfRangeException.
			niblabel = Globals.dtNIBLabels.Select ("Code='" + this.Class.Name.Split ('.') [1] + "'");
			int iTag = 0;
			// With no matching row, every label and button keeps its layout text.
			if (niblabel.Length > 0)
			{

				// Only the first matching row is read. Its Description is split on '|', and the
				// pieces are numbered from 0 by iTag.
				foreach (string item in niblabel [0] ["Description"].ToString ().Split ('|')) {

					// A view gets the piece whose number equals its Tag. A view with no Tag is
					// skipped, and a Tag that is not a valid Int16 throws FormatException or
					// OverflowException.
					if (this.labelDescriptionLong.Tag != null && Convert.ToInt16 (this.labelDescriptionLong.Tag.ToString ()) == iTag) {
						this.labelDescriptionLong.Text = item;
					}

					if (this.labelEndsDate.Tag != null && Convert.ToInt16 (this.labelEndsDate.Tag.ToString ()) == iTag) {
						this.labelEndsDate.Text = item;
					}

					if (this.labelEnterDescription.Tag != null && Convert.ToInt16 (this.labelEnterDescription.Tag.ToString ()) == iTag) {
						this.labelEnterDescription.Text = item;
					}

					if (this.labelHeader.Tag != null && Convert.ToInt16 (this.labelHeader.Tag.ToString ()) == iTag) {
						this.labelHeader.Text = item;
					}

					if (this.labelKeyPadID.Tag != null && Convert.ToInt16 (this.labelKeyPadID.Tag.ToString ()) == iTag) {
						this.labelKeyPadID.Text = item;
					}

					if (this.labelLevel.Tag != null && Convert.ToInt16 (this.labelLevel.Tag.ToString ()) == iTag) {
						this.labelLevel.Text = item;
					}

					if (this.labelMapColor.Tag != null && Convert.ToInt16 (this.labelMapColor.Tag.ToString ()) == iTag) {
						this.labelMapColor.Text = item;
					}

					if (this.labelPublish.Tag != null && Convert.ToInt16 (this.labelPublish.Tag.ToString ()) == iTag) {
						this.labelPublish.Text = item;
					}

					if (this.labelStartsDate.Tag != null && Convert.ToInt16 (this.labelStartsDate.Tag.ToString ()) == iTag) {
						this.labelStartsDate.Text = item;
					}

					// The buttons after this point take captions like the labels do, because
					// Button derives from TextView.
					if (this.buttonCancel.Tag != null && Convert.ToInt16 (this.buttonCancel.Tag.ToString ()) == iTag) {
						this.buttonCancel.Text = item;
					}

					if (this.buttonGeoCrumbs.Tag != null && Convert.ToInt16 (this.buttonGeoCrumbs.Tag.ToString ()) == iTag) {
						this.buttonGeoCrumbs.Text = item;
					}

					if (this.buttonNext.Tag != null && Convert.ToInt16 (this.buttonNext.Tag.ToString ()) == iTag) {
						this.buttonNext.Text = item;
					}

					if (this.buttonSave.Tag != null && Convert.ToInt16 (this.buttonSave.Tag.ToString ()) == iTag) {
						this.buttonSave.Text = item;
					}

					if (this.buttonSelectACategory.Tag != null && Convert.ToInt16 (this.buttonSelectACategory.Tag.ToString ()) == iTag) {
						this.buttonSelectACategory.Text = item;
					}

					// Example: with Description "New|Starts|Ends" and labelEndsDate tagged "2",
					// that label shows "Ends". Tags past the last piece leave the layout text in
					// place.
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

		/// <summary>
		/// Ten handlers are attached here, including ones on the image buttons. Each one needs a
		/// matching removal in RemoveEvents.
		/// </summary>
		private void SetupEvents ()
		{
			this.buttonCancel.Click += new EventHandler (buttonCancel_Click);
			this.buttonDefaultImage.Click += new EventHandler (buttonDefaultImage_Click);
			this.buttonGeoCrumbs.Click += new EventHandler (buttonGeoCrumbs_Click);
			this.buttonMapColor.Click += new EventHandler (buttonMapColor_Click);
			this.buttonMovie.Click += new EventHandler (buttonMovie_Click);
			this.buttonNext.Click += new EventHandler (buttonNext_Click);
			this.buttonSave.Click += new EventHandler (buttonSave_Click);
			this.buttonSelectACategory.Click += new EventHandler (buttonSelectACategory_Click);
			this.buttonSetGeoHotSpot.Click += new EventHandler (buttonSetGeoHotSpot_Click);
			this.buttonSound.Click += new EventHandler (buttonSound_Click);
		}

		private void RemoveEvents ()
		{
			// A freshly built delegate still detaches the attached one, because delegates compare
			// equal by target and method. An entry missing here would keep that handler attached
			// after Dispose.
			this.buttonCancel.Click -= new EventHandler (buttonCancel_Click);
			this.buttonDefaultImage.Click -= new EventHandler (buttonDefaultImage_Click);
			this.buttonGeoCrumbs.Click -= new EventHandler (buttonGeoCrumbs_Click);
			this.buttonMapColor.Click -= new EventHandler (buttonMapColor_Click);
			this.buttonMovie.Click -= new EventHandler (buttonMovie_Click);
			this.buttonNext.Click -= new EventHandler (buttonNext_Click);
			this.buttonSave.Click -= new EventHandler (buttonSave_Click);
			this.buttonSelectACategory.Click -= new EventHandler (buttonSelectACategory_Click);
			this.buttonSetGeoHotSpot.Click -= new EventHandler (buttonSetGeoHotSpot_Click);
			this.buttonSound.Click -= new EventHandler (buttonSound_Click);
		}

		#endregion


		#region buttonSound_Click

		/// <summary>
		/// Handles the buttonSound_Click event.
		/// </summary>
		private void buttonSound_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonSetGeoHotSpot_Click

		/// <summary>
		/// Handles the buttonSetGeoHotSpot_Click event.
		/// </summary>
		private void buttonSetGeoHotSpot_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonSelectACategory_Click

		/// <summary>
		/// Handles the buttonSelectACategory_Click event.
		/// </summary>
		private void buttonSelectACategory_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonSave_Click

		/// <summary>
		/// Handles the buttonSave_Click event.
		/// </summary>
		private void buttonSave_Click (object sender, EventArgs e)
		{
			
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
		#region buttonMovie_Click

		/// <summary>
		/// Handles the buttonMovie_Click event.
		/// </summary>
		private void buttonMovie_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonMapColor_Click

		/// <summary>
		/// Handles the buttonMapColor_Click event.
		/// </summary>
		private void buttonMapColor_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonGeoCrumbs_Click

		/// <summary>
		/// Handles the buttonGeoCrumbs_Click event.
		/// </summary>
		private void buttonGeoCrumbs_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonDefaultImage_Click

		/// <summary>
		/// Handles the buttonDefaultImage_Click event.
		/// </summary>
		private void buttonDefaultImage_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonCancel_Click

		/// <summary>
		/// Handles the buttonCancel_Click event.
		/// </summary>
		private void buttonCancel_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
	}
}
