/*
 * Builds a list cell for one user comment. The constructor inflates the layout, looks up a
 * background, three labels and five star buttons, then styles them from the current theme folder.
 * No text is filled and no events are attached, so every star starts inactive and Dispose has
 * nothing to detach.
 */
using System.Data;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Java.IO;
using Java.Lang;
using Android.Locations;

namespace EvveNix
{
	public class UserCommentsCellView
	{
		//LAYOUT PARAMETERS
		public ImageView imageBackground;
		public TextView  labelCreatedDate;
		public TextView  labelUserName;
		public TextView  labelUserComments;

		/// <summary>
		/// Stars are ImageButtons, though no click handlers are attached to them.
		/// </summary>
		public ImageButton imageRating1;
		public ImageButton imageRating2;
		public ImageButton imageRating3;
		public ImageButton imageRating4;
		public ImageButton imageRating5;
		
		public View view;
		public DataRow dr;
		public Activity context;

		public UserCommentsCellView (Activity context, DataRow row)
		{
			this.context = context;
			view = context.LayoutInflater.Inflate (Resource.Layout.MGUSERCOMMENTSCELLVIEW, null);
			dr = row;
			// SetupOutlets must run before SetupTheme, which draws on the views it looks up.
			SetupOutlets();
			SetupTheme();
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
			labelCreatedDate = view.FindViewById<TextView>(Resource.Id.UserComments_labelCreatedDate);
			labelUserName = view.FindViewById<TextView>(Resource.Id.TrexCellGeneral_labelUserName);
			labelUserComments = view.FindViewById<TextView>(Resource.Id.UserComments_labelComments);
			imageRating1 = view.FindViewById<ImageButton>(Resource.Id.Generic_imageRating1);
			imageRating2 = view.FindViewById<ImageButton>(Resource.Id.Generic_imageRating2);
			imageRating3 = view.FindViewById<ImageButton>(Resource.Id.Generic_imageRating3);
			imageRating4 = view.FindViewById<ImageButton>(Resource.Id.Generic_imageRating4);
			imageRating5 = view.FindViewById<ImageButton>(Resource.Id.Generic_imageRating5);
		}

		/// <summary>
		/// Every asset comes from the folder named by Globals.UserData.Theme, e.g.
		/// "Dark/star_inactive.png"; each star gets its own drawable from its own stream, and the
		/// background uses "_ipad" only for the iPad device type.
		/// </summary>
		private void SetupTheme()
		{
			imageBackground.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/menu_bg" + (Globals.deviceType == Globals.DeviceType.iPad ? "_ipad" : "_iphone") + ".png"), null));
			imageRating1.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/star_inactive.png") , null));
			imageRating2.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/star_inactive.png") , null));
			imageRating3.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/star_inactive.png") , null));
			imageRating4.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/star_inactive.png") , null));
			imageRating5.SetBackgroundDrawable(Android.Graphics.Drawables.Drawable.CreateFromStream(Application.Context.Assets.Open(Globals.UserData.Theme + "/star_inactive.png") , null));
		}
		
		private void SetupLabels()
		{
			
		}

		private void SetupEvents()
		{
		}
		
		private void RemoveEvents()
		{
		}	
	}
}
