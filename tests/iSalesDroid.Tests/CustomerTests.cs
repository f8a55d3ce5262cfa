using System.IO;
using System.Linq;
using Android.Host;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J13–J16 and J24: the customer card's accounting and sales history, messages and videos, and the agent's messages.
	/// </summary>
	public class CustomerTests : DeviceTest
	{
		/// <summary>From Main: the Visit tile, all days, the card of the customer at that row opened on its sub-screen at that row.</summary>
		static void OpenFromCard(int customerRow, int infoRow)
		{
			// Each step taps a list that exists only on the screen opened by the step before, so
			// the order cannot change.
			Device.Item("GrdMain", 0);
			Device.Select("spnDays", 0);
			Device.Item("lvwCustomers", customerRow);
			Device.Item("lvwInfos", infoRow);
		}

		[Fact]
		public void AccountingHistoryListsPaymentsAndOpenInvoices()
		{
			Downloaded();
			// This transaction has nothing unclosed. The final assertion expects INV-0999 to be
			// missing, so settled transactions are left out of the history.
			Execute("insert into ACC_TRANSACTION_HISTORY (ID_CUSTOMER, ID_TRANSACTION, DT_TRANSACTION, DS_DOC_NUMBER, MT_DEBIT, MT_UNCLOSED, ID_TRANSACTION_TYPE) values (2001, 9010, '2026-10-01 00:00:00', 'INV-0999', 40, 0, 1)");
			// An invoice made on the device and not sent yet, partly collected.
			Execute("insert into ORD_INVOICE_HEADER (ID_INVOICE, ID_CUSTOMER, DT_INVOICE, DS_INVOICE_SERIAL, DS_INVOICE_SEQUENCE, MT_TOTAL_AMOUNT, VR_MT_UNCLOSED_AMOUNT, MT_DUE_DAYS, VR_FL_SENT, ID_INVOICE_STATUS) values (1, 2001, '2026-12-01 00:00:00', 'A', '0101', 60, 20, 30, 0, 1)");

			// The inserted rows belong to 2001, and the device-made invoice appears on this
			// screen, so customer row 0 is 2001.
			OpenFromCard(0, 7);

			Assert.Equal("AccountingHistory", Screen);
			var shown = Shown;
			Assert.Contains("[0] Payments (open)", shown);
			Assert.Contains(" | COL-501 | 150", shown);
			Assert.Contains("[2] Open invoices (open)", shown);
			// The columns are document number, open amount, then total: INV-1001 has 100 still
			// open of 250.
			Assert.Contains(" | INV-1001 | 100 | 250", shown);
			Assert.Contains(" | INV-1002 | 80.5 | 80.5", shown);
			// The local invoice is named serial-dash-sequence, so 'A' and '0101' give A-0101. Its
			// unclosed 20 comes before its total 60, matching the inserted row.
			Assert.Contains(" | A-0101 | 20 | 60", shown);
			Assert.DoesNotContain("INV-0999", shown);
		}

		[Fact]
		public void SalesHistoryShowsTheChosenMeasureByCategoryOrByDate()
		{
			Downloaded();

			OpenFromCard(0, 8);

			Assert.Equal("SalesHistory", Screen);
			Assert.Contains("[0] Beverages (open)", Shown);
			// Rows 5 and 10 close the first two category groups. With the default measure their
			// totals are 140 and 75.
			Assert.Contains("[5] Total | 140", Shown);
			Assert.Contains("[10] Total | 75", Shown);

			// Another measure changes the same total row to 162.00, now shown with two decimals.
			Device.Check("radio4");
			Assert.Contains("[5] Total | 162.00", Shown);

			// Grouping by date makes each group a date with its categories under it. Here
			// Beverages 50.00 plus Snacks 27.5 give the Total 77.50 at row 3.
			Device.Check("chkGroupByDate");
			var shown = Shown;
			Assert.Contains("[1] Beverages | 50.00", shown);
			Assert.Contains("[2] Snacks | 27.5", shown);
			Assert.Contains("[3] Total | 77.50", shown);
			Assert.Contains("[6] Total | 37.00", shown);
		}

		[Fact]
		public void StatisticsMergeLinesPerCategoryAndDateAndPriceOnTheCustomersList()
		{
			Downloaded();
			// Two visits to 2003 (price list 2) on one day; quantities with a decimal comma.
			Execute("insert into HHT_CUSTOMER_VISIT_STATISTICS (ID_CUSTOMER, DT_VISIT, DS_SALES) values (2003, '2026-03-02 00:00:00', '1;10@4;2,5@5;4@'), (2003, '2026-03-02 00:00:00', '1;5@')");
			var customer = Device.Ui(() => CUS.Customer.GetInstance(2003));

			// Both visits fall on the same date, so grouping by date yields one entry. Products 1
			// (10 + 5) and 4 (2.5) give Beverages 17.5, and product 5 gives Snacks 4, for a Total
			// of 21.5.
			var byDate = Device.Ui(() => HHT.CustomerStatistics.RetrieveStatistics(customer, true)).Single();
			Assert.Equal(new[] { "Beverages", "Snacks", "Total" }, byDate.Details.Select(d => d.DsCategory));
			Assert.Equal(new[] { 17.5m, 4m, 21.5m }, byDate.Details.Select(d => d.MtSmallest));
			// The second measure adds up the same way: 19.375 + 4.2 = 23.575.
			Assert.Equal(new[] { 19.375m, 4.2m, 23.575m }, byDate.Details.Select(d => d.MtRuble));

			// Grouping by category yields one entry per category. Each has its single date line
			// followed by its own Total row, which is why both Beverages values are 17.5.
			var byCategory = Device.Ui(() => HHT.CustomerStatistics.RetrieveStatistics(customer, false));
			Assert.Equal(new[] { "Beverages", "Snacks" }, byCategory.Select(s => s.DsCategory));
			Assert.Equal(new[] { 17.5m, 17.5m }, byCategory[0].Details.Select(d => d.MtSmallest));
			Assert.Equal("Total", byCategory[0].Details.Last().DsCategory);
		}

		[Fact]
		public void CustomerMessagesListTheCoveredOnesAndAnExclusionWins()
		{
			Downloaded();

			OpenFromCard(0, 9);

			Assert.Equal("Messages", Screen);
			Assert.Contains("[0] Please check the cooler temperature.", Shown);
			Assert.DoesNotContain("Route meeting", Shown);

			// Message 4 covers every customer but 2001.
			Execute("insert into HHT_MESSAGE values (4, 'Stock up for the holidays.', 2)");
			// The coverage row with a null customer and FL_EXCLUDE 0 takes in every customer. The
			// row for 2001 with FL_EXCLUDE 1 removes only that customer, even though the broad row
			// also covers it.
			Execute("insert into CUS_COVERAGE (ID_COVERAGE, ID_MESSAGE, ID_CUSTOMER, FL_EXCLUDE) values (10, 4, null, 0), (11, 4, 2001, 1)");
			// 2001 keeps only message 3, and 2002 gets only the new message 4.
			Assert.Equal(new[] { 3 }, Device.Ui(() => HHT.Message.RetrieveByCustomer(CUS.Customer.GetInstance(2001)).Select(m => m.IdMessage.Value)));
			Assert.Equal(new[] { 4 }, Device.Ui(() => HHT.Message.RetrieveByCustomer(CUS.Customer.GetInstance(2002)).Select(m => m.IdMessage.Value)));
		}

		[Fact]
		public void ACustomerWithoutHistoryOrMessagesGetsANoticeOnEachScreen()
		{
			Downloaded();

			// Customer row 1 has no history or messages. Each sub-screen shows a notice instead,
			// and accepting it returns to the Info screen.
			OpenFromCard(1, 7);
			Assert.Contains("dialog: \"No accounting history\"", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Info", Screen);

			Device.Item("lvwInfos", 8);
			Assert.Contains("The customer has no sales history.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Info", Screen);

			Device.Item("lvwInfos", 9);
			Assert.Contains("The customer has no messages.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Info", Screen);
		}

		[Fact]
		public void MultimediaPlaysTheChosenVideoAndTellsOfAMissingOne()
		{
			Downloaded();
			var camera = Path.Combine(Root, "DCIM", "Camera");
			Directory.CreateDirectory(camera);
			// Only Planogram.mp4 is created, and an empty file is enough for it to count as found.
			// Commercial.mp4 on row 1 stays missing.
			File.WriteAllBytes(Path.Combine(camera, "Planogram.mp4"), new byte[0]);

			OpenFromCard(0, 10);
			Assert.Contains("[2] Instore Execution Standards", Shown);

			Device.Item("multimedia_lvw_main", 1);
			Assert.Contains("The video Commercial.mp4 was not found.", Shown);
			Device.DialogAction("positive");

			Device.Item("multimedia_lvw_main", 0);
			Assert.Equal("MultimediaPlayer", Screen);
			Assert.Contains("video " + Path.Combine(camera, "Planogram.mp4") + " playing", Shown);
		}

		[Fact]
		public void MessagesTileListsTheAgentsMessages()
		{
			// Visiting is needed because the Messages tile is disabled until a visit is open, as
			// StartTests shows.
			Visiting(2001);

			Device.Item("GrdMain", 8);

			Assert.Equal("Messages", Screen);
			Assert.Contains("[0] New season price list is valid from Monday.", Shown);
			Assert.Contains("[1] Route meeting on Friday at 9:00.", Shown);
			// Message 3 is a customer message, so it is absent from the agent's list.
			Assert.DoesNotContain("cooler", Shown);

			Device.Back();
			// Type 1 rows are the agent's messages. Removing them empties this list, and the
			// notice then returns to Main.
			Execute("delete from HHT_MESSAGE where ID_MESSAGE_TYPE = 1");
			Device.Item("GrdMain", 8);
			Assert.Contains("You have no messages.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Main", Screen);
		}
	}
}
