/*
 * Signs a user in to Twitter with OAuth 1.0a through RestSharp and posts status updates with the
 * stored tokens. Authenticate_OAUTH fetches a request token, opens a browser activity on the
 * authorize page and hands off to a pool thread that polls Globals.ActivityComplete. Once the flag
 * is set, Verified trades Globals.token and Globals.verifier for access tokens, saves them into
 * Globals.UserData and tells the user. PostTweet shows a localized confirmation alert and, on
 * another pool thread, sends the update only if the second button was chosen. The request-token
 * secret is instance state, so Verified relies on the instance that ran Authenticate_OAUTH.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Threading;

using Android.Widget;
using Android.Content;

using RestSharp;
using RestSharp.Authenticators;
using System.Web;

namespace EvveNix.Twitter
{
	public class TwitterAPI
	{
		/// <summary>
		/// Replaced on each sign-in and each post, and set to null by Dispose.
		/// </summary>
		private RestClient client;
		
		public string 	Token;
		public string	TokenExpires;

		private string 	ConsumerKey;
		private string 	ConsumerSecret;
		
		private Android.App.Activity activity;
		/// <summary>
		/// Request token pair from the first step; the secret also signs the access-token exchange
		/// in Verified.
		/// </summary>
		private string 	oauth_token;
		private string 	oauth_token_secret;

		/// <summary>
		/// Requests are relative to this base, which the EVVENIX_TWITTER_URL environment variable
		/// can override.
		/// </summary>
		private string baseUrl = System.Environment.GetEnvironmentVariable("EVVENIX_TWITTER_URL") ?? "https://api.twitter.com";
		/// <summary>
		/// The same value goes to the request-token signer and, as the callbackURL extra, to the
		/// browser activity.
		/// </summary>
		private string callbackURL = "http://www.callbackhost.example/twittersuccess.html";
		/// <summary>
		/// Optional button that gets the checked image after a successful sign-in.
		/// </summary>
		private ImageButton _button;
		
		private AuthorizationViewController twitterView;
		
		public TwitterAPI (string ConsumerKey, string ConsumerSecret, ImageButton button = null)
		{
			this.ConsumerSecret = ConsumerSecret;
			this.ConsumerKey = ConsumerKey;
			_button = button;
			twitterView = new AuthorizationViewController ();
		}
		
		public void Authenticate_OAUTH (Android.App.Activity activity)
		{
			//Store the current activity context.... for Web Browser Handling....
			this.activity = activity;
			//Initialize the Client...
			client = new RestClient (baseUrl);
			// The request-token step is signed with the consumer pair and callback only, since no
			// user token exists yet.
			client.Authenticator = OAuth1Authenticator.ForRequestToken (ConsumerKey, ConsumerSecret, callbackURL);
			
			//Start the Authorziation Request....
			var request = new RestRequest("oauth/request_token");
			// Runs synchronously on the calling thread.
			var response = client.Execute(request);
			
			// The reply body is form-encoded, e.g. oauth_token=a&oauth_token_secret=b, and parsed
			// into name/value pairs; a missing name reads as null.
			var qs = HttpUtility.ParseQueryString (response.Content);
			oauth_token = qs ["oauth_token"];
			oauth_token_secret = qs ["oauth_token_secret"];
		    
			//Get the Redirect URL for Browser...
			request = new RestRequest("oauth/authorize?oauth_token=" + oauth_token);
			string redirectURL = client.BuildUri(request).ToString();
			
			//Make the Call to the Authorization Web Page from Current Context.....
			Android.Content.Intent i = new Android.Content.Intent(activity.ApplicationContext , typeof(AuthorizationViewController));
			i.PutExtra("url" , redirectURL );
			i.PutExtra("callbackURL", callbackURL);
			i.PutExtra("mode" , "twitter");
			// Cleared before the browser starts so the poller waits for this sign-in rather than
			// an earlier finished activity.
			Globals.ActivityComplete = false;
			activity.StartActivity(i);
			ThreadPool.QueueUserWorkItem( 
		                             o => 
			{ 
				CheckActivityFinished(); 
			});
		}

		/// <summary>
		/// Runs on a pool thread; after Verified returns, Dispose drops the client and the
		/// authorization view.
		/// </summary>
		private void CheckActivityFinished()
		{
			while(!Globals.ActivityComplete)
			{
				Thread.Sleep(500);
			}
			//Authorization has been done and returned.... do Post Auth.....
			Verified(Globals.token , Globals.verifier);
			Dispose();
		}



		public void PostTweet(string message , string accessToken , string accessTokenSecret , Android.App.Activity context)
		{
			// Looks up the alert text in the user's language and falls back to en-us when no row
			// matches; with no en-us row either, drs[0] throws.
			System.Data.DataRow[] drs = Globals.dtMessages.Select("Code='TWITTERSTATUS_ALERT' and Language='" + Globals.UserData.Language + "'");
			if(drs.Length == 0)
			{
				drs = Globals.dtMessages.Select("Code='TWITTERSTATUS_ALERT' and Language='en-us'");
			}
			// Description holds parts split on '|'; index 1 carries the <MESSAGE> placeholder.
			string[] alertMessage = drs[0]["Description"].ToString().Split('|');
			drs = Globals.dtMessages.Select("Code='TWITTERSTATUS_MESSAGE' AND Language='" + Globals.UserData.Language + "'");
			if(drs.Length == 0)
			{
				drs = Globals.dtMessages.Select("Code='TWITTERSTATUS_MESSAGE' AND Language='en-us'");
			}
			// The passed text fills <TREXNAME>, for example "River walk" inside the template, with
			// " #evvenix" added at the end.
			message = drs[0]["Description"].ToString().Replace("<TREXNAME>", message) + " #evvenix";
			alertMessage[1] = alertMessage[1].Replace("<MESSAGE>" , message);
			Globals.AlertWindowContext = context;
			Globals.AlertMessage(alertMessage , string.Empty , true , true);
			ThreadPool.QueueUserWorkItem( 
				 o => 
				{ 
					WaitForResponse(message); 
				});
		}

		private void WaitForResponse(string message)
		{
			while(!Globals.ActivityComplete)
			{
				Thread.Sleep(500);
			}
			// Posts only when button index 1 was pressed; any other index ends quietly. The
			// request is signed with the user's saved token pair, so it does not depend on a
			// sign-in from this instance.
			if(Globals.MSGButtonResultIndex == 1)
			{
				client = new RestClient (baseUrl);
				client.Authenticator = OAuth1Authenticator.ForProtectedResource (ConsumerKey, ConsumerSecret, Globals.UserData.TwitterToken, Globals.UserData.TwitterTokenSecret);
				RestRequest request = new RestRequest("1/statuses/update.json");
				request.Method = Method.POST;
				request.AddParameter("status", message);
				IRestResponse response = client.Execute(request);
			}
		}
		
		public bool PostTweet (string tweet, double geoLat, double geoLong)
		{
			return true;
		}

		/// <summary>
		/// The null check means the view is disposed once; later calls only clear the client.
		/// </summary>
		public void Dispose(){
			client = null;
			if(twitterView != null)
			{
				twitterView.Dispose();
				twitterView = null;
				GC.Collect();
			}
		}

		private void Verified (string token, string verifier)
		{
			// A refused sign-in brings no token back, and the exchange below cannot be signed
			// without one.
			if(token == null)
			{
				return;
			}

			RestRequest request = new RestRequest("oauth/access_token");
			// Signs with the token returned by the browser but the secret kept from the
			// request-token step.
			client.Authenticator = OAuth1Authenticator.ForAccessToken(ConsumerKey, ConsumerSecret, token, oauth_token_secret,verifier);
			var response = client.Execute(request);
			var qs = HttpUtility.ParseQueryString (response.Content);

			// A failed exchange gives no token: the stored ones stay and no success is shown.
			if(qs["oauth_token"] == null)
			{
				return;
			}

			// The four reply values are stored together and saved by one UserData.Save call.
			Globals.UserData.TwitterToken = qs["oauth_token"];
			Globals.UserData.TwitterTokenSecret = qs["oauth_token_secret"];
			Globals.UserData.TwitterUserID = qs["user_id"];
			Globals.UserData.TwitterScreenName = qs["screen_name"];
			Globals.UserData.Save();
			
			// Give a nice message to the user about being authenticated.....
			activity.RunOnUiThread( () => 
			                       { 
				Globals.AlertWindowContext = activity;
				Globals.AlertMessage(Globals.MessageCode.GEN_LoginSucceeded, true);
				if(_button != null)
				{
					_button.SetBackgroundDrawable(Globals.ImageChecked);
				}
			});
			
			request = new RestRequest("account/verify_credentials.xml");
			client.Authenticator = OAuth1Authenticator.ForProtectedResource (ConsumerKey, ConsumerSecret, oauth_token, oauth_token_secret);
			response = client.Execute(request);
        }
	}

}
