/*
 * Shows a themed rating dialog where the user picks one to five stars, adds a comment, and either
 * submits a rating, reports abuse, or dismisses. OnCreate wires everything in order: it binds
 * views, applies theme images, fills label text from a shared label table, then attaches click
 * handlers. Star taps store the chosen value in the rating field, and both submit paths build a
 * one-row DataSet and send it through an asynchronous web service call. The completion handler
 * hides the shared progress dialog held in Globals.pd and finishes the activity, and Finish
 * detaches every handler that SetupEvents attached.
 */
using System;
using System.Data;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace EvveNix
{
	[Activity(Theme = "@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class RateTrex : Activity
	{
		ImageView imageBackground;
		Button buttonNoThanks;
		Button buttonRate;
		Button buttonReportAbuse;
		TextView labelTitle;
		TextView labelComments;
		EditText textComments;
		ImageButton buttonRating1;
		ImageButton buttonRating2;
		ImageButton buttonRating3;
		ImageButton buttonRating4;
		ImageButton buttonRating5;
		/// <summary>
		/// Stays 0 until a star is tapped; the Rate button does nothing while it is 0.
		/// </summary>
		int rating;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Set first so any alert raised later in this activity, such as the account message,
			// uses this activity as its window context.
			Globals.AlertWindowContext = this;
			// The layout must be inflated before SetupOutlets, because FindViewById searches it;
			// every later setup step dereferences the bound fields.
			SetContentView(Resource.Layout.RateTrex);
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
		}

		public override void Finish()
		{
			base.Finish();
			// Calls the hiding Dispose below, not the base one, so this only removes the click
			// handlers.
			Dispose();
		}

		public new void Dispose()
		{
			RemoveEvents();
		}

		void SetupOutlets()
		{
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			labelComments = FindViewById<TextView>(Resource.Id.labelComments);
			labelTitle = FindViewById<TextView>(Resource.Id.labelTitle);
			buttonNoThanks = FindViewById<Button>(Resource.Id.buttonNoThanks);
			buttonRate = FindViewById<Button>(Resource.Id.buttonRate);
			buttonReportAbuse = FindViewById<Button>(Resource.Id.buttonReportAbuse);
			textComments = FindViewById<EditText>(Resource.Id.textComments);
			buttonRating1 = FindViewById<ImageButton>(Resource.Id.buttonRating1);
			buttonRating2 = FindViewById<ImageButton>(Resource.Id.buttonRating2);
			buttonRating3 = FindViewById<ImageButton>(Resource.Id.buttonRating3);
			buttonRating4 = FindViewById<ImageButton>(Resource.Id.buttonRating4);
			buttonRating5 = FindViewById<ImageButton>(Resource.Id.buttonRating5);
		}

		void SetupTheme()
		{
			// Chooses the asset file variant; for example a Theme of "blue" on an iPad-type device
			// opens "blue/menu_bg_ipad.png".
			string deviceSuffix = Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone";
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(
			  Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + deviceSuffix + ".png"), null));
			buttonNoThanks.SetBackgroundDrawable(Drawable.CreateFromStream(
			  Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + deviceSuffix + ".png"), null));
			buttonRate.SetBackgroundDrawable(Drawable.CreateFromStream(
			  Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + deviceSuffix + ".png"), null));
			buttonReportAbuse.SetBackgroundDrawable(Drawable.CreateFromStream(
			  Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + deviceSuffix + ".png"), null));
			// Starts every star in the inactive image.
			ClearRatings();
		}

		void ClearRatings()
		{
			// Each button opens its own asset stream, so each gets a separate drawable.
			string inactiveStar = Globals.UserData.Theme + "/star_inactive.png";
			buttonRating1.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(inactiveStar), null));
			buttonRating2.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(inactiveStar), null));
			buttonRating3.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(inactiveStar), null));
			buttonRating4.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(inactiveStar), null));
			buttonRating5.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(inactiveStar), null));
		}

		static bool HasTag(View view, int index)
		{
			// A null Tag never matches; a non-numeric Tag makes Convert.ToInt16 throw a
			// FormatException.
			return view.Tag != null && Convert.ToInt16(view.Tag.ToString()) == index;
		}

		void SetupLabels()
		{
			// Looks up labels by the Java class name's second dot-separated part, so a name "a.b"
			// uses Code 'b'; a name with no dot throws IndexOutOfRangeException, and no matching
			// row leaves the layout text unchanged.
			DataRow[] rows = Globals.dtNIBLabels.Select("Code='" + Class.Name.Split('.')[1] + "'");
			int index = 0;
			if (rows.Length != 0)
			{
				// Only the first matching row is used; segment i of the pipe-separated Description
				// goes to every view whose Tag is i, so "Rate|Notes" gives Tag 0 "Rate" and Tag 1
				// "Notes".
				foreach (string label in rows[0]["Description"].ToString().Split('|'))
				{
					if (HasTag(labelTitle, index))
						labelTitle.Text = label;
					if (HasTag(labelComments, index))
						labelComments.Text = label;
					if (HasTag(buttonNoThanks, index))
						buttonNoThanks.Text = label;
					if (HasTag(buttonRate, index))
						buttonRate.Text = label;
					if (HasTag(buttonReportAbuse, index))
						buttonReportAbuse.Text = label;
					index++;
				}
			}
		}

		void SetupEvents()
		{
			buttonNoThanks.Click += buttonNoThanks_Click;
			buttonRate.Click += buttonRate_Click;
			buttonReportAbuse.Click += buttonReportAbuse_Click;
			buttonRating1.Click += buttonRating_Click;
			buttonRating2.Click += buttonRating_Click;
			buttonRating3.Click += buttonRating_Click;
			buttonRating4.Click += buttonRating_Click;
			buttonRating5.Click += buttonRating_Click;
		}

		void RemoveEvents()
		{
			buttonNoThanks.Click -= buttonNoThanks_Click;
			buttonRate.Click -= buttonRate_Click;
			buttonReportAbuse.Click -= buttonReportAbuse_Click;
			buttonRating1.Click -= buttonRating_Click;
			buttonRating2.Click -= buttonRating_Click;
			buttonRating3.Click -= buttonRating_Click;
			buttonRating4.Click -= buttonRating_Click;
			buttonRating5.Click -= buttonRating_Click;
		}

		void buttonRate_Click(object sender, EventArgs e)
		{
			if (rating > 0)
			{
				// If the user ID equals this literal, the account alert is shown and nothing is
				// sent.
				if (Globals.UserData.UserID == "00000000-0000-0000-0000-000000000000")
				{
					Globals.AlertMessage(Globals.MessageCode.MUSTHAVEACCOUNT, true);
				}
				else
				{
					// RatingType 0 marks a normal rating.
					SendRating(0);
				}
			}
		}

		void buttonReportAbuse_Click(object sender, EventArgs e)
		{
			if (Globals.UserData.UserID == "00000000-0000-0000-0000-000000000000")
			{
				Globals.AlertMessage(Globals.MessageCode.MUSTHAVEACCOUNT, true);
			}
			else
			{
				// RatingType 1 marks an abuse report; unlike Rate it does not require a star, so
				// the rating sent may be 0.
				SendRating(1);
			}
		}

		void SendRating(int ratingType)
		{
			DataSet dataSet = new DataSet("MyGeoTrex");
			DataTable table = new DataTable("MyGeoTrex_Trex_Main_Users_Ratings");
			// Every value is supplied as a column DefaultValue, so the blank row from NewRow picks
			// them all up; the columns must exist before NewRow is called.
			table.Columns.Add("UserID", typeof(string)).DefaultValue = Globals.UserData.UserID;
			table.Columns.Add("TrexMainGUID", typeof(string)).DefaultValue = Intent.GetStringExtra("TrexMainGUID");
			// Captures the current star value and comment text at the moment of sending.
			table.Columns.Add("Rating", typeof(int)).DefaultValue = rating;
			table.Columns.Add("Comments", typeof(string)).DefaultValue = textComments.Text;
			table.Columns.Add("CreatedBy", typeof(string)).DefaultValue = Globals.UserData.UserName;
			table.Columns.Add("CreatedDate", typeof(DateTime)).DefaultValue = DateTime.Now;
			table.Columns.Add("ModifiedBy", typeof(string)).DefaultValue = Globals.UserData.UserName;
			table.Columns.Add("ModifiedDate", typeof(DateTime)).DefaultValue = DateTime.Now;
			table.Columns.Add("Active", typeof(int)).DefaultValue = 1;
			table.Columns.Add("RatingType", typeof(int)).DefaultValue = ratingType;
			table.Columns.Add("GUID", typeof(string)).DefaultValue = Guid.NewGuid().ToString();
			table.Rows.Add(table.NewRow());
			dataSet.Tables.Add(table);

			wsMyGeoTrex.MyGeoTrex service = new wsMyGeoTrex.MyGeoTrex();
			service.Url = Globals.wsURL;
			try
			{
				// The dialog is stored globally so the completion handler can find and close it.
				Globals.pd = new ProgressDialog(this);
				Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
				Globals.pd.SetTitle(Globals.GEN_PLEASEWAIT);
				Globals.pd.Show();
				// The handler is attached before the async call starts, so completion cannot be
				// missed.
				service.MyGeoTrexUpdateStatsCompleted += HandleWsMyGeoTrexUpdateStatsCompleted;
				service.MyGeoTrexUpdateStatsAsync(dataSet);
			}
			catch (Exception ex)
			{
				// Only exceptions thrown while starting the call are caught here; results arrive
				// in the completion handler.
				Globals.WriteLogFile("Error Saving Rating!: " + ex.Message);
			}
		}

		void buttonRating_Click(object sender, EventArgs e)
		{
			// Resetting all five stars first lets a lower choice replace a higher one, turning the
			// extra stars back to inactive.
			ClearRatings();
			// Tag 3, for example, fills stars 1 to 3 and sets rating to 3; a tag outside 1 to 5
			// leaves every star cleared and rating unchanged.
			switch (Convert.ToInt16(((ImageButton)sender).Tag.ToString()))
			{
			case 1:
				buttonRating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				rating = 1;
				break;
			case 2:
				buttonRating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating2.SetBackgroundDrawable(Globals.ImageRatingFull);
				rating = 2;
				break;
			case 3:
				buttonRating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating2.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating3.SetBackgroundDrawable(Globals.ImageRatingFull);
				rating = 3;
				break;
			case 4:
				buttonRating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating2.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating3.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating4.SetBackgroundDrawable(Globals.ImageRatingFull);
				rating = 4;
				break;
			case 5:
				buttonRating1.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating2.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating3.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating4.SetBackgroundDrawable(Globals.ImageRatingFull);
				buttonRating5.SetBackgroundDrawable(Globals.ImageRatingFull);
				rating = 5;
				break;
			}
		}

		void buttonNoThanks_Click(object sender, EventArgs e)
		{
			Finish();
		}

		void HandleWsMyGeoTrexUpdateStatsCompleted(object sender, wsMyGeoTrex.MyGeoTrexUpdateStatsCompletedEventArgs args)
		{
			// The completion event may arrive off the UI thread, so the dialog and Finish are
			// marshalled onto it.
			RunOnUiThread(() =>
			{
				if (Globals.pd != null)
				{
					Globals.pd.Hide();
					Globals.pd.Dispose();
					Globals.pd = null;
				}
				// Runs whatever the outcome, because args is not inspected, closing the screen
				// after any completed call.
				Finish();
			});
		}
	}
}
