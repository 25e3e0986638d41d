// Stand-in for Android: Android.Views (the view tree, inflation) and Android.Text.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, AdjustResize = 16, AdjustPan = 32 }

    public class ContextThemeWrapper : ContextWrapper { }

    /// <summary>A view on the screen; keeps what the code sets.</summary>
    public class View : Java.Lang.Object
    {
        internal View() { }

        internal int Id;
        internal string IdName;
        internal Context Context;
        internal ViewGroup Parent;
        internal Drawable Background;
        internal bool Focused;

        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; } = ViewStates.Visible;
        /// <summary>
        /// Every view, attached or not, returns one shared token. Android gives null for a view
        /// that is not attached to a window.
        /// </summary>
        public Android.OS.IBinder WindowToken => Token.Instance;

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public T FindViewById<T>(int id) where T : View => As<T>(Find(id), id);

        /// <summary>
        /// The body is empty here. Android re-evaluates the drawable state.
        /// </summary>
        public void RefreshDrawableState() { }

        /// <summary>
        /// This sets the flag and returns true without raising FocusChange or taking focus from
        /// another view, unlike Android.
        /// </summary>
        public bool RequestFocus() { Focused = true; return true; }

        public void ScrollBy(int x, int y) => OnScrolledBy(x, y);

        public void SetBackgroundDrawable(Drawable d) { Background = d; }

        internal virtual void OnScrolledBy(int x, int y) { }

        internal virtual IEnumerable<View> Children { get { yield break; } }

        internal View Find(int id)
        {
            if (id == 0) return null;
            if (Id == id) return this;
            foreach (var c in Children)
            {
                var v = c.Find(id);
                if (v != null) return v;
            }
            return null;
        }

        internal static T As<T>(View v, int id) where T : View
        {
            if (v == null || v is T) return (T)v;
            throw new InvalidCastException("view " + (v.IdName ?? id.ToString()) + " is a " + v.GetType().Name + ", not a " + typeof(T).Name);
        }

        internal bool HasClickHandler => Click != null;

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal void SetFocus(bool hasFocus)
        {
            Focused = hasFocus;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
        }

        public class FocusChangeEventArgs : EventArgs
        {
            internal FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        private sealed class Token : Java.Lang.Object, Android.OS.IBinder
        {
            internal static readonly Token Instance = new Token();
        }
    }

    /// <summary>A view that holds other views.</summary>
    public class ViewGroup : View
    {
        internal ViewGroup() { }
        internal readonly List<View> Kids = new List<View>();
        internal override IEnumerable<View> Children => Kids;
        internal void AddChild(View v) { v.Parent = this; Kids.Add(v); }
    }

    public class SurfaceView : View
    {
        internal SurfaceView() { }
    }

    /// <summary>Builds a view tree from a layout resource.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflater.Inflate(resource, context, root);
    }
}

namespace Android.Text
{
    public class AfterTextChangedEventArgs : EventArgs
    {
        internal AfterTextChangedEventArgs() { }
    }
}
