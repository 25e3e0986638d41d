/*
 * Keeps one SQLite file behind a single shared connection, command and adapter. The constructor
 * builds the file from a bundled script when it is missing, then reruns an update script whenever
 * the stored version differs. GetDataTable turns a query into a DataTable, typing columns by name.
 * SaveDataSet and SaveDataTable write added and then modified rows through text queries looked up
 * in InsertProcs and UpdateProcs, which SetupProcs fills from asset files. Every method shares
 * SQLCommand and SQLConnection, so CreateConnectionObject has to succeed before SQLCommand runs,
 * and DelayIfInUse polls the connection state first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Android.Graphics;
using Android.Widget;
using Mono.Data.Sqlite;
using System.Threading;
using Android.Database;
using Android.Content.Res;
using System.Linq;

namespace EvveNix {
	public class Database {
		private string _DatabaseName;
		public string _UserName;
		public SqliteDataAdapter SQLDataAdapter;
		public SqliteCommand SQLCommand;
		public SqliteConnection SQLConnection;
		/// <summary>
		/// Query text keyed by the upper-cased name found after a "--KEY_" marker; SetupProcs fills
		/// these, and CreateInsertUpdateQuery reads the insert and update maps.
		/// </summary>
		public Dictionary<string, string> GetProcs = new Dictionary<string, string>();
		public Dictionary<string, string> InsertProcs = new Dictionary<string, string>();
		public Dictionary<string, string> UpdateProcs = new Dictionary<string, string>();

		bool dbConnectionInUse;
	
		public enum SPType {
			Insert = 0,
			Update = 1,
			Get = 2
		}
	
		public enum CmdType {
			ExecuteNonQuery = 1,
			ExecuteScalar = 2,
			ExecuteReader = 3,
			ExecuteXMLReader = 4,
			ExecuteTextNonQuery = 5	
		}
	
		public enum QueryMode {
			Insert = 1,
			Update = 2
		}
	
		/// <summary>
		/// The path must contain a '/', because CreateDatabase cuts the folder at the last '/'. The
		/// connection is created here with no connection string, so the first OpenDBConnection
		/// replaces it with one pointing at this file.
		/// </summary>
		public Database(string DatabaseName, string UserName) {

			_DatabaseName = DatabaseName;
			_UserName = UserName;
			SQLDataAdapter = new SqliteDataAdapter();
			SQLCommand = new SqliteCommand();
			SQLConnection = new SqliteConnection();

			// if the database file does not exist then create it
			if (!System.IO.File.Exists(_DatabaseName)) {
				
				CreateDatabase();
			}
			// This runs after CreateDatabase as well, but CreateDatabase has already stored the
			// current version, so a freshly made file skips the update chunks.
			UpdateDatabase();
		}


		/// <summary>
		/// The first "--&lt;SPLIT&gt;--" chunk of UpdateTables.txt is the version number and each
		/// later chunk is one statement. A missing or unparsable stored version counts as -1, so
		/// any version in the file differs from it and the update runs.
		/// </summary>
		private void UpdateDatabase() {
			
			try {
				StreamReader sr = new StreamReader(Android.App.Application.Context.Assets.Open("Database/UpdateTables.txt"));
				string[] splitStr = { "--<SPLIT>--" };

				string[] StrArr = sr.ReadToEnd().Split(splitStr, StringSplitOptions.None);
				sr.Close();
				sr.Dispose();

				int test = -1;
				try {
					test = Convert.ToInt32(Globals.GetPreference("DatabaseVersion"));
				} catch (Exception) {

				}

				// When the versions match, nothing runs and control falls through to the final log
				// line.
				if (Convert.ToInt32(StrArr[0].ToString()) != test) {
					try {
						if (CreateConnectionObject()) {


							// Chunks run one by one from index 1, skipping the version chunk. A
							// failing statement is logged and the loop goes on, so one bad
							// statement does not block the rest or the version update.
							for (int i = 1; i < StrArr.Length; i++) {
								try {
									SQLCommand.CommandText = StrArr[i];
									SQLCommand.ExecuteNonQuery();
								} catch (Exception e) {
									Globals.WriteLogFile("** Upgrade Database: " + StrArr[i] + "\n" + e.Message);
								
								}
							}
							test = Convert.ToInt32(StrArr[0].ToString());
							Globals.SetPreference(test, "DatabaseVersion");
						}
						// This return also skips the version log line below, which is written only
						// when no upgrade was attempted or the upgrade threw.
						return;
					} catch (Exception e) {
						Globals.WriteLogFile("Error UpdateDatabase: " + e.Message);
					} finally {
					}
				
				
				}
			} catch (Exception e) {
				Globals.WriteLogFile("Error UpdateDatabase: " + e.Message);
			}
			
			Globals.WriteLogFile("-->Database Version: " + Globals.GetPreference("DatabaseVersion"));
			
		}

		// Function to create the Database
		private bool CreateDatabase() {
			// If the path has no '/', LastIndexOf gives -1 and Substring throws before the file is
			// created.
			string createPath = _DatabaseName.Substring(0, _DatabaseName.LastIndexOf('/'));
			if (!Directory.Exists(createPath)) {
				Directory.CreateDirectory(createPath);
			}
			SqliteConnection.CreateFile(_DatabaseName);
			
			StreamReader sr = new StreamReader(Android.App.Application.Context.Assets.Open("Database/CreateDatabase.txt"));


			string[] splitStr = { "--<SPLIT>--" };

			string[] StrArr = sr.ReadToEnd().Split(splitStr, StringSplitOptions.None);
			sr.Close();
			sr.Dispose();
			
			// - Database Creation -
			try {
				if (CreateConnectionObject()) {
					// Every chunk of CreateDatabase.txt is executed, including the first. Unlike
					// the update loop, any failure jumps to the catch and the rest are not run.
					for (int i = 0; i < StrArr.Length; i++) {
						SQLCommand.CommandText = StrArr[i];
						SQLCommand.ExecuteNonQuery();
					}
					
					// Run the table updates
					sr = new StreamReader(Android.App.Application.Context.Assets.Open("Database/UpdateTables.txt"));


					splitStr = new string[] {"--<SPLIT>--"};

					StrArr = sr.ReadToEnd().Split(splitStr, StringSplitOptions.None);
					sr.Close();
					sr.Dispose();

					// Only the version chunk of UpdateTables.txt is used here. Its statements are
					// not run, and the file is marked as already at that version.
					Globals.SetPreference(Convert.ToInt32(StrArr[0].ToString()), "DatabaseVersion");
					return true;
				}
			} catch (Exception e) {
				Globals.WriteLogFile("Error CreateDatabase: " + e.Message + "\nQuery: " + SQLCommand.CommandText);
				return false;
			} finally {

			}
			return false;
		}

		// General function to get data into a datatable.  
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		public DataTable GetDataTable(string TableName, string Query) {

			// Waits up to about five seconds for a busy connection, then takes the lock that
			// SaveDataTable also uses.
			DelayIfInUse();
			lock (this) {
				DataTable DataTable = new DataTable();
				SqliteFunctionEx F_Count = new SqliteFunctionEx ();
				try {
					if (!CreateConnectionObject()) {
						// A failed open returns null, while a query error after opening returns
						// the empty or partly filled table instead.
						return null;
					}
					SQLCommand.CommandType = CommandType.Text;
					SQLCommand.CommandText = Query;
					int DialogShow = -1;
					int RowCount = 0;

					SqliteDataReader SQLReader = SQLCommand.ExecuteReader();

					// Add columns to new datatable
					for (int i = 0; i < SQLReader.FieldCount; i++) {
						// Any column whose name contains "DATE", in any case, becomes DateTime.
						// Listed location names become double and listed media names become
						// byte[]. Other columns keep the reader's reported type.
						if (SQLReader.GetName(i).ToString().ToUpper().IndexOf("DATE") != -1) {
							DataTable.Columns.Add(SQLReader.GetName(i).ToString(), typeof(System.DateTime));
						} else {
							switch (SQLReader.GetName(i).ToString().ToUpper()) {
							case "GEOLAT":
							case "GEOLONG":
							case "ALTITUDE":
							case "GEOALTITUDE":
								DataTable.Columns.Add(SQLReader.GetName(i).ToString(), typeof(double));
								break;
							case "ICONIMAGE":
							case "BACKGROUNDIMAGE":
							case "SPLASHIMAGE":
							case "IMAGEICON":
							case "THUMBNAIL":
							case "MEDIASOUND":
							case "MEDIAVIDEO":
								DataTable.Columns.Add(SQLReader.GetName(i).ToString(), typeof(byte[]));
								break;
							default:
								DataTable.Columns.Add(SQLReader.GetName(i).ToString(), SQLReader.GetFieldType(i));
								break;
							}
						}
					}
					
					// Add rows to the new datatable
					while (SQLReader.Read()) {
						DataRow DR = DataTable.NewRow();
						
						for (int i = 0; i < SQLReader.FieldCount; i++) {
							// Non-date values are copied as they are. A failing assignment is
							// written to the console and leaves that cell unset, so the row is
							// still added.
							if (SQLReader.GetName(i).ToString().ToUpper().IndexOf("DATE") == -1) {
								try {
									DR[SQLReader.GetName(i).ToString()] = SQLReader[SQLReader.GetName(i).ToString()];
								} catch (Exception err) {
									Console.WriteLine("Error on GetDataTable: " + err.Message);
								}

							}else {
								try {
									// Date text is parsed with DateTime.Parse. Unparsable text
									// stores "1/1/1900", which the DateTime column converts on
									// assignment.
									DateTime time = DateTime.Parse(SQLReader[SQLReader.GetName(i).ToString()].ToString());
									DR[SQLReader.GetName(i).ToString()] = time;
								} catch (Exception) {
									DR[SQLReader.GetName(i).ToString()] = "1/1/1900";
								}
							}
						}
						DataTable.Rows.Add(DR);
						// Progress is shown only when a RowsInResults column exists and its
						// first-row value is above 20. For example, with 50 the label reads
						// "1...50" after the first row and counts up with each row after that.
						if (DialogShow == -1 && DataTable.Columns.Contains("RowsInResults") && Convert.ToInt16(DataTable.Rows[0]["RowsInResults"]) > 20) {
							RowCount = Convert.ToInt16(DataTable.Rows[0]["RowsInResults"]);
							DialogShow = 1;
						}
						if (DialogShow >= 0) {
							Globals.actionDialogGlobal.labelText.Text = string.Format("{0}...{1}", DialogShow, RowCount);

							DialogShow++;
						}
					}

					// Close SQLite connection
					SQLReader.Close();
					SQLReader.Dispose();

					DataTable.TableName = TableName;
					// AcceptChanges marks the loaded rows Unchanged, so SaveDataTable only writes
					// rows the caller adds or edits afterwards.
					DataTable.AcceptChanges();

					// Close Action dialog
					if (DialogShow >= 0) {
						// The shared dialog is disposed and cleared only when progress was shown,
						// matching the condition above.
						Globals.actionDialogGlobal.Dispose();
						Globals.actionDialogGlobal = null;
					}
				} catch (Exception e)
				
 {
					Globals.WriteLogFile("Error GetDataTable -- Query\n" + Query + "\nError: " + e.Message + '\n' + e.StackTrace);
				} finally {
				}
				F_Count.Dispose();
				return DataTable;
			}
		}






		/// <summary>
		/// A new connection and adapter are built only when the connection is null or has no
		/// connection string, which is the case after the constructor or after
		/// CloseConnectionObject. The shared SQLCommand is then bound to the connection through the
		/// adapter's SelectCommand.
		/// </summary>
		private bool OpenDBConnection() {
			try {
				if (SQLConnection == null || SQLConnection.ConnectionString == string.Empty) {
					SQLConnection = new SqliteConnection("Data Source=" + _DatabaseName);
					SQLDataAdapter = new SqliteDataAdapter();
				}
				SQLConnection.Open();
				SQLDataAdapter.SelectCommand = SQLCommand;
				SQLDataAdapter.SelectCommand.Connection = SQLConnection;
				SQLDataAdapter.SelectCommand.CommandType = CommandType.Text;
				SQLDataAdapter.SelectCommand.CommandTimeout = 3000;
				return true;
			} catch (Exception err) {
				Globals.WriteLogFile("OpenDBCOnnection Error: " + err.Message + "\n\r" + err.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Opens only from a null, closed or broken state. It returns true whenever the connection
		/// ends up Open, so calling it again on an open connection is harmless.
		/// </summary>
		public bool CreateConnectionObject() {
			bool connectionOpen = false;
			dbConnectionInUse = true;
			try {
				if (SQLConnection == null || SQLConnection.State == System.Data.ConnectionState.Closed
					|| SQLConnection.State == System.Data.ConnectionState.Broken) {
					connectionOpen = OpenDBConnection();
				}
				if (SQLConnection.State == System.Data.ConnectionState.Open) {
					connectionOpen = true;
				}
			} catch (Exception err) {
				Globals.WriteLogFile("Error CreateConnectionObject: " + err.Message + '\n' + SQLConnection);
				dbConnectionInUse = false;
			} finally {

			}
			return connectionOpen;
		}

		/// <summary>
		/// The adapter is disposed and nulled here. OpenDBConnection rebuilds it because
		/// CloseConnectionObject has already nulled the connection.
		/// </summary>
		public bool CloseDatabase() {
			try {
				CloseConnectionObject();
				SQLDataAdapter.Dispose();
				SQLDataAdapter = null;
				return true;
			} catch (Exception e) {
				Globals.WriteLogFile("Error CloseDatabase: " + e.Message + '\n');
				dbConnectionInUse = false;
			} finally {
			}
			return false;
		}

		// Connection Management ************************************

		public bool CloseConnectionObject() {
			bool connectionClosed = false;

			try {
				SQLConnection.Close();
				// Nulling the connection makes the next CreateConnectionObject build a new one
				// through OpenDBConnection.
				SQLConnection = null;
				dbConnectionInUse = false;
				connectionClosed = true;
			} catch (Exception) {
				dbConnectionInUse = false;
			}
			return connectionClosed;
		}

		/// <summary>
		/// Polls every 10 ms while the connection is fetching, executing or connecting, and gives
		/// up after 500 checks, which is roughly five seconds. It returns either way, so callers
		/// continue even if the connection is still busy.
		/// </summary>
		public void DelayIfInUse() {
			int i = 0;
			while (SQLConnection != null && (SQLConnection.State == System.Data.ConnectionState.Fetching ||
			      SQLConnection.State == System.Data.ConnectionState.Executing ||
			      SQLConnection.State == System.Data.ConnectionState.Connecting)) {
				Thread.Sleep(10);
				i++;
				if (i >= 500) {
					dbConnectionInUse = false;
					break;
				}
			}
		}
		// *************************************************

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		public object ExecuteCommand(CmdType SQLType, string Query) {
			DelayIfInUse();
			if (CreateConnectionObject()) {
				try {
					SQLCommand.CommandText = Query;
					switch (SQLType) {
					case CmdType.ExecuteNonQuery:
						return SQLCommand.ExecuteNonQuery();
					case CmdType.ExecuteScalar:
						return SQLCommand.ExecuteScalar();
					case CmdType.ExecuteReader:
						return SQLCommand.ExecuteReader();
					case CmdType.ExecuteTextNonQuery:
						// The caller's CommandType is saved and restored around the text
						// execution, so SQLCommand keeps its earlier setting.
						CommandType CT = SQLCommand.CommandType;
						SQLCommand.CommandType = CommandType.Text;
						int i = SQLCommand.ExecuteNonQuery();
						SQLCommand.CommandType = CT;
						return i;
					}
					return null;
				} catch (Exception) {
					return null;
				}
			} else {
				return null;
			}
		}

		/// <summary>
		/// The connection is opened once here, and each table is saved with FromDataSet true, so
		/// SaveDataTable skips its own wait and open. With TableNamesMatchPrefix set, only tables
		/// whose name contains the prefix followed by "_" are saved.
		/// </summary>
		public bool SaveDataSet(DataSet DataSet, string sPrefix, string UserName, bool TableNamesMatchPrefix) {

			try {
				DelayIfInUse();
				if (CreateConnectionObject()) {
					for (int i = 0; i < DataSet.Tables.Count; i++) {
						if (TableNamesMatchPrefix == false || DataSet.Tables[i].TableName.IndexOf(sPrefix + "_") > -1) {
							if (SaveDataTable(DataSet.Tables[i], sPrefix, _UserName, true) == false) {
								// The first failing table stops the loop. Tables already written
								// keep their row states because AcceptChanges has not run on them
								// yet.
								return false;
							}
						}
					}

					// Accept changes.  This is here because SaveDataTable does not accept changes due to there being a number of tables that could be in a dataset
					for (int i = 0; i < DataSet.Tables.Count; i++) {
						DataSet.Tables[i].AcceptChanges();
					}
					
					return true;
				} else {
					return false;
				}
			} catch (Exception e) {
				Globals.WriteLogFile("Error Saving Dataset: " + DataSet.DataSetName + "\nerror: " + e.Message + "\n" + e.StackTrace);
				return false;
			} finally {

			}
		}

		// Function to save a datatable.  It reads the onw and two part name from the table and uses that for the stored procedure
		public bool SaveDataTable(DataTable DataTable, string Prefix, string UserName) {
			return SaveDataTable(DataTable, Prefix, UserName, false);
		}

		/// <summary>
		/// Added rows are saved before modified rows. Any failing row returns false at once,
		/// leaving the remaining rows unsaved and all row states unchanged.
		/// </summary>
		bool SaveDataTable(DataTable DataTable, string Prefix, string UserName, bool FromDataSet) {
			lock (this) {
			
			try {
				if (!FromDataSet) {
					DelayIfInUse();
				}
				if (FromDataSet || this.CreateConnectionObject()) {
					// Get a new DataView so we filter new rows only for processing
					DataView DataView = new DataView(DataTable);
					DataView.RowStateFilter = DataViewRowState.Added;

					// Save new DataRows
					for (int i = 0; i < DataView.Count; i++) {
						if (SaveNewDataRow(DataView[i].Row, Prefix, _UserName) == false) {
							return false;
						};
					}

					// Save Updated DataRows
					DataView.RowStateFilter = DataViewRowState.ModifiedCurrent;
					for (int i = 0; i < DataView.Count; i++) {
						if (SaveUpdatedDataRow(DataView[i].Row, Prefix, _UserName) == false) {
							return false;
						}
					}

					// Accept changes.  This is here because SaveDataTable does not accept changes due to there being a number of tables that could be in a dataset
					for (int i = 0; i < DataTable.Rows.Count; i++) {
						// Row states are committed only after every added and modified row
						// succeeded, so a failed save can be retried with the same pending
						// changes.
						DataTable.Rows[i].AcceptChanges();
					}

					DataView.Dispose();
					
					return true;

				} else {
					return false;
				}
			} catch (Exception e) {
				Globals.WriteLogFile("Error Save DataTable: " + e.Message + '\n' + e.StackTrace);
				return false;
			}
			}
		}

		/// <summary>
		/// Saves a new single row of a datatable.  used internally to the SaveDatatble Module.   It is public in case a developer only needs to save one row.
		/// </summary>
		/// <param name="dataRow"></param>
		/// <param name="Prefix"></param>
		/// <param name="UserName"></param>
		/// <returns></returns>
		public bool SaveNewDataRow(DataRow dataRow, string Prefix, string UserName) {
			int Rows = -1;
			try {
				SQLCommand.CommandType = CommandType.Text;
				SQLCommand.CommandText = CreateInsertUpdateQuery(dataRow, Prefix, QueryMode.Update);
				try {
					Rows = SQLCommand.ExecuteNonQuery();
				} catch (Exception) {
					// Rows is still -1 after a failed update, so the insert branch below always
					// runs in this case.
					SQLCommand.CommandText = CreateInsertUpdateQuery(dataRow, Prefix, QueryMode.Update);
				}

				if (Rows <= 0) {
					SQLCommand.CommandText = CreateInsertUpdateQuery(dataRow, Prefix, QueryMode.Insert);
					try {
						SQLCommand.ExecuteNonQuery();
					} catch (Exception e) {
						Globals.WriteLogFile("Error Saving NewDataRow\nError: " + e.Message + "\nQuery: " + SQLCommand.CommandText 
						                     + "\n" + e.StackTrace);
						SQLCommand.CommandText = CreateInsertUpdateQuery(dataRow, Prefix, QueryMode.Insert);
						return false;
					}
				}
				// A failing update is only retried as the insert; a failing insert returns false.
				return true;
			} catch (Exception e) {
				Globals.WriteLogFile("Error Save NewDataRow\nError: " + e.Message + "\nQuery: "  + SQLCommand.CommandText + "\n" + e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Saves an updated datarow of a datatable.  It is used internally by the SaveDatatble function.  It is public if a developer needs ot save a single row.
		/// </summary>
		/// <param name="dataRow"></param>
		/// <param name="Prefix"></param>
		/// <param name="UserName"></param>
		/// <returns></returns>
		public bool SaveUpdatedDataRow(DataRow dataRow, string Prefix, string UserName) {
			// When a ModifiedBy column exists, ModifiedDate is written too, so a table with
			// ModifiedBy must also have ModifiedDate.
			try {
				if (dataRow.Table.Columns.Contains("ModifiedBy")) {
					dataRow["ModifiedBy"] = UserName;
					dataRow["ModifiedDate"] = System.DateTime.Now;
				}

				SQLCommand.CommandType = CommandType.Text;
				SQLCommand.CommandText = CreateInsertUpdateQuery(dataRow, Prefix, QueryMode.Update);

				// If no rows were affected try and insert the new value
				if (SQLCommand.ExecuteNonQuery() > 0) {
					return true;

				} else {
					// Zero affected rows falls back to SaveNewDataRow, which tries the same update
					// once more and then inserts.
					return SaveNewDataRow(dataRow, Prefix, UserName);
				}

			} catch (Exception e) {
				Globals.WriteLogFile("Error Save UpdatedDataRow\nError: " + e.Message + "\nQuery: " + SQLCommand.CommandText + "\n"+ e.StackTrace);
				return false;
			}
		}

		// ----------------------------------------------------------------------------------------------------------
		// Function to Create a Stored Procedure to insert an updated dataset.  It reads the table name and possible perfix to define the sp naming convension.
		// Then goes through each of the datatable columns and sets up the parameters.   
		// ----------------------------------------------------------------------------------------------------------
		string CreateInsertUpdateQuery(DataRow dataRow, string Prefix, QueryMode Mode) {
			string possibleInsertUpdateSP = String.Empty +
				((Prefix == String.Empty) ? String.Empty + ((Mode == QueryMode.Insert) ? "Insert_" : "Update_") : // table naming convents
				Prefix + ((Mode == QueryMode.Insert) ? "_Insert_" : "_Update_")) +
				dataRow.Table.TableName;

			string InsertUpdateCommand = null;
			
			switch (Mode) {
			case QueryMode.Insert:
				if (InsertProcs.TryGetValue(possibleInsertUpdateSP.ToUpper(), out InsertUpdateCommand)) {
				}
				break;
			case QueryMode.Update:
				if (UpdateProcs.TryGetValue(possibleInsertUpdateSP.ToUpper(), out InsertUpdateCommand)) {
				}
				break;

			}

			if (InsertUpdateCommand == null) {
				return string.Empty;
			}
			string sColumn = String.Empty;
			try {
				// Read out the fields in the parameter list of the stored procedure and remove all line breaks and tabs.  These fields are used to descript the parameters
				// to the datacolumn names and based on the type will add the appropriate parameter type.
				sColumn = InsertUpdateCommand.Substring(InsertUpdateCommand.IndexOf('(') + 1, InsertUpdateCommand.IndexOf(')') - InsertUpdateCommand.IndexOf('(') - 1);
				string[] ColList = sColumn.Split(new char[] { ',' });
				SQLCommand.Parameters.Clear();

				for (int i = 0; i < ColList.Length; i++) {
					// Pull out the field name and remove the line breaks and tabs to get a clean parameter name.
					sColumn = ColList[i].Replace("\r", String.Empty).Replace("\n", String.Empty).Replace("\t", String.Empty).Trim();
					
					// Determine the data type of the column in the datatable and perform steps accordingly
					switch (dataRow.Table.Columns[sColumn].DataType.ToString()) {
						
					case "System.String":
					case "System.Guid":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.String).Value = dataRow[sColumn].ToString();
						break;
					case "System.Byte":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Byte).Value = dataRow[sColumn];
						break;
					case "System.Byte[]":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Binary).Value = dataRow[sColumn];
						break;
					case "System.DateTime":
						// DateTime values are sent as sortable text built by SQliteDateFormat
						// rather than as native dates.
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.String).Value = SQliteDateFormat(dataRow[sColumn].ToString());
						break;
					case "System.Boolean":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Boolean).Value = dataRow[sColumn];
						break;
					case "System.Int":
					case "System.Int16":
					case "System.Int32":
					case "System.Int64":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Int64).Value = dataRow[sColumn];
						break;
					case "System.Double":
					case "System.Single":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Double).Value = dataRow[sColumn];
						break;
					case "System.Decimal":
						SQLCommand.Parameters.Add("@" + sColumn + "_", DbType.Decimal).Value = dataRow[sColumn];
						break;
					// A type not listed here is logged and gets no parameter, which leaves that
					// placeholder unbound in the query.
					default:
						Globals.WriteLogFile("PARAMETER NOT FOUND!!! Table: " + dataRow.Table + ", Field: " + sColumn + ", Type: " + dataRow.Table.Columns[sColumn].DataType.ToString());
						break;

					}
				}
					ColList = null;
					sColumn = null;

			} catch (Exception e) {
				Globals.WriteLogFile("Error: Database --> CreateInsertUpdateQuery: FieldName: " + sColumn + "\nValue: " +
						  dataRow[sColumn].ToString() + "\nType: " + dataRow.Table.Columns[sColumn].DataType.ToString() + "\nSQLQuery: " + InsertUpdateCommand + "\n" +
						  e.Message + "\n" + e.StackTrace);
				// The query text is returned even after an exception, with whatever parameters
				// were added before the failure.
				return InsertUpdateCommand;
			} finally {

			}
			return InsertUpdateCommand;
		}

		// start of the functions to run conditional SQL

		// Procedure to set up the list of preloaded dataset stored procedures from the text file.
		// It must have the stored procedure text lead by a line with comment "--KEY_" with the key name.
		public void SetupProcs(String FileName, SPType ProcType) {
			StreamReader sr = new StreamReader(Android.App.Application.Context.Assets.Open(FileName));


			string[] splitStr = { "--<SPLIT>--" };

			string[] StrArr = sr.ReadToEnd().Split(splitStr, StringSplitOptions.None);
			sr.Close();
			sr.Dispose(); 


			foreach (string s in StrArr) {
				try {
					if (s.IndexOf("--KEY_") != -1) {
						// The key is the text from the marker to the next '\n', with the marker
						// and any '\r' removed. For example, "--KEY_Update_Items\r\nUPDATE ..."
						// yields key Update_Items. A marker with no following newline makes the
						// length negative, so Substring throws and the outer catch logs it.
						string Key = s.Substring(s.IndexOf("--KEY_"), s.IndexOf('\n', s.IndexOf("--KEY_")) - s.IndexOf("--KEY_"));
						Key = Key.Replace("--KEY_", String.Empty);
						Key = Key.Replace("\r", String.Empty).Replace("\n", String.Empty);
						// The value is everything after the first occurrence of the key, which is
						// the marker line itself, so the query text starts at that line's newline.
						string Val = s.Substring(s.IndexOf(Key) + Key.Length);

						try {
							switch (ProcType)
							{
								// Keys are stored upper-cased to match the lookup in
								// CreateInsertUpdateQuery. A duplicate key makes Add throw, which
								// is logged, and the first entry is kept.
								case SPType.Get: GetProcs.Add(Key.ToUpper(), Val); break;
								case SPType.Insert: InsertProcs.Add(Key.ToUpper(), Val); break;
								case SPType.Update: UpdateProcs.Add(Key.ToUpper(), Val); break;
							}
						} catch (Exception ) {

							Globals.WriteLogFile("Error: " + Key + "\n" + s);

						}
					}
				} catch (Exception e) {
							
					Globals.WriteLogFile(e.Message + '\n' + e.StackTrace);
					
				}
			}
		}

		/// <summary>
		/// Produces year-month-day "T" hour:minute:second, padding every part except the year to
		/// two digits, so month 3 becomes "03". Text that Convert.ToDateTime cannot parse returns
		/// the fixed 1900 value instead of throwing.
		/// </summary>
		string SQliteDateFormat(string DateValue) {
			DateTime d;
			try {
				d = Convert.ToDateTime(DateValue);
			} catch {
				return "1900-01-01T00:00:00";
			}
			return d.Year.ToString() + "-" + d.Month.ToString().PadLeft(2, '0') + "-" + d.Day.ToString().PadLeft(2, '0') + "T" +
				d.Hour.ToString().PadLeft(2, '0') + ":"+ d.Minute.ToString().PadLeft(2, '0') + ":" + d.Second.ToString().PadLeft(2, '0');
			
		}

	}
}
