/*
 * Records and plays back one audio file, named from Globals.drTemp["GUID"] in Globals.BaseDir with
 * a .3gpp ending. OnCreate finds the views, loads the themed images, sets the label on
 * buttonDelete and attaches the click handlers, in that order, and then loads any earlier
 * recording into the player. The record button alternates between starting and stopping the
 * recorder; after a stop, the player holds the new file for the play and pause buttons. Finish
 * detaches the handlers and releases both media objects.
 */
namespace EvveNix
{
	using System;
	using System.Linq;
	
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics.Drawables;
	using Android.Media;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;
	
	using System.Data;
	using Mono.Data.Sqlite;
	using Java.IO;
	using Java.Lang;
	using System.Security.Cryptography;
	
	[Activity ( Theme = "@style/Theme.NoTitle",ScreenOrientation = ScreenOrientation.Portrait
	,WindowSoftInputMode = SoftInput.AdjustPan	)]
	public class AudioRecorderViewController : Activity
	{
		public ImageView 	imageBackground;
		public ImageView 	imageTopBackground;
		public ImageView 	imageBottomBackground;
		public ImageView 	imageMic;
		
		public TextView 	labelCurrentTime;
		public TextView 	labelTotalTime;
		
		public ImageButton 	buttonCancel;
		public ImageButton 	buttonRecord;
		public ImageButton 	buttonPlay;
		public ImageButton 	buttonPause;
		public ImageButton 	buttonSave;
		public Button		buttonDelete;
		
		/// <summary>
		/// Both media objects are created with the screen and released in Dispose; after Release
		/// neither can be used again.
		/// </summary>
		public Android.Media.MediaPlayer	player = new Android.Media.MediaPlayer();
		public MediaRecorder	recorder = new MediaRecorder();
		
		#region Methods
		DataRow drRow;
		bool IsRecording;
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
		
			Globals.AlertWindowContext = this;
			
			SetContentView(Resource.Layout.audiorecorder_view);
			
			// SetupOutlets must run first, because the theme, label and event steps use the views
			// it finds.
			SetupOutlets();
			SetupTheme();			
			SetupLabels();
			SetupEvents();
			
			// Prepare reads the file now, so a recording made before is loaded only when there is
			// one. A recording made on this screen is loaded into the player as it stops.
			string recording = Globals.BaseDir + "/" + Globals.drTemp["GUID"].ToString() + ".3gpp";
			// This path must match the one in SetupRecorder and in the stop branch of
			// buttonRecord_Click, or the player reads a different file from the one the recorder
			// writes.
			if (System.IO.File.Exists(recording) && new System.IO.FileInfo(recording).Length > 0)
			{
				player.SetDataSource(recording);
				player.Prepare();
			}
		}		
		
		/// <summary>
		/// Dispose runs straight after the base Finish, so the handlers are detached and the
		/// recorder and player are released at once.
		/// </summary>
		public override void Finish ()
		{
			base.Finish ();
			Dispose();
		}
		
		/// <summary>
		/// Also releases the recorder and the player, which hold the microphone and the file.
		/// </summary>
		public void Dispose()
		{
			RemoveEvents();
			recorder.Release();
			player.Release();
		}
		
		private void SetupOutlets()
		{
			imageBackground					= FindViewById<ImageView>(Resource.Id.imageBackground);
			
			imageTopBackground				= FindViewById<ImageView>(Resource.Id.imageTopBackground);
			imageBottomBackground			= FindViewById<ImageView>(Resource.Id.imageBottomBackground);
			imageMic						= FindViewById<ImageView>(Resource.Id.imageMic);
			labelCurrentTime				= FindViewById<TextView>(Resource.Id.labelCurrentTime);
			labelTotalTime					= FindViewById<TextView>(Resource.Id.labelTotalTime);
			
			buttonCancel					= FindViewById<ImageButton>(Resource.Id.buttonCancel);
			
			buttonRecord					= FindViewById<ImageButton>(Resource.Id.buttonRecord);
			buttonPlay						= FindViewById<ImageButton>(Resource.Id.buttonPlay);
			buttonPause						= FindViewById<ImageButton>(Resource.Id.buttonPause);
			// buttonDelete holds the view whose id is buttonStop.
			buttonDelete					= FindViewById<Button>(Resource.Id.buttonStop);

			buttonSave						= FindViewById<ImageButton>(Resource.Id.buttonSave);
		}
		
		/// <summary>
		/// MediaRecorder needs this order: source before output format, format before encoder and
		/// output file, and Prepare last. Reset in buttonRecord_Click returns it to the state from
		/// which this order can start again.
		/// </summary>
		private void SetupRecorder()
		{
			recorder.SetAudioSource(AudioSource.Mic);
			recorder.SetOutputFormat(OutputFormat.ThreeGpp);
			recorder.SetAudioEncoder(AudioEncoder.AmrNb);
			recorder.SetOutputFile( Globals.BaseDir + "/" + Globals.drTemp["GUID"].ToString() + ".3gpp");
			recorder.Prepare();
		}
		
		private void SetupTheme()
		{
			// Each image path is Theme, a name, _ipad or _iphone, and .png; Theme "dark" on a
			// non-iPad device gives dark/background_iphone.png. Nothing here catches a missing
			// asset, so the exception leaves OnCreate.
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/background" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			imageTopBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/top_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			imageBottomBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/bottom_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			imageMic.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/micro" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/back_button" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			
			buttonSave.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_save" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 

			buttonPause.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_pause" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			buttonPlay.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_play" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			buttonRecord.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_record" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
			buttonDelete.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/buttonred" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
		}
		
		private void SetupLabels()
		{
			// The Code is the second dot-separated part of the Java class name: "a.B" gives "B"
			// and "a.b.C" gives "b", while a name without a dot throws on the index.
			DataRow[] rows 	= Globals.dtNIBLabels.Select("Code='" + this.Class.Name.Split(new char[]{'.'})[1] + "'");
			int 	  count	= 0;
			
			if(rows.Length ==0)
			{
				return;
			}
			
			string[] ss = rows[0]["Description"].ToString().Split(new char[]{'|'});
				
			// Only buttonDelete takes a text, namely the entry whose position equals its numeric
			// Tag: Tag "2" with Description "A|B|C" sets "C". With no Tag nothing changes, and a
			// Tag past the last entry matches none.
			foreach(string s in ss)
			{
				if(buttonDelete.Tag != null && Convert.ToInt16(buttonDelete.Tag.ToString()) == count)
				{
					buttonDelete.Text = s;
				}
				
				count++;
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
			buttonCancel.Click 				+= 	new EventHandler(buttonCancel_Click);
			buttonPause.Click 				+= 	new EventHandler(buttonPause_Click);
			buttonPlay.Click 				+= 	new EventHandler(buttonPlay_Click);
			buttonRecord.Click 				+= 	new EventHandler(buttonRecord_Click);
			buttonSave.Click				+= 	new EventHandler(buttonSave_Click);
			buttonDelete.Click				+= 	new EventHandler(buttonDelete_Click);
			
		}
		
		private void RemoveEvents()
		{
			// Each -= builds a new delegate over the same method. This still removes the handler
			// added in SetupEvents, because delegates with the same target and method compare
			// equal.
			buttonCancel.Click 				-= 	new EventHandler(buttonCancel_Click);
			buttonPause.Click 				-= 	new EventHandler(buttonPause_Click);
			buttonPlay.Click 				-= 	new EventHandler(buttonPlay_Click);
			buttonRecord.Click 				-= 	new EventHandler(buttonRecord_Click);
			buttonSave.Click				-= 	new EventHandler(buttonSave_Click);
			buttonDelete.Click				-= 	new EventHandler(buttonDelete_Click);
			
		}
		
		private void buttonDelete_Click (object sender, EventArgs e)
		{
		}
		
		private void buttonSave_Click (object sender, EventArgs e)
		{
		}
		
		private void buttonRecord_Click (object sender, EventArgs e)
		{
			// Each press toggles recording. The recorder is set up as each recording starts, since
			// its Prepare empties the file. Stopping resets it to the initial state and loads the
			// new recording into the player.
			IsRecording = !IsRecording;
			if(IsRecording)
			{	
				SetupRecorder();
				recorder.Start();
			}
			else
			{
				recorder.Stop();
				recorder.Reset();
				// The player goes back to its idle state first, because SetDataSource is not
				// accepted once a file is loaded, whether that file came from OnCreate or an
				// earlier recording.
				player.Reset();
				player.SetDataSource(Globals.BaseDir + "/" + Globals.drTemp["GUID"].ToString() + ".3gpp");
				player.Prepare();
			}
		}
		
		private void buttonPlay_Click (object sender, EventArgs e)
		{
			// Start needs a prepared player, which exists only after OnCreate found a non-empty
			// file or after a recording has stopped.
			player.Start();
		}
		
		private void buttonPause_Click (object sender, EventArgs e)
		{
			player.Pause();
		}
		
		private void buttonCancel_Click (object sender, EventArgs e)
		{
			Finish();
		}
	#endregion
	}
	
}
