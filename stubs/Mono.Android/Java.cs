// Stands in for the Java runtime classes the app uses (Java.Lang.Object, Java.IO.File, Java.Util.UUID).
using System;
using System.Globalization;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Object() { }

		public static implicit operator Object(int value) => new BoxedValue(value);

		// The value behind an Object made from a .NET value (an int Tag, an adapter item), or the Object itself.
		internal virtual object Value => this;

		internal static Object FromValue(object value) => value == null ? null : value as Object ?? new BoxedValue(value);

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases nothing in this stub; in Xamarin.Android, disposing drops the object's
		/// reference to its Java peer.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }
	}

	// A .NET value seen as a Java object (what Java.Lang.Integer and its kind are to the app).
	internal sealed class BoxedValue : Object, IConvertible
	{
		readonly object value;
		public BoxedValue(object value) { this.value = value; }
		internal override object Value => value;
		public override string ToString() => Convert.ToString(value, CultureInfo.CurrentCulture);
		public override bool Equals(object obj) => obj is BoxedValue b ? Equals(value, b.value) : Equals(value, obj);
		public override int GetHashCode() => value?.GetHashCode() ?? 0;
		IConvertible C => (IConvertible)value;
		public TypeCode GetTypeCode() => value is IConvertible c ? c.GetTypeCode() : TypeCode.Object;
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
		public string ToString(IFormatProvider p) => Convert.ToString(value, p);
		public object ToType(Type t, IFormatProvider p) => C.ToType(t, p);
		public ushort ToUInt16(IFormatProvider p) => C.ToUInt16(p);
		public uint ToUInt32(IFormatProvider p) => C.ToUInt32(p);
		public ulong ToUInt64(IFormatProvider p) => C.ToUInt64(p);
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		readonly string path;

		internal File(string path) { this.path = path; }
		public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }

		public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);

		/// <summary>
		/// A directory that cannot be made throws from CreateDirectory here, where Java's mkdirs
		/// returns false instead.
		/// </summary>
		public bool Mkdirs()
		{
			if (System.IO.Directory.Exists(path)) return false;
			System.IO.Directory.CreateDirectory(path);
			return true;
		}

		public override string ToString() => path;
	}
}

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		readonly Guid guid;
		UUID(Guid guid) { this.guid = guid; }
		/// <summary>
		/// A malformed string throws FormatException here rather than Java's
		/// IllegalArgumentException.
		/// </summary>
		public static UUID FromString(string name) => new UUID(Guid.Parse(name));
		public override string ToString() => guid.ToString();
	}
}
