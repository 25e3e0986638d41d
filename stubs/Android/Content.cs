// Stand-in for Android: Android.Content (contexts, intents, shared preferences, packages, assets) and Android.OS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";
        public const string LocationService = "location";

        public Context ApplicationContext => Application.Instance;
        public AssetManager Assets => AssetManager.Instance;
        public PackageManager PackageManager => PackageManager.Instance;
        public string PackageName => PackageManager.Manifest.Package;
        public Resources Resources => Resources.Instance;
        public Java.IO.File FilesDir => new Java.IO.File(Stage.DataDir);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case LocationService: return Android.Locations.LocationManager.Instance;
                default: return null;
            }
        }

        public void StartActivity(Intent intent) => Stage.Start(intent);
        public void StartActivity(Type type) => Stage.Start(new Intent(this, type));

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
    }

    public class ContextWrapper : Context { }

    public enum FileCreationMode { Private = 0 }

    /// <summary>What to start: an activity class of the app, or an action for another app.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";

        internal readonly Type Component;
        internal readonly string Action;
        internal Android.Net.Uri Data;
        internal string MimeType;
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        internal Intent(string action) { Action = action; }

        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; MimeType = type; return this; }

        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Android.OS.IParcelable value) { Extras[name] = value; return this; }

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;
        public string[] GetStringArrayExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string[] : null;
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
    }

    /// <summary>Preferences kept in DATA/shared_prefs/NAME.xml, each value with its type.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        private readonly string file;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static SharedPreferences Open(string name)
        {
            string file = Path.Combine(Stage.DataDir, "shared_prefs", name + ".xml");
            lock (open)
            {
                if (!open.TryGetValue(file, out var p)) open[file] = p = new SharedPreferences(file);
                return p;
            }
        }

        private SharedPreferences(string file)
        {
            this.file = file;
            if (!System.IO.File.Exists(file)) return;
            var inv = CultureInfo.InvariantCulture;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name");
                string v = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": values[key] = e.Value; break;
                    case "boolean": values[key] = v == "true"; break;
                    case "float": values[key] = float.Parse(v, inv); break;
                    case "int": values[key] = int.Parse(v, inv); break;
                }
            }
        }

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write()
        {
            var inv = CultureInfo.InvariantCulture;
            var map = new XElement("map");
            foreach (var kv in values)
            {
                switch (kv.Value)
                {
                    case string s: map.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case bool b: map.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case float f: map.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString("R", inv)))); break;
                    case int i: map.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(inv)))); break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string tmp = file + ".tmp";
            new XDocument(map).Save(tmp);
            if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
            System.IO.File.Move(tmp, file);
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly List<KeyValuePair<string, object>> changes = new List<KeyValuePair<string, object>>();
            private static readonly object Removed = new object();

            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }

            private ISharedPreferencesEditor Put(string key, object value) { lock (changes) changes.Add(new KeyValuePair<string, object>(key, value)); return this; }

            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Put(key, Removed) : Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            /// <summary>
            /// Commit always returns true here and a failed write throws from Write instead;
            /// Android's Commit returns false when writing fails.
            /// </summary>
            public bool Commit()
            {
                lock (prefs.values)
                {
                    lock (changes)
                    {
                        foreach (var c in changes)
                            if (c.Value == Removed) prefs.values.Remove(c.Key); else prefs.values[c.Key] = c.Value;
                        changes.Clear();
                    }
                    prefs.Write();
                }
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }

    [Flags]
    public enum PackageInfoFlags { MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo() { }
        public string VersionName { get; internal set; }
    }

    /// <summary>Reads the app's manifest (Properties/AndroidManifest.xml in the output folder).</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        private PackageManager() { }

        internal static (string Package, string VersionName) Manifest
        {
            get
            {
                string file = Path.Combine(Stage.BaseDir, "Properties", "AndroidManifest.xml");
                // Without a manifest file this stub reports package "app" and no version name.
                if (!System.IO.File.Exists(file)) return ("app", null);
                XNamespace a = "http://schemas.android.com/apk/res/android";
                var root = XDocument.Load(file).Root;
                return ((string)root.Attribute("package") ?? "app", (string)root.Attribute(a + "versionName"));
            }
        }

        /// <summary>
        /// The package name is ignored here and the app's own version is returned; Android throws
        /// NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { VersionName = Manifest.VersionName };
    }
}

namespace Android.Content.Res
{
    /// <summary>Opens files under Assets/ in the output folder.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        private AssetManager() { }

        public Stream Open(string fileName)
        {
            string path = Path.Combine(Stage.BaseDir, "Assets", fileName.TrimStart('/'));
            // A missing asset raises System.IO.FileNotFoundException in this stub, whereas on a
            // device the Java FileNotFoundException surfaces.
            if (!System.IO.File.Exists(path)) throw new FileNotFoundException(fileName, fileName);
            return new AssetStream(path, fileName);
        }
    }

    /// <summary>An opened asset; remembers its asset path so a Drawable made from it can show where it came from.</summary>
    internal sealed class AssetStream : FileStream
    {
        internal readonly string AssetPath;
        internal AssetStream(string file, string assetPath) : base(file, FileMode.Open, FileAccess.Read, FileShare.Read) { AssetPath = assetPath; }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        private Resources() { }
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IBinder : IJavaObject { }

    public interface IParcelable : IJavaObject { }

    public static class Build
    {
        public static class VERSION
        {
            public static string Codename => "REL";
        }
    }

    public static class Environment { }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new StringUri(scheme + ":" + Uri.EscapeSsp(ssp) + (fragment != null ? "#" + fragment : ""));

        /// <summary>
        /// The scheme-specific part is joined unencoded here; Android's Uri.FromParts encodes it
        /// and the fragment.
        /// </summary>
        private static string EscapeSsp(string s) => s ?? "";

        private sealed class StringUri : Uri
        {
            private readonly string text;
            internal StringUri(string text) { this.text = text; }
            public override string ToString() => text;
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        /// <summary>
        /// The same fixed id for every caller in this stub; a device reports its own.
        /// </summary>
        public string DeviceId => "000000000000000";
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { }

    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
