using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Android.Host;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// The back-office replacement (stubs/AgentSyncService), started once per run on 127.0.0.1
	/// and stopped when the run ends. Reset gives its store back its seed.
	/// </summary>
	public static class BackOffice
	{
		public static readonly int Port = 18200 + Process.GetCurrentProcess().Id % 700;
		public static string Url => "http://127.0.0.1:" + Port + "/AgentSyncService.asmx";
		static readonly string Store = Path.Combine(Path.GetTempPath(), "isales-backoffice-" + Port + ".db3");
		static bool started;

		static string Script(string name, [CallerFilePath] string here = null)
		{
			return Path.Combine(Path.GetDirectoryName(here), "..", "..", "stubs", "AgentSyncService", name);
		}

		static void Run(string script)
		{
			var info = new ProcessStartInfo("sh", Script(script) + " " + Port) { UseShellExecute = false, RedirectStandardOutput = true };
			info.EnvironmentVariables["AGENTSYNC_DB"] = Store;
			using (var p = Process.Start(info))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0)
					throw new InvalidOperationException(script + " failed with " + p.ExitCode);
			}
		}

		/// <summary>Reads one value from the service's own store (what it keeps of an upload).</summary>
		public static object Scalar(string sql)
		{
			using (var db = new SqliteConnection("Data Source=" + Store))
			{
				db.Open();
				using (var cmd = new SqliteCommand(sql, db))
					return cmd.ExecuteScalar();
			}
		}

		/// <summary>Starts the service if it isn't running, with its store made anew from the seed.</summary>
		public static void Reset()
		{
			File.Delete(Store);
			if (started)
				return;
			Run("start.sh");
			started = true;
			AppDomain.CurrentDomain.DomainUnload += (s, e) => Run("stop.sh");
			AppDomain.CurrentDomain.ProcessExit += (s, e) => Run("stop.sh");
		}
	}

	/// <summary>
	/// A test that drives the app's screens on the Android stand-in, as the device shell does.
	/// </summary>
	public abstract class DeviceTest : StorageTest
	{
		protected const string Agent = "1001", Password = "1234";

		protected static void Start()
		{
			Device.Start(typeof(SplashScreen).Assembly);
		}

		protected static string Screen => Device.CurrentActivity?.GetType().Name;

		protected static string Shown => Device.Show().Replace("\r", "");

		protected static void LogIn(string agent, string password)
		{
			Device.TypeText("txtUsername", agent);
			Device.TypeText("txtPassword", password);
			Device.Tap("btnLogin");
		}

		/// <summary>From Main: the Sync tile, the server address pointed at the back office.</summary>
		protected static void OpenSync()
		{
			Device.Item("GrdMain", 9);
			Device.Tap("rlServerUrl");
			Device.TypeText("EditText", BackOffice.Url);
			Device.DialogAction("positive");
		}

		/// <summary>From Main: the Sync tile, upload, Start.</summary>
		protected static void Upload()
		{
			Device.Item("GrdMain", 9);
			Device.Check("rbUpload");
			Device.Tap("btnStartProcess");
		}

		/// <summary>A fresh device, logged in as the seeded agent, with the back office's data downloaded: on Main.</summary>
		protected static void Downloaded()
		{
			BackOffice.Reset();
			Start();
			LogIn(Agent, Password);
			OpenSync();
			Device.Tap("btnStartProcess");
			Device.DialogAction("positive");
		}

		/// <summary>
		/// Downloaded, with a visit to the customer open (started as the customer card starts it),
		/// and the program started again: on Main with the restored visit's tiles on.
		/// </summary>
		protected static void Visiting(int idCustomer)
		{
			Downloaded();
			Device.Ui(() => CUS.Functions.VisitStart(CUS.Customer.GetInstance(idCustomer)));
			Device.Stop();
			Start();
			LogIn(Agent, Password);
			Device.DialogAction("positive");
		}

		public override void Dispose()
		{
			Device.Stop();
			base.Dispose();
		}
	}
}
