// Stand-in for the Twitter and Facebook services: OAuth sign-in and status posting, on the paths the app calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace EvveNix.Server
{
    /// <summary>
    /// Answers the sign-in and posting requests that Twitter/TwitterAPI.cs and Facebook/FacebookAPINew.cs
    /// send. Any consumer key and any OAuth signature are accepted (signatures are not checked);
    /// tokens are random and kept in memory, as are the posted statuses (read back at GET /social/posts).
    /// </summary>
    public static class Social
    {
        private class RequestToken
        {
            public string Secret;
            public string Callback;
            public string Verifier;
        }

        private class TwitterUser
        {
            public string UserId;
            public string ScreenName;
        }

        private static readonly object Sync = new object();
        private static readonly Dictionary<string, RequestToken> RequestTokens = new Dictionary<string, RequestToken>();
        private static readonly Dictionary<string, TwitterUser> AccessTokens = new Dictionary<string, TwitterUser>();
        private static readonly List<string> Posts = new List<string>();
        private static int nextUser = 1;

        /// <summary>The posts recorded so far, as "twitter|status" or "facebook|message".</summary>
        public static string[] RecordedPosts()
        {
            lock (Sync) return Posts.ToArray();
        }

        public static bool TryHandle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string method = ctx.Request.HttpMethod.ToUpperInvariant();
            NameValueCollection query = ctx.Request.QueryString;

            switch (path)
            {
                case "/social/posts":
                    if (method != "GET") return MethodNotAllowed(ctx);
                    Posted(ctx);
                    return true;
                case "/oauth/request_token":
                    TwitterRequestToken(ctx);
                    return true;
                case "/oauth/authorize":
                    if (method != "GET") return MethodNotAllowed(ctx);
                    // Both services use this path: Facebook's request names a client and a
                    // redirect_uri, Twitter's names the request token.
                    if (query["redirect_uri"] != null || query["client_id"] != null)
                        FacebookAuthorize(ctx);
                    else
                        TwitterAuthorize(ctx);
                    return true;
                case "/oauth/access_token":
                    TwitterAccessToken(ctx);
                    return true;
                case "/account/verify_credentials.xml":
                    TwitterVerifyCredentials(ctx);
                    return true;
                case "/1/statuses/update.json":
                    if (method != "POST") return MethodNotAllowed(ctx);
                    TwitterStatusUpdate(ctx);
                    return true;
                case "/me/feed":
                    if (method != "POST") return MethodNotAllowed(ctx);
                    FacebookFeed(ctx);
                    return true;
                default:
                    return false;
            }
        }

        #region Twitter

        private static void TwitterRequestToken(HttpListenerContext ctx)
        {
            NameValueCollection oauth = OAuthParameters(ctx, ReadForm(ctx));
            string callback = oauth["oauth_callback"];
            if (string.IsNullOrEmpty(callback))
            {
                Write(ctx, 401, "text/plain", "oauth_callback is required");
                return;
            }
            string token = NewToken();
            string secret = NewToken();
            // Request tokens stay in memory until they are swapped and never lapse, unlike
            // Twitter's, which expire when left unused.
            lock (Sync) RequestTokens[token] = new RequestToken { Secret = secret, Callback = callback };
            Write(ctx, 200, "application/x-www-form-urlencoded",
                "oauth_token=" + Enc(token) + "&oauth_token_secret=" + Enc(secret) + "&oauth_callback_confirmed=true");
        }

        /// <summary>The sign-in page: the user is taken to have allowed access at once.</summary>
        private static void TwitterAuthorize(HttpListenerContext ctx)
        {
            string token = ctx.Request.QueryString["oauth_token"];
            RequestToken rt;
            lock (Sync)
            {
                if (token == null || !RequestTokens.TryGetValue(token, out rt))
                {
                    rt = null;
                }
                else
                {
                    rt.Verifier = NewToken();
                }
            }
            if (rt == null)
            {
                Write(ctx, 401, "text/html", "<html><body>Unknown or missing oauth_token.</body></html>");
                return;
            }
            Redirect(ctx, rt.Callback, "oauth_token=" + Enc(token) + "&oauth_verifier=" + Enc(rt.Verifier));
        }

        private static void TwitterAccessToken(HttpListenerContext ctx)
        {
            NameValueCollection oauth = OAuthParameters(ctx, ReadForm(ctx));
            string token = oauth["oauth_token"];
            string verifier = oauth["oauth_verifier"];
            TwitterUser user;
            string access, secret;
            lock (Sync)
            {
                RequestToken rt;
                if (token == null || !RequestTokens.TryGetValue(token, out rt) || rt.Verifier == null || rt.Verifier != verifier)
                {
                    user = null;
                    access = secret = null;
                }
                else
                {
                    // A request token is swapped once.
                    RequestTokens.Remove(token);
                    // Each exchange makes a new user with an invented screen name, even for a
                    // repeat sign-in. Real Twitter returns the same account each time that person
                    // signs in.
                    int n = nextUser++;
                    user = new TwitterUser { UserId = (100000 + n).ToString(), ScreenName = "standin_user" + n };
                    access = user.UserId + "-" + NewToken();
                    secret = NewToken();
                    AccessTokens[access] = user;
                }
            }
            if (user == null)
            {
                Write(ctx, 401, "text/plain", "Invalid request token or verifier");
                return;
            }
            Write(ctx, 200, "application/x-www-form-urlencoded",
                "oauth_token=" + Enc(access) + "&oauth_token_secret=" + Enc(secret) +
                "&user_id=" + Enc(user.UserId) + "&screen_name=" + Enc(user.ScreenName));
        }

        private static void TwitterVerifyCredentials(HttpListenerContext ctx)
        {
            NameValueCollection oauth = OAuthParameters(ctx, ReadForm(ctx));
            string token = oauth["oauth_token"];
            TwitterUser user = null;
            lock (Sync)
            {
                if (token != null) AccessTokens.TryGetValue(token, out user);
            }
            if (user == null)
            {
                Write(ctx, 401, "application/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<errors><error>Could not authenticate you.</error></errors>");
                return;
            }
            // Only the id and screen_name are sent back, whereas Twitter's reply carries many more
            // user fields.
            Write(ctx, 200, "application/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<user><id>" + Xml(user.UserId) +
                "</id><screen_name>" + Xml(user.ScreenName) + "</screen_name></user>");
        }

        private static void TwitterStatusUpdate(HttpListenerContext ctx)
        {
            NameValueCollection form = ReadForm(ctx);
            NameValueCollection oauth = OAuthParameters(ctx, form);
            // Tokens are not checked against those issued, so a token kept by the app across a
            // restart of this host still posts; one must be sent, though.
            if (string.IsNullOrEmpty(oauth["oauth_token"]))
            {
                Write(ctx, 401, "application/json", "{\"error\":\"Could not authenticate you.\"}");
                return;
            }
            string status = form["status"] ?? ctx.Request.QueryString["status"];
            if (string.IsNullOrEmpty(status))
            {
                Write(ctx, 403, "application/json", "{\"error\":\"Missing status.\"}");
                return;
            }
            // Repeated and over-long statuses are accepted and recorded here. Twitter refuses a
            // status that repeats the last one or that exceeds its length limit.
            int id;
            lock (Sync)
            {
                Posts.Add("twitter|" + status);
                id = Posts.Count;
            }
            Write(ctx, 200, "application/json", "{\"id\":" + id + ",\"text\":\"" + Json(status) + "\"}");
        }

        #endregion

        #region Facebook

        /// <summary>The graph sign-in page: grants a token at once and sends the browser back.</summary>
        private static void FacebookAuthorize(HttpListenerContext ctx)
        {
            string redirect = ctx.Request.QueryString["redirect_uri"];
            if (string.IsNullOrEmpty(redirect))
            {
                Write(ctx, 400, "text/html", "<html><body>redirect_uri is required.</body></html>");
                return;
            }
            // The app reads the part after the callback address and one separator character,
            // access_token first; expires_in is in seconds (60 days).
            Redirect(ctx, redirect, "access_token=" + Enc(NewToken()) + "&expires_in=5184000");
        }

        private static void FacebookFeed(HttpListenerContext ctx)
        {
            NameValueCollection form = ReadForm(ctx);
            string token = form["access_token"] ?? ctx.Request.QueryString["access_token"];
            // Any non-empty access token is taken. The Graph API checks that the token is valid
            // and may post, and answers an OAuthException when it is not.
            if (string.IsNullOrEmpty(token))
            {
                Write(ctx, 400, "application/json", "{\"error\":{\"message\":\"An active access token must be used.\",\"type\":\"OAuthException\"}}");
                return;
            }
            string message = form["message"] ?? ctx.Request.QueryString["message"];
            if (string.IsNullOrEmpty(message))
            {
                Write(ctx, 400, "application/json", "{\"error\":{\"message\":\"Missing message.\",\"type\":\"GraphMethodException\"}}");
                return;
            }
            int id;
            lock (Sync)
            {
                Posts.Add("facebook|" + message);
                id = Posts.Count;
            }
            Write(ctx, 200, "application/json", "{\"id\":\"1_" + id + "\"}");
        }

        #endregion

        #region Helpers

        /// <summary>One post a line; a backslash, line feed or carriage return inside a post is written as \\, \n or \r.</summary>
        private static void Posted(HttpListenerContext ctx)
        {
            var sb = new StringBuilder();
            foreach (string p in RecordedPosts())
                sb.Append(p.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n")).Append('\n');
            Write(ctx, 200, "text/plain; charset=utf-8", sb.ToString());
        }

        private static bool MethodNotAllowed(HttpListenerContext ctx)
        {
            Write(ctx, 405, "text/plain", "Method not allowed");
            return true;
        }

        /// <summary>The form-encoded body of a POST; empty for anything else.</summary>
        private static NameValueCollection ReadForm(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            if (!req.HasEntityBody) return new NameValueCollection();
            string body;
            using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
                body = reader.ReadToEnd();
            string type = req.ContentType ?? "";
            if (type.Length > 0 && !type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                return new NameValueCollection();
            return HttpUtility.ParseQueryString(body, Encoding.UTF8);
        }

        /// <summary>
        /// The oauth_* parameters of a request: from the "Authorization: OAuth k="v", ..." header,
        /// then the query string and the form body.
        /// </summary>
        private static NameValueCollection OAuthParameters(HttpListenerContext ctx, NameValueCollection form)
        {
            var result = new NameValueCollection();
            string header = ctx.Request.Headers["Authorization"];
            if (header != null && header.TrimStart().StartsWith("OAuth", StringComparison.OrdinalIgnoreCase))
            {
                foreach (Match m in Regex.Matches(header.TrimStart().Substring(5), "([A-Za-z0-9_]+)\\s*=\\s*\"([^\"]*)\""))
                    result[Uri.UnescapeDataString(m.Groups[1].Value)] = Uri.UnescapeDataString(m.Groups[2].Value);
            }
            foreach (NameValueCollection source in new[] { ctx.Request.QueryString, form })
                foreach (string key in source.AllKeys)
                    if (key != null && key.StartsWith("oauth_") && result[key] == null)
                        result[key] = source[key];
            return result;
        }

        private static void Redirect(HttpListenerContext ctx, string callback, string parameters)
        {
            string location = callback + (callback.Contains("?") ? "&" : "?") + parameters;
            ctx.Response.StatusCode = 302;
            ctx.Response.RedirectLocation = location;
            byte[] bytes = Encoding.UTF8.GetBytes("<html><body><a href=\"" + HttpUtility.HtmlAttributeEncode(location) + "\">Continue</a></body></html>");
            ctx.Response.ContentType = "text/html";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        private static void Write(HttpListenerContext ctx, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        private static string NewToken()
        {
            byte[] bytes = new byte[20];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        private static string Enc(string s) { return Uri.EscapeDataString(s); }

        private static string Xml(string s) { return System.Security.SecurityElement.Escape(s); }

        private static string Json(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion
    }
}
