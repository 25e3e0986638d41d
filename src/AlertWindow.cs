/*
 * Shows a themed dialog screen with up to three text buttons and an optional close button, and
 * stores which one was pressed in Globals. OnCreate reads the title, body and button texts from
 * the Intent and passes them to one of the Setup overloads. It then hides every button and shows
 * only those given a non-empty text. A press sets SelectedResult, raises ButtonPressed, records an
 * index and result in Globals and, unless Modal keeps the No button from doing so, finishes the
 * screen. Globals.ActivityComplete is false from OnCreate until Finish runs Dispose.
 */
namespace EvveNix
{
	using System;
	using System.Linq;

	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Java.IO;
	using Java.Lang;
	using System.Data;
	
	[Activity (Theme = "@android:style/Theme.Translucent.NoTitleBar",ScreenOrientation = ScreenOrientation.Portrait )]			
	public class AlertWindow : Activity
	{
		public delegate void ButtonPressedEvent(object o,ButtonPressedEventArgs e);
		/// <summary>
		/// Raised first in the Yes, No and Cancel handlers, before Globals is updated; the close
		/// button does not raise it.
		/// </summary>
		public event ButtonPressedEvent ButtonPressed;
		
		#region Members	
		public Globals.MessageResult			SelectedResult;

		private string							_title;
		private string							_body;
		private string							_textYes;
		private string							_textNo;
		private string							_textCancel;
		/// <summary>
		/// Only the No handler reads it: when true, No updates the results but leaves the screen
		/// open.
		/// </summary>
		public bool								Modal;
		public bool 							IsDisplayed = true;
		private bool							_showClose;
		/// <summary>
		/// Shifts the position SetSelectedButton reads from the message text. The ShowClose
		/// overload of Setup sets it to -1 for three or four button entries and to 0 for more;
		/// otherwise it keeps its default of 0.
		/// </summary>
		private int 							indexOffset;
		
		private ImageView						imageBackground;
		private TextView						_labelHeader;
		private TextView						_labelBody;
		private Button							_buttonYes;
		private Button							_buttonNo;
		private Button							_buttonCancel;
		private Button							_buttonClose;		
		private TextView						_textViewBody;
		
		public class ButtonPressedEventArgs : EventArgs
		{
			public readonly Globals.MessageResult 	Result;			
			/// <summary>
			/// Fixed per handler, 0 for Yes, 1 for No and 2 for Cancel, and independent of the
			/// Tag-based index stored in Globals.
			/// </summary>
			public readonly int					 	ButtonIndex;	
			
			public ButtonPressedEventArgs(Globals.MessageResult Result,int ButtonIndex)
			{
				this.Result 		= Result;
				this.ButtonIndex 	= ButtonIndex;
			}
		}
		#endregion

		#region Constructors
		public AlertWindow ()
		{
		}
		#endregion
		
		#region Override Methods
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			Globals.ActivityComplete = false;
	
			SetContentView (Resource.Layout.alert_window_view);
			
			imageBackground					=	FindViewById<ImageView>(Resource.Id.imageBackground);
			
			_labelHeader					=	FindViewById<TextView>(Resource.Id.labelHeader);
			_textViewBody					=	FindViewById<TextView>(Resource.Id.textViewBody);
			_labelBody						= 	FindViewById<TextView>(Resource.Id.labelBody);
			
			_buttonYes						=	FindViewById<Button>(Resource.Id.buttonYes);
			_buttonNo						=	FindViewById<Button>(Resource.Id.buttonNo);
			_buttonCancel					=	FindViewById<Button>(Resource.Id.buttonCancel);
			

				
			// An empty or missing TextYes extra selects the array form, which reads the Buttons
			// and ShowClose extras; Buttons must be present, since Setup reads its Length. The
			// other form takes three separate texts, and _showClose stays false.
			if (Intent.GetStringExtra("TextYes") == null || Intent.GetStringExtra("TextYes") == string.Empty)
			{
				Setup(
					Intent.GetStringExtra("Title"),
					Intent.GetStringExtra("Body"),
					Intent.GetStringArrayExtra("Buttons"),
					Intent.GetBooleanExtra("ShowClose", false)
					);
			}
			else
			{
				Setup(
					Intent.GetStringExtra("Title"),
					Intent.GetStringExtra("Body"),
					Intent.GetStringExtra("TextYes"),
					Intent.GetStringExtra("TextNo"),
					Intent.GetStringExtra("TextCancel")
					);
			}
			try
			{
				// Each asset is Theme, a name, an _ipad or _iphone suffix by Globals.deviceType,
				// and .png; Theme "dark" on a non-iPad device gives dark/button_large_iphone.png.
				// A missing asset throws into the catch, which skips the text and button setup
				// below.
				imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null)); 
				_buttonYes.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null));
				_buttonNo.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null));
				_buttonCancel.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/button_large" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone" ) + ".png"),null));
				
	
				_textViewBody.Text			= 	_body;
				_labelHeader.Text			=	_title;
				
				// Hiding all three buttons first means only those given a text by Setup appear; an
				// empty string counts the same as null.
				_buttonYes.Visibility		=	ViewStates.Invisible;
				_buttonNo.Visibility		=	ViewStates.Invisible;
				_buttonCancel.Visibility	=	ViewStates.Invisible;
				// _buttonClose is not looked up in the layout, so these steps run only after it is
				// assigned through ButtonClose.
				if(_buttonClose != null)
				{
					_buttonClose.Visibility		=	_showClose == false ? ViewStates.Invisible : ViewStates.Visible;
					_buttonClose.SetBackgroundDrawable(Drawable.CreateFromStream(Android.App.Application.Context.Assets.Open(Globals.UserData.Theme + "/buttonred.png"),null)); 
				}

				if(_textCancel != null && _textCancel != string.Empty)
				{
					_buttonCancel.Visibility		=	ViewStates.Visible;
					_buttonCancel.Text				= 	_textCancel; 
					_buttonCancel.Click 			+= 	new EventHandler(HandleButtonCancelTouchDown);
				}
				if(_textNo != null && _textNo!= string.Empty)
				{
					_buttonNo.Visibility			=	ViewStates.Visible;
					_buttonNo.Text			 		= 	_textNo; 
					_buttonNo.Click 				+= 	new EventHandler(HandleButtonNoTouchDown);
				}
				if(_textYes != null && _textYes != string.Empty)
				{
					_buttonYes.Visibility			=	ViewStates.Visible;
					_buttonYes.Text		 			= 	_textYes; 
					_buttonYes.Click 				+= 	new EventHandler(HandleButtonYesTouchDown);
				}
				if(_buttonClose != null && _buttonClose.Visibility == ViewStates.Visible)
				{
					_buttonClose.Click				+= 	new EventHandler(Handle_buttonCloseTouchDown);
				}
			}
			catch (System.Exception e)
			{
				// Errors are only logged, and the screen stays open with whatever was set before
				// the failure.
				Globals.WriteLogFile(e.Message + "\n" + e.StackTrace)	;	
			}
			
			OverridePendingTransition(0,0);
		}
		
		public override void Finish ()
		{
			// The steps are posted to the UI thread. Dispose runs after the base Finish, and that
			// is what sets Globals.ActivityComplete back to true.
			RunOnUiThread(()=>
			{
			     base.Finish();
			     OverridePendingTransition(0,0);
			     Dispose();
			});
		}
		#endregion

		#region Methods
		/// <summary>
		/// Entries 0 and 1 are never read. Five entries give Yes, No and Cancel from 2, 3 and 4
		/// with offset 0. Three entries give only No from entry 2 with offset -1. Fewer than three
		/// set no button.
		/// </summary>
		public void Setup(string title,string body,string[] buttons,bool ShowClose)
		{
			_showClose		= 	ShowClose;
			_title			=	title;
			_body			=	body;
			
			if ( buttons.Length == 3 )
			{
				_textNo		=	buttons[2];
				indexOffset = -1;
			}
				
			if ( buttons.Length == 4 )
			{
				_textNo		=	buttons[2];
				_textCancel	=	buttons[3];
				indexOffset = -1;
			}

			if ( buttons.Length > 4 )
			{
				_textYes	=	buttons[2];
				_textNo		=	buttons[3];
				_textCancel	=	buttons[4];
				indexOffset	= 0;
			}
				
		}
	
		/// <summary>
		/// Same mapping as above, but _showClose and indexOffset are left unchanged.
		/// </summary>
		public void Setup( string title, string body, string[] buttons )
		{					
			_title			=	title;
			_body			=	body;
			
			if ( buttons.Length == 3 )
			{
				_textNo	=	buttons[2];
			}
				
			if ( buttons.Length == 4 )
			{
				_textNo		=	buttons[2];
				_textCancel	=	buttons[3];
			}
					
			if ( buttons.Length > 4 )
			{
				_textYes	=	buttons[2];
				_textNo		=	buttons[3];
				_textCancel	=	buttons[4];
			}
				
		}
		
		public void Setup( string title, string body, string textYes,  string textNo, string textCancel)
		{					
			_title			=	title;
			_body			=	body;
			_textCancel		=	textCancel;
			_textNo			=	textNo;
			_textYes		=	textYes;			
		}

		public void Dispose()
		{
			if(_buttonYes.Visibility != ViewStates.Visible)
			{
				_buttonYes.Click -= new EventHandler(HandleButtonYesTouchDown);
			}
			if(_buttonNo.Visibility != ViewStates.Visible)
			{
				_buttonNo.Click -= new EventHandler(HandleButtonNoTouchDown);
			}
			if(_buttonCancel.Visibility != ViewStates.Visible)
			{
				_buttonCancel.Click -= new EventHandler(HandleButtonCancelTouchDown);
			}
            Globals.ActivityComplete = true;
		}
		
		/// <summary>
		/// Takes the first en-us row of Globals.dtMessages whose Code is Globals._MSGCode and
		/// splits its Description on '|'. It maps the entry at buttonTag + 2 + indexOffset to a
		/// result, and any unknown text gives OK. For example, tag 1 reads entry 2 with offset -1
		/// and entry 3 with offset 0. If no row matches, Globals is not changed.
		/// </summary>
		void SetSelectedButton(int buttonTag)
		{
			DataRow[] rows = Globals.dtMessages.Select("Code='" + Globals._MSGCode + "' and Language='en-us'");
			string[] ss;
				
			if (rows.Length != 0)
			{
				ss = rows[0]["Description"].ToString().Split(new char[]{'|'});
				Globals.MSGButtonResultIndex = buttonTag;
			
				switch(ss[buttonTag + 2 + indexOffset].ToString().ToUpper())
				{
					case "YES":
						Globals.MSGButtonResult = Globals.MessageResult.Yes;
						break;
	
					case "NO":
						Globals.MSGButtonResult = Globals.MessageResult.No;
						break;
	
					case "CANCEL":
						Globals.MSGButtonResult = Globals.MessageResult.Cancel;
						break;
						
					case "ABORT":
						Globals.MSGButtonResult = Globals.MessageResult.Abort;
						break;
						
					case "OK":
						Globals.MSGButtonResult = Globals.MessageResult.OK;
						break;
					default:
						Globals.MSGButtonResult = Globals.MessageResult.OK;
						break;
						
				}
			}
		}
		#endregion

		#region Events
		private void HandleButtonYesTouchDown (object sender,EventArgs e)
		{
			SelectedResult = Globals.MessageResult.Yes;
			if(ButtonPressed !=null)
			{
				ButtonPressed.Invoke(this,new ButtonPressedEventArgs(Globals.MessageResult.Yes,0) );
			}
			
			// The index comes from the button's Tag, which must hold a number. The assignment
			// after SetSelectedButton replaces the result it chose, so Globals ends up holding
			// Yes.
			Globals.MSGButtonResultIndex = Convert.ToInt16(ButtonYes.Tag.ToString() );
			SetSelectedButton(Convert.ToInt16(ButtonYes.Tag.ToString() ));
			Globals.MSGButtonResult = Globals.MessageResult.Yes;
			
			Finish ();
			this.IsDisplayed = false;
		}
		
		private void HandleButtonNoTouchDown (object sender,EventArgs e)
		{
		try
			{
			SelectedResult = Globals.MessageResult.No;
			if(ButtonPressed !=null)
			{
				ButtonPressed.Invoke(this,new ButtonPressedEventArgs(Globals.MessageResult.No,1) );
			}
			
			// An exception anywhere in this handler, such as a Tag that is not a number, is
			// swallowed and leaves the screen open.
			Globals.MSGButtonResultIndex = Convert.ToInt16(ButtonNo.Tag.ToString() );
			SetSelectedButton(Convert.ToInt16(ButtonNo.Tag.ToString() ));
			Globals.MSGButtonResult = Globals.MessageResult.No;
			
			if(Modal == false)
			{
				Finish();
			}
			
			IsDisplayed = false;
			}
		catch(System.Exception)
		{}
		}
		
		private void HandleButtonCancelTouchDown (object sender,EventArgs e)
		{
			SelectedResult = Globals.MessageResult.Cancel;
			if(ButtonPressed !=null)
			{
				ButtonPressed.Invoke(this,new ButtonPressedEventArgs(Globals.MessageResult.Cancel,2) );
			}
			
			Globals.MSGButtonResultIndex = Convert.ToInt16(ButtonCancel.Tag.ToString() );
			SetSelectedButton(Convert.ToInt16(ButtonCancel.Tag.ToString()) );
			Globals.MSGButtonResult = Globals.MessageResult.Cancel;
		
			Finish ();
			
			IsDisplayed = false;
		}
		
		/// <summary>
		/// Close only sets SelectedResult to Abort and finishes. It raises no event and leaves the
		/// result and index in Globals as they were.
		/// </summary>
		private void Handle_buttonCloseTouchDown(object sender, EventArgs e)
		{
			SelectedResult = Globals.MessageResult.Abort;
            
			RunOnUiThread(()=>
			{
				Finish ();
			});
			
			IsDisplayed = false;;
		}

        public void DismissControl(bool Animated)
        {
        }
		#endregion

        #region Properties
		public ImageView ImageBackground
		{		
			get{ return this.imageBackground;}		
			set {this.imageBackground = value;}	
		}
		public TextView LabelHeader
		{	
			get { return this._labelHeader;}	
			set { this._labelHeader = value;}	
		}
		public TextView LabelBody
		{	
			get { return this._labelBody;}	
			set { this._labelBody = value;}	
		}
		public Button ButtonYes
		{		
			get {return this._buttonYes;}	
			set {this._buttonYes = value;}	
		}
		public Button ButtonNo
		{		
			get {return this._buttonNo;}	
			set {this._buttonNo = value;}
		}
		public Button ButtonCancel
		{		
			get {return this._buttonCancel; }
			set {this._buttonCancel = value;}	
		}
		public Button ButtonClose
		{		
			get {return this._buttonClose; }
			set {this._buttonClose = value;}	
		}
		public TextView TextViewBody
		{		
			get {return this._textViewBody;}
			set {this._textViewBody = value;}
		}
		#endregion
	}
}
