/*
 * Loads the timed events of one expedition, from the local database or from a web service, and
 * checks them once a minute to alert the user before and during each event. Each tick stops the
 * timer and selects rows that are not silenced and whose date range covers now. It works out the
 * minutes until today's start time and alerts at set thresholds when the recurrence rule matches.
 * A pool thread waits for the answer, which can open the spot's item screen or set the row's
 * DontNotify flag. The tick waits on inSendAlert, so alerts come one at a time.
 */
using System;
using System.Data;
using Android.App;
using Android.Content;
using Android.Widget;
using System.ComponentModel;

namespace EvveNix
{
    public class GeoTrexEvents
    {
        private EvveNix.wsMyGeoTrex.MyGeoTrex wsMGT;
        private DataSet dsTmp;
        private DataTable dt;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so ticks run off the UI thread.
        /// </summary>
        public System.Timers.Timer timer;
        DataTable dtEvents;
        string trexMainGUID;
        DataRow[] drRows;
        DateTime rowtime;
        Int32 happensIn;
        Int32 duration;
        /// <summary>
        /// happensIn, duration and dontNotify are shared by the tick and the answer worker;
        /// dontNotify carries the user's answer back to the tick.
        /// </summary>
        Int32 dontNotify;
        bool isLocalDB;
        Activity activity;

        bool isGeoSpotLoaded;  //used to tell the spot has already been loaded

        public GeoTrexEvents(Activity activity, string TrexMainGUID, bool isLocalDB)
        {
            this.activity = activity;

            try
            {
                trexMainGUID = TrexMainGUID;
                this.isLocalDB = isLocalDB;

                // Timer for Local Data -- new information populated when updated. 
                // When the server sends information, this will be started and loaded with 
                // the server data
                timer = new System.Timers.Timer(1000 * 60);
                // The interval above is 60,000 ms, one tick a minute; Enabled=false and Stop both
                // leave the timer off until events are loaded.
                timer.Enabled = false;
                timer.Elapsed += new System.Timers.ElapsedEventHandler(HandleTimerElapsed);
                timer.Stop();

                // Local rows get a computed DontNotify of 0, and quotes in the GUID and language
                // are doubled for the SQL literal, so O'Brien becomes O''Brien.
                if (isLocalDB)
                {
                    //read local database
                    dtEvents = Globals.Database.dbMGT.GetDataTable("tmp", "SELECT *, 0 AS DontNotify FROM MyGeoTrex_Trex_Main_Items_Events  WHERE TrexMainGUID ='" + (trexMainGUID ?? string.Empty).Replace("'", "''") + "' AND Language='" + (Globals.UserData.Language ?? string.Empty).Replace("'", "''") + "'");
                    // With no local events the timer never starts and no alerts are raised.
                    if (dtEvents.Rows.Count != 0)
                    {
                        timer.Start();
                        timer.Enabled = true;
                    }
                    return;
                }
                else
                {
                    Globals.pd = new ProgressDialog(this.activity);
                    Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
                    Globals.pd.SetTitle(Globals.GEN_LOADING);
                    Globals.pd.Show();
                    
                    //Get temp dataset to store the information in
                    dsTmp = new DataSet("MyGeoTrex");
                    // The request table's name carries the user ID after a '|', and its one row
                    // takes GUID and Language from the column defaults.
                    dt = new DataTable("MyGeoTrex|" + Globals.UserData.UserID);
                    dt.Columns.Add("GUID", typeof(System.String)).DefaultValue = trexMainGUID;
                    dt.Columns.Add("Language", typeof(System.String)).DefaultValue = Globals.UserData.Language;
                    dt.Rows.Add(dt.NewRow());
                    dsTmp.Tables.Add(dt);

                    //request the events from the server
                    wsMGT = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                    // The handler is attached before the async call, and the constructor returns
                    // at once; events arrive later in the completion handler.
                    wsMGT.MyGeoTrexGetEventsCompleted += new EvveNix.wsMyGeoTrex.MyGeoTrexGetEventsCompletedEventHandler(HandleWsMGTMyGeoTrexGetEventsCompleted);
                    wsMGT.MyGeoTrexGetEventsAsync(dsTmp);
                    return;
                }
            }
            catch (Exception e) { };
        }

        void HandleTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //Check to see if any events are scheduled, exit if nothing is loaded
            if (dtEvents == null || dtEvents.Rows.Count == 0) return;

            // The timer stays stopped for the whole tick so no new tick starts while this one
            // waits on the user. Every exit except the return after a loaded spot restarts it.
            timer.Enabled = false;
            timer.Stop();

            // Check Events -- only pull events where DontNotify =0 -- and the 
            // current date has to be between start date and end date
            try
            {
                // The selected rows belong to dtEvents, so setting DontNotify on them changes the
                // loaded table for later ticks.
                drRows = dtEvents.Select("DontNotify=0 AND StartDate<='" + DateTime.Now + "' AND EndDate >='" + DateTime.Now + "'");

                for (int i = 0; i < drRows.Length; i++)
                {
                    DayOfWeek d = System.DateTime.Now.DayOfWeek;
                    Int32 intDay = 0;

                    // Each weekday gets one bit, from Sunday 1 up to Saturday 64, to test against
                    // the DaysOfWeek mask; a mask of 34 (2|32) matches Monday and Friday.
                    switch (d)
                    {
                        case DayOfWeek.Sunday:
                            intDay = 1;
                            break;
                        case DayOfWeek.Monday:
                            intDay = 2;
                            break;
                        case DayOfWeek.Tuesday:
                            intDay = 4;
                            break;
                        case DayOfWeek.Wednesday:
                            intDay = 8;
                            break;
                        case DayOfWeek.Thursday:
                            intDay = 16;
                            break;
                        case DayOfWeek.Friday:
                            intDay = 32;
                            break;
                        case DayOfWeek.Saturday:
                            intDay = 64;
                            break;
                    }

                    // Today's date joined with the row's time of day gives today's start; a
                    // TimeOfDay of 14:00 always yields today at 14:00.
                    try { rowtime = Convert.ToDateTime(DateTime.Now.Date.ToShortDateString() + ' ' + Convert.ToDateTime(drRows[i]["TimeOfDay"]).TimeOfDay.ToString()); }
                    catch (Exception eer) { Globals.WriteLogFile("error: " + eer.Message + "\nDate: " + DateTime.Now.Date.ToShortDateString() + "\ntime: " + Convert.ToDateTime(drRows[i]["TimeOfDay"]).TimeOfDay.ToString()); }

                    // Minutes until the event starts

                    happensIn = Convert.ToInt16((rowtime.Subtract(DateTime.Now)).TotalMinutes);
                    
                    // Find the amount of time the event has left until it expires by Notifying this user
                    try { duration = Convert.ToInt16(drRows[i]["Duration"]); }
                    catch { duration = 60; }
                    // Once the start plus the duration lies in the past, the row is silenced for
                    // good. With a start of 14:00, a duration of 60 and a time of 15:10 this gives
                    // -70 + 60 = -10. The duration falls back to 60 minutes when unreadable.
                    if (happensIn + duration < 0) drRows[i]["DontNotify"] = 1;


                    
                    // At 14:20 the same event gives -20 + 60 = 40, so it is still running; it
                    // alerts on every tick and shows 0 minutes.
                    if (happensIn + duration >= 0)
                    {
                        // Check to see if the message should be displayed
                        if (happensIn == 120 || happensIn == 60 || happensIn == 30 || happensIn == 15 || happensIn == 10 || happensIn == 5 || happensIn <= 0)
                        {
                            // A row that raises no alert leaves no answer from an earlier one.
                            dontNotify = 0;
                            // Recurring rules compare today with the start date: Daily and Weekly
                            // both use the weekday mask, Monthly the day of month, and Yearly and
                            // Every the month and day.
                            DateTime rowStart = Convert.ToDateTime(drRows[i]["StartDate"]);
                            switch (Convert.ToInt16(drRows[i]["Occurs"]))
                            {
                                case 0: //Once
                                    isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                                case 1: //Daily
                                    if ((intDay & Convert.ToInt16(drRows[i]["DaysOfWeek"])) != 0) 
                                        isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                                case 2: //Weekly
                                    if ((intDay & Convert.ToInt16(drRows[i]["DaysOfWeek"])) != 0) 
                                        isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                                case 3: //Monthly
                                   if (DateTime.Now.Day == rowStart.Day) 
                                        isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                                case 4: //Yearly
                                    if (DateTime.Now.Month == rowStart.Month && DateTime.Now.Day == rowStart.Day) 
                                        isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                                case 5: //Every
                                    if (DateTime.Now.Month == rowStart.Month)
                                        if (DateTime.Now.Day == rowStart.Day) 
                                            isGeoSpotLoaded = SendEventAlert(drRows[i]["Description"].ToString(), happensIn < 0 ? 0 : happensIn, drRows[i]["TrexMainItemsGUID"].ToString());
                                    break;
                            }

                            // SendEventAlert sets inSendAlert, and the answer worker clears it
                            // only after setting dontNotify, so the value read next is this
                            // alert's answer; when no alert was raised the loop does not wait.
                            while (inSendAlert)
                                System.Threading.Thread.Sleep(100);

                            // One-time events (Occurs 0) are silenced after their first alert
                            // whatever the answer. Other rows take the answer: 1 silences the row,
                            // and 0 keeps it active.
                            drRows[i]["DontNotify"] = Convert.ToInt16(drRows[i]["Occurs"]) == 0 ? 1 : dontNotify; //Set do not notify on single events
                            // The Abort answer (2) keeps the row active and ends the tick early,
                            // skipping the remaining rows until the next minute.
                            if (dontNotify == 2)
                            {
                                drRows[i]["DontNotify"] = 0;
                                timer.Enabled = true;
                                timer.Start();
                                return;
                            }

                        }
                    }
                    // When isGeoSpotLoaded is true, as set on the UI thread after a Yes answer,
                    // the tick returns without restarting the timer.
                    if (isGeoSpotLoaded) return;
                }
            }
            catch (Exception ex) { Globals.WriteLogFile("GeoTrexEvents-->HandleTimerElapsed: " + ex.Message + "\n" + ex.StackTrace); }
            
            timer.Enabled = true;
            timer.Start();
        }

        public void TestEvent()
        {
            // Skipped while an alert is still waiting for an answer.
            if (inSendAlert) return;

            timer.Enabled = true;
            timer.Start();

            // Runs the check on the calling thread, including its waits for the user's answer.
            HandleTimerElapsed(null, null);
        }

        bool inSendAlert = false;
        /// <summary>
        /// Returns false on every path; the item-screen flag is set later by WaitForResponse.
        /// </summary>
        private bool SendEventAlert(string Description, Int32 happensIn, string geoSpotGUID)
        {
            inSendAlert = true;
            isGeoSpotLoaded = false;
            dontNotify = 0;

            //Find GeoSpot Information for Alert

            DataRow[] drGeoSpot;

            // If the current expedition or its items table is missing, the lookup throws, and the
            // alert is dropped with inSendAlert cleared.
            try { drGeoSpot = Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"].Select("GUID='" + geoSpotGUID + "'"); }
            catch { this.inSendAlert = false; return false; }

            // Falls back to the en-us template when the user's language has none.
            DataRow[] drGeoSpotMsgTemplate = Globals.dtMessages.Select("Code='EVENTNOTIFIER' AND Language='" + Globals.UserData.Language + "'");

            if(drGeoSpotMsgTemplate.Length == 0)
                drGeoSpotMsgTemplate = Globals.dtMessages.Select("Code='EVENTNOTIFIER' AND Language='en-us'");

            // Segment 1 is the message body that holds the placeholders.
            String[] AlertMessage = drGeoSpotMsgTemplate[0]["Description"].ToString().Split(new char[] { '|' });

            //PROCESS MESSAGE BUILDING
            
            //Replace <EVENTTEXT> Event Name
            AlertMessage[1] = AlertMessage[1].Replace("<EVENTTEXT>", Description);
                AlertMessage[1] = AlertMessage[1].Replace("<HAPPENSIN>", happensIn.ToString());

                // Without a matching spot, the spot and distance placeholders are removed.
                if (drGeoSpot != null && drGeoSpot.Length != 0)
                {
                    //Replace <GEOSPOT> Short Description of GeoSpot
                    AlertMessage[1] = AlertMessage[1].Replace("<GEOSPOT>", drGeoSpot[0]["DescriptionShort"].ToString());

                    //Replace <DISTANCE> Distance to GeoSpot
                    AlertMessage[1] = AlertMessage[1].Replace("<DISTANCE>", Globals.DisplayDistance(Convert.ToDouble(drGeoSpot[0]["GeoLat"]), Convert.ToDouble(drGeoSpot[0]["GeoLong"]), false));
                }
                else
                {
                    AlertMessage[1] = AlertMessage[1].Replace("<GEOSPOT>", string.Empty);
                    AlertMessage[1] = AlertMessage[1].Replace("<DISTANCE>", string.Empty);
                }


            // Cleared before the alert is queued so WaitForResponse waits for this answer.
            Globals.ActivityComplete = false;

            //Display notification...
            System.Threading.ThreadPool.QueueUserWorkItem(o => ShowEventNotification(geoSpotGUID, AlertMessage, string.Empty, true, true, true));

            

            return false;
        }

        void ShowEventNotification(string geoSpotGUID, String[] AlertMessage, String Caption, bool Modal, bool FullScreen, bool ShowClose)
        {
            
                // The alert is posted to the UI thread, and the waiting is handed to another pool
                // thread.
                this.activity.RunOnUiThread(() => Globals.AlertMessage(AlertMessage, string.Empty, true, true, true));
            
            System.Threading.ThreadPool.QueueUserWorkItem(o => WaitForResponse(geoSpotGUID));
        }

        void WaitForResponse(String geoSpotGUID)
        {
            while (!Globals.ActivityComplete)
            {
                System.Threading.Thread.Sleep(500);
            }

            // Yes opens the spot's item screen, and OK leaves dontNotify at 0 from SendEventAlert.
            // Cancel sets 1 and Abort sets 2, which the tick reads once inSendAlert clears.
            switch (Globals.MSGButtonResult)
            {
                case Globals.MessageResult.Yes:


                    // The media cache is created on the first Yes and reused afterwards.
                    if (Globals.mediaCacheTrex == null)
                    {
                        //Get the trexVideo
                        Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
                    }
                        this.activity.RunOnUiThread(() =>
                        {
                            Intent intent = new Intent(this.activity, typeof(GeoTrexpeditionItems));
                            // The item screen receives the spot GUID and whether the events came
                            // from the local database.
                            intent.PutExtra("TrexMainItemGUID", geoSpotGUID);
                            intent.PutExtra("IsLocal", isLocalDB);
                            this.activity.StartActivity(intent);

                            isGeoSpotLoaded = true;
                        });
                    
                    dontNotify = 0;

                    break;
                case Globals.MessageResult.OK:
                    break;
                case Globals.MessageResult.Cancel:
                    dontNotify = 1;
                    break;
                case Globals.MessageResult.Abort:
                    dontNotify = 2;
                    break;
            }
            // Cleared last so the waiting tick sees dontNotify already set.
            this.inSendAlert = false;
        }

        void WaitForActivityToLoad()
        {
        }

        void HandleWsMGTMyGeoTrexGetEventsCompleted(object sender, EvveNix.wsMyGeoTrex.MyGeoTrexGetEventsCompletedEventArgs args)
        {
            //dispose progress dialog
            if (Globals.pd != null)
            {
                // The dialog shown while loading from the server is closed here, once the answer
                // has come, on the UI thread.
                this.activity.RunOnUiThread(() =>
                {
                    Globals.pd.Dismiss();
                    Globals.pd.Dispose();
                    Globals.pd = null;
                });
            }
            
            try
            {
                // Check for Data...
                if (args.Result != null && args.Result.Tables.Count != 0 && args.Result.Tables[0].Rows.Count != 0)
                {
                    //Save to local data table
                    dtEvents = args.Result.Tables[0];

                    //Let timer start
                    timer.Start();
                    timer.Enabled = true;
                    return;
                }

            }
            catch { Globals.WriteLogFile("error on GetEventsCompeted... Results"); };

            // Empty or failed results end here, with the request tables released and the timer
            // left off.
            dt.Dispose();
            dt = null;
            dsTmp.Dispose();
            dsTmp = null;
        }

        /// <summary>
        /// Releases the timer, the service proxy and the tables, and ignores errors. Each field is
        /// nulled, so a second call finds nothing to do.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Elapsed -= new System.Timers.ElapsedEventHandler(HandleTimerElapsed);
                    timer.Dispose();
                    timer = null;
                }

                if (wsMGT != null)
                {
                    wsMGT.MyGeoTrexGetEventsCompleted -= new EvveNix.wsMyGeoTrex.MyGeoTrexGetEventsCompletedEventHandler(HandleWsMGTMyGeoTrexGetEventsCompleted);
                    wsMGT.Dispose();
                    wsMGT = null;
                }

                if (dsTmp != null)
                {
                    dsTmp.Dispose();
                    dsTmp = null;
                }

                if (dtEvents != null)
                {
                    dtEvents.Dispose();
                    dtEvents = null;
                }

                if (drRows != null)
                {
                    drRows = null;
                }
            }
            catch (Exception ex) { };
        }
    }
}
