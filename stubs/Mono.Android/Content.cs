// Stands in for Android.Content (Context, Intent, dialog click arguments), Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LocationService = "location";
		public const string InputMethodService = "input_method";
		public const string ConnectivityService = "connectivity";

		public virtual Res.Resources Resources => Res.Resources.Current;
		public string GetString(int resId) => Resources.GetString(resId);
		public virtual Java.Lang.Object GetSystemService(string name) => Device.GetSystemService(name);
		public virtual void StartActivity(Intent intent) => Device.StartActivity(this, intent, -1);
		public virtual string PackageName => Device.PackageName;
		public virtual PM.PackageManager PackageManager => new PM.PackageManager();
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionView = "android.intent.action.VIEW";

		internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

		public Intent() { }
		public Intent(Context packageContext, Type type) { Component = type; }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		internal Type Component { get; set; }
		internal string Action { get; set; }
		internal Android.Net.Uri Data { get; set; }

		Intent Put(string name, object value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, long value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

		T Get<T>(string name, T defaultValue) => Extras.TryGetValue(name, out var v) && v is T t ? t : defaultValue;
		public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
		/// <summary>
		/// Unlike Android, whose getLongExtra gives the default when the extra was stored as an
		/// int, this stub widens a stored int to long.
		/// </summary>
		public long GetLongExtra(string name, long defaultValue) => Extras.TryGetValue(name, out var v) && (v is long || v is int) ? Convert.ToInt64(v) : defaultValue;
		public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
		public string GetStringExtra(string name) => Get<string>(name, null);
		public IList<string> GetStringArrayListExtra(string name) => Get<IList<string>>(name, null);

		public override string ToString() => (Action ?? Component?.FullName) + (Data != null ? " " + Data : "");
	}

	public interface IDialogInterface
	{
		void Dismiss();
		void Cancel();
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class DialogMultiChoiceClickEventArgs : EventArgs
	{
		public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
		public int Which { get; }
		public bool IsChecked { get; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
		Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
	}

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// The package name and flags are ignored, so every call gives this app's version, where
		/// Android looks the package up and throws NameNotFoundException for one that is not
		/// installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = Device.VersionName };
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; internal set; }
	}
}

namespace Android.Content.Res
{
	// The app's resources: values/Strings.xml and values/Colors.xml read by name through the app's Resource class.
	public class Resources : Java.Lang.Object
	{
		internal static Resources Current => Device.Resources;

		public string GetString(int id) => Device.ResourceString(id);
		public Android.Graphics.Color GetColor(int id) => Device.ResourceColor(id);
		public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable(id);
	}
}
