/*
 * Shows a date picker with done and cancel buttons on a themed background. OnCreate follows the
 * same inflate, outlet, theme, label and event order as the other screens, and the done handler
 * closes the activity with Finish.
 */
using System;
using System.Data;
using Android.App;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;

namespace EvveNix
{

	[Activity(Label = "My Activity")]			
	public class Picker_DateType : Activity
	{
		#region Data

		ImageView imageBackground;
		Button buttonCancel;
		Button buttonDone;

		DatePicker datePicker;

		#endregion
		#region Constructors

		public Picker_DateType()
		{
		}

		#endregion
		#region Life Cycle

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The global alert context now points at this picker until another screen sets it.
			Globals.AlertWindowContext = this; 

			// Create your application here
			SetContentView(Resource.Layout.Picker_DateType);
			
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
		}
		
		public void Dispose()
		{
			RemoveEvents();
		}
		
		#endregion
		#region Methods
		void SetupOutlets()
		{
			imageBackground	= FindViewById<ImageView>(Resource.Id.imageBackground);
			
			buttonCancel	= FindViewById<Button>(Resource.Id.buttonCancel);
			buttonDone		= FindViewById<Button>(Resource.Id.buttonDone);

			// Must run after SetContentView, since the picker and buttons exist only in the
			// inflated layout.
			datePicker		= FindViewById<DatePicker>(Resource.Id.datePicker);
		}

		void SetupTheme()
		{
			// Chooses the "_ipad" or "_iphone" asset variant from the global device type.
			this.imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));

			this.buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonDone.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
		}
		
		void SetupLabels()
		{
			DataRow[] rows;

			// Label pieces are looked up by the second dot-separated part of the Java class name,
			// and only the two buttons take captions from them.
			rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");

			if (rows.Length != 0)
			{
				Int32 itemCount = 0;
				
				foreach (string s in rows[0]["Description"].ToString().Split('|'))
				{
					// A button whose Tag parses to the current piece index takes that piece: with
					// Description "Cancel|Done", a Done button tagged "1" reads "Done".
					if ( buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == itemCount) buttonCancel.Text = s;
					if ( buttonDone.Tag != null && Convert.ToInt16(buttonDone.Tag.ToString()) == itemCount) buttonDone.Text = s;
					
					itemCount ++;
				}
			}
		}
		
		Boolean Save()
		{
			return true;
		}
		
		Boolean Validatecontrol()
		{
			return true;
		}
		
		void SetupEvents()
		{
			this.buttonDone.Click += buttonDone_Click;
			this.buttonCancel.Click += buttonCancel_Click;
		}
		
		void RemoveEvents()
		{
			// Mirrors SetupEvents, so Dispose leaves no handler from this instance on the buttons.
			this.buttonDone.Click -= buttonDone_Click;
			this.buttonCancel.Click -= buttonCancel_Click;
		}
		
		#endregion
		#region Events
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
		}
		
		void buttonDone_Click(object sender, EventArgs e)
		{
			// Finish closes this activity, so the previous screen on the back stack shows again.
			this.Finish();
		}
		
		#endregion
	}
}
