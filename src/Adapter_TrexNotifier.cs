/*
 * Binds notifier rows from a DataView to list cells showing a short description, location,
 * distance, stars and thumbnail. Controllers are created once per new cell and kept in a
 * dictionary under a running index that is also stored in the cell's background Tag. A recycled
 * view is matched back to its controller through that tag and refilled with the requested row's
 * data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Locations;
using Android.Telephony;

namespace EvveNix
{
    class Adapter_TrexNotifier  : BaseAdapter<DataRow> {
		//Dictionary to store the created controller classes
		Dictionary<int,GeoTrexpeditionNotifierCellView> controllers;
		Activity context;
		public DataView dataView;
		
	
		public Adapter_TrexNotifier (Activity context,  DataView dataView) 
		{
		    this.context = context;
			this.dataView = dataView;
			controllers = new Dictionary<int, GeoTrexpeditionNotifierCellView>();
		}
		
		public override long GetItemId (int position) 
		{
			return position;
		}
		
		public override DataRow this[int position] 
		{
			get {return dataView[position].Row;}
		} 
		
		public override int Count 
		{
			get {return dataView.Count;}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			DataRow drData = dataView[position].Row;

			GeoTrexpeditionNotifierCellView controller;
			
			if(convertView==null)
			{				
			    controller = new GeoTrexpeditionNotifierCellView(context, drData);
				// The tag equals the dictionary key added below, e.g. the first cell created gets
				// 0; GetView reads it back from recycled views.
				controller.imageBackground.Tag = controllers.Count;
				//Background Image
				controller.imageBackground.SetBackgroundDrawable(Globals.ImageBackgroundGeneralList);
				controllers.Add(controllers.Count, controller);
			}
			else if(!controllers.TryGetValue(Convert.ToInt16(convertView.FindViewById<ImageView>(Resource.Id.imageBackground).Tag), out controller))					
				Globals.WriteLog("Cant find View... " + this.Class.Name);
			
			try
			{
				controller.dr=drData;
				//Background Image
				controller.imageBackground.SetBackgroundDrawable(Globals.ImageBackgroundGeneralList);
				
				// Stars are redrawn only when the table has a Rating column, so without it a
				// recycled cell keeps its old stars.
				if(drData.Table.Columns.Contains("Rating"))
					PlaceRatings(drData, controller.imageRating1, controller.imageRating2, controller.imageRating3, controller.imageRating4, controller.imageRating5);
				
				controller.labelDescriptionShort.Text=drData["DescriptionShort"].ToString();
				
				//CountryStateCity
				string CountryCityState= ((drData["Country"].ToString() + ((drData["City"].ToString().Trim() == string.Empty)?string.Empty:"-") + drData["City"].ToString() + ((drData["State"].ToString().Trim() == string.Empty)?string.Empty:",") + drData["State"].ToString() + " " + drData["Postalcode"].ToString()).ToString());
				// Builds "Country-City,State Postalcode", adding the dash and comma only for
				// non-blank City and State, e.g. "US-Austin,TX 78701", and keeps at most the first
				// 30 characters.
				controller.labelCountryStateCity.Text=CountryCityState.Substring(0, CountryCityState.Length <=30?CountryCityState.Length:30);
				
				controller.labelDistance.Text= Globals.DisplayDistance(Convert.ToDouble(drData["GeoLat"]), Convert.ToDouble(drData["GeoLong"]), false);
				
				// The thumbnail cache key is "GUID|TableName|ThumbNail". Cached bytes are decoded
				// into a bitmap; on a miss the default small image is shown.
				if(Globals.mediaCacheListings.GetItem(drData["GUID"].ToString() + "|" + drData.Table.TableName + "|ThumbNail")!=null)
				{
					byte[] imageAsBytes = Globals.mediaCacheListings.GetItem(drData["GUID"].ToString() + "|" + drData.Table.TableName + "|ThumbNail");
					controller.imageIcon.SetBackgroundDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(imageAsBytes,0,imageAsBytes.Length)));
				}
				else
					controller.imageIcon.SetBackgroundDrawable(Globals.ImageDefaultSmall);
				
			}
			catch(System.Exception ex)
			{
				// Errors while filling the cell are logged to file, and the cell is returned with
				// whatever was already set.
				Globals.WriteLogFile("Error!\nmsg:" + ex.Message + ex.StackTrace);
			}
			return controller.view;
		}
		
		/// <summary>
		/// Clears all five stars, then returns early for a null or non-positive Rating. Each whole
		/// unit fills a star, and a fraction above the last whole unit adds a half star.
		/// </summary>
		private void PlaceRatings(DataRow drRating, 
									ImageView Rating1, 
									ImageView Rating2, 
									ImageView Rating3, 
									ImageView Rating4, 
									ImageView Rating5)
		{
			Rating1.SetBackgroundDrawable(null);
			Rating2.SetBackgroundDrawable(null);
			Rating3.SetBackgroundDrawable(null);
			Rating4.SetBackgroundDrawable(null);
			Rating5.SetBackgroundDrawable(null);
			
			if(drRating["Rating"]==System.DBNull.Value || Convert.ToDouble(drRating["Rating"])<=0)
				return;
			
			double Rating = Convert.ToDouble(drRating["Rating"]);
			// For example, 1.5 gives one full and one half star, 4.0 gives four full stars, and 7
			// gives five full stars.
			if(Rating < 1)
				Rating1.SetBackgroundDrawable(Globals.ImageRatingHalf);
			else
			{
				Rating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				if(Rating < 2)
				{
					if(Rating >1)
						Rating2.SetBackgroundDrawable(Globals.ImageRatingHalf);
				}
				else
				{
					Rating2.SetBackgroundDrawable(Globals.ImageRatingFull);
					if(Rating < 3)
					{
						if(Rating >2)
							Rating3.SetBackgroundDrawable(Globals.ImageRatingHalf);
					}
					else
					{
						Rating3.SetBackgroundDrawable(Globals.ImageRatingFull);
						if(Rating < 4)
						{
							if(Rating >3)
								Rating4.SetBackgroundDrawable(Globals.ImageRatingHalf);
						}
						else
						{
							Rating4.SetBackgroundDrawable(Globals.ImageRatingFull);
							if(Rating < 5)
							{
								if(Rating >4)
									Rating5.SetBackgroundDrawable(Globals.ImageRatingHalf);
							}
							else
							{
								Rating5.SetBackgroundDrawable(Globals.ImageRatingFull);
							}
						}
					}
				}
			}
		}
		
		
	}
}
