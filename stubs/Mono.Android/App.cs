// Stands in for Android.App: activities, the service base, dialogs and the [Activity] attribute.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	public class Activity : Context
	{
		internal View ContentView;
		internal readonly HashSet<View> ContextMenuViews = new HashSet<View>();
		internal int RequestCode = -1;
		internal Activity Caller;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal bool Destroyed;
		internal object HostRun;
		string title;

		public Activity() { }

		public Intent Intent { get; set; }
		public string Title { get => title ?? Device.LabelOf(GetType()); set => title = value; }
		public Window Window { get; } = new Window();
		public IWindowManager WindowManager { get; } = new WindowManager();
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public View CurrentFocus => Device.FocusIn(this);
		public bool IsFinishing { get; internal set; }

		public void SetContentView(int layoutResID) => ContentView = Device.Inflate(this, layoutResID, null, false);
		public void SetContentView(View view) => ContentView = view;

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public View FindViewById(int id) => ContentView?.FindViewById(id);

		/// <summary>
		/// RequestWindowFeature returns true for every feature in this stub and enables nothing,
		/// unlike Android, which returns whether the feature is supported.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		/// <summary>
		/// OverridePendingTransition ignores both animations in this stub, unlike Android, which
		/// plays them on the next activity change.
		/// </summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public override void StartActivity(Intent intent) => Device.StartActivity(this, intent, -1);
		public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, intent, requestCode);

		public void SetResult(Result resultCode) => SetResult(resultCode, null);
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

		public virtual void Finish() => Device.Finish(this);

		/// <summary>
		/// RunOnUiThread drops the action in this stub when a HostRun is set and is not the current
		/// run, unlike Android, which runs it on the UI thread either way.
		/// </summary>
		public void RunOnUiThread(Action action) { if (HostRun == null || Device.IsCurrentRun(HostRun)) Device.RunOnUi(action); }

		public void RegisterForContextMenu(View view) => ContextMenuViews.Add(view);

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed() => Finish();
		public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
		public virtual bool OnContextItemSelected(IMenuItem item) => false;

		internal void PerformCreate(Bundle b) => OnCreate(b);
		internal void PerformResume() => OnResume();
		internal void PerformDestroy() => OnDestroy();
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
	}

	public class ListActivity : Activity
	{
		ListView listView;

		public ListView ListView
		{
			get
			{
				if (listView == null)
				{
					listView = FindViewById<ListView>(Android.Resource.Id.List);
					if (listView == null) { listView = new ListView(this) { Id = Android.Resource.Id.List }; SetContentView(listView); }
				}
				return listView;
			}
		}

	}

	public class ExpandableListActivity : Activity
	{
		ExpandableListView listView;

		public ExpandableListView ExpandableListView
		{
			get
			{
				if (listView == null)
				{
					listView = FindViewById<ExpandableListView>(Android.Resource.Id.List);
					if (listView == null) { listView = new ExpandableListView(this) { Id = Android.Resource.Id.List }; SetContentView(listView); }
				}
				return listView;
			}
		}
	}

	public class TabActivity : Activity
	{
		public TabHost TabHost => FindViewById<TabHost>(Android.Resource.Id.TabHost);
	}

	public abstract class Service : Context
	{
		protected Service() { }
		public abstract IBinder OnBind(Intent intent);
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		bool created;
		internal View ContentView;

		public Dialog(Context context) { Context = context; }

		public Context Context { get; }
		internal bool IsShowing { get; set; }
		internal string TitleText { get; set; }
		internal bool Cancelable { get; set; } = true;

		public void SetContentView(int layoutResID) => ContentView = Device.Inflate(Context, layoutResID, null, false);
		public void SetContentView(View view) => ContentView = view;
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public View FindViewById(int id) => ContentView?.FindViewById(id);

		public virtual void SetTitle(string title) => TitleText = title;
		public void SetCancelable(bool flag) => Cancelable = flag;

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		public virtual void Show()
		{
			Device.RunOnUi(() =>
			{
				if (!created) { created = true; OnCreate(null); }
				if (IsShowing) return;
				IsShowing = true;
				Device.ShowDialog(this);
			});
		}

		public virtual void Dismiss()
		{
			Device.RunOnUi(() =>
			{
				if (!IsShowing) return;
				IsShowing = false;
				Device.RemoveDialog(this);
			});
		}

		public virtual void Cancel()
		{
			Device.RunOnUi(() =>
			{
				if (!IsShowing) return;
				Dismiss();
			});
		}
	}

	public class AlertDialog : Dialog
	{
		internal string Message;
		internal string[] Items;
		internal int CheckedItem = -1;
		internal bool[] CheckedItems;
		internal ChoiceMode Choice;
		internal EventHandler<DialogClickEventArgs> ItemClick;
		internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceClick;
		internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

		public const int ButtonPositive = -1;
		public const int ButtonNegative = -2;
		public const int ButtonNeutral = -3;

		protected internal AlertDialog(Context context) : base(context) { }

		public void SetMessage(string message) => Message = message;

		// A tap on a button: its listener runs, then the dialog closes.
		internal void ClickButton(int which)
		{
			Buttons[which].Handler?.Invoke(this, new DialogClickEventArgs(which));
			Dismiss();
		}

		// A tap on a list item: a choice list marks the item.
		internal void ClickItem(int which)
		{
			if (Choice == ChoiceMode.Multiple)
			{
				CheckedItems[which] = !CheckedItems[which];
				MultiChoiceClick?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, CheckedItems[which]));
				return;
			}
			if (Choice == ChoiceMode.Single) CheckedItem = which;
			ItemClick?.Invoke(this, new DialogClickEventArgs(which));
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly AlertDialog d;

			public Builder(Context context) { this.context = context; d = new AlertDialog(context); }

			public Builder SetTitle(string title) { d.SetTitle(title); return this; }
			public Builder SetTitle(int titleId) { d.SetTitle(context.GetString(titleId)); return this; }
			public Builder SetMessage(string message) { d.Message = message; return this; }
			public Builder SetMessage(int messageId) { d.Message = context.GetString(messageId); return this; }
			/// <summary>
			/// SetIcon ignores the icon in this stub, unlike Android, which shows it beside the
			/// title.
			/// </summary>
			public Builder SetIcon(int iconId) => this;
			public Builder SetCancelable(bool cancelable) { d.Cancelable = cancelable; return this; }
			public Builder SetView(View view) { d.ContentView = view; return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons[ButtonPositive] = (text, handler); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(context.GetString(textId), handler);
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Buttons[ButtonNegative] = (text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(context.GetString(textId), handler);

			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
			{
				d.Items = items; d.Choice = ChoiceMode.Single; d.CheckedItem = checkedItem; d.ItemClick = handler;
				return this;
			}

			public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
			{
				d.Items = items; d.Choice = ChoiceMode.Multiple; d.CheckedItems = checkedItems ?? new bool[items.Length]; d.MultiChoiceClick = handler;
				return this;
			}

			/// <summary>
			/// Create gives back the same dialog on every call in this stub, unlike Android, which
			/// builds a new dialog each time.
			/// </summary>
			public AlertDialog Create() => d;

			public AlertDialog Show()
			{
				d.Show();
				return d;
			}
		}
	}

	/// <summary>
	/// ProgressDialog adds nothing to AlertDialog in this stub, so it shows no spinner or progress
	/// bar, unlike Android, which shows one beside the message.
	/// </summary>
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }

	}

	public class DatePickerDialog : AlertDialog
	{
		readonly EventHandler<DateSetEventArgs> callBack;
		internal DateTime Date;

		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
		{
			this.callBack = callBack;
			Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
			Buttons[ButtonPositive] = ("OK", (s, e) => this.callBack?.Invoke(this, new DateSetEventArgs(Date)));
			Buttons[ButtonNegative] = ("Cancel", null);
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs(DateTime date) { Date = date; }
			public DateTime Date { get; }
			}
	}
}
