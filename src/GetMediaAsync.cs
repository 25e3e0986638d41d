/*
 * Loads one media blob (thumbnail, full image, sound, icon, background or splash) for a data row
 * or a main-items GUID. It looks first in a MediaCache, then either in the local database or
 * through an asynchronous web-service call. A caller constructs or Initializes the object with a
 * mode and source, optionally subscribes SendUpdated and CanDispose, then calls
 * GetGeoTrexItemsMediaAsync. On a remote cache miss, the request is built on a thread-pool thread,
 * and the completion handler stores the bytes in the cache, leaves a placeholder in the row and
 * raises both events. Readers then take the bytes from the cache through GetMediaItem using the
 * same composite key.
 */
using System;
using System.Threading;
using System.Data;


namespace EvveNix
{
	public class GetMediaAsync
	{
		/// <summary>
		/// Cache key when no DataRow is set; also sent as the request GUID in that case and in
		/// BaseInfo mode.
		/// </summary>
		string _TrexMainItemsGUID;
		DataRow drRow;
		MediaType _mode;
		DataSet _dsGeoTrex;
		wsEvveNix.EvveNix _MGTws;
		DataSet dsTmp;
		DataTable dtTmp;
		/// <summary>
		/// Set true when a fetch starts; on the remote path it stays true across the thread-pool
		/// hop and is cleared only by the completion handler.
		/// </summary>
		public bool IsGettingImage = false;
		MediaCache mediaCache;
		/// <summary>
		/// After a local load this holds a one-byte marker, not the media; the real bytes live only
		/// in mediaCache.
		/// </summary>
		byte[] imageData;
		/// <summary>
		/// Only the two-flag constructor sets this; objects built through Initialize leave it false
		/// and so always use the web service on a cache miss.
		/// </summary>
		bool _FromLocalDB;

		/// <summary>
		/// This constructor is to control the global Media Cache
		/// Setting UseGloablMediaCache to false will discard the media cache when this object is flushed.
		/// </summary>
		/// <param name="UseGlobalMediaCache"></param>
		public GetMediaAsync(bool UseGlobalMediaCache, bool FromLocalDB) {
			// No mode or source is set here, so Initialize must run before
			// GetGeoTrexItemsMediaAsync; mediaCache is still null, so the private branch always
			// creates a new 20-entry cache.
			IsGettingImage = false;
				_FromLocalDB = FromLocalDB;
			if (UseGlobalMediaCache)
			{
				// The shared cache is created lazily by whichever instance needs it first, always
				// with capacity 20 whatever the mode.
				if (Globals.mediaCacheTrex == null)
					Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
				mediaCache = Globals.mediaCacheTrex;
			}
			else
			{
				
					if (mediaCache == null)
						mediaCache = new MediaCache(MediaCache.MediaType.Image, 20, true);
				
			}

		}
		

		// mode = 0 - get the thumbnail
		// mode = 1 - get the full size image
		// mode = 2 - get the sound file attached to the item
		public GetMediaAsync(MediaType mode, DataRow ItemRow, bool UseGlobalMediaCache)
		{
			Initialize(mode, ItemRow, UseGlobalMediaCache);
		}
		public GetMediaAsync(MediaType mode, DataSet dsGeoTrex, string TrexMainItemsGUID, bool UseGlobalMediaCache)
		{
			Initialize(mode, dsGeoTrex,TrexMainItemsGUID, UseGlobalMediaCache);
		}

		// Called to send the update event
		public delegate void GetMediaAsyncUpdated(object o, GetMediaAsyncUpdatedEventArgs e);
		/// <summary>
		/// Carries the mode, cast to the event-args enum, plus the GUID and the row; on the remote
		/// path it runs on the completion thread inside the lock.
		/// </summary>
		public event GetMediaAsyncUpdated SendUpdated;
		public delegate void CanBeDisposed(object o, CanBeDisposedEventArgs e);
		/// <summary>
		/// Raised with false just before a remote request is queued and with true once its reply is
		/// handled.
		/// </summary>
		public event CanBeDisposed CanDispose;

		/// <summary>
		/// Flushes whichever cache is in use, which is the shared global one when
		/// UseGlobalMediaCache was true.
		/// </summary>
		public void Flush()
		{
			mediaCache.Flush();
		}

		public void Initialize(MediaType mode, DataRow ItemRow, bool UseGlobalMediaCache)
		{
			drRow = ItemRow;
			_mode = mode;
			_dsGeoTrex = drRow.Table.DataSet;
			int mediaSize = 20;
			// Capacity for a private cache: 5 for large media, 50 for thumbnails and icons, 20
			// otherwise (BaseInfo, ItemsSplash).
			switch (mode)
			{
				case MediaType.FullImage:
				case MediaType.Sound:
				case MediaType.ItemsBackground:
					mediaSize = 5;
					break;
				case MediaType.ThumbNail:
				case MediaType.ItemsThumbNail:
					mediaSize = 50;
					break;
			}

			if (UseGlobalMediaCache)
			{
				if (Globals.mediaCacheTrex == null)
					Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
				mediaCache = Globals.mediaCacheTrex;
			}
			else
			{
				
					// A private cache created earlier is kept, so re-initializing with another
					// mode does not change its capacity.
					if (mediaCache == null)
						mediaCache = new MediaCache(MediaCache.MediaType.Image, mediaSize, true);
				
			}
			   
		}
		/// <summary>
		/// drRow is not cleared here, so a row from an earlier Initialize stays in effect and takes
		/// precedence when keys are built.
		/// </summary>
		public void Initialize(MediaType mode, DataSet dsGeoTrex, string TrexMainItemsGUID, bool UseGlobalMediaCache)
		{
			_TrexMainItemsGUID = TrexMainItemsGUID;
			_mode = mode;
			_dsGeoTrex = dsGeoTrex;
			int mediaSize = 20;
			switch (mode)
			{
				case MediaType.FullImage:
				case MediaType.Sound:
				case MediaType.ItemsBackground:
					mediaSize = 5;
					break;
				case MediaType.ThumbNail:
				case MediaType.ItemsThumbNail:
					mediaSize = 50;
					break;
			}


			if (UseGlobalMediaCache)
			{
				if (Globals.mediaCacheTrex == null)
					Globals.mediaCacheTrex = new MediaCache(MediaCache.MediaType.Image, 20, true);
				mediaCache = Globals.mediaCacheTrex;
			}
			else
			{
					if (mediaCache == null)
						mediaCache = new MediaCache(MediaCache.MediaType.Image, mediaSize, true);
			}
			   
		}

		/// <summary>
		/// Unhooks the completion handler so a late reply no longer reaches this object. With
		/// killGlobal left true, the shared global cache is disposed and cleared even if this
		/// instance used a private one; other instances holding the old reference keep the disposed
		/// object, while new ones create a fresh cache.
		/// </summary>
		public void Dispose(bool killGlobal = true) { 
            _dsGeoTrex = null; 
            drRow = null;
            if (_MGTws != null) {
                _MGTws.EvveNixGetTrexMediaCompleted -= Handle_MGTwsEvveNixGetTrexMediaCompleted;
            }
            _MGTws = null;
            dsTmp = null;
            dtTmp = null;
            if (Globals.mediaCacheTrex != null && killGlobal) {
                Globals.mediaCacheTrex.Dispose();
                Globals.mediaCacheTrex = null;
            }
            // Forces a full garbage collection immediately on the calling thread.
            GC.Collect();
		}
		public bool ContainsMediaItem(string Key)
		{
			return mediaCache.ContainsItem(Key);
		}
		/// <summary>
		/// Keys have the form GUID|TableName|Column for row-based fetches, e.g.
		/// abc|Items|ThumbNail, or just the main-items GUID when no row was given.
		/// </summary>
		public byte[] GetMediaItem(string GUIDKey)
		{
			return mediaCache.GetItem(GUIDKey);
		}

		public void GetGeoTrexItemsMediaAsync()
		{
			IsGettingImage = true;

			string mediaRow = string.Empty;
			// BaseInfo has no case, so mediaRow stays empty and a row-based key ends in a bare
			// separator.
			switch(_mode)
			{
				case MediaType.Sound:
					mediaRow = "MediaSound";
					break;
				case MediaType.FullImage:
					mediaRow = "MediaImage";
					break;
				case MediaType.ThumbNail:
					mediaRow = "ThumbNail";
					break;
				case MediaType.ItemsBackground:
					mediaRow = "BackgroundImage";
					break;
				case MediaType.ItemsThumbNail:
					mediaRow = "IconImage";
					break;
				case MediaType.ItemsSplash:
					mediaRow = "SplashImage";
					break;
			}
            // Without a row the key is the bare GUID, matching how the ItemsBackground and
            // ItemsSplash completion branches store it.
            if(drRow == null) { 
                imageData = mediaCache.GetItem(_TrexMainItemsGUID);
            }
            else { 
                imageData = mediaCache.GetItem(drRow["GUID"].ToString() + "|" + drRow.Table.TableName + "|" + mediaRow);
            }     
			// A cache hit skips everything below, so no event is raised; the caller reads the
			// bytes through GetMediaItem.
			if (imageData == null)
			{
				if (!_FromLocalDB)
				{
					if (CanDispose != null)
						CanDispose(null, new CanBeDisposedEventArgs(false));
					
					// Returning here leaves IsGettingImage true until the completion handler
					// clears it.
					ThreadPool.QueueUserWorkItem(new WaitCallback((Object o) => {
						NewThreadMethod();
					}));
					return;
				}
				// The local path requires drRow; single quotes in the GUID are doubled before it
				// enters the SQL text. This local table shadows the dtTmp field.
				DataTable dtTmp = Globals.Database.dbMGT.GetDataTable("tmp", "SELECT " + mediaRow + " FROM " + drRow.Table.TableName + " WHERE GUID='" + drRow["GUID"].ToString().Replace("'", "''") + "'");
				if (dtTmp.Rows.Count != 0)
					if (dtTmp.Rows[0][mediaRow] != DBNull.Value)
					{
						mediaCache.AddItem(drRow["GUID"].ToString() + "|" + drRow.Table.TableName + "|" + mediaRow, (byte[])dtTmp.Rows[0][mediaRow]);
						// Marks the hit with a one-byte placeholder; the row below receives this
						// marker, while the media stays only in the cache.
						imageData = new byte[1] { 1 };
					}
				// When no local value was found, imageData stays null, so no row is changed and no
				// event fires.
				if (imageData != null)
				{
					// Failures while writing into the row are swallowed, so SendUpdated is still
					// raised.
					try {
						// ItemsSplash has no case here, so its row is left unchanged although the
						// cache was filled.
						switch (_mode) {
						case MediaType.Sound:
							drRow["MediaSoundType"] = "mp3";
							try {
								drRow["MediaSound"] = imageData;
							} catch (Exception e) {
							}
							break;
						case MediaType.FullImage:
							drRow["MediaImageType"] = "png";
							try {
								drRow["MediaImage"] = imageData;
							} catch (Exception e) {
							}
							break;
						case MediaType.ThumbNail:
							try {
								drRow["ThumbNail"] = imageData;
							} catch (Exception e) {
							}
							break;
						case MediaType.ItemsBackground:
							drRow["BackgroundImage"] = imageData;
							break;
						case MediaType.ItemsThumbNail:
							drRow["IconImage"] = imageData;
							break;
						}
					}
					catch (Exception e) {
					}
					if (SendUpdated != null)
						SendUpdated(this, new GetMediaAsyncUpdatedEventArgs((GetMediaAsyncUpdatedEventArgs.MediaType)_mode, _TrexMainItemsGUID, drRow));
				}
			}
			IsGettingImage = false;
		}

		void NewThreadMethod()
		{
			// A new client is created per request and kept in _MGTws so Dispose can detach the
			// handler.
			_MGTws = new wsEvveNix.EvveNix();
			_MGTws.Url = Globals.wsURL;
			_MGTws.EvveNixGetTrexMediaCompleted += Handle_MGTwsEvveNixGetTrexMediaCompleted;
			dsTmp = new DataSet("EvveNix");
			// The request is a one-row table whose values come entirely from column DefaultValues;
			// the row is added only after all columns exist, so NewRow picks them up.
			dtTmp = new DataTable("TrexMainMedia|" + Globals.UserData.UserID);
			// For example, mode BaseInfo sends MediaType TREXMAINITEMSMEDIANDMEDIA with the
			// main-items GUID, while ItemsThumbNail sends ITEMSTHUMBNAIL.
			if (_mode.ToString().ToUpper() == "BASEINFO") { // Get all the images
				dtTmp.Columns.Add("GUID", typeof(string)).DefaultValue = _TrexMainItemsGUID;
				dtTmp.Columns.Add("MediaType", typeof(string)).DefaultValue = "TREXMAINITEMSMEDIANDMEDIA";
			}
			else {
                if (drRow == null) {
                    dtTmp.Columns.Add("GUID", typeof(string)).DefaultValue = _TrexMainItemsGUID;
                } else { 
                    dtTmp.Columns.Add("GUID", typeof(string)).DefaultValue = drRow["GUID"].ToString();
                }
				dtTmp.Columns.Add("MediaType", typeof(string)).DefaultValue = _mode.ToString().ToUpper();
			}
			dtTmp.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
			// StartsDate is today's date at midnight, for example 00:00 of the current day.
			dtTmp.Columns.Add("StartsDate", typeof(DateTime)).DefaultValue = DateTime.Today;
			dtTmp.Rows.Add(dtTmp.NewRow());
			dsTmp.Tables.Add(dtTmp);
			// Returns at once; the reply arrives later through
			// Handle_MGTwsEvveNixGetTrexMediaCompleted.
			_MGTws.EvveNixGetTrexMediaAsync(dsTmp);
		}

		void Handle_MGTwsEvveNixGetTrexMediaCompleted (object sender, wsEvveNix.EvveNixGetTrexMediaCompletedEventArgs args)
		{
			// Locking on this serializes completions when several requests from the same object
			// are in flight.
			lock (this) {
				try {
					if (args.Result != null) {
						DataSet dsReturn = args.Result;
						if (dsReturn != null) {
							if (dsReturn.Tables.Count != 0) {
								// An empty result, or a first table named ERROR, skips all
								// updates, but the events below still fire.
								if ((dsReturn.Tables[0].Rows.Count != 0) && (dsReturn.Tables[0].TableName.ToUpper() != "ERROR")) {
									switch (_mode) {
									case MediaType.Sound:
										if (dsReturn.Tables[0].Rows[0]["MediaSound"] != DBNull.Value) {
											// Store the record in the cache so we don't have to fetch it you do a second lap
											mediaCache.AddItem (drRow["GUID"].ToString () + "|" + drRow.Table.TableName + "|MediaSound", (byte[])dsReturn.Tables[0].Rows [0] ["MediaSound"]);
											drRow ["MediaSound"] = DBNull.Value; // Don't want two copies of each media in memory, so clear the one in the table
											drRow ["MediaSoundType"] = dsReturn.Tables [0].Rows [0] ["MediaSoundType"];
											// AcceptChanges keeps the row Unchanged, so these
											// edits do not show up as pending changes.
											drRow.AcceptChanges ();
										}
										break;
									case MediaType.FullImage:
										if (dsReturn.Tables [0].Rows [0] ["MediaImage"] != DBNull.Value) {
											mediaCache.AddItem (drRow ["GUID"].ToString () + "|" + drRow.Table.TableName + "|MediaImage", (byte[])dsReturn.Tables [0].Rows [0] ["MediaImage"]);
											drRow ["MediaImage"] = DBNull.Value; // Don't want two copies of each media in memory, so clear the one in the table
											drRow ["MediaImageType"] = dsReturn.Tables [0].Rows [0] ["MediaImageType"];
											drRow.AcceptChanges ();
										}
										break;
									case MediaType.ThumbNail:
										if (dsReturn.Tables [0].Rows [0] ["ThumbNail"] != DBNull.Value) {
											mediaCache.AddItem (drRow ["GUID"].ToString () + "|" + drRow.Table.TableName + "|ThumbNail", (byte[])dsReturn.Tables [0].Rows [0] ["ThumbNail"]);
											try {
												// Thumbnail, icon, background and splash columns get
												// the one-byte marker instead of DBNull.
												drRow ["ThumbNail"] = new byte[1] { 1 };} catch (Exception e) {
											} // Don't want two copies of each media in memory, so clear the one in the table
											drRow.AcceptChanges ();
										}
										break;
									case MediaType.ItemsBackground:
										if (dsReturn.Tables [0].Rows [0] ["BackgroundImage"] != DBNull.Value) {
											// The ternary covers the whole concatenation, so with
											// no row the key is the bare GUID; the following row
											// write then throws and is swallowed.
											mediaCache.AddItem (drRow == null ? _TrexMainItemsGUID : drRow ["GUID"].ToString () + "|" + drRow.Table.TableName + "|BackgroundImage", (byte[])dsReturn.Tables [0].Rows [0] ["BackgroundImage"]);
											try {
												drRow ["BackgroundImage"] = new byte[1] { 1 }; // Don't want two copies of each media in memory, so clear the one in the table
												drRow.AcceptChanges ();
											} catch (Exception e) {
											}
										}
										break;
									case MediaType.ItemsSplash:
										if (dsReturn.Tables [0].Rows [0] ["SplashImage"] != DBNull.Value) {
											mediaCache.AddItem (drRow == null ? _TrexMainItemsGUID : drRow ["GUID"].ToString () + "|" + drRow.Table.TableName + "|SplashImage", (byte[])dsReturn.Tables [0].Rows [0] ["SplashImage"]);
											try {
												drRow ["SplashImage"] = new byte[1] { 1 }; // Don't want two copies of each media in memory, so clear the one in the table
												drRow.AcceptChanges ();
											} catch (Exception e) {
											}
										}
										break;
									case MediaType.ItemsThumbNail:
										if (dsReturn.Tables [0].Rows [0] ["IconImage"] != DBNull.Value) {
											mediaCache.AddItem (drRow ["GUID"].ToString () + "|" + drRow.Table.TableName + "|IconImage", (byte[])dsReturn.Tables [0].Rows [0] ["IconImage"]);
											try {
												if (dsReturn.Tables [0].Rows [0] ["IconImage"] != DBNull.Value) {
													drRow ["IconImage"] = new byte[1] { 1 };
												} // Don't want two copies of each media in memory, so clear the one in the table
												drRow.AcceptChanges ();
											} catch (Exception e) {
											}
										}
										break;
									case MediaType.BaseInfo:
										// An empty media table is replaced by one fetched for a
										// freshly generated GUID and accepted, so it starts with
										// no pending changes.
										if (_dsGeoTrex.Tables ["MyGeoTrex_Trex_Main_Items_Media"].Rows.Count == 0) {
											_dsGeoTrex.Tables.Remove ("MyGeoTrex_Trex_Main_Items_Media");
											_dsGeoTrex.Tables.Add (Globals.Database.Get_MyGeoTrex_Trex_Main_Items_MediaByTrexMainItemsGUIDLanguage (System.Guid.NewGuid ().ToString (), DateTime.Now));
											_dsGeoTrex.Tables [_dsGeoTrex.Tables.Count - 1].AcceptChanges ();
										}
										DataTable dtxInsTmp = _dsGeoTrex.Tables ["MyGeoTrex_Trex_Main_Items_Media"];
										DataRow drRowTmp;
										// Each returned row is copied by the target table's column
										// names; Guid-typed source values are stored as strings,
										// and a failing column is logged and left at its default
										// while the row is still added.
										for (int j = 0; j < dsReturn.Tables [0].Rows.Count; j++) {
											try {
												drRowTmp = dtxInsTmp.NewRow ();
												for (int i = 0; i < dtxInsTmp.Columns.Count; i++) {
													try {
														drRowTmp [drRowTmp.Table.Columns [i].ColumnName] = dsReturn.Tables [0].Columns [drRowTmp.Table.Columns [i].ColumnName].DataType.ToString ().ToUpper () == "SYSTEM.GUID" ? dsReturn.Tables [0].Rows [j] [drRowTmp.Table.Columns [i].ColumnName].ToString () : dsReturn.Tables [0].Rows [j] [drRowTmp.Table.Columns [i].ColumnName];
													} catch (Exception err) {
														Globals.WriteLogFile (ToString () + " error: " + err.Message);
													}
												}
												dtxInsTmp.Rows.Add (drRowTmp);
												// Accepting the new row marks it Unchanged, so it is
												// not treated as a pending insert.
												dtxInsTmp.Rows [dtxInsTmp.Rows.Count - 1].AcceptChanges ();
											} catch (Exception e) {
												Globals.WriteLogFile (ToString () + " Error: " + e.Message);
											}
										}
										break;
									}
								}
							} else {
								Globals.WriteLogFile("Error Handle_MGTwsEvveNixGetTrexMediaCompleted (inner): " + dsReturn.Tables[0].Rows[0]["Message"]);
							}
						}
					}
				} 
				catch (Exception e) {
					Globals.WriteLogFile ("Error Handle_MGTwsEvveNixGetTrexMediaCompleted (outer): " + e.Message + "\n" + e.StackTrace);
				}
				// Both events and the flag reset run after every reply, including errors and empty
				// results.
				if (CanDispose != null)
					CanDispose(null, new CanBeDisposedEventArgs(true));
				if (SendUpdated != null)
					SendUpdated (this, new GetMediaAsyncUpdatedEventArgs ((GetMediaAsyncUpdatedEventArgs.MediaType)_mode, _TrexMainItemsGUID, drRow));
				IsGettingImage = false;
			}
		}

			public class CanBeDisposedEventArgs : EventArgs
			{
				/// <summary>
				/// False while a remote fetch is pending, true once its reply has been handled.
				/// </summary>
				public bool CanDispose;
				
				public CanBeDisposedEventArgs (bool Disposable)
				{
					CanDispose = Disposable;
				}
			}

			/// <summary>
			/// Events pass these values by a numeric cast to
			/// GetMediaAsyncUpdatedEventArgs.MediaType, so the numbers, not the names, carry
			/// across.
			/// </summary>
			public enum MediaType
			{
				ThumbNail = 0,
				FullImage = 1,
				Sound = 2,
				BaseInfo = 3,
				ItemsThumbNail = 4,
				ItemsBackground = 5,
				ItemsSplash = 6
			}
		}
	}
