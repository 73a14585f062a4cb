// Stand-in for Android: the Java.* types of Xamarin's binding that the app uses.
using System.Collections.Generic;
using System.IO;

namespace Java.Lang
{
    /// <summary>The root of every Android object; wraps plain strings and numbers as Java would box them.</summary>
    public class Object : System.IDisposable
    {
        readonly object value;

        public Object() { }
        Object(object value) { this.value = value; }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);
        public static implicit operator Object(int value) => new Object(value);
        public static explicit operator string(Object value) => value?.value as string ?? value?.ToString();

        public override string ToString() => value != null ? value.ToString() : base.ToString();
        public void Dispose() { }
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message) { }
    }

    public interface ICharSequence { }

    public class StackTraceElement : Object
    {
        public int LineNumber { get; internal set; }
    }

    public class Thread : Object
    {
        public static Thread CurrentThread() => new Thread();

        /// <summary>Element 0 is GetStackTrace itself, as on Java, then its callers.</summary>
        public StackTraceElement[] GetStackTrace()
        {
            var list = new List<StackTraceElement> { new StackTraceElement() };
            foreach (var frame in new System.Diagnostics.StackTrace(true).GetFrames())
                list.Add(new StackTraceElement { LineNumber = frame.GetFileLineNumber() });
            while (list.Count < 4) list.Add(new StackTraceElement());
            return list.ToArray();
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly string spec;

        public URL(string spec) { this.spec = spec; }

        /// <summary>Fetches through the device's network: the news server stand-in, keeping the path.</summary>
        public Stream OpenStream() => new MemoryStream(StandIn.Device.Current.Fetch(spec));
    }
}

namespace Org.Json
{
    internal static class NamespaceOnly { }
}

namespace Com.Squareup.Picasso
{
    internal static class NamespaceOnly { }
}
