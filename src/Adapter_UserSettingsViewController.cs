/*
 * Binds category rows from a DataView to settings cells with a name, an icon and a checkbox. The
 * checkbox image depends on whether the row's Code appears in the user's AvailableTrexTypes list.
 * Controllers are kept in a dictionary under a running index that is also stored in the background
 * image's Tag, so recycled views can be matched back to their controller and refilled.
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

namespace EvveNix
{
    public class Adapter_UserSettingsViewController  : BaseAdapter<DataRow> {
		//Dictionary to store the created controller classes
		Dictionary<int,UserSettingsTrexTypesCellView> controllers;
		Activity context;
		DataView dataView;


    	public Adapter_UserSettingsViewController (Activity context,  DataView dataView) 
		{
		    this.context = context;
			this.dataView = dataView;
			controllers = new Dictionary<int, UserSettingsTrexTypesCellView>();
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
			UserSettingsTrexTypesCellView controller;
			
			if(convertView==null)
			{				
			    controller = new UserSettingsTrexTypesCellView(context, drData);
				// The tag equals the dictionary key added below, e.g. the second cell created gets
				// 1.
				controller.imageBackground.Tag = controllers.Count;
				//Background Image
				controller.imageBackground.SetBackgroundDrawable(Globals.ImageBackgroundGeneralList);
				controllers.Add(controllers.Count, controller);
			}
			else if(!controllers.TryGetValue(Convert.ToInt16(convertView.FindViewById<ImageView>(Resource.Id.imageBackground).Tag), out controller))					
				Globals.WriteLog("Cant find View... " + this.Class.Name);
			
			controller.dr=drData;
			// Only the part of Description before the first '|' is shown, e.g. "Parks|City green
			// spaces" shows "Parks".
			controller.labelTrexDescription.Text=drData["Description"].ToString().Split('|')[0];
			controller.buttonCheckBox.SetBackgroundDrawable(GetCheckBoxImage(drData["Code"].ToString()));
			controller.iconImage.SetBackgroundDrawable(GetIconImage(drData["Code"].ToString()));
		
			return controller.view;
		}
		
		
		private Drawable GetIconImage(string Category)
		{
			// The path is lowercased before opening, e.g. "Blue/category_PARK_iphone.png" becomes
			// "blue/category_park_iphone.png". If it can't be opened, the theme's menu_mygeotrex
			// icon is loaded instead, without lowercasing.
			string UrlString=Globals.UserData.Theme + "/category_" + Category + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad":"_iphone") + ".png"; 
			try{
				return Drawable.CreateFromStream(Application.Context.Assets.Open(UrlString.ToLower()),null);
			}
			catch
			{
				return Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_mygeotrex" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad":"_iphone") + ".png"),null);
			}
		}
		
		
		/// <summary>
		/// Unchecked when the code appears in AvailableTrexTypes (the codes to hide), compared without
		/// regard to case; a null list gives checked.
		/// </summary>
		private Drawable GetCheckBoxImage(string TrexCode)
		{
			if(Globals.UserData.AvailableTrexTypes != null)
			{
				for(int i=0;i<Globals.UserData.AvailableTrexTypes.Count;i++)
				{
					if(Globals.UserData.AvailableTrexTypes[i].ToString().ToUpper() == TrexCode.ToUpper())
						return Globals.ImageUnChecked;
				}
			}
			return Globals.ImageChecked;
		}
		
	}
}
