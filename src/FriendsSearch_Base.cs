/*
 * Shows a small themed screen where the user types a friend's user name and then confirms or
 * cancels. Subscribers to ButtonPressed get index 0 for Done and 1 for Cancel and can read the
 * public textUserName field. The activity then finishes itself.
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

namespace EvveNix
{
    /// <summary>
    /// AdjustResize lets the soft keyboard shrink the layout instead of covering the name field.
    /// </summary>
    [Activity(WindowSoftInputMode=SoftInput.AdjustResize, Theme = "@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FriendsSearch_Base : Activity
    {
        private Button buttonDone;
        private Button buttonCancel;
        private TextView labelTitle;
        private TextView labelUserName;
        public EditText textUserName;
        private ImageView imageBackground;

        public FriendsSearch_Base()
        {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Registers this activity as Globals.AlertWindowContext as soon as it is created.
            Globals.AlertWindowContext = this;

            SetContentView(Resource.Layout.FriendsSearch);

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
            labelTitle = FindViewById<TextView>(Resource.Id.labelTitle);
            labelUserName = FindViewById<TextView>(Resource.Id.labelUserName);
            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
            buttonDone = FindViewById<Button>(Resource.Id.buttonDone);
            textUserName = FindViewById<EditText>(Resource.Id.textUserName);
        }

        private void SetupTheme()
        {
            // The background and both buttons load images from the theme folder, chosen by device
            // type; for a theme named "Dark" on a non-iPad type a button uses
            // "Dark/button_large_iphone.png".
            imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonDone.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }

        private void SetupLabels()
        {
            // Button captions come from the '|' segments of the FRIENDSEARCH label row, each
            // placed by the index in the button's Tag; the title and user-name labels are not
            // changed here.
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='FRIENDSEARCH'");
            int cnt = 0;

            if (dr.Length != 0)
            {
                foreach (string s in dr[0]["Description"].ToString().Split(new char[] { '|' }))
                {
                    if (buttonCancel.Tag != null && (Convert.ToInt16(buttonCancel.Tag.ToString()) == cnt))  buttonCancel.Text = s;
                    if (buttonDone.Tag != null && (Convert.ToInt16(buttonDone.Tag.ToString()) == cnt))  buttonDone.Text = s;
                    cnt += 1;
                }
            }
        }

        /// <summary>
        /// Raised before Finish, so a subscriber can still read textUserName.
        /// </summary>
        public event ButtonPressedEvent ButtonPressed;

        public delegate void ButtonPressedEvent(object o, ButtonPressedEventArgs e);

        public class ButtonPressedEventArgs : EventArgs
        {
            /// <summary>
            /// 0 for Done, 1 for Cancel.
            /// </summary>
            public readonly int ButtonIndex;
            public ButtonPressedEventArgs(int ButtonIndex)
            {
                this.ButtonIndex = ButtonIndex;
            }
        }

        private void SetupEvents()
        {
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonDone.Click += new EventHandler(buttonDone_Click);
        }

        private void RemoveEvents()
        {
            // Removing new delegate instances works because delegates compare equal when their
            // target and method match.
            buttonCancel.Click -= new EventHandler(buttonCancel_Click);
            buttonDone.Click -= new EventHandler(buttonDone_Click);
        }

        void buttonDone_Click(object sender, EventArgs e)
        {
            if (ButtonPressed != null)
            {
                ButtonPressed(this, new ButtonPressedEventArgs(0));
            }

            this.Finish();
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cleared first, so a subscriber handling Cancel reads an empty name.
            textUserName.Text = string.Empty;

            if (ButtonPressed != null)
            {
                ButtonPressed(this, new ButtonPressedEventArgs(1));
            }

            this.Finish();
        }

    }

}
