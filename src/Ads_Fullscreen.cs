/*
 * A full-screen activity that only shows the AdsFullscreen layout and has no logic of its own.
 */
using Android.App;
using Android.Widget;
using Android.OS;

namespace EvveNix
{
	[Activity(Label = "My Activity")]
	public class Ads_Fullscreen : Activity
	{
		public Ads_Fullscreen ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.AdsFullscreen);
		}
	}
}
