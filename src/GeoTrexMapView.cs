/*
 * Shows a set of expedition rows as pins on a Google map, with a detail panel for whichever pin is
 * tapped. OnCreate picks the rows from one of the shared global tables according to the intent
 * extras, then asks for the map asynchronously. OnMapReady places one marker per row and records
 * each marker's hash code in the row's MarkerID column, so the click handler can find the row
 * again. Tapping a pin fills the panel and loads a thumbnail from an in-memory cache, the local
 * database, a GetMediaAsync download or a web-service call; the handlers for those paint the image
 * on the UI thread. The select button then opens an expedition or item screen for the GUID stored
 * in its Tag.
 */
using System;
using System.Data;
using System.Drawing;

using Android.App;
using Android.Views;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Java.IO;

namespace EvveNix
{
	/// <summary>
	/// Portrait-only activity without a title bar; it implements IOnMapReadyCallback so the map
	/// fragment can hand it the GoogleMap.
	/// </summary>
	[Activity (Theme="@style/Theme.NoTitle", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class GeoTrexMapView : Activity, IOnMapReadyCallback
	{
		/// <summary>
		/// Null until OnMapReady runs, because the map arrives asynchronously after OnCreate;
		/// OnResume and OnPause check for that.
		/// </summary>
		GoogleMap map;
		ImageView imageBackground;
		Button buttonFinish;
		Button buttonAdd;		
		Button buttonMapViews;
		ImageView imageBackgroundItem;
		ImageView imageThumbNail;
		TextView labelLongDescription;
		TextView labelDistance;
		TextView labelShortDescription;
		ImageButton buttonSelect;
		ImageButton buttonClose;
					
		/// <summary>
		/// Tracks which of the three map types the map-view button has cycled to; see
		/// buttonMapViews_Click for the order.
		/// </summary>
		enum MapType
		{
			Hybrid,
			Satellite,
			Standard
		}
			
		/// <summary>
		/// Rows shown as pins: either a private copy of a global table or, outside listing mode,
		/// the shared current-expedition table itself. In both cases it gains an int MarkerID
		/// column.
		/// </summary>
		DataTable dtItems;
		/// <summary>
		/// Starts as Satellite to match the type OnMapReady sets.
		/// </summary>
		MapType currMapType = MapType.Satellite;
		bool _IsEditMode;
		bool _IsTrexListingMode;

		/// <summary>
		/// Envelope of all pin positions, built in SetupMapPins and used to frame the camera; it
		/// stays unset when there are no rows.
		/// </summary>
		LatLngBounds bounds;
		EvveNix.wsMyGeoTrex.MyGeoTrex _MGTws;
		bool _IsFromLocalDB;
		/// <summary>
		/// Replaced on each marker click that starts a download.
		/// </summary>
		GetMediaAsync mediaAsync;
		/// <summary>
		/// Parts of this screen's label text, split on '|'; buttonMapViews_Click reads part 2 again
		/// later.
		/// </summary>
		string[] sLabels;

		/// <summary>
		/// Request objects for GetThumbNailAsync; they are cleared once the call has been sent.
		/// </summary>
		DataSet ds;
		DataTable dtTmp;
		string _SingleItem = String.Empty;

		protected override void OnCreate (Bundle bundle)
		{			
			base.OnCreate (bundle);

			Globals.AlertWindowContext = this;

			// A missing SingleItem extra gives null, which the check below treats like an empty
			// string.
			_IsEditMode = Intent.GetBooleanExtra("IsEditMode",false);
			_IsTrexListingMode = Intent.GetBooleanExtra("IsTrexListingMode",false);
			_SingleItem = Intent.GetStringExtra ("SingleItem");
			_IsFromLocalDB = Intent.GetBooleanExtra("IsLocal",false);
			SetContentView (Resource.Layout.TrexMapView);

			// Order matters: theme, labels and events all use the views that SetupOutlets looks
			// up.
			SetupOutlets();
			SetupTheme();
			SetupLabels ();
			SetupEvents();

			if (_IsTrexListingMode)
			{														
				// Each mode takes a copy, so adding MarkerID and writing marker IDs leaves the
				// global tables untouched.
				switch (Intent.GetStringExtra("TrexMode")) 
				{
				case "saved":
					dtItems = Globals.dtGeoTrexpeditionsSaved.Copy ();	
					break;
				case "selectatrex":
					dtItems = Globals.dtGeoTrexpeditionsCloseBy.Copy ();	
					break;
				case "mytrex":
					dtItems = Globals.dtEvveNix.Copy ();	
					break;
				case "singletrex":
					dtItems = Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"].Copy();
					break;
				}
			}
			else
			{
				// Not a copy. The MarkerID column changes the shared current-expedition table;
				// SingleItem filtering works on a clone of it.
				dtItems = Globals.dsCurrentGeoTrexpedition.Tables["MyGeoTrex_Trex_Main_Items"];
			}

			// The table is reduced to a same-schema clone holding only the row whose GUID matches;
			// if no row matches, all rows stay.
			if (_SingleItem != null && _SingleItem != string.Empty) 
			{
				DataRow[] _drItem = dtItems.Copy ().Select ("GUID='" + _SingleItem + "'");
				if (_drItem.Length > 0) 
				{
					dtItems = dtItems.Clone ();
					dtItems.ImportRow (_drItem [0]);	
				}
			}
					
			// A copied table may already carry MarkerID, so it is added only when absent; in the
			// shared-table case this adds it to the global table.
			if(!dtItems.Columns.Contains("MarkerID"))
			{
				dtItems.Columns.Add("MarkerID",typeof(int));
			}

			buttonAdd.Visibility = _IsEditMode ? ViewStates.Visible : ViewStates.Invisible;		

			// SetupMap only requests the map; pins are placed later in OnMapReady. The detail
			// panel starts hidden.
			SetupMap ();
			SetItemVisibility (false);
		}

		void SetupMap()
		{
			// GetMapAsync calls OnMapReady on this activity when the fragment's map is ready; once
			// map is set this does nothing.
			if (map == null)
			{
				FragmentManager.FindFragmentById <MapFragment> (Resource.Id.mapView).GetMapAsync (this);
				return;
			}		
		}

		/// <summary>
		/// Pins and camera work start only from here, once the map exists; satellite view matches
		/// the initial currMapType.
		/// </summary>
		public void OnMapReady (GoogleMap googleMap)
		{						
			map = googleMap;
			map.TrafficEnabled = false;
			map.MapType = GoogleMap.MapTypeSatellite;
			map.MyLocationEnabled = true;

			SetupMapPins ();
		}

		void SetupMapPins()
		{
			LatLngBounds.Builder builder = new LatLngBounds.Builder();
			MarkerOptions options;
			float hue;
			for(int i=0;i<dtItems.Rows.Count;i++)		
			{								
				options = new MarkerOptions ();
				options.SetPosition (new LatLng (Convert.ToDouble (dtItems.Rows [i] ["GeoLat"]), Convert.ToDouble (dtItems.Rows [i] ["GeoLong"])));
				options.SetTitle (dtItems.Rows [i] ["DescriptionShort"].ToString ());
				hue = 0f;
				// MapPinColor must contain '#'. Characters 3-4, 5-6 and 7-8 are read as hex red,
				// green and blue, characters 1-2 are skipped, and only the hue is kept. For
				// example '#FF00FF00' gives red 0, green 255, blue 0 and hue 120, a green pin. An
				// empty value keeps hue 0.
				if (dtItems.Rows [i] ["MapPinColor"].ToString ().Trim () != string.Empty && dtItems.Rows [i] ["MapPinColor"].ToString ().Contains ("#")) 				
				{
					hue = System.Drawing.Color.FromArgb (255, 
						Convert.ToInt32 (dtItems.Rows [i] ["MapPinColor"].ToString ().Substring (3, 2), 16), 
						Convert.ToInt32 (dtItems.Rows [i] ["MapPinColor"].ToString ().Substring (5, 2), 16), 
						Convert.ToInt32 (dtItems.Rows [i] ["MapPinColor"].ToString ().Substring (7, 2), 16)).GetHue ();
				}
				// Hues above 300 keep the map's default marker icon instead of a tinted one.
				if(hue <= 300f)
				{
					options.SetIcon (BitmapDescriptorFactory.DefaultMarker (hue)); 						
				}
					
				// The marker's hash code links back to the row: MapView_Map_MarkerClick selects on
				// MarkerID using the clicked marker's hash code.
				dtItems.Rows[i]["MarkerID"] = map.AddMarker (options).GetHashCode();
				builder.Include (new LatLng (Convert.ToDouble (dtItems.Rows [i] ["GeoLat"]), Convert.ToDouble (dtItems.Rows [i] ["GeoLong"])));

				// Rebuilt on every pass, so after the loop it covers all pins; with no rows it is
				// never built.
				bounds = builder.Build ();
			}

			builder.Dispose ();
			builder = null;

			// The click handler is attached only after every row has its MarkerID.
			map.MarkerClick += MapView_Map_MarkerClick;
			SetRegionForAnnotations ();
		}

		/// <summary>
		/// Shows or hides the whole detail panel at once; the finish, add and map-view buttons are
		/// not affected.
		/// </summary>
		void SetItemVisibility(bool visible)
		{
			imageBackgroundItem.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			imageThumbNail.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			labelLongDescription.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			labelDistance.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			labelShortDescription.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			buttonSelect.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
			buttonClose.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
		}

		void MapView_Map_MarkerClick (object sender, GoogleMap.MarkerClickEventArgs e)
		{
			// Clicks on a marker whose hash code matches no row are ignored.
			DataRow[] _drItem = dtItems.Select("MarkerID="+e.Marker.GetHashCode());
			if(_drItem.Length == 0)
				return;
				
			// The GUID put in buttonSelect.Tag is what buttonSelect_Click opens.
			this.RunOnUiThread (() =>
				{	
					SetItemVisibility(true);
					labelShortDescription.Text = _drItem[0]["DescriptionShort"].ToString();
					labelLongDescription.Text = _drItem[0]["DescriptionLong"].ToString();
					labelDistance.Text = Globals.DisplayDistance(Convert.ToDouble(_drItem[0]["GeoLat"]),Convert.ToDouble(_drItem[0]["GeoLong"]), false);
					buttonSelect.Tag = _drItem[0]["GUID"].ToString();
				});


				// The thumbnail source depends on the row's table name, compared upper-case. Cache
				// keys are 'GUID|TableName|suffix'; for example, a row with GUID g from
				// MyGeoTrex_Trex_Main_Items uses 'g|MyGeoTrex_Trex_Main_Items|IconImage'.
				switch (_drItem [0].Table.TableName.ToUpper ()) 
				{
				    case "MYGEOTREX_TREX_MAIN_ITEMS":
					    // A placeholder picture shows until the real image is drawn.
					    this.RunOnUiThread (() => { imageThumbNail.SetBackgroundDrawable (Globals.ImagePicture); } );

					    // Items are fetched when HasIconImage is non-zero; in edit mode they are
					    // tried regardless.
					    if (_IsEditMode || Convert.ToInt32 (_drItem [0] ["HasIconImage"]) != 0) 
					    {
						    // Online and not yet cached: GetMediaAsync fetches the icon and
						    // reports through HandleMediaAsyncSendUpdated, while its CanDispose
						    // event toggles the close button.
						    if (_IsFromLocalDB == false && Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage") == null) 
						    {
							    mediaAsync = new GetMediaAsync (GetMediaAsync.MediaType.ThumbNail, _drItem [0], true);														
							    mediaAsync.Initialize (GetMediaAsync.MediaType.ItemsThumbNail, _drItem [0], true);
							    mediaAsync.SendUpdated += HandleMediaAsyncSendUpdated;
							    mediaAsync.CanDispose += HandleMediaAsyncCanDispose;
							    mediaAsync.GetGeoTrexItemsMediaAsync ();
						    } 
						    else if (Globals.mediaCacheTrex.ContainsItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage")) 
						    {
							this.RunOnUiThread (() => 
							{						
								imageThumbNail.SetBackgroundDrawable(new BitmapDrawable (BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage").Length)));
							} );

						    } 
						    else if (_IsFromLocalDB) 
						    {
							    // Local mode with nothing cached: reads the icon from the local
							    // database by GUID parameter, caches it under the same key, then
							    // draws it from the cache.
							    Globals.Database.dbMGT.SQLCommand.Parameters.Clear ();
							    Globals.Database.dbMGT.SQLCommand.Parameters.Add ("@GUID", System.Data.DbType.String, 50).Value = _drItem [0] ["GUID"].ToString ();
							    DataTable dtData = Globals.Database.dbMGT.GetDataTable ("tmo", "SELECT IconImage FROM MyGeoTrex_Trex_Main_Items WHERE GUID=@GUID");
							    if (dtData != null && dtData.Rows.Count > 0) if (dtData.Rows [0] ["IconImage"] != DBNull.Value) {
								    Globals.mediaCacheTrex.AddItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage", (byte[])dtData.Rows [0] ["IconImage"]);

								    this.RunOnUiThread (() => 
								    {						
									    imageThumbNail.SetBackgroundDrawable(new BitmapDrawable (BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage").Length)));
								    } );
							    }
						    }
					    }
					    break;

				    case "TREXMAININPROXIMITY":
					    // Proximity listings use the listings cache and the web-service thumbnail
					    // call; no placeholder is set in this case, and a local listing that is
					    // not cached loads nothing.
					    if (Convert.ToInt32 (_drItem [0] ["HasThumbNail"]) != 0) 
					    {
						    if (_IsFromLocalDB == false && Globals.mediaCacheListings.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|ThumbNail") == null) 
						    {
							    GetThumbNailAsync (_drItem [0] ["GUID"].ToString ());
						    } 
						    else if (Globals.mediaCacheListings.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|ThumbNail") != null) 
						    {
							    this.RunOnUiThread (() =>
							    {
								    imageThumbNail.SetBackgroundDrawable(new BitmapDrawable (BitmapFactory.DecodeByteArray (Globals.mediaCacheListings.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|ThumbNail"), 0, Globals.mediaCacheListings.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|ThumbNail").Length)));
							    });
						    }
					    }
					    break;

				    case "MYGEOTREX_TREX_MAIN":					
					this.RunOnUiThread (() => { imageThumbNail.SetBackgroundDrawable (Globals.ImagePicture); } );

					// Main expedition rows are gated by HasThumbNail but keyed in the trex cache
					// with the IconImage suffix.
					if (Convert.ToInt32 (_drItem [0] ["HasThumbNail"]) != 0) 
					    {
						    if (_IsFromLocalDB == false && Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage") == null) 
						    {
							    GetThumbNailAsync (_drItem [0] ["GUID"].ToString ());
						    } 
						    else if (Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage") != null) 
						    {
							    this.RunOnUiThread (() =>
							    {
								    imageThumbNail.SetBackgroundDrawable(new BitmapDrawable( BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (_drItem [0] ["GUID"].ToString () + "|" + _drItem [0].Table.TableName + "|IconImage").Length)));
							    });
						    }
					    }
					    break;
				}


		}

		/// <summary>
		/// All drawing is posted to the UI thread. The bytes are read from the cache under the
		/// row's key; the row's own column only decides whether to draw. Decode failures are logged
		/// per case.
		/// </summary>
		void HandleMediaAsyncSendUpdated (object o, GetMediaAsyncUpdatedEventArgs e)
		{	
			try
			{
				this.RunOnUiThread (() => 
					{
						switch (e.drRow.Table.TableName.ToUpper ()) 
						{
						    case "MYGEOTREX_TREX_MAIN_ITEMS":
							    if (e.drRow ["IconImage"] != DBNull.Value) 
							    {
								    try 
								    {									
										this.imageThumbNail.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|IconImage").Length)));
								    } 
								    catch (Exception ex) 
								    {
									    Globals.WriteLogFile ("ImageIcon: " + ex.Message);
								    }
							    }
							    break;	
						    case "TREXMAININPROXIMITY":
							    if (e.drRow ["Thumbnail"] != DBNull.Value) {
								    try 
								    {						
										this.imageThumbNail.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray (Globals.mediaCacheListings.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|Thumbnail"), 0, Globals.mediaCacheListings.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|Thumbnail").Length)));
								    } catch (Exception ex) {									
									    Globals.WriteLogFile ("Thumbnail: " + ex.Message);
								    }
							    }
							    break;
						    case "MYGEOTREX_TREX_MAIN":
							    if (e.drRow ["ThumbNail"] != DBNull.Value) {
								    try 
								    {
										this.RunOnUiThread (() => 
										{									
											this.imageThumbNail.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (e.drRow ["GUID"].ToString () + "|" + e.drRow.Table.TableName + "|IconImage").Length)));
									    } );
								    } catch (Exception) {
								    }
							    }
							    break;
						}
					});
			}
			catch (Exception ex)
			{
				Globals.WriteLogFile (this.Class.Name + "-->HandleMediaAsyncSendUpdated(): " + ex.Message);
			}
		}

		/// <summary>
		/// The close button is visible only while e.CanDispose is true.
		/// </summary>
		void HandleMediaAsyncCanDispose (object o, GetMediaAsync.CanBeDisposedEventArgs e)
		{
			RunOnUiThread (() => 
					{
						buttonClose.Visibility = e.CanDispose ? ViewStates.Visible : ViewStates.Invisible;
					});
		}

		/// <summary>
		/// Frames all pins in a box 150 px smaller than the screen each way, with no padding; a
		/// 1080 x 1920 screen gives 930 x 1770. With no rows it centres on the last GPS location
		/// instead. Camera errors are logged, not raised.
		/// </summary>
		void SetRegionForAnnotations()
		{
			try {				
					
				if(dtItems.Rows.Count > 0)
				{
					map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, (int)(Globals.screenSize.Width - (150f)),(int)(Globals.screenSize.Height - (150f)),0));
				}
				else
				{
					map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng (Globals.GPSLocation.Latitude, Globals.GPSLocation.Longitude), 100f));
				}					
			}
			catch(Exception e)
			{
				Globals.WriteLogFile ("Error: " + this.Class.Name + "-->SetRegionForAnnotations(): " + e.Message + "\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// Disposes the row table before finishing, then detaches the button handlers through
		/// Dispose.
		/// </summary>
		public override void Finish ()
		{
			dtItems.Dispose ();
			dtItems = null;

			base.Finish ();
			Dispose ();
		}

		public void Dispose()
		{
			RemoveEvents ();
		}

		void SetupOutlets()
		{
			imageBackground = (ImageView)FindViewById(Resource.Id.imageBackground);			

			buttonFinish = (Button)FindViewById(Resource.Id.buttonFinish);
			buttonAdd= (Button)FindViewById(Resource.Id.buttonAdd);
			buttonMapViews = (Button)FindViewById(Resource.Id.buttonMapView);

			imageBackgroundItem = (ImageView)FindViewById(Resource.Id.imageBackgroundItem);
			imageThumbNail = (ImageView)FindViewById(Resource.Id.imageThumbNail);
			labelLongDescription = (TextView)FindViewById(Resource.Id.labelLongDescription);
			labelDistance = (TextView)FindViewById(Resource.Id.labelDistance);
			labelShortDescription = (TextView)FindViewById(Resource.Id.labelShortDescription);
			buttonSelect = (ImageButton)FindViewById(Resource.Id.buttonSelect);
			buttonClose = (ImageButton)FindViewById(Resource.Id.buttonClose);
		}

		/// <summary>
		/// Backgrounds come from the app assets under the user's theme folder, with an '_ipad' or
		/// '_iphone' suffix by device type, as in '&lt;theme&gt;/button_large_iphone.png'; the
		/// close-button image has no suffix.
		/// </summary>
		void SetupTheme()
		{
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/menu_bg"+(Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone")+".png"),null));
			imageBackgroundItem.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/menu_bg"+(Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone")+".png"),null));

			buttonClose.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/delete_x"+".png"),null));

			buttonFinish.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/button_large"+(Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone")+".png"),null));
			buttonAdd.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/button_large"+(Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone")+".png"),null));
			buttonMapViews.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme+"/button_large"+(Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone")+".png"),null));
		}

		/// <summary>
		/// Button texts come from the Globals.dtNIBLabels row whose Code is the second
		/// dot-separated part of this activity's Java class name. Its Description is split on '|',
		/// and each button whose Tag holds a number gets the part at that index; Tag 1 takes the
		/// second part. The map-view button shows only the first '~' segment of its part.
		/// </summary>
		void SetupLabels()
		{
			DataRow[] _dr = null;

			_dr = Globals.dtNIBLabels.Select ("Code='" + this.Class.Name.Split('.')[1] + "'");			

			int i = 0;
			if (_dr.Length > 0) 
			{
				// Kept for buttonMapViews_Click, which reads the map-view labels from part 2.
				sLabels = _dr[0]["Description"].ToString().Split('|');
				foreach(string s in _dr[0]["Description"].ToString().Split('|'))
				{
					if (buttonAdd.Tag != null && Convert.ToInt16(buttonAdd.Tag.ToString()) == i)					
							buttonAdd.Text = s;

					if (buttonFinish.Tag != null && Convert.ToInt16(buttonFinish.Tag.ToString()) == i)					
						buttonFinish.Text = s;

					if (buttonMapViews.Tag != null && Convert.ToInt16(buttonMapViews.Tag.ToString()) == i)					
						buttonMapViews.Text = s.Split ('~') [0].ToString ();
				
					i++;
				}
			}
		}

		bool Save()
		{
			return true;
		}

		bool Validatecontrol()
		{
			return true;
		}

		void SetupEvents ()
		{			
			buttonAdd.Click += buttonAdd_Click;
			buttonFinish.Click += buttonFinish_Click;
			buttonMapViews.Click += buttonMapViews_Click;
			buttonSelect.Click += buttonSelect_Click;
			buttonClose.Click += buttonClose_Click;				
		}

		void buttonClose_Click (object sender, EventArgs e)
		{
			SetItemVisibility (false);
		}

		/// <summary>
		/// In listing mode other than singletrex the GUID names an expedition: its row goes to
		/// Globals.drTemp and GeoTrexpedition opens. Otherwise it names an item and
		/// GeoTrexpeditionItems opens. Both forward the IsLocal extra.
		/// </summary>
		void buttonSelect_Click (object sender, EventArgs e)
		{			
			if (_IsTrexListingMode && Intent.GetStringExtra ("TrexMode") != "singletrex") 
			{
				Globals.drTemp = dtItems.Select ("GUID='" + ((ImageButton)sender).Tag.ToString () + "'") [0];

				Intent intent = new Intent (this, typeof(GeoTrexpedition));
				intent.PutExtra ("TrexMainGUID", ((ImageButton)sender).Tag.ToString ());
				intent.PutExtra ("IsLocal", Intent.GetBooleanExtra ("IsLocal", false));
				StartActivity (intent);
			}
			else
			{							
				Intent intent = new Intent (this, typeof(GeoTrexpeditionItems));
				intent.PutExtra ("TrexMainItemGUID", ((ImageButton)sender).Tag.ToString ());
				intent.PutExtra ("IsLocal", Intent.GetBooleanExtra ("IsLocal", false));
				StartActivity (intent);
			}
		}

		/// <summary>
		/// Cycles Satellite, then Hybrid, then Standard, then back to Satellite. The text comes
		/// from part 2 of sLabels split on '~': segment 0 for satellite, 2 for hybrid and 1 for
		/// standard.
		/// </summary>
		void buttonMapViews_Click (object sender, EventArgs e)
		{
			switch (currMapType) 
			{
				case MapType.Hybrid:
					buttonMapViews.Text=sLabels[2].Split ('~')[1].ToString ();
					currMapType = MapType.Standard;
					map.MapType = GoogleMap.MapTypeNormal;
					break;
				case MapType.Satellite:
					buttonMapViews.Text=sLabels[2].Split ('~')[2].ToString ();
					currMapType = MapType.Hybrid;
					map.MapType = GoogleMap.MapTypeHybrid;
					break;
				case MapType.Standard:
					buttonMapViews.Text=sLabels[2].Split ('~')[0].ToString ();
					currMapType = MapType.Satellite;
					map.MapType = GoogleMap.MapTypeSatellite;
					break;
			}
					
		}

		void buttonFinish_Click (object sender, EventArgs e)
		{
			this.Finish ();
		}

		void buttonAdd_Click (object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Each handler added in SetupEvents is removed here.
		/// </summary>
		void RemoveEvents()
		{
			buttonAdd.Click -= buttonAdd_Click;
			buttonFinish.Click -= buttonFinish_Click;
			buttonMapViews.Click -= buttonMapViews_Click;
			buttonSelect.Click -= buttonSelect_Click;
			buttonClose.Click -= buttonClose_Click;
		}

		/// <summary>
		/// Does nothing when the network is unreachable. The request is a DataSet 'MyGeoTrex' with
		/// one table named 'MyGeoTrex|' plus the user ID, holding a single row whose TableName and
		/// GUID come from the column defaults. The requested TableName is MyGeoTrex_Trex_Main for
		/// every caller. The reply arrives in Handle_MGTwsMyGeoTrexGetThumbNailsCompleted.
		/// </summary>
		void GetThumbNailAsync(string TrexMainGUID)
		{
			try
			{				
				if (Globals.NetworkReachable == false)
					return;

				ds = new DataSet("MyGeoTrex");

				dtTmp = new DataTable("MyGeoTrex|" + Globals.UserData.UserID);
				dtTmp.Columns.Add("TableName", typeof(String)).DefaultValue ="MyGeoTrex_Trex_Main";
				dtTmp.Columns.Add("GUID", typeof(String)).DefaultValue = TrexMainGUID;
				dtTmp.Rows.Add(dtTmp.NewRow());
				ds.Tables.Add(dtTmp);

				// A new service client and handler subscription are created for each request.
				_MGTws = new EvveNix.wsMyGeoTrex.MyGeoTrex();
				_MGTws.Url = Globals.wsURL;
				_MGTws.MyGeoTrexGetThumbNailsCompleted += new EvveNix.wsMyGeoTrex.MyGeoTrexGetThumbNailsCompletedEventHandler(Handle_MGTwsMyGeoTrexGetThumbNailsCompleted);
				_MGTws.MyGeoTrexGetThumbNailsAsync(ds);												
				ds = null;
				dtTmp = null;
				GC.Collect ();
			}
			catch (Exception e)
			{
				Globals.WriteLogFile (this.Class.Name + "-->GetThumbNailAsync(): " + e.Message);
			}
		}	

		    /// <summary>
		    /// The lock serialises completions from overlapping requests. A null result, or one
		    /// whose first table is named ERROR, is dropped. Otherwise the first row's ThumbNail
		    /// bytes are cached under that row's GUID and the result table's name: in the listings
		    /// cache with a Thumbnail suffix in listing mode, and in the trex cache with IconImage
		    /// otherwise. They are then drawn from the cache on the UI thread.
		    /// </summary>
		    void Handle_MGTwsMyGeoTrexGetThumbNailsCompleted (object sender, wsMyGeoTrex.MyGeoTrexGetThumbNailsCompletedEventArgs args)
		    {
			    lock (this)
			    {
				    try 
				    {
					    if (args.Result == null || args.Result.Tables [0].TableName.ToUpper () == "ERROR")
						    return;

					    if (_IsTrexListingMode) 
					    {
						    Globals.mediaCacheListings.AddItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|Thumbnail", (byte[])args.Result.Tables [0].Rows [0] ["ThumbNail"]);
						    this.RunOnUiThread (() =>
						    {
							    imageThumbNail.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray (Globals.mediaCacheListings.GetItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|Thumbnail"), 0, Globals.mediaCacheListings.GetItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|Thumbnail").Length)));
						    } );
					    } 
					    else 
					    {
						    Globals.mediaCacheTrex.AddItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|IconImage", (byte[])args.Result.Tables [0].Rows [0] ["ThumbNail"]);
						    this.RunOnUiThread (() => 
						    {
							    imageThumbNail.SetBackgroundDrawable(new BitmapDrawable (BitmapFactory.DecodeByteArray (Globals.mediaCacheTrex.GetItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|IconImage"), 0, Globals.mediaCacheTrex.GetItem (args.Result.Tables [0].Rows [0] ["GUID"].ToString () + "|" + args.Result.Tables [0].TableName + "|IconImage").Length)));
						    } );
					    }
				    }
				    catch (Exception e) 
				    {
					    Globals.WriteLogFile ("async image load-->GetTrexMapView-->Handle_MGTwsMyGeoTrexGetThumbNailsCompleted: " + e.Message);
				    }      
			    }
		    }

		/// <summary>
		/// The my-location layer stays on only while the activity is in the foreground; before
		/// OnMapReady there is no map to update.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume ();

			if (map != null)
				map.MyLocationEnabled = true;
		}

		protected override void OnPause ()
		{
			base.OnPause ();

			if (map != null)
				map.MyLocationEnabled = false;
		}
	}
}
