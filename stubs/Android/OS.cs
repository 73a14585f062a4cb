// Stand-in for Android: Android.OS, Android.Util, Android.Net, Android.Provider, Android.Media,
// Android.Text and Android.Runtime, as far as the app uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int List = 16908298;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Froyo = 8, HoneycombMr1 = 12, IceCreamSandwichMr1 = 15, JellyBean = 16, Kitkat = 19, Lollipop = 21 }

    public static class Build
    {
        /// <summary>
        /// Model, SdkInt and Release are fixed values in this stub and are not read from a device.
        /// </summary>
        public static string Model => "Stand-in Phone";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Lollipop;
            public static string Release => "5.0";
        }
    }

    public interface IBinder { }

    /// <summary>Keeps values by key, fragments included, as the app saves and restores them.</summary>
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => Values.Keys;

        public Java.Lang.Object Get(string key)
        {
            Values.TryGetValue(key, out var value);
            // Android returns the stored object, while this stub turns a string array into one
            // comma-joined string and any other non-Android value into its ToString text.
            return value switch { null => null, Java.Lang.Object o => o, string[] a => string.Join(",", a), _ => value.ToString() };
        }
    }

    /// <summary>OnPreExecute on the caller, DoInBackground on the pool, OnPostExecute queued on the main thread.</summary>
    public abstract class AsyncTask : Java.Lang.Object
    {
        protected virtual void OnPreExecute() { }
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);
        protected virtual void OnPostExecute(Java.Lang.Object result) { }

        /// <summary>
        /// By default Android runs tasks one at a time on one background thread and throws on a
        /// second Execute of the same task, while here each call goes to the thread pool with no
        /// check.
        /// </summary>
        public AsyncTask Execute(params Java.Lang.Object[] parms)
        {
            OnPreExecute();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var result = DoInBackground(parms);
                Device.Current.Post(() => OnPostExecute(result));
            });
            return this;
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public static class Log
    {
        static int Write(string level, string tag, string message)
        {
            Device.Current?.Log($"{level}/{tag}: {message}");
            // Returns 0, where Android returns the number of bytes written.
            return 0;
        }

        public static int Debug(string tag, string message) => Write("D", tag, message);
        public static int Info(string tag, string message) => Write("I", tag, message);
        public static int Warn(string tag, string message) => Write("W", tag, message);
        public static int Error(string tag, string message) => Write("E", tag, message);
        public static int Verbose(string tag, string message) => Write("V", tag, message);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    /// <summary>Keeps entries up to a size budget, dropping the least recently used ones.</summary>
    public class LruCache : Java.Lang.Object
    {
        readonly int maxSize;
        int size;
        readonly List<KeyValuePair<string, Java.Lang.Object>> entries = new List<KeyValuePair<string, Java.Lang.Object>>();

        public LruCache(int maxSize) { this.maxSize = maxSize; }

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
        protected virtual void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue) { }

        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            lock (entries)
            {
                // Keys match by their ToString text rather than by equals as in Android.
                int i = entries.FindIndex(e => e.Key == key.ToString());
                if (i < 0) return null;
                var entry = entries[i];
                entries.RemoveAt(i);
                entries.Add(entry);
                return entry.Value;
            }
        }

        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            lock (entries)
            {
                int i = entries.FindIndex(e => e.Key == key.ToString());
                Java.Lang.Object old = null;
                if (i >= 0)
                {
                    old = entries[i].Value;
                    size -= SizeOf(key, old);
                    entries.RemoveAt(i);
                }
                entries.Add(new KeyValuePair<string, Java.Lang.Object>(key.ToString(), value));
                size += SizeOf(key, value);
                if (old != null) EntryRemoved(false, key, old, value);
                while (size > maxSize && entries.Count > 0)
                {
                    var eldest = entries[0];
                    entries.RemoveAt(0);
                    size -= SizeOf(eldest.Key, eldest.Value);
                    EntryRemoved(true, eldest.Key, eldest.Value, null);
                }
                return old;
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnectedOrConnecting => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Null while the device's network is off.</summary>
        public NetworkInfo ActiveNetworkInfo => Device.Current.NetworkOn ? new NetworkInfo() : null;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Gives null for any setting other than the Android ID.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Device.Current.AndroidId : null;
        }
    }

    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                /// <summary>Stores the picture in the device's data folder and returns its content address.</summary>
                public static string InsertImage(Android.Content.ContentResolver cr, Android.Graphics.Bitmap source, string title, string description)
                {
                    if (source.IsRecycled) throw new InvalidOperationException("Can't compress a recycled bitmap");
                    string folder = Path.Combine(Device.Current.DataFolder, "Pictures");
                    Directory.CreateDirectory(folder);
                    string name = Regex.Replace(title ?? "image", @"[^\w\- ]", "_") + ".jpg";
                    // The source's encoded bytes are written unchanged under a .jpg name, while
                    // Android compresses the bitmap to JPEG.
                    File.WriteAllBytes(Path.Combine(folder, name), source.Data);
                    Device.Current.Log("MediaStore: saved Pictures/" + name);
                    return "content://media/external/images/media/" + name;
                }
            }
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLower() + "_sound");
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public static class Html
    {
        /// <summary>
        /// Holds the tag-stripped text from FromHtml, and unlike Android, br tags give no line
        /// breaks and no styling spans are kept.
        /// </summary>
        class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string text;
            public Spanned(string text) { this.text = text; }
            public override string ToString() => text;
        }

        /// <summary>Keeps the text of the markup, without its tags.</summary>
        public static ISpanned FromHtml(string source) => new Spanned(System.Net.WebUtility.HtmlDecode(Regex.Replace(source ?? "", "<[^>]*>", "")));
    }
}

namespace Android.Locations { internal static class NamespaceOnly { } }
namespace Android.Hardware { internal static class NamespaceOnly { } }
namespace Android.Preferences { internal static class NamespaceOnly { } }
namespace Android.Graphics.Drawables.Shapes { internal static class NamespaceOnly { } }
namespace Android.Support.V4.Graphics.Drawable { internal static class NamespaceOnly { } }
