/*
 * Tests for the shelf count of visited customer 2001. They cover how a count is entered on the
 * keypad, saved, shown again and changed, what happens when the save fails, and how it is
 * uploaded. Count opens a product row, clears it, taps one button per digit and confirms, so an
 * empty quantity leaves the row cleared. Results are read back from STO_CUSTOMER_BALANCE and its
 * detail table and from the back office's upload store.
 */
using System;
using Android.Host;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J17: the shelf count of the visited customer, its save and its upload.
	/// </summary>
	public class InventoryTests : DeviceTest
	{
		/// <summary>On the shelf stock screen: a quantity typed on the keypad for a listed product, in its first unit.</summary>
		static void Count(int row, string quantity)
		{
			Device.Item("CustomerInventory_List", row);
			Device.Tap("imgClear");
			// Each character picks its button by name, so "12" taps btn1 and then btn2.
			foreach (var digit in quantity)
				Device.Tap("btn" + digit);
			Device.Tap("btnOK");
		}

		[Fact]
		public void CountIsSavedShownAgainAndTheOrderNoLongerAsksForIt()
		{
			Visiting(2001);
			Device.Item("GrdMain", 2);
			// Opening the order before any count gives this warning. Declining it stays on Main,
			// which is why tile 1 is tapped next.
			Assert.Contains("The shelf stock is not counted yet.", Shown);
			Device.DialogAction("negative");

			Device.Item("GrdMain", 1);
			Count(1, "12");
			Device.Tap("CustomerInventory_Save");

			Assert.Contains("The shelf stock count was saved.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Main", Screen);
			// Row 1 is product 1, and the count is stored in unit 2 on the customer's unsent
			// count.
			Assert.Equal(12m, Convert.ToDecimal(Scalar("select d.MT_SHELF_QUANTITY from STO_CUSTOMER_BALANCE b join STO_CUSTOMER_BALANCE_DETAIL d on d.ID_CUSTOMER_BALANCE = b.ID_CUSTOMER_BALANCE where b.ID_CUSTOMER = 2001 and b.VR_FL_SENT = 0 and d.ID_PRODUCT = 1 and d.ID_UNIT = 2 and d.VALID = 1")));

			Device.Item("GrdMain", 1);
			// The same row shows the stored 12 again when the screen is reopened.
			Assert.Matches(@"\[1\] FZ-001 - Fizz Cola 0\.5L \|.* \| 12 CS\n", Shown);
			Device.Back();
			Device.Item("GrdMain", 2);
			Assert.Equal("Order", Screen);
			Assert.DoesNotContain("not counted yet", Shown);
		}

		[Fact]
		public void ClearingACountedProductKeepsItsStoredLineAsInvalidAndAnUnsavedOneIsDropped()
		{
			Visiting(2001);
			Device.Item("GrdMain", 1);
			Count(0, "5");
			Count(1, "12");
			Device.Tap("CustomerInventory_Save");
			Device.DialogAction("positive");

			Device.Item("GrdMain", 1);
			// Product 1 was saved, so clearing it marks its stored line VALID 0. Product 2 was
			// counted and cleared without a save, so it leaves no line at all.
			Count(1, "");
			Count(2, "3");
			Count(2, "");
			// This checkbox lists only counted products, so the cleared FZ products drop out.
			Device.Check("CustomerInventory_DisplayCounted");
			var shown = Shown;
			Assert.Contains("AQ-001", shown);
			Assert.DoesNotContain("FZ-00", shown);
			Device.Tap("CustomerInventory_Save");
			Device.DialogAction("positive");

			Assert.Equal(0, Convert.ToInt32(Scalar("select VALID from STO_CUSTOMER_BALANCE_DETAIL where ID_PRODUCT = 1")));
			Assert.Equal(0L, Scalar("select count(*) from STO_CUSTOMER_BALANCE_DETAIL where ID_PRODUCT = 2"));
			// The second save reuses the same unsent count instead of adding a header.
			Assert.Equal(1L, Scalar("select count(*) from STO_CUSTOMER_BALANCE"));
		}

		[Fact]
		public void ACountTheDatabaseRefusesShowsTheErrorAndStoresNothing()
		{
			Visiting(2001);
			Device.Item("GrdMain", 1);
			Count(1, "12");
			// Renaming the table makes the detail write fail.
			Execute("alter table STO_CUSTOMER_BALANCE_DETAIL rename to STO_CUSTOMER_BALANCE_DETAIL_LOST");

			Device.Tap("CustomerInventory_Save");

			Assert.Equal("CustomerInventory", Screen);
			Assert.Contains("no such table: STO_CUSTOMER_BALANCE_DETAIL", Shown);
			// The header write does not survive the failed detail write, and the screen stays open
			// with the database's error.
			Assert.Equal(0L, Scalar("select count(*) from STO_CUSTOMER_BALANCE"));
		}

		[Fact]
		public void UploadSendsTheCountWithItsValidLinesAndMarksItSent()
		{
			Downloaded();
			Execute("insert into STO_CUSTOMER_BALANCE (ID_CUSTOMER_BALANCE, ID_CUSTOMER, DT_COUNTING, VR_FL_SENT) values (1, 2001, '2026-12-14 09:10:00', 0)");
			Execute("insert into STO_CUSTOMER_BALANCE_DETAIL (ID_CUSTOMER_BALANCE_DETAIL, ID_CUSTOMER_BALANCE, ID_PRODUCT, ID_UNIT, MT_SHELF_QUANTITY, VALID) values (1, 1, 1, 2, 12, 1), (2, 1, 4, 2, 5, 0)");

			Upload();

			// The transfer summary shows one count sent.
			Assert.Contains("Shelf stock counts | 1 | 0", Shown);
			Assert.Equal(1, Convert.ToInt32(Scalar("select VR_FL_SENT from STO_CUSTOMER_BALANCE")));
			Assert.Contains("-1~2001~", (string)BackOffice.Scalar("select DS_VALUES from SRV_UPLOAD where DS_TAG = 'SCB'"));
			// Only the VALID line is uploaded; the line with VALID 0 is left out.
			Assert.Equal(1L, BackOffice.Scalar("select count(*) from SRV_UPLOAD where DS_TAG = 'SBD'"));
			Assert.EndsWith("-1~1~1~2~12~1", (string)BackOffice.Scalar("select DS_VALUES from SRV_UPLOAD where DS_TAG = 'SBD'"));
		}
	}
}
