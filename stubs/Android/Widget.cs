// Stand-in for Android: Android.Widget, as far as the app uses it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    public enum LayoutRules { CenterInParent = 13 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            readonly List<LayoutRules> rules = new List<LayoutRules>();

            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Rules are only stored, and no layout in this stub reads them.
            /// </summary>
            public void AddRule(LayoutRules verb) => rules.Add(verb);
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        /// <summary>
        /// Reading TextFormatted always gives null here, whereas Android returns the view's text.
        /// </summary>
        public Java.Lang.ICharSequence TextFormatted { get => null; set => Text = value?.ToString(); }
        internal Color? TextColor { get; private set; }
        internal float TextSize { get; private set; }
        internal Typeface Typeface { get; private set; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        internal void OnEditorAction() => EditorAction?.Invoke(this, new EditorActionEventArgs(false));

        /// <summary>
        /// The style is dropped here, and SetTextSize keeps the size without its unit, unlike
        /// Android, which applies both.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTextColor(Color color) => TextColor = color;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Setting a new state tells the listeners, whoever sets it.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public void Toggle() => Checked = !Checked;
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        internal int ImageResource { get; private set; }
        internal Bitmap ImageBitmap { get; private set; }

        public void SetImageResource(int resId) { ImageResource = resId; ImageBitmap = null; }
        public void SetImageBitmap(Bitmap bm) { ImageBitmap = bm; ImageResource = 0; }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
        long GetItemId(int position);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> Items = new List<object>();

        public ArrayAdapter(Context context, int textViewResourceId) { Context = context; }

        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position]?.ToString();
        public override long GetItemId(int position) => position;
        /// <summary>
        /// A new TextView is made on each call, ignoring convertView and the resource id given to
        /// the constructor, whereas Android inflates that resource and can reuse convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(Context) { Text = Items[position]?.ToString() };
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }

        public void Add(T item)
        {
            Items.Add(item);
            NotifyDataSetChanged();
        }

        public new T GetItem(int position) => (T)Items[position];
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void PerformItemClick(View view, int position, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
    }

    /// <summary>
    /// Builds a row for every position whenever its adapter is set or its data changes; laid out, it tells its
    /// scroll listeners that the first rows are on screen.
    /// </summary>
    public class AbsListView : AdapterView
    {
        /// <summary>
        /// A fixed number of rows counts as on screen whatever the rows' heights, unlike Android,
        /// which measures them.
        /// </summary>
        internal const int RowsOnScreen = 8;
        IListAdapter adapter;
        readonly List<View> rows = new List<View>();

        public AbsListView(Context context) : base(context) { }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
            {
                View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount;
            }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public event EventHandler<ScrollEventArgs> Scroll;

        internal IReadOnlyList<View> Rows => rows;

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Rebuild;
                adapter = value;
                if (adapter is BaseAdapter added) added.Changed += Rebuild;
                Rebuild();
            }
        }

        public void SetSelector(int resID) { }

        void Rebuild()
        {
            var old = rows.ToArray();
            rows.Clear();
            int count = adapter?.Count ?? 0;
            for (int i = 0; i < count; i++) rows.Add(adapter.GetView(i, i < old.Length ? old[i] : null, this));
            Device.Current.Post(() => ScrollTo(0));
        }

        /// <summary>Shows the rows from first on, as many as fit on the screen.</summary>
        internal void ScrollTo(int first)
        {
            int count = rows.Count;
            // For example, 20 rows and first 15 give min(15, 12) = 12, so rows 12 to 19 are shown;
            // with 5 rows, 5 - 8 = -3 is raised to 0 and 5 rows are reported visible.
            first = Math.Max(0, Math.Min(first, count - RowsOnScreen));
            Scroll?.Invoke(this, new ScrollEventArgs(this, first, Math.Min(RowsOnScreen, count), count));
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
    }

    public class Toast : Java.Lang.Object
    {
        string text;

        /// <summary>
        /// The duration is ignored, and Show writes a note to the device instead of displaying
        /// anything.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Device.Current.Note("toast: " + text);
    }

    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; }

        public View ContentView { get; }
        public bool OutsideTouchable { get; set; }
        public bool Focusable { get; set; }
        public bool Touchable { get; set; }
        public bool IsShowing { get; private set; }

        public void SetBackgroundDrawable(Drawable background) { }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            var activity = (Android.App.Activity)parent.Context;
            // Gravity and offsets are ignored: the popup is only added to the activity's list, and
            // the parent's context must be an Activity.
            lock (Device.Current.Gate) if (!activity.Popups.Contains(this)) activity.Popups.Add(this);
            IsShowing = true;
        }

        public void Dismiss()
        {
            IsShowing = false;
            var activity = (Android.App.Activity)ContentView.Context;
            lock (Device.Current.Gate) activity.Popups.Remove(this);
        }
    }
}
