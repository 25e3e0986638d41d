// Stand-in for Android: the device side of the framework (UI loop, activity stack, resources, layout inflation).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    /// <summary>The one UI thread: actions posted from other threads run here, in order.</summary>
    internal static class UiLoop
    {
        private static readonly object gate = new object();
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static readonly List<KeyValuePair<DateTime, Action>> timers = new List<KeyValuePair<DateTime, Action>>();
        private static Thread uiThread;
        private static DateTime lastActivity = DateTime.UtcNow;

        /// <summary>Set by the device: how an exception thrown by app code is reported.</summary>
        internal static Action<Exception> Crash = e => Console.Error.WriteLine(e);

        internal static void BindToCurrentThread() { uiThread = Thread.CurrentThread; }

        internal static bool OnUiThread => uiThread == null || Thread.CurrentThread == uiThread;

        internal static void Post(Action action)
        {
            lock (gate) { queue.Enqueue(action); lastActivity = DateTime.UtcNow; Monitor.PulseAll(gate); }
        }

        internal static void PostDelayed(int milliseconds, Action action)
        {
            lock (gate) { timers.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(milliseconds), action)); Monitor.PulseAll(gate); }
        }

        /// <summary>On the UI thread: run now; elsewhere: queue for the UI thread.</summary>
        internal static void Run(Action action)
        {
            if (OnUiThread) action(); else Post(action);
        }

        internal static void Guarded(Action action)
        {
            // An exception from app code goes to Crash and the loop moves on to the next action,
            // whereas on Android an uncaught exception on the main thread ends the app's process.
            try { action(); }
            catch (Exception e) { Crash(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        private static Action Next(DateTime waitUntil)
        {
            lock (gate)
            {
                while (true)
                {
                    DateTime now = DateTime.UtcNow;
                    for (int i = 0; i < timers.Count; i++)
                        if (timers[i].Key <= now) { queue.Enqueue(timers[i].Value); timers.RemoveAt(i); i--; }
                    if (queue.Count > 0) { lastActivity = now; return queue.Dequeue(); }
                    if (now >= waitUntil) return null;
                    DateTime wake = waitUntil;
                    foreach (var t in timers) if (t.Key < wake) wake = t.Key;
                    int ms = (int)Math.Max(1, Math.Min(100, (wake - now).TotalMilliseconds));
                    Monitor.Wait(gate, ms);
                }
            }
        }

        /// <summary>Runs queued actions until none is queued and none arrived for <paramref name="idle"/> (at most <paramref name="cap"/>).</summary>
        internal static void PumpUntilIdle(TimeSpan idle, TimeSpan cap, Func<bool> onIdle)
        {
            DateTime start = DateTime.UtcNow, end = start + cap;
            lock (gate) lastActivity = start;
            while (DateTime.UtcNow < end)
            {
                DateTime quietAt;
                lock (gate) quietAt = lastActivity + idle;
                Action a = Next(quietAt < end ? quietAt : end);
                if (a != null) { Guarded(a); continue; }
                bool quiet;
                lock (gate) quiet = queue.Count == 0 && DateTime.UtcNow >= lastActivity + idle;
                if (quiet)
                {
                    if (onIdle != null && onIdle()) { lock (gate) lastActivity = DateTime.UtcNow; continue; }
                    return;
                }
            }
        }

        /// <summary>Runs the loop for a fixed time.</summary>
        internal static void PumpFor(TimeSpan span)
        {
            DateTime end = DateTime.UtcNow + span;
            while (true)
            {
                Action a = Next(end);
                if (a == null) return;
                Guarded(a);
            }
        }
    }

    /// <summary>What the device shows: the activity stack, open dialogs, intents handed to other apps, media.</summary>
    internal static class Stage
    {
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<string> StartedIntents = new List<string>();
        internal static readonly List<object> Media = new List<object>();
        internal static readonly object Gate = new object();
        private static string dataDir;

        /// <summary>The device's data folder (preferences, FilesDir).</summary>
        internal static string DataDir
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
            set { dataDir = Path.GetFullPath(value); Directory.CreateDirectory(dataDir); }
        }

        internal static string BaseDir => AppDomain.CurrentDomain.BaseDirectory;

        internal static Activity Top { get { lock (Gate) return Activities.Count == 0 ? null : Activities[Activities.Count - 1]; } }

        /// <summary>StartActivity: the new screen is created on the UI loop, after the caller's handler returns.</summary>
        internal static void Start(Intent intent)
        {
            UiLoop.Post(() => Launch(intent));
        }

        private static void Launch(Intent intent)
        {
            // An intent without a component is only recorded as text and nothing opens; Android
            // resolves it to a matching activity, possibly in another app, and throws
            // ActivityNotFoundException when none matches.
            if (intent.Component == null)
            {
                lock (Gate) StartedIntents.Add((intent.Action ?? "(no action)") + (intent.Data != null ? " " + intent.Data : "") + (intent.MimeType != null ? " " + intent.MimeType : "")
                    + (intent.Extras.TryGetValue(Intent.ExtraStream, out var stream) ? " " + stream : ""));
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Activity previous = Top;
            lock (Gate) Activities.Add(activity);
            if (previous != null) UiLoop.Guarded(previous.PerformPause);
            activity.PerformCreate();
            if (!activity.IsFinished && Top == activity) activity.PerformResume();
        }

        internal static void Finish(Activity activity)
        {
            activity.IsFinished = true;
            bool wasTop;
            lock (Gate)
            {
                if (!Activities.Contains(activity)) return;
                wasTop = Top == activity;
            }
            if (wasTop) UiLoop.Guarded(activity.PerformPause);
            lock (Gate) Activities.Remove(activity);
            Activity below = Top;
            if (wasTop && below != null) UiLoop.Guarded(below.PerformResume);
        }
    }

    /// <summary>Finds the app's generated Resource class and maps layout and id constants to names.</summary>
    internal static class Res
    {
        private static Assembly app;
        private static readonly Dictionary<int, string> layoutNames = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> idNames = new Dictionary<int, string>();

        internal static void Use(Assembly assembly)
        {
            if (assembly == null || assembly == app || assembly == typeof(Res).Assembly) return;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            Type resource = types.Where(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                                 .OrderBy(t => t.Namespace == assembly.GetName().Name ? 0 : 1).FirstOrDefault();
            if (resource == null) return;
            app = assembly;
            layoutNames.Clear(); ids.Clear(); idNames.Clear();
            foreach (var f in resource.GetNestedType("Layout").GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral))
                layoutNames[(int)f.GetRawConstantValue()] = f.Name;
            Type id = resource.GetNestedType("Id");
            if (id != null)
                foreach (var f in id.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral))
                {
                    int v = (int)f.GetRawConstantValue();
                    ids[f.Name] = v;
                    if (!idNames.ContainsKey(v)) idNames[v] = f.Name;
                }
        }

        internal static Assembly App => app;

        internal static string LayoutName(int layoutId) => layoutNames.TryGetValue(layoutId, out var n) ? n : null;

        internal static bool TryId(string name, out int id) => ids.TryGetValue(name, out id);

        internal static string IdName(int id) => idNames.TryGetValue(id, out var n) ? n : null;
    }

    /// <summary>Builds views from the app's layout XML (Resources/layout/NAME.axml in the output folder).</summary>
    internal static class Inflater
    {
        private static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        private static Dictionary<string, Type> viewTypes;

        internal static View Inflate(int layoutId, Context context, ViewGroup root)
        {
            if (context != null) Res.Use(context.GetType().Assembly);
            if (layoutId == Android.Resource.Layout.SimpleSpinnerItem || layoutId == Android.Resource.Layout.SimpleSpinnerDropDownItem)
                return new TextView { Context = context };
            string name = Res.LayoutName(layoutId);
            if (name == null) throw new InvalidOperationException("Resources$NotFoundException: no layout with id 0x" + layoutId.ToString("x8"));
            View view = InflateFile(name, context);
            if (root != null) root.AddChild(view);
            return view;
        }

        private static View InflateFile(string name, Context context)
        {
            string dir = Path.Combine(Stage.BaseDir, "Resources", "layout");
            string file = new[] { ".axml", ".xml" }.Select(ext => Path.Combine(dir, name + ext)).FirstOrDefault(System.IO.File.Exists);
            if (file == null)
            {
                // the file name keeps the constant's case, but accept another case too
                file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f =>
                    string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
                if (file == null) throw new InvalidOperationException("Resources$NotFoundException: layout file Resources/layout/" + name + ".axml is missing");
            }
            return Build(XDocument.Load(file).Root, context, null);
        }

        private static View Build(XElement e, Context context, ViewGroup parent)
        {
            string tag = e.Name.LocalName;
            View view;
            // Every fragment tag becomes a MapFragment whatever class the element names, while
            // Android instantiates the fragment class given in the element's name or class
            // attribute.
            if (tag == "fragment") view = new FragmentFrame { Context = context, Fragment = new Android.Gms.Maps.MapFragment() };
            else
            {
                string shortName = tag.Substring(tag.LastIndexOf('.') + 1);
                if (ViewTypes.TryGetValue(shortName, out Type t)) view = (View)Activator.CreateInstance(t, true);
                else view = e.HasElements ? new ViewGroup() : new View();
                view.Context = context;
            }
            Apply(e, view);
            if (view is FragmentFrame ff && context is Activity act) act.FragmentManager.Add(view.Id, ff.Fragment);
            parent?.AddChild(view);
            if (view is ViewGroup g && !(view is AdapterView))
                foreach (var c in e.Elements()) Build(c, context, g);
            return view;
        }

        private static void Apply(XElement e, View view)
        {
            string id = (string)e.Attribute(A + "id");
            if (id != null)
            {
                string idName = id.Substring(id.IndexOf('/') + 1);
                view.IdName = idName;
                view.Id = Res.TryId(idName, out int v) ? v : 0;
            }
            string tag = (string)e.Attribute(A + "tag");
            if (tag != null) view.Tag = Text(tag);
            switch (((string)e.Attribute(A + "visibility") ?? "").ToLowerInvariant())
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "visible": view.Visibility = ViewStates.Visible; break;
            }
            if (view is TextView tv)
            {
                string text = (string)e.Attribute(A + "text");
                if (text != null) tv.SetTextSilently(Text(text));
            }
        }

        private static string Text(string value)
        {
            // A reference such as @string/name stays literal text here, where Android resolves it
            // to the resource's value; only the escapes \@, \n, \' and \" are undone.
            if (value.StartsWith("\\@")) value = value.Substring(1);
            return value.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        private static Dictionary<string, Type> ViewTypes
        {
            get
            {
                if (viewTypes == null)
                    viewTypes = typeof(View).Assembly.GetTypes()
                        .Where(t => t.IsPublic && !t.IsAbstract && typeof(View).IsAssignableFrom(t)
                                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
                return viewTypes;
            }
        }
    }

    /// <summary>The place a &lt;fragment&gt; takes in the view tree.</summary>
    internal sealed class FragmentFrame : View
    {
        internal Fragment Fragment;
    }
}
