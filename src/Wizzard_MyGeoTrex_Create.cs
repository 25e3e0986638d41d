/*
 * Runs an Android screen for creating an entry with short and long descriptions, a category
 * button, recording, photo and movie buttons, and a hotspot button. OnCreate inflates the layout,
 * then SetupOutlets, SetupTheme, SetupLabels and SetupEvents run in that order over shared view
 * fields. Each later step relies on the views SetupOutlets found. The caption text comes from a
 * shared label table held in Globals, keyed by this activity's class name. Finished and Cancel
 * both close the activity, and Dispose detaches the click handlers that SetupEvents attached.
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
	public partial class Wizzard_MyGeoTrex_Create: Activity
	{

        /// <summary>
        /// View fields are assigned once by SetupOutlets and then read by SetupTheme, SetupLabels,
        /// SetupEvents and RemoveEvents. Each one is null if its id is absent from the inflated
        /// layout.
        /// </summary>
        ImageView imageBackground;

        Button buttonCancel;
        Button buttonPublish;
        Button buttonSelectAPhoto;
        Button buttonFinished;
        Button buttonAddANewGeoSpot;
   
        TextView labelDescriptionShort;
        TextView labelDescriptionLong;
        TextView labelPublish;
 

        EditText textDescriptionShort;
        EditText textDescriptionLong;
        Button buttonSelectACategory;
        /// <summary>
        /// These three are typed ImageButton here, so the layout views with these ids must be
        /// ImageButtons or subclasses, or the generic FindViewById cast fails.
        /// </summary>
        ImageButton buttonSelectARecording;
        ImageButton buttonSelectAMovie;
        ImageButton buttonSetHotSpot;
        
		public Wizzard_MyGeoTrex_Create():base() {
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            // Makes this activity the context stored in Globals before any view is built.
            Globals.AlertWindowContext = this;

            // The layout must be inflated before SetupOutlets, because FindViewById searches the
            // current content view.
            SetContentView (Resource.Layout.Wizzard_MyGeoTrex_Create);
            
            // Order matters: SetupTheme, SetupLabels and SetupEvents all dereference the fields
            // this call assigns, so running them first would hit null references.
            SetupOutlets();

            SetupTheme();

            SetupLabels();

            SetupEvents();



		}

		
		/// <summary>
		/// Detaches every handler SetupEvents attached. Passing new delegate instances still works,
		/// because delegates compare equal when their target and method match.
		/// </summary>
		public void Dispose() {
			RemoveEvents ();
		}
		
		void SetupOutlets() {

            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);


            labelDescriptionShort = FindViewById<TextView>(Resource.Id.labelGeoSpotDescriptionShortPreview);
            labelDescriptionLong = FindViewById<TextView>(Resource.Id.labelGeoSpotDescriptionLongPreview);
            labelPublish = FindViewById<TextView>(Resource.Id.labelGeoSpotPublish);

            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel); 
            
            buttonPublish = FindViewById<Button>(Resource.Id.buttonPublish);
            buttonSelectAPhoto = FindViewById<Button>(Resource.Id.buttonSelectAPicture);
            buttonFinished = FindViewById<Button>(Resource.Id.buttonPivot_Default_Done);
            buttonAddANewGeoSpot = FindViewById<Button>(Resource.Id.buttonAddANewGeoSpot);


            textDescriptionShort = FindViewById<EditText>(Resource.Id.textGeoSpotDescriptionShortPreview);
            textDescriptionLong = FindViewById<EditText>(Resource.Id.textGeoSpotDescriptionLongPreview);
            buttonSelectACategory = FindViewById<Button>(Resource.Id.buttonSelectAGeoSpotCategory);
            buttonSelectARecording = FindViewById<ImageButton>(Resource.Id.buttonSelectARecording);
            buttonSelectAMovie = FindViewById<ImageButton>(Resource.Id.buttonSelectAMovie);
            
            buttonSetHotSpot = FindViewById<ImageButton>(Resource.Id.buttonSetHotspot);

            
		}
		
		/// <summary>
		/// Loads backgrounds from the app's assets in a folder named after the user's theme,
		/// picking the _ipad or _iphone file by device type. For theme Blue on any non-iPad device,
		/// the background is Blue/menu_bg_iphone.png. Each large button opens the asset again and
		/// gets its own Drawable. Assets.Open throws if a file is missing.
		/// </summary>
		void SetupTheme() {
             imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));

            buttonAddANewGeoSpot.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
            buttonCancel.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
            buttonFinished.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
            buttonPublish.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));
            buttonSelectACategory.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + ((Globals.deviceType == Globals.DeviceType.iPad) ? "_ipad" : "_iphone") + ".png"), null));

            // The three media buttons reuse drawables already held in Globals instead of reading
            // assets. Only the hotspot icon is read here, and its path has no device suffix.
            buttonSelectAMovie.SetBackgroundDrawable(Globals.ImageMovie);
            buttonSelectAPhoto.SetBackgroundDrawable(Globals.ImagePicture);
            buttonSelectARecording.SetBackgroundDrawable(Globals.ImageSound);
            buttonSetHotSpot.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/gps.png"), null));

            
        }
		
		/// <summary>
		/// Sets captions from the first row of Globals.dtNIBLabels whose Code equals the second
		/// dot-separated part of this activity's Java class name. That row's Description is split
		/// on '|', and each view whose Tag parses to a number gets the piece at that zero-based
		/// index. For a Description of Cancel|Done|Publish, a view tagged 1 gets Done.
		/// </summary>
		void SetupLabels() {

			// Index [1] needs at least one dot in the class name, otherwise it throws
			// IndexOutOfRangeException.
			DataRow[] drNIB = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split ('.')[1] + "'");
			int index = 0;
			// With no matching row, every caption keeps the text set in the layout.
			if (drNIB.Length > 0) {
                foreach (string s in drNIB[0]["Description"].ToString().Split('|')) {
                    // Views without a Tag are skipped. A Tag that is not a whole number in Int16
                    // range makes Convert.ToInt16 throw. A Tag past the last piece leaves the text
                    // unchanged.
                    if (buttonAddANewGeoSpot.Tag != null && Convert.ToInt16(buttonAddANewGeoSpot.Tag.ToString()) == index) {
                        buttonAddANewGeoSpot.Text = s;
                    }
                    if (buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == index) {
                        buttonCancel.Text = s;
                    }
                    if (buttonFinished.Tag != null && Convert.ToInt16(buttonFinished.Tag.ToString()) == index) {
                        buttonFinished.Text = s;
                    }
                    if (buttonSelectACategory.Tag != null && Convert.ToInt16(buttonSelectACategory.Tag.ToString()) == index) {
                        buttonSelectACategory.Text = s;
                    }
                    if (labelDescriptionLong.Tag != null && Convert.ToInt16(labelDescriptionLong.Tag.ToString()) == index) {
                        labelDescriptionLong.Text = s;
                    }
                    if (labelDescriptionShort.Tag != null && Convert.ToInt16(labelDescriptionShort.Tag.ToString()) == index) {
                        labelDescriptionShort.Text = s;
                    }
                    if (labelPublish.Tag != null && Convert.ToInt16(labelPublish.Tag.ToString()) == index) {
                        labelPublish.Text = s;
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
		/// Attaches one click handler per button. RemoveEvents must list the same pairs to detach
		/// all of them.
		/// </summary>
		void SetupEvents() {
            buttonAddANewGeoSpot.Click += new EventHandler(buttonAddANewGeoSpot_Click);
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonFinished.Click += new EventHandler(buttonFinished_Click);
            buttonPublish.Click += new EventHandler(buttonPublish_Click);
            buttonSelectACategory.Click += new EventHandler(buttonSelectACategory_Click);
            buttonSelectAMovie.Click += new EventHandler(buttonSelectAMovie_Click);
            buttonSelectAPhoto.Click += new EventHandler(buttonSelectAPhoto_Click);
            buttonSelectARecording.Click += new EventHandler(buttonSelectARecording_Click);
			buttonSetHotSpot.Click += new EventHandler(buttonSetHotSpot_Click);
		}
		
		void RemoveEvents() {

			buttonAddANewGeoSpot.Click -= new EventHandler (buttonAddANewGeoSpot_Click);
            buttonCancel.Click -= new EventHandler(buttonCancel_Click);
            buttonFinished.Click -= new EventHandler(buttonFinished_Click);
            buttonPublish.Click -= new EventHandler(buttonPublish_Click);
            buttonSelectACategory.Click -= new EventHandler(buttonSelectACategory_Click);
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

        void buttonSelectACategory_Click(object sender, EventArgs e)
        {
        }

        void buttonPublish_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Finished and Cancel both just call Finish, closing this activity.
        /// </summary>
        void buttonFinished_Click(object sender, EventArgs e)
        {
            Finish();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        void buttonAddANewGeoSpot_Click(object sender, EventArgs e)
        {
        }

       

       

       
    }
}
