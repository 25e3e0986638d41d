/*
 * Shows a themed authorization screen with a description and OK and Cancel buttons. OnCreate sets
 * the alert context, loads theme images and captions, and wires the buttons. Dispose unwires them.
 */
using System;
using System.Data;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using System.Web.Services.Protocols;

namespace EvveNix
{
    [Activity(Theme = "@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class GeoTrexAuthorization : Activity
    {
        private ImageView imageBackground;
        private TextView lblDescription;
        private Button btnOK;
        private Button btnCancel;

        public GeoTrexAuthorization()
        {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Globals.AlertWindowContext = this;

            SetContentView(Resource.Layout.GeoTrexAuthorization);

            SetupOutlets();
            SetupTheme();
            SetupLabels();

            SetupEvents();
        }

        public void Dispose()
        {
            RemoveEvents();
        }

        private void SetupOutlets()
        {
            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
            lblDescription = FindViewById<TextView>(Resource.Id.lblDescription);
            btnOK = FindViewById<Button>(Resource.Id.btnOK);
            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
        }

        private void SetupTheme()
        {
            // Each image path joins the theme folder, a base name and an "_ipad" or "_iphone"
            // suffix picked by device type.
            imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            btnOK.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            btnCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }


        private void SetupLabels()
        {
            // The label code is the second '.'-separated part of the Java class name, and a name
            // with no dot leaves no second part to index. Each button then takes the segment whose
            // position matches its Tag, and lblDescription is not set here.
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
            int cnt = 0;

            if (dr.Length != 0)
            {
                foreach (string s in dr[0]["Description"].ToString().Split(new char[] { '|' }))
                {
                    if (btnCancel.Tag != null && (Convert.ToInt16(btnCancel.Tag.ToString()) == cnt))  btnCancel.Text = s;
                    if (btnOK.Tag != null && (Convert.ToInt16(btnOK.Tag.ToString()) == cnt))  btnOK.Text = s;
                    cnt += 1;
                }
            }
        }

        private bool Save()
        {
            
            return true;
        }

        

        private bool Validatecontrol()
        {
            return true;
        }

        private void SetupEvents()
        {
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnOK.Click += new EventHandler(btnOK_Click);
        }

        

        private void RemoveEvents()
        {
            // Delegate equality on target and method lets these new instances remove the handlers
            // added in SetupEvents.
            btnCancel.Click -= new EventHandler(btnCancel_Click);
            btnOK.Click -= new EventHandler(btnOK_Click);
        }

        void btnOK_Click(object sender, EventArgs e)
        {
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
        }
    }
}
