// Stands in for Android.OS: Bundle, IBinder, storage Environment, Process and AsyncTask on the device's threads.
using System;
using System.Threading;
using Android.Host;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object { }

	public interface IBinder { }

	internal sealed class Binder : Java.Lang.Object, IBinder { }

	public static class Environment
	{
		public const string DirectoryDcim = "DCIM";

		public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.StoragePath);

		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
	}

	// The main thread's message loop; worker threads have none.
	public sealed class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();

		public static Looper MyLooper() => Device.IsUiThread ? MainLooper : null;
	}

	public static class Process
	{
		public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

		// Ends the device run (the app), never the process hosting the device.
		public static void KillProcess(int pid) => Device.Kill();
	}

	public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected AsyncTask() { }

		protected abstract TResult RunInBackground(params TParams[] @params);
		protected virtual void OnPreExecute() { }
		protected virtual void OnPostExecute(TResult result) { }

		public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
		{
			Device.RunOnUi(() =>
			{
				OnPreExecute();
				Device.RunWorker(() =>
				{
					var result = RunInBackground(@params);
					Device.Post(() => OnPostExecute(result));
				});
			});
			return this;
		}
	}
}
