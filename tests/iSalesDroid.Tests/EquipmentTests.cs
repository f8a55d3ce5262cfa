using System;
using Android.Host;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J22–J23: the equipment order and the equipment audit at customer 2001 (two coolers on the route, one off it).
	/// </summary>
	public class EquipmentTests : DeviceTest
	{
		/// <summary>On the equipment order, one line chosen and added.</summary>
		static void AddLine(int business, int category, int type, string comment)
		{
			Device.Select("memOrderSpinnerBusiness", business);
			Device.Select("memOrderSpinnerCategory", category);
			Device.Select("memOrderSpinnerType", type);
			Device.TypeText("memOrderEditTextComment", comment);
			// The new line takes whatever the three spinners and the comment field hold at this
			// moment.
			Device.Tap("memOrderButtonAddNew");
		}

		static void CheckBarcode(string code)
		{
			Device.TypeText("txtBarcode", code);
			// Typing alone does nothing; the check button starts the lookup.
			Device.Tap("btnCheck");
		}

		[Fact]
		public void EquipmentOrderIsSavedWithItsLines()
		{
			Visiting(2001);
			Device.Item("GrdMain", 5);

			Device.Select("memOrderSpinnerBusiness", 1);
			Device.Select("memOrderSpinnerCategory", 2);
			// Choosing a business and a category is already enough to show the inventory count,
			// before any line is added.
			Assert.Contains("memOrderTextInventory TextView \"7\"", Shown);
			AddLine(1, 2, 1, "by the door");
			Device.TypeText("memOrderEditTextNotes", "before summer");
			Device.Tap("memOrderButtonSave");

			Assert.Contains("message: \"The equipment order was saved.\"", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Main", Screen);
			// The header is stored for the visited customer with status 1, the notes, and a sent
			// flag of 0.
			Assert.Equal("2001|1|before summer|0", Scalar("select ID_CUSTOMER || '|' || ID_STATUS || '|' || DS_COMMENT || '|' || VR_FL_SENT from MEM_ORDER_HEADER"));
			// Spinner positions are not ids: business 1, category 2 and type 1 are stored as ids
			// 1, 1 and 1.
			Assert.Equal("1|1|1|by the door|1", Scalar("select ID_BUSINESS_CATEGORY || '|' || ID_MODEL_CATEGORY || '|' || ID_MODEL_TYPE || '|' || DS_COMMENT || '|' || VALID from MEM_ORDER_DETAIL"));
		}

		[Fact]
		public void EquipmentOrderChecksShowTheirMessages()
		{
			Visiting(2001);
			Device.Item("GrdMain", 5);

			// Saving an order with no lines is refused before anything is written.
			Device.Tap("memOrderButtonSave");
			Assert.Contains("message: \"Add at least one line to the order.\"", Shown);
			Device.DialogAction("positive");
			// Position 0 of a spinner counts as no choice. So with only the category set, one
			// message lists both missing choices on separate lines.
			Device.Select("memOrderSpinnerCategory", 1);
			Device.Tap("memOrderButtonAddNew");

			Assert.Contains("message: \"Choose a business category.\\nChoose a model type.\"", Shown);
			Assert.Equal(0L, Scalar("select count(*) from MEM_ORDER_HEADER"));
		}

		[Fact]
		public void EditAndDeleteActOnTheLineLongPressed()
		{
			Visiting(2001);
			Device.Item("GrdMain", 5);
			AddLine(1, 2, 1, "first");
			AddLine(2, 1, 2, "second");

			// Menu item 1 on a long-pressed line loads it for editing. The AddLine that follows
			// replaces that line instead of adding a new one.
			Device.LongItem("memOrderListViewDetails", 2);
			Device.Menu(1);
			Assert.Contains("memOrderEditTextComment EditText \"second\"", Shown);
			AddLine(2, 1, 1, "second, single");
			Device.LongItem("memOrderListViewDetails", 1);
			// Menu item 0 deletes, after the confirmation accepted below.
			Device.Menu(0);
			Device.DialogAction("positive");

			var shown = Shown;
			Assert.Contains("[1] Snacks | Merchandising Display rack | Single door\n", shown);
			// Only the text after the list id is searched, so a [2] elsewhere on the screen cannot
			// match.
			Assert.DoesNotContain("[2]", shown.Substring(shown.IndexOf("memOrderListViewDetails")));
			Device.Tap("memOrderButtonSave");
			// The deleted line stays stored with VALID 0. The edited line keeps its single row,
			// with the new comment.
			Assert.Equal("first|0;second, single|1", Scalar("select group_concat(DS_COMMENT || '|' || VALID, ';') from (select * from MEM_ORDER_DETAIL order by ID_ORDER_DETAIL)"));
		}

		[Fact]
		public void ALongPressWhoseMenuIsDismissedEndsTheEdit()
		{
			Visiting(2001);
			Device.Item("GrdMain", 5);
			AddLine(1, 2, 1, "first");
			AddLine(2, 1, 2, "second");

			// Row 1 is opened for editing, then a second long press is dismissed with Back. That
			// ends the edit, but the fields still hold "first", so AddNew adds a third line
			// instead of changing row 1.
			Device.LongItem("memOrderListViewDetails", 1);
			Device.Menu(1);
			Device.LongItem("memOrderListViewDetails", 2);
			Device.Back();
			Device.Tap("memOrderButtonAddNew");
			Device.Tap("memOrderButtonSave");

			Assert.Equal("first;second;first", Scalar("select group_concat(DS_COMMENT, ';') from (select * from MEM_ORDER_DETAIL order by ID_ORDER_DETAIL)"));
		}

		[Fact]
		public void AuditByScanningIsSavedAndTheVisitNoLongerAsksForIt()
		{
			Visiting(2001);
			Device.Item("GrdMain", 6);
			Assert.Contains("[3] Cooler SC-200 | Aqua | SN-100003", Shown);

			Device.Tap("btnBarcode");
			// The scanned code leads to the equipment whose actual barcode is stored as 10000001,
			// as the assertion below reads.
			Device.Scan("0110000001");
			Assert.Equal("MemAuditDetail", Screen);
			Assert.Contains("tAuditDetail_dsSerial EditText \"SN-100001\"", Shown);
			Device.Check("chkAuditDetail_isRepairRequired");
			Device.Tap("btnAuditDetail_addEquipment");
			// Menu item 0 on row 2 gives that equipment result 3 without a barcode. The audit list
			// shows result 3 as Lost.
			Device.LongItem("lvwAudits", 2);
			Device.Menu(0);
			Device.TypeText("txtComment", "checked");
			Device.Tap("btnSave");

			Assert.Contains("message: \"The audit was saved.\"", Shown);
			Device.DialogAction("positive");
			Assert.Equal("2001|checked|0", Scalar("select ID_CUSTOMER || '|' || DS_COMMENT || '|' || VR_FL_SENT from MEM_AUDIT"));
			Assert.Equal("1|10000001|1|1|;2||3||", Scalar("select group_concat(ID_MEM || '|' || ifnull(DS_BARCODE_ACTUAL, '') || '|' || ID_RESULT || '|' || ifnull(MT_REMARK, '') || '|' || ifnull(ID_PROBLEM, ''), ';') from (select * from MEM_AUDIT_DETAIL order by ID_MEM)"));
			// Saving the audit clears FL_POS_MANDATORY for the customer, so finishing the visit no
			// longer asks for the audit.
			Assert.Equal(1L, Scalar("select count(*) from CUS_CUSTOMER where ID_CUSTOMER = 2001 and FL_POS_MANDATORY = 0"));
			Device.Item("GrdMain", 0);
			Assert.Equal("VisitFinalize", Screen);
			Assert.DoesNotContain("The equipment audit is required.", Shown);
		}

		[Fact]
		public void BarcodesThatCannotBeAuditedShowTheirMessages()
		{
			Visiting(2001);
			Device.Item("GrdMain", 6);

			// A seven-character code fails the length check before any lookup is made.
			CheckBarcode("1000001");
			Assert.Contains("message: \"The barcode must be 8 characters long.\"", Shown);
			Device.DialogAction("positive");
			CheckBarcode("10000003");
			Assert.Contains("message: \"This equipment is not on the route and cannot be audited.\"", Shown);
			Device.DialogAction("positive");
			// Auditing 10000002 once is accepted. The second check of the same code is refused.
			CheckBarcode("10000002");
			Device.Tap("btnAuditDetail_addEquipment");
			CheckBarcode("10000002");
			Assert.Contains("message: \"This equipment has already been audited.\"", Shown);
			Device.DialogAction("positive");
			// Row 1 is still unaudited, so the save is refused and no MEM_AUDIT row is written.
			Device.Tap("btnSave");

			Assert.Contains("message: \"Some equipment has not been audited yet.\"", Shown);
			Assert.Equal(0L, Scalar("select count(*) from MEM_AUDIT"));
		}

		[Fact]
		public void UnknownBarcodeOpensTheDetailForNewEquipment()
		{
			Visiting(2001);
			Device.Item("GrdMain", 6);
			CheckBarcode("10000001");
			Device.Tap("btnAuditDetail_addEquipment");
			Device.LongItem("lvwAudits", 1);
			// Menu item 2 clears row 1's audit. The last assertion shows the row goes back to its
			// listed values.
			Device.Menu(2);

			// This code is refused because it is close to a barcode already listed, and the screen
			// stays on MemAudit.
			CheckBarcode("10000009");
			Assert.Contains("A barcode close to this one is already in the list.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("MemAudit", Screen);
			// A code matching no listed equipment opens the detail for new equipment.
			CheckBarcode("98765432");
			Assert.Equal("MemAuditDetail", Screen);
			Device.Tap("btnAuditDetail_addEquipment");
			// New equipment must name the serial of the equipment it replaces. Choosing the
			// off-route serial is refused, and a typed serial with a model is accepted.
			Assert.Contains("message: \"Choose the serial of the swapped equipment.\"", Shown);
			Device.DialogAction("positive");
			Device.Select("spnAuditDetail_dsSerial", 3);
			Device.TypeText("tAuditDetail_dsSerial", "SN-100003");
			Device.Tap("btnAuditDetail_addEquipment");
			Assert.Contains("message: \"This serial belongs to equipment that is not on the route.\"", Shown);
			Device.DialogAction("positive");
			Device.TypeText("tAuditDetail_dsSerial", "XY-77");
			Device.Select("spnAuditDetail_idModel", 2);
			Device.Tap("btnAuditDetail_addEquipment");

			var shown = Shown;
			// The new equipment becomes row 4, labelled as not found, with its barcode, model and
			// serial.
			Assert.Contains("[4] Barcode not found | 98765432 | Cooler DC-400 | XY-77", shown);
			// The row cleared before stays as it was.
			Assert.Contains("[1] Cooler SC-200 | Fizz | SN-100001\n", shown);
		}

		[Fact]
		public void StoredOrderAndAuditReopenAndCancel()
		{
			Visiting(2001);
			// An unsent order and an unsent audit for 2001 are stored beforehand, so both screens
			// open them again instead of starting empty.
			Execute("insert into MEM_ORDER_HEADER (ID_ORDER, DT_ORDER, DT_SHIPMENT, ID_STATUS, ID_CUSTOMER, DS_COMMENT, VR_FL_SENT) values (1, '2026-12-14 10:00:00', '2026-12-18 00:00:00', 1, 2001, 'urgent', 0)");
			Execute("insert into MEM_ORDER_DETAIL (ID_ORDER_DETAIL, ID_ORDER, ID_MODEL_CATEGORY, ID_MODEL_TYPE, ID_BUSINESS_CATEGORY, VR_DS_BUSINESS_CATEGORY, VR_DS_MODEL_CATEGORY, VR_DS_MODEL_TYPE, VALID) values (1, 1, 1, 1, 1, 'Beverages', 'Refrigeration Cooler', 'Single door', 1)");
			Execute("insert into MEM_AUDIT (ID_AUDIT, DT_AUDIT, ID_CUSTOMER, VR_FL_SENT) values (1, '2026-12-14 10:00:00', 2001, 0)");
			Execute("insert into MEM_AUDIT_DETAIL (ID_AUDIT_DETAIL, ID_AUDIT, ID_MEM, ID_MODEL, ID_LOGO_TYPE, ID_RESULT, VALID) values (1, 1, 1, 1, 1, 3, 1)");

			Device.Item("GrdMain", 5);
			var order = Shown;
			Assert.Contains("memOrderEditTextNotes EditText \"urgent\"", order);
			Assert.Contains("[1] Beverages | Refrigeration Cooler | Single door", order);
			// Cancelling the stored order needs the confirmation accepted on the next line.
			Device.Tap("memOrderButtonCancel");
			Device.DialogAction("positive");
			Device.Item("GrdMain", 6);
			Assert.Contains("[1] Lost | Cooler SC-200 | Fizz", Shown);
			Device.Tap("btnCancel");
			Device.DialogAction("positive");

			Assert.Contains("message: \"The audit was cancelled.\"", Shown);
			// Cancelling keeps both rows: the order's status becomes 2 and the audit's sent flag
			// becomes 1.
			Assert.Equal("2|1", Scalar("select (select ID_STATUS from MEM_ORDER_HEADER) || '|' || (select VR_FL_SENT from MEM_AUDIT)"));
		}

		[Fact]
		public void SavedAuditReachesTheBackOffice()
		{
			Downloaded();
			Execute("insert into MEM_AUDIT (ID_AUDIT, DT_AUDIT, ID_CUSTOMER, DS_COMMENT, VR_FL_SENT) values (1, '2026-12-14 10:00:00', 2001, 'checked', 0)");
			Execute("insert into MEM_AUDIT_DETAIL (ID_AUDIT_DETAIL, ID_AUDIT, ID_MEM, DS_BARCODE, ID_RESULT, VALID) values (1, 1, 1, '10000001', 1, 1), (2, 1, 2, '10000002', 3, 1)");

			Upload();

			Assert.Contains("The transfer finished successfully.", Shown);
			// The back office keeps each upload row as a tag and '~'-joined values. The audit's
			// rows are the ones whose document name starts with 'MAH '.
			var uploaded = (string)BackOffice.Scalar("select group_concat(DS_TAG || ':' || DS_VALUES, ';') from SRV_UPLOAD where DS_DOCUMENT like 'MAH %'");
			Assert.Contains("MAH:", uploaded);
			Assert.Contains("~2001~checked", uploaded);
			Assert.Contains("~10000002~", uploaded);
		}
	}
}
