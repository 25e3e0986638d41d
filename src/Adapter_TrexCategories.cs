/*
 * Binds rows of a DataView to category list cells. Each newly created cell's controller is stored
 * in a dictionary under a running index, and the same index is written into the cell's background
 * image Tag. A recycled view is mapped back to its controller through that tag and refilled with
 * the row at the requested position. Icons come from theme assets named after the row's Code, with
 * a generic menu icon as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace EvveNix
{
    class Adapter_TrexCategories  : BaseAdapter<DataRow> {
		//Dictionary to store the created controller classes
		Dictionary<int,TrexTypesCellView> controllers;
		Activity context;
		public DataView dataView;
		
	
		public Adapter_TrexCategories (Activity context,  DataView dataView) 
		{
		    this.context = context;
			this.dataView = dataView;
			controllers = new Dictionary<int, TrexTypesCellView>();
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
			get {
					return dataView.Count;
				}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			DataRow drData = dataView[position].Row;

			TrexTypesCellView controller;
			
			if(convertView==null)
			{				
			    controller = new TrexTypesCellView(context, drData);
				// The tag equals the dictionary key added below, e.g. the third cell created gets
				// tag and key 2; GetView reads it back to find the controller of a recycled view.
				controller.imageBackground.Tag = controllers.Count;
				//Background Image
				controller.imageBackground.SetBackgroundDrawable(Globals.ImageBackgroundGeneralList);
				controllers.Add(controllers.Count, controller);
			}
			else if(!controllers.TryGetValue(Convert.ToInt16(convertView.FindViewById<ImageView>(Resource.Id.imageBackground).Tag), out controller))					
				Globals.WriteLog("Cant find View... " + this.Class.Name);
			
			controller.dr=drData;
			//Background Image
			controller.imageBackground.SetBackgroundDrawable(Globals.ImageBackgroundGeneralList);
			// Description holds two parts split by '|', e.g. "Parks|City green spaces" gives
			// "Parks" here and "City green spaces" on the next line, so the value must contain a
			// '|'.
			controller.lblDescription.Text=drData["Description"].ToString().Split('|')[0];
			controller.lblSubDescription.Text=drData["Description"].ToString().Split('|')[1];
			controller.lblPeopleOnTrexDesc.Text = drData["PeopleOnTrexDescription"].ToString();
			// Shows "inProximity/total" when the table has a QuantityInProximity column, e.g.
			// "3/10", and otherwise "total/total", e.g. "10/10".
			controller.lblPeopleOnTrexQty.Text = (drData.Table.Columns.Contains("QuantityInProximity") ? drData["QuantityInProximity"].ToString():drData["Quantity"].ToString()) + "/" + drData["Quantity"].ToString();
			controller.lblQty.Text = drData["Quantity"].ToString();
			
			controller.imageIcon.SetBackgroundDrawable(GetIconImage(drData["Code"].ToString()));
		
			return controller.view;
		}
		
		private Drawable GetIconImage(string Category)
		{
			// The whole path is lowercased before opening, e.g. theme "Blue" and code "PARK" on a
			// non-iPad give "blue/category_park_iphone.png". If that asset can't be opened, the
			// catch loads the theme's menu_mygeotrex icon instead, and that path is not
			// lowercased.
			string UrlString=Globals.UserData.Theme + "/category_" + Category + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad":"_iphone") + ".png"; 
			try{
				return Drawable.CreateFromStream(Application.Context.Assets.Open(UrlString.ToLower()),null);
			}
			catch
			{
				return Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_mygeotrex" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad":"_iphone") + ".png"),null);
			}
		}
		
		
	}
}
