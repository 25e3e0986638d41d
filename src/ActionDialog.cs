/*
 * Shows a translucent, portrait-only overlay with a text label and one of two progress bars, set
 * up from the launching intent's extras. On creation it stores itself in
 * Globals.AlertWindowContext, loads the background image from the current theme's asset folder,
 * and exposes the label and the chosen progress bar through public fields so other code can update
 * them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace EvveNix
{
	[Activity (Theme = "@android:style/Theme.Translucent.NoTitleBar", ScreenOrientation=ScreenOrientation.Portrait)]			
	public class ActionDialog : Activity
	{
		public TextView labelText;
		public ProgressBar progressBar;
		
		ImageView imageBackground;
		string message;
		
		
		
		public ActionDialog(){}
		public ActionDialog(string message)
		{
			this.message=message;
		}
		
		
		
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Globals.AlertWindowContext = this;
			SetContentView(Resource.Layout.ActionDialogViewController);
			
			imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
			labelText= FindViewById<TextView>(Resource.Id.labelText);
			// Only one of the two bars stays visible, and progressBar always points at that one. A
			// missing ShowProgress extra counts as false, which selects progressBar1.
			if(!Intent.GetBooleanExtra("ShowProgress", false))
			{
				progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
				FindViewById<ProgressBar>(Resource.Id.progressBar_bordered).Visibility = ViewStates.Gone;
			}
			else
			{
				progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar_bordered);
				FindViewById<ProgressBar>(Resource.Id.progressBar1).Visibility = ViewStates.Gone;
			}
			imageBackground.SetBackgroundDrawable(Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/loadingbox_175x175.png"),null));
			labelText.Text = Intent.GetStringExtra("Mode");
		}
	}
}
