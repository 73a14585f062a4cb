// Stand-in for Android: Android.Views and its Animations and InputMethods parts, as far as the app uses them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using StandIn;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum GravityFlags { NoGravity = 0 }
    public enum SoftInput { AdjustNothing = 48 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Back = 4 }

    public class ContextThemeWrapper : ContextWrapper { }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;

        public View(Context context) { Context = context; }

        public interface IOnCreateContextMenuListener { }

        public Context Context { get; }
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get => visibility; set => visibility = value; }

        /// <summary>What the view draws behind itself: a drawable's id or a colour.</summary>
        internal int BackgroundResource { get; private set; }
        internal Color? BackgroundColor { get; private set; }

        public event EventHandler Click;
        internal bool Clickable => Click != null;

        public bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public void SetBackgroundColor(Color color) { BackgroundColor = color; BackgroundResource = 0; }
        public void SetBackgroundResource(int resid) { BackgroundResource = resid; BackgroundColor = null; }
        /// <summary>
        /// Does nothing here, whereas Android schedules a new measure and layout pass for the view
        /// tree.
        /// </summary>
        public void RequestLayout() { }
        public void SetOnCreateContextMenuListener(IOnCreateContextMenuListener l) { }

        /// <summary>
        /// Sizes come from the layout parameters rather than from a layout pass as in Android: a
        /// positive value is used as is, a MatchParent width gives the device width, and every
        /// other case, including a MatchParent height, gives 0.
        /// </summary>
        public int Width => LayoutParameters.Width > 0 ? LayoutParameters.Width : LayoutParameters.Width == ViewGroup.LayoutParams.MatchParent ? StandIn.Device.Current.Width : 0;
        public int Height => LayoutParameters.Height > 0 ? LayoutParameters.Height : 0;
        /// <summary>
        /// Every view sits at 0,0 in this stub, where Android gives its position within its parent
        /// after layout.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => Left + Width;
        public int Bottom => Top + Height;
        public Android.OS.IBinder WindowToken => null;

        /// <summary>
        /// This always reports 0,0, unlike Android, which gives the view's real place on screen.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
            location[0] = Left;
            location[1] = Top;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e) => Visibility == ViewStates.Visible && OnTouchEvent(e);
        public virtual bool OnTouchEvent(MotionEvent e) => false;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        View touchTarget;

        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        internal IReadOnlyList<View> Children => children;

        public virtual void AddView(View child)
        {
            // A child that already has a parent is moved here, whereas Android throws
            // IllegalStateException for it.
            child.Parent?.children.Remove(child);
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.Parent = null;
            children.Clear();
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var child in children.ToArray())
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>Offers the touch to the topmost child that takes it, unless this group intercepts it.</summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (Visibility != ViewStates.Visible) return false;
            bool down = ev.Action == MotionEventActions.Down;
            if (down) touchTarget = null;
            bool intercepted = (down || touchTarget != null) ? OnInterceptTouchEvent(ev) : true;
            if (!intercepted)
            {
                if (!down) return touchTarget.DispatchTouchEvent(ev);
                // The down goes to the children from the last added to the first, with no check of
                // where it lies, unlike Android, which offers it only to children under the touch
                // point.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (children[i].DispatchTouchEvent(ev))
                    {
                        touchTarget = children[i];
                        return true;
                    }
                }
            }
            else if (touchTarget != null)
            {
                touchTarget.DispatchTouchEvent(MotionEvent.Obtain(ev.DownTime, ev.EventTime, MotionEventActions.Cancel, ev.X, ev.Y, 0));
                touchTarget = null;
            }
            return OnTouchEvent(ev);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the view tree of a layout in src/Resources/layout; attached, it returns the root it was added to.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = context.Device.Inflate(context, resource);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, X = x, Y = y };

        public MotionEventActions Action { get; private set; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public float RawX => X;
        public float RawY => Y;
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    /// <summary>Recognises a fling from the events it is given: a press, moves, then a fast release.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        const float MinimumFlingVelocity = 50;
        readonly IOnGestureListener listener;
        MotionEvent downEvent, lastEvent;
        bool moved;

        public GestureDetector(IOnGestureListener listener) { this.listener = listener; }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    downEvent = lastEvent = ev;
                    moved = false;
                    return listener.OnDown(ev);
                case MotionEventActions.Move:
                    if (downEvent == null) return false;
                    // Any move counts here, unlike Android, which ignores moves within the touch
                    // slop; OnShowPress and OnLongPress are never called in this stub.
                    moved = true;
                    bool scrolled = listener.OnScroll(downEvent, ev, lastEvent.X - ev.X, lastEvent.Y - ev.Y);
                    lastEvent = ev;
                    return scrolled;
                case MotionEventActions.Up:
                    if (downEvent == null) return false;
                    var down = downEvent;
                    downEvent = null;
                    if (!moved) return listener.OnSingleTapUp(ev);
                    float seconds = Math.Max(1, ev.EventTime - down.EventTime) / 1000f;
                    float vx = (ev.X - down.X) / seconds, vy = (ev.Y - down.Y) / seconds;
                    return (Math.Abs(vx) > MinimumFlingVelocity || Math.Abs(vy) > MinimumFlingVelocity) && listener.OnFling(down, ev, vx, vy);
                default:
                    downEvent = null;
                    return false;
            }
        }
    }

    public class Display : Java.Lang.Object
    {
        public int Width => Device.Current.Width;
        public int Height => Device.Current.Height;

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.Density = Device.Current.Density;
            outMetrics.WidthPixels = Width;
            outMetrics.HeightPixels = Height;
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Window : Java.Lang.Object, IWindowManager
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }

        public View DecorView { get; }
        public IWindowManager WindowManager => this;
        public Display DefaultDisplay => new Display();
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator
    {
        float GetInterpolation(float input);
    }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
