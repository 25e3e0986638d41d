// Stand-in for Android: Android.App (activities, the application, dialogs, fragments).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>One screen of the app.</summary>
    public class Activity : ContextThemeWrapper
    {
        private View content;
        private FragmentManager fragments;

        public Activity() { Res.Use(GetType().Assembly); }

        internal bool IsFinished;
        internal View ContentView => content;

        /// <summary>The intent this activity was started with.</summary>
        public Intent Intent { get; internal set; }

        public Application Application => Application.Instance;

        public FragmentManager FragmentManager => fragments ?? (fragments = new FragmentManager());

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public void SetContentView(int layoutResID)
        {
            fragments = null;
            content = Inflater.Inflate(layoutResID, this, null);
        }

        public View FindViewById(int id) => content?.Find(id);

        public T FindViewById<T>(int id) where T : View => View.As<T>(content?.Find(id), id);

        public void RunOnUiThread(Action action) => UiLoop.Run(action);

        public virtual void Finish() => UiLoop.Run(() => Stage.Finish(this));

        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        /// <summary>
        /// Does nothing in this stub; Android plays the given enter and exit animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    /// <summary>The running application; its Context is what Application.Context gives.</summary>
    public class Application : ContextWrapper
    {
        internal static readonly Application Instance = new Application();
        internal Application() { }

        public static Context Context => Instance;
    }

    public class Dialog : Java.Lang.Object
    {
        internal string Title;
        internal bool Showing;

        public void SetTitle(string title) { Title = title; }

        public void Show()
        {
            lock (Stage.Gate) { if (!Stage.Dialogs.Contains(this)) Stage.Dialogs.Add(this); Showing = true; }
        }

        public void Dismiss() => Close();
        public void Hide() => Close();

        private void Close()
        {
            lock (Stage.Gate) { Stage.Dialogs.Remove(this); Showing = false; }
        }
    }

    public class AlertDialog : Dialog
    {
        internal string Message;
        internal int Icon;

        public void SetMessage(string message) { Message = message; }
        public void SetIcon(int iconId) { Icon = iconId; }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    /// <summary>A dialog with a spinning wheel and a message.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) { }
        /// <summary>
        /// The style is ignored here, as is the context in the constructor; Android's
        /// ProgressDialog uses the style to choose between spinner and bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
    }

    public abstract class Fragment : Java.Lang.Object { }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly Dictionary<int, Fragment> byId = new Dictionary<int, Fragment>();
        internal FragmentManager() { }
        internal void Add(int id, Fragment fragment) { byId[id] = fragment; }
        internal IEnumerable<Fragment> All => byId.Values;

        public T FindFragmentById<T>(int id) where T : Fragment => byId.TryGetValue(id, out var f) ? (T)f : null;
    }
}
