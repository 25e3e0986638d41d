/*
 * Binds listing rows from a DataView to rich list cells. It keeps one controller per created cell
 * in a dictionary keyed by a running index, and stores the same index in the cell's background Tag
 * so recycled views can be matched back to their controller. Each GetView call rewrites the
 * per-row parts of the cell: buttons, completion badge, stars, texts, distance and cached
 * thumbnail. This is needed because a recycled view still shows the previous row. Which buttons
 * and images appear depends on the columns present in the row's table.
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
    class Adapter_TrexListings  : BaseAdapter<DataRow> {
		//Dictionary to store the created controller classes
		Dictionary<int,TrexItemCellView_General> controllers;
		Activity context;
		public DataView dataView;
		
	
		public Adapter_TrexListings (Activity context,  DataView dataView) 
		{
		    this.context = context;
			this.dataView = dataView;
			controllers = new Dictionary<int, TrexItemCellView_General>();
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

			TrexItemCellView_General controller;
			
			if(convertView==null)
			{				
			    controller = new TrexItemCellView_General(context, drData, this);
				// The tag value matches the dictionary key added below, which lets a recycled
				// convertView be mapped back to this controller.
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
				
				// Order of cases: an IsDelete column always gives the delete image. Otherwise,
				// with an IsFavorite column, a local row also gives delete, and a remote row shows
				// the dim image when IsFavorite is 0 and the colored one for any other value. With
				// neither column the button keeps whatever image it had before.
				if(drData.Table.Columns.Contains("IsDelete"))
					controller.buttonFavorite.SetBackgroundDrawable(Globals.ImageDelete);
				else if(drData.Table.Columns.Contains("IsFavorite"))
				{
					if(Convert.ToBoolean(drData["IsLocal"]))
						controller.buttonFavorite.SetBackgroundDrawable(Globals.ImageDelete);
					else					
						controller.buttonFavorite.SetBackgroundDrawable(
												Convert.ToInt16(drData["IsFavorite"])==0?Globals.ImageFavoritesDim:Globals.ImageFavoritesColor);
				}
				
				// Visibility is reset first because a recycled cell may have been hidden for an
				// earlier row. A local row gets the save-up image and is made Invisible, keeping
				// its space, when CreatedBy differs from the current user name ignoring case. A
				// remote row gets the plain save image.
				controller.buttonSave.Visibility=ViewStates.Visible;
				if(Convert.ToBoolean(drData["IsLocal"]))
				{
					controller.buttonSave.SetBackgroundDrawable(Globals.ImageSaveUp);
					if(drData["CreatedBy"].ToString().ToUpper()!=Globals.UserData.UserName.ToUpper())
						controller.buttonSave.Visibility=ViewStates.Invisible;
				}
				else
					controller.buttonSave.SetBackgroundDrawable(Globals.ImageSave);
				
				// A null IsCompleted counts as not completed, so the under-construction image is
				// shown. Only a true value clears it.
				if( (drData["IsCompleted"]!=System.DBNull.Value && Convert.ToBoolean(drData["IsCompleted"])))
					controller.imageUnderConstruction.SetBackgroundDrawable(null);
				else
					controller.imageUnderConstruction.SetBackgroundDrawable(Globals.ImageUnderConstruction);
				
				// Stars are only redrawn when the table has a Rating column; otherwise a recycled
				// cell keeps its previous stars.
				if(drData.Table.Columns.Contains("Rating"))
					PlaceRatings(drData, controller.imageRating1, controller.imageRating2, controller.imageRating3, controller.imageRating4, controller.imageRating5);
				
				controller.labelUserName.Text=drData["CreatedBy"].ToString();
				controller.labelDescriptionShort.Text=drData["DescriptionShort"].ToString();
				
				//CountryStateCity
				string CountryCityState= ((drData["Country"].ToString() + ((drData["City"].ToString().Trim() == string.Empty)?string.Empty:"-") + drData["City"].ToString() + ((drData["State"].ToString().Trim() == string.Empty)?string.Empty:",") + drData["State"].ToString() + " " + drData["Postalcode"].ToString()).ToString());
				// The dash and comma are added only when City and State are not blank. For
				// example, "US" + "Austin" + "TX" + "78701" gives "US-Austin,TX 78701", and
				// anything past 30 characters is cut off.
				controller.labelCountryStateCity.Text=CountryCityState.Substring(0, CountryCityState.Length <=30?CountryCityState.Length:30);
				
				// A description of 200 characters or more is cut to its first 200 characters plus
				// "...", so a text of exactly 200 also gets the ellipsis.
				controller.labelDescriptionLong.Text=drData["DescriptionLong"].ToString().Length >=200?drData["DescriptionLong"].ToString().Substring(0, 200)+ "...":drData["DescriptionLong"].ToString();
				controller.labelDistance.Text= Globals.DisplayDistance(Convert.ToDouble(drData["GeoLat"]), Convert.ToDouble(drData["GeoLong"]), false);
				controller.lblUD1Text.Text= drData["UserDef1"].ToString();
				controller.lblUD2Text.Text= drData["UserDef2"].ToString();
				controller.lblUD3Text.Text= drData["UserDef3"].ToString();
				controller.lblUD4Text.Text= drData["UserDef4"].ToString();
				
				// Thumbnails are cached under "GUID|TableName|ThumbNail". The bytes are decoded
				// into a bitmap, and when no entry exists the default small image is used.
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
				// Any failure while filling the cell is written to the log file, and the partly
				// filled view is still returned.
				Globals.WriteLogFile("Error!\nmsg:" + ex.Message + ex.StackTrace);
			}
			return controller.view;
		}
		
		/// <summary>
		/// Clears all five stars, then leaves them empty for a null or non-positive Rating.
		/// Otherwise it fills whole stars for each full unit and a half star for a fraction above
		/// that unit.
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
			// For example, 0.4 gives one half star; 2.5 gives two full stars and a half third; 3.0
			// gives three full stars and no half, since the half test is strictly greater; 5 or
			// more gives five full stars.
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
