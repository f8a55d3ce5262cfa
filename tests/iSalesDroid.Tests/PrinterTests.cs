/*
 * Tests for Bluetooth printer settings, run on a fresh device whose paired devices come from the
 * ISALES_BT_DEVICES variable. That variable is set before Start and cleared in Dispose. Spinner
 * position 1 picks Office and position 2 picks Van. Saved choices are read back from the
 * PRINTER_PORT_<kind> parameters. A test print writes a file under Root, named after the device
 * address with its colons turned to dashes.
 */
using System;
using System.IO;
using Android.Host;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J26: the Bluetooth printer of each document kind, and the test print.
	/// </summary>
	public class PrinterTests : DeviceTest
	{
		/// <summary>
		/// Paired devices as name=address pairs separated by ';'.
		/// </summary>
		const string Devices = "Office=AA:BB:CC:DD:EE:01;Van=AA:BB:CC:DD:EE:02";

		/// <summary>A fresh device with these paired devices: from Main to Settings and its printer entry.</summary>
		static void OpenPrinterSettings(string devices)
		{
			Environment.SetEnvironmentVariable("ISALES_BT_DEVICES", devices);
			Start();
			LogIn(Agent, Password);
			Device.Item("GrdMain", 10);
			Assert.Contains("[0] Printer Settings", Shown);
			Device.Item("android:list", 0);
		}

		static string Port(string kind) => (string)Scalar("select DS_VALUE from APP_PARAMETER where DS_KEY = 'PRINTER_PORT_" + kind + "'");

		public override void Dispose()
		{
			base.Dispose();
			// Clearing the variable after the base cleanup means later tests start with no paired
			// devices.
			Environment.SetEnvironmentVariable("ISALES_BT_DEVICES", null);
		}

		[Fact]
		public void PrintersAreSavedPerDocumentKindShownAgainAndTheTestPrintReachesThePrinter()
		{
			OpenPrinterSettings(Devices);
			Device.Select("PrinterSettings_spnInvoicePrinter", 1);
			Device.Select("PrinterSettings_spnWaybillPrinter", 2);
			Device.Select("PrinterSettings_spnReportPrinter", 1);
			Device.Tap("iSales_btnSave");

			Assert.Contains("message: \"Printers Saved\"", Shown);
			Assert.Equal("AA:BB:CC:DD:EE:02", Port("WAYBILL"));
			Device.DialogAction("positive");
			Device.Back();
			Device.Item("android:list", 0);
			var shown = Shown;
			Assert.Contains("PrinterSettings_spnInvoicePrinter Spinner \"Office\"", shown);
			Assert.Contains("PrinterSettings_spnWaybillPrinter Spinner \"Van\"", shown);
			Assert.Contains("PrinterSettings_spnReportPrinter Spinner \"Office\"", shown);

			Device.Select("PrinterSettings_spnTestPrinter", 2);
			Device.Tap("PrinterSettings_btnTestPrinter");

			// The test print names the chosen device and its address on its second line.
			Assert.StartsWith("PRINTER TEST\r\nVan (AA:BB:CC:DD:EE:02)\r\n", File.ReadAllText(Path.Combine(Root, "printer-AA-BB-CC-DD-EE-02.txt")));
		}

		[Fact]
		public void AKindLeftUnsetIsStoredEmptyOnlyAfterConfirming()
		{
			OpenPrinterSettings(Devices);
			Device.Select("PrinterSettings_spnInvoicePrinter", 1);
			Device.Select("PrinterSettings_spnReportPrinter", 2);

			Device.Tap("iSales_btnSave");
			Assert.Contains("Some document types not associated to any printer.", Shown);
			// Declining the warning writes nothing, so the invoice port keeps its seeded COM1.
			Device.DialogAction("negative");
			Assert.Equal("COM1", Port("INVOICE"));

			Device.Tap("iSales_btnSave");
			Device.DialogAction("positive");
			Assert.Equal("AA:BB:CC:DD:EE:01", Port("INVOICE"));
			// After confirming, the kind left unset is stored as an empty string.
			Assert.Equal("", Port("WAYBILL"));
			Assert.Equal("AA:BB:CC:DD:EE:02", Port("REPORT"));
		}

		[Fact]
		public void TestPrintWithoutAChosenPrinterShowsTheMessageAndPrintsNothing()
		{
			OpenPrinterSettings(Devices);

			Device.Tap("PrinterSettings_btnTestPrinter");

			Assert.Contains("message: \"Please select the test printer\"", Shown);
			// With no test printer chosen, no printer file is written.
			Assert.Empty(Directory.GetFiles(Root, "printer-*"));
		}

		[Fact]
		public void WithoutPairedDevicesSavingIsOff()
		{
			OpenPrinterSettings("");

			// With an empty device list the Save button is shown disabled.
			Assert.Contains("iSales_btnSave Button \"Save\" disabled", Shown);
		}
	}
}
