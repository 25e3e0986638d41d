/*
 * Signs a user in to the Graph API by opening an authorization activity and then waiting on a pool
 * thread for it to finish; the returned token and its expiry are then stored in the user data. It
 * can also show a confirmation alert with a localized status message and, when the user picks the
 * second button, post that message to the user's feed. Both waits poll shared Globals flags every
 * half second, so the other activity must set Globals.ActivityComplete for either flow to go on.
 * Sign-in also reads Globals.token and Globals.tokenExpires.
 */
using System;
using System.Data;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

using RestSharp;

namespace EvveNix.Facebook
{
	public class FacebookAPINew
	{
		#region Constructors
		//If logging in with OATH must set button
		public FacebookAPINew(string ConsumerKey, string ConsumerSecret, ImageButton button = null)
		{
			this.ConsumerSecret = ConsumerSecret;
			this.ConsumerKey    = ConsumerKey;
			_button=button;
			facebookView = new AuthorizationViewController();
		}
		#endregion

		#region Enums
		/// <summary>
		/// Only the member names are sent, as scope text; the numbers themselves are never used.
		/// </summary>
		public enum fbExtendedPropertyTypes {
			publish_stream = 1000,
			create_event = 1001,
			rsvp_event = 1002,
			sms = 1003,
			offline_access = 1004,
			user_about_me = 1005,
			user_activities = 1006,
			user_birthday = 1007,
			user_education_history = 1008,
			user_events = 1009,
			user_groups = 1010,
			user_hometown = 1011,
			user_interests = 1012,
			user_likes = 1013,
			user_location = 1014,
			user_notes = 1015,
			user_online_presence = 1016,
			user_photo_video_tags = 1017,
			user_photos = 1018,
			user_relationships = 1019,
			user_relationship_details = 1020,
			user_religion_politics = 1021,
			user_status = 1022,
			user_videos = 1023,
			user_website = 1024,
			user_work_history = 1025,
			email = 1026,
			read_friendlists = 1027,
			read_insights = 1028,
			read_mailbox = 1029,
			read_requests = 1030,
			read_stream = 1031,
			xmpp_login = 1032,
			ads_management = 1033,
			user_checkins = 1034,
			manage_pages = 1035
		}

		public enum FbDisplayType
		{
			Wap = 0,
			Touch = 1,
			Popup = 2,
			Page = 3
		}

		public enum StatusCode
		{
			FACEBOOK_IMONA = 0,
			FACEBOOK_IMONASUBTREX = 1
		}
		#endregion

		#region Member Variables
		/// <summary>
		/// The API base address can be replaced through an environment variable; otherwise the
		/// default Graph host is used.
		/// </summary>
		private string baseUrl = System.Environment.GetEnvironmentVariable("EVVENIX_FACEBOOK_URL") ?? "https://graph.facebook.com";
		private string callbackURL="http://www.evvenix.example/facebooksuccess.html";
		private RestClient client;
		public string Token;
		public string TokenExpires;
		private string ConsumerKey;
		private string ConsumerSecret;
		private Activity activity;
		private string oauth_token;
		private string oauth_token_secret;
		private ImageButton _button;
		private AuthorizationViewController facebookView;
		#endregion

		#region Methods
		public void Authenticate_OAUTH(Activity activity)
		{
			this.activity = activity;
			client = new RestClient (baseUrl);

			string[] permissions = { fbExtendedPropertyTypes.read_friendlists.ToString (), fbExtendedPropertyTypes.publish_stream.ToString (), fbExtendedPropertyTypes.user_photos.ToString (), fbExtendedPropertyTypes.user_status.ToString ()};

			RestRequest request = new RestRequest ("oauth/authorize");

			// Each name is joined with a trailing comma that TrimEnd removes later, giving
			// "read_friendlists,publish_stream,user_photos,user_status".
			string perms = string.Empty;
			foreach (string str in permissions) {
				perms += str + ',';
			}
			request.AddParameter ("client_id", ConsumerKey);		
			request.AddParameter ("display", FbDisplayType.Wap.ToString ().ToLower ());
			request.AddParameter ("type", "user_agent");
			request.AddParameter ("response_type", @"token");
			request.AddParameter("scope", perms.TrimEnd(','));
			request.AddParameter ("redirect_uri", callbackURL);

			// BuildUri puts the parameters in the query string, so the authorization activity only
			// has to load this one URL.
			string callUrl = client.BuildUri (request).ToString ();

			//Login to token granting authority
			Globals.ActivityComplete=false;

			// The activity gets the URL to load, the callback address to watch for, and a mode
			// value.
			Intent viewController  = new Intent(this.activity.ApplicationContext,typeof(AuthorizationViewController));
			viewController.PutExtra("url", callUrl);
			viewController.PutExtra("callbackURL", callbackURL);
			viewController.PutExtra ("mode", "facebook");
			this.activity.StartActivity (viewController);

			// The wait runs on a pool thread so the calling UI thread is not blocked while the
			// sign-in screen is open.
			System.Threading.ThreadPool.QueueUserWorkItem (o => CheckActivityFinished ());
		}

		private void CheckActivityFinished()
		{
			while(!Globals.ActivityComplete)
			{
				System.Threading.Thread.Sleep(500);
			}
			// The token values are read only after the flag turns true, so the sign-in activity
			// must set them before it sets the flag.
			Verified (Globals.token, Globals.tokenExpires);
			//Garbage collect all of the OATH javanet calls...

			Dispose ();
		}


		public void WallPost(string message, StatusCode Code, Activity context)
		{
			DataRow[] dr = Globals.dtMessages.Select ("Code='FACEBOOKSTATUS_ALERT' and Language='"+ Globals.UserData.Language + "'");
			//Set Default to English if nothing found in selected language
			if (dr.Length == 0) {
				dr = Globals.dtMessages.Select ("Code='FACEBOOKSTATUS_ALERT' and Language='en-us'");
			}

			// The alert text is split on '|'; its second part must contain <MESSAGE>, which is
			// filled in below.
			string[] messageArray = dr [0] ["Description"].ToString ().Split ('|');

			dr = Globals.dtMessages.Select ("Code='FACEBOOKSTATUS_MESSAGE' AND Language='" + Globals.UserData.Language + "'");

			//Set Default to English if no message found for language
			if (dr.Length == 0) {
				dr = Globals.dtMessages.Select ("Code='FACEBOOKSTATUS_MESSAGE' AND Language='en-us'");
			}

			// The template's <TREXNAME> is replaced by the given text; for example "Hatched
			// <TREXNAME>" with "Rex" gives "Hatched Rex".
			message = dr [0] ["Description"].ToString ().Replace ("<TREXNAME>", message);

			messageArray [1] = messageArray [1].Replace ("<MESSAGE>", message);
			Globals.AlertWindowContext = context;

			Globals.AlertMessage (messageArray, string.Empty, true, true, false);

			System.Threading.ThreadPool.QueueUserWorkItem (o => WaitForResponse (message));
		}

		private void WaitForResponse(string message)
		{
			while (!Globals.ActivityComplete) {
				System.Threading.Thread.Sleep (500);
			}

			// Button index 1, the second button, posts the message; any other choice ends the wait
			// without a request.
			if (Globals.MSGButtonResultIndex == 1) {
				client = new RestClient (baseUrl);

				RestRequest request = new RestRequest ("me/feed");
				request.Method = Method.POST;
				// The post uses the token saved in the user data, not the Token field of this
				// object.
				request.AddParameter("access_token", Globals.UserData.FacebookToken);
				request.AddParameter ("message", message + "\n" + "www.evvenix.example");

				IRestResponse response = client.Execute (request);
			}
		}

		public bool WallPost(string tweet, double geoLat, double geoLong)
		{
			bool retval = true;

			return retval;
		}

		public void Dispose ()
		{
			client = null;
			if (facebookView != null) {
				facebookView.Dispose ();
				facebookView = null;
			}
			// The client is dropped and the authorization controller disposed before a collection
			// is forced.
			GC.Collect ();
		}

		private void Verified(string token, string tokenExpires)
		{
			// A refused or failed sign-in gives no token: the stored one stays and no success is
			// shown.
			if (token == null)
				return;

			Globals.UserData.FacebookToken = token;
			try {
				// The hours are the text before the first comma, so "5,x" expires in five hours; a
				// null or non-numeric value falls to the catch and gives 32000 hours.
				Globals.UserData.FacebookTokenExpires = DateTime.Now.AddHours (Convert.ToInt32 (tokenExpires.Split (',') [0]));

			} catch {
				Globals.UserData.FacebookTokenExpires = DateTime.Now.AddHours(32000);
			}

			Globals.UserData.Save();

			// Verified runs on the pool thread, so the alert and the button image must be changed
			// on the UI thread.
			activity.RunOnUiThread(() =>
				{	
					Globals.AlertWindowContext = activity;

					Globals.AlertMessage(Globals.MessageCode.GEN_LoginSucceeded, true);

					if(_button!=null)
						_button.SetBackgroundDrawable(Globals.ImageChecked);

				});

			Globals.UserData.Save();
		}
		#endregion
	}
}
