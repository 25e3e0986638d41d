/*
 * Builds a settings row with a checkbox for one item type, keyed by the row's Code column. The
 * checkbox starts checked unless the code is in Globals.UserData.AvailableTrexTypes. Each tap
 * flips it, updates that list to match and saves the user data at once.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace EvveNix
{
	public class UserSettingsTrexTypesCellView
	{
		//LAYOUT PARAMETERS
		public View view;
		public ImageView imageBackground;
		public ImageView iconImage;
		public TextView labelTrexDescription;
		public ImageButton buttonCheckBox;

		public DataRow dr;
		/// <summary>
		/// Tracks the checkbox state shown by its image; each click updates the list in UserData
		/// from it.
		/// </summary>
		private bool buttonChecked = false;
		
		public UserSettingsTrexTypesCellView (Activity context, DataRow row)
		{
			view = context.LayoutInflater.Inflate (Resource.Layout.USERSETTINGSTREXTYPESCELLVIEW, null);
			dr = row;
			SetupOutlets();
			// SetupTheme paints the unchecked image first and the check below may overwrite it, so
			// this order must stay.
			SetupTheme();
			
			// AvailableTrexTypes holds the codes to hide (UserData.TrexToShow), so a code not in it starts checked.
			if((Globals.UserData.AvailableTrexTypes == null) || !Globals.UserData.AvailableTrexTypes.Contains(dr["Code"].ToString()))
			{
				buttonCheckBox.SetBackgroundDrawable(Globals.ImageChecked);
				buttonChecked = true;
			}
			SetupLabels ();
			SetupEvents ();
		}

		public void Dispose()
		{
			RemoveEvents();
		}

		private void SetupOutlets()
		{
			imageBackground = view.FindViewById<ImageView>(Resource.Id.Generic_imageBackground);
			iconImage = view.FindViewById<ImageView>(Resource.Id.Generic_imageIcon);
			labelTrexDescription = view.FindViewById<TextView>(Resource.Id.UserSettings_labelTrexDescription);
			buttonCheckBox = view.FindViewById<ImageButton>(Resource.Id.UserSettings_buttonCheckBox);
		}

		private void SetupTheme()
		{
			imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			buttonCheckBox.SetBackgroundDrawable(Globals.ImageUnChecked);
		}
		
		private void SetupLabels()
		{
		}

		private bool Save()
		{
			return true;
		}

		private bool Validatecontrol()
		{
			return true;
		}
		
		private void SetupEvents()
		{
			// Paired with RemoveEvents, which detaches the same handler when Dispose is called.
			buttonCheckBox.Click += new EventHandler(buttonCheckBox_Click);
		}

		private void RemoveEvents()
		{
			buttonCheckBox.Click -= new EventHandler(buttonCheckBox_Click);
		}
		
		/// <summary>
		/// Takes the code out first and adds it back only when unchecked (hidden), so the list never
		/// holds the same code twice from this cell.
		/// </summary>
		void buttonCheckBox_Click (object sender, EventArgs e)
		{
			buttonChecked = !buttonChecked;
			// The lowercase "code" still finds the Code column, since DataTable column lookup by
			// name falls back to a case-insensitive match.
			Console.WriteLine("\n\r TrexType='" + dr["code"].ToString() + "Checked= " + buttonChecked.ToString() );
			if(Globals.UserData.AvailableTrexTypes.Contains(dr["Code"].ToString()))
			{
				Globals.UserData.AvailableTrexTypes.Remove(dr["Code"].ToString());
			}
			// For example, tapping a checked cell unchecks it and adds its code; tapping again
			// removes it and does not add it back.
			if(!buttonChecked)
			{
				Globals.UserData.AvailableTrexTypes.Add(dr["Code"].ToString());
			}
			// Saved on every click, so each tap persists on its own.
			Globals.UserData.Save();
			// The image follows the new state.
			buttonCheckBox.SetBackgroundDrawable((buttonChecked == true) ? Globals.ImageChecked : Globals.ImageUnChecked);
		}
	}
}
