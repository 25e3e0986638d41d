// Stand-in for Android: the Java base types (Java.Lang, Java.IO) and the runtime glue the app names.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Device")]

namespace Java.Lang
{
    /// <summary>Root of every Java-side object.</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        /// <summary>The object's Java class; its Name reads "package.ClassName".</summary>
        public Class Class => new Class(GetType());

        /// <summary>Non-virtual on purpose: classes that declare their own Dispose hide it.</summary>
        public void Dispose() { }

        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(string value) => value == null ? null : new Boxed(value);
    }

    /// <summary>A Java class descriptor.</summary>
    public sealed class Class : Object
    {
        private readonly Type type;
        internal Class(Type type) { this.type = type; }

        /// <summary>"package.ClassName": the package is the lower-cased namespace without dots.</summary>
        public string Name
        {
            get
            {
                string ns = (type.Namespace ?? "app").Replace(".", "").ToLowerInvariant();
                string name = type.IsNested ? type.DeclaringType.Name + "_" + type.Name : type.Name;
                int tick = name.IndexOf('`');
                if (tick >= 0) name = name.Substring(0, tick);
                return ns + "." + name;
            }
        }

        public override string ToString() => "class " + Name;
    }

    /// <summary>A .NET value held as a Java object (what an int or string becomes when put in a Tag).</summary>
    internal sealed class Boxed : Object, IConvertible
    {
        internal readonly object Value;
        internal Boxed(object value) { Value = value; }

        public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Boxed b ? Equals(Value, b.Value) : Equals(Value, obj);
        public override int GetHashCode() => Value == null ? 0 : Value.GetHashCode();

        private IConvertible C => (IConvertible)Value;
        public TypeCode GetTypeCode() => C.GetTypeCode();
        public bool ToBoolean(IFormatProvider p) => C.ToBoolean(p);
        public byte ToByte(IFormatProvider p) => C.ToByte(p);
        public char ToChar(IFormatProvider p) => C.ToChar(p);
        public DateTime ToDateTime(IFormatProvider p) => C.ToDateTime(p);
        public decimal ToDecimal(IFormatProvider p) => C.ToDecimal(p);
        public double ToDouble(IFormatProvider p) => C.ToDouble(p);
        public short ToInt16(IFormatProvider p) => C.ToInt16(p);
        public int ToInt32(IFormatProvider p) => C.ToInt32(p);
        public long ToInt64(IFormatProvider p) => C.ToInt64(p);
        public sbyte ToSByte(IFormatProvider p) => C.ToSByte(p);
        public float ToSingle(IFormatProvider p) => C.ToSingle(p);
        public string ToString(IFormatProvider p) => C.ToString(p);
        public object ToType(Type t, IFormatProvider p) => C.ToType(t, p);
        public ushort ToUInt16(IFormatProvider p) => C.ToUInt16(p);
        public uint ToUInt32(IFormatProvider p) => C.ToUInt32(p);
        public ulong ToUInt64(IFormatProvider p) => C.ToUInt64(p);
    }
}

namespace Java.IO
{
    /// <summary>A file path (Context.FilesDir).</summary>
    public class File : Java.Lang.Object
    {
        private readonly string path;
        internal File(string path) { this.path = path; }
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public override string ToString() => AbsolutePath;
    }
}

// Namespaces the app imports without using anything from them: each only has to exist.
namespace Java.Util { internal static class NamespaceMarker { } }
namespace Java.Lang.Reflect { internal static class NamespaceMarker { } }
namespace Java.Security { internal static class NamespaceMarker { } }
namespace Java.Security.Cert { internal static class NamespaceMarker { } }
namespace Android.Database { internal static class NamespaceMarker { } }
namespace Android.Provider { internal static class NamespaceMarker { } }
namespace Android.Text.Method { internal static class NamespaceMarker { } }
namespace Android.Views.Animations { internal static class NamespaceMarker { } }
namespace Android.Gms.Common { internal static class NamespaceMarker { } }
namespace Android.Gms.Location { internal static class NamespaceMarker { } }
namespace Android.Graphics.Drawables.Shapes { internal static class NamespaceMarker { } }

namespace Android.Runtime
{
    /// <summary>Marks an object that lives on the Java side.</summary>
    public interface IJavaObject : IDisposable { }

    /// <summary>Called by the generated Resource class; ids here are fixed constants already.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    /// <summary>The size of the device's screen.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        internal DisplayMetrics() { }
        public int WidthPixels { get; } = 720;
        public int HeightPixels { get; } = 1280;
    }
}
