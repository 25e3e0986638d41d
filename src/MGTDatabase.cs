/*
 * Keeps a local database file of code tables and trip records in step with a web service, and
 * answers the app's read queries against it. The constructor opens the file, loads its command
 * texts, and sends the newest local change times to the service. It saves whatever the service
 * returns, then copies label and message codes into shared Globals tables. Each query method looks
 * up a stored command text by its upper-cased name, swaps its "@Name_" placeholders for quoted
 * values, and runs it through dbMGT. The two proximity queries share a cached result table and
 * view, and recompute each row's distance from the current GPS fix every time they are called.
 */
using System;
using System.Linq;
using System.Threading;
using System.Data;

	
namespace EvveNix
{
    public class MGTDatabase
    {
        /// <summary>
        /// All reads and writes go through this object. Its GetProcs lookup is what the query
        /// methods below read their command text from.
        /// </summary>
        public Database dbMGT;

        /// <summary>
        /// Cached result of the last proximity query. The six-argument Get_TrexAvailable overload
        /// reuses it while it is non-null. The seven-argument overload clears it before querying,
        /// and Get_TrexCloseBy replaces it on every call.
        /// </summary>
        public DataTable dtClosestGeoTrexpeditions; 
        /// <summary>
        /// View over the cached table, sorted by DistanceInMeters descending.
        /// GetClosestGeoTrexpedition writes fresh distances into the table behind it and copies
        /// rows out in this view's order.
        /// </summary>
        public DataView dvClosestGeoTrexpeditions;

        /// <summary>
        /// Progress dialog shown while the web service call runs. UpdateBaseCodes disposes it and
        /// sets it back to null, so a later sync can create a new one.
        /// </summary>
        public ActionDialog actionDialog;

        public MGTDatabase(string UserName)
        {
            // Loads three command files, one for each SPType, before any query can run. Every
            // query method fails, and returns null, if its named command was not loaded here.
            Globals.WriteLog("Creating database and SP's...");
            dbMGT = new Database(Globals.BaseDir + "/Database/MGT.db3",UserName);
            dbMGT.SetupProcs("Database/GetProcedures.txt", Database.SPType.Get);
            dbMGT.SetupProcs("Database/InsertProcedures.txt", Database.SPType.Insert);
            dbMGT.SetupProcs("Database/UpdateProcedures.txt", Database.SPType.Update);
            Globals.WriteLog("Creating database and SP's... Completed!");

            // Runs before the sync so that the GEN_UPDATING text used by the dialog below comes
            // from descriptions already in the local file. On an empty file it finds no row and
            // leaves the globals unchanged. Any exception inside it, including one from a null
            // Globals.UserData, is swallowed there.
            SetupMainLabels();
            // Returns one row holding the newest code change time, plus the newest description
            // change time for the user's language ("en-us" when there is no user or language).
            // IFNULL falls back to '1/1/1900' when that language has no descriptions. An empty
            // codes table gives zero rows.
            string sql = @"SELECT ModifiedDate AS CodesModifiedDate, 
                            IFNULL((SELECT ModifiedDate 
		                    FROM MyGeoTrex_Codes_Descriptions WHERE Language='" + SqlEscape(Globals.UserData == null || Globals.UserData.Language==null ? "en-us" : Globals.UserData.Language) +@"' 
		                    ORDER BY ModifiedDate DESC LIMIT 1),'1/1/1900') AS CodesDescModifiedDate
                            FROM MyGeoTrex_Codes ORDER BY ModifiedDate DESC LIMIT 1";

            // The row count of this table is reused below as the test for whether a sync has ever
            // succeeded: zero rows takes the first-time path.
            var dtModifiedDates = dbMGT.GetDataTable("MyGeoTrex_Codes", sql);
            // Request sent to the web service: a single table, named after the language, with one
            // row of two change times.
            DataSet ds = new DataSet("MyGeoTrex");
            DataTable dtMGT_Codes = new DataTable(Globals.UserData == null || Globals.UserData.Language == null ? "en-us" : Globals.UserData.Language);
            dtMGT_Codes.Columns.Add("CodesModifiedDate",typeof(DateTime)).DefaultValue = Convert.ToDateTime("1/1/1900 12:00 AM");
            dtMGT_Codes.Columns.Add("CodesDescModifiedDate", typeof(DateTime)).DefaultValue = Convert.ToDateTime("1/1/1900 12:00 AM");
            // Adding a fresh NewRow gives a row that already holds the column defaults, midnight
            // on 1/1/1900. That default is what gets sent when nothing is stored locally.
            dtMGT_Codes.Rows.Add(dtMGT_Codes.NewRow());
            ds.Tables.Add(dtMGT_Codes);


            // Sends times one second past the newest local records. For example, a newest
            // ModifiedDate of 10:15:30 is sent as 10:15:31.
            if( dtModifiedDates.Rows.Count != 0) 
            {
                ds.Tables[0].Rows[0]["CodesModifiedDate"] = ((DateTime)dtModifiedDates.Rows[0]["CodesModifiedDate"]).AddSeconds(1);
                ds.Tables[0].Rows[0]["CodesDescModifiedDate"] = ((DateTime)dtModifiedDates.Rows[0]["CodesDescModifiedDate"]).AddSeconds(1);
            }


            Globals.WriteLogFile("THE VALUE SENT FOR MGT_CODES ModifiedDate = " + ds.Tables[0].Rows[0]["CodesModifiedDate"].ToString());
            Globals.WriteLogFile("THE VALUE SENT FOR MGT_CODES_DESC ModifiedDate = " + ds.Tables[0].Rows[0]["CodesDescModifiedDate"].ToString());
            // Renames the request table to the user's language once user data exists; it was
            // already named the same way above.
            if (Globals.UserData != null)
            {
                ds.Tables[0].TableName = Globals.UserData.Language;
            }

            // Counts the distinct CodeType values held locally. Fewer than nine resets both times
            // to 1/1/1900, so the full set of codes is requested even when some are already
            // stored. The string is converted to DateTime by the column's type.
            var iCnt= dbMGT.GetDataTable("tmp", "SELECT CodeType FROM MyGeoTrex_Codes GROUP BY CodeType");
            if (iCnt.Rows.Count < 9) { //minumum of tables for the application to run with defined in base realtime service
                Globals.WriteLogFile("***NOT ALL REQUIRED DATABASE RECORDS RETREIVED!!!****** Have: " + dtModifiedDates.Rows.Count.ToString());
                ds.Tables[0].Rows[0]["CodesModifiedDate"] = "1/1/1900";
                ds.Tables[0].Rows[0]["CodesDescModifiedDate"] = "1/1/1900";
            }
                

            try
            {
                // Some codes are held locally. Online, the service is called synchronously and its
                // result saved; offline, the Globals tables are filled from what is already
                // stored.
                if (dtModifiedDates.Rows.Count > 0)
                {
                    Globals.WriteLogFile("******START***** Retreive updated Base Codes.");
                    if (Globals.NetworkReachable) {
                        actionDialog = new ActionDialog(Globals.GEN_UPDATING);
                        wsMyGeoTrex.MyGeoTrex ws = new wsMyGeoTrex.MyGeoTrex();
                        ws.Url = Globals.wsURL;
                        // Blocks until the service answers. UpdateBaseCodes saves the returned
                        // DataSet and, if the save succeeds, rebuilds the Globals tables.
                        DataSet dsNewTrexData = ws.MyGeoTrexGetBaseCodes(ds);
                        UpdateBaseCodes(dsNewTrexData);
                        
                    }
                    else SetupGlobalTables();//if no connection then get the exisiting database codes
                }
                else
                {
                    // Nothing is held locally, so a connection is required. Offline, only an alert
                    // is shown, and the Globals tables are not filled by this constructor.
                    if (Globals.NetworkReachable) { 
                        Globals.WriteLogFile("******START****** Get base codes 1st time!");
                        try
                        {
                            actionDialog = new ActionDialog(Globals.GEN_UPDATING);
                            wsMyGeoTrex.MyGeoTrex ws = new wsMyGeoTrex.MyGeoTrex();
                            ws.Url = Globals.wsURL;
                            DataSet dsNewTrexData = ws.MyGeoTrexGetBaseCodes(ds);
                            UpdateBaseCodes(dsNewTrexData);
                            Globals.WriteLogFile("******COMPLETE****** Get base codes 1st Time");
                        }
                        catch (Exception ex)
                        {
                            // Rethrows to the outer catch. There, zero local rows leads to the
                            // first-time alert and an early return.
                            throw;
                        }
                        finally
                        {
 
                        }
                    }
                    else Globals.AlertMessage(Globals.MessageCode.GEN_RequiredToConntect1stTime, false);
                }
                Globals.WriteLogFile("**Finished Initializing MGTDatabase***");
                // The temporary tables are disposed only on this success path. When an exception
                // is caught, they are left to the garbage collector.
                dtModifiedDates.Dispose();
                iCnt.Dispose();
                dtMGT_Codes.Dispose();
            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("Error MGTDatabase: " + ex.Message);
                // With no local codes there is nothing to fall back on, so the user is told that
                // Internet access is required and the constructor ends.
                if (dtModifiedDates.Rows.Count == 0)
                {
                    Globals.AlertMessage(new string[] { "First Time Error!", "You MUST have Internet access for first time use!", "OK" }, string.Empty, false, true, false);
                    return;
                }
                // Some codes exist locally, so a failed update still leaves the app with the
                // stored labels and messages.
                SetupGlobalTables();//if the update failed then get the exisiting database codes
            }
        }

        /// <summary>
        /// Reads and writes the user name held by dbMGT, so both objects always report the same
        /// value.
        /// </summary>
        public string userName{ 
            get { return dbMGT._UserName; }
            set { dbMGT._UserName = value; }
        }

        private void DelayedWait(int delayInMilliseconds) {
            Thread aThread = new Thread(new ThreadStart(() =>
                {
                    Thread.Sleep(delayInMilliseconds);
                }));
            aThread.IsBackground = true;
            aThread.Start();
        }

       

        /// <summary>
        /// Passes the DataSet from an asynchronous base-code request on to UpdateBaseCodes.
        /// </summary>
        void Handle_MGTwsMyGeoTrexGetBaseCodesCompleted1 (object sender, wsMyGeoTrex.MyGeoTrexGetBaseCodesCompletedEventArgs args)
        {
            UpdateBaseCodes(args.Result);
        }

        /// <summary>
        /// Saves a service result and, only when SaveDataSet returns true, reloads the Globals
        /// tables. A null DataSet or a failed save keeps the existing Globals content. Exceptions
        /// are logged, not rethrown. The dialog is disposed on every path, including after an
        /// exception.
        /// </summary>
        private void UpdateBaseCodes(DataSet ds)
        {
            try
            {

                // "SYSTEM" is recorded as the saving user when no one is signed in.
                string userName = "SYSTEM";
                if (Globals.UserData != null) userName =  Globals.UserData.UserName;
                bool bRet = false;
                if (ds != null) { bRet = dbMGT.SaveDataSet(ds, "MyGeoTrex", userName, true);}
                if (bRet) this.SetupGlobalTables();
            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("***MGTDatabase-->Handle_MGTwsMyGeoTrexGetBaseCodesCompleted1: " + ex.Message);
            }
            if (actionDialog != null) {
                this.actionDialog.Dispose();
                this.actionDialog = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Applies the per-table overload to each table in the set, so every row of every table is
        /// flagged as Added.
        /// </summary>
        public void MarkAllAdded(DataSet ds)
        {
            for (int i = 0; i < ds.Tables.Count; i++){
                MarkAllAdded(ds.Tables[i]);
            }
        }

        /// <summary>
        /// Flags every row as Added. SetAdded throws unless a row is Unchanged, so AcceptChanges
        /// runs first to clear any Added or Modified state. Without it, rows already Added or
        /// edited would fail.
        /// </summary>
        public void MarkAllAdded(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dt.Rows[i].AcceptChanges();
                dt.Rows[i].SetAdded();
            }
        }

        /// <summary>
        /// Rebuilds the shared lookup tables from the local file. UILabels rows go into dtNIBLabels
        /// and Messages rows into dtMessages. Rows of five more code types are then appended to
        /// dtMessages, so one table answers all those lookups. An exception at any step skips the
        /// remaining steps and is only logged.
        /// </summary>
        private void SetupGlobalTables()
        {
            try
            {

                Globals.WriteLogFile("Get NIB Codes");
                // Called before each query, so every read first goes through dbMGT's in-use check.
                dbMGT.DelayIfInUse();
                Globals.dtNIBLabels = Get_MYGeoTrex_CodesByCodeTypeLanguage("UILabels", Globals.UserData == null ? "en-us" : Globals.UserData.Language);

                Globals.WriteLogFile("Get Message codes");
                dbMGT.DelayIfInUse();
                Globals.dtMessages = Get_MYGeoTrex_CodesByCodeTypeLanguage("Messages", Globals.UserData == null ? "en-us" : Globals.UserData.Language);
                // Re-reads the dialog texts now that new descriptions may have been saved.
                SetupMainLabels();

                //Add more messages from other code typses.
                DataTable dtTmp;
                string[] codeTypes = new string[] { "LANGUAGE", "PROXIMITY_KM", "PROXIMITY_MI", "DISTANCEIN", "GENDER"};
                for (int i = 0; i < codeTypes.Length; i++)
                {
                    dbMGT.DelayIfInUse();
                    // If dtMessages or this result is null, the ImportRow loop throws, and the
                    // outer catch ends the whole rebuild.
                    dtTmp = Get_MYGeoTrex_CodesByCodeTypeLanguage(codeTypes[i].ToString(), Globals.UserData == null ? "en-us" : Globals.UserData.Language);
                    for (int j = 0; j < dtTmp.Rows.Count; j++)
                    {
                        Globals.dtMessages.ImportRow(dtTmp.Rows[j]);
                    }
                }
               
            }
            catch (Exception ex)
            {
                Globals.WriteLogFile("Error SetupGlobalTables: " + ex.Message);
            }
            Globals.WriteLogFile("Finished Get Message codes");
        }

        /// <summary>
        /// Fills eight shared dialog texts from one pipe-separated description: code ActionDialog,
        /// type MESSAGES, in the user's language. Pieces map by position, so "a|b|c|d|e|f|g|h" sets
        /// GEN_LOADING to "a" through to GEN_SAVETOCLOUD "h". With fewer than eight pieces, the
        /// first missing index throws. The exception is swallowed, and the texts assigned before it
        /// keep their new values.
        /// </summary>
        private void SetupMainLabels()
        {
            try
            {
                var dt = dbMGT.GetDataTable("tmp","SELECT MCD.Description " +
                "FROM MyGeoTrex_Codes MC " + 
                "INNER JOIN MyGeoTrex_Codes_Descriptions MCD ON " + 
                "  MCD.CodeGUID = MC.GUID AND " + 
                "  MCD.Active = 1 AND " +
                "  MCD.Language='" + SqlEscape(Globals.UserData.Language) + @"'
                WHERE MC.CodeType='MESSAGES' AND MC.Code='ActionDialog' AND " + 
                "  MC.Active = 1");

                // No active matching row leaves all eight globals as they were.
                if (dt.Rows.Count != 0)
                {
                    Globals.GEN_LOADING = dt.Rows[0]["Description"].ToString().Split('|')[0];
                    Globals.GEN_SAVING = dt.Rows[0]["Description"].ToString().Split('|')[1];
                    Globals.GEN_PLEASEWAIT = dt.Rows[0]["Description"].ToString().Split('|')[2];
                    Globals.GEN_UPDATING = dt.Rows[0]["Description"].ToString().Split('|')[3];
                    Globals.GEN_INITIALIZING = dt.Rows[0]["Description"].ToString().Split('|')[4];
                    Globals.GEN_PREPARING = dt.Rows[0]["Description"].ToString().Split('|')[5];
                    Globals.GEN_SAVETODEVICE = dt.Rows[0]["Description"].ToString().Split('|')[6];
                    Globals.GEN_SAVETOCLOUD = dt.Rows[0]["Description"].ToString().Split('|')[7];
                }
            }
            catch (Exception ex)
            {
 
            }
        }

        void Handle_MGTwsMyGeoTrexGetBaseCodesCompleted (object sender, wsMyGeoTrex.MyGeoTrexGetBaseCodesCompletedEventArgs args)
        {
            UpdateBaseCodes(args.Result);
        }

        /// <summary>
        /// Doubles each single quote so that the value can sit inside a '...' SQL literal; for
        /// example, it's becomes it''s. A null value stays null, and concatenating it between
        /// quotes gives the empty literal ''.
        /// </summary>
        private string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataTable Get_MyGeoTrex_Trex_MainByUserGUIDLanguage(string TrexCode, string UserGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByUserGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@UserGUID_", "'" + SqlEscape(UserGUID) + @"'")
                            .Replace("@Code_", "'" + SqlEscape(TrexCode) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main",SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable Get_MYGeoTrex_CodesByCodeTypeLanguage(string TrexCode, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MYGeoTrex_CodesByCodeTypeLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@CodeType_", "'" + SqlEscape(TrexCode) + @"'");
                return dbMGT.GetDataTable("MYGeoTrex_Codes", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the description rows of one trip in the given language, or null on failure.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_DescriptionsByTrexMainGUIDLanguage(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_DescriptionsByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Descriptions", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the item descriptions for all items of one trip in the given language.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_Items_DescriptionsByTrexMainGUIDLanguage(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_DescriptionsByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'"  + SqlEscape(Language) + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Descriptions", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable Get_MyGeoTrex_Trex_Main_Items_Media_DescriptionsByTrexMainGUID(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_Media_DescriptionsByTrexMainGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'"  + SqlEscape(Language) + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media_Descriptions", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same placeholders as the previous method, but it reads the command stored under the name
        /// that ends in "Language".
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_Items_Media_DescriptionsByTrexMainGUIDLanguage(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_Media_DescriptionsByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@Language_", "'" + SqlEscape(Language)  + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media_Descriptions", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a multi-statement delete for one trip. The stored text is split on "---" lines into
        /// separate statements, run in order, with empty pieces dropped. Returns true only when
        /// every statement ran; statements already run before a failure are not undone by this
        /// method.
        /// </summary>
        public bool Delete_MyGeoTrexAllByTrexMainGUID(string TrexMainGUID)
        {
            string SPCmd;
            string[] spDelimiter = { "---" };
            try
            {
                dbMGT.GetProcs.TryGetValue("MYGeoTrex_Delete_MyGeoTrexAllByTrexMainGUID".ToUpper(), out SPCmd);
                string[] cmdArray = SPCmd.Split(spDelimiter, StringSplitOptions.RemoveEmptyEntries);

                // Uses the shared global dialog, which must already exist; otherwise the
                // NullReferenceException makes the method return false before anything is deleted.
                Globals.actionDialogGlobal.progressBar.Visibility = Android.Views.ViewStates.Invisible;
                Globals.actionDialogGlobal.progressBar.Progress = 0;
                // The label shows progress as "current...total"; with three statements it reads
                // "1...3", "2...3" and then "3...3".
                Globals.actionDialogGlobal.labelText.Text = "" + 1 + "..." + cmdArray.Length;
                int counter = 1;
                float Increment = (float)(1.0 / cmdArray.Length);
                foreach(string sCmd in cmdArray)
                {
                    Globals.actionDialogGlobal.progressBar.Progress += Convert.ToInt16(Increment);
                    Globals.actionDialogGlobal.labelText.Text = "" + counter + "..." + cmdArray.Length;
                    counter++;
                    // Only the trip GUID placeholder is filled in each statement.
                    string s = sCmd.Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                    dbMGT.ExecuteCommand(Database.CmdType.ExecuteNonQuery, s);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The start time goes through ToString and back through SQliteDateFormat, so it is parsed
        /// again with the current culture.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainGUIDLanguage(string TrexMainGUID, DateTime StartsDate)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToString()) + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Also filters by the allowed image and sound type lists. Each list is passed as one
        /// quoted, escaped string.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainGUIDLanguageMediaTypes(string TrexMainGUID, string Language, DateTime StartsDate, string ValidImageTypes, string ValidSoundTypes)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainGUIDLanguageMediaTypes".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToString()) + @"'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@ValidImageTypes_", "'" + SqlEscape(ValidImageTypes) + @"'")
                            .Replace("@ValidSoundTypes_", "'" + SqlEscape(ValidSoundTypes) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up media by a single item GUID instead of a trip GUID.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainItemsGUIDLanguage(string TrexMainItemsGUID, DateTime StartsDate)
        {
            try
            {
                string SPCmd; 
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainItemsGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToString()) + @"'")
                            .Replace("@TrexMainItemsGUID_", "'" + SqlEscape(TrexMainItemsGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns all items of one trip; no date placeholder is filled.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUID(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguage(string TrexMainGUID, string Language, DateTime StartsDate, int BaseOnly)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue(BaseOnly == 0
                    ? "MyGeoTrex_Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguage".ToUpper() : "MyGeoTrex_Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguageBaseOnly".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@BaseOnly_",BaseOnly.ToString()).Replace("@Active_", "'1'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToShortDateString() + " 12:00:00 AM") + @"'")
                            .Replace("@EndsDate_", "'" + SQliteDateFormat(StartsDate.ToShortDateString() + " 11:59:59 PM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses only a start of midnight on the given day; no end bound is filled.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_ItemsGPSONLYByTrexMainGUIDLanguage(string TrexMainGUID, string Language, DateTime StartsDate)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_ItemsGPSONLYByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToShortDateString() + " 12:00 AM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up items by item GUID, starting at midnight of StartsDate's day.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_Main_ItemsByTrexMainItemsGUIDLanguage(string TrexMainItemsGUID, string Language, DateTime StartsDate)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_Main_ItemsByTrexMainItemsGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@TrexMainItemsGUID_", "'" + SqlEscape(TrexMainItemsGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToShortDateString() + " 12:00 AM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable Get_MyGeoTrex_Trex_MainByTrexMainGUIDLanguage(string TrexMainGUID, string Language)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches one trip's main row by GUID. Get_TrexComplete puts this result first in its
        /// DataSet.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_MainByGUID(string TrexMainGUID)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@GUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main", SPCmd);
            }
            catch (Exception){
                return null;
            }
        }

        /// <summary>
        /// Text fields become prefix patterns with a trailing %. City "Spring" becomes 'Spring%',
        /// and a null or empty value becomes '%'. Language stays an exact match.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_MainByLanguageAndOtherFields(string Language, DateTime StartsDate, string Description, string City, string State, string PostalCode, string Country)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByLanguageAndOtherFields".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                            .Replace("@City_", "'" + SqlEscape(City) + @"%'")
                            .Replace("@State_", "'" + SqlEscape(State) + @"%'")
                            .Replace("@PostalCode_", "'" + SqlEscape(PostalCode) + @"%'")
                            .Replace("@Country_", "'" + SqlEscape(Country) + @"%'")
                            .Replace("@Description_", "'" + SqlEscape(Description) + @"%'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToShortDateString() + " 12:00 AM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The result table is named "Tmp", unlike the other trip queries.
        /// </summary>
        public DataTable Get_Trex_MainSplashImageByTrexGUID(string TrexMainGUID)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_Trex_MainSplashImageByTrexGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'").Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'");
                return dbMGT.GetDataTable("Tmp", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable Get_MyGeoTrex_Trex_MainByTrexMainGUIDLanguage(string TrexMainGUID, string Language, string TrexTypeCode)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByTrexMainGUIDLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'").Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                    .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                    .Replace("@CodeType_", "'" + SqlEscape(TrexTypeCode) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The start time is kept as given, not snapped to midnight. The location fields use the
        /// same % prefix patterns as the search above.
        /// </summary>
        public DataTable Get_MyGeoTrex_Trex_MainByUserID(string UserID, DateTime StartsDate, string City, string State, string PostalCode, string Country)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_Trex_MainByUserID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                    .Replace("@UserID_", "'" + SqlEscape(UserID) + @"'")
                    .Replace("@StartsDate_", "'" + SQliteDateFormat(StartsDate.ToString()) + @"'")
                    .Replace("@City_", "'" + SqlEscape(City) + @"%'")
                    .Replace("@State_", "'" + SqlEscape(State) + @"%'")
                    .Replace("@PostalCode_", "'" + SqlEscape(PostalCode) + @"%'")
                    .Replace("@Country_", "'" + SqlEscape(Country) + @"%'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns trip type codes, filled with the user GUID, language and code type.
        /// </summary>
        public DataTable Get_MYGeoTrex_TrexTypeCodesByCodeTypeLanguage(string UserGUID, string Language, string TrexType)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MYGeoTrex_TrexTypeCodesByCodeTypeLanguage".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                    .Replace("@UserGUID_", "'" + SqlEscape(UserGUID) + @"'")
                    .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                    .Replace("@CodeType_", "'" + SqlEscape(TrexType) + @"'");
                return dbMGT.GetDataTable("TrexTypes", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns media rows, including media data, for one trip item.
        /// </summary>
        public DataTable Get_Trex_Main_Items_MediaMediaDataByTrexMainItemsGUID(string TrexMainItemsGUID)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_Trex_Main_Items_MediaMediaDataByTrexMainItemsGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'")
                    .Replace("@TrexMainItemsGUID_", "'" + SqlEscape(TrexMainItemsGUID) + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Trex_Main_Items_Media", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gathers one trip's main row, descriptions, items, item descriptions, media and media
        /// descriptions into a single DataSet. It uses the signed-in user's language and the
        /// current time. Each table has a distinct name, which DataSet requires. If any query
        /// returns null, Tables.Add throws, and the whole method returns null.
        /// </summary>
        public DataSet Get_TrexComplete(string TrexMainGUID)
        {
            try
            {
                DataSet ds = new DataSet("MyGeoTrex");
                ds.Tables.Add(Get_MyGeoTrex_Trex_MainByGUID(TrexMainGUID));
        
                ds.Tables.Add(Get_MyGeoTrex_Trex_Main_DescriptionsByTrexMainGUIDLanguage(TrexMainGUID, Globals.UserData.Language));
                ds.Tables.Add(Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUID(TrexMainGUID, Globals.UserData.Language));
                ds.Tables.Add(Get_MyGeoTrex_Trex_Main_Items_DescriptionsByTrexMainGUIDLanguage(TrexMainGUID, Globals.UserData.Language));
                ds.Tables.Add(Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainGUIDLanguage(TrexMainGUID, DateTime.Now));
                ds.Tables.Add(Get_MyGeoTrex_Trex_Main_Items_Media_DescriptionsByTrexMainGUID(TrexMainGUID, Globals.UserData.Language));
                return ds;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Clears the cache before querying, whatever ForceReload holds, so the overload below
        /// always re-runs the query.
        /// </summary>
        public DataTable Get_TrexAvailableByGeoLatGeoLongLanguageProximity(string Language, float Proximity, string TrexCode, int HowMany, string Description, bool ForceReload, string SortOrder)
        {
            this.dtClosestGeoTrexpeditions = null;
            return Get_TrexAvailableByGeoLatGeoLongLanguageProximity(Language, Proximity, TrexCode, HowMany, Description, SortOrder);
        }

        public DataTable Get_TrexAvailableByGeoLatGeoLongLanguageProximity(string Language, float Proximity, string TrexCode, int HowMany, string Description, string SortOrder)
        {
            try
            {
                if (this.dtClosestGeoTrexpeditions == null)
                {
                    string SPCmd;
                    dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_TrexAvailableByGeoLatGeoLongLanguageProximity".ToUpper(), out SPCmd);
                    //don't filter by proximity, just return all "active" events and their distance away
                    SPCmd = SPCmd.Replace("@Active_", "'1'").Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                                .Replace("@TrexCode_", "'" + SqlEscape(TrexCode) + @"'")
                                .Replace("@HowMany_", "" + "" + HowMany + "")
                                .Replace("@Description_", "'" + SqlEscape(Description) + @"'")
                                .Replace("@StartsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 12:00 AM") + @"'")
                                .Replace("@EndsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 11:59 PM") + @"'")
                                .Replace("@UserID_", "'" + Globals.UserData.UserID + @"'")
                                .Replace("@SortOrder_", SortOrder);
                    this.dtClosestGeoTrexpeditions = dbMGT.GetDataTable("MyGeoTrex_Trex_Main_SplashImage", SPCmd);
                    this.dvClosestGeoTrexpeditions = new DataView(dtClosestGeoTrexpeditions);
                    this.dvClosestGeoTrexpeditions.Sort = "DistanceInMeters Desc";
                }

                return GetClosestGeoTrexpedition(this.dvClosestGeoTrexpeditions);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the codes of one CodeType. No language placeholder is filled.
        /// </summary>
        public DataTable Get_MyGeoTrexGetBaseCodes(string CodeType)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MYGeoTrex_Get_MYGeoTrex_CodesByCodeType".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@Active_", "'1'").Replace("@CodeType_", "'" + SqlEscape(CodeType) + "'");
                return dbMGT.GetDataTable("MyGeoTrex_Codes", SPCmd);
            }
            catch (Exception)
            {
                 return null;
            }
        }

        /// <summary>
        /// Re-queries, replaces the shared cache, and returns only the rows within Proximity
        /// meters, nearest first. For example, with Proximity 500, rows at 120 m and 480 m are kept
        /// and a row at 750 m is dropped. Rows with no distance, because there is no GPS fix, fail
        /// the filter comparison.
        /// </summary>
        public DataTable Get_TrexCloseByByGeoLatGeoLongLanguageProximity(string Language, float Proximity, string TrexCode, int HowMany, string Description)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_TrexCloseByByGeoLatGeoLongLanguageProximity".ToUpper(), out SPCmd);
                // @TrexCode_ and @Favorites_ go in as raw SQL text. Proximity is quoted.
                SPCmd = SPCmd.Replace("@Favorites_", "0")
                            .Replace("@Active_", "'1'")
                            .Replace("@Language_", "'" + SqlEscape(Language) + @"'")
                            .Replace("@Proximity_", "'" + Proximity + @"'")
                            .Replace("@TrexCode_",TrexCode)
                            .Replace("@HowMany_", "" + "" + HowMany + "")
                            .Replace("@Description_", "'" + SqlEscape(Description) + @"'")
                            .Replace("@StartsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 12:00 AM") + @"'")
                            .Replace("@EndsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 11:59 PM") + @"'");
                this.dtClosestGeoTrexpeditions = dbMGT.GetDataTable("MyGeoTrex_Trex_Main_SplashImage", SPCmd);
                // Adds an empty SplashImage byte[] column. Because the Clone calls below copy the
                // schema, the returned rows carry it too.
                dtClosestGeoTrexpeditions.Columns.Add("SplashImage", typeof(byte[]));
                this.dvClosestGeoTrexpeditions = new DataView(dtClosestGeoTrexpeditions);
                this.dvClosestGeoTrexpeditions.Sort = "DistanceInMeters Desc";
                // Filters and sorts a detached copy, so the cached table keeps all rows and its
                // descending view.
                DataView dvWithinProximity = new DataView(GetClosestGeoTrexpedition(this.dvClosestGeoTrexpeditions));
                dvWithinProximity.RowFilter = "DistanceInMeters <=" + Proximity.ToString();
                dvWithinProximity.Sort = "DistanceInMeters";
                // Clone copies only the schema. The loop then imports the filtered rows in
                // ascending distance order.
                DataTable dtRet = dvWithinProximity.Table.Clone();
                try
                {
                    for (int i = 0; i < dvWithinProximity.Count; i++)
                    {
                        dtRet.ImportRow(dvWithinProximity[i].Row);
                    }
                    return dtRet;
                }
                catch (Exception ex)
                {
                    Globals.WriteLogFile("Get Closest Trex Error!" + ex.Message);
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a DistanceInMeters value into every row of the view's underlying table, so the
        /// cached table itself is changed. It then returns a detached copy of the rows in the
        /// view's current sort order. Without a GPS fix, or at a latitude of exactly 0, every
        /// distance is set to DBNull.
        /// </summary>
        private DataTable GetClosestGeoTrexpedition(DataView dvTmp)
        {
            DataTable dtRet = dvTmp.Table.Clone();
            for (int i = 0; i < dvTmp.Table.Rows.Count; i++)
            {
                if (Globals.GPSLocation == null || Globals.GPSLocation.Latitude ==0)
                {
                    dvTmp.Table.Rows[i]["DistanceInMeters"] = DBNull.Value; 
                    continue;
                }
                // Location.DistanceBetween puts the distance in meters into results[0]. The extra
                // slots can hold bearings.
                float[] results = new float[10];
                Android.Locations.Location.DistanceBetween(Convert.ToDouble(dvTmp.Table.Rows[i]["GeoLat"]), Convert.ToDouble(dvTmp.Table.Rows[i]["GeoLong"]),
                    Globals.GPSLocation.Latitude, Globals.GPSLocation.Longitude, results);
                dvTmp.Table.Rows[i]["DistanceInMeters"] = results[0];
            }
            // Reads the rows through the view after the distances are written, so the copy follows
            // the new sort order.
            for (int j = 0; j < dvTmp.Count; j++)
            {
                dtRet.ImportRow(dvTmp[j].Row);
            }
            return dtRet;
        }

        public DataTable Get_MyGeoTrex_AdsForOfflineByTrexTypeCode(string TrexCodeType)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_AdsForOfflineByTrexTypeCode".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@TrexCodeType_", "'" + SqlEscape(TrexCodeType) + @"'")
                             .Replace("@StartsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 12:00 AM") + @"'")
                             .Replace("@EndsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 11:59 PM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Ads", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        

        /// <summary>
        /// Same as the method above, but selects ads by trip GUID instead of trip type code.
        /// </summary>
        public DataTable Get_MyGeoTrex_AdsForOfflineByTrexMainGUID(string TrexMainGUID)
        {
            try
            {
                string SPCmd;
                dbMGT.GetProcs.TryGetValue("MyGeoTrex_Get_MyGeoTrex_AdsForOfflineByTrexMainGUID".ToUpper(), out SPCmd);
                SPCmd = SPCmd.Replace("@TrexMainGUID_", "'" + SqlEscape(TrexMainGUID) + @"'")
                             .Replace("@StartsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 12:00 AM") + @"'")
                             .Replace("@EndsDate_", "'" + SQliteDateFormat(DateTime.Now.ToShortDateString() + " 11:59 PM") + @"'");
                return dbMGT.GetDataTable("MyGeoTrex_Ads", SPCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fills standard columns on a row, only where the column exists, and returns the same row.
        /// GUID is set only when it is DBNull. Active, dates, user names and font values are always
        /// overwritten. A row with CreatedBy or ModifiedBy columns requires a signed-in user.
        /// </summary>
        public DataRow SetDBDefaults(DataRow drRow)
        {
            if (drRow.Table.Columns.Contains("GUID") && drRow["GUID"] == DBNull.Value)
                drRow["GUID"] = Guid.NewGuid().ToString();
            if (drRow.Table.Columns.Contains("Active"))
                drRow["Active"] = 1;
            if (drRow.Table.Columns.Contains("CreatedDate"))
                drRow["CreatedDate"] = SQliteDateFormat(DateTime.Now.ToString());
            if (drRow.Table.Columns.Contains("ModifiedDate"))
                drRow["ModifiedDate"] = SQliteDateFormat(DateTime.Now.ToString());
            if (drRow.Table.Columns.Contains("CreatedBy"))
                drRow["CreatedBy"] = Globals.UserData.UserName.ToString();
            if (drRow.Table.Columns.Contains("ModifiedBy"))
                drRow["ModifiedBy"] = Globals.UserData.UserName.ToString();
            if (drRow.Table.Columns.Contains("FontName"))
                drRow["FontName"] = "Helvetica";
            if (drRow.Table.Columns.Contains("FontSize"))
                drRow["FontSize"] = "16";
            if (drRow.Table.Columns.Contains("FontStyle"))
                drRow["FontStyle"] = "Normal";
            if (drRow.Table.Columns.Contains("FontColor"))
                drRow["FontColor"] = "ffffff";
            return drRow;
        }

        /// <summary>
        /// Parses the text with the current culture and rewrites it as year-MM-ddTHH:mm:ss on a
        /// 24-hour clock, zero-padded. For example, 2:05:09 PM on the 7th of month 3 gives
        /// -03-07T14:05:09 after the year. Fixed-width fields make such strings sort in time order.
        /// Text that cannot be parsed throws FormatException, which the query methods catch and
        /// turn into null.
        /// </summary>
        public string SQliteDateFormat(string DateValue)
        {
            DateTime dt = Convert.ToDateTime(DateValue);
            string strDateTime = dt.Year.ToString() + "-" + dt.Month.ToString().PadLeft(2, '0') + "-" + dt.Day.ToString().PadLeft(2, '0') + "T" + dt.Hour.ToString().PadLeft(2, '0') + ":" + dt.Minute.ToString().PadLeft(2, '0') + ":" + dt.Second.ToString().PadLeft(2, '0');
            return strDateTime;
        }


    }
}
