// Stand-in for the device: the phone itself (starts the app, carries out the user's commands, draws the screen as text).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Locations;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Device
{
    /// <summary>A phone running the app. Use it from one thread: that thread is the UI thread.</summary>
    public class Phone
    {
        private static readonly TimeSpan Idle = TimeSpan.FromMilliseconds(800), Cap = TimeSpan.FromSeconds(30);
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private readonly List<string> log = new List<string>();
        private Assembly app;

        public Phone(string dataDir)
        {
            Stage.DataDir = dataDir;
            UiLoop.BindToCurrentThread();
            UiLoop.Crash = ReportCrash;
            AppDomain.CurrentDomain.UnhandledException += (s, e) => { if (e.ExceptionObject is Exception ex) ReportCrash(ex); };
        }

        /// <summary>Loads the app, starts its launcher activity and returns the first screen.</summary>
        public string Start()
        {
            try
            {
                app = LoadApp();
                Type launcher = Activities().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null) Error("the app has no activity with MainLauncher = true");
                else Stage.Start(new Intent(Application.Context, launcher));
            }
            catch (Exception e) { Error("cannot load the app: " + e.Message); }
            Settle();
            return Flush();
        }

        /// <summary>Carries out one command line and returns what the device printed.</summary>
        public string Run(string command)
        {
            try { Execute(command.Trim()); }
            catch (CommandException e) { Error(e.Message); }
            catch (Exception e) { ReportCrash(e); }
            Settle();
            return Flush();
        }

        private sealed class CommandException : Exception { public CommandException(string m) : base(m) { } }

        private static Exception Bad(string message) => new CommandException(message);

        private void Execute(string line)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            switch (w[0])
            {
                case "screen": return;
                case "wait":
                    Need(w, 2, "wait SECONDS");
                    UiLoop.PumpFor(TimeSpan.FromSeconds(Num(w[1])));
                    return;
                case "tap":
                    {
                        Need(w, 2, "tap ID");
                        View v = Visible(w[1]);
                        if (v is AdapterView) throw Bad("'" + w[1] + "' is a list: use pick or row");
                        Click(v);
                        return;
                    }
                case "type":
                    {
                        Need(w, 2, "type ID TEXT");
                        if (!(Visible(w[1]) is TextView tv)) throw Bad("'" + w[1] + "' is not a text field");
                        string text = RestAfter(line, 2);
                        // The whole text goes in as one assignment between gaining and losing
                        // focus, replacing what was there. On a device, an input method edits the
                        // field piece by piece at the cursor, so a text-changed handler would run
                        // once per edit rather than once.
                        UiLoop.Guarded(() => tv.SetFocus(true));
                        UiLoop.Guarded(() => tv.Text = text);
                        UiLoop.Guarded(() => tv.SetFocus(false));
                        return;
                    }
                case "pick":
                    {
                        Need(w, 3, "pick ID N");
                        if (!(Visible(w[1]) is AdapterView list)) throw Bad("'" + w[1] + "' is not a list or spinner");
                        int n = Int(w[2]);
                        Rows(list);
                        if (n < 0 || n >= list.ItemCount) throw Bad("'" + w[1] + "' has no row " + n + " (" + list.ItemCount + " rows)");
                        if (list is Spinner) { list.SetSelection(n); UiLoop.Guarded(() => list.ReportSelection()); }
                        else UiLoop.Guarded(() => list.PerformItemClick(n));
                        return;
                    }
                case "row":
                    {
                        Need(w, 4, "row ID N CHILD");
                        if (!(Visible(w[1]) is AdapterView list)) throw Bad("'" + w[1] + "' is not a list");
                        int n = Int(w[2]);
                        List<View> rows = Rows(list);
                        if (n < 0 || n >= rows.Count || rows[n] == null) throw Bad("'" + w[1] + "' has no row " + n + " (" + rows.Count + " rows)");
                        int childId = IdOf(w[3]);
                        View child = rows[n].FindViewById<View>(childId);
                        if (child == null) throw Bad("row " + n + " of '" + w[1] + "' has no view '" + w[3] + "'");
                        if (!Shown(child, rows[n])) throw Bad("'" + w[3] + "' in row " + n + " is not visible");
                        Click(child);
                        return;
                    }
                case "check":
                    {
                        Need(w, 2, "check ID");
                        if (!(Visible(w[1]) is CompoundButton)) throw Bad("'" + w[1] + "' is not a check box");
                        Click(Visible(w[1]));
                        return;
                    }
                case "seek":
                    {
                        Need(w, 3, "seek ID N");
                        int n = Int(w[2]);
                        if (Visible(w[1]) is AbsListView lv)
                        {
                            if (n < 0 || n >= Rows(lv).Count) throw Bad("'" + w[1] + "' has no row " + n + " (" + lv.ItemCount + " rows)");
                            UiLoop.Guarded(() => lv.UserScrollTo(n));
                            return;
                        }
                        if (!(Visible(w[1]) is SeekBar bar)) throw Bad("'" + w[1] + "' is not a seek bar or list");
                        UiLoop.Guarded(() => bar.UserSeek(n));
                        return;
                    }
                case "date":
                    {
                        Need(w, 3, "date ID YYYY-MM-DD");
                        if (!(Visible(w[1]) is DatePicker dp)) throw Bad("'" + w[1] + "' is not a date picker");
                        if (!DateTime.TryParseExact(w[2], "yyyy-MM-dd", Inv, DateTimeStyles.None, out DateTime d)) throw Bad("not a date: " + w[2]);
                        dp.SetDate(d.Year, d.Month - 1, d.Day);
                        return;
                    }
                case "back":
                    {
                        Activity top = Stage.Top;
                        if (top == null) throw Bad("no activity");
                        // Back goes straight to the top activity's OnBackPressed. On Android, an
                        // open dialog takes the back key first, but Stage.Dialogs is not consulted
                        // here.
                        UiLoop.Guarded(top.OnBackPressed);
                        return;
                    }
                case "gps":
                    {
                        Need(w, 3, "gps LAT LNG");
                        double lat = Num(w[1]), lng = Num(w[2]);
                        LocationManager lm = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
                        lm.Deliver(lat, lng);
                        return;
                    }
                case "marker":
                    {
                        Need(w, 2, "marker N");
                        GoogleMap map = Stage.Top?.FragmentManager.All.OfType<MapFragment>().Select(f => f.Map).FirstOrDefault();
                        if (map == null) throw Bad("no map on this screen");
                        int n = Int(w[1]);
                        if (n < 0 || n >= map.Markers.Count) throw Bad("the map has no marker " + n + " (" + map.Markers.Count + " markers)");
                        UiLoop.Guarded(() => map.Tap(map.Markers[n]));
                        return;
                    }
                case "start":
                    {
                        Need(w, 2, "start ACTIVITY [KEY=VALUE ...]");
                        Type t = Activities().FirstOrDefault(a => a.Name == w[1] || a.FullName == w[1]);
                        if (t == null) throw Bad("no activity class '" + w[1] + "'");
                        var intent = new Intent(Application.Context, t);
                        foreach (string kv in w.Skip(2))
                        {
                            int eq = kv.IndexOf('=');
                            if (eq <= 0) throw Bad("extra is not KEY=VALUE: " + kv);
                            // true and false go as booleans (am start --ez), anything else as text
                            string value = kv.Substring(eq + 1);
                            if (value == "true" || value == "false") intent.PutExtra(kv.Substring(0, eq), value == "true");
                            else intent.PutExtra(kv.Substring(0, eq), value);
                        }
                        Stage.Start(intent);
                        return;
                    }
                default:
                    throw Bad("unknown command: " + w[0]);
            }
        }

        private static void Need(string[] w, int n, string usage) { if (w.Length < n) throw Bad("usage: " + usage); }

        private static int Int(string s) => int.TryParse(s, NumberStyles.Integer, Inv, out int n) ? n : throw Bad("not a number: " + s);

        private static double Num(string s) => double.TryParse(s, NumberStyles.Float, Inv, out double d) ? d : throw Bad("not a number: " + s);

        private static string RestAfter(string line, int words)
        {
            int i = 0;
            for (int k = 0; k < words; k++)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
                while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
            }
            if (i < line.Length) i++;   // the one separator after the id
            return i < line.Length ? line.Substring(i) : "";
        }

        private static int IdOf(string name)
        {
            if (!Res.TryId(name, out int id)) throw Bad("unknown id '" + name + "'");
            return id;
        }

        /// <summary>The visible view with that id on the current screen.</summary>
        private static View Visible(string name)
        {
            int id = IdOf(name);
            View root = Stage.Top?.ContentView;
            if (root == null) throw Bad("no screen");
            View v = root.FindViewById<View>(id);
            if (v == null) throw Bad("no view '" + name + "' on this screen");
            if (!Shown(v, null)) throw Bad("view '" + name + "' is not visible");
            return v;
        }

        private static bool Shown(View v, View stopAt)
        {
            for (View p = v; p != null; p = p.Parent)
            {
                if (p.Visibility != ViewStates.Visible) return false;
                if (p == stopAt) break;
            }
            return true;
        }

        private static void Click(View v)
        {
            // Checked is flipped here by the caller. On Android, CompoundButton.performClick
            // toggles the state itself before the click listener runs.
            if (v is CompoundButton cb) cb.Checked = !cb.Checked;
            UiLoop.Guarded(v.PerformClick);
        }

        private static List<View> Rows(AdapterView list)
        {
            if (list.Rows.Count != list.ItemCount) UiLoop.Guarded(() => list.DrawRows());
            return list.Rows;
        }

        /// <summary>The app is the assembly beside the device that holds an activity marked MainLauncher.</summary>
        private Assembly LoadApp()
        {
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll").OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileName(dll) == "Mono.Android.dll") continue;
                Assembly a;
                try { a = Assembly.LoadFrom(dll); } catch (BadImageFormatException) { continue; }
                if (Types(a).Any(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)) return a;
            }
            throw new FileNotFoundException("no app assembly beside the device");
        }

        private static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        private IEnumerable<Type> Activities() =>
            app == null ? Enumerable.Empty<Type>() : Types(app).Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);

        /// <summary>Runs the UI loop until idle; a layout pass reports changed spinner selections.</summary>
        private void Settle()
        {
            UiLoop.PumpUntilIdle(Idle, Cap, () =>
            {
                bool raised = false;
                View root = Stage.Top?.ContentView;
                if (root != null)
                    foreach (var s in All(root).OfType<Spinner>().ToList())
                        UiLoop.Guarded(() => raised |= s.ReportSelection());
                return raised;
            });
        }

        private static IEnumerable<View> All(View v)
        {
            yield return v;
            if (v is ViewGroup g && !(v is AdapterView))
                foreach (var c in g.Kids.ToList())
                    foreach (var d in All(c)) yield return d;
        }

        private void Error(string message) { lock (log) log.Add("[error] " + message); }

        private void ReportCrash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            string frame = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            lock (log)
            {
                log.Add("[crash] " + e.GetType().FullName + ": " + OneLine(e.Message));
                if (frame != null) log.Add("  " + frame);
            }
        }

        private static string Pt(Android.Gms.Maps.Model.LatLng p) => p == null ? "?" : p.Latitude.ToString(Inv) + "," + p.Longitude.ToString(Inv);

        private static string OneLine(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");

        private string Flush()
        {
            string screen = Screen();
            var sb = new StringBuilder();
            lock (log) { foreach (var l in log) sb.Append(l).Append('\n'); log.Clear(); }
            sb.Append(screen);
            return sb.ToString();
        }

        // ---- drawing the screen ------------------------------------------------------------

        private string Screen()
        {
            var sb = new StringBuilder();
            Activity top = Stage.Top;
            sb.Append("== ").Append(top == null ? "(none)" : top.GetType().Name).Append('\n');
            View root = top?.ContentView;
            if (root != null) Draw(root, sb, "  ", true);

            List<object> media;
            lock (Stage.Gate) media = Stage.Media.ToList();
            foreach (object m in media)
            {
                if (m is Playback p)
                {
                    if (p.Owner is VideoView vv && (root == null || !All(root).Contains(vv) || !Shown(vv, null))) continue;
                    string state = p.State == "playing" || p.State == "paused" ? p.State : "stopped";
                    sb.Append("[media] ").Append(state).Append(' ').Append(p.Source).Append('\n');
                }
                else if (m is MediaRecorder r && r.Recording)
                    sb.Append("[media] recording ").Append(r.OutputFile).Append('\n');
            }

            List<string> intents; List<Dialog> dialogs;
            lock (Stage.Gate) { intents = Stage.StartedIntents.ToList(); Stage.StartedIntents.Clear(); dialogs = Stage.Dialogs.ToList(); }
            foreach (string i in intents) sb.Append("[intent] ").Append(i).Append('\n');
            foreach (Dialog d in dialogs)
                sb.Append("[progress] \"").Append(OneLine((d as AlertDialog)?.Message ?? d.Title)).Append("\"\n");
            sb.Append("-- end --\n");
            return sb.ToString();
        }

        private static bool Plain(View v) => v is ViewGroup && !(v is AdapterView || v is DatePicker || v is WebView);

        private void Draw(View v, StringBuilder sb, string indent, bool listRows)
        {
            if (v == null || v.Visibility != ViewStates.Visible) return;
            if (v is FragmentFrame ff)
            {
                sb.Append(indent).Append(v.IdName ?? "-").Append(" [").Append(ff.Fragment.GetType().Name).Append(']');
                if (ff.Fragment is MapFragment mf)
                {
                    GoogleMap map = mf.Map;
                    sb.Append(" type=").Append(MapTypeName(map.MapType));
                    if (map.Camera?.Bounds != null) sb.Append(" camera=").Append(Pt(map.Camera.Bounds.Southwest)).Append("..").Append(Pt(map.Camera.Bounds.Northeast));
                    else if (map.Camera != null) sb.Append(" camera=").Append(Pt(map.Camera.Target)).Append(" zoom=").Append(map.Camera.Zoom.ToString(Inv));
                    sb.Append('\n');
                    for (int i = 0; i < map.Markers.Count; i++)
                    {
                        var mk = map.Markers[i];
                        sb.Append(indent).Append("  marker ").Append(i).Append(" \"").Append(OneLine(mk.Title)).Append("\" ")
                          .Append(mk.Position == null ? "?" : mk.Position.Latitude.ToString(Inv) + "," + mk.Position.Longitude.ToString(Inv))
                          .Append(" color=").Append(mk.Icon == null ? "default" : mk.Icon.Hue.ToString(Inv)).Append('\n');
                    }
                }
                else sb.Append('\n');
                return;
            }
            if (!Plain(v))
            {
                sb.Append(indent).Append(v.IdName ?? "-").Append(" [").Append(v.GetType().Name).Append(']');
                string text = v is TextView tv ? tv.Text : v is Spinner sp ? sp.SelectedItem?.ToString() : null;
                if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(OneLine(text)).Append('"');
                if (v is CompoundButton cb && cb.Checked) sb.Append(" (checked)");
                if (v.Background?.Source != null) sb.Append(" bg=").Append(v.Background.Source);
                else if (v.Background is Android.Graphics.Drawables.BitmapDrawable bd && bd.Bitmap != null) sb.Append(" bg=(image ").Append(bd.Bitmap.Bytes.Length).Append(" bytes)");
                if (v is ProgressBar pb) sb.Append(" progress=").Append(pb.Progress).Append('/').Append(pb.Max);
                if (v is DatePicker dp) sb.Append(" date=").Append(new DateTime(dp.Year, dp.Month + 1, Math.Min(dp.DayOfMonth, DateTime.DaysInMonth(dp.Year, dp.Month + 1))).ToString("yyyy-MM-dd", Inv));
                if (v is WebView wv && wv.Url != null) sb.Append(" url=").Append(wv.Url);
                sb.Append('\n');
                if (v is AdapterView list && listRows)
                {
                    List<View> rows = null;
                    UiLoop.Guarded(() => rows = list.DrawRows());
                    if (rows != null)
                        for (int i = 0; i < rows.Count; i++)
                        {
                            sb.Append(indent).Append("  row ").Append(i).Append(":\n");
                            Draw(rows[i], sb, indent + "    ", false);
                        }
                }
            }
            if (v is ViewGroup g && !(v is AdapterView))
                foreach (var c in g.Kids.ToList()) Draw(c, sb, indent, listRows);
        }

        private static string MapTypeName(int t)
        {
            switch (t)
            {
                case GoogleMap.MapTypeNone: return "None";
                case GoogleMap.MapTypeNormal: return "Normal";
                case GoogleMap.MapTypeSatellite: return "Satellite";
                case GoogleMap.MapTypeTerrain: return "Terrain";
                case GoogleMap.MapTypeHybrid: return "Hybrid";
                default: return t.ToString(Inv);
            }
        }
    }
}
