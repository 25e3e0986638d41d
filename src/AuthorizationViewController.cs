/*
 * Shows a web page for an OAuth sign-in and captures the token, expiry and verifier when the page
 * redirects to a callback URL. OnCreate reads url and callbackURL from the Intent, attaches a
 * webViewClient that inspects each finished page, and loads the url. When a finished page starts
 * with callbackURL, the client parses its query and raises Completed. The handler copies the three
 * values to Globals, sets Globals.ActivityComplete and finishes the screen.
 */
namespace EvveNix
{
	using System;
	using System.Collections.Specialized;
	using System.Linq;
	
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics.Drawables;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Webkit;
	using Android.Widget;
	
	using Java.IO;
	using Java.Security;
	using Java.Security.Cert;
	using Java.Lang;
	using System.Net;
	using RestSharp.Authenticators;
	using RestSharp;
	
	
	[Activity ( Theme = "@style/Theme.NoTitle",ScreenOrientation = ScreenOrientation.Portrait )]
	public class AuthorizationViewController: Activity
	{
		private 	string 							url;
		
		public		string							token;
		public 		string							tokenExpires;
		public		string							verifier;
		private 	string 							callbackURL;
		private 	string 							mode;
		
		WebClient	WebClient;
		public class OAUTHUpdatedEventArgs : EventArgs
		{
			public readonly string token;
			public readonly string tokenexpires;
			public readonly string verifier;
			
			public OAUTHUpdatedEventArgs(string token, string tokenExpires, string verifier)
			{
				this.token 			= token;
				this.tokenexpires	= tokenExpires;
				this.verifier 		= verifier;
			}
		}
		public delegate void OAUTHUpdated(object o,OAUTHUpdatedEventArgs e);
		public event OAUTHUpdated Completed;
		
		private WebView webView;
		private webViewClient wc;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			Globals.AlertWindowContext = this;
			
			url					=	Intent.GetStringExtra("url");
			callbackURL 		= 	Intent.GetStringExtra("callbackURL"); 
			mode				=	Intent.GetStringExtra("mode");
	
			SetContentView(Resource.Layout.AuthorizationViewController_view);
				
			SetupOutlets();
			SetupTheme();
			SetupLabels();
			SetupEvents();
			
			// The client is attached before LoadUrl so that even the first finished page is
			// checked against the callback.
			wc = new webViewClient(callbackURL);
			wc.Completed	+= new webViewClient.OAUTHCompleted(wc_Completed);
						
			webView.SetWebViewClient(wc);
			webView.LoadUrl(url);
		}
		
		void wc_Completed (object o, webViewClient.OAUTHCompletedEventArgs e)
		{
			Globals.token 			= e.token; 
			Globals.tokenExpires 	= e.tokenexpires;
			Globals.verifier 		= e.verifier;
			
			Globals.ActivityComplete = true;
			Finish();
		}
		
		/// <summary>
		/// The client is unhooked and disposed after the base Finish, so a later page finish no
		/// longer reaches wc_Completed.
		/// </summary>
		public override void Finish ()
		{
			base.Finish ();
			wc.Completed -= wc_Completed;
			wc.Dispose();
			Dispose();
		}
		
		public void Dispose()
		{
			RemoveEvents();
		}
		
		private void SetupOutlets()
		{
			webView = FindViewById<WebView>(Resource.Id.webView);
		}
		
		private void SetupTheme()
		{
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
		
		
		private class webViewClient : WebViewClient
		{
			#region Members
			public class OAUTHCompletedEventArgs : EventArgs
			{
				public readonly string token;
				public readonly string tokenexpires;
				public readonly string verifier;
				
				public OAUTHCompletedEventArgs(string token, string tokenExpires, string verifier)
				{
					this.token 			= token;
					this.tokenexpires	= tokenExpires;
					this.verifier		= verifier;
				}
			}
			public delegate void OAUTHCompleted(object o,OAUTHCompletedEventArgs e);
			public event OAUTHCompleted Completed;
	
			private 	string 		callbackURL;
			#endregion
			
			public webViewClient(string callbackURL)
			{
				this.callbackURL = callbackURL;
			}
			
			#region Methods
			public override void OnPageFinished (WebView view, string url)
			{
				string sURL 		= url;	
				string _oauth_token = null;
				string _oauth_verifier = null;
				string _oauth_tokenexpires = null;
				
				// The base call comes first: Completed may finish the screen, which disposes this client.
				base.OnPageFinished (view, url);
				
				if(sURL.StartsWith(callbackURL))
				{
					NameValueCollection nvp = 	System.Web.HttpUtility.ParseQueryString(sURL.Substring(callbackURL.Length + 1));
					// Only the first key picks the naming. A key containing "access" reads
					// access_token, expires_in and verifier, and one containing "oauth" reads the
					// oauth_ names. If neither matches, Completed is still raised with all three
					// values null.
					if(nvp.GetKey (0).Contains ("access"))
					{
						_oauth_token 		= 	nvp["access_token"] == null ? null : nvp["access_token"].ToString();
						_oauth_tokenexpires =   nvp["expires_in"] == null ? null : nvp["expires_in"].ToString();
						_oauth_verifier 	= 	nvp["verifier"] == null ? null : nvp["verifier"].ToString();
					}
					else if(nvp.GetKey(0).Contains ("oauth"))
					{
						_oauth_token 		= 	nvp["oauth_token"] == null ? null : nvp["oauth_token"].ToString();
						_oauth_tokenexpires =   nvp["oauth_expires_in"] == null ? null : nvp["oauth_expires_in"].ToString();
						_oauth_verifier 	= 	nvp["oauth_verifier"] == null ? null : nvp["oauth_verifier"].ToString();
					}	
						
					if(Completed !=null)
					{
						Completed.Invoke(this, new OAUTHCompletedEventArgs(_oauth_token,_oauth_tokenexpires, _oauth_verifier));
					}	
				}
			}
			#endregion
		}
	}
}
