// Stand-in for Android: Android.Widget (text views, buttons, images, lists, spinners, pickers, bars, video).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Views;

namespace Android
{
    /// <summary>The framework's own resources that the app names.</summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        internal TextView() { }
        private string text = "";

        /// <summary>Setting the text, from code or from the user, tells the text watchers.</summary>
        public string Text
        {
            get => text;
            set { text = value ?? ""; AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs()); }
        }

        public PaintFlags PaintFlags { get; set; }

        /// <summary>
        /// Both bodies are empty, so a colour or typeface set here is not kept. On Android they
        /// change how the text is drawn.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }

        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;

        internal void SetTextSilently(string value) { text = value ?? ""; }
    }

    public class Button : TextView { internal Button() { } }
    public class EditText : TextView { internal EditText() { } }

    public class CompoundButton : Button
    {
        internal CompoundButton() { }
        public bool Checked { get; set; }
    }

    public class CheckBox : CompoundButton { internal CheckBox() { } }

    public class ImageView : View { internal ImageView() { } }
    public class ImageButton : ImageView { internal ImageButton() { } }

    public class ProgressBar : View
    {
        internal ProgressBar() { }
        private int progress, max = 100;

        public int Max
        {
            get => max;
            set { max = Math.Max(0, value); if (progress > max) Progress = max; }
        }

        public int Progress
        {
            get => progress;
            set => SetProgress(value);
        }

        internal void SetProgress(int value)
        {
            value = Math.Max(0, Math.Min(max, value));
            if (value == progress) return;
            progress = value;
            OnProgressChanged();
        }

        internal virtual void OnProgressChanged() { }
    }

    public abstract class AbsSeekBar : ProgressBar { internal AbsSeekBar() { } }

    public class SeekBar : AbsSeekBar
    {
        internal SeekBar() { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        private bool fromUser;

        internal override void OnProgressChanged() =>
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));

        /// <summary>The user drags the thumb to <paramref name="value"/> and lets go.</summary>
        internal void UserSeek(int value)
        {
            fromUser = true;
            SetProgress(value);
            fromUser = false;
            // Only StopTrackingTouch follows the drag. Android raises StartTrackingTouch first,
            // and this SeekBar has no such event.
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            internal ProgressChangedEventArgs(SeekBar bar, int progress, bool fromUser) { SeekBar = bar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }

        public class StopTrackingTouchEventArgs : EventArgs
        {
            internal StopTrackingTouchEventArgs(SeekBar bar) { SeekBar = bar; }
            public SeekBar SeekBar { get; }
        }
    }

    public class FrameLayout : ViewGroup { internal FrameLayout() { } }
    public class LinearLayout : ViewGroup { internal LinearLayout() { } }
    public class RelativeLayout : ViewGroup { internal RelativeLayout() { } }
    public class AbsoluteLayout : ViewGroup { internal AbsoluteLayout() { } }
    public class ScrollView : FrameLayout { internal ScrollView() { } }

    public class DatePicker : FrameLayout
    {
        internal DatePicker() { var d = DateTime.Today; Year = d.Year; Month = d.Month - 1; DayOfMonth = d.Day; }
        public int Year { get; private set; }
        /// <summary>0-based, as on the device.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        internal void SetDate(int year, int month0, int day) { Year = year; Month = month0; DayOfMonth = day; }
    }

    public class MediaController : FrameLayout
    {
        internal MediaController() { }
        public MediaController(Context context) { Context = context; }
    }

    /// <summary>Plays a video: keeps its source and state, raises Prepared and Completion.</summary>
    public class VideoView : SurfaceView
    {
        /// <summary>
        /// No error callback is passed, so a missing video file is silently never prepared.
        /// Android's VideoView reports it as an error.
        /// </summary>
        internal VideoView() { Playback = new Playback(this, () => Prepared?.Invoke(this, EventArgs.Empty), () => Completion?.Invoke(this, EventArgs.Empty)); }
        internal readonly Playback Playback;
        internal MediaController Controller;

        public void SetVideoURI(Android.Net.Uri uri)
        {
            Playback.SetSource(uri?.ToString());
            Playback.PrepareAsync();
        }

        public void SetMediaController(MediaController controller) { Controller = controller; }
        public void Start() => Playback.Start();

        public event EventHandler Prepared;
        public event EventHandler Completion;
    }

    public enum ScrollState { Idle = 0 }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// The body is empty, so rows are only rebuilt when DrawRows runs. Android asks the views
        /// observing the adapter to redraw.
        /// </summary>
        public void NotifyDataSetChanged() { }

        internal virtual object ItemAt(int position) => null;
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public BaseAdapter() { }
        public abstract T this[int position] { get; }
        internal override object ItemAt(int position) => this[position];
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal ArrayAdapter() { }
        internal int DropDownResource;
        /// <summary>
        /// The id is only stored, and no drop-down rows are ever built from it. Android inflates
        /// that layout for the drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { DropDownResource = resource; }
        public override int Count => 0;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => null;
    }

    /// <summary>Shows each item's text in a plain row.</summary>
    public class ArrayAdapter<T> : ArrayAdapter
    {
        private readonly Context context;
        private readonly List<T> items;

        /// <summary>
        /// The row layout id is ignored, and each row is a bare TextView. Android inflates that
        /// layout for every row.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
        {
            this.context = context;
            items = objects == null ? new List<T>() : objects.ToList();
        }

        public override int Count => items.Count;
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var tv = convertView as TextView ?? new TextView { Context = context };
            tv.SetTextSilently(items[position]?.ToString());
            return tv;
        }
        internal override object ItemAt(int position) => items[position];
    }

    /// <summary>A view whose rows come from an adapter.</summary>
    public abstract class AdapterView : ViewGroup
    {
        internal AdapterView() { }
        internal abstract IAdapter RawAdapter { get; }
        internal int Selected = -1;
        internal int Reported = -1;
        internal List<View> Rows = new List<View>();

        internal int ItemCount => RawAdapter?.Count ?? 0;

        internal int First;
        public int FirstVisiblePosition => Math.Max(0, Math.Min(First, ItemCount - 1));
        /// <summary>
        /// Every row from First to the end counts as visible, whatever the screen size. On Android
        /// these positions depend on the rows that fit on screen.
        /// </summary>
        public int LastVisiblePosition => ItemCount - 1;

        public Java.Lang.Object SelectedItem
        {
            get
            {
                if (!(RawAdapter is BaseAdapter a) || Selected < 0 || Selected >= a.Count) return null;
                object item = a.ItemAt(Selected);
                return item as Java.Lang.Object ?? (item == null ? null : new Java.Lang.Boxed(item));
            }
        }

        /// <summary>
        /// This only records the index: the list does not scroll, and ItemSelected waits for
        /// ReportSelection. Android's ListView also moves the row into view.
        /// </summary>
        public void SetSelection(int position) { Selected = position; }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>Asks the adapter for every row (convertView null), as the screen is drawn.</summary>
        internal List<View> DrawRows()
        {
            var rows = new List<View>();
            IAdapter a = RawAdapter;
            int n = a?.Count ?? 0;
            for (int i = 0; i < n; i++) rows.Add(a.GetView(i, null, this));
            Rows = rows;
            return rows;
        }

        internal void PerformItemClick(int position)
        {
            Selected = position;
            View row = position < Rows.Count ? Rows[position] : null;
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, RawAdapter?.GetItemId(position) ?? position));
        }

        /// <summary>Reports a changed selection, as a layout pass does; true when it raised ItemSelected.</summary>
        internal bool ReportSelection()
        {
            if (Selected < 0 || Selected >= ItemCount || Selected == Reported) return false;
            Reported = Selected;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, Selected < Rows.Count ? Rows[Selected] : null, Selected, RawAdapter.GetItemId(Selected)));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        internal AdapterView() { }
        internal T adapter;
        internal override IAdapter RawAdapter => adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        internal AbsListView() { }

        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        internal override void OnScrolledBy(int x, int y)
        {
            int n = ItemCount;
            Scroll?.Invoke(this, new ScrollEventArgs(this, FirstVisiblePosition, n - FirstVisiblePosition, n));
        }

        /// <summary>The user scrolls until row N is the first shown: the rows below it come into view, then the list rests.</summary>
        internal void UserScrollTo(int row)
        {
            First = row;
            OnScrolledBy(0, 0);
            ReportScrollState(ScrollState.Idle);
        }

        internal void ReportScrollState(ScrollState state) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));

        public class ScrollEventArgs : EventArgs
        {
            internal ScrollEventArgs(AbsListView view, int first, int visible, int total) { View = view; FirstVisibleItem = first; VisibleItemCount = visible; TotalItemCount = total; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            internal ScrollStateChangedEventArgs(AbsListView view, ScrollState state) { View = view; ScrollState = state; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public class ListView : AbsListView
    {
        internal ListView() { }

        public IListAdapter Adapter
        {
            get => adapter;
            set { adapter = value; Rows = new List<View>(); Selected = -1; Reported = -1; First = 0; }
        }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        internal AbsSpinner() { }

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            // Selection starts at 0 even for an empty adapter. Android's Spinner has no selection
            // in that case.
            set { adapter = value; Rows = new List<View>(); Selected = 0; Reported = -1; }
        }
    }

    public class Spinner : AbsSpinner { internal Spinner() { } }
}
