/*
 * Lets the user edit six search criteria: text fields show the current Globals values, captions
 * come from dtNIBLabels and images from the user's theme. OnCreate first makes this screen the
 * target for alerts, then finds the views. Only after that does it apply theme, captions and click
 * handlers, since those steps use the view fields. Finish is the single exit and unhooks the
 * handlers before closing.
 */
using System;
using System.Data;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace EvveNix
{
    /// <summary>
    /// Search criteria for TrexListings: Search copies the fields into the Globals criteria; both
    /// buttons set Globals.ActivityComplete, which TrexListings waits on before it reloads.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustResize, Theme = "@style/Theme.NoTitle", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Search : Activity
    {
        private ImageView imageBackground;
        private TextView labelHeader;
        private TextView labelShortDescription;
        private TextView labelCity;
        private TextView labelState;
        private TextView labelPostalCode;
        private TextView labelCountry;
        private TextView labelCreatedBy;
        private EditText textShortDescription;
        private EditText textCity;
        private EditText textState;
        private EditText textPostalCode;
        private EditText textCountry;
        private EditText textCreatedBy;
        private Button buttonSearch;
        private Button buttonCancel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Alerts raised while this screen is open appear over it.
            Globals.AlertWindowContext = this;

            SetContentView(Resource.Layout.Search);

            // Must run first: the following setup steps use the fields it fills.
            SetupOutlets();
            SetupTheme();
            SetupLabels();
            SetupEvents();
        }

        private void SetupOutlets()
        {
            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
            labelHeader = FindViewById<TextView>(Resource.Id.lblHeader);
            labelShortDescription = FindViewById<TextView>(Resource.Id.lblShortDescription);
            labelCity = FindViewById<TextView>(Resource.Id.lblCity);
            labelState = FindViewById<TextView>(Resource.Id.lblState);
            labelPostalCode = FindViewById<TextView>(Resource.Id.lblPostalCode);
            labelCountry = FindViewById<TextView>(Resource.Id.lblCountry);
            labelCreatedBy = FindViewById<TextView>(Resource.Id.lblCreatedBy);
            textShortDescription = FindViewById<EditText>(Resource.Id.textDescriptionShort);
            textCity = FindViewById<EditText>(Resource.Id.textCity);
            textState = FindViewById<EditText>(Resource.Id.textState);
            textPostalCode = FindViewById<EditText>(Resource.Id.textPostalCode);
            textCountry = FindViewById<EditText>(Resource.Id.textCountry);
            textCreatedBy = FindViewById<EditText>(Resource.Id.textCreatedBy);
            buttonSearch = FindViewById<Button>(Resource.Id.buttonSearch);
            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);

            // Prefilled so the last search reappears for editing.
            textShortDescription.Text = Globals.ShortDescription;
            textCity.Text = Globals.City;
            textState.Text = Globals.State;
            textPostalCode.Text = Globals.PostalCode;
            textCountry.Text = Globals.Country;
            textCreatedBy.Text = Globals.CreatedBy;
        }

        private void SetupTheme()
        {
            // Loads Theme/menu_bg_iphone.png or its _ipad form; the two buttons below each open
            // their own stream of the same button asset.
            imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonSearch.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }

        /// <summary>
        /// Each view's numeric Tag selects its caption from the '|'-separated Search entry.
        /// </summary>
        private void SetupLabels()
        {
            // The label code is the second '.'-separated part of the Java class name, e.g.
            // "evvenix.Search" gives "Search"; a name with no dot makes [1] throw.
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
            int cnt = 0;

            // With no row, every caption keeps its layout text.
            if (dr.Length != 0)
            {
                foreach (string s in dr[0]["Description"].ToString().Split(new char[] { '|' }))
                {
                    // Buttons are TextViews, so their captions come from the same entry.
                    foreach (TextView view in new TextView[] { labelHeader, labelShortDescription, labelCity, labelState, labelPostalCode, labelCountry, labelCreatedBy, buttonSearch, buttonCancel })
                    {
                        // Tags are parsed as Int16 for each segment, so a non-numeric tag throws.
                        // E.g. Description "Search|Keywords|City" gives "City" to the view tagged
                        // "2", and segments no tag matches are skipped.
                        if (view.Tag != null && (Convert.ToInt16(view.Tag.ToString()) == cnt)) view.Text = s;
                    }
                    cnt += 1;
                }
            }
        }

        private void SetupEvents()
        {
            // Removed again in Finish; -= with a new delegate works because delegates to the same
            // method of the same object compare equal.
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonSearch.Click += new EventHandler(buttonSearch_Click);
        }

        private void RemoveEvents()
        {
            buttonCancel.Click -= new EventHandler(buttonCancel_Click);
            buttonSearch.Click -= new EventHandler(buttonSearch_Click);
        }

        void buttonSearch_Click(object sender, EventArgs e)
        {
            // Only Search copies the fields; Cancel leaves the previous criteria as they were.
            Globals.ShortDescription = textShortDescription.Text;
            Globals.City = textCity.Text;
            Globals.State = textState.Text;
            Globals.PostalCode = textPostalCode.Text;
            Globals.Country = textCountry.Text;
            Globals.CreatedBy = textCreatedBy.Text;

            Finish();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Both buttons end here, so TrexListings' wait ends however the screen is closed.
        /// </summary>
        public override void Finish()
        {
            RemoveEvents();
            base.Finish();
            // Set last, after the criteria are written and the close requested, so the waiting
            // screen does not reload with half-copied criteria.
            Globals.ActivityComplete = true;
        }
    }
}
