// Stand-in for the app's backend: the loopback host that serves Service.asmx through ASP.NET under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace EvveNix.Server
{
    [Serializable]
    public class WebRequestData
    {
        public string Method, Path, Query, RawUrl, Host, RemoteAddress;
        public int Port;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body = new byte[0];
    }

    [Serializable]
    public class WebResponseData
    {
        public int Status = 200;
        public string StatusText = "OK";
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body = new byte[0];
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            int envPort;
            if (int.TryParse(Environment.GetEnvironmentVariable("EVVENIX_PORT"), out envPort)) port = envPort;
            string data = Environment.GetEnvironmentVariable("EVVENIX_SERVER_DATA");
            if (string.IsNullOrEmpty(data)) data = "server-data";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            data = Path.GetFullPath(data);
            // Each request waits for the ASP.NET pipeline, which also runs on pool threads.
            ThreadPool.SetMinThreads(64, 64);
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("EVVENIX_SERVER_DATA", data);

            // The ASP.NET application folder: Service.asmx, Web.config and bin/ with our assemblies.
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            string www = Path.Combine(data, "www");
            string bin = Path.Combine(www, "bin");
            Directory.CreateDirectory(bin);
            File.Copy(Path.Combine(exeDir, "Service.asmx"), Path.Combine(www, "Service.asmx"), true);
            if (File.Exists(Path.Combine(exeDir, "Web.config")))
                File.Copy(Path.Combine(exeDir, "Web.config"), Path.Combine(www, "Web.config"), true);
            foreach (string f in Directory.GetFiles(exeDir))
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (ext == ".dll" || ext == ".exe" || ext == ".pdb")
                    File.Copy(f, Path.Combine(bin, Path.GetFileName(f)), true);
            }
            string seedTarget = Path.Combine(www, "Seed");
            Directory.CreateDirectory(seedTarget);
            if (Directory.Exists(Path.Combine(exeDir, "Seed")))
                foreach (string f in Directory.GetFiles(Path.Combine(exeDir, "Seed"), "*.sql"))
                    File.Copy(f, Path.Combine(seedTarget, Path.GetFileName(f)), true);

            var app = (AspNetApp)ApplicationHost.CreateApplicationHost(typeof(AspNetApp), "/", www);
            app.Start(data, seedTarget);
            // Compile the service once before the first client asks (the app's probe waits only 3.6 s).
            app.Process(new WebRequestData { Method = "GET", Path = "/Service.asmx", Query = "wsdl", RawUrl = "/Service.asmx?wsdl",
                Host = "127.0.0.1", Port = port, RemoteAddress = "127.0.0.1" });

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            Console.Out.Flush();
            string mediaDir = Path.Combine(data, "media");
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception e) { Console.Error.WriteLine(e.Message); continue; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx, app, mediaDir, port));
            }
        }

        static void Handle(HttpListenerContext ctx, AspNetApp app, string mediaDir, int port)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/media/", StringComparison.OrdinalIgnoreCase))
                {
                    string name = Path.GetFileName(Uri.UnescapeDataString(path.Substring(7)));
                    string file = Path.Combine(mediaDir, name);
                    if (name.Length > 0 && File.Exists(file))
                    {
                        byte[] b = File.ReadAllBytes(file);
                        ctx.Response.ContentType = MediaType(name);
                        ctx.Response.ContentLength64 = b.Length;
                        ctx.Response.OutputStream.Write(b, 0, b.Length);
                    }
                    else ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    return;
                }
                if (!path.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase) && Social.TryHandle(ctx))
                    return;

                var req = new WebRequestData();
                req.Method = ctx.Request.HttpMethod;
                req.Path = path;
                req.Query = ctx.Request.Url.Query.TrimStart('?');
                req.RawUrl = ctx.Request.RawUrl;
                req.Host = ctx.Request.Url.Host;
                req.Port = ctx.Request.Url.Port;
                req.RemoteAddress = ctx.Request.RemoteEndPoint.Address.ToString();
                foreach (string k in ctx.Request.Headers.AllKeys)
                    req.Headers.Add(new[] { k, ctx.Request.Headers[k] });
                using (var ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    req.Body = ms.ToArray();
                }
                WebResponseData resp = app.Process(req);
                ctx.Response.StatusCode = resp.Status;
                ctx.Response.StatusDescription = resp.StatusText ?? "";
                foreach (var h in resp.Headers)
                {
                    string n = h[0].ToLowerInvariant();
                    // HttpListener writes framing headers such as Content-Length and
                    // Transfer-Encoding itself, and refuses some of them in Response.Headers. So
                    // these are dropped, and the length is set below from the buffered body.
                    if (n == "content-length" || n == "transfer-encoding" || n == "connection" || n == "server" || n == "date" || n == "keep-alive") continue;
                    if (n == "content-type") ctx.Response.ContentType = h[1];
                    else ctx.Response.Headers.Add(h[0], h[1]);
                }
                ctx.Response.ContentLength64 = resp.Body.Length;
                ctx.Response.OutputStream.Write(resp.Body, 0, resp.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Request failed: " + e);
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
            }
        }

        static string MediaType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".mp3": return "audio/mpeg";
                case ".mp4": return "video/mp4";
                case ".png": return "image/png";
                default: return "application/octet-stream";
            }
        }
    }

    // Lives in the ASP.NET application domain.
    public class AspNetApp : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Start(string dataDir, string seedDir)
        {
            Db.Init(dataDir, seedDir);
        }

        public WebResponseData Process(WebRequestData req)
        {
            var wr = new ListenerWorkerRequest(req);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne();
            return wr.Response;
        }
    }

    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        readonly WebRequestData req;
        public readonly WebResponseData Response = new WebResponseData();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        readonly MemoryStream body = new MemoryStream();

        public ListenerWorkerRequest(WebRequestData r)
            : base(r.Path.TrimStart('/'), r.Query, TextWriter.Null)
        {
            req = r;
        }

        string Header(string name)
        {
            foreach (var h in req.Headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)) return h[1];
            return null;
        }

        public override string GetHttpVerbName() { return req.Method; }
        public override string GetUriPath() { return req.Path; }
        public override string GetQueryString() { return req.Query; }
        public override string GetRawUrl() { return req.RawUrl; }
        /// <summary>
        /// This is fixed at HTTP/1.1 whatever the client sent. A worker request under a real web
        /// server reports the request's own HTTP version.
        /// </summary>
        public override string GetHttpVersion() { return "HTTP/1.1"; }
        public override string GetServerName() { return req.Host; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return req.Port; }
        public override string GetRemoteAddress() { return req.RemoteAddress; }
        public override string GetKnownRequestHeader(int index)
        {
            return Header(GetKnownRequestHeaderName(index));
        }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }
        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (var h in req.Headers)
                if (GetKnownRequestHeaderIndex(h[0]) < 0) list.Add(new[] { h[0], h[1] });
            return list.ToArray();
        }
        public override byte[] GetPreloadedEntityBody() { return req.Body; }
        public override int GetPreloadedEntityBodyLength() { return req.Body.Length; }
        public override int GetTotalEntityBodyLength() { return req.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Response.Status = statusCode;
            Response.StatusText = statusDescription;
        }
        public override void SendKnownResponseHeader(int index, string value)
        {
            Response.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        }
        public override void SendUnknownResponseHeader(string name, string value)
        {
            Response.Headers.Add(new[] { name, value });
        }
        public override void SendResponseFromMemory(byte[] data, int length) { body.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename))
            {
                f.Seek(offset, SeekOrigin.Begin);
                var b = new byte[length];
                int n = f.Read(b, 0, b.Length);
                body.Write(b, 0, n);
            }
        }
        /// <summary>
        /// Nothing is sent on a flush. The whole reply is held in body and handed to Handle only at
        /// EndOfRequest, so a streamed or partly flushed response reaches the client all at once
        /// when the request ends.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest()
        {
            Response.Body = body.ToArray();
            Done.Set();
        }
    }
}
