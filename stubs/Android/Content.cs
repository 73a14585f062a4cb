// Stand-in for Android: Android.Content, Android.Content.PM and Android.Content.Res, as far as the app uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using StandIn;

namespace Android.Content
{
    /// <summary>Every context of the app reaches the one device it runs on.</summary>
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        internal Device Device => StandIn.Device.Current;

        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            ActivityService => new Android.App.ActivityManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            NotificationService => new Android.App.NotificationManager(),
            _ => null
        };

        /// <summary>
        /// The mode is ignored in this stub, unlike Android, which checks it.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Preferences(name);
        public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager(Device);
        public Android.Content.Res.Resources Resources => new Android.Content.Res.Resources(Device);
        public ContentResolver ContentResolver => new ContentResolver();
        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager(Device);
        public string PackageName => Device.Manifest.Package;
        public string GetString(int resId) => Resources.GetString(resId);
        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent);
        public virtual ComponentName StartService(Intent service) => Device.StartService(service);
        public virtual void SendBroadcast(Intent intent) => Device.SendBroadcast(intent);
    }

    public class ContextWrapper : Context { }

    public class ContentResolver : Java.Lang.Object { }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string className) { ClassName = className; }
        public string ClassName { get; }
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ReorderToFront = 0x20000, ClearTop = 0x4000000, NewTask = 0x10000000, SingleTop = 0x20000000 }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionAnswer = "android.intent.action.ANSWER";
        public const string ActionAttachData = "android.intent.action.ATTACH_DATA";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context is ignored here, while Android takes the component's package name from it.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The class this intent starts, when it names one.</summary>
        public Type ComponentType { get; internal set; }
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        internal Intent Target { get; private set; }
        /// <summary>
        /// Gives the intent's own bundle, so edits to it change the intent. Android's getExtras
        /// returns a copy.
        /// </summary>
        public Bundle Extras => extras;

        public Intent SetAction(string action) { Action = action; return this; }
        /// <summary>
        /// Each setter keeps the other's value here. On Android, SetData clears the type and
        /// SetType clears the data.
        /// </summary>
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        Intent Put(string name, object value)
        {
            (extras ??= new Bundle()).Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtras(Bundle bundle)
        {
            foreach (var pair in bundle.Values) Put(pair.Key, pair.Value);
            return this;
        }

        public string GetStringExtra(string name) => extras != null && extras.Values.TryGetValue(name, out var value) ? value as string : null;

        /// <summary>
        /// The target goes to Target rather than to ExtraIntent as on Android, and a null title is
        /// still put, which Android skips.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { Target = target }.PutExtra(ExtraTitle, title);

        public override string ToString() => "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (ComponentType != null ? " cmp=" + ComponentType.Name : "") + " }";
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    [Flags]
    public enum PackageInfoFlags { Receivers = 2, Permissions = 4096 }

    public class PermissionInfo : Java.Lang.Object
    {
        public string Name { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public IList<string> RequestedPermissions { get; set; }
        public IList<PermissionInfo> Permissions { get; set; }
        public IList<ActivityInfo> Receivers { get; set; }
    }

    /// <summary>Reads the installed package: the manifest's permissions and the receivers its attributes declare.</summary>
    public class PackageManager : Java.Lang.Object
    {
        readonly Device device;

        internal PackageManager(Device device) { this.device = device; }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The flags are ignored, so permissions and receivers are always filled in. Android
            // fills them only when their flags are given.
            if (packageName != device.Manifest.Package) throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                RequestedPermissions = device.Manifest.UsesPermissions,
                Permissions = device.Manifest.Permissions.Select(p => new PermissionInfo { Name = p }).ToList(),
                Receivers = device.Receivers.Select(r => new ActivityInfo { Name = r.FullName, Permission = r.GetCustomAttributes(typeof(BroadcastReceiverAttribute), false).Cast<BroadcastReceiverAttribute>().FirstOrDefault()?.Permission }).ToList()
            };
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; }
    }

    public partial class Resources : Java.Lang.Object
    {
        readonly Device device;

        internal Resources(Device device) { this.device = device; }

        public string GetString(int id) => device.Values("string", device.ResourceName("String", id));

        /// <summary>A dimension in dp, sp or px, in pixels of this screen.</summary>
        public int GetDimensionPixelSize(int id)
        {
            string value = device.Values("dimen", device.ResourceName("Dimension", id));
            float number = float.Parse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture);
            // Every unit but px is scaled by Density, so sp, pt, in and mm all count as dp, and a
            // px value is truncated. Android scales each unit its own way and rounds.
            return (int)(value.EndsWith("px") ? number : number * device.Density + 0.5f);
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        readonly Device device;

        internal AssetManager(Device device) { this.device = device; }

        public Stream Open(string fileName)
        {
            string path = Path.Combine(device.AppFolder, "Assets", fileName);
            // For a missing asset Android throws FileNotFoundException, a subclass of IOException.
            if (!File.Exists(path)) throw new Java.IO.IOException(fileName);
            return File.OpenRead(path);
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string name) : base("Resource not found: " + name) { }
        }
    }
}
