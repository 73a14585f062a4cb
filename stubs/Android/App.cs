// Stand-in for Android and the support library v4: Android.App, Android.Support.V4.App, .Widget and .View,
// as far as the app uses them.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }
    [Flags] public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    public class Application : ContextWrapper
    {
        public static Context Context => Device.Current?.AppContext;
    }

    public class Activity : ContextThemeWrapper, View.IOnCreateContextMenuListener
    {
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<PopupWindow> Popups = new List<PopupWindow>();

        public Activity() { Window = new Window(this); }

        public Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public Window Window { get; }
        public IWindowManager WindowManager => Window;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public View CurrentFocus { get; internal set; }
        internal string Title { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev) || OnTouchEvent(ev);

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        /// <summary>
        /// This always returns true and never throws. Android throws AndroidRuntimeException when
        /// it is called after SetContentView.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        public void SetTitle(int titleId) => Title = GetString(titleId);

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public virtual void SetContentView(View view)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action) => Device.RunOnUiThread(action);

        public virtual void Finish()
        {
            IsFinishing = true;
            Device.Finish(this);
        }
    }

    public class Service : ContextWrapper { }

    /// <summary>Handles each intent it is started with on a worker thread.</summary>
    public abstract class IntentService : Service
    {
        protected IntentService() { }
        protected IntentService(string name) { }

        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>
        /// Intents run at the same time on the thread pool, in no fixed order. Android's
        /// IntentService handles them one at a time, in order, on one worker thread.
        /// </summary>
        internal void HandleIntent(Intent intent) => ThreadPool.QueueUserWorkItem(_ => OnHandleIntent(intent));
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// This is a fixed 64. Android reports this device's heap limit per app, in megabytes.
        /// </summary>
        public int MemoryClass => 64;
    }

    public class Dialog : Java.Lang.Object
    {
        internal Dialog(Context context) { Context = context; }

        internal Context Context { get; }
        internal string Title { get; set; }
        internal string Message { get; set; }
        internal bool Cancelable { get; set; } = true;
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
        public bool IsShowing { get; private set; }

        public void SetIcon(int iconId) { }
        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;

        public void Show()
        {
            var owner = (Activity)Context;
            lock (Device.Current.Gate) if (!owner.Dialogs.Contains(this)) owner.Dialogs.Add(this);
            IsShowing = true;
        }

        public void Dismiss()
        {
            IsShowing = false;
            lock (Device.Current.Gate) ((Activity)Context).Dialogs.Remove(this);
        }
    }

    public class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context) { }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetIcon(int iconId) => this;
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, handler, 0);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton(text, handler, 1);
            /// <summary>
            /// Every call returns the same dialog, where Android builds a new one each time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }

            Builder AddButton(string text, EventHandler<DialogClickEventArgs> handler, int order)
            {
                dialog.Buttons.RemoveAll(b => b.Key == text);
                dialog.Buttons.Insert(Math.Min(order, dialog.Buttons.Count), new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
                return this;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }
        public void SetMessage(string message) => Message = message;
        public void SetCanceledOnTouchOutside(bool cancel) { }
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal Intent Intent { get; private set; }

        /// <summary>
        /// The request code and flags are ignored, and each call gives its own PendingIntent. On
        /// Android, calls with the same request code and UpdateCurrent share one, and it takes the
        /// newest extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public class Notification : Java.Lang.Object
    {
        public Android.Net.Uri Sound { get; set; }
        internal string Title { get; set; }
        internal string Text { get; set; }
        internal PendingIntent ContentIntent { get; set; }
        internal bool AutoCancel { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification) => Device.Current.Notify(id, notification);
    }
}

namespace Android.Support.V4.App
{
    using Android.App;
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public View View { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        internal virtual void OnViewAttached() { }
    }

    /// <summary>Binds its adapter to the @android:id/list of its view and hands item clicks to OnListItemClick.</summary>
    public class ListFragment : Fragment
    {
        IListAdapter adapter;

        public IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                if (ListView != null) ListView.Adapter = value;
            }
        }

        public ListView ListView => View?.FindViewById(Android.Resource.Id.List) as ListView;

        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        internal override void OnViewAttached()
        {
            var list = ListView;
            if (list != null) list.ItemClick += (sender, e) => OnListItemClick(list, e.View, e.Position, e.Id);
        }
    }

    public class FragmentActivity : Activity
    {
        public FragmentManager SupportFragmentManager => new FragmentManager(this);
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;

        internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);

        public Fragment GetFragment(Bundle bundle, string key) => bundle.Values.TryGetValue(key, out var fragment) ? fragment as Fragment : null;

        public void PutFragment(Bundle bundle, string key, Fragment fragment)
        {
            if (fragment == null) throw new Java.Lang.RuntimeException("Fragment is not currently in the FragmentManager");
            bundle.Values[key] = fragment;
        }
    }

    /// <summary>Commit queues the change on the main thread, as Android does.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly List<KeyValuePair<int, Fragment>> replacements = new List<KeyValuePair<int, Fragment>>();

        internal FragmentTransaction(FragmentActivity activity) { this.activity = activity; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replacements.Add(new KeyValuePair<int, Fragment>(containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            Device.Current.Post(() =>
            {
                foreach (var pair in replacements) Device.Current.AttachFragment(activity, pair.Key, pair.Value);
            });
            // This is always 0. Android returns a negative number when the transaction is not on
            // the back stack.
            return 0;
        }
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetNumber(int number) => this;
            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public event EventHandler Refresh;
        public bool Refreshing { get; set; }

        public void SetColorSchemeResources(params int[] colorResIds) { }

        internal void OnRefresh() => Refresh?.Invoke(this, EventArgs.Empty);
    }
}

namespace Android.Support.V4.View
{
    using System;

    public class ViewPager : Android.Views.ViewGroup
    {
        public ViewPager(Context context) : base(context) { }

        public class PageScrollStateChangedEventArgs : EventArgs { }
        public class PageScrolledEventArgs : EventArgs { }
        public class PageSelectedEventArgs : EventArgs { }
    }
}
