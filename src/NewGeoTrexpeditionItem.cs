/*
 * Backs an entry form for one item, with fields for start and end dates, descriptions, sort order,
 * keypad id, level and map color, plus buttons for media and a hotspot. OnCreate inflates the
 * layout and then runs four setup steps in a fixed order. SetupOutlets caches the views,
 * SetupTheme paints them from theme assets, SetupLabels fills captions from the shared label
 * table, and SetupEvents wires the click handlers. The later steps read the fields that
 * SetupOutlets fills, so it must run first. Dispose undoes the wiring through RemoveEvents, and
 * the activity also registers itself as the global alert context.
 */
using System;
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Android.Locations;
using Android.Runtime;
using Java.IO;

namespace EvveNix
{
	[Activity(Label = "My Activity")]	
	public class NewGeoTrexpeditionItem : Activity
	{
		#region Data

		/// <summary>
		/// View references filled by SetupOutlets; each stays null until OnCreate has inflated the
		/// layout and looked it up.
		/// </summary>
		ImageView imageBackground;
		Button buttonCancel;
		Button buttonSave;
		Button buttonAttachMedia;
		Button buttonEndsOn;
		Button buttonStartsOn;

		/// <summary>
		/// Captions that SetupLabels may overwrite, chosen by the index held in each view's Tag.
		/// </summary>
		TextView labelStartsOn;
		TextView labelEndsOn;
		TextView labelShortDescription;
		TextView labelLongDescription;
		TextView labelSort;
		TextView labelKeyPadID;
		TextView labelLevel;
		TextView labelMapColor;

		EditText textShortDescription;
		EditText textDescriptionLong;
		EditText textSort;
		EditText textKeyPadID;
		EditText textLevel;

		ScrollView scrollView;

		ImageButton buttonSetHotSpot;
		ImageButton imageIcon;
		ImageButton buttonMovie;
		ImageButton buttonSound;
		ImageButton buttonMapColor;

		#endregion
		#region Constructors

		public NewGeoTrexpeditionItem()
		{

		}

		#endregion
		#region Life Cycle

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Stores this activity in shared global state, so whichever screen was created last
			// becomes the alert context.
			Globals.AlertWindowContext = this; 

			// Create your application here
			SetContentView(Resource.Layout.NewGeoTrexpeditionItem);

			// SetupOutlets must follow SetContentView because FindViewById only finds views in the
			// inflated layout. It must also precede the other setup calls, which read the fields
			// it fills.
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
		}

		public void Dispose()
		{
			// Detaches the same handler delegates that SetupEvents attached.
			RemoveEvents();
		}

		#endregion
		#region Methods
		/// <summary>
		/// Looks up each control by resource id. An id missing from the layout leaves its field
		/// null, and the later setup steps would then fail with a null reference on it.
		/// </summary>
		void SetupOutlets()
		{
			imageBackground			= FindViewById<ImageView>(Resource.Id.imageBackground);

			labelStartsOn			= FindViewById<TextView>(Resource.Id.labelStartsOn);
			labelEndsOn				= FindViewById<TextView>(Resource.Id.labelEndsOn);
			labelShortDescription	= FindViewById<TextView>(Resource.Id.labelShortDescription);
			labelLongDescription	= FindViewById<TextView>(Resource.Id.labelLongDescription);
			labelLevel				= FindViewById<TextView>(Resource.Id.labelLevel);
			labelSort				= FindViewById<TextView>(Resource.Id.labelSort);
			labelKeyPadID			= FindViewById<TextView>(Resource.Id.labelKeyPadID);
			labelMapColor			= FindViewById<TextView>(Resource.Id.labelMapColor);

			textShortDescription	= FindViewById<EditText>(Resource.Id.textShortDescription);
			textDescriptionLong		= FindViewById<EditText>(Resource.Id.textDescriptionLong);
			textSort				= FindViewById<EditText>(Resource.Id.textSort);
			textKeyPadID			= FindViewById<EditText>(Resource.Id.textKeyPadID);
			textLevel				= FindViewById<EditText>(Resource.Id.textLevel);

			scrollView				= FindViewById<ScrollView>(Resource.Id.scrollView);

			buttonCancel			= FindViewById<Button>(Resource.Id.buttonCancel);
			buttonSave				= FindViewById<Button>(Resource.Id.buttonSave);
			buttonAttachMedia		= FindViewById<Button>(Resource.Id.buttonAttachMedia);
			buttonStartsOn			= FindViewById<Button>(Resource.Id.buttonStartsOn);
			buttonEndsOn			= FindViewById<Button>(Resource.Id.buttonEndsOn);

			buttonSetHotSpot		= FindViewById<ImageButton>(Resource.Id.buttonSetHotSpot);
			imageIcon				= FindViewById<ImageButton>(Resource.Id.imageIcon);
			buttonMovie				= FindViewById<ImageButton>(Resource.Id.buttonMovie);
			buttonSound				= FindViewById<ImageButton>(Resource.Id.buttonSound);
			buttonMapColor			= FindViewById<ImageButton>(Resource.Id.buttonMapColor);
		}

		void SetupTheme()
		{
			// Builds the asset path from the theme folder, a base name and a device suffix. With
			// Theme "Blue" and a non-iPad device type this opens "Blue/menu_bg_iphone.png". Each
			// call opens its own asset stream and creates a separate drawable.
			this.imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			
			this.buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonSave.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonAttachMedia.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonStartsOn.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			this.buttonEndsOn.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));

			// The hotspot icon has no device suffix, and the movie and sound buttons reuse
			// drawables held in Globals instead of loading assets.
			this.buttonSetHotSpot.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/gps.png"), null));
			this.buttonMovie.SetBackgroundDrawable(Globals.ImageMovie);
			this.buttonSound.SetBackgroundDrawable(Globals.ImageSound);
		}

		void SetupLabels()
		{
			DataRow[] rows;

			// Selects label rows whose Code equals the second dot-separated part of this
			// activity's Java class name; a name without a dot makes the index throw.
			rows = Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split('.')[1] + "'");

			// With no matching row, every control keeps the text from its layout.
			if (rows.Length != 0)
			{
				Int32 itemCount = 0;
				
				// Only the first matching row is used. Its Description is split on '|', and each
				// piece goes to every control whose Tag parses to that piece's index: for
				// "Cancel|Save" a button tagged "1" gets "Save". Controls tagged past the last
				// piece keep their text, and a non-numeric Tag makes Convert.ToInt16 throw.
				foreach (string s in rows[0]["Description"].ToString().Split('|'))
				{
					//labels
					if ( labelEndsOn.Tag != null && Convert.ToInt16(labelEndsOn.Tag.ToString()) == itemCount) labelEndsOn.Text = s;
					if ( labelKeyPadID.Tag != null && Convert.ToInt16(labelKeyPadID.Tag.ToString()) == itemCount) labelKeyPadID.Text = s;
					if ( labelLevel.Tag != null && Convert.ToInt16(labelLevel.Tag.ToString()) == itemCount) labelLevel.Text = s;
					if ( labelLongDescription.Tag != null && Convert.ToInt16(labelLongDescription.Tag.ToString()) == itemCount) labelLongDescription.Text = s;
					if ( labelMapColor.Tag != null && Convert.ToInt16(labelMapColor.Tag.ToString()) == itemCount) labelMapColor.Text = s;
					if ( labelShortDescription.Tag != null && Convert.ToInt16(labelShortDescription.Tag.ToString()) == itemCount) labelShortDescription.Text = s;
					if ( labelSort.Tag != null && Convert.ToInt16(labelSort.Tag.ToString()) == itemCount) labelSort.Text = s;
					if ( labelStartsOn.Tag != null && Convert.ToInt16(labelStartsOn.Tag.ToString()) == itemCount) labelStartsOn.Text = s;
					
					//buttons
					if ( buttonAttachMedia.Tag != null && Convert.ToInt16(buttonAttachMedia.Tag.ToString()) == itemCount) buttonAttachMedia.Text = s;
					if ( buttonCancel.Tag != null && Convert.ToInt16(buttonCancel.Tag.ToString()) == itemCount) buttonCancel.Text = s;
					if ( buttonSave.Tag != null && Convert.ToInt16(buttonSave.Tag.ToString()) == itemCount) buttonSave.Text = s;
					
					// Advances the index so the next piece matches controls tagged one higher.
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
			// Attaches one handler per button; imageIcon is the only ImageButton left without a
			// click handler.
			this.buttonAttachMedia.Click += buttonAttachMedia_Click;
			this.buttonCancel.Click += buttonCancel_Click;
			this.buttonEndsOn.Click += buttonEndsOn_Click;
			this.buttonMapColor.Click += buttonMapColor_Click;
			this.buttonMovie.Click += buttonMovie_Click;
			this.buttonSave.Click += buttonSave_Click;
			this.buttonSetHotSpot.Click += buttonSetHotSpot_Click;
			this.buttonSound.Click += buttonSound_Click;
			this.buttonStartsOn.Click += buttonStartsOn_Click;
		}
		
		void RemoveEvents()
		{
			// Removal works because a delegate built from the same instance method compares equal
			// to the one added, so each -= cancels the matching +=.
			this.buttonAttachMedia.Click -= buttonAttachMedia_Click;
			this.buttonCancel.Click -= buttonCancel_Click;
			this.buttonEndsOn.Click -= buttonEndsOn_Click;
			this.buttonMapColor.Click -= buttonMapColor_Click;
			this.buttonMovie.Click -= buttonMovie_Click;
			this.buttonSave.Click -= buttonSave_Click;
			this.buttonSetHotSpot.Click -= buttonSetHotSpot_Click;
			this.buttonSound.Click -= buttonSound_Click;
			this.buttonStartsOn.Click -= buttonStartsOn_Click;
		}
		
		#endregion
		#region Events

		void buttonStartsOn_Click(object sender, EventArgs e)
		{
		}
		
		void buttonSound_Click(object sender, EventArgs e)
		{
		}
		
		void buttonSetHotSpot_Click(object sender, EventArgs e)
		{
		}
		
		void buttonSave_Click(object sender, EventArgs e)
		{
		}
		
		void buttonMovie_Click(object sender, EventArgs e)
		{
		}
		
		void buttonMapColor_Click(object sender, EventArgs e)
		{
		}
		
		void buttonEndsOn_Click(object sender, EventArgs e)
		{
		}
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
		}
		
		void buttonAttachMedia_Click(object sender, EventArgs e)
		{
		}
		#endregion
	}
}
