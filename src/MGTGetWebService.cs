/*
 * Wraps a generated web-service proxy for the MyGeoTrex service behind methods that build a
 * request DataSet, call one service operation and check the reply. Most methods call setupWS,
 * which replaces the proxy, the request DataSet named "MyGeoTrex" and an empty table, then add
 * parameter columns, fill one row and send it. Most replies are accepted only when the DataSet is
 * named "MyGeoTrex" and its first table has the expected name, and ValidateDataSet also alerts the
 * user when they do not. Methods that call the service catch every exception, and those with a
 * result return null or false instead, some after logging through Globals.WriteLogFile. Request
 * and reply live in instance fields that each call overwrites, so one instance should run one
 * request at a time.
 */
using System;
using System.Linq;
using System.Data;

namespace EvveNix
{
    public class MGTGetWebService
    {
        /// <summary>
        /// Proxy of the latest request; most methods create a new one and set its Url from
        /// Globals.wsURL, so a change to that URL takes effect on the next call.
        /// </summary>
        EvveNix.wsMyGeoTrex.MyGeoTrex ws;
        private string _UserID;
        /// <summary>
        /// Request DataSet, table and row are replaced by setupWS and filled by the method that
        /// called it. They keep the last request after the call returns, and
        /// MyGeoTrexUpdateUserFavorites sends whatever table dtTmp then holds.
        /// </summary>
        private DataSet dsTmp;
        private DataTable dtTmp;
        private DataRow drRow;
        /// <summary>
        /// Holds the reply of the most recent request; the methods return this object or its first
        /// table, so what a caller gets back is the same object this field refers to until the next
        /// call.
        /// </summary>
        private DataSet dsResults;

        /// <summary>
        /// Sent to the service by name through ToString, so renaming a member changes the MediaType
        /// value in the request.
        /// </summary>
        public enum MediaType
        {
            TrexMain,
            TrexMainItemsMedia,
            TrexMainItemsMediaDescription
        }

        /// <summary>
        /// Sent by name as the DataType value, so TREXMAINITEMSDESC travels as the text
        /// "TREXMAINITEMSDESC".
        /// </summary>
        public enum ItemsDataType
        {
            TREXMAINITEMS,
            TREXMAINITEMSDESC
        }

        /// <summary>
        /// Creates the first proxy with a Timeout of 3600 and probes the service with GetLogin to
        /// set Globals.NetworkReachable. Only this proxy gets that Timeout; the proxies later
        /// methods create keep the proxy's default.
        /// </summary>
        public MGTGetWebService()
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;
                ws.Timeout = 3600;

                DataSet dsLogin = new DataSet();
                // A reply without an exception is enough to mark the network reachable.
                ws.GetLogin(this.dsResults);
                Globals.NetworkReachable = true;
            }
            catch (Exception e)
            {
                // Only a message containing "No route to host" clears the flag; any other
                // exception leaves Globals.NetworkReachable as it was, and construction still
                // completes.
                if(e.Message.Contains("No route to host"))
                {
                    Globals.NetworkReachable = false;
                }
            }
        }
        /// <summary>
        /// Asks for the current user's favorites and returns the reply without any name check; any
        /// exception, including one from reading Globals.UserData, gives null.
        /// </summary>
        public DataSet MyGeoTrexGetUserFavorites()
        {
            try
            {
                DataSet ds = new DataSet("MyGeoTrex");
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                DataTable dt = new DataTable("Favorites");
                // Sends a single Favorites table with one row whose only column defaults to the
                // current user ID.
                dt.Columns.Add("UserID", typeof(string)).DefaultValue = Globals.UserData.UserID;
                dt.Rows.Add(dt.NewRow());
                ds.Tables.Add(dt);

                return ws.MyGeoTrexGetFavorites(ds);
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// Sends the table currently held in dtTmp as the only table of a new "MyGeoTrex" DataSet,
        /// so the request depends on what the last setupWS-based call or the caller left there. The
        /// reply is returned unchecked, and any exception gives null.
        /// </summary>
        public DataSet MyGeoTrexUpdateUserFavorites()
        {
            try
            {
                DataSet ds = new DataSet("MyGeoTrex");
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                ds.Tables.Add(dtTmp);

                return ws.MyGeoTrexUpdateFavorites(ds);
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Forwards the caller's request DataSet unchanged and returns the raw bytes from the
        /// service, or null on any exception.
        /// </summary>
        public byte[] MyGeoTrexGetTrexMovieSound(DataSet ds)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                return ws.MyGeoTrexGetTrexMovieSound(ds);
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Pass-through call: the caller builds the request, the reply is returned without the name
        /// checks used elsewhere, and null means an exception.
        /// </summary>
        public DataSet MyGeoTrexGetBaseCodes(DataSet ds)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                return ws.MyGeoTrexGetBaseCodes(ds);
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Pass-through call like MyGeoTrexGetBaseCodes; null means an exception, not a refused
        /// account.
        /// </summary>
        public DataSet CreateAccount(DataSet dsUserData)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                return ws.CreateAccount(dsUserData);
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Pass-through call; the caller must read the result from the returned DataSet, and null
        /// means an exception.
        /// </summary>
        public DataSet ValidateUser(DataSet dsUserData)
        {
            try
            {

                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                return ws.ValidateUser(dsUserData);
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Builds a "Login" table with one row of credentials and sends it. On a reply named
        /// MYGEOTREX whose first table is LOGIN in any letter case, it stores the returned user ID
        /// with the given name and password in Globals.UserData and saves it. Returns false when
        /// the check fails and on any exception, including a LOGIN table with no rows, since
        /// Rows[0] then throws.
        /// </summary>
        public bool Login(string UserName, string Password, string DeviceID)
        {
            try
            {
                setupWS("Login");
                dtTmp.Columns.Add("UserName", typeof(string)).DefaultValue = string.Empty;
                dtTmp.Columns.Add("Password", typeof(string)).DefaultValue = string.Empty;
                dtTmp.Columns.Add("DeviceID", typeof(string)).DefaultValue = string.Empty;

                drRow = dtTmp.NewRow();
                drRow["UserName"] = UserName;
                drRow["Password"] = Password;
                drRow["DeviceID"] = DeviceID;
                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.GetLogin(dsTmp);

                if (dsResults != null &&
                    dsResults.DataSetName.ToUpper() == "MYGEOTREX" &&
                    dsResults.Tables.Count > 0 &&
                    dsResults.Tables[0].TableName.ToUpper() == "LOGIN")
                {
                    // Only the first row's UserID is read; any later rows are ignored.
                    Globals.UserData.UserID = dsResults.Tables[0].Rows[0]["UserID"].ToString();
                    Globals.UserData.LoggedIn = true;
                    Globals.UserData.UserName = UserName;
                    Globals.UserData.Password = Password;
                    Globals.UserData.Save();

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Prepares a request: a new proxy at Globals.wsURL, a new DataSet named "MyGeoTrex" and an
        /// empty table with the given name, such as "MyGeoTrex|42" for user ID 42. Adding columns,
        /// the row and the table to dsTmp is left to the caller.
        /// </summary>
        private bool setupWS(string tableName)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                dsTmp = new DataSet("MyGeoTrex");
                dtTmp = new DataTable(tableName);

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Every value of the single row comes from a column DefaultValue, so NewRow needs no
        /// assignments. A valid reply has "MyGeoTrex_Trex_Main_Items" as its first table and is
        /// returned whole.
        /// </summary>
        public DataSet GetMyGeoTrexGetTrexItem(string TrexMainGUID, string TrexMainItemsGUID, ItemsDataType DataType)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                DataSet ds= new DataSet("MyGeoTrex");
                DataTable dt = new DataTable("MyGeoTrex|" + Globals.UserData.UserID);
                dt.Columns.Add("DataType", typeof(string)).DefaultValue = DataType.ToString();
                dt.Columns.Add("TrexMainGUID", typeof(string)).DefaultValue = TrexMainGUID;
                dt.Columns.Add("TrexMainItemsGUID", typeof(string)).DefaultValue = TrexMainItemsGUID;
                dt.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
                // The service receives flags as integers: true becomes 1 and false 0.
                dt.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                // StartsDate is today at midnight.
                dt.Columns.Add("StartsDate", typeof(DateTime)).DefaultValue = DateTime.Today;
                // GPSOnly and Mode are fixed for every request from this method.
                dt.Columns.Add("GPSOnly", typeof(int)).DefaultValue = 1;
                dt.Columns.Add("Mode", typeof(string)).DefaultValue = "LongDescription";


                dt.Rows.Add(dt.NewRow());
                ds.Tables.Add(dt);

                dsResults = ws.MyGeoTrexGetTrexItem(ds);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main_Items")) return null;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Requests by the user's ID, language and a code; the reply is returned whole when its
        /// first table is "MyGeoTrex_Trex_Main", otherwise null with an alert from ValidateDataSet.
        /// </summary>
        public DataSet GetMyGeoTrex(string trexType)
        {
            try
            {
                setupWS("MyGeoTrex|" + Globals.UserData.UserID);
                dtTmp.Columns.Add("UserID", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("Code", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["UserID"] = Globals.UserData.UserID;
                drRow["Language"] = Globals.UserData.Language;
                // trexType is already a string, so ToString only forwards it; a null trexType
                // throws here and the method returns null.
                drRow["Code"] = trexType.ToString();

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.GetMyGeoTrex(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main")) return null;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Asks for a whole trex with TableMode fixed to "ALL"; the language comes from the caller
        /// rather than the user's setting, while IgnoreLanguage still comes from Globals.UserData.
        /// </summary>
        public DataSet GetMyGeoTrexGetTrexComplete(string GeoTrexMainGUID, string Language)
        {
            try
            {
                setupWS("MyGeoTrex|" + _UserID);
                dtTmp.Columns.Add("TrexMainGUID", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("TableMode", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["TrexMainGUID"] = GeoTrexMainGUID;
                drRow["Language"] = Language;
                drRow["TableMode"] = "ALL";

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrexComplete(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main")) return null;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Same request as the DataTable overload below, but the caller chooses the table-name
        /// prefix and gets the whole reply DataSet back.
        /// </summary>
        public DataSet GetMyGeoTrexGetTrex(string TrexGUID, string Language, string TrexCode, string dsName)
        {
            try
            {
                setupWS(dsName +"|" + _UserID);
                dtTmp.Columns.Add("CodeType", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("GUID", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["CodeType"] = TrexCode;
                drRow["Language"] = Language;
                drRow["GUID"] = TrexGUID;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrex(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main")) return null;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Uses the fixed prefix "MyGeoTrexGUID" and returns only the first table of a valid reply.
        /// </summary>
        public DataTable GetMyGeoTrexGetTrex(string TrexGUID, string Language, string TrexCode)
        {
            try
            {
                setupWS("MyGeoTrexGUID|" + _UserID);
                dtTmp.Columns.Add("CodeType", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("GUID", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["CodeType"] = TrexCode;
                drRow["Language"] = Language;
                drRow["GUID"] = TrexGUID;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrex(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main")) return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Lists codes for a code type; unlike most flags here, UserOnly travels as a bool column
        /// rather than 1 or 0. A valid reply has "TrexCodes" as its first table, which is returned
        /// alone.
        /// </summary>
        public DataTable GetMyGeoTrexGetTrexCodes(string TrexCode, string Language, bool UserOnly)
        {
            try
            {
                setupWS("TrexCodes|" + _UserID);
                dtTmp.Columns.Add("CodeType", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("UserOnly", typeof(bool));

                drRow = dtTmp.NewRow();
                drRow["CodeType"] = TrexCode;
                drRow["Language"] = Language;
                drRow["UserOnly"] = UserOnly;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrexCodes(dsTmp);

                if (!ValidateDataSet(dsResults, "TrexCodes")) return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Uploads only the added and modified rows of the given DataSet. Returns false when the
        /// reply is a DataSet whose name differs, ignoring case, from the one sent, and on any
        /// exception, which is logged; a null reply counts as success.
        /// </summary>
        public bool SaveMyGeoTrex(DataSet dsMyGeoTrex)
        {
            try
            {
                ws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
                ws.Url = Globals.wsURL;

                // DataSetChangedRows writes ModifiedDate into the caller's rows before copying
                // them, so the caller's DataSet is changed even if the upload then fails.
                DataSet ds= ws.MyGeoTrexCreateGeoTrexpedition(DataSetChangedRows(dsMyGeoTrex));
                if (ds != null && ds.DataSetName.ToUpper() != dsMyGeoTrex.DataSetName.ToUpper())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Globals.WriteLogFile("Error saving trex to web: " + e.Message);
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Builds a DataSet with the same name and a schema copy of each table, holding copies of
        /// the Added and Modified rows; Unchanged, Deleted and Detached rows are left out, but
        /// tables are kept even when empty. Example: a table with rows in states Added, Unchanged
        /// and Modified yields a copy with two rows, both marked Added.
        /// </summary>
        private DataSet DataSetChangedRows(DataSet ds)
        {
            DataSet dsReturn = new DataSet(ds.DataSetName);

            for (int i = 0; i < ds.Tables.Count; i++)
            {
                // Clone copies the schema and constraints without any rows.
                DataTable odt = ds.Tables[i].Clone();
                for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                {
                    switch (ds.Tables[i].Rows[j].RowState)
                    {
                        case DataRowState.Added:
                        case DataRowState.Modified:
                            // ModifiedDate is stamped on each copied row, so each table with such
                            // rows must have a ModifiedDate column.
                            ds.Tables[i].Rows[j]["ModifiedDate"] = DateTime.Now;
                            odt.ImportRow(ds.Tables[i].Rows[j]);
                            // ImportRow keeps the source row's state; AcceptChanges then SetAdded
                            // turns a Modified copy into an Added one, so every copied row reaches
                            // the service as Added.
                            odt.Rows[odt.Rows.Count - 1].AcceptChanges();
                            odt.Rows[odt.Rows.Count - 1].SetAdded();
                            break;
                    }
                }
                dsReturn.Tables.Add(odt);
            }

            return dsReturn;
        }
        /// <summary>
        /// Shortcut for the user's own trex types without favorites: isUser true, userFavorites
        /// false.
        /// </summary>
        public DataTable GetMyGeoTrexGetTrexTypes()
        {
            return GetMyGeoTrexGetTrexTypes(true, false);
        }
        /// <summary>
        /// The parameter named dsTmp hides the field of that name, so the caller's DataSet is what
        /// gets sent; setupWS supplies the fresh proxy. Returns the service's answer, or false on
        /// any exception.
        /// </summary>
        public bool DeleteTrex(DataSet dsTmp)
        {
            try
            {
                setupWS("MyGeoTrex|" + Globals.UserData.UserID);

                return ws.MyGeoTrexDeleteTrex(dsTmp);
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Fetches the base records of one trex for the current user. A reply is kept only when
        /// named exactly "MyGeoTrex"; its tables are not checked and no alert is shown on failure.
        /// </summary>
        public DataSet GetMyTrexMainBase(string TrexMainGUID)
        {
            try
            {
                setupWS("MyGeoTrex|" + Globals.UserData.UserID);
                dtTmp.Columns.Add("UserID", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("TrexMainGUID", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["UserID"] = Globals.UserData.UserID;
                drRow["Language"] = Globals.UserData.Language;
                drRow["TrexMainGUID"] = TrexMainGUID;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.GetMyGeoTrexMainBase(dsTmp);

                if (dsResults == null ||
                    dsResults.DataSetName != "MyGeoTrex")
                    return null;

                // SaveMyGeoTrex compares the server's reply name with the name of the DataSet it
                // is given, so a DataSet from here is checked against this new name when saved.
                dsResults.DataSetName = "MyGeoTrexCreateGeoTrexpedition|" + Globals.UserData.UserID;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Sends the same request as GetMyGeoTrex but to GetMyGeoTrexMain, and returns only the
        /// first table of a valid reply.
        /// </summary>
        public DataTable GetMyTrexMainByTrexType(string trexType)
        {
            try
            {
                setupWS("MyGeoTrex|" + Globals.UserData.UserID);
                dtTmp.Columns.Add("UserID", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("Code", typeof(string));

                drRow = dtTmp.NewRow();
                drRow["UserID"] = Globals.UserData.UserID;
                drRow["Language"] = Globals.UserData.Language;
                drRow["Code"] = trexType.ToString();

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.GetMyGeoTrexMain(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main")) return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// All three values come from column defaults, so the single NewRow needs no assignments; a
        /// valid reply's first table is "MyGeoTrex_Trex_Main_Items_Events".
        /// </summary>
        public DataSet GetMyGeoTrexTrexMainItemsEvents(string TrexMainGUID)
        {
            try
            {
                setupWS("MyGeoTrex|" + Globals.UserData.UserID);
                dtTmp.Columns.Add("GUID", typeof(string)).DefaultValue = TrexMainGUID;
                dtTmp.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;

                dtTmp.Rows.Add(dtTmp.NewRow());
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetEvents(dsTmp);

                if (!ValidateDataSet(dsResults, "MyGeoTrex_Trex_Main_Items_Events")) return null;

                return dsResults;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Lists trex types near the user. UserGUID carries the user ID only when isUser is true
        /// and an empty string otherwise, and UserFavorites is 1 or 0.
        /// </summary>
        public DataTable GetMyGeoTrexGetTrexTypes(bool isUser, bool userFavorites)
        {
            try
            {
                setupWS("TrexCodes|" + _UserID);
                dtTmp.Columns.Add("CodeType", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("UserGUID", typeof(string));
                dtTmp.Columns.Add("UserFavorites", typeof(int));
                dtTmp.Columns.Add("GeoLat", typeof(double));
                dtTmp.Columns.Add("GeoLong", typeof(double));
                dtTmp.Columns.Add("UserDefaultDistance", typeof(double));
                // The default is taken when the column is added, so the NewRow below carries that
                // moment.
                dtTmp.Columns.Add("LocalDateTime", typeof(DateTime)).DefaultValue = DateTime.Now;

                drRow = dtTmp.NewRow();
                drRow["CodeType"] = "TREXTYPE";
                drRow["Language"] = Globals.UserData.Language;
                drRow["UserGUID"] = isUser ? Globals.UserData.UserID : string.Empty;
                drRow["UserFavorites"] = userFavorites ? 1 : 0;
                // The GPS location is sent when it exists, and the fixed pair below when it does
                // not.
                drRow["GeoLat"] = Globals.GPSLocation != null ? Globals.GPSLocation.Latitude : 39.1774826049805;
                drRow["GeoLong"] = Globals.GPSLocation != null ? Globals.GPSLocation.Longitude : -94.4880981445313;
                // Settings under 500 are replaced by 10000000: a setting of 300 sends 10000000,
                // while 800 is sent as 800.
                drRow["UserDefaultDistance"] = Globals.UserData.ProximityInMeters >= 500 ? Globals.UserData.ProximityInMeters : 10000000;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrexTypes(dsTmp);

                if (!ValidateDataSet(dsResults, "TrexTypes")) return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// The caller builds the whole request and setupWS only supplies the fresh proxy; a valid
        /// reply must have "TrexCloseBy" as its first table, which is returned alone.
        /// </summary>
        public DataTable GetMyGeoTrexCloseBy(DataSet ds)
        {
            try
            {
                setupWS("TrexCloseBy|" + _UserID);

                dsResults = ws.MyGeoTrexCloseBy(ds);
                if (!ValidateDataSet(dsResults, "TrexCloseBy")) return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Builds and returns a media request without sending it; there is no try block, so
        /// exceptions reach the caller. StartsDate arrives as text and is converted when stored in
        /// the DateTime column, so text that can't be read as a date throws here.
        /// </summary>
        public DataSet SetupGetTrexMedia(MediaType mediaType, string GUID, string Language, string StartsDate)
        {
            setupWS("TrexMainMedia|" + _UserID);
            dtTmp.Columns.Add("MediaType", typeof(string));
            dtTmp.Columns.Add("Language", typeof(string));
            dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
            dtTmp.Columns.Add("StartsDate", typeof(DateTime));
            dtTmp.Columns.Add("GUID", typeof(string));

            drRow = dtTmp.NewRow();
            drRow["MediaType"] = mediaType.ToString();
            drRow["Language"] = Language;
            drRow["StartsDate"] = StartsDate;
            drRow["GUID"] = GUID;

            dtTmp.Rows.Add(drRow);
            dsTmp.Tables.Add(dtTmp);

            return dsTmp;
        }
        /// <summary>
        /// Sends the request from SetupGetTrexMedia and returns the first table when the reply is
        /// named "MyGeoTrex". The table name is not checked and no alert is shown; an empty reply
        /// makes Tables[0] throw, and that, like any other exception, is logged with its stack
        /// trace and gives null.
        /// </summary>
        public DataTable MyGeoTrexGetTrexMedia(MediaType mediaType, string GUID, string Language, string StartsDate)
        {
            try
            {
                dsResults = ws.MyGeoTrexGetTrexMedia(SetupGetTrexMedia(mediaType, GUID, Language, StartsDate));
                if (dsResults == null ||
                    dsResults.DataSetName != "MyGeoTrex")
                    return null;

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                Globals.WriteLogFile("MyGeoTrexGetTrexMedia error: " + e.Message + "\n" + e.StackTrace);
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Requests the user's trex filtered by Globals.UserData.TrexToShowFilter, with RowIndex
        /// passed to the service unchanged. The table name has no user suffix, and CreatedBy
        /// defaults to the user name.
        /// </summary>
        public DataTable MyGeoTrexGetMyGeoTrexByUser(int RowIndex)
        {
            try
            {
                setupWS("MyGeoTrexUserID");
                dtTmp.Columns.Add("UserID", typeof(string));
                dtTmp.Columns.Add("Codes", typeof(string));
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage ? 1 : 0;
                dtTmp.Columns.Add("RowIndex", typeof(int));
                dtTmp.Columns.Add("CreatedBy", typeof(string)).DefaultValue = Globals.UserData.UserName;

                drRow = dtTmp.NewRow();
                drRow["UserID"] = Globals.UserData.UserID;
                drRow["Codes"] = Globals.UserData.TrexToShowFilter();
                drRow["Language"] = Globals.UserData.Language;
                drRow["RowIndex"] = RowIndex;

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetMyGeoTrexByUser(dsTmp);

                if (!ValidateDataSet(dsResults, "TrexMainInProximity")) return null;
                // After validation, a byte-array column SplashImage is added to the returned
                // table; each existing row holds DBNull in it.
                dsResults.Tables[0].Columns.Add("SplashImage", typeof(byte[]));

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                Globals.WriteLogFile("MyGeoTrexGetMyGeoTrexByUser error: " + e.Message + "\n" + e.StackTrace);
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Searches trex around a point with all filters sent in one row. A valid reply has
        /// "TrexMainInProximity" as its first table, the same name MyGeoTrexGetMyGeoTrexByUser
        /// expects, and gains the same empty SplashImage column.
        /// </summary>
        public DataTable MyGeoTrexGetTrexMainByProximity(string TrexCode, double GeoLat, double GeoLong, float Proximity, bool UserOnly, bool Featured, int RowIndex, string ShortDescription, string City, string State, string PostalCode, string Country, string SortOrder, string CreatedBy)
        {
            try
            {
                setupWS("TrexMainByProximity|" + _UserID);
                dtTmp.Columns.Add("Language", typeof(string));
                dtTmp.Columns.Add("IgnoreLanguage", typeof(int));
                dtTmp.Columns.Add("GeoLat", typeof(double));
                dtTmp.Columns.Add("GeoLong", typeof(double));
                dtTmp.Columns.Add("Proximity", typeof(Single));
                dtTmp.Columns.Add("Codes", typeof(string));
                dtTmp.Columns.Add("UserOnly", typeof(int));
                dtTmp.Columns.Add("UserID", typeof(string));
                dtTmp.Columns.Add("Featured", typeof(int));
                dtTmp.Columns.Add("HowMany", typeof(int));
                dtTmp.Columns.Add("Description", typeof(string));
                dtTmp.Columns.Add("RowIndex", typeof(int));
                dtTmp.Columns.Add("RowIndexOrderBy", typeof(string));
                dtTmp.Columns.Add("City", typeof(string));
                dtTmp.Columns.Add("State", typeof(string));
                dtTmp.Columns.Add("PostalCode", typeof(string));
                dtTmp.Columns.Add("Country", typeof(string));
                dtTmp.Columns.Add("Rating", typeof(int));
                dtTmp.Columns.Add("SortOrder", typeof(string));
                dtTmp.Columns.Add("CreatedBy", typeof(string));
                dtTmp.Columns.Add("LocalDateTime", typeof(DateTime));

                drRow = dtTmp.NewRow();
                drRow["Language"] = Globals.UserData.Language;
                drRow["IgnoreLanguage"] = Globals.UserData.IgnoreLanguage ? 1 : 0;
                drRow["GeoLat"] = GeoLat;
                drRow["GeoLong"] = GeoLong;
                drRow["Proximity"] = Proximity;
                // A non-empty TrexCode is wrapped in single quotes, so "ABC" becomes "'ABC'", and
                // an empty one falls back to the user's filter. A null TrexCode is not equal to
                // string.Empty and so becomes "''".
                drRow["Codes"] = TrexCode != string.Empty ? "'" + TrexCode + "'" : Globals.UserData.TrexToShowFilter();
                drRow["UserOnly"] = UserOnly ? 1 : 0;
                drRow["Featured"] = Featured ? 1 : 0;
                drRow["UserID"] = Globals.UserData.UserID;
                // HowMany and Rating are fixed for every search from this method.
                drRow["HowMany"] = 20;
                drRow["Description"] = ShortDescription;
                drRow["RowIndex"] = RowIndex;
                // The caller's SortOrder goes into RowIndexOrderBy, while the SortOrder column
                // always carries "RowIndex".
                drRow["RowIndexOrderBy"] = SortOrder;
                drRow["City"] = City;
                drRow["State"] = State;
                drRow["PostalCode"] = PostalCode;
                drRow["Country"] = Country;
                drRow["Rating"] = 0;
                drRow["SortOrder"] = "RowIndex";
                drRow["CreatedBy"] = CreatedBy;
                // The time is stored as text and converted back into the DateTime column, which
                // keeps it only to whole seconds.
                drRow["LocalDateTime"] = DateTime.Now.ToString();

                dtTmp.Rows.Add(drRow);
                dsTmp.Tables.Add(dtTmp);

                dsResults = ws.MyGeoTrexGetTrexInProximity(dsTmp);

                if (!ValidateDataSet(dsResults, "TrexMainInProximity")) return null;
                dsResults.Tables[0].Columns.Add("SplashImage", typeof(byte[]));

                return dsResults.Tables[0];
            }
            catch (Exception e)
            {
                Globals.WriteLogFile("MyGeoTrexGetTrexMainByProximity error: " + e.Message + "\n" + e.StackTrace);
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Accepts a reply only when it is not null, is named exactly "MyGeoTrex" (letter case
        /// matters, unlike Login's check) and its first table has the given name. On failure it
        /// posts an unable-to-connect alert to the UI thread through Globals.AlertWindowContext and
        /// returns false, so a reply with the wrong shape reaches the user as a connection problem.
        /// </summary>
        private bool ValidateDataSet(DataSet dsResults, string tableName)
        {
            if (dsResults == null ||
                    dsResults.DataSetName != "MyGeoTrex" ||
                    dsResults.Tables.Count == 0 ||
                    dsResults.Tables[0].TableName != tableName)
            {
                Globals.AlertWindowContext.RunOnUiThread(() =>
                {
                    Globals.AlertMessage(Globals.MessageCode.GEN_UnableToConnect);
                });
                return false;
            }

            return true;
        }
    }
}
