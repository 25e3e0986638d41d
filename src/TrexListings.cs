/*
 * Shows a scrolling list of trex listings in one of three modes chosen by the TrexMode intent
 * extra: saved ones from the local database, nearby or featured ones paged from the web service,
 * or the user's own. FillDataThreaded points a DataView at the matching shared Globals table, and
 * the list adapter reads rows through that view. Scrolling near the end calls it again on a pool
 * thread to append a further page. Thumbnails are requested one GUID at a time through a separate
 * service client and cached in Globals.mediaCacheListings under a GUID|table|ThumbNail key. The
 * adapter is redrawn on the UI thread as each thumbnail arrives, while a half-second timer and the
 * idle scroll state decide which rows ask for one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;


using EvveNix.wsEvveNix;

namespace EvveNix {
	[Activity (Theme="@style/Theme.NoTitle", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public class TrexListings : Activity {
		/// <summary>
		/// Only read in the mytrex branch of FillDataThreaded, where true forces a refetch of the
		/// user's trexes.
		/// </summary>
		private bool UserLoggingIn = false;
		
		#region Controls	
		private ImageButton imageBackground = null;
		private ImageButton buttonSearch = null;
		private ImageView imageBackgroundMenu = null;
		private Button buttonAToZ = null;
		private Button buttonClosest = null;
		private Button buttonFeatured = null;
		private Button buttonMap = null;
		private ListView lvTrexListings = null;
		#endregion
		
		/// <summary>
		/// Null during the first FillDataThreaded call from OnCreate, which is why that call skips
		/// its UI refresh; replaced with a new adapter after a search.
		/// </summary>
		private Adapter_TrexListings Adapter = null;
		private Globals.TrexCategory trexCategory;
		/// <summary>
		/// Sent as the featured flag in the close-by service request; set by the Featured and
		/// Closest buttons.
		/// </summary>
		private bool IsFeatured = false;
		
		/// <summary>
		/// Guard against overlapping page loads: set before a load is queued and cleared at the end
		/// of FillDataThreaded.
		/// </summary>
		private bool dataLoading;
		/// <summary>
		/// One more than the row count at the time a further page was asked for, passed to both
		/// service calls; reset to 0 before a fresh first page.
		/// </summary>
		private int previousTotal;
		/// <summary>
		/// Compared with the first visible row so a further page is requested only once per scroll
		/// position.
		/// </summary>
		private int previousPosition;
		private int scrollState;

		/// <summary>
		/// Stops itself in its handler, so each Start gives a single thumbnail pass 500 ms later.
		/// </summary>
		private System.Timers.Timer tmrDelay = new System.Timers.Timer (500);
	       
		private DataSet ds = null;
		private DataTable dtTmp = null;
		private Dictionary<int, Adapter_TrexListings> tabs = new Dictionary<int, Adapter_TrexListings>();
		
		/// <summary>
		/// Starts empty and is swapped for one of the shared Globals views by FillDataThreaded; the
		/// adapter and the thumbnail code read rows through it.
		/// </summary>
		private DataView dv = new DataView ();
		/// <summary>
		/// Sent to the service and the local database; in-memory views have Sort cleared, so rows
		/// keep the order their source returned.
		/// </summary>
		private string _SortOrder = "DistanceGrouping, DescriptionShort";
		
		/// <summary>
		/// Separate client used only for thumbnail requests; its completion event is wired in
		/// SetupEvents and removed in RemoveEvents.
		/// </summary>
		private wsEvveNix.EvveNix _MGTws = new wsEvveNix.EvveNix();
		/// <summary>
		/// GUIDs with a thumbnail request outstanding. A GUID leaves only when its reply matches a
		/// row, so one whose reply is null or named ERROR is not asked for again on this screen.
		/// </summary>
		private List<string> QueuedImages = new List<string>();
		
		public TrexListings() {}

		/// <summary>
		/// The list is detached before the adapter is disposed.
		/// </summary>
		public override void OnBackPressed() {
			base.OnBackPressed();
			lvTrexListings.Adapter = null;
			Adapter.Dispose();
		}
		
		#region On Create
		/// <summary>
		/// Outlets are found first because the theme, label and event setup all use them.
		/// FillDataThreaded runs here on the UI thread before Adapter exists, so it only sets dv,
		/// and the adapter is then built over that view.
		/// </summary>
		protected override void OnCreate (Bundle bundle) {
		    base.OnCreate (bundle);
			Globals.AlertWindowContext = this;
			
		    SetContentView (Resource.Layout.TrexListings);
		
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
			
			buttonAToZ.Visibility = ViewStates.Gone ;
			
			FillDataThreaded();

			Adapter = new Adapter_TrexListings(this, dv);
			Adapter.dataView.Sort = string.Empty;
			lvTrexListings.Adapter = Adapter;
			lvTrexListings.ScrollBy(0, 1); // so the software thinks you scrolled and fires the media loading Q (tmrDelay_Elapsed).
			tmrDelay.Stop();
			// Stopping before subscribing and starting makes the first thumbnail pass happen 500
			// ms after the list is shown.
			tmrDelay.Elapsed += new ElapsedEventHandler(tmrDelay_Elapsed);
			tmrDelay.Start();
		}

		/// <summary>
		/// Runs on a timer thread and checks at most the first eight rows of dv; with 3 rows the
		/// loop breaks at i=3. Rows already in the cache under their key are skipped.
		/// </summary>
		private void tmrDelay_Elapsed(object sender, ElapsedEventArgs e) {
			for (int i=0; i<8; i++) {
				if (i >= dv.Count) break;
				
				if (Globals.mediaCacheListings.ContainsItem(dv[i].Row["GUID"].ToString() + "|" + dv.Table.TableName + "|ThumbNail") == false) {
					GetThumbNailAsync(dv[i].Row["GUID"].ToString());
				}
			}
			tmrDelay.Stop();
		}
		
		/// <summary>
		/// Loads rows for the current TrexMode and points dv at the matching shared view. Called on
		/// the UI thread from OnCreate, on pool threads from paging and the Closest and Featured
		/// buttons, and on the search worker thread. An unknown or missing TrexMode leaves dv
		/// unchanged.
		/// </summary>
		private void FillDataThreaded() {
			DataTable dt;
			switch(Intent.GetStringExtra("TrexMode")) {
			case "saved":
				trexCategory = Globals.TrexCategory.Saved ;
				Globals.dtGeoTrexpeditionsSaved = Globals.Database.Get_TrexAvailableByGeoLatGeoLongLanguageProximity(
												Globals.UserData.Language, 
												Globals.UserData.ProximityInMeters, 
												Intent.GetStringExtra("TrexType"),
												999,
												Globals.ShortDescription,
												true,
												_SortOrder);

				// Saved rows carry their thumbnail bytes, so these are copied into the cache up
				// front and never requested from the service. Key example: GUID "a1" in table "T"
				// gives "a1|T|ThumbNail".
				for (int i=0; i<Globals.dtGeoTrexpeditionsSaved.Rows.Count; i++) {
					if (Globals.mediaCacheListings.ContainsItem(Globals.dtGeoTrexpeditionsSaved.Rows[i]["GUID"].ToString() + "|" + Globals.dtGeoTrexpeditionsSaved.TableName + "|ThumbNail") == false) {
						Globals.mediaCacheListings.AddItem(Globals.dtGeoTrexpeditionsSaved.Rows[i]["GUID"].ToString() + "|" + Globals.dtGeoTrexpeditionsSaved.TableName + "|ThumbNail",
														    (byte [])Globals.dtGeoTrexpeditionsSaved.Rows[i]["ThumbNail"]);
					}
				}

				Globals.dvGeoTrexpeditionsSaved = new DataView(Globals.dtGeoTrexpeditionsSaved);
				dv = Globals.dvGeoTrexpeditionsSaved ;
				break;
			case "selectatrex":
				trexCategory = Globals.TrexCategory.SelectATrex;
				// Without a GPS fix, fixed fallback coordinates are sent instead.
				dt = Globals.wsEvveNix.MyGeoTrexGetTrexMainByProximity(
																Intent.GetStringExtra("TrexType"), 
																Globals.GPSLocation != null ? Globals.GPSLocation.Latitude : 39.1774826049805, 
																Globals.GPSLocation != null ? Globals.GPSLocation.Longitude : -94.4880981445313, 
																Globals.UserData.ProximityInMeters,
																false, 
																IsFeatured,
																previousTotal,
																Globals.ShortDescription,
																Globals.City,
																Globals.State,
																Globals.PostalCode,
																Globals.Country,
																_SortOrder,
																Globals.CreatedBy);
				// With no answer the service has shown its alert, and the page is empty.
				if (dt == null) {dt = new DataTable();}
				// A null close-by table means a first page (new screen, Closest, Featured or
				// search): the reply becomes the table and a new view. Otherwise the reply is a
				// further page appended to the existing table.
				if (Globals.dtGeoTrexpeditionsCloseBy == null) {
					Globals.dtGeoTrexpeditionsCloseBy = dt.Copy();
					Globals.dvGeoTrexpeditionsCloseBy = new DataView(Globals.dtGeoTrexpeditionsCloseBy);
					dt.Dispose();
				} else {
					// The adapter reads the table on the UI thread, so the rows are added there.
					DataTable dtCloseBy = Globals.dtGeoTrexpeditionsCloseBy;
					RunOnUiThread(() => { for (int i=0; i < dt.Rows.Count; i++) {
						dtCloseBy.ImportRow(dt.Rows[i]);
					} });
				}
				dv = Globals.dvGeoTrexpeditionsCloseBy;
				break;
			case "mytrex":
				trexCategory = Globals.TrexCategory.MyTrex;
				// User trexes are refetched only when offline, during login, or when logged in
				// with no table loaded yet; otherwise the cached Globals.dvGeoTrexpeditionsEvveNix
				// is reused.
				if (Globals.NetworkReachable == false || UserLoggingIn || (Globals.UserData.LoggedIn && Globals.dtEvveNix == null)) {
					if (Globals.NetworkReachable == true) {
						// Online, the user's trexes are requested by user name with zero
						// coordinates, and later pages append to the existing table as in the
						// close-by case, but on the calling thread.
						dt = Globals.wsEvveNix.MyGeoTrexGetTrexMainByProximity(
															Intent.GetStringExtra("TrexType"), 
															0, 0, 
															Globals.UserData.ProximityInMeters, 
															true, 
															false, 
															previousTotal,
															Globals.ShortDescription, 
															Globals.City, 
															Globals.State, 
															Globals.PostalCode, 
															Globals.Country, 
															_SortOrder,
															Globals.UserData.UserName);
						if (dt == null) {dt = new DataTable();}
						if (Globals.dtEvveNix == null) {
							Globals.dtEvveNix = dt.Copy();
							Globals.dvGeoTrexpeditionsEvveNix = new DataView(Globals.dtEvveNix);
							dt.Dispose();
						} else {
							for (int i=0; i < dt.Rows.Count; i++) {
								Globals.dtEvveNix.ImportRow(dt.Rows[i]);
							}
						}
					} else {
						// Offline, the user's list comes from the local database and replaces the
						// table and its view.
						Globals.dtEvveNix = Globals.Database.Get_MYGeoTrex_TrexTypeCodesByCodeTypeLanguage(Globals.UserData.UserID, Globals.UserData.Language, "TREXTYPE");
						Globals.dvGeoTrexpeditionsEvveNix = new DataView(Globals.dtEvveNix);
					}
				}
				dv = Globals.dvGeoTrexpeditionsEvveNix;
				break;
			}
			
			// A view over a null table is left untouched.
			if (dv != null && dv.Table != null) {dv.Sort = string.Empty;}
			
			// Null only during the first call from OnCreate; later calls swap the adapter's view
			// and redraw on the UI thread.
			if (Adapter != null) {
				RunOnUiThread(() => { 
									Adapter.dataView = dv;
									Adapter.NotifyDataSetChanged();
								} 
							);
			}
			// Closes the loading spinner shown by the buttons or the search wait, if one is up.
			if (Globals.pd != null) {
				Globals.pd.Dismiss();
				Globals.pd.Dispose();
				Globals.pd = null;
			}
			
			// Releases the paging guard so the next scroll near the end can start another load.
			dataLoading = false;
		}
		
		/// <summary>
		/// Asks for another page when the last visible row is within five of the end and the first
		/// visible row has moved. Example: 20 rows, first visible 12 and 4 visible gives 16 &gt;=
		/// 15, so one load starts for position 12.
		/// </summary>
		private void lvTrexListings_Scroll(object sender, AbsListView.ScrollEventArgs e) {
			if (dataLoading == false && e.VisibleItemCount + e.FirstVisibleItem >= e.TotalItemCount - 5 && previousPosition != e.FirstVisibleItem) {
				dataLoading = true;
				previousTotal = dv.Count + 1;
				previousPosition = e.FirstVisibleItem;
				scrollState = e.FirstVisibleItem;

				GetMoreItems();
			}
		}

		/// <summary>
		/// With 20 rows in dv, previousTotal becomes 21 before FillDataThreaded is queued on a pool
		/// thread.
		/// </summary>
		private void GetMoreItems() {
			dataLoading = true;
			previousTotal = dv.Count + 1;
			previousPosition = lvTrexListings.FirstVisiblePosition;	
		    ThreadPool.QueueUserWorkItem((o) => FillDataThreaded());
		}

		/// <summary>
		/// When scrolling stops, every visible position without a cached thumbnail gets a request;
		/// exceptions are written to the console and the pass ends.
		/// </summary>
		private void lvTrexListings_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e) {
			try {
				if (e.ScrollState == Android.Widget.ScrollState.Idle) {
					DataRow r = null;
					
					for (int i = e.View.FirstVisiblePosition; i <= e.View.LastVisiblePosition; i++) {
						r = Adapter[i];
						if (Globals.mediaCacheListings.ContainsItem(r["GUID"].ToString() + "|" + dv.Table.TableName + "|ThumbNail") == false) {
							GetThumbNailAsync(r["GUID"].ToString());
						}
					}
				}
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
		}
		
		/// <summary>
		/// Skips when offline or when a request for this GUID is already outstanding. The request
		/// is a one-row DataSet whose TableName and GUID values come from the column defaults,
		/// since NewRow fills in defaults.
		/// </summary>
		private void GetThumbNailAsync(string TrexMainGUID) {
			if (Globals.NetworkReachable == false) return;
			if (QueuedImages.Exists(delegate (string element) { return element == TrexMainGUID; })) return;
			
			QueuedImages.Add(TrexMainGUID);
			try {
				ds = new DataSet("EvveNix");
				dtTmp = new DataTable("EvveNix|" + Globals.UserData.UserID);
				dtTmp.Columns.Add("TableName", typeof(System.String)).DefaultValue = "EVVENIX_TREX_MAIN";
				dtTmp.Columns.Add("GUID", typeof(System.String)).DefaultValue = TrexMainGUID;
				dtTmp.Rows.Add(dtTmp.NewRow());
				ds.Tables.Add(dtTmp);

				_MGTws.Url = Globals.wsURL ;
				_MGTws.EvveNixGetThumbNailsAsync(ds, TrexMainGUID);
				ds = null;
				dtTmp = null;
				GC.Collect();
			} catch(Exception ex) {
				Globals.WriteLogFile("Error: TrexItemViewController-->GetThumbNailAsync: " + ex.Message);
			}		
		}
		
		/// <summary>
		/// Matches the reply's first row to a listing in dv's table by GUID and caches its
		/// thumbnail under GUID|table|ThumbNail. Null, ERROR-named or unmatched replies return
		/// early, so the redraw below runs only after a stored image or a caught exception.
		/// </summary>
		private void Handle_MGTwsEvveNixGetThumbNailsCompleted(object sender, EvveNixGetThumbNailsCompletedEventArgs args) {
			try {
				if (args.Result == null || args.Result.Tables[0].TableName.ToUpper() == "ERROR") return;
              
				var rows = dv.Table.Select("GUID='" + args.Result.Tables[0].Rows[0]["GUID"].ToString() + "'");
				if (rows.Length == 0) return;
				try {
					var row = rows[0];
					
					QueuedImages.Remove(row["GUID"].ToString());
					Globals.mediaCacheListings.AddItem(row["GUID"].ToString() + "|" + dv.Table.TableName + "|ThumbNail",
													    (byte [])args.Result.Tables[0].Rows[0]["ThumbNail"]);				
					// The row keeps only a one-byte array, so the full image is held in the cache
					// alone.
					row["ThumbNail"] = new Byte[] {0x01} ;
					rows = null;
					row = null;
				} catch {}
				
				GC.Collect();
			} catch(Exception ex) {
				Globals.WriteLogFile("Error: TrexItemViewController-->Handle_MGTwsEvveNixGetThumbNailsCompleted: " + ex.Message + "\n" + ex.StackTrace);
			}	
			
				// Adapter calls are posted to the UI thread.
				RunOnUiThread(() => 
			{
					if (Adapter != null) {
						try {
							Adapter.NotifyDataSetChanged();
						} catch{}
					}
			});
		}

		/// <summary>
		/// Only logs the tapped row's short description.
		/// </summary>
		private void lvTrexListings_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
			DataRow dr = dv[e.Position].Row;
			Console.WriteLine("Text selected is:"+ dr["DescriptionShort"].ToString());
		}

		#endregion

		#region Control Events
		/// <summary>
		/// Finishing always goes through Dispose, so the shared listing tables are released
		/// whenever this screen finishes.
		/// </summary>
		public override void Finish() {
			base.Finish();
			Dispose();
		}

		/// <summary>
		/// Releases this screen's views and every shared listing table in Globals, so any other
		/// screen reading those globals sees null afterwards. The menu's category tables stay.
		/// </summary>
		public void Dispose() {
			// Handlers are removed first so no scroll or thumbnail event reaches the views being
			// released.
			RemoveEvents();
			
			dv.Dispose();
			dv = null;
			if (tmrDelay != null) {
				tmrDelay.Elapsed -= tmrDelay_Elapsed;
				tmrDelay.Dispose();
				tmrDelay = null;
			}
			
			if (Globals.dvGeoTrexpeditionsCloseBy != null) {
				Globals.dvGeoTrexpeditionsCloseBy.Dispose();
				Globals.dvGeoTrexpeditionsCloseBy = null;
			}
			if (Globals.dtGeoTrexpeditionsCloseBy != null) {
				Globals.dtGeoTrexpeditionsCloseBy.Dispose();
				Globals.dtGeoTrexpeditionsCloseBy = null;
			}
			if (Globals.dvGeoTrexpeditionsSaved != null) {
				Globals.dvGeoTrexpeditionsSaved.Dispose();
				Globals.dvGeoTrexpeditionsSaved = null;
			}
			if (Globals.dtGeoTrexpeditionsSaved != null) {
				Globals.dtGeoTrexpeditionsSaved.Dispose();
				Globals.dtGeoTrexpeditionsSaved = null;
			}
			if (Globals.dvGeoTrexpeditionsEvveNix != null) {
				Globals.dvGeoTrexpeditionsEvveNix.Dispose();
				Globals.dvGeoTrexpeditionsEvveNix = null;
			}
			if (Globals.dtEvveNix != null) {
				Globals.dtEvveNix.Dispose();
				Globals.dtEvveNix = null;
			}
			
			lvTrexListings.Adapter.Dispose();
		}
		
		private void SetupOutlets () {
			imageBackground = FindViewById<ImageButton>(Resource.Id.imageBackground);
			imageBackgroundMenu = FindViewById<ImageView>(Resource.Id.imageBackgroundMenu);
			buttonSearch = FindViewById<ImageButton>(Resource.Id.buttonSearch);
			buttonAToZ = FindViewById<Button>(Resource.Id.buttonAToZ);
			buttonClosest = FindViewById<Button>(Resource.Id.buttonClosest);
			buttonFeatured = FindViewById<Button>(Resource.Id.buttonFeatured);
			buttonMap = FindViewById<Button>(Resource.Id.buttonMap);
			lvTrexListings = FindViewById<ListView>(Resource.Id.lvTrexListings);
		}
		private void SetupTheme () {
			// Asset paths join the user's theme, an image name and a device suffix; a theme of
			// "Blue" on a non-iPad device gives "Blue/menu_bg_iphone.png".
			imageBackgroundMenu.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonAToZ.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonClosest.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonFeatured.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonMap.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonSearch.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_search" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}

		private void SetupLabels () {
			// Labels come from the row whose Code is the second dot-separated part of the Java
			// class name. Its Description is a |-separated list, and each button's Tag holds its
			// index: "A|B|C" with a Tag of "1" sets the text to "B". Buttons with no Tag keep
			// their text.
			DataRow [] drLableSet = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");
			int i=0;
			
			if (drLableSet.Length > 0) {
				foreach(string s in drLableSet[0]["Description"].ToString().Split('|')) {
					if (buttonAToZ.Tag != null && Convert.ToInt16(buttonAToZ.Tag.ToString()) == i) {buttonAToZ.Text = s;}
					if (buttonClosest.Tag != null && Convert.ToInt16(buttonClosest.Tag.ToString()) == i) {buttonClosest.Text = s;}
					if (buttonFeatured.Tag != null && Convert.ToInt16(buttonFeatured.Tag.ToString()) == i) {buttonFeatured.Text = s;}
					if (buttonMap.Tag != null && Convert.ToInt16(buttonMap.Tag.ToString()) == i) {buttonMap.Text = s;}
					i = i + 1;
				}
			}
		}

		private bool Save() {
			return true;	
		}

		private bool Validatecontrol() {
			return true;	
		}

		/// <summary>
		/// Each handler added here has a matching removal in RemoveEvents; a new subscription needs
		/// one there too.
		/// </summary>
		private void SetupEvents () {
			buttonFeatured.Click += buttonFeatured_Click;
			buttonMap.Click += buttonMap_Click;
			buttonClosest.Click += buttonClosest_Click;
			lvTrexListings.ItemClick += lvTrexListings_ItemClick;
			lvTrexListings.ScrollStateChanged += lvTrexListings_ScrollStateChanged;
			lvTrexListings.Scroll +=lvTrexListings_Scroll;
			buttonSearch.Click += buttonSearch_Click;
			_MGTws.EvveNixGetThumbNailsCompleted += Handle_MGTwsEvveNixGetThumbNailsCompleted;
		}

		/// <summary>
		/// Opens the search screen, then waits on a pool thread for it to report completion through
		/// Globals.ActivityComplete.
		/// </summary>
		private void buttonSearch_Click(object sender, EventArgs e) {
			Globals.ActivityComplete = false;
			var i = new Intent(this, typeof(Search));			
			this.StartActivity(i);
            ThreadPool.QueueUserWorkItem((o) => WaitForResponse());
		}

        /// <summary>
        /// Polls every 500 ms until ActivityComplete is true. It then shows a spinner if none is up
        /// and drops the close-by and user tables so the next load starts from a first page. The
        /// data is reloaded on this thread, and a new adapter is built over the result on the UI
        /// thread. Restarting the timer gives the new list its first thumbnail pass.
        /// </summary>
        private void WaitForResponse() {
			while (Globals.ActivityComplete == false) {
				Thread.Sleep(500);
			}
			
			if (Globals.pd == null) {
				RunOnUiThread(() =>	{
									Globals.pd = new ProgressDialog(this);
									Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
									Globals.pd.SetTitle(Globals.GEN_LOADING);
									Globals.pd.Show(); } );
			}

			if (Globals.dvGeoTrexpeditionsCloseBy != null) {
				Globals.dvGeoTrexpeditionsCloseBy.Dispose();
				Globals.dvGeoTrexpeditionsCloseBy = null;
			}
			if (Globals.dtGeoTrexpeditionsCloseBy != null) {
				Globals.dtGeoTrexpeditionsCloseBy.Dispose();
				Globals.dtGeoTrexpeditionsCloseBy = null;
			}
			if (Globals.dvGeoTrexpeditionsEvveNix != null) {
				Globals.dvGeoTrexpeditionsEvveNix.Dispose();
				Globals.dvGeoTrexpeditionsEvveNix = null;
			}
			if (Globals.dtEvveNix != null) {
				Globals.dtEvveNix.Dispose();
				Globals.dtEvveNix = null;
			}
			previousTotal = 0;
			FillDataThreaded();
			RunOnUiThread(() => {
								Adapter = new Adapter_TrexListings(this, dv);
								Adapter.dataView.Sort = string.Empty;
								lvTrexListings.Adapter = Adapter;
				});
			tmrDelay.Start();
		}

		private void RemoveEvents () {
			buttonFeatured.Click -= buttonFeatured_Click;
			buttonMap.Click -= buttonMap_Click;
			buttonClosest.Click -= buttonClosest_Click;
			lvTrexListings.ItemClick -= lvTrexListings_ItemClick;
			lvTrexListings.ScrollStateChanged -= lvTrexListings_ScrollStateChanged;
			lvTrexListings.Scroll -=lvTrexListings_Scroll;
			buttonSearch.Click -= buttonSearch_Click;
			_MGTws.EvveNixGetThumbNailsCompleted -= Handle_MGTwsEvveNixGetThumbNailsCompleted;
		}

		/// <summary>
		/// Opens the map in listing mode with the same TrexMode as this screen.
		/// </summary>
		private void buttonMap_Click(object sender, EventArgs e) {
			var i = new Intent(this, typeof(GeoTrexMapView));
			i.PutExtra("IsEditMode", false);
			i.PutExtra("IsTrexListingMode", true);
			i.PutExtra("TrexMode", Intent.GetStringExtra("TrexMode"));
			this.StartActivity(i);
		}
		
		/// <summary>
		/// Reloads close-by listings without the featured flag, starting from a first page; the
		/// spinner is closed at the end of FillDataThreaded.
		/// </summary>
		private void buttonClosest_Click(object sender, EventArgs e) {
			Globals.pd = new ProgressDialog (this);
			Globals.pd.SetProgressStyle (ProgressDialogStyle.Spinner);
			Globals.pd.SetTitle (Globals.GEN_LOADING);
			Globals.pd.Show ();			
			IsFeatured = false;
			previousPosition = 0;
			previousTotal = 0;

			// Clearing the close-by table makes the next load take the first-page branch. The
			// saved and user listings have none.
			if (Globals.dtGeoTrexpeditionsCloseBy != null) {Globals.dtGeoTrexpeditionsCloseBy.Dispose();}
			Globals.dtGeoTrexpeditionsCloseBy = null;
			ThreadPool.QueueUserWorkItem((o) => FillDataThreaded());
		}

		/// <summary>
		/// Same as Closest except the featured flag is set, so the service is asked for featured
		/// listings.
		/// </summary>
		private void buttonFeatured_Click (object sender, EventArgs e) {
			Globals.pd = new ProgressDialog (this);
			Globals.pd.SetProgressStyle (ProgressDialogStyle.Spinner);
			Globals.pd.SetTitle (Globals.GEN_LOADING);
			Globals.pd.Show ();		
			IsFeatured = true;
			previousPosition = 0;
			previousTotal = 0;

			if (Globals.dtGeoTrexpeditionsCloseBy != null) {Globals.dtGeoTrexpeditionsCloseBy.Dispose();}
			Globals.dtGeoTrexpeditionsCloseBy = null;
			ThreadPool.QueueUserWorkItem((o) => FillDataThreaded());
		}
		#endregion
	}	
}
