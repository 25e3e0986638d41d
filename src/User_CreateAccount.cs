/*
 * Runs the screen where a new account is created. OnCreate finds every view, applies the theme
 * images, sets the label text from a pipe-separated lookup row, hooks up the handlers, and fills
 * the gender spinner from the shared messages table. While the user types, focus-loss handlers
 * show early warnings, and leaving the username field asks the web service in the background
 * whether the name is free. Save re-checks the form, shows a progress dialog, builds a one-row
 * DataSet on a pool thread and sends it. A successful reply is stored in Globals.UserData and
 * closes the activity, and Finish unhooks the handlers. The selected gender code, the four
 * visibility flags and the birthday are kept in fields between events and read by Save.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using EvveNix.Facebook;
using EvveNix.Twitter;

namespace EvveNix
{
    /// <summary>
    /// Portrait only, no title bar; AdjustPan makes the window pan rather than resize when the soft
    /// keyboard opens, so the focused field stays visible.
    /// </summary>
    [Activity (Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class User_CreateAccount : Activity
    {
        private ImageView imageBackground;
        private ImageView imageUserOK;

        private ScrollView scrollView;
        private DatePicker buttonBirthday;
        private Spinner buttonSex;
        private Button buttonSave;
        private Button buttonCancel;
        private TextView lblHeader;

        private TextView labelUsername;
        private TextView labelPassword;
        private TextView labelPasswordConfirm;
        private TextView labelEmailConfirm;
        private TextView labelFirstName;
        private TextView labelCity;
        private TextView labelState;
        private TextView labelCountry;
        private TextView labelPostal;
        private TextView labelSex;
        private TextView labelBirthday;
        private TextView labelLastName;
        private TextView labelEmail;
        private TextView labelInfoEmail;
        private TextView labelOptionalInfo;
        private TextView labelShowFullName;
        private TextView labelShowAge;
        private TextView labelShowCity;
        private TextView labelShowSex;

        private EditText textUsername;
        private EditText textPassword;
        private EditText textPasswordConfirm;
        private EditText textEmail;
        private EditText textEmailConfirm;
        private EditText textFirstName;
        private EditText textCity;
        private EditText textState;
        private EditText textCountry;
        private EditText textPostal;
        private EditText textLastName;

        private ImageButton buttonShowFullName;
        private ImageButton buttonShowAge;
        private ImageButton buttonShowCity;
        private ImageButton buttonShowSex;

        private ImageButton buttonFacebook;
        private ImageButton buttonTwitter;

        private ArrayAdapter<string> arrSex;

        /// <summary>
        /// Holds the Code of the selected gender row, not its display text. It stays empty until
        /// buttonSex raises ItemSelected, and Save sends whatever it holds at that moment.
        /// </summary>
        private string sex = string.Empty;

        /// <summary>
        /// The four visibility flags start false to match the unchecked images set in OnCreate.
        /// Each click toggles one, and Save sends it as "1" or "0".
        /// </summary>
        private Boolean showSex;
        private Boolean showFullName;
        private Boolean showCity;
        private Boolean showAge;

        /// <summary>
        /// Save reads this field, not the DatePicker, so it only changes when buttonBirthday_Click
        /// runs; until then it is default(DateTime).
        /// </summary>
        private DateTime birthday;

        /// <summary>
        /// Does nothing; all setup happens in OnCreate once the layout exists.
        /// </summary>
        public User_CreateAccount()
        {

            
        }

        /// <summary>
        /// The order matters: SetContentView must come before SetupOutlets, because FindViewById
        /// searches the inflated layout. The outlets must be set before SetupTheme, SetupLabels and
        /// SetupEvents, which all dereference those fields and would throw on null.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Points the shared alert helpers at this activity before any setup step can raise an
            // alert.
            Globals.AlertWindowContext = this;

            SetContentView(Resource.Layout.User_CreateAccount);

            SetupOutlets();
           
            SetupTheme();

            SetupLabels();

            SetupEvents();

            // The view keeps only GENDER rows for the user's language and sorts them by
            // Description, so the spinner lists display texts alphabetically.
            // buttonSex_ItemSelected later maps the chosen text back to its Code with the same
            // filter.
            DataView dv = new DataView(Globals.dtMessages);
            dv.RowFilter = "CodeType='GENDER' AND Language='" + Globals.UserData.Language + "'";
            dv.Sort = "Description";
            string[] ar = BuildCombo(dv);

            // The adapter holds only the display strings; the code sent to the server is recovered
            // by lookup, not by position.
            arrSex = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, ar);
            arrSex.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            buttonSex.Adapter = arrSex;

            // Both images and flags start unchecked, so what the user sees matches what Save would
            // send.
            buttonShowAge.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowCity.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowFullName.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowSex.SetBackgroundDrawable(Globals.ImageUnChecked);

            Globals.AlertWindowContext = this;

        }

        /// <summary>
        /// Copies the Description of each row in the view's filtered and sorted order, so position
        /// i of the array is row i of the view. An empty view gives an empty array and an empty
        /// spinner. A DBNull Description becomes an empty string through ToString.
        /// </summary>
        private String[] BuildCombo(DataView dv)
        {
            String[] ar = new String[dv.Count];
            for (int iIndex = 0; iIndex < dv.Count; iIndex++)
            {
                ar[iIndex] = dv[iIndex].Row["Description"].ToString();
            }
            return ar;

        }

        /// <summary>
        /// Cancel and a successful save both come through here. The activity is finished first, and
        /// then the handlers are detached through Dispose.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            Dispose();
        }

        /// <summary>
        /// Declared with new, so it hides the base Dispose rather than overriding it. Only calls
        /// made through a User_CreateAccount reference reach it, and all it does is unhook the
        /// event handlers.
        /// </summary>
        public new void Dispose()
        {
            RemoveEvents();
        }

        /// <summary>
        /// Binds each field to its layout ID. FindViewById returns null for an ID the layout lacks,
        /// and the later setup calls would then throw a NullReferenceException.
        /// </summary>
        private void SetupOutlets()
        {

            imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
            imageUserOK = FindViewById<ImageView>(Resource.Id.imageUserOK);

            lblHeader = FindViewById<TextView>(Resource.Id.labelHeader);

            labelUsername = FindViewById<TextView>(Resource.Id.labelUsername);
            labelPassword = FindViewById<TextView>(Resource.Id.labelPassword);
            labelPasswordConfirm = FindViewById<TextView>(Resource.Id.labelPasswordConfirm);
            labelEmailConfirm = FindViewById<TextView>(Resource.Id.labelEmailConfirm);
            labelFirstName = FindViewById<TextView>(Resource.Id.labelFirstName);
            labelCity = FindViewById<TextView>(Resource.Id.labelCity);
            labelState = FindViewById<TextView>(Resource.Id.labelState);
            labelCountry = FindViewById<TextView>(Resource.Id.labelCountry);
            labelPostal = FindViewById<TextView>(Resource.Id.labelPostal);
            labelSex = FindViewById<TextView>(Resource.Id.labelSex);
            labelBirthday = FindViewById<TextView>(Resource.Id.labelBirthday);
            labelLastName = FindViewById<TextView>(Resource.Id.labelLastName);
            labelEmail = FindViewById<TextView>(Resource.Id.labelEmail);
            labelInfoEmail = FindViewById<TextView>(Resource.Id.labelInfoEmail);
            labelOptionalInfo = FindViewById<TextView>(Resource.Id.labelOptionalInfo);
            labelShowFullName = FindViewById<TextView>(Resource.Id.labelShowFullName);
            labelShowAge = FindViewById<TextView>(Resource.Id.labelShowAge);
            labelShowCity = FindViewById<TextView>(Resource.Id.labelShowCity);
            labelShowSex = FindViewById<TextView>(Resource.Id.labelShowSex);

            // buttonBirthday is a DatePicker and buttonSex is a Spinner, whatever the names
            // suggest; the handlers rely on those types.
            buttonBirthday = FindViewById<DatePicker>(Resource.Id.buttonBirthday);
            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
            buttonSave = FindViewById<Button>(Resource.Id.buttonSave);
            buttonSex = FindViewById<Spinner>(Resource.Id.buttonSex);
            
            textUsername = FindViewById<EditText>(Resource.Id.textUsername);
            textPassword = FindViewById<EditText>(Resource.Id.textPassword);
            textPasswordConfirm = FindViewById<EditText>(Resource.Id.textPasswordConfirm);
            textEmail = FindViewById<EditText>(Resource.Id.textEmail);
            textEmailConfirm = FindViewById<EditText>(Resource.Id.textEmailConfirm);
            textFirstName = FindViewById<EditText>(Resource.Id.textFirstName);
            textCity = FindViewById<EditText>(Resource.Id.textCity);
            textState = FindViewById<EditText>(Resource.Id.textState);
            textCountry = FindViewById<EditText>(Resource.Id.textCountry);
            textPostal = FindViewById<EditText>(Resource.Id.textPostal);
            textLastName = FindViewById<EditText>(Resource.Id.textLastName);

            buttonShowFullName = FindViewById<ImageButton>(Resource.Id.buttonShowFullName);
            buttonShowAge = FindViewById<ImageButton>(Resource.Id.buttonShowAge);
            buttonShowCity = FindViewById<ImageButton>(Resource.Id.buttonShowCity);
            buttonShowSex = FindViewById<ImageButton>(Resource.Id.buttonShowSex);

            buttonFacebook = FindViewById<ImageButton>(Resource.Id.buttonFacebook);
            buttonTwitter = FindViewById<ImageButton>(Resource.Id.buttonTwitter);

        }

        /// <summary>
        /// Each themed asset path is the theme folder, a base name and a device suffix. For
        /// example, Theme "blue" gives "blue/menu_bg_ipad.png" when deviceType is iPad and
        /// "blue/menu_bg_iphone.png" otherwise. Assets.Open throws if the file is absent, and that
        /// would abort OnCreate.
        /// </summary>
        private void SetupTheme()
        {
            imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
           

            imageUserOK.SetBackgroundDrawable(Globals.ImageUnChecked);
            // Cancel, Save, the birthday picker and the gender spinner all share the same
            // large-button image.
            buttonCancel.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonSave.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            buttonBirthday.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));

            
            // The two social sign-in images take no device suffix, so one file per theme serves
            // every device.
            buttonFacebook.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/facebook-connect.png"), null));
            buttonTwitter.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/twitter-connect.png"), null));


            buttonSex.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
            
            // The visibility toggles start unchecked, matching their false flags.
            buttonShowAge.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowCity.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowFullName.SetBackgroundDrawable(Globals.ImageUnChecked);
            buttonShowSex.SetBackgroundDrawable(Globals.ImageUnChecked);



        }

        /// <summary>
        /// Finds the label row whose Code is the text after the first dot of the Java class name; a
        /// name with no dot makes index [1] throw. Its Description is split on '|', and piece i
        /// goes to every control whose Tag parses to i. For example, "A|B|C" gives "C" to a control
        /// tagged "2". Pieces that no tag matches are ignored, and controls with no matching piece
        /// keep their layout text.
        /// </summary>
        private void SetupLabels()
        {
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='" + Class.Name.Split('.')[1] + "'");
            short index = 0;

            // If no row matches, nothing changes and every control keeps the text from the layout.
            if (dr.Length != 0)
            { // labels
                foreach( string s in dr[0]["Description"].ToString().Split('|'))
                {
                    // A null Tag skips the control, but a Tag that is not a number makes
                    // Convert.ToInt16 throw, and that aborts OnCreate.
                    if (buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == index) buttonCancel.Text = s;
                    if (buttonSave.Tag != null && Convert.ToInt16(buttonSave.Tag.ToString()) == index) buttonSave.Text = s;
                    if (labelBirthday.Tag != null && Convert.ToInt16(labelBirthday.Tag.ToString()) == index) labelBirthday.Text = s;
                    if (labelCity.Tag != null && Convert.ToInt16(labelCity.Tag.ToString()) == index) labelCity.Text = s;
                    if (labelCountry.Tag != null && Convert.ToInt16(labelCountry.Tag.ToString()) == index) labelCountry.Text = s;
                    if (labelEmail.Tag != null && Convert.ToInt16(labelEmail.Tag.ToString()) == index) labelEmail.Text = s;
                    if (labelEmailConfirm.Tag != null && Convert.ToInt16(labelEmailConfirm.Tag.ToString()) == index) labelEmailConfirm.Text = s;
                    if (labelFirstName.Tag != null && Convert.ToInt16(labelFirstName.Tag.ToString()) == index) labelFirstName.Text = s;
                    if (labelInfoEmail.Tag != null && Convert.ToInt16(labelInfoEmail.Tag.ToString()) == index) labelInfoEmail.Text = s;
                    if (labelLastName.Tag != null && Convert.ToInt16(labelLastName.Tag.ToString()) == index) labelLastName.Text = s;
                    if (labelOptionalInfo.Tag != null && Convert.ToInt16(labelOptionalInfo.Tag.ToString()) == index) labelOptionalInfo.Text = s;
                    if (labelPassword.Tag != null && Convert.ToInt16(labelPassword.Tag.ToString()) == index) labelPassword.Text = s;
                    if (labelPasswordConfirm.Tag != null && Convert.ToInt16(labelPasswordConfirm.Tag.ToString()) == index) labelPasswordConfirm.Text = s;
                    if (labelPostal.Tag != null && Convert.ToInt16(labelPostal.Tag.ToString()) == index) labelPostal.Text = s;
                    if (labelSex.Tag != null && Convert.ToInt16(labelSex.Tag.ToString()) == index) labelSex.Text = s;
                    if (labelShowAge.Tag != null && Convert.ToInt16(labelShowAge.Tag.ToString()) == index) labelShowAge.Text = s;
                    if (labelShowCity.Tag != null && Convert.ToInt16(labelShowCity.Tag.ToString()) == index) labelShowCity.Text = s;
                    if (labelShowFullName.Tag != null && Convert.ToInt16(labelShowFullName.Tag.ToString()) == index) labelShowFullName.Text = s;
                    if (labelShowSex.Tag != null && Convert.ToInt16(labelShowSex.Tag.ToString()) == index) labelShowSex.Text = s;
                    if (labelState.Tag != null && Convert.ToInt16(labelState.Tag.ToString()) == index) labelState.Text = s;
                    if (labelUsername.Tag != null && Convert.ToInt16(labelUsername.Tag.ToString()) == index) labelUsername.Text = s;

                    // index counts the pieces, so it must go up once per piece whether or not any
                    // control matched it.
                    index++;
                }
            }
        }

        /// <summary>
        /// Every subscription here has a matching removal in RemoveEvents. Removal works with a
        /// fresh delegate because delegates compare equal when they share a target and a method.
        /// </summary>
        private void SetupEvents()
        {
            buttonBirthday.Click += new EventHandler(buttonBirthday_Click);
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            buttonFacebook.Click += new EventHandler(buttonFacebook_Click);
            buttonTwitter.Click += new EventHandler(buttonTwitter_Click);
            buttonSave.Click += new EventHandler(buttonSave_Click);
            buttonSex.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonSex_ItemSelected);
            buttonShowAge.Click += new EventHandler(buttonShowAge_Click);
            buttonShowCity.Click += new EventHandler(buttonShowCity_Click);
            buttonShowFullName.Click += new EventHandler(buttonShowFullName_Click);
            buttonShowSex.Click += new EventHandler(buttonShowSex_Click);

            textUsername.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
            textUsername.FocusChange += new EventHandler<View.FocusChangeEventArgs>(textUsername_FocusChange);
            textPasswordConfirm.FocusChange += new EventHandler<View.FocusChangeEventArgs>(textPasswordConfirm_FocusChange);
            textPassword.FocusChange += new EventHandler<View.FocusChangeEventArgs>(textPassword_FocusChange);
            textEmailConfirm.FocusChange += new EventHandler<View.FocusChangeEventArgs>(textEmailConfirm_FocusChange);
        }

        /// <summary>
        /// Each click builds a new TwitterAPI and starts its OAuth sign-in with this activity.
        /// Nothing on this screen reads the outcome.
        /// </summary>
        private void buttonTwitter_Click(object sender, EventArgs e)
        {
            TwitterAPI T = new TwitterAPI("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", null);
            T.Authenticate_OAUTH(this);

        }

        /// <summary>
        /// Maps the shown Description back to its Code using the same type and language filter as
        /// OnCreate. If two rows share a description, the first one returned wins. If nothing
        /// matches, sex keeps its previous value.
        /// </summary>
        private void buttonSex_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            DataRow[] dr = Globals.dtMessages.Select("CodeType='GENDER' AND Language='" + Globals.UserData.Language + "' AND Description='" + buttonSex.SelectedItem.ToString() + "'");
            if (dr.Length != 0)
            {
                sex = dr[0]["Code"].ToString();
            }
        }

        /// <summary>
        /// Runs only when the field loses focus with a length of 6 to 20, the same range
        /// ValidateControl enforces. Outside that range, no request is made and the tick image is
        /// left unchanged.
        /// </summary>
        private void textUsername_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                if (textUsername.Text.Length >= 6 && textUsername.Text.Length <= 20)
                {
                    // NewRow fills each column from its DefaultValue, so the values are set as
                    // column defaults before NewRow is called. A column added after NewRow would
                    // not be filled in the single row that is sent.
                    DataSet dsIn = new DataSet("MyGeoTrex");
                    DataTable dtUserData = new DataTable("MyGeoTrex_UserData|");
                    dtUserData.Columns.Add("Email", typeof(string)).DefaultValue = textEmail.Text;
                    dtUserData.Columns.Add("Password", typeof(string)).DefaultValue = textPassword.Text;
                    dtUserData.Columns.Add("Username", typeof(string)).DefaultValue = textUsername.Text;
                    dtUserData.Rows.Add( Globals.Database.SetDBDefaults(dtUserData.NewRow()));
                    dsIn.Tables.Add(dtUserData);

                    // The service is asked off the UI thread, and its answer is shown on it.
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        // A blocking web call, which is why it sits inside the pool-thread work
                        // item.
                        DataSet dsOut = Globals.wsMyGeoTrex.ValidateUser(dsIn);
                        // No answer (offline or a failed call) leaves the tick as it is.
                        if (dsOut == null || dsOut.Tables.Count == 0 || dsOut.Tables[0].Rows.Count == 0) return;
                        RunOnUiThread(() =>
                        {
                            // The status is upper-cased, so "ok" counts as success here. Any other
                            // status clears the tick and shows the user-exists message.
                            if (dsOut.Tables[0].Rows[0]["Status"].ToString().ToUpper() != "OK")
                            {
                                imageUserOK.SetBackgroundDrawable(Globals.ImageUnChecked);
                                Globals.AlertMessageHalf( Globals.MessageCode.GEN_UserExists,true);
                            }
                            else
                            {
                                imageUserOK.SetBackgroundDrawable(Globals.ImageChecked);
                            }
                        });
                    });

                }

            }
        }

        private void textEmailConfirm_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                if (textEmail.Text.Trim() + textEmailConfirm.Text.Trim() != string.Empty)
                {
                    if (textEmail.Text != textEmailConfirm.Text)
                    {
                        Globals.AlertMessage(Globals.MessageCode.GEN_EmailsDontMatch);
                    }
                }
            }
        }

        /// <summary>
        /// A blank or whitespace-only password is skipped. Otherwise any length outside 6 to 20
        /// raises GEN_PasswordTooShort, for both the short and the long case.
        /// </summary>
        private void textPassword_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                if (textPassword.Text.Trim() != string.Empty)
                {
                    if (textPassword.Text.Length < 6 || textPassword.Text.Length > 20)
                    {
                        Globals.AlertMessage(Globals.MessageCode.GEN_PasswordTooShort); 
                    }
                }
            }
        }

        /// <summary>
        /// Skipped when both password fields are blank. Otherwise the raw texts are compared with
        /// ordinal, case-sensitive equality.
        /// </summary>
        private void textPasswordConfirm_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                if (textPassword.Text.Trim() + textPasswordConfirm.Text.Trim() != string.Empty)
                {
                    if (textPassword.Text != textPasswordConfirm.Text)
                    {
                        Globals.AlertMessage(Globals.MessageCode.GEN_PasswordsDontMatch);
                    }
                }
            }
        }

        /// <summary>
        /// Empty; it is still subscribed in SetupEvents and removed in RemoveEvents.
        /// </summary>
        private void textUsername_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Mirrors SetupEvents; each -= detaches the handler whose method and target match.
        /// </summary>
        private void RemoveEvents()
        {
            
            buttonBirthday.Click -= new EventHandler(buttonBirthday_Click);
            buttonCancel.Click -= new EventHandler(buttonCancel_Click);
            buttonFacebook.Click -= new EventHandler(buttonFacebook_Click);
            buttonSave.Click -= new EventHandler(buttonSave_Click);
            buttonSex.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(buttonSex_ItemSelected);
            buttonShowAge.Click -= new EventHandler(buttonShowAge_Click);
            buttonShowCity.Click -= new EventHandler(buttonShowCity_Click);
            buttonShowFullName.Click -= new EventHandler(buttonShowFullName_Click);
            buttonShowSex.Click -= new EventHandler(buttonShowSex_Click);

            textUsername.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(textUsername_AfterTextChanged);
            textUsername.FocusChange -= new EventHandler<View.FocusChangeEventArgs>(textUsername_FocusChange);
            textPasswordConfirm.FocusChange -= new EventHandler<View.FocusChangeEventArgs>(textPasswordConfirm_FocusChange);
            textPassword.FocusChange -= new EventHandler<View.FocusChangeEventArgs>(textPassword_FocusChange);
            textEmailConfirm.FocusChange -= new EventHandler<View.FocusChangeEventArgs>(textEmailConfirm_FocusChange);
            
        }

        /// <summary>
        /// The flag is what Save sends; the image only shows its state. Each click flips both
        /// together, so they stay in step.
        /// </summary>
        private void buttonShowSex_Click(object sender, EventArgs e)
        {
            showSex = !showSex;
            buttonShowSex.SetBackgroundDrawable(showSex ? Globals.ImageChecked : Globals.ImageUnChecked);
        }

        private void buttonShowFullName_Click(object sender, EventArgs e)
        {
            showFullName = !showFullName;
            buttonShowFullName.SetBackgroundDrawable(showFullName ? Globals.ImageChecked : Globals.ImageUnChecked);
        }

        private void buttonShowCity_Click(object sender, EventArgs e)
        {
            showCity = !showCity;
            buttonShowCity.SetBackgroundDrawable(showCity ? Globals.ImageChecked : Globals.ImageUnChecked);
        }

        private void buttonShowAge_Click(object sender, EventArgs e)
        {
            showAge = !showAge;
            buttonShowAge.SetBackgroundDrawable(showAge ? Globals.ImageChecked : Globals.ImageUnChecked);
        }

        /// <summary>
        /// Validation runs on the UI thread, where it can color the labels and show alerts. The
        /// progress dialog is stored in Globals.pd so that Save, running on a pool thread, can
        /// dismiss it. Nothing happens when validation fails.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (ValidateControl())
            {
                Globals.pd = new ProgressDialog(this);
                Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
                Globals.pd.SetTitle(Globals.GEN_PLEASEWAIT);
                Globals.pd.Show();

                ThreadPool.QueueUserWorkItem(o => Save());
            }

        }

        /// <summary>
        /// Runs on a pool thread. It builds a one-row table whose columns carry the form values as
        /// defaults, then sends it with the blocking CreateAccount call. The outcome is handled on
        /// the UI thread.
        /// </summary>
        private void Save()
        {
            DataSet dsIn = new DataSet("MyGeoTrex");
            DataTable dtUserData = new DataTable("MyGeoTrex_UserData|");

            dtUserData.Columns.Add("Email", typeof(string)).DefaultValue = textEmail.Text;
            dtUserData.Columns.Add("Password", typeof(string)).DefaultValue = textPassword.Text;
            dtUserData.Columns.Add("Username", typeof(string)).DefaultValue = textUsername.Text;

            dtUserData.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
            // The version codename is appended to "Android: "; release builds report "REL", which
            // gives "Android: REL".
            dtUserData.Columns.Add("DeviceType", typeof(string)).DefaultValue = "Android: " + Android.OS.Build.VERSION.Codename;
            // A fresh GUID is sent as the UserID, but on success the UserID that comes back from
            // the server is the one stored.
            dtUserData.Columns.Add("UserID", typeof(string)).DefaultValue = Guid.NewGuid().ToString();
            dtUserData.Columns.Add("FirstName", typeof(string)).DefaultValue = textFirstName.Text;
            dtUserData.Columns.Add("LastName", typeof(string)).DefaultValue = textLastName.Text;

            dtUserData.Columns.Add("City", typeof(string)).DefaultValue = textCity.Text;
            dtUserData.Columns.Add("State", typeof(string)).DefaultValue = textState.Text;
            dtUserData.Columns.Add("Country", typeof(string)).DefaultValue = textCountry.Text;
            dtUserData.Columns.Add("PostalCode", typeof(string)).DefaultValue = textPostal.Text;

            dtUserData.Columns.Add("Birthday", typeof(string)).DefaultValue = birthday;

            dtUserData.Columns.Add("Sex", typeof(string)).DefaultValue = sex;

            // Each flag is sent as the string "1" or "0"; ShowUserName is always "1".
            dtUserData.Columns.Add("ShowFullName", typeof(string)).DefaultValue = showFullName ? "1" : "0";
            dtUserData.Columns.Add("ShowAge", typeof(string)).DefaultValue = showAge ? "1" : "0";
            dtUserData.Columns.Add("ShowCityStateCountry", typeof(string)).DefaultValue = showCity ? "1" : "0";
            dtUserData.Columns.Add("ShowUserName", typeof(string)).DefaultValue = "1";
            dtUserData.Columns.Add("ShowSex", typeof(string)).DefaultValue = showSex ? "1" : "0";

            dtUserData.Columns.Add("AvailableTrexTypes", typeof(string)).DefaultValue = Globals.UserData.AvailableTrexTypes;

            // set user settings
            dtUserData.Columns.Add("Email1", typeof(string)).DefaultValue = textEmail.Text;

            // Unlike the string columns above, these three keep their bool and Single types.
            dtUserData.Columns.Add("AdvancedMode", typeof(bool)).DefaultValue = Globals.UserData.AdvancedMode;
            dtUserData.Columns.Add("ProximityInMeters", typeof(Single)).DefaultValue = Globals.UserData.ProximityInMeters;
            dtUserData.Columns.Add("Metric", typeof(bool)).DefaultValue = Globals.UserData.Metric;

            // NewRow is called only after every column has been added, so each default ends up in
            // the row.
            dtUserData.Rows.Add( Globals.Database.SetDBDefaults(dtUserData.NewRow()));

            dsIn.Tables.Add(dtUserData);


            // Any exception thrown inside this block, including a failed web call, is reported as
            // a critical error on the UI thread.
            try
            {
                DataSet dsResults = Globals.wsMyGeoTrex.CreateAccount(dsIn);

                // The dialog is cleared and Globals.pd set to null before the result is handled,
                // so the next save creates a new dialog.
                if (Globals.pd != null)
                {
                    Globals.pd.Dismiss();
                    Globals.pd.Dispose();
                    Globals.pd = null;
                }

                RunOnUiThread(() =>
                {
                    // A null result or one with no tables is reported as a connection failure.
                    if (dsResults == null || dsResults.Tables.Count == 0)
                    {
                        Globals.AlertMessage(Globals.MessageCode.GEN_UnableToConnect);
                    }
                    else
                    {
                        // Here the status is trimmed but compared case-sensitively with "OK". Any
                        // other value is shown to the user with the invalid-data message.
                        if (dsResults.Tables[0].Rows[0]["Status"].ToString().Trim() != "OK")
                        {
                            Globals.AlertMessage(Globals.MessageCode.GEN_DataEnteredInvalid,dsResults.Tables[0].Rows[0]["Status"].ToString(),true);
                        }
                        else
                        {
                            // On success, the credentials and the server's UserID are stored, the
                            // user is marked as logged in without auto-login, and the data is
                            // persisted. Finish then closes the screen and unhooks the handlers.
                            Globals.UserData.UserName = textUsername.Text;
                            Globals.UserData.Password = textPassword.Text;
                            Globals.UserData.UserID = dsResults.Tables[0].Rows[0]["UserID"].ToString();
                            Globals.UserData.AutoLogin = false;
                            Globals.UserData.LoggedIn = true;

                            Globals.UserData.Save();

                            System.GC.Collect();

                            Finish();
                        }
                    }
                });
            }
            catch (Exception)
            {
                // Posted to the UI thread because the alert helpers show dialogs.
                RunOnUiThread(() => { Globals.AlertMessage(Globals.MessageCode.GEN_CritialError); });

            }
        }

        /// <summary>
        /// First resets the five checked labels to opaque white, Color(255,255,255,255). The rules
        /// are then checked in a fixed order: username length, password length, password match,
        /// email match. The first failure colors its label red, Color(255,0,0,255), shows one alert
        /// and returns false. For example, username "abc" fails at the first check even if the
        /// passwords also differ.
        /// </summary>
        private bool ValidateControl()
        {
            labelUsername.SetTextColor(new Android.Graphics.Color(255, 255, 255, 255));
            labelEmail.SetTextColor(new Android.Graphics.Color(255, 255, 255, 255));
            labelEmailConfirm.SetTextColor(new Android.Graphics.Color(255, 255, 255, 255));
            labelPassword.SetTextColor(new Android.Graphics.Color(255, 255, 255, 255));
            labelPasswordConfirm.SetTextColor(new Android.Graphics.Color(255, 255, 255, 255));
            
            if (textUsername.Text.Length<6 || textUsername.Text.Length>20)
            {
                labelUsername.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                Globals.AlertMessage(Globals.MessageCode.GEN_UsernameTooShort,true);
                return false;
            }

            if (textPassword.Text.Length < 6 || textPassword.Text.Length > 20)
            {
                labelPassword.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                Globals.AlertMessage(Globals.MessageCode.GEN_PasswordTooShort,true);
                return false;
            }

            if (textPassword.Text != textPasswordConfirm.Text)
            {
                labelPassword.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                labelPasswordConfirm.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                Globals.AlertMessage(Globals.MessageCode.GEN_PasswordsDontMatch,true);
                return false;
            }
            
            // Only equality is checked, so two empty email fields pass; the email format is never
            // examined.
            if (textEmail.Text != textEmailConfirm.Text)
            {
                labelEmail.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                labelEmailConfirm.SetTextColor(new Android.Graphics.Color(255, 0, 0, 255));
                Globals.AlertMessage(Globals.MessageCode.GEN_EmailsDontMatch,true);
                return false;
            }
            

            return true;
        }

        /// <summary>
        /// Each click builds a new Facebook helper, passing it the button, and starts its OAuth
        /// sign-in with this activity.
        /// </summary>
        private void buttonFacebook_Click(object sender, EventArgs e)
        {
            FacebookAPINew F = new FacebookAPINew("YOUR_FACEBOOK_APP_ID", "YOUR_FACEBOOK_APP_SECRET", buttonFacebook);
            F.Authenticate_OAUTH(this);

        }

        /// <summary>
        /// Closes the screen without sending anything; Finish also detaches the handlers.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// DatePicker.Month is zero-based, so 1 is added, and the date is written month first for
        /// the invariant culture. A picker on 2 March 1990 has Month 2 and gives "3/2/1990 00:00:00
        /// AM", which is read as 2 March 1990.
        /// </summary>
        private void buttonBirthday_Click(object sender, EventArgs e)
        {
            birthday = Convert.ToDateTime((buttonBirthday.Month + 1).ToString() + "/" + buttonBirthday.DayOfMonth + "/" + buttonBirthday.Year + " 00:00:00 AM", System.Globalization.CultureInfo.InvariantCulture);
        }
	}
}
