/*
 * Builds a portrait menu screen with four category buttons and one list of trex categories.
 * OnCreate wires the views, then calls the "select a trex" click handler directly so a default
 * list shows. Each button handler records the chosen category, bolds only its own label, loads
 * that category's table into Globals once, and reuses one adapter per tab in a dictionary keyed by
 * the label's numeric Tag. A list click opens TrexListings with the row's code and a mode chosen
 * from the recorded category. The spinner in Globals.pd is shared across screens, and OnCreate
 * closes any left open when it finishes.
 */
namespace EvveNix
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class MainSubMenu : Activity
    {
        #region Implementation

        private Adapter_TrexCategories currentTab;
        private ImageView imageBackground;
        private ImageView imageBackgroundListing;
        private ImageView imageSaved;
        private ImageView imageSelectATrex;
        private ImageView imageEvveNix;
        private ImageView imageSettings;
        private Button buttonSaved;
        private Button buttonAllGeoTrex;
        private Button buttonEvveNix;
        private Button buttonSettings;
        private TextView labelSaved;
        private TextView labelSelectATrex;
        private TextView labelEvveNix;
        private TextView labelSettings;
        private ListView lvTrexCategories;
        /// <summary>
        /// Adapters per tab, keyed by the label Tag parsed as Int16; an entry is built on first
        /// visit and reused after, except the Saved entry, which is rebuilt when its data is
        /// cleared.
        /// </summary>
        private Dictionary<int, Adapter_TrexCategories> tabs = new Dictionary<int, Adapter_TrexCategories>();
        private DataView dv = new DataView();
        
        public MainSubMenu ()
        {
        }

        /// <summary>
        /// The order matters: SetupOutlets must run first because the later steps dereference the
        /// view fields. The direct click call fills currentTab before it is bound to the list.
        /// </summary>
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            // Points the shared Globals alert context at this screen.
            Globals.AlertWindowContext = this;
            
            // Create your application here
            SetContentView (Resource.Layout.MainSubMenu);

            this.SetupOutlets();
            this.SetupTheme();
            this.SetupLabels();
            this.SetupEvents();
            this.buttonAllGeoTrex_Click(null, null);
            
            this.lvTrexCategories.Adapter = this.currentTab;
            this.lvTrexCategories.RefreshDrawableState();
            
            // A spinner left open in Globals.pd when this menu was started is closed here, once
            // the menu is built.
            if (Globals.pd != null)
            {
                Globals.pd.Dismiss();
                Globals.pd.Dispose();
                Globals.pd = null;
            }                        
        }

        /// <summary>
        /// Not an Activity override; it only detaches the handlers SetupEvents attached.
        /// </summary>
        public void Dispose()
        {
            this.RemoveEvents();
        }

        #region Protected Routines

        private void SetupOutlets()
        {
            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
            imageBackgroundListing = FindViewById<ImageView>(Resource.Id.imageBackgroundListing);
            imageSaved = FindViewById<ImageView>(Resource.Id.imageSaved);
            imageSelectATrex = FindViewById<ImageView>(Resource.Id.imageSelectATrex);
            imageSettings = FindViewById<ImageView>(Resource.Id.imageSettings);
            imageEvveNix = FindViewById<ImageView>(Resource.Id.imageEvveNix);
                                    
            buttonSaved = FindViewById<Button>(Resource.Id.buttonSaved);
            buttonAllGeoTrex = FindViewById<Button>(Resource.Id.buttonSelectATrex);
            buttonEvveNix = FindViewById<Button>(Resource.Id.buttonEvveNix);
            buttonSettings = FindViewById<Button>(Resource.Id.buttonSettings);
            
            labelEvveNix = FindViewById<TextView>(Resource.Id.lblEvveNix);
            labelSaved = FindViewById<TextView>(Resource.Id.lblSaved);
            labelSelectATrex = FindViewById<TextView>(Resource.Id.lblSelectATrex);
            labelSettings = FindViewById<TextView>(Resource.Id.lblSettings);
            
            lvTrexCategories = FindViewById<ListView>(Resource.Id.lvTrexCategories);
        }
        
        /// <summary>
        /// Each asset path is theme folder + image name + device suffix + ".png", e.g. theme "dark"
        /// on a non-iPad device gives "dark/menu_bg_iphone.png". Opening an asset that is not there
        /// throws, and nothing here catches it.
        /// </summary>
        private void SetupTheme()
        {
            imageBackground.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            imageBackgroundListing.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/background" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            imageSaved.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_saved" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            imageSelectATrex.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_selectatrex" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            imageEvveNix.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_mytrex" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            imageSettings.SetBackgroundDrawable(BitmapDrawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_settings" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }
        
        private void SetupLabels()
        {         
            // The lookup code is the second dot-separated part of the Java class name, e.g.
            // "a.MainSubMenu" gives "MainSubMenu". With no matching row, every label keeps its
            // layout text.
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
            int iLabelCnt = 0;
            
            if (dr.Length > 0)
            {
                // Captions are '|'-separated, and the caption at index n goes to each label whose
                // Tag parses to n, e.g. "Saved|Browse|Mine|Settings" puts "Saved" on a label
                // tagged "0". A label with a null Tag is skipped, and a non-numeric Tag throws in
                // Convert.ToInt16.
                foreach (string strCaption in dr[0]["Description"].ToString().Split('|'))
                {
                    if (this.labelSettings.Tag != null && Convert.ToInt16(this.labelSettings.Tag.ToString()) == iLabelCnt) { this.labelSettings.Text = strCaption; }
                    if (this.labelSelectATrex.Tag != null && Convert.ToInt16(this.labelSelectATrex.Tag.ToString()) == iLabelCnt) { this.labelSelectATrex.Text = strCaption; }
                    if (this.labelSaved.Tag != null && Convert.ToInt16(this.labelSaved.Tag.ToString()) == iLabelCnt) { this.labelSaved.Text = strCaption; }
                    if (this.labelEvveNix.Tag != null && Convert.ToInt16(this.labelEvveNix.Tag.ToString()) == iLabelCnt) { this.labelEvveNix.Text = strCaption; }
                    iLabelCnt++;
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
        
        /// <summary>
        /// Posts the rebinding to the UI thread and swallows any exception. Detaching the adapter
        /// first makes the ListView take currentTab anew, even when it is the adapter already set.
        /// </summary>
        private void SetupCurrentTab()
        {
            RunOnUiThread(() => { try {
                this.lvTrexCategories.Adapter = null;

                
                this.lvTrexCategories.Adapter = this.currentTab;
                this.currentTab.NotifyDataSetChanged();
                this.lvTrexCategories.RefreshDrawableState();
            } catch {} });
        }
        #endregion
        #region Events

        /// <summary>
        /// Written by each button handler and read by the list click to pick the listing mode.
        /// </summary>
        private Globals.TrexCategory selectedTrex;

        private void SetupEvents()
        {
            this.buttonAllGeoTrex.Click += new EventHandler(this.buttonAllGeoTrex_Click);
            this.buttonEvveNix.Click += new EventHandler(this.buttonEvveNix_Click);
            this.buttonSaved.Click += new EventHandler(this.buttonSaved_Click);
            this.buttonSettings.Click += new EventHandler(this.buttonSettings_Click);
            this.lvTrexCategories.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(this.lvTrexCategories_ItemClick);
        }
        
        /// <summary>
        /// The spinner is shown before the switch and stays open when another activity starts. Only
        /// the branches that start nothing, or that swap to the login screen, dismiss it here.
        /// </summary>
        private void lvTrexCategories_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Globals.pd = new ProgressDialog(this);
            Globals.pd.SetMessage(Globals.GEN_LOADING);
            Globals.pd.SetIcon(0);
            Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
            Globals.pd.Show();

            // The position indexes the adapter's sorted and filtered DataView, so this is the row
            // the user tapped.
            DataRow row = currentTab.dataView[e.Position].Row;
            
            Android.Content.Intent intentMainSubMenu = new Intent(this, typeof(TrexListings));
            
            intentMainSubMenu.PutExtra("TrexType", row["Code"].ToString());
            // The Settings category opens no listing, so its case closes the spinner again.
            switch (selectedTrex)
            {
            case Globals.TrexCategory.Saved:
                intentMainSubMenu.PutExtra("TrexMode", "saved");
                this.StartActivity(intentMainSubMenu);               
                break;
                
            case Globals.TrexCategory.SelectATrex:
                intentMainSubMenu.PutExtra("TrexMode", "selectatrex");
                this.StartActivity(intentMainSubMenu);
                break;
                
            case Globals.TrexCategory.MyTrex:
                intentMainSubMenu.PutExtra("TrexMode", "mytrex");
                // Only a signed-in user has trexes of their own to list.
                if (!Globals.UserData.LoggedIn)
                {
                    // The intent is replaced, not amended, so the login screen gets none of the
                    // TrexType and TrexMode extras.
                    Globals.pd.Dismiss();
                    intentMainSubMenu = new Intent(this, typeof(User_Login));
                }
                this.StartActivity(intentMainSubMenu);
                break;                        

            default:
                Globals.pd.Dismiss();
                break;
            }            
        }
        
        /// <summary>
        /// A new delegate for the same method on the same instance compares equal, so each -=
        /// removes the handler SetupEvents attached.
        /// </summary>
        private void RemoveEvents()
        {
            this.buttonAllGeoTrex.Click -= new EventHandler(this.buttonAllGeoTrex_Click);
            this.buttonEvveNix.Click -= new EventHandler(this.buttonEvveNix_Click);
            this.buttonSaved.Click -= new EventHandler(this.buttonSaved_Click);
            this.buttonSettings.Click -= new EventHandler(this.buttonSettings_Click); 
            this.lvTrexCategories.ItemClick -= new EventHandler<AdapterView.ItemClickEventArgs>(this.lvTrexCategories_ItemClick);
        }        
        
        /// <summary>
        /// Leaves currentTab and the list as they are. Because selectedTrex becomes Settings, a
        /// later list click falls to the default case.
        /// </summary>
        private void buttonSettings_Click(object sender, System.EventArgs e)
        {
            this.selectedTrex = Globals.TrexCategory.Settings;
            this.SetAllTextNormal();
            
            this.labelSettings.SetTypeface(Typeface.Default, TypefaceStyle.Bold);

            this.StartActivity(typeof(UserSettingsViewController));
        }

        /// <summary>
        /// Clearing Globals.dtGeoItemsSaved elsewhere forces a reload, because the cached Saved
        /// adapter is dropped and the table is read again from the local database.
        /// </summary>
        private void buttonSaved_Click(object sender, System.EventArgs e)
        {
            this.selectedTrex = Globals.TrexCategory.Saved;
            this.SetAllTextNormal();

            this.labelSaved.SetTypeface(Typeface.Default, TypefaceStyle.Bold);

            // Force a refresh (if no data available)
            if (Globals.dtGeoItemsSaved == null)
            {

                // TryGetValue writes currentTab even on a miss, setting it to null. The code below
                // then gives currentTab a value again.
                if (this.tabs.TryGetValue(Convert.ToInt16(labelSaved.Tag.ToString()), out currentTab))
                    this.tabs.Remove(Convert.ToInt16(labelSaved.Tag.ToString()));
            }
            
            if (!this.tabs.TryGetValue(Convert.ToInt16(labelSaved.Tag.ToString()), out currentTab))
            {
                
                // Reads rows for the user's ID and language under the "TREXTYPE" code type. The
                // view then keeps only the categories TrexToShow allows, sorted by Description.
                Globals.dtGeoItemsSaved = Globals.Database.Get_MYGeoTrex_TrexTypeCodesByCodeTypeLanguage(Globals.UserData.UserID, Globals.UserData.Language, "TREXTYPE");
                Globals.dvGeoItemsSaved = new DataView(Globals.dtGeoItemsSaved);
                Globals.dvGeoItemsSaved.RowFilter = Globals.UserData.TrexToShow();
                Globals.dvGeoItemsSaved.Sort = "Description";
                
                currentTab = new Adapter_TrexCategories(this, Globals.dvGeoItemsSaved);
                this.tabs.Add(Convert.ToInt16(labelSaved.Tag.ToString()), currentTab);
            }
                    
            this.SetupCurrentTab();
        
        }

        /// <summary>
        /// The list is bound before the login check, so a user who is not logged in still gets the
        /// list behind the login screen.
        /// </summary>
        private void buttonEvveNix_Click(object sender, System.EventArgs e)
        {
            this.selectedTrex = Globals.TrexCategory.MyTrex;
            this.SetAllTextNormal();

            this.labelEvveNix.SetTypeface(Typeface.Default, TypefaceStyle.Bold);

            if (Globals.dtGeoItemsCloseBy == null)
            {
                // Fetched only while the shared table is null; a null result keeps it null, so the
                // next click calls the service again.
                Globals.dtGeoItemsCloseBy = Globals.wsEvveNix.GetMyGeoTrexGetTrexTypes();
                Globals.dvGeoItemsCloseBy = new DataView(Globals.dtGeoItemsCloseBy);
                // Offline there is no table, and a view without one cannot filter or sort.
                if (Globals.dtGeoItemsCloseBy != null)
                {
                    Globals.dvGeoItemsCloseBy.RowFilter = Globals.UserData.TrexToShow();
                    Globals.dvGeoItemsCloseBy.Sort = "Description";
                }
            }
            
            if (!this.tabs.TryGetValue(Convert.ToInt16(this.labelEvveNix.Tag.ToString()), out currentTab))
            {
                currentTab = new Adapter_TrexCategories(this, Globals.dvGeoItemsCloseBy);
                this.tabs.Add(Convert.ToInt16(this.labelEvveNix.Tag.ToString()), currentTab);
            }
            
            this.SetupCurrentTab();
            
            // User is not logged into EvveNix account
            if (!Globals.UserData.LoggedIn)
            {
                Android.Content.Intent intentUserLogin = new Intent(this, typeof(User_Login));
                this.StartActivity(intentUserLogin);                                
            }
            
        }

        /// <summary>
        /// Calls the same service as the EvveNix tab but keeps the result in its own Globals table,
        /// sorted and not filtered. This is also the tab OnCreate selects by default.
        /// </summary>
        private void buttonAllGeoTrex_Click(object sender, System.EventArgs e)
        {
            this.selectedTrex = Globals.TrexCategory.SelectATrex;
            this.SetAllTextNormal();

            this.labelSelectATrex.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
                     
            int iKey = Convert.ToInt16(this.labelSelectATrex.Tag.ToString());

            if (Globals.dtGeoItemsFeatured == null)
            {
                Globals.dtGeoItemsFeatured = Globals.wsEvveNix.GetMyGeoTrexGetTrexTypes();
                Globals.dvGeoItemsFeatured = new DataView(Globals.dtGeoItemsFeatured);
                if (Globals.dtGeoItemsFeatured != null) Globals.dvGeoItemsFeatured.Sort = "Description";
            }

            if (!this.tabs.TryGetValue(Convert.ToInt16(this.labelSelectATrex.Tag.ToString()), out currentTab))
            {
                currentTab = new Adapter_TrexCategories(this, Globals.dvGeoItemsFeatured);
                this.tabs.Add(Convert.ToInt16(this.labelSelectATrex.Tag.ToString()), currentTab);
            }
            
            this.SetupCurrentTab();            
        }
        
        #endregion

        /// <summary>
        /// Resets all four labels, so after each handler only the clicked category's label stays
        /// bold.
        /// </summary>
        private void SetAllTextNormal()
        {
            this.labelSettings.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            this.labelSaved.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            this.labelEvveNix.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            this.labelSelectATrex.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
        }

        #endregion
    }
}
