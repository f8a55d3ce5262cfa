// Stands in for Android.Graphics (Color, blank bitmaps) and Android.Graphics.Drawables.
using System;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int argb) { Argb = argb; }

		internal int Argb { get; }

		public static Color Black => new Color(unchecked((int)0xFF000000));
		public static Color Blue => new Color(unchecked((int)0xFF0000FF));
		public static Color Gray => new Color(unchecked((int)0xFF808080));
		public static Color Green => new Color(unchecked((int)0xFF008000));
		public static Color Red => new Color(unchecked((int)0xFFFF0000));
		public static Color SlateGray => new Color(unchecked((int)0xFF708090));
		public static Color White => new Color(unchecked((int)0xFFFFFFFF));

		internal static Color ParseColor(string colorString)
		{
			var hex = colorString.TrimStart('#');
			var v = Convert.ToUInt32(hex, 16);
			if (hex.Length <= 6) v |= 0xFF000000;
			return new Color(unchecked((int)v));
		}

		public override string ToString() => "#" + Argb.ToString("X8");
	}

	public enum Format { Opaque = -1, Transparent = -2, Translucent = -3 }

	// Drawables are blank here: a bitmap only knows where it came from.
	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap() { }
	}

	public static class BitmapFactory
	{
		/// <summary>
		/// Both arguments are ignored and a blank bitmap comes back, where Android decodes the
		/// resource's image.
		/// </summary>
		public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap();
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal Drawable(int id) { ResourceId = id; }
		internal int ResourceId { get; }
	}
}
