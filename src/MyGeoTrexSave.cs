/*
 * Presents a save prompt with a header, a body and four buttons. OnCreate inflates the layout and
 * binds the views to fields. It then skins the background and buttons from theme assets and fills
 * the button captions from the shared Globals.dtNIBLabels table. Last, it attaches the four click
 * handlers. Dispose detaches exactly the handlers that SetupEvents attached, so the two lists must
 * be edited together.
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
	/// The Activity attribute registers this class in the generated Android manifest so it can be
	/// started by an intent. Label sets its title.
	/// </summary>
	[Activity (Label = "My Activity")]			
	public class MyGeoTrexSave : Activity
	{
		#region Variable Declaration

		private ImageView imageBackground;
		private TextView labelHeader;
		private TextView labelBody;
		private Button buttonCancel;
		private Button buttonSaveLocal;
		private Button buttonSaveBoth;
		private Button buttonSaveRemote;

		#endregion

		#region Constructors

		public MyGeoTrexSave ()
		{
		}

		#endregion

		#region Methods Implemented

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Overwrites the shared Globals slot with this activity, so any code that reads
			// AlertWindowContext afterwards gets this screen.
			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView (Resource.Layout.MyGeoTrexSave);
			// SetupTheme, SetupLabels and SetupEvents all dereference fields that SetupOutlets
			// fills, so SetupOutlets must stay first.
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
			this.labelHeader = FindViewById<TextView> (Resource.Id.labelHeader);
			this.labelBody = FindViewById<TextView> (Resource.Id.labelBody);
			this.buttonCancel = FindViewById<Button> (Resource.Id.buttonCancel);
			this.buttonSaveLocal = FindViewById<Button> (Resource.Id.buttonSaveLocal);
			this.buttonSaveBoth = FindViewById<Button> (Resource.Id.buttonSaveBoth);
			this.buttonSaveRemote = FindViewById<Button> (Resource.Id.buttonSaveRemote);
			
		}
		private void SetupTheme()
		{
			// The asset path is the theme folder, plus the name, plus "_ipad" or "_iphone", plus
			// ".png". Each call opens its own asset stream and creates its own Drawable.
			this.imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonCancel.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonSaveLocal.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonSaveBoth.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonSaveRemote.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}


		private void SetupLabels()
		{
			DataRow[] niblabel;
			// The filter takes the second dot-separated part of the Java class name. For
			// "pkg.Screen" it becomes Code='Screen'. For "a.b.C" it picks "b", and a name with no
			// dot throws IndexOutOfRangeException.
			niblabel = Globals.dtNIBLabels.Select ("Code='" + this.Class.Name.Split ('.') [1] + "'");
			int iTag = 0;
			if (niblabel.Length > 0)
			{

				// Only the first matching row is used. Its Description is split on '|', and each
				// piece is numbered from 0.
				foreach (string item in niblabel [0] ["Description"].ToString ().Split ('|')) {

					// A view takes a piece only if its Tag is set and parses as Int16. A
					// non-numeric Tag throws FormatException.
					if (this.buttonCancel.Tag != null && Convert.ToInt16 (this.buttonCancel.Tag.ToString ()) == iTag) {
						this.buttonCancel.Text = item;
					}

					if (this.buttonSaveBoth.Tag != null && Convert.ToInt16 (this.buttonSaveBoth.Tag.ToString ()) == iTag) {
						this.buttonSaveBoth.Text = item;
					}

					if (this.buttonSaveLocal.Tag != null && Convert.ToInt16 (this.buttonSaveLocal.Tag.ToString ()) == iTag) {
						this.buttonSaveLocal.Text = item;
					}

					if (this.buttonSaveRemote.Tag != null && Convert.ToInt16 (this.buttonSaveRemote.Tag.ToString ()) == iTag) {
						this.buttonSaveRemote.Text = item;
					}

					// Example: with Description "Cancel|Local|Both" and buttonSaveBoth tagged "2",
					// that button shows "Both". Tags past the last piece leave the layout's text
					// unchanged.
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
			this.buttonCancel.Click += new EventHandler (buttonCancel_Click);
			this.buttonSaveBoth.Click += new EventHandler (buttonSaveBoth_Click);
			this.buttonSaveLocal.Click += new EventHandler (buttonSaveLocal_Click);
			this.buttonSaveRemote.Click += new EventHandler (buttonSaveRemote_Click);
		}

		private void RemoveEvents ()
		{
			// Removal works even with a new delegate, because delegates compare equal by target
			// and method.
			this.buttonCancel.Click -= new EventHandler (buttonCancel_Click);
			this.buttonSaveBoth.Click -= new EventHandler (buttonSaveBoth_Click);
			this.buttonSaveLocal.Click -= new EventHandler (buttonSaveLocal_Click);
			this.buttonSaveRemote.Click -= new EventHandler (buttonSaveRemote_Click);
		}

		#endregion

		#region buttonSaveRemote_Click

		/// <summary>
		/// Handles the buttonSaveRemote_Click event.
		/// </summary>
		private void buttonSaveRemote_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonSaveLocal_Click

		/// <summary>
		/// Handles the buttonSaveLocal_Click event.
		/// </summary>
		private void buttonSaveLocal_Click (object sender, EventArgs e)
		{
			
		}
		#endregion
		#region buttonSaveBoth_Click

		/// <summary>
		/// Handles the buttonSaveBoth_Click event.
		/// </summary>
		private void buttonSaveBoth_Click (object sender, EventArgs e)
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
