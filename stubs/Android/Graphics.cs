// Stand-in for Android: Android.Graphics and Android.Graphics.Drawables (images kept as bytes and the asset they came from).
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        internal readonly int R, G, B, A;
        public Color(int r, int g, int b, int a) { R = r; G = g; B = b; A = a; }
    }

    [System.Flags]
    public enum PaintFlags { UnderlineText = 8 }

    public class Typeface : Java.Lang.Object
    {
        private Typeface() { }
        public static Typeface Default { get; } = new Typeface();
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1 }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly byte[] Bytes;
        internal Bitmap(byte[] bytes) { Bytes = bytes; }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Android decodes the image and gives null for data it cannot decode, but this stub
            // copies the byte range without decoding, so any non-empty range gives a Bitmap.
            if (data == null || length <= 0) return null;
            var copy = new byte[length];
            System.Array.Copy(data, offset, copy, 0, length);
            return new Bitmap(copy);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>The asset path this drawable was read from, when known.</summary>
        internal string Source;

        public static Drawable CreateFromStream(Stream stream, string srcName)
        {
            if (stream == null) return null;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            return new BitmapDrawable(new Bitmap(ms.ToArray())) { Source = (stream as AssetStream)?.AssetPath ?? srcName };
        }
    }

    public class BitmapDrawable : Drawable
    {
        internal readonly Bitmap Bitmap;
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
    }
}
