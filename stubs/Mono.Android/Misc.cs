// Stands in for the smaller Android namespaces: Text, Runtime, Util, Database, Locations, Media, Provider, Webkit, Net, Bluetooth, and Android.Resource.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android
{
	// The platform's own resources (android:id/…, android:layout/…).
	public sealed class Resource
	{
		public sealed class Attribute
		{
			public const int TextAppearanceLarge = 16842816;
		}

		public sealed class Id
		{
			public const int List = 16908298;
			public const int TabContent = 16908305;
			public const int TabHost = 16908306;
			public const int Tabs = 16908307;
			public const int Text1 = 16908308;
		}

		public sealed class Layout
		{
			public const int SimpleListItem1 = 17367043;
			public const int SimpleSpinnerDropDownItem = 17367049;
			public const int SimpleSpinnerItem = 17367048;
		}
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		/// <summary>
		/// Does nothing here, unlike Xamarin.Android, which updates the app's resource id values.
		/// </summary>
		public static void UpdateIdValues() { }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
	// The attributes of a view's tag in a layout file, as a custom view's (Context, IAttributeSet) constructor gets them.
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string name);
	}
}

namespace Android.Database
{
	public interface ICursor : IDisposable { }
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
		TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPassword = 128,
		TextFlagMultiLine = 131072, NumberFlagSigned = 4096, NumberFlagDecimal = 8192,
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public interface IInputFilter
	{
		string Filter(string text);
	}

	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		readonly int max;
		public InputFilterLengthFilter(int max) { this.max = max; }
		/// <summary>
		/// Cuts the whole text to max characters; Android's LengthFilter instead limits what each
		/// edit may insert so that the result stays within max.
		/// </summary>
		public string Filter(string text) => text != null && text.Length > max ? text.Substring(0, max) : text;
	}
}

namespace Android.Text.Method
{
	public class ScrollingMovementMethod : Java.Lang.Object { }
}

namespace Android.Locations
{
	public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	// The device's position comes from ISALES_LOCATION ("lat,lng"); without it there is no fix and no provider is on.
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		internal LocationManager() { }

		/// <summary>
		/// The provider name is ignored: every provider reads as on whenever a location is set.
		/// </summary>
		public bool IsProviderEnabled(string provider) => Device.Location != null;

		public Location GetLastKnownLocation(string provider)
		{
			var p = Device.Location;
			return p == null ? null : new Location(provider) { Latitude = p.Value.Lat, Longitude = p.Value.Lng };
		}

		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			// Delivers one update with the last known location and no more; minTime and
			// minDistance are ignored.
			var l = GetLastKnownLocation(provider);
			if (l != null) Device.Post(() => listener.OnLocationChanged(l));
		}

		public void RemoveUpdates(ILocationListener listener) { }
	}
}

namespace Android.Media
{
	public static class ThumbnailUtils
	{
		/// <summary>
		/// Always gives an empty bitmap, even for a missing file, where Android gives null when no
		/// frame can be read.
		/// </summary>
		public static Bitmap CreateVideoThumbnail(string filePath, Android.Provider.ThumbnailKind kind) => new Bitmap();
	}
}

namespace Android.Provider
{
	public enum ThumbnailKind { MiniKind = 1, FullScreenKind = 2, MicroKind = 3 }

	public static class Settings
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
	}
}

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		internal WebSettings() { }
		public bool JavaScriptEnabled { get; set; }
	}

	public class WebView : ViewGroup
	{
		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		internal string Data { get; private set; }

		/// <summary>
		/// Only the data is kept; the base URL, MIME type, encoding and history URL are ignored.
		/// </summary>
		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Data = data;

		internal override string Describe() => "\"" + Device.HtmlText(Data) + (Settings.JavaScriptEnabled ? Grid(Data) : "") + "\"";

		// No script runs here: a grid that the page's script would build from its columns (title: '…')
		// and rows (data.push({…});) is shown as a line of titles and a line per row, values joined by " | ".
		static string Grid(string html)
		{
			if (html == null) return "";
			var lines = new List<string>();
			var titles = Regex.Matches(html, @"\btitle:\s*('(?:[^'\\]|\\.)*')").Cast<Match>().Select(m => JsValue(m.Groups[1].Value)).ToList();
			if (titles.Count > 0) lines.Add(string.Join(" | ", titles));
			foreach (Match row in Regex.Matches(html, @"data\.push\(\{(.*?)\}\);"))
				lines.Add(string.Join(" | ", Regex.Matches(row.Groups[1].Value, @"\w+:\s*('(?:[^'\\]|\\.)*'|[^,]*)").Cast<Match>().Select(m => JsValue(m.Groups[1].Value.Trim()))));
			return string.Concat(lines.Select(l => "\n" + l));
		}

		static string JsValue(string s) => Regex.Unescape(s.Length > 1 && s[0] == '\'' ? s.Substring(1, s.Length - 2) : s).Trim();
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string uriString;
		Uri(string s) { uriString = s; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public override string ToString() => uriString;
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo() { }
		public bool IsConnected => true;
	}

	// The device is always online here: the back office it talks to is on this machine.
	public class ConnectivityManager : Java.Lang.Object
	{
		internal ConnectivityManager() { }
		public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
	}
}

namespace Android.Bluetooth
{
	// Paired devices come from ISALES_BT_DEVICES ("Name=AA:BB:..;Name2=...").
	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		BluetoothAdapter() { }
		/// <summary>
		/// Never null here and a new object on each call; Android's DefaultAdapter is null on a
		/// device without Bluetooth.
		/// </summary>
		public static BluetoothAdapter DefaultAdapter => new BluetoothAdapter();
		public ICollection<BluetoothDevice> BondedDevices => Device.PairedDevices().Select(p => new BluetoothDevice(p.Name, p.Address)).ToList();
	}

	public sealed class BluetoothDevice : Java.Lang.Object
	{
		internal BluetoothDevice(string name, string address) { Name = name; Address = address; }
		public string Name { get; }
		public string Address { get; }
		public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
		public override string ToString() => Address;
	}

	// A printer connection: what is written goes to $ISALES_STORAGE/printer-<address>.txt.
	public sealed class BluetoothSocket : Java.Lang.Object
	{
		readonly BluetoothDevice device;
		System.IO.Stream stream;

		internal BluetoothSocket(BluetoothDevice device) { this.device = device; }

		public void Connect()
		{
			if (stream != null) return;
			var path = System.IO.Path.Combine(Device.StoragePath, "printer-" + device.Address.Replace(':', '-') + ".txt");
			stream = new System.IO.FileStream(path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
		}

		public System.IO.Stream OutputStream => stream ?? throw new System.IO.IOException("socket not connected");

		public void Close()
		{
			stream?.Dispose();
			stream = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
		}
	}
}
