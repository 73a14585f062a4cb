// Stand-in for an Android phone: it runs the app's activities on one main thread, keeps their state, and is
// driven by typed commands (see ../../README.md); the console in stubs/Device and the tests both drive it.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn
{
    public class Device
    {
        const string GcmRegister = "com.google.android.c2dm.intent.REGISTER";
        const string GcmUnregister = "com.google.android.c2dm.intent.UNREGISTER";
        const string GcmRegistration = "com.google.android.c2dm.intent.REGISTRATION";
        const string GcmReceive = "com.google.android.c2dm.intent.RECEIVE";
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>Counts the pool work running for the app: work queued from the app's code carries this value.</summary>
        static int running;
        static readonly AsyncLocal<Device> AppWork = new AsyncLocal<Device>(change =>
        {
            if (!change.ThreadContextChanged || Thread.CurrentThread == Current?.mainThread) return;
            if (change.PreviousValue == null && change.CurrentValue != null) Interlocked.Increment(ref running);
            else if (change.PreviousValue != null && change.CurrentValue == null) Interlocked.Decrement(ref running);
        });

        internal readonly object Gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<Activity> stack = new List<Activity>();
        readonly Dictionary<View, Fragment> attached = new Dictionary<View, Fragment>();
        readonly SortedDictionary<int, Notification> notifications = new SortedDictionary<int, Notification>();
        readonly Dictionary<string, Preferences> preferences = new Dictionary<string, Preferences>();
        readonly StringBuilder notes = new StringBuilder();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly Type resources;
        Thread mainThread;

        public Device(Assembly app, string appFolder, string serverUrl, int width = 1080, int height = 1920, float density = 3)
        {
            App = app;
            AppFolder = appFolder;
            ServerUrl = serverUrl;
            Width = width;
            Height = height;
            Density = density;
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            resources = app.GetType(designer.FullName, true);
            foreach (var file in Directory.GetFiles(Path.Combine(appFolder, "Resources", "values"), "*.xml"))
                foreach (var element in XDocument.Load(file).Root.Elements())
                    values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element.Value.Trim();
            Manifest = new AppManifest(Path.Combine(appFolder, "Properties", "AndroidManifest.xml"));
            Receivers = app.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() != null).ToList();
        }

        public static Device Current { get; private set; }
        public Assembly App { get; }
        public string AppFolder { get; }
        /// <summary>Where every address that the device fetches goes, keeping its path: the news server stand-in.</summary>
        public string ServerUrl { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float Density { get; }
        public bool NetworkOn { get; set; } = true;
        public Exception Crash { get; private set; }
        public Action<string> Logger { get; set; }
        public Context AppContext { get; } = new Application();
        internal AppManifest Manifest { get; }
        internal List<Type> Receivers { get; }

        /// <summary>The phone's own storage: LocalApplicationData (XDG_DATA_HOME), beside the app's IsolatedStorage.</summary>
        public string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        public string AndroidId
        {
            get
            {
                string file = Path.Combine(DataFolder, "android_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(file).Trim();
            }
        }

        public Activity TopActivity
        {
            get { lock (Gate) return stack.LastOrDefault(a => !a.IsFinishing); }
        }

        /// <summary>Starts the app's launcher activity, on this thread as the main thread, and settles.</summary>
        public string Launch()
        {
            Current = this;
            mainThread = Thread.CurrentThread;
            AppWork.Value = this;
            var launcher = App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Command(() => StartActivity(new Intent(AppContext, launcher).AddFlags(ActivityFlags.NewTask)));
            Settle();
            return Screen();
        }

        /// <summary>Runs one command of the device's list, settles, and returns the screen.</summary>
        public string Run(string line)
        {
            AppWork.Value = this;
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "screen";
            string arg = words.Length > 1 ? words[1] : null;
            string rest = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries).Skip(1).FirstOrDefault();
            Command(() =>
            {
                if (Blocked(verb)) return;
                switch (verb)
                {
                    case "tap": Tap(arg); break;
                    case "item": OnList<AdapterView>(arg, list => ItemClick((AbsListView)list, int.Parse(words[2]))); break;
                    case "scroll": OnList<AbsListView>(arg, list => list.ScrollTo(list.Rows.Count)); break;
                    case "refresh": OnList<SwipeRefreshLayout>(arg, layout => layout.OnRefresh()); break;
                    case "type": OnList<EditText>(arg, edit => { edit.Text = words.Length > 2 ? words[2] : ""; TopActivity.CurrentFocus = edit; }); break;
                    case "enter": OnList<EditText>(arg, edit => edit.OnEditorAction()); break;
                    case "swipe": Swipe(arg == "right"); break;
                    case "press": Press(rest); break;
                    case "back": Back(); break;
                    case "rotate": Rotate(); break;
                    case "network": NetworkOn = arg == "on"; break;
                    case "push": SendBroadcast(new Intent(GcmReceive).PutExtra("alert", rest)); break;
                    case "open": Open(int.Parse(arg)); break;
                    case "screen": break;
                    default: Note("unknown command: " + line); break;
                }
            });
            Settle();
            return Screen();
        }

        /// <summary>A dialog on top takes the touches that the screen under it would get.</summary>
        bool Blocked(string verb)
        {
            var dialog = TopActivity?.Dialogs.LastOrDefault();
            if (dialog == null || !new[] { "tap", "item", "scroll", "refresh", "type", "enter", "swipe" }.Contains(verb)) return false;
            Note("the dialog \"" + dialog.Title + "\" is in the way");
            return true;
        }

        void Command(Action action)
        {
            if (Crash != null) return;
            try { action(); }
            catch (Exception e) { CrashWith(e); }
        }

        /// <summary>
        /// Android ends the process on an uncaught exception. Here the device instead keeps the
        /// exception in Crash and empties its activities and queue, and Command then runs nothing
        /// more.
        /// </summary>
        void CrashWith(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            lock (Gate)
            {
                Crash = e;
                stack.Clear();
                queue.Clear();
            }
        }

        internal void Post(Action action)
        {
            lock (Gate) queue.Enqueue(action);
        }

        internal void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == mainThread) action();
            else Post(action);
        }

        /// <summary>Runs the main thread's queue until it is empty and no work of the app's is queued or running.</summary>
        public void Settle(int quietMilliseconds = 60, int capMilliseconds = 10000)
        {
            var cap = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (cap.ElapsedMilliseconds < capMilliseconds)
            {
                Action next = null;
                lock (Gate) if (queue.Count > 0) next = queue.Dequeue();
                if (next != null)
                {
                    Command(next);
                    quiet.Restart();
                }
                else if (Volatile.Read(ref running) > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    quiet.Restart();
                    Thread.Sleep(2);
                }
                else if (quiet.ElapsedMilliseconds >= quietMilliseconds) return;
                else Thread.Sleep(2);
            }
        }

        internal void Log(string message) => Logger?.Invoke(message);

        internal void Note(string line)
        {
            lock (Gate) notes.AppendLine(line);
        }

        // ---- activities, services, receivers

        internal void StartActivity(Intent intent)
        {
            if (intent.ComponentType == null)
            {
                OtherApp(intent);
                return;
            }
            Post(() =>
            {
                // ClearTop is the only flag acted on: the matching activity and those above it are
                // dropped and a new instance is made. SingleTop, ReorderToFront and NewTask are
                // ignored, where Android would hand the intent to a running instance or bring it
                // forward.
                if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
                {
                    lock (Gate)
                    {
                        int i = stack.FindIndex(a => a.GetType() == intent.ComponentType && !a.IsFinishing);
                        if (i >= 0)
                        {
                            foreach (var cleared in stack.Skip(i)) cleared.IsFinishing = true;
                            stack.RemoveRange(i, stack.Count - i);
                        }
                    }
                }
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
                activity.Intent = intent;
                lock (Gate) stack.Add(activity);
                activity.PerformCreate(null);
                Post(() =>
                {
                    if (!activity.IsFinishing) activity.OnWindowFocusChanged(true);
                });
            });
        }

        internal void Finish(Activity activity) => Post(() =>
        {
            lock (Gate) stack.Remove(activity);
        });

        /// <summary>Browser, mail, dialer and the share chooser; no app here handles other schemes.</summary>
        void OtherApp(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            string what;
            if (intent.Action == Intent.ActionChooser) what = "share chooser \"" + intent.GetStringExtra(Intent.ExtraTitle) + "\":" + Extras(intent.Target);
            else if (intent.Action == Intent.ActionView && (scheme == "http" || scheme == "https")) what = "browser " + intent.Data;
            else if (intent.Action == Intent.ActionCall && scheme == "tel")
            {
                if (!Manifest.UsesPermissions.Contains("android.permission.CALL_PHONE"))
                    throw new Java.Lang.SecurityException("Permission Denial: " + intent + " requires android.permission.CALL_PHONE");
                what = "dialer " + intent.Data;
            }
            else if (intent.Action == Intent.ActionSend) what = "mail" + Extras(intent);
            else throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Note("intent: " + what);
        }

        static string Extras(Intent intent)
        {
            var sb = new StringBuilder();
            foreach (var key in intent.Extras?.KeySet() ?? new string[0])
            {
                string value = Regex.Replace(intent.Extras.Get(key)?.ToString() ?? "", @"\s*\n\s*", " / ");
                sb.Append(' ').Append(key.Substring(key.LastIndexOf('.') + 1).ToLowerInvariant()).Append('=').Append(Cut(value, 300));
            }
            return sb.ToString();
        }

        internal ComponentName StartService(Intent intent)
        {
            if (intent.Action == GcmRegister || intent.Action == GcmUnregister)
            {
                Post(() => Gcm(intent));
                return new ComponentName("com.google.android.gsf");
            }
            if (intent.ComponentType == null) return null;
            var service = (Service)Activator.CreateInstance(intent.ComponentType);
            (service as IntentService)?.HandleIntent(intent);
            return new ComponentName(intent.ComponentType.FullName);
        }

        /// <summary>Stand-in for Google's push service: a registration answers with a new id, an unregistration with "unregistered".</summary>
        void Gcm(Intent request)
        {
            var reply = new Intent(GcmRegistration);
            if (request.Action == GcmRegister) reply.PutExtra("registration_id", "APA91" + Guid.NewGuid().ToString("N"));
            else reply.PutExtra("unregistered", Manifest.Package);
            SendBroadcast(reply);
        }

        internal void SendBroadcast(Intent intent) => Post(() =>
        {
            // Receivers are matched on the action alone. A receiver's Permission and its filter's
            // Categories, which Android checks, are not looked at.
            foreach (var type in Receivers.Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(AppContext, intent);
        });

        internal void Notify(int id, Notification notification)
        {
            lock (Gate) notifications[id] = notification;
            Note("notification " + id + ": " + notification.Title + " / " + notification.Text + (notification.Sound != null ? " (sound)" : ""));
        }

        void Open(int id)
        {
            Notification notification;
            lock (Gate)
            {
                if (!notifications.TryGetValue(id, out notification)) { Note("no notification " + id); return; }
                if (notification.AutoCancel) notifications.Remove(id);
            }
            if (notification.ContentIntent != null) StartActivity(notification.ContentIntent.Intent);
        }

        internal void AttachFragment(FragmentActivity activity, int containerId, Fragment fragment)
        {
            // Android throws IllegalArgumentException with this message, while this stub throws
            // its base class, RuntimeException.
            if (!(activity.FindViewById(containerId) is ViewGroup container))
                throw new Java.Lang.RuntimeException("No view found for id 0x" + containerId.ToString("x") + " for fragment " + fragment.GetType().Name);
            if (attached.TryGetValue(container, out var old)) old.Activity = null;
            container.RemoveAllViews();
            attached[container] = fragment;
            fragment.Activity = activity;
            var view = fragment.OnCreateView(activity.LayoutInflater, container, null);
            fragment.View = view;
            if (view != null) container.AddView(view);
            fragment.OnViewAttached();
            fragment.OnActivityCreated(null);
        }

        // ---- the app's resources, preferences and network

        FieldInfo ResourceField(string kind, string name) => resources.GetNestedType(kind)?.GetField(name ?? "");

        /// <summary>The id of a resource by its name; "list" is the framework's @android:id/list.</summary>
        internal int ResourceId(string kind, string name)
        {
            if (kind == "Id" && name == "list") return Android.Resource.Id.List;
            var field = ResourceField(kind, name);
            if (field == null) throw new Resources.NotFoundException(kind + " " + name);
            return (int)field.GetValue(null);
        }

        internal string ResourceName(string kind, int id)
        {
            if (kind == "Id" && id == Android.Resource.Id.List) return "list";
            var field = resources.GetNestedType(kind)?.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
            if (field == null) throw new Resources.NotFoundException(kind + " 0x" + id.ToString("x"));
            return field.Name;
        }

        internal string Values(string kind, string name) =>
            values.TryGetValue(kind + "/" + name, out var value) ? value : throw new Resources.NotFoundException(kind + " " + name);

        internal ISharedPreferences Preferences(string name)
        {
            lock (Gate)
            {
                if (!preferences.TryGetValue(name, out var prefs))
                    preferences[name] = prefs = new Preferences(Path.Combine(DataFolder, "shared_prefs", name + ".json"));
                return prefs;
            }
        }

        /// <summary>Every address goes to the news server stand-in, keeping its path.</summary>
        internal byte[] Fetch(string url)
        {
            if (!NetworkOn || ServerUrl == null) throw new Java.IO.IOException("Unable to resolve host: no network");
            var address = ServerUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
            using var response = Http.Send(new HttpRequestMessage(HttpMethod.Get, address));
            if (!response.IsSuccessStatusCode) throw new Java.IO.IOException((int)response.StatusCode + " " + url);
            using var body = new MemoryStream();
            response.Content.ReadAsStream().CopyTo(body);
            return body.ToArray();
        }

        internal View Inflate(Context context, int layoutId)
        {
            string file = Path.Combine(AppFolder, "Resources", "layout", ResourceName("Layout", layoutId) + ".axml");
            return Create(context, XDocument.Load(file).Root);
        }

        View Create(Context context, XElement element)
        {
            string name = element.Name.LocalName;
            // A dotted name is matched ignoring case, unlike Android. An unknown name ends in
            // InvalidOperationException from First, where Android throws InflateException.
            var type = name.Contains('.')
                ? typeof(View).Assembly.GetTypes().Concat(App.GetTypes()).First(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + name)).First(t => t != null);
            var view = (View)Activator.CreateInstance(type, context);
            string Attr(string attribute) => (string)element.Attribute(AndroidNs + attribute);
            // Only id, tag, text, src, checked, visibility and the two layout sizes are read.
            // Every other attribute Android would apply is dropped.
            string id = Attr("id");
            if (id != null) view.Id = ResourceId("Id", id.Substring(id.IndexOf('/') + 1));
            if (Attr("tag") != null) view.Tag = Attr("tag");
            if (view is TextView text && Attr("text") != null) text.Text = Attr("text").StartsWith("@string/") ? Values("string", Attr("text").Substring(8)) : Attr("text");
            if (view is ImageView image && Attr("src")?.StartsWith("@drawable/") == true) image.SetImageResource(ResourceId("Drawable", Attr("src").Substring(10)));
            if (view is CompoundButton button) button.Checked = Attr("checked") == "true";
            if (Attr("visibility") != null) view.Visibility = Attr("visibility") == "gone" ? ViewStates.Gone : Attr("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(Attr("layout_width")), Size(Attr("layout_height")));
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(context, child));
            return view;
        }

        int Size(string value) => value switch
        {
            null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            _ => (int)(float.Parse(Regex.Match(value, @"[\d.]+").Value, System.Globalization.CultureInfo.InvariantCulture) * (value.EndsWith("px") ? 1 : Density))
        };

        // ---- commands

        IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            // A pager shows only its current screen.
            var screen = view.GetType().GetProperty("CurrentScreen");
            if (view is ViewGroup group && !(view is AbsListView))
                foreach (var child in screen != null ? new[] { group.GetChildAt((int)screen.GetValue(view)) } : group.Children.ToArray())
                    foreach (var shown in Shown(child)) yield return shown;
        }

        View FindShown(string idName)
        {
            var activity = TopActivity;
            if (activity == null) return null;
            if (idName != "list" && ResourceField("Id", idName) == null) return null;
            int id = ResourceId("Id", idName);
            return activity.Popups.ToArray().SelectMany(p => Shown(p.ContentView)).Concat(Shown(activity.Window.DecorView)).FirstOrDefault(v => v.Id == id);
        }

        void OnList<T>(string idName, Action<T> action) where T : View
        {
            if (FindShown(idName) is T view) action(view);
            else Note("no " + typeof(T).Name + " " + idName + " on the screen");
        }

        void Tap(string idName)
        {
            var view = FindShown(idName);
            if (view == null) { Note("no view " + idName + " on the screen"); return; }
            (view as CompoundButton)?.Toggle();
            if (view is EditText) TopActivity.CurrentFocus = view;
            // As on a phone, a view that handles no clicks passes the click to its nearest ancestor that does.
            while (!view.Clickable && !(view is CompoundButton || view is EditText) && view.Parent != null) view = view.Parent;
            view.PerformClick();
        }

        void ItemClick(AbsListView list, int position)
        {
            if (position < 0 || position >= list.Rows.Count) { Note("no row " + position); return; }
            list.PerformItemClick(list.Rows[position], position, list.Adapter.GetItemId(position));
        }

        void Swipe(bool right)
        {
            var activity = TopActivity;
            float from = Width * (right ? 0.2f : 0.8f), to = Width * (right ? 0.8f : 0.2f), y = Height / 2f;
            long start = Environment.TickCount64;
            activity.DispatchTouchEvent(MotionEvent.Obtain(start, start, MotionEventActions.Down, from, y, 0));
            for (int step = 1; step <= 3; step++)
                activity.DispatchTouchEvent(MotionEvent.Obtain(start, start + step * 20, MotionEventActions.Move, from + (to - from) * step / 4, y, 0));
            activity.DispatchTouchEvent(MotionEvent.Obtain(start, start + 100, MotionEventActions.Up, to, y, 0));
        }

        void Press(string label)
        {
            var dialog = TopActivity?.Dialogs.LastOrDefault(d => !(d is ProgressDialog));
            var button = dialog?.Buttons.FirstOrDefault(b => string.Equals(b.Key, label, StringComparison.OrdinalIgnoreCase));
            if (button?.Key == null) { Note("no button " + label + " on the screen"); return; }
            // Android passes BUTTON_POSITIVE (-1), BUTTON_NEGATIVE (-2) or BUTTON_NEUTRAL (-3) by
            // each button's role. Here the first listed button gets -1 and every other one gets
            // -2.
            button.Value.Value?.Invoke(dialog, new DialogClickEventArgs(dialog.Buttons.IndexOf(button.Value) == 0 ? -1 : -2));
            dialog.Dismiss();
        }

        void Back()
        {
            var activity = TopActivity;
            if (activity == null) return;
            var popup = activity.Popups.LastOrDefault();
            if (popup != null) { popup.Dismiss(); return; }
            var dialog = activity.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Dismiss();
                return;
            }
            // The result of OnKeyDown is not looked at, so OnBackPressed runs unless the activity
            // is finishing. On Android, a handler that consumes the back key keeps onBackPressed
            // from running.
            activity.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
            if (!activity.IsFinishing) activity.OnBackPressed();
        }

        void Rotate()
        {
            var activity = TopActivity;
            var attribute = activity?.GetType().GetCustomAttribute<ActivityAttribute>();
            if (attribute == null || attribute.ScreenOrientation != ScreenOrientation.Unspecified) { Note("the screen stays as it is"); return; }
            (Width, Height) = (Height, Width);
            // Without Orientation in ConfigurationChanges, Android destroys and recreates the
            // activity, and it also needs ScreenSize to skip that. Here the width and height swap
            // and the activity is kept in every case.
            if (attribute.ConfigurationChanges.HasFlag(ConfigChanges.Orientation))
                activity.OnConfigurationChanged(new Configuration { Orientation = Width > Height ? Orientation.Landscape : Orientation.Portrait });
        }

        // ---- the screen as text

        public string Screen()
        {
            var sb = new StringBuilder();
            lock (Gate)
            {
                var activity = stack.LastOrDefault(a => !a.IsFinishing);
                if (Crash != null) sb.AppendLine("CRASH: " + Crash);
                if (activity == null) sb.AppendLine("(the app is not running)");
                else
                {
                    sb.AppendLine("== " + activity.GetType().Name + " ==");
                    Print(sb, activity.Window.DecorView, 0);
                    foreach (var popup in activity.Popups)
                    {
                        sb.AppendLine("popup:");
                        Print(sb, popup.ContentView, 1);
                    }
                    foreach (var progress in activity.Dialogs.OfType<ProgressDialog>())
                        sb.AppendLine("progress: " + progress.Title + " - " + progress.Message);
                    var dialog = activity.Dialogs.LastOrDefault(d => !(d is ProgressDialog));
                    if (dialog != null)
                        sb.AppendLine("dialog: " + dialog.Title + " - " + dialog.Message + string.Concat(dialog.Buttons.Select(b => " [" + b.Key + "]")));
                }
                sb.Append(notes);
                notes.Clear();
            }
            return sb.ToString();
        }

        void Print(StringBuilder sb, View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible) return;
            string line = Describe(view);
            if (line != null) sb.Append(' ', depth * 2).AppendLine(line);
            int inner = line != null ? depth + 1 : depth;
            if (view is WebView web && web.Html != null) sb.Append(' ', inner * 2).AppendLine("page: " + Cut(PageText(web.Html), 500));
            if (view is AbsListView list)
                for (int i = 0; i < list.Rows.Count; i++)
                    sb.Append(' ', inner * 2).AppendLine("row " + i + ": " + string.Join(" | ", Shown(list.Rows[i]).Select(Describe).Where(d => d != null)));
            else if (view is ViewGroup group)
                foreach (var child in group.Children) Print(sb, child, inner);
        }

        string Describe(View view)
        {
            var parts = new List<string>();
            if (view.Id != 0) parts.Add(ResourceName("Id", view.Id));
            var menu = view.GetType().GetProperty("IsMenuShowing");
            var screen = view.GetType().GetProperty("CurrentScreen");
            string text = (view as TextView)?.Text;
            if (parts.Count == 0 && string.IsNullOrEmpty(text) && menu == null && screen == null && !(view is WebView)) return null;
            parts.Add(view.GetType().Name);
            if (!string.IsNullOrEmpty(text)) parts.Add("\"" + text + "\"");
            if (view.Tag != null) parts.Add("tag=" + Cut(view.Tag.ToString(), 40));
            if (view is CompoundButton button) parts.Add(button.Checked ? "on" : "off");
            if (view is ImageView image && image.ImageResource != 0) parts.Add("img=" + ResourceName("Drawable", image.ImageResource));
            if (view is ImageView bitmapView && bitmapView.ImageBitmap != null) parts.Add("bitmap=" + bitmapView.ImageBitmap.Width + "x" + bitmapView.ImageBitmap.Height + " " + bitmapView.ImageBitmap.Url);
            if (view.BackgroundResource != 0) parts.Add("bg=" + ResourceName("Drawable", view.BackgroundResource));
            if (view.BackgroundColor != null) parts.Add("bg=" + view.BackgroundColor);
            if (view is WebView web) parts.Add("url=" + web.Url + " zoom=" + web.Settings.TextZoom);
            if (menu != null) parts.Add("menu " + ((bool)menu.GetValue(view) ? "open" : "closed"));
            if (screen != null) parts.Add("screen " + ((int)screen.GetValue(view) + 1) + " of " + ((ViewGroup)view).ChildCount);
            if (view is AbsListView list) parts.Add(list.Rows.Count + " rows");
            return string.Join(" ", parts);
        }

        static string PageText(string html)
        {
            string text = Regex.Replace(html, @"<(style|script)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " ")), @"\s+", " ").Trim();
            // A page of pictures alone shows their addresses.
            return text.Length > 0 ? text : string.Join(" ", Regex.Matches(html, @"<img[^>]*\ssrc=[""']([^""']*)").Select(m => "[image " + System.Net.WebUtility.HtmlDecode(m.Groups[1].Value) + "]"));
        }

        static string Cut(string text, int length) => text.Length <= length ? text : text.Substring(0, length) + "...";
    }

    /// <summary>The installed package, as its manifest declares it.</summary>
    class AppManifest
    {
        public AppManifest(string file)
        {
            var root = XDocument.Load(file).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Package = (string)root.Attribute("package");
            UsesPermissions = root.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")).ToList();
            Permissions = root.Elements("permission").Select(e => (string)e.Attribute(android + "name")).ToList();
        }

        public string Package { get; }
        public List<string> UsesPermissions { get; }
        public List<string> Permissions { get; }
    }

    /// <summary>Shared preferences, kept as one JSON file in the device's data folder.</summary>
    class Preferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        public Preferences(string file)
        {
            this.file = file;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue)
        {
            lock (values) return values.TryGetValue(key, out var value) ? value : defValue;
        }

        /// <summary>
        /// Edit gives back the preferences themselves, so each PutString is seen by GetString
        /// before Commit. Android keeps edits in a separate editor until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (values) values[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (values)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
            // A failed write throws here, while Android's commit returns false instead.
            return true;
        }
    }
}
