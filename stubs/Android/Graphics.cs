// Stand-in for Android and Picasso: Android.Graphics, its Drawables, and Square.Picasso, as far as the app uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using StandIn;

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Red => new Color(255, 0, 0);
        public static Color Gray => new Color(136, 136, 136);

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Unlike Android, color names such as red are not accepted, and a non-hex string makes
            // Convert throw FormatException instead of IllegalArgumentException.
            uint value = Convert.ToUInt32(colorString.TrimStart('#'), 16);
            if (colorString.Length == 7) value |= 0xFF000000;
            return new Color((int)(value >> 16) & 255, (int)(value >> 8) & 255, (int)value & 255, (int)(value >> 24));
        }

        public override string ToString() => $"#{R:X2}{G:X2}{B:X2}";
    }

    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
    }

    public class Typeface : Java.Lang.Object
    {
        internal string Path { get; private set; }

        /// <summary>Fails for a font that the app's assets do not hold, as Android does.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            try { mgr.Open(path).Dispose(); }
            catch (Java.IO.IOException) { throw new Java.Lang.RuntimeException("native typeface cannot be made"); }
            return new Typeface { Path = path };
        }
    }

    /// <summary>A picture: its size, read from the image's header, and the encoded bytes it came from.</summary>
    public class Bitmap : Java.Lang.Object
    {
        public enum Config { Argb8888 }

        internal Bitmap(int width, int height, byte[] data, string url) { Width = width; Height = height; Data = data; Url = url; }

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public bool IsRecycled { get; private set; }
        internal byte[] Data { get; }
        internal string Url { get; set; }

        /// <summary>
        /// Recycle only sets the flag here, while Android also frees the pixel memory.
        /// </summary>
        public void Recycle() => IsRecycled = true;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, new byte[0], null);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height) throw new ArgumentException("x + width must be <= bitmap.width()");
            // A crop keeps the source's whole encoded bytes rather than the cropped pixels.
            return x == 0 && y == 0 && width == source.Width && height == source.Height ? source : new Bitmap(width, height, source.Data, source.Url);
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Reads a PNG, GIF or JPEG header; anything else is no picture, and gives null.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return DecodeByteArray(copy.ToArray());
        }

        /// <summary>
        /// Only the size is read and no pixels are decoded, and formats that Android also decodes,
        /// such as WebP and BMP, give null.
        /// </summary>
        internal static Bitmap DecodeByteArray(byte[] d)
        {
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new Bitmap(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23], d, null);
            if (d.Length > 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
                return new Bitmap(d[6] | d[7] << 8, d[8] | d[9] << 8, d, null);
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) return null;
                    int marker = d[i + 1], length = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new Bitmap(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6], d, null);
                    i += 2 + length;
                }
            }
            return null;
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal float[] Values = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public void GetValues(float[] values) => Array.Copy(Values, values, 9);
    }

    /// <summary>Keeps the transformation that is applied to it; it draws nothing.</summary>
    public class Canvas : Java.Lang.Object
    {
        readonly Matrix matrix = new Matrix();

        public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; }

        public int Width { get; }
        public int Height { get; }
        /// <summary>
        /// Unlike Android, whose Canvas.Matrix returns a copy, this gives the live matrix, so
        /// changing it changes the canvas.
        /// </summary>
        public Matrix Matrix => matrix;

        public void Translate(float dx, float dy)
        {
            var m = matrix.Values;
            m[2] += m[0] * dx + m[1] * dy;
            m[5] += m[3] * dx + m[4] * dy;
        }

        /// <summary>Scales about the pivot point (px, py).</summary>
        public void Scale(float sx, float sy, float px, float py)
        {
            Translate(px, py);
            var m = matrix.Values;
            m[0] *= sx; m[3] *= sx;
            m[1] *= sy; m[4] *= sy;
            Translate(-px, -py);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class BitmapDrawable : Drawable { }
}

namespace Square.Picasso
{
    using Android.Graphics;

    public interface ITransformation
    {
        Bitmap Transform(Bitmap source);
        string Key { get; }
    }

    public class Picasso : Java.Lang.Object
    {
        /// <summary>
        /// Real Picasso keeps one shared instance, while this stub makes a new one on each call.
        /// </summary>
        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(string path) => new RequestCreator(path);
    }

    /// <summary>Shows the placeholder, fetches through the device's network, decodes, transforms, and shows the result.</summary>
    public class RequestCreator : Java.Lang.Object
    {
        readonly string url;
        readonly List<ITransformation> transformations = new List<ITransformation>();
        int placeholder, error;

        internal RequestCreator(string url) { this.url = url; }

        public RequestCreator Placeholder(int placeholderResId) { placeholder = placeholderResId; return this; }
        public RequestCreator Error(int errorResId) { error = errorResId; return this; }
        public RequestCreator NoFade() => this;
        public RequestCreator Transform(ITransformation transformation) { transformations.Add(transformation); return this; }

        /// <summary>
        /// Unlike Picasso, no memory cache is kept, and an earlier request for the same view is not
        /// cancelled.
        /// </summary>
        public void Into(ImageView target)
        {
            if (placeholder != 0) target.SetImageResource(placeholder);
            var device = Device.Current;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Bitmap bitmap = null;
                try
                {
                    bitmap = BitmapFactory.DecodeByteArray(device.Fetch(url));
                    if (bitmap != null) bitmap.Url = url;
                    foreach (var transformation in transformations)
                        if (bitmap != null) bitmap = transformation.Transform(bitmap);
                }
                catch (Exception e)
                {
                    device.Log("Picasso: " + url + " failed: " + e.Message);
                    bitmap = null;
                }
                device.Post(() =>
                {
                    if (bitmap != null) target.SetImageBitmap(bitmap);
                    else if (error != 0) target.SetImageResource(error);
                });
            });
        }
    }
}
