// Stand-in for Android: Android.Webkit (a web view that fetches pages over HTTP and reports them to its client).
using System;
using System.IO;
using System.Net;
using System.Threading;
using Android.Runtime;
using Android.Widget;

namespace Android.Webkit
{
    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>Loads a URL without following redirects itself: the client hears of the page and of each redirect target.</summary>
    public class WebView : AbsoluteLayout
    {
        internal WebView() { }
        internal WebViewClient Client;
        internal string Url;
        internal string Content;
        internal int Status;

        private static bool IsAbsolute(string s)
        {
            int colon = s.IndexOf(':'), slash = s.IndexOf('/');
            return colon > 0 && (slash < 0 || colon < slash);
        }

        public void SetWebViewClient(WebViewClient client) { Client = client; }

        public void LoadUrl(string url)
        {
            Url = url;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                string current = url;
                for (int hop = 0; hop < 10 && current != null; hop++)
                {
                    string next = null;
                    if (current.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || current.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    {
                        int status; string body;
                        try
                        {
                            var req = (HttpWebRequest)WebRequest.Create(current);
                            req.AllowAutoRedirect = false;
                            req.Timeout = 20000;
                            HttpWebResponse resp;
                            try { resp = (HttpWebResponse)req.GetResponse(); }
                            catch (WebException e) when (e.Response is HttpWebResponse r) { resp = r; }
                            using (resp)
                            {
                                status = (int)resp.StatusCode;
                                using (var reader = new StreamReader(resp.GetResponseStream())) body = reader.ReadToEnd();
                                string location = resp.Headers["Location"];
                                if (status >= 300 && status < 400 && !string.IsNullOrEmpty(location))
                                    next = IsAbsolute(location) ? location : new Uri(new Uri(current), location).ToString();
                            }
                        }
                        catch (Exception e) { status = 0; body = e.Message; }
                        // A failed request still ends in OnPageFinished, with status 0 and the
                        // exception message as Content. This client has no error callback as
                        // Android's does.
                        string page = current;
                        UiLoop.Post(() => { Url = page; Status = status; Content = body; Client?.OnPageFinished(this, page); });
                    }
                    else
                    {
                        string page = current;
                        // Non-HTTP URLs are reported as finished with no content and are never
                        // loaded. Android loads schemes such as file and data.
                        UiLoop.Post(() => { Url = page; Status = 0; Content = null; Client?.OnPageFinished(this, page); });
                    }
                    current = next;
                }
            });
        }
    }
}
