/*
 * Holds the state that every screen shares, as static fields. That state covers user settings, the
 * web service and database handles, the tables and search criteria passed between screens,
 * progress texts, alert results, the latest GPS fix and the theme images. Apart from field
 * initializers and the messages table that AlertMessage may create, the class fills none of these
 * itself. BaseDir, UserData and AlertWindowContext must therefore be assigned before logging,
 * LoadImages or any alert is used. Alerts hand their outcome back through fields rather than a
 * return value. GPS fixes pass through UpdateLocation, which stores them and raises
 * SendUpdateLocation.
 */
using System;
using System.Data;
using System.IO;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Locations;

namespace EvveNix
{
    /// <summary>
    /// The app's shared state: settings, the web service wrapper, the local database, the tables
    /// handed between screens, alert messages, GPS and the theme images. The launcher fills it.
    /// </summary>
    public static class Globals
    {
        #region Types

        public enum DeviceType { iPhone, iPad }
        public enum TrexCategory { Saved, SelectATrex, MyTrex, Settings }
        public enum MessageResult { Yes, No, Cancel, Abort, OK }

        /// <summary>
        /// The names are the message codes in the database, misspellings included.
        /// </summary>
        public enum MessageCode
        {
            GEN_CritialError,
            GEN_DataEnteredInvalid,
            GEN_EmailsDontMatch,
            GEN_LoginFailed,
            GEN_LoginSucceeded,
            GEN_PasswordTooShort,
            GEN_PasswordsDontMatch,
            GEN_RequiredToConntect1stTime,
            GEN_UnableToConnect,
            GEN_UserExists,
            GEN_UsernameTooShort,
            MUSTHAVEACCOUNT,
            TREX_CloseBy
        }

        /// <summary>
        /// Signature of SendUpdateLocation handlers: the sender is whatever passed the fix to
        /// UpdateLocation, such as the launcher's GPS listener.
        /// </summary>
        public delegate void GPSLocationUpdated(object o, Location e);
        /// <summary>
        /// A static event keeps each subscribed handler, and the object behind it, reachable until
        /// the handler is removed, so a screen that subscribes stays referenced until it
        /// unsubscribes.
        /// </summary>
        public static event GPSLocationUpdated SendUpdateLocation;

        #endregion
        #region Settings and core objects

        /// <summary>
        /// Read once, when the class is first used; when the EVVENIX_WSURL environment variable is
        /// unset a fixed local address is used, and changing the variable afterwards has no effect
        /// on this field.
        /// </summary>
        public static string wsURL = Environment.GetEnvironmentVariable("EVVENIX_WSURL") ?? "http://127.0.0.1:8080/Service.asmx";
        public static string BaseDir;
        public static string TmpDir;
        /// <summary>
        /// Stays iPhone until the launcher measures the screen; it picks the "_ipad" or "_iphone"
        /// suffix of theme image names.
        /// </summary>
        public static DeviceType deviceType = DeviceType.iPhone;
        public static System.Drawing.SizeF screenSize;

        public static UserData UserData;
        public static MGTDatabase Database;
        public static MGTGetWebService wsMyGeoTrex;
        public static MGTGetWebService wsEvveNix;
        public static ProgressDialog pd;
        public static Activity AlertWindowContext;
        public static ActionDialog actionDialogGlobal;
        public static MediaCache mediaCacheTrex;
        public static MediaCache mediaCacheListings;
        public static GeoTrexEvents geoTrexEvents;

        /// <summary>
        /// Texts for the shared progress dialog pd; they are plain fields, not constants, so they
        /// can be replaced at run time.
        /// </summary>
        public static string GEN_LOADING = "Loading...";
        public static string GEN_SAVING = "Saving...";
        public static string GEN_PLEASEWAIT = "Please wait...";
        public static string GEN_UPDATING = "Updating...";
        public static string GEN_INITIALIZING = "Initializing...";
        public static string GEN_PREPARING = "Preparing...";
        public static string GEN_SAVETODEVICE = "Saving to device...";
        public static string GEN_SAVETOCLOUD = "Saving to cloud...";

        #endregion
        #region State handed between screens

        /// <summary>
        /// dtNIBLabels holds one row per screen whose Description carries that screen's captions
        /// separated by '|'; dtMessages holds the alert texts that AlertMessage looks up by Code
        /// and Language.
        /// </summary>
        public static DataTable dtNIBLabels, dtMessages;
        public static DataTable dtGeoItemsFeatured, dtGeoItemsSaved, dtGeoItemsCloseBy;
        public static DataView dvGeoItemsFeatured, dvGeoItemsSaved, dvGeoItemsCloseBy;
        public static DataTable dtGeoTrexpeditionsCloseBy, dtGeoTrexpeditionsSaved, dtEvveNix, dtTrexNotifier;
        public static DataView dvGeoTrexpeditionsCloseBy, dvGeoTrexpeditionsSaved, dvGeoTrexpeditionsEvveNix, dvTrexNotifier;
        public static DataSet dsCurrentGeoTrexpedition, dsMyNewGeoTrexpedition;
        public static DataRow drTemp;

        /// <summary>
        /// The search criteria, empty until Search copies its fields into them; empty strings
        /// rather than null so they can go straight into text fields.
        /// </summary>
        public static string ShortDescription = string.Empty;
        public static string City = string.Empty;
        public static string State = string.Empty;
        public static string PostalCode = string.Empty;
        public static string Country = string.Empty;
        public static string CreatedBy = string.Empty;

        public static string token, tokenExpires, verifier;

        /// <summary>
        /// Written on one thread and polled on another, hence volatile: without it a waiting loop
        /// could keep reading a cached false.
        /// </summary>
        public static volatile bool ActivityComplete;
        public static bool NetworkReachable;
        public static bool EnableNotifier;
        public static bool GPSLocationOn;
        /// <summary>
        /// Outcome of the last alert; nothing in this class resets them when a new alert opens, so
        /// they hold the previous answer until AlertWindow writes a new one.
        /// </summary>
        public static MessageResult MSGButtonResult;
        public static int MSGButtonResultIndex;
        /// <summary>
        /// Code of the alert being shown, or null when the alert was given as text.
        /// </summary>
        public static MessageCode? _MSGCode;

        public static Location GPSLocation;
        public static LocationManager GPSManager;

        #endregion
        #region Images

        public static Drawable ImageChecked, ImageUnChecked, ImageRatingFull, ImageRatingHalf, ImageBackgroundGeneralList,
            ImageSound, ImagePicture, ImageMovie, ImageDefaultSmall, ImageFavoritesDim, ImageFavoritesColor, ImageDelete,
            ImageUnderConstruction, ImageSearch, ImageSaveUp, ImageSave, ImageBackButton;

        /// <summary>
        /// Loads the shared images once from the user's theme.
        /// </summary>
        public static void LoadImages()
        {
            // Device suffix; e.g. on an iPad-class screen "list_bg" becomes "list_bg_ipad.png".
            string device = deviceType == DeviceType.iPad ? "_ipad" : "_iphone";

            ImageChecked = ThemeImage("checkbox_checked.png");
            ImageUnChecked = ThemeImage("checkbox_unchecked.png");
            ImageRatingFull = ThemeImage("star_active.png");
            ImageRatingHalf = ThemeImage("star_half.png");
            ImageBackgroundGeneralList = ThemeImage("list_bg" + device + ".png");
            ImageSound = ThemeImage("button_play" + device + ".png");
            ImagePicture = ThemeImage("button_picture" + device + ".png");
            ImageMovie = ThemeImage("button_movie" + device + ".png");
            ImageDefaultSmall = ThemeImage("default_small.png");
            ImageFavoritesDim = ThemeImage("favorites_dim.png");
            ImageFavoritesColor = ThemeImage("favorites_color.png");
            ImageDelete = ThemeImage("button_trash" + device + ".png");
            ImageUnderConstruction = ThemeImage("under_construction.png");
            ImageSearch = ThemeImage("button_search" + device + ".png");
            ImageSaveUp = ThemeImage("button_save_up" + device + ".png");
            ImageSave = ThemeImage("button_save" + device + ".png");
            ImageBackButton = ThemeImage("back_button" + device + ".png");
        }

        private static Drawable ThemeImage(string name)
        {
            // Opens Theme/name from the app's assets and needs UserData set; a missing asset makes
            // Open throw, which LoadImages lets through, so one absent image stops the rest from
            // loading.
            return Drawable.CreateFromStream(Application.Context.Assets.Open(UserData.Theme + "/" + name), null);
        }

        #endregion
        #region Logs and preferences

        /// <summary>
        /// One lock for both log files, so lines written at the same time from the worker and UI
        /// threads do not interleave within a file.
        /// </summary>
        private static readonly object logLock = new object();

        /// <summary>
        /// Appends to BaseDir/errors.txt, which the debug screen shows.
        /// </summary>
        public static void WriteLogFile(string message)
        {
            AppendLog("/errors.txt", message);
        }

        /// <summary>
        /// Appends to BaseDir/Logs.txt, which the debug screen sends by mail.
        /// </summary>
        public static void WriteLog(string message)
        {
            AppendLog("/Logs.txt", message);
        }

        private static void AppendLog(string file, string message)
        {
            try
            {
                lock (logLock)
                {
                    // Each entry is one line: local time as yyyy-MM-dd HH:mm:ss, a space, the
                    // message and "\n". If BaseDir is still null the path becomes "/errors.txt" at
                    // the file system root, the write fails and the catch drops it, as it does
                    // every other failure here.
                    File.AppendAllText(BaseDir + file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + "\n");
                }
            }
            catch (Exception)
            {
            }
        }

        private static ISharedPreferences Preferences
        {
            // Opened anew on each access from the private preference file named "EvveNix".
            get { return Application.Context.GetSharedPreferences("EvveNix", FileCreationMode.Private); }
        }

        /// <summary>
        /// Returns the stored value with the type it was stored with, or null when the key is absent.
        /// </summary>
        public static object GetPreference(string key)
        {
            object value;
            // All gives a map of every key, so the value arrives boxed as the bool, float, int or
            // string it was stored as.
            return Preferences.All.TryGetValue(key, out value) ? value : null;
        }

        public static void SetPreference(object value, string key)
        {
            ISharedPreferencesEditor editor = Preferences.Edit();

            // Only bool, float and int keep their type; any other value, such as a double 2.5, is
            // stored as its ToString text "2.5" and GetPreference returns that string. Null goes
            // through PutString, which on Android removes the key.
            if (value is bool) editor.PutBoolean(key, (bool)value);
            else if (value is float) editor.PutFloat(key, (float)value);
            else if (value is int) editor.PutInt(key, (int)value);
            else editor.PutString(key, value == null ? null : value.ToString());

            // Commit writes synchronously; its success flag is not checked.
            editor.Commit();
        }

        #endregion
        #region Alerts

        public static void AlertMessage(MessageCode code)
        {
            AlertMessage(code, string.Empty, true);
        }

        public static void AlertMessage(MessageCode code, bool Modal)
        {
            AlertMessage(code, string.Empty, Modal);
        }

        /// <summary>
        /// Takes the same path as AlertMessage(code, Modal).
        /// </summary>
        public static void AlertMessageHalf(MessageCode code, bool Modal)
        {
            AlertMessage(code, string.Empty, Modal);
        }

        /// <summary>
        /// Shows the message of the code in the user's language (en-us when it has none), with the
        /// text appended to its body.
        /// </summary>
        public static void AlertMessage(MessageCode code, string text, bool Modal)
        {
            // An empty table lets the lookups below run before any messages are loaded; they then
            // find nothing and the code name is shown.
            if (dtMessages == null)
            {
                dtMessages = new DataTable("Messages");
                dtMessages.Columns.Add("Code");
                dtMessages.Columns.Add("CodeType");
                dtMessages.Columns.Add("Language");
                dtMessages.Columns.Add("Description");
            }

            // The filter is built by concatenation, e.g. "Code='GEN_LoginFailed' and
            // Language='en-us'"; the enum name is the database code.
            DataRow[] rows = dtMessages.Select("Code='" + code + "' and Language='" + UserData.Language + "'");
            // Second try in en-us when the user's language has no row for this code.
            if (rows.Length == 0) rows = dtMessages.Select("Code='" + code + "' and Language='en-us'");

            // Description is split on '|': element 0 is the title, element 1 the body, and the
            // whole array also goes to AlertWindow as its buttons. Without a row, GEN_LoginFailed
            // becomes title "GEN_LoginFailed", an empty body and "OK".
            string[] message = rows.Length > 0 ? rows[0]["Description"].ToString().Split('|') : new string[] { code.ToString(), string.Empty, "OK" };
            // The text goes onto the body after a line break; a Description with no '|' has no
            // body, so the text is dropped.
            if (text != string.Empty && message.Length > 1) message[1] += "\n" + text;

            AlertMessage(message, string.Empty, Modal, true, false);
            // Set after the call because that overload clears _MSGCode first.
            _MSGCode = code;
        }

        public static void AlertMessage(string[] AlertMessage, string Caption, bool Modal, bool FullScreen)
        {
            Globals.AlertMessage(AlertMessage, Caption, Modal, FullScreen, false);
        }

        /// <summary>
        /// Opens AlertWindow over AlertWindowContext. The pressed button comes back through
        /// MSGButtonResult and MSGButtonResultIndex once ActivityComplete is set again. A message
        /// given as text has no code for AlertWindow to read its buttons from.
        /// </summary>
        public static void AlertMessage(string[] AlertMessage, string Caption, bool Modal, bool FullScreen, bool ShowClose)
        {
            // Cleared before the window starts so a waiter cannot see the true left over from the
            // previous screen.
            ActivityComplete = false;
            _MSGCode = null;

            // Captured so that an alert target set by another screen in the meantime does not
            // redirect this one.
            Activity context = AlertWindowContext;
            context.RunOnUiThread(() =>
            {
                Intent intent = new Intent(context, typeof(AlertWindow));
                intent.PutExtra("Title", AlertMessage[0]);
                intent.PutExtra("Body", AlertMessage.Length > 1 ? AlertMessage[1] : string.Empty);
                // The whole array, title and body included.
                intent.PutExtra("Buttons", AlertMessage);
                intent.PutExtra("ShowClose", ShowClose);
                context.StartActivity(intent);
            });
        }

        #endregion
        #region GPS and distances

        /// <summary>
        /// Takes a fix from the device and hands it to every subscriber of SendUpdateLocation.
        /// </summary>
        public static void UpdateLocation(object sender, Location location)
        {
            GPSLocation = location;
            // Any fix counts as GPS on; the launcher's listener turns it off when the provider is
            // disabled.
            GPSLocationOn = true;

            if (SendUpdateLocation != null) SendUpdateLocation(sender, location);
        }

        /// <summary>
        /// Distance from the current fix (or the app's default point without one) to the point,
        /// in km or miles by UserData.Metric.
        /// </summary>
        public static string DisplayDistance(double GeoLat, double GeoLong, bool Abbreviated)
        {
            // Without a fix, a fixed default point stands in for the user's position.
            double lat = GPSLocation != null ? GPSLocation.Latitude : 39.1774826049805;
            double lng = GPSLocation != null ? GPSLocation.Longitude : -94.4880981445313;
            float[] meters = new float[1];
            // DistanceBetween writes the distance in meters into results[0], so the array needs at
            // least one element.
            Location.DistanceBetween(lat, lng, GeoLat, GeoLong, meters);

            // E.g. 2500 m gives "2.50 km" when metric, otherwise 2500 / 1609.344 = 1.553, shown as
            // "1.55 mi".
            return UserData.Metric ? (meters[0] / 1000).ToString("0.00") + " km" : (meters[0] / 1609.344).ToString("0.00") + " mi";
        }

        #endregion
        #region Saving

        /// <summary>
        /// Fetches the whole trex of the listing row from the server and stores it in the local
        /// database.
        /// </summary>
        public static bool SaveTrexToLocal(DataRow TrexMain)
        {
            // Blocks on the network; keyed by the row's GUID column and the user's language.
            DataSet ds = wsMyGeoTrex.GetMyGeoTrexGetTrexComplete(TrexMain["GUID"].ToString(), UserData.Language);

            // A null dataset returns false without touching the database; otherwise the result is
            // what SaveDataSet reports for table MyGeoTrex under the user's name.
            return ds != null && Database.dbMGT.SaveDataSet(ds, "MyGeoTrex", UserData.UserName, true);
        }

        #endregion
    }
}
