/*
 * Binds user comment rows from a DataView to list cells showing the comment text, author, creation
 * date and star rating. A controller is made for each newly created cell and stored in a
 * dictionary under a running index that is also kept in the background image's Tag. Recycled views
 * are matched to their controller through that tag and refilled with the requested row.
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
    class Adapter_UserComments  : BaseAdapter<DataRow> {
		//Dictionary to store the created controller classes
		Dictionary<int,UserCommentsCellView> controllers;
		Activity context;
		public DataView dataView;
		
	
		public Adapter_UserComments (Activity context,  DataView dataView) 
		{
		    this.context = context;
			this.dataView = dataView;
			controllers = new Dictionary<int, UserCommentsCellView>();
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

			UserCommentsCellView controller;
			
			if(convertView==null)
			{				
			    controller = new UserCommentsCellView(context, drData);
				// The tag value equals the dictionary key added below, which lets a recycled view
				// be mapped back to its controller.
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
				
				// Without a Rating column the stars are left untouched, so a recycled cell shows
				// its previous stars.
				if(drData.Table.Columns.Contains("Rating"))
					PlaceRatings(drData, controller.imageRating1, controller.imageRating2, controller.imageRating3, controller.imageRating4, controller.imageRating5);
				
				controller.labelUserComments.Text=drData["Comments"].ToString();
				controller.labelUserName.Text=drData["CreatedBy"].ToString();
				// CreatedDate is parsed from its string form and shown as a short date in the
				// current culture. If parsing fails, the catch logs it, and the comment and user
				// name set above remain.
				controller.labelCreatedDate.Text=DateTime.Parse(drData["CreatedDate"].ToString()).ToShortDateString();
				
				
			}
			catch(System.Exception ex)
			{
				// Any exception is logged to file, and the cell is still returned as far as it was
				// filled.
				Globals.WriteLogFile("Error!\nmsg:" + ex.Message + ex.StackTrace);
			}
			return controller.view;
		}
		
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
			// For example, 2.5 shows two full stars and a half third; 0.5 shows only a half first
			// star; 3 shows exactly three full stars with no half.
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
