// Stands in for the device's screen and finger: launches the app and reads one touchscreen command a line (see Device.Execute).
using System;
using System.IO;
using Android.Host;

static class Program
{
	static int Main(string[] args)
	{
		var app = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iSalesDroid.dll");
		var echo = Console.IsInputRedirected;
		try
		{
			Device.Start(Path.GetFullPath(app));
			string line;
			while (Device.IsRunning && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "" || line.StartsWith("#")) continue;
				if (echo) Console.WriteLine("> " + line);
				if (line == "quit") { Device.Stop(); return 0; }
				try
				{
					Console.Write(Device.Execute(line) ?? "");
				}
				catch (DeviceCommandException e)
				{
					Console.WriteLine("error: " + e.Message);
				}
			}
			if (!Device.IsRunning) Console.WriteLine("app closed");
			Device.Stop();
			return 0;
		}
		catch (DeviceCrashedException e)
		{
			Console.WriteLine("crash: " + e.InnerException);
			return 1;
		}
		catch (TimeoutException e)
		{
			Console.WriteLine("error: " + e.Message);
			return 2;
		}
	}
}
