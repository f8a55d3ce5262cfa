// Stands in for the device itself: the UI thread and its queue, the AsyncTask worker, the activity stack, dialogs and device settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
	// The app crashed on the device: the exception it died of is the inner one.
	public class DeviceCrashedException : Exception
	{
		public DeviceCrashedException(Exception inner) : base("The app crashed: " + inner.GetType().FullName + ": " + inner.Message, inner) { }
	}

	// A command the screen can't take (no such view, a disabled button, no dialog open...).
	public class DeviceCommandException : Exception
	{
		public DeviceCommandException(string message) : base(message) { }
	}

	public static partial class Device
	{
		// One device run: from Start to the app's end (last activity finished, KillProcess, a crash) or Stop.
		sealed class Run
		{
			public readonly object Sync = new object();
			public readonly Queue<Action> Ui = new Queue<Action>();
			public readonly Queue<Action> Background = new Queue<Action>();
			public Thread UiThread, WorkerThread;
			public bool UiBusy;
			public int Workers;
			public volatile bool Running = true;
			public Exception Crash;
			public bool CrashReported;
			public int PoolBaseline;
			public readonly List<Activity> Stack = new List<Activity>();
			public readonly List<Dialog> AllDialogs = new List<Dialog>();
			// A dialog is drawn in its activity's window, so it shows only while that activity is on top.
			public IEnumerable<Dialog> Dialogs => AllDialogs.Where(d => !(d.Context is Activity) || d.Context == Stack.LastOrDefault());
			public ContextMenu Menu;
			public readonly List<string> Outside = new List<string>();
			public TaskCompletionSource<string> Scan;
			public string ScanTop, ScanBottom;
			public readonly Queue<string> Scans = new Queue<string>();
			public View Focused;
		}

		static Run run;
		static Assembly app;

		public static bool IsRunning => run != null && run.Running;
		public static Activity CurrentActivity => IsRunning ? Ui(() => run.Stack.LastOrDefault()) : null;

		// ---- start and stop ----

		// Loads the app from a file and starts its launcher activity.
		public static void Start(string appAssemblyPath) => Start(Assembly.LoadFrom(appAssemblyPath));

		// Starts the app's [Activity(MainLauncher = true)] activity; the app is found among the loaded assemblies when not given.
		public static void Start(Assembly appAssembly = null)
		{
			appAssembly = appAssembly ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetType("iSalesDroid.Resource") != null)
				?? throw new InvalidOperationException("no app assembly (with iSalesDroid.Resource) is loaded");
			var launcher = appAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("the app has no [Activity(MainLauncher = true)]");
			Start(launcher);
		}

		// Starts a run with the given activity first (what the launcher icon does for the main one).
		public static void Start(System.Type activity)
		{
			Stop();
			app = activity.Assembly;
			ResetResources();
			var r = new Run();
			// The pool work already running (the test runner's, timers an earlier run left ticking) is not the
			// app's: the least of a few samples leaves out callbacks that only happened to be running.
			r.PoolBaseline = Enumerable.Range(0, 10).Min(i => { Thread.Sleep(2); return PoolBusy(); });
			r.UiThread = new Thread(() => UiLoop(r)) { IsBackground = true, Name = "main" };
			r.WorkerThread = new Thread(() => WorkerLoop(r)) { IsBackground = true, Name = "AsyncTask #1" };
			run = r;
			r.UiThread.Start();
			r.WorkerThread.Start();
			var intent = new Intent();
			intent.Component = activity;
			Post(() => Launch(intent, null, -1));
			WaitIdle();
		}

		// Ends the current run (without the app hearing of it) and forgets its screens.
		public static void Stop()
		{
			var r = run;
			if (r == null) return;
			lock (r.Sync) { r.Running = false; Monitor.PulseAll(r.Sync); }
			r.Scan?.TrySetResult(null);
			if (Thread.CurrentThread != r.UiThread) r.UiThread.Join(5000);
		}

		// ---- threads ----

		internal static bool IsCurrentRun(object r) => r == run;

		internal static bool IsUiThread => run != null && Thread.CurrentThread == run.UiThread;

		internal static void Post(Action action)
		{
			var r = run;
			if (r == null || r.UiThread == null) { action(); return; }
			lock (r.Sync)
			{
				if (!r.Running) return;
				r.Ui.Enqueue(action);
				Monitor.PulseAll(r.Sync);
			}
		}

		internal static void RunOnUi(Action action)
		{
			if (run == null || IsUiThread) action(); else Post(action);
		}

		internal static void RunWorker(Action action)
		{
			var r = run;
			if (r == null) { action(); return; }
			lock (r.Sync)
			{
				if (!r.Running) return;
				r.Workers++;
				r.Background.Enqueue(action);
				Monitor.PulseAll(r.Sync);
			}
		}

		sealed class UiSynchronizationContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => Ui(() => { d(state); return 0; });
			public override SynchronizationContext CreateCopy() => this;
		}

		static void UiLoop(Run r)
		{
			SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
			while (true)
			{
				Action next;
				lock (r.Sync)
				{
					while (r.Running && r.Ui.Count == 0) Monitor.Wait(r.Sync);
					if (!r.Running) { r.Ui.Clear(); return; }
					next = r.Ui.Dequeue();
					r.UiBusy = true;
				}
				try { next(); }
				catch (Exception e) { Crashed(r, e); }
				lock (r.Sync) { r.UiBusy = false; Monitor.PulseAll(r.Sync); }
			}
		}

		static void WorkerLoop(Run r)
		{
			while (true)
			{
				Action next;
				lock (r.Sync)
				{
					while (r.Running && r.Background.Count == 0) Monitor.Wait(r.Sync);
					if (!r.Running) { r.Background.Clear(); r.Workers = 0; return; }
					next = r.Background.Dequeue();
				}
				try { next(); }
				catch (Exception e) { Crashed(r, e); }
				lock (r.Sync) { r.Workers--; Monitor.PulseAll(r.Sync); }
			}
		}

		static void Crashed(Run r, Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			lock (r.Sync)
			{
				if (r.Crash == null) r.Crash = e;
				r.Running = false;
				Monitor.PulseAll(r.Sync);
			}
			r.Scan?.TrySetResult(null);
		}

		static int PoolBusy()
		{
			ThreadPool.GetMaxThreads(out var max, out _);
			ThreadPool.GetAvailableThreads(out var available, out _);
			return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
		}

		// Waits until the UI queue is empty and no AsyncTask, pool work item or timer callback is running; throws when the app crashed meanwhile.
		public static void WaitIdle(int timeoutMilliseconds = 300000)
		{
			var r = run;
			if (r == null) return;
			if (Thread.CurrentThread == r.UiThread) throw new InvalidOperationException("WaitIdle on the UI thread");
			var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
			var quiet = 0;
			while (quiet < 3)
			{
				bool idle;
				lock (r.Sync) idle = !r.Running || (r.Ui.Count == 0 && !r.UiBusy && r.Workers == 0);
				if (idle && (!r.Running || PoolBusy() <= r.PoolBaseline)) quiet++; else quiet = 0;
				if (DateTime.UtcNow > deadline) throw new TimeoutException("the device did not become idle");
				Thread.Sleep(quiet > 0 ? 5 : 10);
			}
			ThrowIfCrashed(r);
		}

		static void ThrowIfCrashed(Run r)
		{
			if (r.Crash != null && !r.CrashReported)
			{
				r.CrashReported = true;
				throw new DeviceCrashedException(r.Crash);
			}
		}

		// Runs code on the UI thread and returns its result (a test reading the screen, a shell command).
		public static T Ui<T>(Func<T> func)
		{
			var r = run;
			if (r == null || Thread.CurrentThread == r.UiThread || !r.Running) return func();
			var done = new ManualResetEventSlim();
			T result = default(T);
			Exception error = null;
			Post(() =>
			{
				try { result = func(); }
				catch (Exception e) { error = e; }
				finally { done.Set(); }
			});
			while (!done.Wait(50))
				if (!r.Running) { ThrowIfCrashed(r); throw new DeviceCommandException("the app is not running"); }
			if (error is DeviceCommandException) throw error;
			if (error != null) { Crashed(r, error); ThrowIfCrashed(r); }
			return result;
		}

		public static void Ui(Action action) => Ui(() => { action(); return 0; });

		// ---- activities ----

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			var caller = from as Activity;
			if (caller != null && caller.HostRun != run) return;
			if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
			{
				Post(() => Launch(intent, caller, requestCode));
				return;
			}
			// Another app's screen (a call, a map, the settings): the device notes it, and a result comes back as cancelled.
			Post(() =>
			{
				run.Outside.Add(intent.ToString());
				if (requestCode >= 0 && caller != null && !caller.IsFinishing) caller.PerformActivityResult(requestCode, Result.Canceled, null);
			});
		}

		static void Launch(Intent intent, Activity caller, int requestCode)
		{
			var r = run;
			var a = (Activity)Activator.CreateInstance(intent.Component);
			a.Intent = intent;
			a.Caller = caller;
			a.RequestCode = requestCode;
			r.Stack.Add(a);
			a.HostRun = r;
			a.PerformCreate(null);
			if (a.IsFinishing) return;
			a.PerformResume();
		}

		internal static void Finish(Activity a)
		{
			if (a.IsFinishing) return;
			a.IsFinishing = true;
			Post(() => Destroy(a));
		}

		static void Destroy(Activity a)
		{
			var r = run;
			if (a.Destroyed) return;
			a.Destroyed = true;
			var wasTop = r.Stack.LastOrDefault() == a;
			r.Stack.Remove(a);
			foreach (var d in r.AllDialogs.Where(d => d.Context == a).ToList()) { d.IsShowing = false; r.AllDialogs.Remove(d); }
			if (r.Menu?.Activity == a) r.Menu = null;
			if (a.RequestCode >= 0 && a.Caller != null && r.Stack.Contains(a.Caller))
				a.Caller.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData);
			var top = r.Stack.LastOrDefault();
			if (wasTop && top != null && !top.IsFinishing) top.PerformResume();
			a.PerformDestroy();
			if (r.Stack.Count == 0) Post(() => EndWhenEmpty(r));
		}

		// With no screen left and nothing more queued (a finish may come before the start of the next screen), the app has ended.
		static void EndWhenEmpty(Run r)
		{
			if (r.Stack.Count > 0) return;
			bool more;
			lock (r.Sync) more = r.Ui.Count > 0;
			if (more) Post(() => EndWhenEmpty(r)); else End(r);
		}

		// The app's last screen closed, or it killed its process: the run ends.
		static void End(Run r)
		{
			lock (r.Sync) { r.Running = false; Monitor.PulseAll(r.Sync); }
			r.Scan?.TrySetResult(null);
		}

		internal static void Kill()
		{
			var r = run;
			if (r != null) End(r);
		}

		// ---- dialogs and menus ----

		internal static void ShowDialog(Dialog d) { if (!run.AllDialogs.Contains(d)) run.AllDialogs.Add(d); }
		internal static void RemoveDialog(Dialog d) => run?.AllDialogs.Remove(d);

		internal sealed class MenuItem : IMenuItem
		{
			public MenuItem(int groupId, int itemId, string title) { GroupId = groupId; ItemId = itemId; Title = title; }
			public int ItemId { get; }
			public int GroupId { get; }
			public string Title { get; }
			public bool IsEnabled { get; private set; } = true;
			public ISubMenu SubMenu { get; set; }
			public bool HasSubMenu => SubMenu != null;
			public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
		}

		internal class ContextMenu : IContextMenu, ISubMenu
		{
			public readonly List<MenuItem> Items = new List<MenuItem>();
			public Activity Activity;
			public string Header;

			public IMenuItem Add(int groupId, int itemId, int order, string title)
			{
				var i = new MenuItem(groupId, itemId, title);
				Items.Add(i);
				return i;
			}

			public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, Activity.GetString(titleRes));

			public ISubMenu AddSubMenu(string title)
			{
				var sub = new ContextMenu { Activity = Activity, Header = title };
				var i = new MenuItem(0, 0, title) { SubMenu = sub };
				Items.Add(i);
				return sub;
			}

			public IMenuItem GetItem(int index) => Items[index];
			public IContextMenu SetHeaderTitle(int titleRes) { Header = Activity.GetString(titleRes); return this; }
		}

		internal static bool ShowContextMenu(View v, IContextMenuContextMenuInfo info)
		{
			var a = v.Context as Activity ?? run.Stack.LastOrDefault();
			if (a == null) return false;
			var menu = new ContextMenu { Activity = a };
			a.OnCreateContextMenu(menu, v, info);
			if (menu.Items.Count == 0) return false;
			run.Menu = menu;
			return true;
		}

		// ---- focus ----

		internal static void Focus(View v) { if (run != null) run.Focused = v; }

		// The focused view of an activity: the last one typed into or asked for focus, else (as in touch mode) its first text field.
		internal static View FocusIn(Activity a)
		{
			var f = run?.Focused;
			for (var p = f; p != null; p = p.ParentView)
				if (p == a.ContentView) return f;
			return Visible(a.ContentView).FirstOrDefault(v => v is EditText && v.Enabled);
		}

		// ---- the scanner ----

		internal static Task<string> Scanner(string top, string bottom)
		{
			var r = run;
			lock (r.Sync)
			{
				if (r.Scans.Count > 0) return Task.FromResult(r.Scans.Dequeue());
				r.Scan = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
				r.ScanTop = top;
				r.ScanBottom = bottom;
				return r.Scan.Task;
			}
		}

		// ---- device settings ----

		internal static OS.IBinder WindowToken { get; } = new OS.Binder();
		internal static string PackageName => app?.GetName().Name.ToLowerInvariant() ?? "app";
		internal static string VersionName => app?.GetName().Version.ToString(3) ?? "1.0.0";

		public static string StoragePath
		{
			get
			{
				var p = System.Environment.GetEnvironmentVariable("ISALES_STORAGE");
				if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(System.Environment.CurrentDirectory, "sdcard");
				System.IO.Directory.CreateDirectory(p);
				return p;
			}
		}

		internal static (double Lat, double Lng)? Location
		{
			get
			{
				var s = System.Environment.GetEnvironmentVariable("ISALES_LOCATION");
				var parts = (s ?? "").Split(',');
				if (parts.Length == 2 && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
					&& double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
					return (lat, lng);
				return null;
			}
		}

		internal static IEnumerable<(string Name, string Address)> PairedDevices()
		{
			var s = System.Environment.GetEnvironmentVariable("ISALES_BT_DEVICES") ?? "";
			foreach (var entry in s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var eq = entry.IndexOf('=');
				if (eq > 0) yield return (entry.Substring(0, eq).Trim(), entry.Substring(eq + 1).Trim());
			}
		}

		internal static Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case Context.LocationService: return new Locations.LocationManager();
				case Context.InputMethodService: return new Views.InputMethods.InputMethodManager();
				case Context.ConnectivityService: return new Net.ConnectivityManager();
				default: return null;
			}
		}

		internal static string LabelOf(System.Type t) => t.GetCustomAttribute<ActivityAttribute>()?.Label;
	}
}
