/*
 * Builds one row of a friend list from a DataRow and lets the user send a friend request or
 * unfriend that person through a web service. A button click picks add or remove from the row's
 * FriendStatus and shows a confirmation alert. A thread-pool worker then polls
 * Globals.ActivityComplete until the user answers, and sends a one-row DataSet to
 * MyGeoTrexUpdateStatsAsync. The completion handler runs on the UI thread and writes the new
 * status into the row and its status text. The field requestType carries the chosen state from the
 * worker to that handler.
 */
using System;
using System.Data;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;

namespace EvveNix
{
    class FriendList_CellView
    {
        public ImageView imageBackground;
        public ImageButton buttonSelectFriend;
        public TextView textTrexCnt;
        public TextView labelTrexCnt;
        public TextView textUserName;
        public TextView labelUserName;
        public TextView textStatus;
        public TextView labelStatus;
        public View view;
        public DataRow dr;
        public Activity context;

        /// <summary>
        /// Status names indexed by the FriendStatus value, taken from the '|'-separated
        /// FRIENDREQUESTSTATES label; stays null when that label row is missing.
        /// </summary>
        private string[] FriendStates;

        enum friendMode { addFriend, removeFriend }
        /// <summary>
        /// Set by WaitForResponse before the request is sent and read by the completion handler to
        /// update the row.
        /// </summary>
        int requestType;


        public FriendList_CellView(Activity context, DataRow row)
        {
            this.context = context;
            // Inflated with no parent, so the caller attaches view to its list itself.
            view = context.LayoutInflater.Inflate(Resource.Layout.FriendList_CellView, null);

            dr = row;

            SetupOutlets();
            SetupTheme();
            SetupLabels();

            DataRow[] drStates = Globals.dtNIBLabels.Select("Code='FRIENDREQUESTSTATES'");
            if (drStates.Length != 0)
            {
                FriendStates = new string[drStates.Length];
                // The split result replaces the array allocated above; status 4, for example,
                // shows segment index 4, the fifth one.
                FriendStates = drStates[0]["Description"].ToString().Split(new char[] { '|' });
            }

            buttonSelectFriend.Click += new EventHandler(buttonSelectFriend_Click);
        }

        void buttonSelectFriend_Click(object sender, EventArgs e)
        {
            // Status 5 counts as not a friend, so the click offers to add; any other status, such
            // as 4, offers to unfriend.
            FriendRequest((Convert.ToInt16(dr["FriendStatus"]) == 5 ? friendMode.addFriend : friendMode.removeFriend), dr["UserName"].ToString());
        }

        void FriendRequest(friendMode mode, String UserName)
        {

            // With no network nothing is shown and the row is left unchanged.
            if (Globals.NetworkReachable)
            {
                // The message is picked by mode and the user's language; its '|' segments feed the
                // alert, and segment 1 is the body that names the friend.
                DataRow[] AlertButtons = Globals.dtMessages.Select("Code='" + (mode == friendMode.addFriend ? "FRIENDREQUESTSUBMIT" : "FRIENDUNFRIENDSUBMIT") + "' and Language='" + Globals.UserData.Language + "'");
                String[] AlertMessage = AlertButtons[0]["Description"].ToString().Split(new char[] { '|' });

                AlertMessage[1] = AlertMessage[1].Replace("<FRIENDNAME>", UserName);

                // Cleared before the alert is shown so WaitForResponse waits for this answer and
                // not for a flag left by an earlier alert.
                Globals.ActivityComplete = false;
                Globals.AlertMessage(AlertMessage, string.Empty, true, true, false);

                // Waiting runs off the UI thread because it blocks in a sleep loop until the alert
                // sets the flag.
                System.Threading.ThreadPool.QueueUserWorkItem(o => WaitForResponse(mode, UserName));
            }
        }

        void WaitForResponse(friendMode mode, String UserName)
        {
            while (!Globals.ActivityComplete)
            {
                System.Threading.Thread.Sleep(500);
            }

            // Index 0 gives 0 for add and -1 for unfriend; index 1 gives 5 for add (not a friend,
            // as the listing row sends) and 4 for unfriend; any other index sends nothing.
            switch (Globals.MSGButtonResultIndex)
            {
                case 0:
                    requestType = (mode == friendMode.addFriend ? 0 : -1);
                    break;
                case 1:
                    requestType = (mode == friendMode.addFriend ? 5 : 4);
                    break;
                default:
                    return;
            }


            DataSet ds = new DataSet("MyGeoTrex");

            // Each column's DefaultValue carries its value, so the single NewRow added below is
            // filled entirely from these defaults.
            DataTable dt = new DataTable("MyGeoTrex_Users_Friends");

            // Adding creates a new record with the current user's ID and a fresh GUID.
            if (mode == friendMode.addFriend)
            {
                dt.Columns.Add("UserID", typeof(System.String)).DefaultValue = Globals.UserData.UserID;
                dt.Columns.Add("FriendUserName", typeof(System.String)).DefaultValue = UserName;
                dt.Columns.Add("Comments", typeof(System.String)).DefaultValue = string.Empty;
                dt.Columns.Add("CreatedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
                dt.Columns.Add("CreatedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
                dt.Columns.Add("ModifiedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
                dt.Columns.Add("ModifiedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
                dt.Columns.Add("Active", typeof(System.Int32)).DefaultValue = 1;
                dt.Columns.Add("State", typeof(System.Int32)).DefaultValue = requestType;
                dt.Columns.Add("GUID", typeof(System.String)).DefaultValue = System.Guid.NewGuid().ToString();
            }
            else
            {
                // Unfriending sends the keys the row already holds (OrigUserID,
                // OrigFriendUserName, OrigGUID), so the existing record is the one changed.
                dt.Columns.Add("UserID", typeof(System.String)).DefaultValue = dr["OrigUserID"].ToString();
                dt.Columns.Add("FriendUserName", typeof(System.String)).DefaultValue = dr["OrigFriendUserName"].ToString();
                dt.Columns.Add("Comments", typeof(System.String)).DefaultValue = string.Empty;
                dt.Columns.Add("CreatedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
                dt.Columns.Add("CreatedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
                dt.Columns.Add("ModifiedBy", typeof(System.String)).DefaultValue = Globals.UserData.UserName;
                dt.Columns.Add("ModifiedDate", typeof(System.DateTime)).DefaultValue = DateTime.Now;
                dt.Columns.Add("Active", typeof(System.Int32)).DefaultValue = 1;
                dt.Columns.Add("State", typeof(System.Int32)).DefaultValue = requestType;
                dt.Columns.Add("GUID", typeof(System.String)).DefaultValue = dr["OrigGUID"].ToString();
            }

            dt.Rows.Add(dt.NewRow());

            ds.Tables.Add(dt);

            EvveNix.wsMyGeoTrex.MyGeoTrex GeoTrex = new EvveNix.wsMyGeoTrex.MyGeoTrex();
            GeoTrex.Url = Globals.wsURL;


            try
            {
                // This method runs on a pool thread, so the dialog is created and shown on the UI
                // thread.
                context.RunOnUiThread(() =>
                {
                    Globals.pd = new ProgressDialog(context);
                    Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
                    Globals.pd.SetTitle(Globals.GEN_SAVING);
                    Globals.pd.Show();
                });

                // The handler is attached before the call starts so that a fast completion is not
                // missed.
                GeoTrex.MyGeoTrexUpdateStatsCompleted += new EvveNix.wsMyGeoTrex.MyGeoTrexUpdateStatsCompletedEventHandler(HandleWsMyGeoTrexUpdateStatsCompleted);
                GeoTrex.MyGeoTrexUpdateStatsAsync(ds);
            }
            catch (Exception ex)
            {
                // Only errors raised while starting the async call land here; a failure reported
                // in the completion args is checked by the completion handler.
                Globals.WriteLogFile("Error Saving Rating!: " + ex.Message);
            }
        }

        void HandleWsMyGeoTrexUpdateStatsCompleted(object sender, EvveNix.wsMyGeoTrex.MyGeoTrexUpdateStatsCompletedEventArgs args)
        {
            context.RunOnUiThread(() =>
            {
                // Failures while closing the dialog are ignored so the row update below still
                // runs.
                try
                {
                    if (Globals.pd != null)
                    {
                        Globals.pd.Dismiss();
                        Globals.pd.Dispose();
                        Globals.pd = null;
                    }
                }
                catch (Exception) { }

                // A failed request, on the network or on the server, leaves the row's status as it was.
                if (args.Error != null || args.Result.Tables[0].TableName.ToUpper() == "ERROR") return;

                // An unfriend answered with index 0 sends -1, but the row stores 5, so the next
                // click offers to add again; requestType 4 stays 4 and shows FriendStates[4].
                dr["FriendStatus"] = (requestType == -1 ? 5 : requestType);
                textStatus.Text = FriendStates[Convert.ToInt16(dr["FriendStatus"])];
            });
        }

        public void Dispose()
        {
        }

        private void SetupOutlets()
        {
            // Views are looked up inside the inflated cell and not in the activity.
            imageBackground = view.FindViewById<ImageView>(Resource.Id.imageBackground);
            labelStatus = view.FindViewById<TextView>(Resource.Id.labelStatus);
            labelTrexCnt = view.FindViewById<TextView>(Resource.Id.labelTrexCnt);
            labelUserName = view.FindViewById<TextView>(Resource.Id.labelUserName);
            textStatus = view.FindViewById<TextView>(Resource.Id.textStatus);
            textTrexCnt = view.FindViewById<TextView>(Resource.Id.textTrexCnt);
            textUserName = view.FindViewById<TextView>(Resource.Id.textUserName);
            buttonSelectFriend = view.FindViewById<ImageButton>(Resource.Id.buttonSelectFriend);
        }

        private void SetupTheme()
        {
            // The asset path is the theme folder plus a device suffix; for a theme named "Dark" on
            // the iPad type it opens "Dark/menu_bg_ipad.png".
            imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
        }

        private void SetupLabels()
        {
            // Each label's Tag holds the index of its text among the '|' segments of the
            // FRIENDLIST_CellView row; a Tag of "2" takes the third segment. A label with no Tag
            // keeps its layout text, and nothing changes when the row is missing.
            DataRow[] dr = Globals.dtNIBLabels.Select("Code='FRIENDLIST_CellView'");
            int cnt = 0;

            if (dr.Length != 0)
            {
                foreach (string s in dr[0]["Description"].ToString().Split(new char[] { '|' }))
                {
                    if (labelUserName.Tag != null && (Convert.ToInt16(labelUserName.Tag.ToString()) == cnt)) labelUserName.Text = s;
                    if (labelStatus.Tag != null && (Convert.ToInt16(labelStatus.Tag.ToString()) == cnt)) labelStatus.Text = s;
                    if (labelTrexCnt.Tag != null && (Convert.ToInt16(labelTrexCnt.Tag.ToString()) == cnt)) labelTrexCnt.Text = s;
                    
                    cnt += 1;
                }
            }

        }


    }
}
