/*
 * Shows the error log and the app version, with buttons to clear that log, mail the logs, mail the
 * database file, or close the screen. OnCreate finds the views, themes them, fills their texts
 * from a label table by Tag and wires the click handlers. It then overwrites the header, version
 * and description texts, and the body text too when an error file exists, so those labels do not
 * keep the table text. Dispose removes the handlers again; the Continue button calls it after
 * Finish.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Locations;
using Android.Text;
using Android.Views.InputMethods;

using RestSharp;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using System.Data;

using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;

namespace EvveNix
{
	[Activity(Label = "My Activity")]		
	public class DebugInformation : Activity
	{
		#region NIB Outlets

		private ImageView imageBackground = null;
		private TextView labelHeader = null;
		private TextView labelBody = null;
		private TextView labelVersion = null;
		private TextView labelDescription = null;
		private Button buttonEmailDatabase = null;
		private Button buttonClearLogs = null;
		private Button buttonEmailLogs = null;
		private Button buttonContinue = null;


		#endregion

		#region Public Methods
		public DebugInformation ()
		{
		}

		#endregion

		#region Base Methods
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Globals.AlertWindowContext = this;

			// Create your application here
			SetContentView(Resource.Layout.DebugLogs) ;

			// The order matters: the theme, label and event steps all use the view fields that
			// SetupOutlets fills, and would fail on null fields if run first.
			SetupOutlets ();
			SetupTheme ();
			SetupLabels ();
			SetupEvents();

			// The whole file is read into one buffer and decoded as ASCII, so any byte above 127
			// shows as a question mark; without the file the body keeps its label-table text.
			if (System.IO.File.Exists (Globals.BaseDir + "/errors.txt")) {
				FileStream fStream = System.IO.File.OpenRead(Globals.BaseDir  + "/errors.txt") ;
				byte[] data = new byte[fStream.Length];
				fStream.Read(data, 0, Convert.ToInt32(fStream.Length));
				labelBody.Text = System.Text.Encoding.ASCII.GetString (data);
				fStream.Close ();
				fStream.Dispose ();
				fStream = null;
			}

			// The version shown is the version name of the installed package, not a value from the
			// label table.
			labelVersion.Text = "Ver: " + Application.PackageManager.GetPackageInfo(this.PackageName, Android.Content.PM.PackageInfoFlags.MetaData).VersionName;
			labelHeader.Text="Send Report Logs to EvveNix";
			labelDescription.Text = string.Empty;
		}

		public void Dispose()
		{
			RemoveEvents ();
		}
		#endregion

		#region Private Methods
		private void SetupOutlets()
		{
			imageBackground= FindViewById<ImageView>(Resource.Id.ImageBackground);
			labelHeader= FindViewById<TextView>(Resource.Id.LabelLogHeader);
			labelBody= FindViewById<TextView>(Resource.Id.LogsBody);
			labelVersion= FindViewById<TextView>(Resource.Id.VersionInfo);
			labelDescription = FindViewById<TextView> (Resource.Id.Description);



			buttonClearLogs = FindViewById<Button> (Resource.Id.ButtonClearLogs);
			buttonEmailDatabase= FindViewById<Button>(Resource.Id.ButtonEmailDatabase);
			buttonEmailLogs= FindViewById<Button>(Resource.Id.ButtonEmailLogs);
			buttonContinue= FindViewById<Button>(Resource.Id.ButtonContinue);
		}

		private void SetupTheme()
		{
			// Each asset path is the theme folder plus a base name plus a suffix chosen by device
			// type; for example theme "Blue" on the iPad type opens "Blue/menu_bg_ipad.png".
			imageBackground.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open  (Globals.UserData.Theme + "/menu_bg" +  (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));

			buttonClearLogs.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open  (Globals.UserData.Theme + "/button_large" +   (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));
			buttonEmailDatabase.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open  (Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));
			buttonEmailLogs.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open  (Globals.UserData.Theme + "/button_large" +  (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));
			buttonContinue.SetBackgroundDrawable (Drawable.CreateFromStream (Android.App.Application.Context.Assets.Open  (Globals.UserData.Theme + "/button_large" +  (Globals.deviceType == Globals.DeviceType.iPad ?"_ipad.png":"_iphone.png")), null));

		}

		private void SetupLabels()
		{
			//Get the Form Labels.  They are stored in a pipe seperated string sorted by Tag in the Code Field
			DataRow[] drLabels = Globals.dtNIBLabels.Select ("Code='" + this.Class.Name.Split('.')[1] + "'");
			// iTag is the position in the pipe list: a view whose Tag parses to n gets the nth
			// text, counted from 0. For example, a Description of "Head|Body" and a Tag of "1"
			// give "Body". Views with a null Tag are left alone.
			int iTag = 0;

			// The lookup Code is the second dot-separated part of the Java class name, so
			// "pkg.DebugInformation" selects Code 'DebugInformation'; with no matching row no text
			// changes.
			if (drLabels.Length > 0) {
				foreach (string str in drLabels [0] ["Description"].ToString ().Split ('|')) {
					if (labelHeader.Tag != null && Convert.ToInt16 (labelHeader.Tag.ToString ()) == iTag) {
						this.labelHeader.Text = str;
					}

					if (labelBody.Tag != null && Convert.ToInt16 (labelBody.Tag.ToString ()) == iTag) {
						this.labelBody.Text = str;
					}

					if (labelVersion.Tag != null && Convert.ToInt16 (labelVersion.Tag.ToString ()) == iTag) {
						this.labelVersion.Text = str;
					}

					if (labelDescription.Tag != null && Convert.ToInt16 (labelDescription.Tag.ToString ()) == iTag) {
						this.labelDescription.Text = str;
					}

					if (buttonClearLogs.Tag != null && Convert.ToInt16 (buttonClearLogs.Tag.ToString ()) == iTag) {
						this.buttonClearLogs.Text = str;
					}

					if (buttonEmailLogs.Tag != null && Convert.ToInt16 (buttonEmailLogs.Tag.ToString ()) == iTag) {
						this.buttonEmailLogs.Text = str;
					}

					if (buttonEmailDatabase.Tag != null && Convert.ToInt16 (buttonEmailDatabase.Tag.ToString ()) == iTag) {
						this.buttonEmailDatabase.Text = str;
					}

					if (buttonContinue.Tag != null && Convert.ToInt16 (buttonContinue.Tag.ToString ()) == iTag) {
						this.buttonContinue.Text = str;
					}
					iTag++;
				}
			}
		}

		private bool Save()
		{

			return true;
		}

		private bool Validatecontrol()
		{
			return true;
		}

		#endregion

		#region Events
		private void SetupEvents()
		{
			this.buttonClearLogs.Click += new EventHandler(buttonClearLogs_Click);
			this.buttonContinue.Click +=  new EventHandler(buttonContinue_Click);
			this.buttonEmailDatabase.Click +=  new EventHandler(buttonEmailDatabase_Click);
			this.buttonEmailLogs.Click +=  new EventHandler(buttonEmailLogs_Click);
		}

		private void RemoveEvents()
		{
			// A new delegate can be removed because delegates with the same target and method
			// compare equal, so each line detaches the handler that SetupEvents added.
			this.buttonClearLogs.Click -= new EventHandler(buttonClearLogs_Click);
			this.buttonContinue.Click -=  new EventHandler(buttonContinue_Click);
			this.buttonEmailDatabase.Click -=  new EventHandler(buttonEmailDatabase_Click);
			this.buttonEmailLogs.Click -=  new EventHandler(buttonEmailLogs_Click);
		}


		void buttonEmailLogs_Click (object sender, EventArgs e)
		{
			try
			{
				// The error log shown here is added to the mailed log, so deleting it below loses
				// none of its lines.
				if (File.Exists (Globals.BaseDir + "/errors.txt"))
					File.AppendAllText (Globals.BaseDir + "/Logs.txt", File.ReadAllText (Globals.BaseDir + "/errors.txt"));

				// A SEND-TO intent with a mailto URI opens a mail app already addressed to the
				// support mailbox.
				Intent mailServiceIntent = new Intent (Intent.ActionSendto, Uri.FromParts("mailto", "support@evvenix.example", null));

				// The log is attached as a plain file URI under BaseDir through the stream extra.
				mailServiceIntent.PutExtra (Intent.ExtraStream, Uri.Parse ("file://" + Globals.BaseDir + "/Logs.txt"));

				this.StartActivity (mailServiceIntent);

				// The error log is deleted as soon as the mail activity is started, not after the
				// mail is sent; if sending is cancelled its lines are still in Logs.txt.
				File.Delete(Globals.BaseDir + "/errors.txt");
			}
			catch (Exception ex) {
				// Any failure, for example no app able to handle the intent, is written to the log
				// file rather than shown to the user.
				Globals.WriteLogFile (this.Class.Name + "-->EmailDatabase(): " + ex.Message);
			}
		}

		void buttonEmailDatabase_Click (object sender, EventArgs e)
		{
			try
			{
				Intent mailServiceIntent = new Intent (Intent.ActionSendto, Uri.FromParts("mailto", "support@evvenix.example", null));

				// The database file is attached in place; unlike the logs button, nothing is
				// copied or deleted.
				mailServiceIntent.PutExtra (Intent.ExtraStream, Uri.Parse ("file://" + Globals.BaseDir + "/Database/MGT.db3"));

				this.StartActivity (mailServiceIntent);
			}
			catch (Exception ex) {
				Globals.WriteLogFile (this.Class.Name + "-->EmailDatabase(): " + ex.Message);
			}
		}

		void  buttonContinue_Click (object sender, EventArgs e)
		{
			// The handlers are detached right after the activity is asked to close.
			Finish ();

			Dispose ();
		}

		void buttonClearLogs_Click (object sender, EventArgs e)
		{
			if (File.Exists (Globals.BaseDir + "/errors.txt")) {
				// Only errors.txt is removed; Logs.txt is kept, so error lines already appended to
				// it still go out with the next mailed log.
				File.Delete (Globals.BaseDir + "/errors.txt");
			}

			labelBody.Text = string.Empty;
		}


		#endregion
	}
}
