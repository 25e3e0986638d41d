/*
 * Listens for GPS updates through Globals.SendUpdateLocation and looks up nearby items of the
 * types the user chose to show. A lookup runs only when the device has moved and more than five
 * seconds have passed since the last one. Online, it sends a one-row parameter DataSet to the web
 * service asynchronously, and the completion handler stores the first result table in
 * Globals.dtTrexNotifier. Offline, it queries the local database directly. A non-empty result is
 * wrapped in Globals.dvTrexNotifier sorted by distance, and GeoTrexpeditionNotifierView is started
 * on the UI thread to show it. IsInNotify, oldGPSLat/oldGPSLong and LastTimeNotified are the
 * shared throttling state, and CheckForClosest resets them to force a lookup.
 */
using System;
using System.Json;
using System.Data;
using System.Timers;
using System.ComponentModel;

using Android.Util;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Graphics;
using Android.Widget;
using Android.Views;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Common;
using Android.Gms.Location;

using EvveNix.wsEvveNix;
	
namespace EvveNix
{
	/// <summary>
	/// Dispose must be called to detach from the static Globals.SendUpdateLocation event; until
	/// then that event keeps this instance alive and keeps calling its handler.
	/// </summary>
	public class GeoTrexpeditionNotifier
	{
		
		#region Outlets
		
		private System.Data.DataView	dvTrexCloseBy;
		private System.Data.DataTable 	dtTrexCloseBy;
		private int 					iTrexCnt;

		/// <summary>
		/// Position of the last update accepted as a move. 0,0 means none yet, so the first
		/// distance check measures against latitude 0, longitude 0 and normally passes.
		/// </summary>
		private double oldGPSLat 	= 0;
		private double oldGPSLong 	= 0;
		/// <summary>
		/// Set while a lookup is in flight so later GPS updates are dropped; cleared by
		/// Handle_MGTwsEvveNixCloseByCompleted, or after the local lookup when offline.
		/// </summary>
		private bool 		IsInNotify 		= false;
		/// <summary>
		/// Time of the last lookup attempt. It is set to now at construction, so moves within the
		/// first five seconds start no lookup.
		/// </summary>
		private DateTime 	LastTimeNotified;
		
		/// <summary>
		/// Lookup Web Service
		/// </summary>
		private wsEvveNix.EvveNix 		_MGTws = null;

		private GeoTrexpeditionNotifierView tView = null;

		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Initializes a new instance of the <see cref="EvveNix.GeoTrexpeditionNotifier"/> class.
		/// </summary>
		public GeoTrexpeditionNotifier ()
		{
			try
			{
				LastTimeNotified = DateTime.Now;
				// Each instance adds its own handler. Dispose removes it with an equal delegate,
				// because delegate equality compares target and method.
				Globals.SendUpdateLocation += new Globals.GPSLocationUpdated (HandleAppDelegateSendUpdateLocation);
			}
			catch (Exception ex)
			{
				Globals.WriteLogFile("GeoTrexpeditionNotifier() error on load: " + ex.Message);
			}
		}
		
		// Set the notifier back to closest
		public  void CheckForClosest()
		{
			// Resetting the last position forces the next handled location to count as a move, and
			// the last lookup time to count as long ago, so the lookup runs again at once.
			LastTimeNotified 	= DateTime.MinValue;
			oldGPSLat = 0;
			oldGPSLong = 0;

			try
			{
				// Feeds the last known fix through the same path as a real update, so the
				// AutoNotify, EnableNotifier and IsInNotify checks still apply. A null fix does
				// nothing.
				HandleAppDelegateSendUpdateLocation (null, Globals.GPSLocation);
			}
			catch (Exception err)
			{
				Globals.WriteLogFile ("GPS Chip not ready yet.");
			}
		}
		
		#endregion

		#region Methods
		
		/// <summary>
		/// Dispose this instance.
		/// </summary>
		public void Dispose()
		{
			// The handler is detached first so no new lookup starts while the fields are released.
			// Any exception is swallowed, so a partly disposed instance raises nothing.
			try
			{
				Globals.SendUpdateLocation -= new Globals.GPSLocationUpdated (HandleAppDelegateSendUpdateLocation);

				if(tView != null)
				{
					tView.Dispose();
					tView = null;
				}

				if(_MGTws != null)
				{
					// Abort cancels an in-flight proximity request before the client is released.
					_MGTws.Abort ();
					_MGTws.Dispose ();
					_MGTws = null;
				}
				
				if(dvTrexCloseBy != null)
				{
					dvTrexCloseBy.Dispose();
					dvTrexCloseBy = null;
				}
				
				if(dtTrexCloseBy != null)
				{
					dtTrexCloseBy.Dispose();
					dtTrexCloseBy = null;
				}
			}
			catch {}
		}
		
		#endregion
		
		#region Handlers

		private void HandleAppDelegateSendUpdateLocation(System.Object o, Android.Locations.Location e)
		{
			if (e == null)
				return;
			
			try
			{
				if(this.IsInNotify || Globals.UserData.AutoNotify == false || Globals.EnableNotifier == false)
					return;

				// DistanceBetween writes the distance in meters to element 0 and bearings to later
				// elements, so only distance[0] is read.
				float[] distance = new float[10];

				Android.Locations.Location.DistanceBetween(e.Latitude,  e.Longitude, oldGPSLat, oldGPSLong, distance);

				// Moves of 0.30 m or less are ignored. A lookup also needs a location manager and
				// a last known fix in Globals.
				if (Globals.GPSManager != null && Globals.GPSLocation != null && (distance[0] > 0.30))
				{
					if (e.Latitude == oldGPSLat && e.Longitude == oldGPSLong)
						return;

					// The position is saved before the time check, so a move dropped by the
					// five-second rule still becomes the new reference point.
					oldGPSLat = e.Latitude;
					oldGPSLong = e.Longitude;

					// Moves within 5 seconds of the last lookup are dropped.
					TimeSpan td = DateTime.Now - LastTimeNotified;

					if (td.TotalSeconds <= 5)
						return;

					LastTimeNotified = DateTime.Now;

					if (Globals.UserData.GPSEnabled && Globals.EnableNotifier)
					{
						DataView dvTrexNotifier;

						// The item types come from the featured table when online and from the
						// local close-by table when offline.
						if(Globals.NetworkReachable)
                            dvTrexNotifier = new DataView(Globals.dtGeoItemsFeatured);
						else
                            dvTrexNotifier = new DataView(Globals.dtGeoItemsCloseBy);

						dvTrexNotifier.RowFilter = Globals.UserData.TrexToShow();

						// With no source table there is nothing to look up. Clearing the saved
						// position makes the next update count as a move and try again.
						if (dvTrexNotifier.Table == null)
						{
							oldGPSLat = 0;
							oldGPSLong = 0;

							return;
						}

						// From here the flag stays set until the web callback clears it, or the
						// offline branch once its local lookup is done.
						IsInNotify = true;

                        Globals.GPSLocationOn = false;

						string sTrexTypes = string.Empty;

						// Builds quoted, comma-joined codes. For example, codes A and B give
						// 'A','B', and the trailing comma is then cut. With no rows the string
						// stays empty and is not cut.
						for (int t = 0; t < dvTrexNotifier.Count; t++)
						{
                            sTrexTypes += "'" + dvTrexNotifier[t]["Code"].ToString() + "',";
						}

						if (dvTrexNotifier.Count != 0)
						    sTrexTypes = sTrexTypes.Substring(0, sTrexTypes.Length - 1);

                        if(Globals.NetworkReachable)
                        {
							// The request is built and started on the alert window's UI thread.
							// The async call returns at once, and the result arrives in
							// Handle_MGTwsEvveNixCloseByCompleted.
							Globals.AlertWindowContext.RunOnUiThread(() =>
							{
                                DataSet dsNotify = new DataSet("EvveNix");
                                // The table name joins the query name and the user ID with a bar.
                                // Every parameter is a column default, so the single NewRow added
                                // below carries all the values.
                                DataTable dtNotify = new DataTable("TrexMainByProximity|" + Globals.UserData.UserID);

                                dtNotify.Columns.Add("GeoLat", typeof(double)).DefaultValue = e.Latitude;
                                dtNotify.Columns.Add("GeoLong", typeof(double)).DefaultValue = e.Longitude;
                                // 25 miles in meters: 25 × 1609.344 = 40233.6, which rounds to
                                // 40234.
                                dtNotify.Columns.Add("Proximity", typeof(int)).DefaultValue = Math.Round(25 * 1609.344, 0);
                                dtNotify.Columns.Add("Language", typeof(string)).DefaultValue = Globals.UserData.Language;
                                dtNotify.Columns.Add("Codes", typeof(string)).DefaultValue = sTrexTypes;
                                dtNotify.Columns.Add("UserOnly", typeof(int)).DefaultValue = 0;
                                dtNotify.Columns.Add("Featured", typeof(int)).DefaultValue = 0;
                                dtNotify.Columns.Add("UserID", typeof(string)).DefaultValue = Globals.UserData.UserID;
                                dtNotify.Columns.Add("HowMany", typeof(int)).DefaultValue = 25;
                                dtNotify.Columns.Add("Description", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("RowIndex", typeof(int)).DefaultValue = 0;
                                dtNotify.Columns.Add("RowIndexOrderBy", typeof(string)).DefaultValue = "RowIndex";
                                dtNotify.Columns.Add("City", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("State", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("PostalCode", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("Country", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("CreatedBy", typeof(string)).DefaultValue = "%";
                                dtNotify.Columns.Add("Rating", typeof(int)).DefaultValue = 0;
								dtNotify.Columns.Add("LocalDateTime", typeof(string)).DefaultValue = System.DateTime.Now.ToString();
								dtNotify.Columns.Add("IgnoreLanguage", typeof(int)).DefaultValue = (Globals.UserData.IgnoreLanguage ? 1 : 0);

                                dtNotify.Rows.Add(dtNotify.NewRow());

								dsNotify.Tables.Add(dtNotify);

                                // A new client is made for each lookup and kept in _MGTws so
                                // Dispose can abort it and the callback can detach from it.
                                _MGTws = new wsEvveNix.EvveNix();

								_MGTws.Url = Globals.wsURL;
								_MGTws.EvveNixGetTrexInProximityCompleted += new EvveNixGetTrexInProximityCompletedEventHandler (Handle_MGTwsEvveNixCloseByCompleted);
                                _MGTws.EvveNixGetTrexInProximityAsync(dsNotify);
							});
						}
						else
						{
                            // Offline lookup over the same type codes, with radius argument 50000,
                            // count 10 and a "%" final argument.
                            Globals.dtTrexNotifier = Globals.Database.Get_TrexCloseByByGeoLatGeoLongLanguageProximity(Globals.UserData.Language, 50000f, sTrexTypes, 10, "%");
							IsInNotify = false;

							if (Globals.dtTrexNotifier.Rows.Count == 0)
								return;

							// Finds the close-by message in the user's language, falling back to
							// en-us. If neither exists, drMsgs[0] throws, the outer catch logs it,
							// and the view is not opened.
							System.Data.DataRow[] drMsgs = Globals.dtMessages.Select("Code='" + Globals.MessageCode.TREX_CloseBy.ToString() + "' and Language='" + Globals.UserData.Language + "'");

							if (drMsgs.Length == 0)
								drMsgs = Globals.dtMessages.Select("Code='" + Globals.MessageCode.TREX_CloseBy.ToString() + "' and Language='en-us'");

                            Globals.dvTrexNotifier = new DataView(Globals.dtTrexNotifier);
                            // Sorting by DistanceInMeters makes row 0 the closest item, whose
                            // DescriptionShort fills the <CLOSESTTREX> placeholder.
                            Globals.dvTrexNotifier.Sort = "DistanceInMeters";

							string[] sMsg = drMsgs[0]["Description"].ToString().Split('|');

							sMsg[1] = sMsg[1].Replace("<TREXCOUNT>", Globals.dvTrexNotifier.Count.ToString()).Replace("<CLOSESTTREX>", Globals.dvTrexNotifier[0]["DescriptionShort"].ToString());
							sMsg[2] = sMsg[2].Replace("<CLOSESTTREX>", Globals.dvTrexNotifier[0]["DescriptionShort"].ToString());

							// The activity reads Globals.dvTrexNotifier, so that view is assigned
							// before the activity is started.
							Globals.AlertWindowContext.RunOnUiThread(() => {
								Intent intent = new Intent(Globals.AlertWindowContext, typeof(GeoTrexpeditionNotifierView));
								Globals.AlertWindowContext.StartActivity(intent);
							});
						}
					}
				}
			}
			catch (System.Exception ex)
			{
                Globals.WriteLogFile("Error SendUpdateLocation!\n" + ex.Message + "\n stack: " + ex.StackTrace);
			}
		}

		private void Handle_MGTwsEvveNixCloseByCompleted (object sender, EvveNixGetTrexInProximityCompletedEventArgs args)
		{
			try
			{
				// Detaches from the client and drops it, so the next lookup builds a fresh one.
				_MGTws.EvveNixGetTrexInProximityCompleted -= Handle_MGTwsEvveNixCloseByCompleted;
				_MGTws = null;

				// Only the first result table is used. A failed call throws here; the outer catch
				// logs it, and IsInNotify is still cleared below.
				Globals.dtTrexNotifier = args.Result.Tables[0];
				
				// Ensures the table has a byte[] SplashImage column whether or not the service
				// returned one.
				if (!Globals.dtTrexNotifier.Columns.Contains("SplashImage"))
				{
					Globals.dtTrexNotifier.Columns.Add("SplashImage", typeof(byte[]));
				}

				// The service reports failure as a table named ERROR, whose first row's
				// Description holds the message.
				if (Globals.dtTrexNotifier.TableName.ToUpper() == "ERROR")
				{
                    Globals.WriteLogFile("Error getting CLosest Trex: " + Globals.dtTrexNotifier.Rows[0]["Description"].ToString());
					this.IsInNotify = false;
					return;
				}

				if (Globals.dtTrexNotifier != null && Globals.dtTrexNotifier.Rows.Count != 0)
				{
					string[] sMsg;

					try
					{
						System.Data.DataRow[] drMsgs = Globals.dtMessages.Select("Code='" + Globals.MessageCode.TREX_CloseBy.ToString() + "' and Language='" + Globals.UserData.Language + "'");

						if (drMsgs.Length == 0)
							drMsgs = Globals.dtMessages.Select("Code='" + Globals.MessageCode.TREX_CloseBy.ToString() + "' and Language='en-us'");

                        Globals.dvTrexNotifier = new DataView(Globals.dtTrexNotifier);
                        Globals.dvTrexNotifier.Sort = "DistanceInMeters";
						
						sMsg = drMsgs[0]["Description"].ToString().Split('|');

						sMsg [1] = sMsg [1].Replace ("<TREXCOUNT>", Globals.dvTrexNotifier.Count.ToString ()).Replace ("<CLOSESTTREX>", Globals.dvTrexNotifier [0] ["DescriptionShort"].ToString ());
						sMsg [2] = sMsg [2].Replace ("<CLOSESTTREX>", Globals.dvTrexNotifier [0] ["DescriptionShort"].ToString ());
					}
					catch (System.Exception ex)
					{
                        Globals.WriteLogFile("TREX_CloseBy!\nError: " + ex.Message);
						// When the message text cannot be built, only the text is replaced, and
						// the view still opens.
						sMsg = new string[] {"Error", ex.Message};								
					}
					
					Globals.AlertWindowContext.RunOnUiThread(() => {
						Intent intent = new Intent(Globals.AlertWindowContext, typeof(GeoTrexpeditionNotifierView));
						Globals.AlertWindowContext.StartActivity(intent);
					});
				}
			}
			catch (System.Exception ex)
			{
                Globals.WriteLogFile("Error Getting Notifier Data: " + ex.Message + "\n" + ex.StackTrace);
			}

			// Reached on every path except the ERROR return, which clears the flag itself, so the
			// notifier re-arms after each callback.
			this.IsInNotify = false;

			System.GC.Collect ();
		}
		
		#endregion
		
	}
}
