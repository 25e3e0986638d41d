/*
 * Starts the app in two phases. On the UI thread, OnCreate sets the data paths, user data, device
 * class and the spinner. It then queues Initialize to the thread pool so the network work does not
 * block the screen. Initialize builds the web service and database and logs in. It then posts the
 * rest (images, media cache, GPS, notifier, next screen) back to the UI thread, where views may be
 * touched.
 */
namespace EvveNix
{
    using System;
    using System.IO;
    using System.Threading;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Locations;
    using Android.OS;

    /// <summary>
    /// The launcher: sets up Globals (settings, web service, local database, login, GPS and the
    /// close-by notifier) off the UI thread, then hands over to MainSubMenu with Globals.pd open.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SecondSplash : Activity
    {
        #region Implementation

        /// <summary>
        /// Static, so a later launch of this activity can remove the listener an earlier one
        /// registered.
        /// </summary>
        private static GPSListener gpsListener;
        private static GeoTrexpeditionNotifier notifier;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Globals.AlertWindowContext = this;

            SetContentView(Resource.Layout.SecondSplash);

            Globals.BaseDir = Application.Context.FilesDir.AbsolutePath;
            Globals.TmpDir = Globals.BaseDir + "/tmp";
            // Creates tmp under the app's files folder; does nothing when it already exists.
            Directory.CreateDirectory(Globals.TmpDir);

            // UserData must exist before MGTDatabase, which reads the language unguarded.
            Globals.UserData = new UserData();
            Globals.EnableNotifier = Globals.UserData.AutoNotify;

            // iPad when the shorter side has at least 1200 pixels: 1080×1920 gives iPhone,
            // 1600×2560 gives iPad.
            Globals.deviceType = Math.Min(Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels) >= 1200 ? Globals.DeviceType.iPad : Globals.DeviceType.iPhone;
            Globals.screenSize = new System.Drawing.SizeF(Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels);

            Globals.pd = new ProgressDialog(this);
            Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
            Globals.pd.SetMessage(Globals.GEN_INITIALIZING);
            // The dialog stays open through the whole start-up and into MainSubMenu.
            Globals.pd.Show();

            ThreadPool.QueueUserWorkItem((o) => Initialize());
        }

        /// <summary>
        /// Runs off the UI thread: the web service probe, the database and the login block on the
        /// network.
        /// </summary>
        private void Initialize()
        {
            Globals.wsMyGeoTrex = new MGTGetWebService();
            // Both names refer to one service object.
            Globals.wsEvveNix = Globals.wsMyGeoTrex;
            Globals.Database = new MGTDatabase(Globals.UserData.UserName);

            // Login is skipped without notice when auto-login is off or the service was not
            // reachable; its result is not checked here.
            if (Globals.UserData.AutoLogin && Globals.NetworkReachable)
                Globals.wsMyGeoTrex.Login(Globals.UserData.UserName, Globals.UserData.Password, GetDeviceID());

            // The rest touches views and starts activities, so it runs on the UI thread.
            RunOnUiThread(() =>
            {
                // Without labels no screen can open; the database has shown why.
                if (Globals.dtNIBLabels == null)
                {
                    // The spinner is closed and the launcher stays on screen with nothing further
                    // started.
                    Globals.pd.Dismiss();
                    Globals.pd = null;
                    return;
                }

                // Needs UserData.Theme, set in OnCreate.
                Globals.LoadImages();
                Globals.mediaCacheListings = new MediaCache(MediaCache.MediaType.Image, 20, true);

                if (Globals.UserData.GPSEnabled)
                    SetupGPS();

                notifier = new GeoTrexpeditionNotifier();
                notifier.CheckForClosest();

                // The spinner carries on with the new text; finishing the splash keeps Back from
                // returning to it.
                Globals.pd.SetMessage(Globals.GEN_LOADING);
                StartActivity(new Intent(this, typeof(MainSubMenu)));
                Finish();
            });
        }

        private void SetupGPS()
        {
            // Stops the previous listener first so fixes are not delivered twice.
            if (gpsListener != null)
                Globals.GPSManager.RemoveUpdates(gpsListener);

            gpsListener = new GPSListener();
            Globals.GPSManager = (LocationManager)GetSystemService(Context.LocationService);
            // Zero minimum time and distance: every fix the GPS provider reports is passed on.
            Globals.GPSManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, gpsListener);
        }

        private string GetDeviceID()
        {
            Android.Telephony.TelephonyManager manager = (Android.Telephony.TelephonyManager)GetSystemService(Android.Content.Context.TelephonyService);
            return manager.DeviceId;
        }

        #endregion
        #region GPS

        /// <summary>
        /// Hands every fix of the device to Globals.UpdateLocation.
        /// </summary>
        private class GPSListener : Java.Lang.Object, ILocationListener
        {
            public void OnLocationChanged(Location location)
            {
                Globals.UpdateLocation(this, location);
            }

            public void OnProviderDisabled(string provider)
            {
                // Only turns GPS off; enabling the provider does not turn it on again, the next
                // fix does through UpdateLocation.
                Globals.GPSLocationOn = false;
            }

            public void OnProviderEnabled(string provider)
            {
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
            }
        }

        #endregion
    }
}
