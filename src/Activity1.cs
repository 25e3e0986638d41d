/*
 * A test screen that loads the search layout and turns one button into a click counter.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Locations;
using Android.Graphics;
using Android.Views;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Runtime;
using Java.Lang;

namespace EvveNix
{
	[Activity (Label = "Activity1")]			
	public class Activity1 : Activity
	{
		int count = 1;

		public Activity1 ()
		{
			
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.LayoutSearchTrex);
			Button button = FindViewById<Button> (Resource.Id.myButton);
			
			button.Click += delegate {
				// count starts at 1 and is post-incremented, so the first click shows "1 clicks!"
				// and the second "2 clicks!".
				button.Text = string.Format ("{0} clicks!", count++);
			};
		}
	}
}
