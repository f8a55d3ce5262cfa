using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Android.Widget;
using System.Threading;
using Android.App;
using Android.Views.InputMethods;
using MobileLibrary;
using Android.OS;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using Android.Util;
using Android.Content.PM;

public static class Extension
{
	#region String
	/// <summary>
	/// Şablona göre string parse etmek
	/// </summary>
	/// <param name="value">HedefString</param>
	/// <param name="args">Şablon değerleri</param>
	/// <returns></returns>
	public static string With(this String value, params object[] args)
	{
		return string.Format(value, args);
	}

	/// <summary>
	/// Mobil Standart Camel Case Convertin değiştirilmesi
	/// ORDER_LINE	: OrderLine
	/// MOBILE_SMS_LOG : MobileSmsLog
	/// </summary>
	/// <param name="inputString"></param>
	/// <returns></returns>
	public static string ToPascalCase(this string inputString)
	{
		string token = string.Empty;
		string[] tokens = inputString.Split('_');
		for (int i = 0; i <= tokens.Length - 1; i++)
		{
			// The inner Split returns the token itself, so this keeps the first letter and
			// lower-cases the rest: "ORDER_LINE" → "OrderLine". An empty segment (leading,
			// trailing or doubled '_', or empty input) makes Substring throw.
			token += tokens[i].Substring(0, 1).ToUpper() + tokens[i].Substring(1, tokens[i].Split('_')[0].Length - 1).ToLower();
		}
		// ToUpper and ToLower use the current culture, so under Turkish rules "I" lower-cases to
		// dotless "ı". These replaces undo that.
		return token.Replace("ı", "i").Replace("İ", "I");
	}

    /// <summary>
    /// Mobil Standart Convertin değiştirilmesi
    /// ORDER_LINE	: orderLine
    /// MOBILE_SMS_LOG : mobileSmsLog
    /// </summary>
    /// <param name="inputString"></param>
    /// <returns></returns>
    public static string ToCamelCase(this string inputString)
    {
        string token = ToPascalCase(inputString);
        // "MOBILE_SMS_LOG" → "MobileSmsLog" → "mobileSmsLog".
        return (token.Substring(0, 1).ToLower() + token.Substring(1, token.Length - 1)).Replace("ı", "i").Replace("İ", "I"); ;
    }

	/// <summary>
	/// Sol taraftan karakter kadar ayırır
	/// </summary>
	/// <param name="str"></param>
	/// <param name="length"></param>
	/// <returns></returns>
	public static string Left(this object str, int length)
	{
		// Clamped to the string length: "abc".Left(5) → "abc". A negative length throws.
		return str.ToString().Substring(0, Math.Min(length, str.ToString().Length));
	}

	/// <summary>
	/// Mid a, b
	/// </summary>
	/// <param name="str"></param>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static string Mid(this object str, int a, int b)
	{
		// Start is 1-based and b is a count: "abcdef".Mid(2, 3) → "bcd". Throws if the range
		// passes the end.
		return str.ToString().Substring(a - 1, b);
	}

	/// <summary>
	/// Türkçe karakterli metindeki Türkçe karakerleri İngilizce karatere dönüştürür
	/// </summary>
	/// <param name="p_Str"></param>
	/// <returns></returns>
	public static string RemoveTurkishChar(this string p_Str)
	{
		// Only these twelve letters are mapped. Every other character passes through unchanged.
		p_Str = p_Str.Replace("Ç", "C");
		p_Str = p_Str.Replace("Ğ", "G");
		p_Str = p_Str.Replace("İ", "I");
		p_Str = p_Str.Replace("Ö", "O");
		p_Str = p_Str.Replace("Ş", "S");
		p_Str = p_Str.Replace("Ü", "U");
		p_Str = p_Str.Replace("ç", "c");
		p_Str = p_Str.Replace("ğ", "g");
		p_Str = p_Str.Replace("ı", "i");
		p_Str = p_Str.Replace("ö", "o");
		p_Str = p_Str.Replace("ş", "s");
		p_Str = p_Str.Replace("ü", "u");

		return p_Str;
	}

	/// <summary>
	/// Raises the trailing number of a sequence by one and keeps its width: "102" gives "103", "A0099" gives "A0100"
	/// </summary>
	public static string Increment(this string value)
	{
		int start = value.Length;
		while (start > 0 && char.IsDigit(value[start - 1]))
			start--;
		string digits = value.Substring(start);
		long number = digits.Length == 0 ? 0 : long.Parse(digits);
		return value.Substring(0, start) + (number + 1).ToString().PadLeft(digits.Length, '0');
	}
	#endregion

	#region Object

	/// <summary>
	/// Int arrayden Sqlin ifadesini geri döner
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static string ToSQLIn(this int[] value)
	{
		// {1, 2, 3} → "1,2,3". An empty array gives an empty string.
		return string.Join<int>(",", value);
	}

    /// <summary>
    /// Int Listten Sqlin ifadesini geri döner
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ToSQLIn(this List<int> value)
    {
        return string.Join<int>(",", value);
    }

    /// <summary>
    /// Int Nullable Listten Sqlin ifadesini geri döner
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string ToSQLIn(this List<Nullable<int>> value)
    {
        // Null entries are dropped: {1, null, 3} → "1,3".
        return string.Join<Nullable<int>>(",", value.Where(e => e.HasValue).ToList());
    }

	public static bool IsNumeric(this object input)
	{
		int result;
		// True only for whole numbers in Int32 range: "3.5" and "2147483648" give false. A null
		// input throws on ToString.
		return int.TryParse(input.ToString(), out result);
	}

    /// <summary>
    /// Nullable Boxinga yardımcı Extensionımız.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="valueAsObject"></param>
    /// <returns></returns>
	public static Nullable<T> ToNullable<T>(this object valueAsObject) where T : struct
    {
        // Null, the empty string and DBNull all map to a null result. Only non-empty values are
        // converted.
        if (valueAsObject == null) return null;
        if (valueAsObject.GetType().Name.Equals(typeof(string).Name) && valueAsObject.Equals(string.Empty)) return null;
        if (valueAsObject == DBNull.Value) return null;
        else if (typeof(T).IsEnum) return (T)Enum.ToObject(typeof(T), valueAsObject);
        else return (T)Convert.ChangeType(valueAsObject, typeof(T));
    }

	public static T ObjectToEnum<T>(this object valueAsObject)
    {
        // A null input gives the enum value 0, even if no member is defined for 0.
        if (valueAsObject == null) return (T)Enum.ToObject(typeof(T), 0);
        return (T)Enum.ToObject(typeof(T), valueAsObject);
    }

	public static T ObjectCopy<T>(this object source)
	{
		// Deep copy by binary round-trip. Every object reachable from source must be
		// [Serializable], which is why the Cyrivex entities carry the attribute. 5000 is only the
		// initial capacity; the stream grows as needed.
		using (MemoryStream ms = new MemoryStream(5000))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
			binaryFormatter.Serialize(ms, source);
			// Rewind so that Deserialize reads from the start of the stream.
			ms.Seek(0, 0);
			return (T)Convert.ChangeType(binaryFormatter.Deserialize(ms), typeof(T));
		}
	}
    #endregion

	#region AutoCast
	public static long ToInt64(this object input)
	{
		return Convert.ToInt64(input);
	}

	public static int ToInt32(this object input)
	{
		return Convert.ToInt32(input);
	}

	public static short ToInt16(this object input)
	{
		return Convert.ToInt16(input);
	}

	public static decimal ToDecimal(this string input, string numberDecimalSeparator)
	{
		System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
		// Only the decimal separator changes; all other settings keep the invariant defaults. For
		// example, "12,5" with "," → 12.5.
		nfi.NumberDecimalSeparator = numberDecimalSeparator;
		return Convert.ToDecimal(input, nfi);
	}

	public static decimal ToDecimal(this object input)
	{
		return Convert.ToDecimal(input);
	}

	public static DateTime ToDateTime(this object input)
	{
		return Convert.ToDateTime(input);
	}

	public static bool ToBoolean(this object input)
	{
		return Convert.ToBoolean(input);
	}
	#endregion

	/// <summary>
	/// Veritabanı Kolon tipine göre karşılığını gönderiyor
	/// </summary>
	/// <param name="dbTypeName"></param>
	/// <returns></returns>
	public static DbType GetDBColumnType(this string dbTypeName)
	{
		// Any size suffix is dropped first: "nvarchar(50)" → "nvarchar". Matching is
		// case-sensitive, and unknown names fall back to String.
		dbTypeName = dbTypeName.Split('(')[0];
		switch (dbTypeName)
		{
			case ("smallint"):
				return DbType.Int16;
			case ("int"):
				return DbType.Int32;
			case ("numeric"):
				return DbType.Decimal;
			case ("nchar"):
			case ("nvarchar"):
				return DbType.String;
			case ("datetime"):
				return DbType.DateTime;
			default:
				return DbType.String;
		}
	}


	public static void ReplaceAllExistingItems<T>(this List<T> value, IEnumerable<T> newValues)
	{
		if (value == null) value = new List<T>();
		// The list is cleared in place, so other holders of the same list see the change. Null
		// newValues leaves it empty.
		value.Clear();
		if (newValues != null) value.AddRange(newValues);
	}

	public static System.Text.StringBuilder InsertAt(this System.Text.StringBuilder inputString, string text, int startIndex)
	{
		// This overwrites rather than inserts: "abcdef".InsertAt("XY", 2) → "abXYef". Throws if
		// startIndex plus the text length passes the end.
		inputString.Remove(startIndex, text.Length);
		inputString.Insert(startIndex, text);
		return inputString;
	}

	/// <summary>
	/// Listeye öne ekleme yapar
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="target"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	public static IEnumerable<T> AddToBegining<T>(this IEnumerable<T> target, T value)
	{
		List<T> newObject = new List<T>();
		newObject.Add(value);
		// Union removes duplicates, so an existing copy of value and any repeats in target are
		// dropped: {2, 1, 2} plus 1 → {1, 2}.
		return newObject.Union(target).ToList();
	}

	public static int GetDayIndex(this DayOfWeek dayOfWeek)
	{
		//Sundaydı
		if (dayOfWeek == DayOfWeek.Sunday)
			return 7;
		return dayOfWeek.ToInt32();
	}


	#region Invoke
	/// <summary>
	/// Activity içerisinde delegate çalıştırmak için kullanılıyor
	/// </summary>
	/// <param name="_this"></param>
	/// <param name="action"></param>
	public static void InvokeWithinThread(this Activity _this, System.Action action)
	{
		// RunOnUiThread runs the action immediately when already on the UI thread, and otherwise
		// posts it.
		_this.RunOnUiThread(() => action());
	}

	/// <summary>
	/// Activity içerisinde delegate başka bir thread içerisinde çalıştırmak için kullanılıyor
	/// </summary>
	/// <param name="_this"></param>
	/// <param name="action"></param>
	public static void InvoikeInQueue(this Activity _this, WaitCallback callBack)
	{
		// The callback always receives null as its state, and the activity is not used.
		ThreadPool.QueueUserWorkItem(t => callBack(null));
	}
	#endregion

	/// <summary>
	/// Mobilde Kullanılan ve yeni biryer açılıp kapatıldığında eski dialogun dispose etmek için kullanılan uzantı
	/// </summary>
	/// <param name="_dialog"></param>
	public static void DisposeDialog(this Dialog _dialog)
	{
		if (_dialog != null)
		{
			// Dismiss comes before Dispose so the window is removed while the native dialog still
			// exists.
			_dialog.Dismiss();
			_dialog.Dispose();
			_dialog = null;
		}
	}

	/// <summary>
	/// The form called on an activity: disposes the given dialog the same way
	/// </summary>
	public static void DisposeDialog(this Activity _this, Dialog _dialog)
	{
		_dialog.DisposeDialog();
	}

	/// <summary>
	///  Mobilde Kullanılan ve yeni biryer açılıp kapatıldığında eski viewin dispose etmek için kullanılan uzantı
	/// </summary>
	/// <param name="_view"></param>
	public static void DisposeView(this Android.Views.View _view)
	{
		if (_view != null)
		{
			_view.Dispose();
			_view = null;
		}
	}

	/// <summary>
	/// Yükleniyor mesajını göstermek için kullanılan util
	/// </summary>
	/// <param name="_this"></param>
	/// <param name="message"></param>
	public static void LoadingShow(this Android.App.Activity _this, string message)
	{
		// Runs on the caller's thread, unlike LoadingHide, which switches to the UI thread.
		MobileLibrary.Utils.LoadingShow(_this, message);
	}

	public static void LoadingShow(this Android.App.Activity _this, int resourceid)
	{
		MobileLibrary.Utils.LoadingShow(_this, resourceid);
	}

	/// <summary>
	/// Yükleniyor mesajını gizlemek için kullanılan util
	/// </summary>
	/// <param name="_this"></param>
	public static void LoadingHide(this Activity _this)
	{
		_this.InvokeWithinThread(() =>
		{
			MobileLibrary.Utils.LoadingHide();
		});
	}

	/// <summary>
	/// Bir activity içerisinde açık olan klavyeyi kapatmak için kullanılan uzantı
	/// </summary>
	/// <param name="_this"></param>
	public static void HideKeyboard(this Activity _this)
	{
		// Throws when no view has focus, because CurrentFocus is then null.
		MobileLibrary.Utils.HideKeyboard(_this, _this.CurrentFocus.ApplicationWindowToken);
	}

	public static void HideKeyboard(this Activity _this, Android.OS.IBinder _applicationWindowToken)
	{
		MobileLibrary.Utils.HideKeyboard(_this, _applicationWindowToken);
	}

	/// <summary>
	/// Mesaj içeriğini çekmek için açık extendim
	/// </summary>
	/// <param name="res"></param>
	/// <param name="id"></param>
	/// <returns></returns>
	public static string GetLocalizationResource(this Context res, int id)
	{
		return res.Resources.GetString(id);
	}

	/// <summary>
	/// Sql bağlantısını ve activity içinde kod beklemelere takılmış uygulamayı kapatmak için kullanılan Extension
	/// </summary>
	/// <param name="_this"></param>
	public static void ExitApplication(this Activity _this)
	{
		// The database connection is closed before the process is killed, because killing the
		// process skips any normal shutdown.
		MobileLibrary.SfaDb.CloseConnection();
		_this.Finish();
		Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
	}
}
