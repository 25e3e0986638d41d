/*
 * Holds one user's settings in memory and moves them to and from the app's preference store
 * through Globals.GetPreference and Globals.SetPreference. The constructor reads every key. When
 * Language or SaveMediaToLibrary is missing, or when any read throws, it writes a full set of
 * defaults through SetupUserDefaults, which calls Save. Save writes every property except LoggedIn
 * back under a key named after it, and passes AutoNotify on to Globals.EnableNotifier. The hidden
 * Trex type codes live in the store as one '|'-joined string and in memory as an ArrayList.
 * TrexToShow and TrexToShowFilter turn that list into filter text over the code table returned by
 * Globals.Database.
 */
using System;
using System.Data;
using System.Collections;
using Android.App;
using Android.OS;
using Android.Graphics;
using Android.Widget;

namespace EvveNix
{
    public class UserData
    {
        public string DocDirectory = string.Empty;

        /// <summary>
        /// Loads the stored settings into the properties, falling back to defaults if the store is
        /// incomplete or unreadable; LoggedIn is never read from the store.
        /// </summary>
        public UserData()
        {
            LoggedIn = false; //Always needs to be set to false first

            //load user parameters
            try
            {
                // Created before any read so the list is not null even if an exception skips the
                // parsing further down; SetupUserDefaults never assigns it.
                AvailableTrexTypes = new ArrayList();
                Console.WriteLine("Language:" + Globals.GetPreference("Language"));
                // A missing Language or SaveMediaToLibrary key is taken as an empty store;
                // defaults are written and saved first, so the reads below then find every key
                // present.
                if ((Globals.GetPreference("Language") == null) || (Globals.GetPreference("SaveMediaToLibrary") == null))
                    SetupUserDefaults();

                // ToString on a missing key throws NullReferenceException, and each (bool) cast
                // throws on a null or non-bool value; either one sends control to the catch block.
                UserName = Globals.GetPreference("UserName").ToString();
                Password = Globals.GetPreference("Password").ToString();
                ProximityInMeters = (float)Convert.ToDouble(Globals.GetPreference("ProximityInMeters"));
                EnableLocalStorage = (bool)Globals.GetPreference("EnableLocalStorage");
                TwitterUserID = Globals.GetPreference("TwitterUserID").ToString();
                TwitterScreenName = Globals.GetPreference("TwitterScreenName").ToString();
                TwitterTokenSecret = Globals.GetPreference("TwitterTokenSecret").ToString();
                // Only the two token keys and their expiry keys may be absent without failing the
                // load: a missing token becomes an empty string.
                TwitterToken = Globals.GetPreference("TwitterToken") == null ? string.Empty : Globals.GetPreference("TwitterToken").ToString();
                // Convert.ToDateTime parses with the current culture, the same culture Save uses
                // when it writes the value with DateTime.ToString, so the value reads back as
                // written while the device culture stays the same.
                TwitterTokenExpires = Globals.GetPreference("TwitterTokenExpires") == null ? DateTime.Parse("1/1/1900 12:00:00 AM") : Convert.ToDateTime(Globals.GetPreference("TwitterTokenExpires").ToString());
                FacebookUserName = Globals.GetPreference("FacebookUserName").ToString();
                FacebookPassword = Globals.GetPreference("FacebookPassword").ToString();
                FacebookToken = Globals.GetPreference("FacebookToken") == null ? string.Empty : Globals.GetPreference("FacebookToken").ToString();
                FacebookTokenExpires = Globals.GetPreference("FacebookTokenExpires") == null ? DateTime.Parse("1/1/1900 12:00:00 AM") : Convert.ToDateTime(Globals.GetPreference("FacebookTokenExpires").ToString());
                BlogSpotUserName = Globals.GetPreference("BlogSpotUserName").ToString();
                BlogSpotPassword = Globals.GetPreference("BlogSpotPassword").ToString();
                Language = Globals.GetPreference("Language").ToString();
                GPSEnabled = (bool)Globals.GetPreference("GPSEnabled");
                // Turns the stored '|'-joined string back into the list; a stored empty string
                // gives an empty list.
                AvailableTrexTypes = SaveAvailableTrexTypes(Globals.GetPreference("AvailableTrexTypes").ToString());
                Metric = (bool)Globals.GetPreference("Metric");
                UserID = Globals.GetPreference("UserID").ToString();
                EnableTwitter = (bool)Globals.GetPreference("EnableTwitter");
                EnableFacebook = (bool)Globals.GetPreference("EnableFacebook");
                EnableBlogSpot = (bool)Globals.GetPreference("EnableBlogSpot");
                AutoLogin = (bool)Globals.GetPreference("AutoLogin");
                AutoNotify = (bool)Globals.GetPreference("AutoNotify");
                AdvancedMode = (bool)Globals.GetPreference("AdvancedMode");
                IgnoreLanguage = (bool)Globals.GetPreference("IgnoreLanguage");
                RanTutorial = (bool)Globals.GetPreference("RanTutorial");
                Theme = Globals.GetPreference("Theme").ToString();
                CheckNetworkStatus = (bool)Globals.GetPreference("CheckNetworkStatus");
                SaveMediaToLibrary = (bool)Globals.GetPreference("SaveMediaToLibrary");

                // AutoLogin is switched off in memory when no user name is stored or UserID still
                // equals the default from SetupUserDefaults, even though the defaults themselves
                // set AutoLogin to true.
                if ((UserName.Trim() == string.Empty) || (UserID == "00000000-0000-0000-0000-000000000000"))
                    AutoLogin = false;

                Language = (Language == null || Language.Length == 0) ? "en-us" : Language;
            }
            catch (Exception)
            { 
                // A single failed read resets every setting read so far to its default and saves
                // it over the store. AvailableTrexTypes keeps whatever was parsed before the
                // failure, or the empty list, and is saved with the rest.
                SetupUserDefaults();
            }

        }
        #region User info
        /// <summary>
        /// Starts false on every construction and is not written by Save, so it lasts only as long
        /// as this object.
        /// </summary>
        public bool LoggedIn { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Codes listed here are excluded from the Trex type list by the "Code NOT IN" filter that
        /// TrexToShow builds.
        /// </summary>
        public ArrayList AvailableTrexTypes { get; set; }

        public float ProximityInMeters { get; set; }
        public bool EnableLocalStorage { get; set; }
       
        public bool EnableTwitter { get; set; }
        public string TwitterUserID { get; set; }

        public string TwitterTokenSecret { get; set; }
        public string TwitterToken { get; set; }
        public string TwitterScreenName { get; set; }
        public DateTime TwitterTokenExpires { get; set; }

        public bool EnableFacebook { get; set; }
        public string FacebookUserName { get; set; }
        public string FacebookPassword { get; set; }
        public string FacebookToken { get; set; }
        public DateTime FacebookTokenExpires { get; set; }

        public bool EnableBlogSpot { get; set; }
        public string BlogSpotUserName { get; set; }
        public string BlogSpotPassword { get; set; }

        public string Language { get; set; }
        public bool GPSEnabled { get; set; }
        public bool Metric { get; set; }
        public string UserID { get; set; }

        public bool AutoLogin { get; set; }
        public bool AutoNotify { get; set; }
        public bool AdvancedMode { get; set; }
        public bool IgnoreLanguage { get; set; }
        public bool RanTutorial { get; set; }

        public string Theme { get; set; }
        public bool CheckNetworkStatus { get; set; }
        public bool SaveMediaToLibrary { get; set; }
        
        #endregion
        /// <summary>
        /// Overwrites every property except LoggedIn, DocDirectory and AvailableTrexTypes, then
        /// persists them at once, so a second construction reads these values back.
        /// </summary>
        private void SetupUserDefaults()
        {
            //setup the user info
            UserName = string.Empty;
            Password = string.Empty;
            ProximityInMeters = 804672.0F;
            EnableLocalStorage = true;
            TwitterUserID = string.Empty;
            TwitterTokenSecret = string.Empty;
            TwitterToken = string.Empty;
            TwitterTokenExpires = Convert.ToDateTime("1/1/1900 12:00:00 AM");
            FacebookUserName = string.Empty;
            FacebookPassword = string.Empty;
            FacebookToken = string.Empty;
            FacebookTokenExpires = Convert.ToDateTime("1/1/1900 12:00:00 AM");
            BlogSpotUserName = string.Empty;
            BlogSpotPassword = string.Empty;
            Language = "en-us";
            GPSEnabled = true;
            Metric = false;
            UserID = "00000000-0000-0000-0000-000000000000";
            EnableTwitter = true;
            EnableFacebook = true;
            EnableBlogSpot = false;
            AutoLogin = true;
            AutoNotify = true;
            AdvancedMode = false;
            IgnoreLanguage = true;
            TwitterScreenName = string.Empty;
            RanTutorial = false;
            Theme = "themes/standard";
            CheckNetworkStatus = false;
            SaveMediaToLibrary = false;

            
            // Saving here is what lets the next constructor pass the missing-key check and read
            // values instead of resetting again.
            Save();

        }
        /// <summary>
        /// Save Available Trex Types from our application settings (key-values delimited by the '|' character) into an ArrayList
        /// </summary>
        /// <param name="KeyValues">Key values string</param>
        public ArrayList SaveAvailableTrexTypes(string KeyValues)
        {
            // Null or empty input returns an empty list; any other input gives one entry
            // per '|'-separated piece, empty pieces included.
            if (KeyValues == null || KeyValues == string.Empty)
                return new ArrayList();

            char delimiter = '|';

            // For example "A|B" gives ["A","B"], and "A||B" gives ["A","","B"].
            String[] items = KeyValues.Split(delimiter);
            ArrayList returnItems = new ArrayList();

            for (int i = 0; i < items.Length; i++)
            {
                returnItems.Add(items[i]);

            }
            return returnItems;
        }
        /// <summary>
        /// Takes the AvailableTrexTypes ArrayList and dmps it to a delimitted string for saving in the user settings
        /// 
        /// </summary>
        public string GetAvailableTrexTypes()
        {
            // Returns null for an empty list; Save turns that into an empty string, which loads
            // back as an empty list.
            if (AvailableTrexTypes == null || AvailableTrexTypes.Count == 0)
                return null;

            // For ["A","B"] the loop builds "A|B|", and the Substring drops the trailing delimiter
            // to give "A|B". An item that itself contains '|' splits into several items when
            // loaded back.
            string KeyValueStr = string.Empty;
            for (int i = 0; i < AvailableTrexTypes.Count; i++)
            {
                KeyValueStr = KeyValueStr + AvailableTrexTypes[i].ToString() + "|";
            }
            return KeyValueStr.Substring(0, KeyValueStr.Length - 1);
        }
        /// <summary>
        /// Returns a list of Trex types that are denoted as 'We don't want to see them'
        /// </summary>
        public string TrexToShowFilter()
        {

            try
            {
                // Fetches the TREXTYPE codes for the current Language; the "Code" column of this
                // table is what the filter and the returned list work on.
                DataTable trexTypes = Globals.Database.Get_MYGeoTrex_CodesByCodeTypeLanguage("TREXTYPE", Language);

                string trexTypeList = string.Empty;

                DataView dView = new DataView(trexTypes);
                // An empty string from TrexToShow leaves the view unfiltered, so every code passes
                // through.
                dView.RowFilter = TrexToShow();

                for (int j = 0; j < dView.Count; ++j)
                {
                    // ArrayList.Contains compares with Equals, so a code matches only an identical
                    // string, case included. Quotes are doubled so each code stays one quoted
                    // literal.
                    if (AvailableTrexTypes == null || !AvailableTrexTypes.Contains(dView[j].Row["Code"].ToString()))
                        trexTypeList = trexTypeList + "'" + dView[j].Row["Code"].ToString().Replace("'", "''") + "',";

                }

                if (trexTypeList != string.Empty)
                {
                    // Drops the trailing comma. For codes X and Y the result is "'X','Y'", a list
                    // ready for an IN clause.
                    return trexTypeList.Substring(0, trexTypeList.Length - 1);
                }
            }
            catch (Exception ex)
            {
                // Any failure from the database call or the filter is only logged, and the method
                // then returns an empty string, just as it does when every code is hidden.
                Globals.WriteLogFile("Error: UserData-->TrexToShowFilter(): " + ex.Message + "\n" + ex.StackTrace);
            }

            return string.Empty;
        }
        /// <summary>
        /// This is used to generate the row filter expression for which Trex types the user has requested to see or hide from the list display.
        /// </summary>
        public string TrexToShow()
        {
            // An empty filter expression makes a DataView show all rows, so with nothing hidden
            // every code is shown.
            if (AvailableTrexTypes == null || AvailableTrexTypes.Count == 0)
                return string.Empty;

            String TrexToHideValue = string.Empty;
            for (int i = 0; i < AvailableTrexTypes.Count; i++)
            {
                // For ["A","O'B"] the loop builds "'A','O''B',". Convert.ToString maps a null item
                // to an empty string, which becomes ''.
                TrexToHideValue = TrexToHideValue + "'" + Convert.ToString(AvailableTrexTypes[i]).Replace("'", "''") + "',";
            }

            // The trailing comma is cut off, giving "Code NOT IN ('A','O''B')".
            TrexToHideValue = "Code NOT IN (" + TrexToHideValue.Substring(0, TrexToHideValue.Length - 1) + ")";
            return TrexToHideValue;
        }
        /// <summary>
        /// Save all the user settinggs in the SharedPreference file
        /// </summary>
        public Boolean Save()
        {
            try
            {
                Globals.SetPreference(UserName, "UserName");
                Globals.SetPreference(Password, "Password");
                Globals.SetPreference(ProximityInMeters, "ProximityInMeters");
                Globals.SetPreference(EnableLocalStorage, "EnableLocalStorage");
                Globals.SetPreference(TwitterUserID, "TwitterUserID");
                Globals.SetPreference(TwitterScreenName, "TwitterScreenName");

                Globals.SetPreference(TwitterToken, "TwitterToken");
                Globals.SetPreference(TwitterTokenSecret, "TwitterTokenSecret");
                Globals.SetPreference(FacebookToken, "FacebookToken");
                Globals.SetPreference(TwitterTokenExpires.ToString(), "TwitterTokenExpires");

                Globals.SetPreference(FacebookUserName, "FacebookUserName");
                Globals.SetPreference(FacebookPassword, "FacebookPassword");
                Globals.SetPreference(FacebookToken, "FacebookToken");
                Globals.SetPreference(FacebookTokenExpires.ToString(), "FacebookTokenExpires");

                Globals.SetPreference(BlogSpotUserName, "BlogSpotUserName");
                Globals.SetPreference(BlogSpotPassword, "BlogSpotPassword");
                // An empty or null Language is stored as "en-us", matching the fallback the
                // constructor applies on load.
                Globals.SetPreference((Language == null || Language.Length == 0) ? "en-us" : Language, "Language");
                
                Globals.SetPreference(GPSEnabled, "GPSEnabled");
                string AvailableTrexTypesValue = string.Empty;
                
                // GetAvailableTrexTypes returns null for an empty list, so an empty string is
                // stored instead; on load that empty string turns back into an empty list.
                if (GetAvailableTrexTypes() != null)
                    AvailableTrexTypesValue = GetAvailableTrexTypes();

                Globals.SetPreference(AvailableTrexTypesValue, "AvailableTrexTypes");
                Globals.SetPreference(Metric, "Metric");
                Globals.SetPreference(UserID, "UserID");
                Globals.SetPreference(EnableTwitter, "EnableTwitter");
                Globals.SetPreference(EnableFacebook, "EnableFacebook");
                Globals.SetPreference(EnableBlogSpot, "EnableBlogSpot");

                Globals.SetPreference(AutoLogin, "AutoLogin");
                Globals.SetPreference(AutoNotify, "AutoNotify");
                Globals.SetPreference(AdvancedMode, "AdvancedMode");
                Globals.SetPreference(IgnoreLanguage, "IgnoreLanguage");
                Globals.SetPreference(RanTutorial, "RanTutorial");

                Globals.SetPreference(Theme, "Theme");
                Globals.SetPreference(CheckNetworkStatus, "CheckNetworkStatus");
                Globals.SetPreference(SaveMediaToLibrary, "SaveMediaToLibrary");
                
                //tell it to turn off/on the service used for notifications
                Globals.EnableNotifier = AutoNotify;
            }
            catch (Exception ex)
            {

                // Keys written before the exception stay written and the rest keep their old
                // values; the caller only learns of it through the false return value.
                Globals.WriteLogFile(ex.Message + "\n" + ex.StackTrace);
                return false;
            }

            return true;
        }
    }
}
