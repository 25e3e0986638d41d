/*
 * Android activity that shows a map item's details. OnCreate inflates the layout, binds the views
 * to fields, loads theme images from the app assets and then attaches the button click handlers.
 * The close button ends the activity, and Dispose detaches the handlers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;

namespace EvveNix
{
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class GeoTrexItemMapView : Activity
    {
        ImageView imageBackground;
        ImageView imageThumbNail;
        TextView labelLongDescription;
        TextView labelDistance;
        TextView labelShortDescription;

        ImageButton buttonSelect;
        ImageButton buttonClose;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stores this activity in the shared global AlertWindowContext, so any code that reads
            // that global afterwards gets this instance.
            Globals.AlertWindowContext = this;

            // Create your application here
            SetContentView(Resource.Layout.GeoTrexItemMapView);

            // Setup User Interface
            SetupOutlets();
            // Must run after SetupOutlets, because it uses the imageBackground and buttonClose
            // fields, which are null until FindViewById fills them.
            SetupTheme();
            SetupLabels();

            // Wire Up Any events
            SetupEvents();
        }
        /// <summary>
        /// A plain public method, not an override, so it runs only when something calls it; it
        /// undoes SetupEvents.
        /// </summary>
        public void Dispose()
        {
            RemoveEvents();
        }
        private void SetupOutlets()
        {
            imageBackground = FindViewById<ImageView>(Resource.Id.GeoTrexItemMapView_background);
            imageThumbNail = FindViewById<ImageView>(Resource.Id.GeoTrexItemMapView_imagethumbnail);

            labelLongDescription = FindViewById<TextView>(Resource.Id.GeoTrexItemMapView_labellongdescription);
            labelDistance = FindViewById<TextView>(Resource.Id.GeoTrexItemMapView_labeldistance);
            labelShortDescription = FindViewById<TextView>(Resource.Id.GeoTrexItemMapView_labelshortdescription);

            buttonSelect = FindViewById<ImageButton>(Resource.Id.GeoTrexItemMapView_buttonselect);
            buttonClose = FindViewById<ImageButton>(Resource.Id.GeoTrexItemMapView_buttonclose);
        }
        private void SetupTheme()
        {
            // The asset path is built from the theme folder and a device suffix; for example,
            // theme "Blue" on iPad gives "Blue/menu_bg_ipad.png", and any other device type gets
            // "_iphone". Assets.Open throws if that file is missing.
            imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonClose.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/back_button" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }
        private void SetupLabels()
        {
        }
        private bool Save()
        {
            return true;
        }
        private bool Validatecontrol()
        {
            bool isValid = true;

            return isValid;
        }
        private void SetupEvents()
        {
            // Attached once per OnCreate; RemoveEvents removes these same method groups.
            buttonSelect.Click += buttonSelect_Click;
            buttonClose.Click += buttonClose_Click;
        }
        private void RemoveEvents()
        {
            buttonSelect.Click -= buttonSelect_Click;
            buttonClose.Click -= buttonClose_Click;
        }
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closes this activity, so the previous screen on the back stack shows again.
            Finish();
        }
        private void buttonSelect_Click(object sender, EventArgs e)
        {
        }
    }
}
