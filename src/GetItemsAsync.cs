/*
 * Fetches item data for one trex from the web service and merges each reply into a DataSet shared
 * with the caller. The constructor makes sure that DataSet has the items table and opens an image
 * cache. GetItems builds a one-row parameter table and starts an asynchronous call. The completion
 * handler applies the reply according to its Mode, keeping image bytes in the cache rather than in
 * the rows, then closes the wait dialog and raises Completed.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using EvveNix.wsMyGeoTrex;

namespace EvveNix
{
	public class GetItemsAsync
	{
		#region Global Variables																																								   
		string _TrexMainGUID = string.Empty;
		DataSet _dsGeoTrex = null;
		wsMyGeoTrex.MyGeoTrex _MGTws = null;
		ActionDialog actionDialog = null;
		MediaCache mediaCache = null;
		byte[] imageData = null;
		bool _FromLocalDB = false;										 			
		#endregion																																												 
	
		#region Public Events																																									 
		public delegate void CompletedEvent(object o, CompletedEventArgs e);
		public event CompletedEvent Completed;
		public class CompletedEventArgs:EventArgs
		{
			public CompletedEventArgs() {}
		}
		
		public delegate void CanBeDisposed(object o, CanBeDisposedEventArgs e);
		public event CanBeDisposed CanDispose;
		public class CanBeDisposedEventArgs:EventArgs
		{
			public bool CanDispose = false;	
			public CanBeDisposedEventArgs(bool Disposable){ CanDispose = Disposable; }
		}
		#endregion																																												 
	
		#region Public Methods																																								   
		public GetItemsAsync(string TrexMainGUID, DataSet dsGeoTrex)
		{
			try
			{					
				int maxSizeInMB = 20;

				_TrexMainGUID = TrexMainGUID;		
				_dsGeoTrex = dsGeoTrex;
				actionDialog = new ActionDialog(Globals.GEN_PLEASEWAIT);
				
				if(!_dsGeoTrex.Tables.Contains("MyGeoTrex_Trex_Main_Items"))
				{
					// When absent, the items table is loaded from the local database keyed by a
					// freshly generated GUID rather than _TrexMainGUID, and added to the shared
					// DataSet so later replies have a table to merge into.
					_dsGeoTrex.Tables.Add(Globals.Database.Get_MyGeoTrex_Trex_Main_ItemsByTrexMainGUIDLanguage(Guid.NewGuid().ToString().ToUpper(), Globals.UserData.Language, System.DateTime.Now, 1));
				}
				
				if(mediaCache == null)
				{
					mediaCache = new MediaCache(MediaCache.MediaType.Image, maxSizeInMB, true);
				}
				
			}
			catch(Exception e)
			{
				Globals.WriteLogFile(this.ToString() + ", ex:" + e.Message);
			}
		}
		
		public void Dispose()
		{
			try
			{
				if(_MGTws != null)
				{
					_MGTws.MyGeoTrexGetTrexItemCompleted -= Handle_MGTwsMyGeoTrexGetTrexItemCompleted;
					
					_MGTws.Abort();
					_MGTws.Dispose();
					_MGTws = null;
				}
					
				if(mediaCache != null)
				{
					mediaCache.Dispose();
					mediaCache = null;
				}
				
				imageData = null;
			}
			catch(Exception){}
			
			GC.Collect();
		}
		
		public void GetItems(ItemType mode, string TrexMainItemGUID)
		{
			// Each call creates a new client and replaces the one in _MGTws, so Dispose detaches
			// and aborts only the most recent client.
			_MGTws = new wsMyGeoTrex.MyGeoTrex();
			_MGTws.Url = Globals.wsURL;
			_MGTws.MyGeoTrexGetTrexItemCompleted += new MyGeoTrexGetTrexItemCompletedEventHandler(Handle_MGTwsMyGeoTrexGetTrexItemCompleted);
			
			DataSet dsGeoTrex = new DataSet("MyGeoTrex");
			DataTable dtMGT = new DataTable("MyGeoTrex|" + Globals.UserData.UserID);
			
			// Parameters travel as column defaults: NewRow below copies each DefaultValue into the
			// single row sent, so every column must be added before that row is created.
			dtMGT.Columns.Add("TrexMainGUID", typeof(string)).DefaultValue = _TrexMainGUID;
			dtMGT.Columns.Add("TrexMainItemsGUID", typeof(string)).DefaultValue = TrexMainItemGUID;
			dtMGT.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
			// Sets midnight today.
			dtMGT.Columns.Add("StartsDate", typeof(DateTime)).DefaultValue = DateTime.Today;
			dtMGT.Columns.Add("BaseOnly", typeof(int)).DefaultValue = 1;
			dtMGT.Columns.Add("MediaTypes", typeof(string)).DefaultValue = string.Empty;
			// The enum name in upper case is what the handler's switch matches; ItemType.FullImage
			// becomes FULLIMAGE.
			dtMGT.Columns.Add("Mode", typeof(string)).DefaultValue = mode.ToString().ToUpper();
			dtMGT.Columns.Add("RowIndex", typeof(int)).DefaultValue = 0;
			dtMGT.Columns.Add("HowMany", typeof(int)).DefaultValue = 10000;
			dtMGT.Columns.Add("UserID", typeof(string)).DefaultValue = Globals.UserData.UserID;
			dtMGT.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = Globals.UserData.IgnoreLanguage == true ? 1 : 0;						
			
			dtMGT.Rows.Add(dtMGT.NewRow());
			
			dsGeoTrex.Tables.Add(dtMGT);
			_MGTws.MyGeoTrexGetTrexItemAsync(dsGeoTrex);
		}
		#endregion																																												 
	
		 #region Event Handlers																																								   
		void Handle_MGTwsMyGeoTrexGetTrexItemCompleted (object sender, MyGeoTrexGetTrexItemCompletedEventArgs args) 
		{
			try
			{
				// The handler detaches itself from the client that replied, so each client delivers
				// at most one completion.
				((wsMyGeoTrex.MyGeoTrex)sender).MyGeoTrexGetTrexItemCompleted -= Handle_MGTwsMyGeoTrexGetTrexItemCompleted;
				
				// Only a DataSet result is processed; a null result, or one with no tables, goes
				// straight to closing the dialog and raising Completed.
				if(args.Result != null && args.Result.GetType() == typeof(DataSet))
				{
					DataSet ds = args.Result;					
					if(ds != null && ds.Tables.Count != 0)
					{
						// A first table named ERROR in any letter case marks a server-side failure
						// whose first row carries the message to log.
						if(ds.Tables[0].TableName.ToUpper() != "ERROR")
						{
							if(ds.Tables[0].Rows.Count != 0)
							{
								switch(ds.Tables[0].Rows[0]["Mode"].ToString())
								{
										case "FULLIMAGE":
											DataTable dt = _dsGeoTrex.Tables["MyGeoTrex_Trex_Main_Items"];
											// The local row is the first whose GUID matches the
											// reply; with no match GetValue(0) throws and the
											// outer catch logs it.
											DataRow dr = (DataRow)dt.Select("GUID='" + ds.Tables[0].Rows[0]["GUID"].ToString() + "'").GetValue(0);
																					
											// The key joins GUID, table name and slot, so a row
											// with GUID G gets
											// G|MyGeoTrex_Trex_Main_Items|BackgroundImage,
											// distinct from its ThumbNail entry.
											mediaCache.AddItem(dr["GUID"].ToString() + "|" + dr.Table.TableName + "|BackgroundImage", (byte[])ds.Tables[0].Rows[0]["BackroundImage"]);	
											
											// The row keeps a one-byte marker in place of the
											// image, and AcceptChanges leaves it unmodified so the
											// swap is not a pending edit.
											dr["BackroundImage"] = new byte[] { 0x01 };
											dr.AcceptChanges();
											break;
										
										case "THUMBNAIL":
											dt = _dsGeoTrex.Tables["MyGeoTrex_Trex_Main_Items"];
											dr = (DataRow)dt.Select("GUID='" + ds.Tables[0].Rows[0]["GUID"].ToString() + "'").GetValue(0);
											
											mediaCache.AddItem(dr["GUID"].ToString() + "|" + dr.Table.TableName + "|ThumbNail", (byte[])ds.Tables[0].Rows[0]["IconImage"]);
								
											dr["IconImage"] = new byte[] { 0x01 };
											dr.AcceptChanges();
											break;
										
										case "BASEITEMINFO":
											dt = _dsGeoTrex.Tables["MyGeoTrex_Trex_Main_Items"];
											DataRow drItems;
											
											// Every reply row becomes a new local row, copied by
											// local column name; GUID-typed reply values are
											// stored as strings.
											for(int c = 0; c < ds.Tables[0].Rows.Count; c++)
											{	
												drItems = dt.NewRow();
												
												for(int i = 0; i < dt.Columns.Count; i++)
												{		
													// A local column the reply lacks throws here; it is
													// logged, that field keeps its default and the
													// remaining columns still copy.
													try
													{	
														drItems[drItems.Table.Columns[i].ColumnName] = ds.Tables[0].Columns[drItems.Table.Columns[i].ColumnName].DataType.ToString().ToUpper() == "SYSTEM.GUID" ? ds.Tables[0].Rows[c][drItems.Table.Columns[i].ColumnName].ToString() : ds.Tables[0].Rows[c][drItems.Table.Columns[i].ColumnName];
													}
													catch(Exception ex)
													{														
														Globals.WriteLogFile(this.ToString() + " error: " + ex.Message);
													}
												}
																							
												dt.Rows.Add(drItems);
												dt.Rows[(dt.Rows.Count -1)].AcceptChanges();
											}
											
											break;
										
										case "LONGDESCRIPTION":
											// Long text and font settings go into the descriptions
											// table, which the constructor does not create, so the
											// caller's DataSet must already hold it.
											dt = _dsGeoTrex.Tables["MyGeoTrex_Trex_Main_Items_Descriptions"];
											dr = (DataRow)dt.Select("GUID='" + ds.Tables[0].Rows[0]["GUID"].ToString() + "'").GetValue(0);
											dr["DescriptionLong"] = ds.Tables[0].Rows[0]["DescriptionLong"];
											dr["FontName"] = ds.Tables[0].Rows[0]["FontName"];
											dr["FontSize"] = ds.Tables[0].Rows[0]["FontSize"];
											dr["FontStyle"] = ds.Tables[0].Rows[0]["FontStyle"];
											dr["FontColor"] = ds.Tables[0].Rows[0]["FontColor"];
											dr.AcceptChanges();
											break;
								}
							}
						}
						else
						{
							Globals.WriteLogFile("Error Handle_MGTwsMyGeoTrexGetTrexItemCompleted: " + ds.Tables[0].Rows[0]["Message"]);
						}
					}
				}	
			}
			catch(Exception ex)
			{
				Globals.WriteLogFile(this.ToString() + "-->Handle_MGTwsMyGeoTrexGetTrexItemCompleted: " + ex.Message + "\n" + ex.StackTrace);
			}
			
			// These run outside the try, so the dialog closes and Completed fires after errors
			// too, and the event carries no success flag.
			actionDialog.Dispose();
			GC.Collect();
				
			if(Completed != null)
			{
				Completed(this, new CompletedEventArgs());
			}
		}
		#endregion
		
		#region Enumerators																																										 
		/// <summary>
		/// Each name in upper case equals one handler case, for example BaseItemInfo gives
		/// BASEITEMINFO.
		/// </summary>
		public enum ItemType
		{
			ThumbNail,
			FullImage,
			BaseItemInfo,
			LongDescription
		}
		#endregion
	}
}
