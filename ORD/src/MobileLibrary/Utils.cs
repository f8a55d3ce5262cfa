// The app's shared state (agent, settings from APP_PARAMETER, caches) and its common dialogs and device helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;

namespace MobileLibrary
{
	public enum RouteTypes
	{
		AccountPlan = 1
	}

	public static class Utils
	{
		#region Agent

		/// <summary>
		/// Set at login from the user name.
		/// </summary>
		public static int SfaAgentId;
		/// <summary>
		/// Set at login, and again from DS_PASSWORD after each download.
		/// </summary>
		public static string SfaAgentPassword;

		#endregion

		#region Settings

		// Read from the parameter cache on every use, so a saved or downloaded value is seen at once.

		public static string SfaWebServiceUrl { get { return APP.Parameter.GetInstance(APP.Parameter.WEB_SERVICE_URL).DsValue; } }
		public static int? SfaRouteId { get { return APP.Parameter.GetInstance("ID_ROUTE").MtValue; } }
		public static RouteTypes SfaRouteType { get { return (RouteTypes)APP.Parameter.GetInstance("ID_ROUTE_TYPE").MtValue.GetValueOrDefault(); } }
		public static int? SfaDealerId { get { return APP.Parameter.GetInstance("ID_DEALER").MtValue; } }
		public static int? SfaDealerWarehouseId { get { return APP.Parameter.GetInstance("ID_DEALER_WAREHOUSE").MtValue; } }
		/// <summary>
		/// The unit left out of product unit lists; null keeps every unit.
		/// </summary>
		public static int? SfaReportingUnitId { get { return APP.Parameter.GetInstance("ID_REPORTING_UNIT").MtValue; } }
		public static bool SfaApplicationImpulse { get { return APP.Parameter.GetInstance("FL_APPLICATION_IMPULSE").MtValue == 1; } }
		public static bool SfaUnitPricesIncludeTax { get { return APP.Parameter.GetInstance("FL_UNIT_PRICES_INCLUDE_TAX").MtValue == 1; } }
		public static string SfaDsHomeCurrency { get { return APP.Parameter.GetInstance("DS_HOME_CURRENCY").DsValue; } }

		/// <summary>
		/// Empties the downloaded data before a new download: every table but APP_MAPPING_TABLE, and
		/// of APP_PARAMETER only the downloaded rows (ID_KEY 50 and up), so the device's own settings stay.
		/// </summary>
		public static string SfaTableDeleteScripts { get { return APP.MappingTable.DeleteTableScripts(); } }

		/// <summary>
		/// Monday (1) to Sunday (7), named in the device language.
		/// </summary>
		public static Dictionary<int, string> Days
		{
			get
			{
				var days = new Dictionary<int, string>();
				for (int i = 1; i <= 7; i++)
					days.Add(i, CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)(i % 7)));
				return days;
			}
		}

		#endregion

		#region Cache

		public static Hashtable SfaCache = new Hashtable();
		public static Hashtable SfaMappingTableCache = new Hashtable();

		public static Dictionary<int, PRD.ProductCache> SfaProductCache = new Dictionary<int, PRD.ProductCache>();
		public static List<CUS.CustomerSearch> SfaCustomerSearch = new List<CUS.CustomerSearch>();
		public static List<PRD.PriceList> SfaDealerPriceList = new List<PRD.PriceList>();

		/// <summary>
		/// Loads the parameters, the lookup caches and the product, customer and dealer price caches
		/// from the database, once it is opened and again after each download.
		/// </summary>
		public static void ProActiveCache()
		{
			APP.Parameter.LoadCache();
			CUS.Channel.LoadCache();
			CUS.DynamicVolume.LoadCache();
			PRD.Unit.LoadCache();
			PRD.ProductGroup.LoadCache();
			PRM.Promotion.LoadCache();
			PRM.PromotionReward.LoadCache();
			ORD.ReturnReason.LoadCache();
			SfaProductCache = PRD.ProductCache.RetrieveAll();
			SfaCustomerSearch = CUS.CustomerSearch.Search("0");
			SfaDealerPriceList = PRD.PriceList.RetrieveByPriceListType(APP.Parameter.GetInstance("ID_PRICE_LIST_DEFAULT").MtValue.GetValueOrDefault());
		}

		#endregion

		#region Text and dates

		/// <summary>
		/// Tomorrow, or Monday when tomorrow is a Sunday.
		/// </summary>
		public static DateTime GetNextWorkingDate()
		{
			DateTime date = DateTime.Today.AddDays(1);
			if (date.DayOfWeek == DayOfWeek.Sunday)
				date = date.AddDays(1);
			return date;
		}

		/// <summary>
		/// The whole part of an amount in Turkish words, written together as on an invoice:
		/// 1250 gives "BinİkiYüzElli".
		/// </summary>
		public static string NumberToText(decimal number)
		{
			string[] ones = { "", "Bir", "İki", "Üç", "Dört", "Beş", "Altı", "Yedi", "Sekiz", "Dokuz" };
			string[] tens = { "", "On", "Yirmi", "Otuz", "Kırk", "Elli", "Altmış", "Yetmiş", "Seksen", "Doksan" };
			string[] groups = { "", "Bin", "Milyon", "Milyar", "Trilyon", "Katrilyon", "Kentilyon" };

			long value = (long)Math.Truncate(Math.Abs(number));
			if (value == 0)
				return "Sıfır";

			string text = string.Empty;
			for (int group = 0; value > 0; group++, value /= 1000)
			{
				int part = (int)(value % 1000);
				if (part == 0)
					continue;

				// "Yüz" and "Bin" take no "Bir" before them: 100 is "Yüz", 1000 is "Bin".
				string partText = (part / 100 > 1 ? ones[part / 100] : "") + (part / 100 > 0 ? "Yüz" : "") + tens[part / 10 % 10] + ones[part % 10];
				if (group == 1 && part == 1)
					partText = string.Empty;

				text = partText + groups[group] + text;
			}

			return (number < 0 ? "Eksi" : "") + text;
		}

		/// <summary>
		/// Cuts a free text to maxLength, after taking out the '~' field separator and line breaks
		/// of the transfer format.
		/// </summary>
		public static string SafeText(string text, int maxLength)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			text = text.Replace('~', '-').Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
			return (text.Length > maxLength) ? text.Substring(0, maxLength) : text;
		}

		#endregion

		#region Notification and confirmation

		public static void NotificationShow(this Context context, int messageId, int titleId)
		{
			NotificationShow(context, context.Resources.GetString(messageId), titleId, null);
		}

		public static void NotificationShow(this Context context, int messageId, int titleId, Action onClose)
		{
			NotificationShow(context, context.Resources.GetString(messageId), titleId, onClose);
		}

		public static void NotificationShow(this Context context, string message, int titleId)
		{
			NotificationShow(context, message, titleId, null);
		}

		/// <summary>
		/// titleId is the title's string, or a drawable shown as the icon.
		/// </summary>
		public static void NotificationShow(this Context context, string message, int titleId, Action onClose)
		{
			if (IsDrawable(titleId))
				ShowNotification(context, message, null, titleId, onClose);
			else
				ShowNotification(context, message, context.Resources.GetString(titleId), 0, onClose);
		}

		public static void NotificationShow(this Context context, int titleId, string message)
		{
			NotificationShow(context, message, titleId, null);
		}

		public static void NotificationShow(this Context context, string message, string title)
		{
			ShowNotification(context, message, title, 0, null);
		}

		public static void NotificationShow(this Context context, string message, string title, Action onClose)
		{
			ShowNotification(context, message, title, 0, onClose);
		}

		public static void ConfirmShow(this Context context, int messageId, Action onYes)
		{
			ShowConfirmation(context, context.Resources.GetString(messageId), Localization.Common.Confirm(), 0, onYes, null);
		}

		public static void ConfirmShow(this Context context, int messageId, Action onYes, Action onNo)
		{
			ShowConfirmation(context, context.Resources.GetString(messageId), Localization.Common.Confirm(), 0, onYes, onNo);
		}

		public static void ConfirmShow(this Context context, string message, Action onYes)
		{
			ShowConfirmation(context, message, Localization.Common.Confirm(), 0, onYes, null);
		}

		public static void ConfirmShow(this Context context, int messageId, int titleId, Action onYes)
		{
			ConfirmShow(context, messageId, titleId, onYes, null);
		}

		public static void ConfirmShow(this Context context, int messageId, int titleId, Action onYes, Action onNo)
		{
			ShowConfirmation(context, context.Resources.GetString(messageId), context.Resources.GetString(titleId), 0, onYes, onNo);
		}

		/// <summary>
		/// titleId is the title's string, or a drawable shown as the icon.
		/// </summary>
		public static void ConfirmShow(this Context context, string message, int titleId, Action onYes)
		{
			if (IsDrawable(titleId))
				ShowConfirmation(context, message, Localization.Common.Confirm(), titleId, onYes, null);
			else
				ShowConfirmation(context, message, context.Resources.GetString(titleId), 0, onYes, null);
		}

		// A message with one OK button; onClose runs when it is pressed.
		private static void ShowNotification(Context context, string message, string title, int iconId, Action onClose)
		{
			RunOnUi(context, () =>
			{
				var builder = new AlertDialog.Builder(context);
				if (title != null)
					builder.SetTitle(title);
				if (iconId != 0)
					builder.SetIcon(iconId);
				builder.SetMessage(message)
					.SetCancelable(false)
					.SetPositiveButton(Localization.Common.OK(), (s, e) =>
					{
						if (onClose != null)
							onClose();
					})
					.Show();
			});
		}

		// A question with Yes and No buttons.
		private static void ShowConfirmation(Context context, string message, string title, int iconId, Action onYes, Action onNo)
		{
			RunOnUi(context, () =>
			{
				var builder = new AlertDialog.Builder(context);
				if (iconId != 0)
					builder.SetIcon(iconId);
				builder.SetTitle(title)
					.SetMessage(message)
					.SetCancelable(false)
					.SetPositiveButton(Localization.Common.Yes(), (s, e) =>
					{
						if (onYes != null)
							onYes();
					})
					.SetNegativeButton(Localization.Common.No(), (s, e) =>
					{
						if (onNo != null)
							onNo();
					})
					.Show();
			});
		}

		// Android resource ids are 0xPPTTEEEE; TT is the resource type, and drawables are type 2.
		private const int DrawableResourceType = 0x02;

		private static bool IsDrawable(int resourceId)
		{
			return ((resourceId >> 16) & 0xFF) == DrawableResourceType;
		}

		// Dialogs are built on the UI thread, as callers often run on a worker thread.
		private static void RunOnUi(Context context, Action action)
		{
			var activity = context as Activity;
			if (activity != null)
				activity.RunOnUiThread(action);
			else
				action();
		}

		#endregion

		#region Loading

		private static ProgressDialog _loadingDialog;

		public static void LoadingShow(Context context, string message)
		{
			LoadingHide();

			_loadingDialog = new ProgressDialog(context);
			_loadingDialog.SetMessage(message);
			_loadingDialog.SetCancelable(false);
			_loadingDialog.Show();
		}

		public static void LoadingShow(Context context, int messageId)
		{
			LoadingShow(context, context.Resources.GetString(messageId));
		}

		public static void LoadingHide()
		{
			if (_loadingDialog != null)
			{
				_loadingDialog.Dismiss();
				_loadingDialog = null;
			}
		}

		#endregion

		#region Pickers

		public static void DateTimeDialogShow(Context context, DateTime date, Action<DateTime> onSet)
		{
			DateTimeDialogShow(context, date, onSet, null);
		}

		public static void DateTimeDialogShow(Context context, DateTime date, Action<DateTime> onSet, string title)
		{
			RunOnUi(context, () =>
			{
				// DatePickerDialog counts months from 0.
				var dialog = new DatePickerDialog(context, (s, e) => onSet(e.Date), date.Year, date.Month - 1, date.Day);
				if (title != null)
					dialog.SetTitle(title);
				dialog.Show();
			});
		}

		/// <summary>
		/// A list with one item marked; choosing an item closes the dialog and passes its index.
		/// </summary>
		public static void SingleSelectDialogShow(Context context, string title, List<string> items, int selectedIndex, Action<int> onSelect)
		{
			RunOnUi(context, () =>
			{
				AlertDialog dialog = null;
				dialog = new AlertDialog.Builder(context)
					.SetTitle(title)
					.SetSingleChoiceItems(items.ToArray(), selectedIndex, (s, e) =>
					{
						dialog.Dismiss();
						onSelect(e.Which);
					})
					.SetNegativeButton(Localization.Common.Cancel(), (s, e) => { })
					.Create();
				dialog.Show();
			});
		}

		/// <summary>
		/// A checklist; OK passes a new list with the checks made, Cancel leaves the given list as it was.
		/// </summary>
		public static void MultiSelectDialogShow(Context context, string title, List<MultiSelectItem> items, Action<List<MultiSelectItem>> onResult)
		{
			RunOnUi(context, () =>
			{
				bool[] checkedItems = items.Select(e => e.Checked).ToArray();

				new AlertDialog.Builder(context)
					.SetTitle(title)
					.SetMultiChoiceItems(items.Select(e => e.DsValue).ToArray(), checkedItems, (s, e) => checkedItems[e.Which] = e.IsChecked)
					.SetPositiveButton(Localization.Common.OK(), (s, e) =>
					{
						onResult(items.Select((item, i) => new MultiSelectItem { IdValue = item.IdValue, DsValue = item.DsValue, Checked = checkedItems[i] }).ToList());
					})
					.SetNegativeButton(Localization.Common.Cancel(), (s, e) => { })
					.Show();
			});
		}

		public static void TextViewDialogShow(Context context, string title, string text, Action<string> onOk)
		{
			TextViewDialogShow(context, title, text, InputTypes.ClassText, onOk);
		}

		/// <summary>
		/// An input box holding text; OK passes what was entered.
		/// </summary>
		public static void TextViewDialogShow(Context context, string title, string text, InputTypes inputType, Action<string> onOk)
		{
			RunOnUi(context, () =>
			{
				var input = new EditText(context);
				input.Text = text;
				input.InputType = InputTypes.ClassText | inputType;

				new AlertDialog.Builder(context)
					.SetTitle(title)
					.SetView(input)
					.SetPositiveButton(Localization.Common.OK(), (s, e) => onOk(input.Text))
					.SetNegativeButton(Localization.Common.Cancel(), (s, e) => { })
					.Show();
			});
		}

		#endregion

		#region Device

		public static void HideKeyboard(Context context, IBinder windowToken)
		{
			var inputMethodManager = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
			inputMethodManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
		}

		public static string GetAppVersion(Context context)
		{
			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}

		public static bool CheckInternetConnection(Context context)
		{
			var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
			return networkInfo != null && networkInfo.IsConnected;
		}

		public static List<BluetoothDevice> GetPairedDeviceList(Context context)
		{
			return new List<BluetoothDevice>(BluetoothAdapter.DefaultAdapter.BondedDevices);
		}

		// The serial port profile, which Bluetooth printers use.
		private const string SerialPortServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

		/// <summary>
		/// Prints a few test lines on a paired Bluetooth printer.
		/// </summary>
		public static void PrintTestData(BluetoothDevice device)
		{
			BluetoothSocket socket = device.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString(SerialPortServiceUuid));
			try
			{
				socket.Connect();

				string text = "PRINTER TEST\r\n" + device.Name + " (" + device.Address + ")\r\n" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "\r\n\r\n\r\n";
				byte[] data = Encoding.ASCII.GetBytes(text);
				socket.OutputStream.Write(data, 0, data.Length);
				socket.OutputStream.Flush();
			}
			finally
			{
				socket.Close();
			}
		}

		public static class Maps
		{
			/// <summary>
			/// Opens the map application with directions from one point to another.
			/// </summary>
			public static void ShowDirectionsOnMap(Context context, decimal fromLatitude, decimal fromLongitude, decimal toLatitude, decimal toLongitude)
			{
				string uri = string.Format(CultureInfo.InvariantCulture, "http://maps.google.com/maps?saddr={0},{1}&daddr={2},{3}", fromLatitude, fromLongitude, toLatitude, toLongitude);
				context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri)));
			}
		}

		#endregion
	}
}
