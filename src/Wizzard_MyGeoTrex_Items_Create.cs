/*
 * Runs an Android screen for adding an item with short and long descriptions, a hotspot button,
 * and recording, photo and movie buttons. OnCreate inflates the layout, then SetupOutlets,
 * SetupTheme, SetupLabels and SetupEvents run in that order over shared view fields, each later
 * step relying on the views found first. Done and Cancel both close the activity, and Dispose
 * detaches the click handlers.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

using Android.Widget;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;

namespace EvveNix
{
	[Activity (Label = "My Activity")]
	public partial class Wizzard_MyGeoTrex_Items_Create: Activity
	{

        /// <summary>
        /// View fields are filled by SetupOutlets and read by the later setup steps. Each is null
        /// if its id is missing from the layout.
        /// </summary>
        ImageView imageBackground;

        Button buttonCancel;
        Button buttonDone;
        /// <summary>
        /// The media views are typed Button here, so the layout views with these ids must be
        /// Buttons or subclasses for the FindViewById cast to succeed.
        /// </summary>
        Button buttonSelectARecording;
        Button buttonSelectAPhoto;
        Button buttonSelectAMovie;

       

        TextView labelShortDescription;
        TextView labelLongDescription;


        EditText textDescriptionShort;
        EditText textDescriptionLong;
        
        ImageButton buttonSetHotSpot;
        
		public Wizzard_MyGeoTrex_Items_Create():base() {
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            // Makes this activity the context stored in Globals before the views are built.
            Globals.AlertWindowContext = this;

            // The layout must be inflated before SetupOutlets, because FindViewById searches the
            // current content view.
            SetContentView (Resource.Layout.Wizzard_MyGeoTrex_Items_Create);
            
            // Must run before the remaining setup calls, since each of them dereferences the
            // fields assigned here.
            SetupOutlets();

            SetupTheme();

            SetupLabels();

            SetupEvents();



		}

		
		/// <summary>
		/// Detaches the handlers from SetupEvents. New delegate instances still match, because
		/// delegate equality compares target and method.
		/// </summary>
		public void Dispose() {
			RemoveEvents ();
		}
		
		void SetupOutlets() {

            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);


            labelShortDescription = FindViewById<TextView>(Resource.Id.labelShortDescriptionPreview);
            labelLongDescription = FindViewById<TextView>(Resource.Id.labelLongDescriptionPreview);

            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);

            buttonSelectARecording = FindViewById<Button>(Resource.Id.buttonSelectARecording);
            buttonSelectAPhoto = FindViewById<Button>(Resource.Id.buttonSelectAPicture);
            buttonSelectAMovie = FindViewById<Button>(Resource.Id.buttonSelectAMovie);

            buttonDone = FindViewById<Button>(Resource.Id.buttonDone);

            textDescriptionShort = FindViewById<EditText>(Resource.Id.textGeoSpotDescriptionShortPreview);
            textDescriptionLong = FindViewById<EditText>(Resource.Id.textGeoSpotDescriptionLongPreview);

            buttonSetHotSpot = FindViewById<ImageButton>(Resource.Id.buttonSetHotspot);

           
		}
		
		/// <summary>
		/// Builds asset paths as theme + "/menu_bg" or "/button_large" + "_ipad" or "_iphone" +
		/// ".png". For theme Blue on a non-iPad device, that gives Blue/button_large_iphone.png.
		/// Cancel and Done each open the file separately and get their own Drawable.
		/// </summary>
		void SetupTheme() {
             imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));

            buttonCancel.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
            buttonDone.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));

            // Media buttons reuse drawables held in Globals. The hotspot icon path has no device
            // suffix.
            buttonSelectAMovie.SetBackgroundDrawable(Globals.ImageMovie);
            buttonSelectAPhoto.SetBackgroundDrawable(Globals.ImagePicture);
            buttonSelectARecording.SetBackgroundDrawable(Globals.ImageSound);
            buttonSetHotSpot.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/gps.png"), null));

            
        }
		
		/// <summary>
		/// Looks up the label row whose Code is the second dot-separated part of the Java class
		/// name and splits its Description on '|'. Each tagged view gets the piece at the index its
		/// Tag gives: a view tagged 0 with Description Cancel|Done gets Cancel. Only the first
		/// matching row is used, and with no row the captions stay as laid out.
		/// </summary>
		void SetupLabels() {

			// Throws IndexOutOfRangeException if the class name contains no dot.
			DataRow[] drNIB = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split ('.')[1] + "'");
			int index = 0;
			if (drNIB.Length > 0) {
                foreach (string s in drNIB[0]["Description"].ToString().Split('|')) {
                    // Untagged views are skipped. A Tag that is not a whole number in Int16 range
                    // makes Convert.ToInt16 throw.
                    if (buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == index) {
                        buttonCancel.Text = s;
                    }
                    if (buttonDone.Tag != null && Convert.ToInt16(buttonDone.Tag.ToString()) == index) {
                        buttonDone.Text = s;
                    }
                    if (labelLongDescription.Tag != null && Convert.ToInt16(labelLongDescription.Tag.ToString()) == index) {
                        labelLongDescription.Text = s;
                    }
                    if (labelShortDescription.Tag != null && Convert.ToInt16(labelShortDescription.Tag.ToString()) == index) {
                        labelShortDescription.Text = s;
                    }
                    index = index + 1;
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
		
		/// <summary>
		/// RemoveEvents must list the same button and handler pairs to detach everything attached
		/// here.
		/// </summary>
		void SetupEvents() {
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonDone.Click += new EventHandler(buttonDone_Click);
            buttonSelectAMovie.Click += new EventHandler(buttonSelectAMovie_Click);
            buttonSelectAPhoto.Click += new EventHandler(buttonSelectAPhoto_Click);
            buttonSelectARecording.Click += new EventHandler(buttonSelectARecording_Click);
			buttonSetHotSpot.Click += new EventHandler(buttonSetHotSpot_Click);
		}
		
		void RemoveEvents() {

			buttonCancel.Click -= new EventHandler (buttonCancel_Click);
            buttonDone.Click -= new EventHandler(buttonDone_Click);
            buttonSelectAMovie.Click -= new EventHandler(buttonSelectAMovie_Click);
            buttonSelectAPhoto.Click -= new EventHandler(buttonSelectAPhoto_Click);
            buttonSelectARecording.Click -= new EventHandler(buttonSelectARecording_Click);
			buttonSetHotSpot.Click -= new EventHandler(buttonSetHotSpot_Click);
		}
		
		void buttonSetHotSpot_Click (object sender, System.EventArgs e)
		{
		}

        void buttonSelectARecording_Click(object sender, EventArgs e)
        {
        }

        void buttonSelectAPhoto_Click(object sender, EventArgs e)
        {
        }

        void buttonSelectAMovie_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Done and Cancel both only call Finish, closing this activity.
        /// </summary>
        void buttonDone_Click(object sender, EventArgs e)
        {
            Finish();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        
        
	}
}
