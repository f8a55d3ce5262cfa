/*
 * Checks report screens against rows either fetched after an upload or inserted straight into the
 * report tables. CachedOrders inserts two order-status rows dated now, and UploadedOrder writes an
 * order for 2001, uploads it and returns to Main. Each test opens a report by its list position,
 * sets parameters by row and dialog choice, taps ButtonShowReportParameters to reach the viewer
 * and keeps Shown before going Back when several runs are compared.
 */
using System;
using Android.Host;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J25: the report list, a report's filters and the viewer, against the back-office replacement.
	/// </summary>
	public class ReportTests : DeviceTest
	{
		/// <summary>
		/// Inserted rows carry the current time in this format, so they fall on today.
		/// </summary>
		static string Today => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

		/// <summary>From Main: the Reports tile, then the report at that position of the list.</summary>
		static void OpenReport(int position)
		{
			Device.Item("GrdMain", 7);
			Device.Item("lvwReports", position);
		}

		/// <summary>Two orders fetched earlier: 2001's open one and 2003's invoiced one.</summary>
		static void CachedOrders()
		{
			// Order 1 has 50 pieces and order 2 has 20, so an unfiltered pieces total is 50 + 20 =
			// 70.
			Execute("insert into REP_ONLINE_ORDER_STATUS (ID_ORDER, DT_ORDER, ID_CUSTOMER, DS_TITLE, MT_AMOUNT_TOTAL, ID_ORDER_STATUS, MT_QUANTITY_RC, MT_QUANTITY_CS, MT_QUANTITY_PI, MT_QUANTITY_KG, "
				+ "DT_TRANSFER, DS_ORDER_STATUS, DS_TRANSFER_STATUS) values "
				+ "(1, '" + Today + "', 2001, 'Aurora Market Ltd', 72, 1, 2.2, 2.4, 50, 21, '" + Today + "', 'OPEN', 'Received'), "
				+ "(2, '" + Today + "', 2003, 'Cedar Grocery Co', 24, 2, 1, 1, 20, 10, '" + Today + "', 'INVOICED', 'Received')");
		}

		/// <summary>Downloaded, then today's order of 2001 uploaded: 2 cases of Fizz Cola 0.5L (Beverages) and 10 pieces of Crunch Salted (Snacks).</summary>
		static void UploadedOrder()
		{
			Downloaded();
			Execute("insert into ORD_ORDER_HEADER (ID_ORDER, DT_ORDER, ID_ORDER_STATUS, ID_CUSTOMER, ID_ROUTE, MT_TOTAL_AMOUNT, VR_FL_SENT) values (1, '" + Today + "', 1, 2001, 11, 72, 0)");
			// Two detail lines: 2 of unit 2 of product 1 and 10 of unit 1 of product 5.
			Execute("insert into ORD_ORDER_DETAIL (ID_ORDER_DETAIL, ID_ORDER, ID_ORDER_DETAIL_TYPE, ID_PRODUCT, ID_UNIT, MT_QUANTITY, VALID) values (1, 1, 1, 1, 2, 2, 1), (2, 1, 1, 5, 1, 10, 1)");
			Upload();
			// Confirms the upload's dialog and goes Back, leaving the caller on Main.
			Device.DialogAction("positive");
			Device.Back();
		}

		[Fact]
		public void OrderReportFetchesTheUploadedOrderAndShowsIt()
		{
			UploadedOrder();
			OpenReport(3);
			Device.Tap("ButtonShowReportParameters");

			Assert.Equal("ReportViewer", Screen);
			var shown = Shown;
			Assert.Contains("| Aurora Market Ltd | 50 | OPEN | Received", shown);
			Assert.Contains("Total |  | 50 |  |", shown);
			// The uploaded order is kept in the local report table with 2.4 cases for 2001.
			Assert.Equal(1L, Scalar("select count(*) from REP_ONLINE_ORDER_STATUS where ID_CUSTOMER = 2001 and MT_QUANTITY_CS = 2.4"));
		}

		[Fact]
		public void OrderReportFiltersTheFetchedRowsByCustomerAndStatus()
		{
			Downloaded();
			CachedOrders();
			OpenReport(3);

			Device.Tap("ButtonShowReportParameters");
			// Without filters both cached orders count: 50 + 20 = 70.
			Assert.Contains("Total |  | 70 |", Shown);
			Device.Back();
			Device.Item("lvwReportParameter", 4);
			// Customer row 2 is Cedar Grocery Co, 2003.
			Device.Item("lvwCustomers", 2);
			Assert.Contains("Customer | 2003 - Cedar Grocery Co", Shown);
			Device.Tap("ButtonShowReportParameters");
			var cedar = Shown;
			Device.Back();
			Device.Item("lvwReportParameter", 2);
			// The status choice, with the 2003 filter still set, leaves no row, so the total shown
			// is 0.
			Device.DialogAction("1");
			Device.Tap("ButtonShowReportParameters");

			Assert.Contains("| Cedar Grocery Co | 20 | INVOICED |", cedar);
			Assert.DoesNotContain("Aurora", cedar);
			Assert.Contains("Total |  | 0 |", Shown);
		}

		[Fact]
		public void BrandReportShowsTheChosenUnitWithASubtotalPerCustomer()
		{
			Downloaded();
			Execute("insert into REP_ONLINE_BRAND (ID_CUSTOMER, DS_TITLE, ID_CATEGORY, ID_BRAND, DS_CATEGORY, DS_BRAND, MT_QUANTITY_RC, MT_QUANTITY_CS, MT_QUANTITY_PI, MT_QUANTITY_KG, DT_TRANSFER) values "
				+ "(2001, 'Aurora Market Ltd', 1, 1, 'Beverages', 'Fizz', 2, 2, 40, 20, '" + Today + "'), "
				+ "(2001, 'Aurora Market Ltd', 2, 3, 'Snacks', 'Crunch', 0.2, 0.4, 10, 1, '" + Today + "'), "
				+ "(2003, 'Cedar Grocery Co', 1, 2, 'Beverages', 'Aqua', 1, 1, 1020, 10, '" + Today + "')");
			OpenReport(7);

			// The first run is in pieces: Aurora 40 + 10 = 50, Cedar 1020, total 1070; unit choice
			// 1 then gives Aurora 2 + 0.4 = 2.4 cases.
			Device.Tap("ButtonShowReportParameters");
			var pieces = Shown;
			Device.Back();
			Device.Item("lvwReportParameter", 2);
			Device.DialogAction("1");
			Device.Tap("ButtonShowReportParameters");

			Assert.Contains("\\nAurora Market Ltd | Beverages | 40.00\\n | Snacks | 10.00\\nSubtotal |  | 50.00\\nCedar Grocery Co | Beverages | 1020.00\\nSubtotal |  | 1020.00\\nTotal |  | 1070.00", pieces);
			Assert.Contains("Aurora Market Ltd | Beverages | 2.00\\n | Snacks | 0.40\\nSubtotal |  | 2.40", Shown);
		}

		[Fact]
		public void DailySalesGroupsTheUploadedSalesByCategoryOrListsThemByBrand()
		{
			UploadedOrder();
			Execute("insert into REP_ONLINE_ROUTE_KPI (MT_VISIT_SCHEDULED, MT_ALL_VISIT_DONE, MT_ALL_EFFECTIVE_VISIT, MT_EFF_VISIT_SCHEDULED, MT_EFF_VISIT_UNSCHEDULED, DT_TRANSFER) "
				+ "values (20, 15, 9, 7, 2, '" + Today + "')");

			OpenReport(6);
			// In the refreshed run Beverages 2 and Snacks 0.2 add up to 2.20, and 20 and 1 to
			// 21.0.
			Device.Item("lvwReportParameter", 2);
			Device.Tap("ButtonShowReportParameters");
			var refreshed = Shown;
			Device.Back();
			Device.Back();
			Device.Item("lvwReports", 6);
			Device.Item("lvwReportParameter", 1);
			Device.DialogAction("1");
			Device.DialogAction("positive");
			Device.Tap("ButtonShowReportParameters");
			var stored = Shown;
			Device.Back();
			Device.Item("lvwReportParameter", 0);
			Device.DialogAction("1");
			Device.Tap("ButtonShowReportParameters");
			var brands = Shown;
			Device.Back();
			Device.Back();
			// Report 0 shows the route figures inserted above; its effectiveness of 35 is 7
			// effective scheduled visits out of 20 scheduled.
			Device.Item("lvwReports", 0);
			Device.Tap("ButtonShowReportParameters");

			Assert.Contains("\\nBeverages | 2.00 | 2.00 | 20.0 | ", refreshed);
			Assert.Contains("\\nSnacks | 0.20 | 0.20 | 1.0 | ", refreshed);
			Assert.Contains("\\nTotal | 2.20 | 2.20 | 21.0 | ", refreshed);
			Assert.Contains("\\nBeverages | 2 | 2 | 20 | ", stored);
			Assert.DoesNotContain("Snacks", stored);
			Assert.Contains("\\nTotal | 2 | 2 | 20 | ", stored);
			Assert.Contains("\\nCrunch | 0.2 | 0.2 | 1 | ", brands);
			Assert.Contains("Visits done | 15\\nEffective visits | 9\\nEffective scheduled visits | 7\\nEffective unscheduled visits | 2\\nEffectiveness (%) | 35", Shown);
		}

		[Fact]
		public void StockReportListsTheVanStockOfTheChosenBrandInCasesOrRawCases()
		{
			Downloaded();
			OpenReport(2);

			Device.Item("lvwReportParameter", 1);
			// Brand choice 3 lists the two Crunch products at 10 each; the unit choice on
			// parameter row 4 shows Crunch Salted as 5.
			Device.DialogAction("3");
			Device.Tap("ButtonShowReportParameters");
			var cases = Shown;
			Device.Back();
			Device.Item("lvwReportParameter", 4);
			Device.DialogAction("1");
			Device.Tap("ButtonShowReportParameters");

			Assert.Contains("Product no | Product | Quantity\\nCR-001 | Crunch Salted 100g | 10\\nCR-002 | Crunch Paprika 100g | 10\"", cases);
			Assert.Contains("\\nCR-001 | Crunch Salted 100g | 5\\n", Shown);
		}

		[Fact]
		public void AFailedRefreshShowsTheErrorAndKeepsTheScreenAndTheFetchedRows()
		{
			Downloaded();
			CachedOrders();
			Device.Item("GrdMain", 9);
			Device.Tap("rlServerUrl");
			// The server address points at port 1 of the local machine, so the refresh gets no
			// response.
			Device.TypeText("EditText", "http://127.0.0.1:1/AgentSyncService.asmx");
			Device.DialogAction("positive");
			Device.Back();
			OpenReport(3);

			// Parameter row 5 starts the refresh; on failure the screen stays, the message is
			// shown and both cached rows remain.
			Device.Item("lvwReportParameter", 5);

			Assert.Equal("ReportParameters", Screen);
			Assert.Contains("message: \"No response from the web service.\"", Shown);
			Assert.Equal(2L, Scalar("select count(*) from REP_ONLINE_ORDER_STATUS"));
		}
	}
}
