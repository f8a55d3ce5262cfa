using System;
using System.Collections.Generic;
using Android.Host;
using MobileLibrary;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J18–J20: taking an order, cancelling it and refreshing the dealer's stock during a visit to
	/// customer 2001, and the promotion and save rules the order screen rests on.
	/// </summary>
	public class OrderTests : DeviceTest
	{
		// Rows of the products tab: the favourite comes first, then the catalogue.
		const int FizzCola15 = 0, AquaStill = 1, FizzCola05 = 2, CrunchSalted = 4;

		/// <summary>From Main with the visit open: the Order tile, past the question about the uncounted shelf.</summary>
		static void OpenOrder()
		{
			Device.Item("GrdMain", 2);
			Device.DialogAction("positive");
		}

		/// <summary>A product row of the products tab, with a quantity typed in the dialog (null keeps the one shown).</summary>
		static void Enter(int row, string quantity)
		{
			// Switches to the products tab first, so Enter can be called from any tab, as
			// PromotionsFollowTheBasket does after looking at tabs 2 and 3.
			Device.Tab(1);
			Device.Item("lvw_products", row);
			if (quantity != null)
				Device.TypeText("txtQuantity", quantity);
			Device.Tap("btnOK");
		}

		/// <summary>The mandatory delivery slot set to "Morning".</summary>
		static void ChooseDeliverySlot()
		{
			Device.Tab(0);
			// Save refuses an order without this slot, as
			// SaveRefusesAMissingGroupCodeAndAPastShipmentDate shows, so each test that expects a
			// saved order passes through here.
			Device.Item("lvw_customAttributes", 6);
			Device.DialogAction("1");
		}

		static void Save()
		{
			// Save answers no dialog itself, so callers either confirm the success dialog or read
			// the refusal shown.
			Device.Tab(3);
			Device.Tap("btn_save");
		}

		/// <summary>An order of the favourite's 2 cases, saved: back on Main.</summary>
		static void SaveFavouriteOrder()
		{
			OpenOrder();
			Enter(FizzCola15, null);
			ChooseDeliverySlot();
			Save();
			// Confirms the success dialog, which leaves the order screen for Main.
			Device.DialogAction("positive");
		}

		/// <summary>
		/// Converts whatever Scalar returns, so amounts compare as decimals against literals such
		/// as 0m and 960m.
		/// </summary>
		static decimal Number(string sql) => Convert.ToDecimal(Scalar(sql));

		/// <summary>
		/// Reads the status without a filter; the tests that call it have saved exactly one order.
		/// </summary>
		static ORD.OrderStatuses Status() => (ORD.OrderStatuses)Convert.ToInt32(Scalar("select ID_ORDER_STATUS from ORD_ORDER_HEADER"));

		[Fact]
		public void TakeAnOrderWithADiscountAndAFreeProductFromTheGroup()
		{
			Visiting(2001);
			OpenOrder();
			Device.Tab(1);
			// Customer 2001's favourite list puts Fizz Cola 1.5L first with 2 cases proposed, the
			// quantity that Enter(FizzCola15, null) keeps.
			Assert.Contains("[0] FZ-003 - Fizz Cola 1.5L | 2 CS |", Shown);

			Enter(FizzCola15, null);
			// Five cases of Crunch Salted meet Crunch 5+1 once, so the promotion offers 1 free
			// case from the Crunch chips group.
			Enter(CrunchSalted, "5");
			Device.Tab(2);
			Assert.Contains("[0] Crunch 5+1 | 1 CS Crunch chips", Shown);
			// A long press opens the promotion's menu; its first entry applies it and asks for the
			// free product.
			Device.LongItem("lvw_promotions", 0);
			Device.Menu(0);
			Assert.Contains("Choose the free product from the group Crunch chips.", Shown);
			Device.DialogAction("positive");
			Assert.Equal("ProductSearch", Screen);
			// The search lists only products of the group, so no Fizz Cola code appears.
			Assert.DoesNotContain("FZ-", Shown);
			Device.Item("lvwProducts", 1);
			Device.DialogAction("positive");
			Device.Tap("btnOK");
			ChooseDeliverySlot();
			Device.Tab(3);
			var basket = Shown;
			Assert.Contains("BadgeView \"2\"", basket);
			// Worked numbers: 2 cases at 24 give a gross of 48, and the 5% rate checked below
			// gives 48 × 0.05 = 2.4 discount.
			Assert.Contains("[0] FZ-003 - Fizz Cola 1.5L | 2 CS | Gross: 48 | Price: 24 | Discount: 2.4", basket);
			// The free case is discounted at 100%, so its discount equals its whole price of 27.5.
			Assert.Contains("[2] CR-002 - Crunch Paprika 100g | 1 CS | Gross: 27.5 | Price: 27.5 | Discount: 27.5", basket);
			Device.Tap("btn_save");

			Assert.Contains("dialog: \"Success\"", Shown);
			Device.DialogAction("positive");
			Assert.Equal("Main", Screen);
			// Three valid detail lines: the cola, the salted chips and the free paprika case.
			Assert.Equal(3L, Scalar("select count(*) from ORD_ORDER_DETAIL where ID_ORDER = 1 and VALID = 1"));
			Assert.Equal(1L, Scalar("select count(*) from ORD_ORDER_DETAIL_PROMO where FL_FREE = 1 and MT_PROMOTION_RATE = 100 and VALID = 1"));
			Assert.Equal(1L, Scalar("select count(*) from ORD_ORDER_DETAIL_PROMO where FL_FREE = 0 and MT_PROMOTION_RATE = 5 and VALID = 1"));
			Assert.Equal(1L, Scalar("select count(*) from ORD_ORDER_HEADER where ID_GROUP_CODE1 = 1 and VR_DS_ORDER_TYPE = 'P' and VR_FL_SENT = 0"));
			// After the save, the visit's order total must equal the header's total.
			Assert.Equal(Number("select MT_TOTAL_AMOUNT from ORD_ORDER_HEADER"), Number("select MT_ORDER from CUS_VISIT"));
		}

		[Fact]
		public void ACustomerWithNoPriceListTypeOrdersAtTheDealersPrices()
		{
			Visiting(2002);
			// The price-list type is cleared in the database, then the app is restarted and logged
			// in again before the order is opened.
			Execute("update CUS_CUSTOMER set ID_PRICE_LIST_TYPE = null where ID_CUSTOMER = 2002");
			Device.Stop();
			Start();
			LogIn(Agent, Password);
			Device.DialogAction("positive");
			OpenOrder();

			// With no favourite list, Fizz Cola 0.5L is the second row.
			Enter(1, "1");
			Device.Tab(3);
			// With no price-list type, 1 case is priced at the dealer's 25.
			Assert.Contains("FZ-001 - Fizz Cola 0.5L | 1 CS | Gross: 25 | Price: 25 |", Shown);
		}

		[Fact]
		public void CancelASavedOrderFromThePicker()
		{
			Visiting(2001);
			SaveFavouriteOrder();
			// The saved order put a nonzero amount on the visit, which cancelling must bring back
			// to 0.
			Assert.NotEqual(0m, Number("select MT_ORDER from CUS_VISIT"));

			OpenOrder();
			Device.Item("lvw_customAttributes", 0);
			Device.DialogAction("1");
			Device.Tab(3);
			Device.Tap("btn_cancel");
			Device.DialogAction("positive");

			Assert.Contains("The order is cancelled.", Shown);
			Device.DialogAction("positive");
			Assert.Equal(ORD.OrderStatuses.Cancelled, Status());
			Assert.Equal(0m, Number("select MT_ORDER from CUS_VISIT"));
		}

		[Fact]
		public void UpdateStockTakesTheDealersStock()
		{
			Visiting(2001);
			OpenOrder();
			Device.Tab(3);
			Device.Tap("ActionBarItem");
			Device.Menu(0);

			Assert.Contains("The stock is updated.", Shown);
			Device.DialogAction("positive");
			// After the refresh, unit 41 has no dealer stock and unit 11 has 960.
			Assert.Equal(0m, Number("select MT_STOCK_DEALER from PRD_PRODUCT_UNIT where ID_PRODUCT_UNIT = 41"));
			Assert.Equal(960m, Number("select MT_STOCK_DEALER from PRD_PRODUCT_UNIT where ID_PRODUCT_UNIT = 11"));
			Device.Tab(1);
			Assert.Contains("FZ-001 - Fizz Cola 0.5L | Stock:   240 |", Shown);
			// Checking chk_warehouse removes AQ-001 from the products list.
			Device.Check("chk_warehouse");
			Assert.DoesNotContain("AQ-001", Shown);
		}

		[Fact]
		public void ABadStockLineRollsTheWholeBatchBack()
		{
			Downloaded();
			// Two bad last lines, one with a non-numeric middle field and one empty; in both cases
			// the valid first line for unit 11 must not be kept.
			foreach (var last in new[] { "12~x~0", "" })
			{
				string error = null;
				// Runs on the UI thread; failure is reported through the return value and the
				// error text set through the ref argument.
				var done = Device.Ui(() => PRD.ProductUnit.UpdateDealerStock(new List<string> { "11~5~0", last }, false, ref error));

				Assert.False(done);
				Assert.NotEmpty(error);
				// Unit 11 still has its downloaded 400, not the 5 from the first line, so nothing
				// of the batch was written.
				Assert.Equal(400m, Number("select MT_STOCK_DEALER from PRD_PRODUCT_UNIT where ID_PRODUCT_UNIT = 11"));
			}
		}

		[Fact]
		public void PromotionsFollowTheBasket()
		{
			Visiting(2001);
			OpenOrder();

			// Half a case earns no discount: 0.5 × 25 = 12.5 gross; one case gets 1.25, which is
			// 5% of 25.
			Enter(FizzCola05, "0.5");
			Device.Tab(3);
			Assert.Contains("FZ-001 - Fizz Cola 0.5L | 0.5 CS | Gross: 12.5 | Price: 25 | Discount: 0.0 |", Shown);
			Enter(FizzCola05, "1");
			Device.Tab(3);
			Assert.Contains("FZ-001 - Fizz Cola 0.5L | 1 CS | Gross: 25 | Price: 25 | Discount: 1.25 |", Shown);

			// Four cases miss Crunch 5+1; ten cases meet it twice, offering 2 free cases.
			Enter(CrunchSalted, "4");
			Device.Tab(2);
			Assert.DoesNotContain("Crunch 5+1", Shown);
			Enter(CrunchSalted, "10");
			Device.Tab(2);
			Assert.Contains("[0] Crunch 5+1 | 2 CS Crunch chips", Shown);

			// A line removed from the basket, entered again and removed again is gone.
			Device.Tab(3);
			// Basket row 1 is the Crunch Salted line, after the cola at row 0.
			Device.LongItem("lvw_basket", 1);
			Device.DialogAction("positive");
			Enter(CrunchSalted, "10");
			Device.Tab(3);
			Device.LongItem("lvw_basket", 1);
			Device.DialogAction("positive");
			Device.Tab(3);
			Assert.DoesNotContain("CR-001", Shown);
		}

		[Fact]
		public void ARulesQuantityCountsOnlyTheLinesItMatched()
		{
			Visiting(2001);
			// Crunch 5+1 asks for 5 cases in all, from 1 case a line.
			Execute("update PRM_PROMOTION_RULE set MT_AMOUNT = 5 where ID_PROMOTION_RULE = 2");
			Execute("update PRM_PROMOTION_RULE_DETAIL set MT_AMOUNT_FROM = 1 where ID_PROMOTION_RULE_DETAIL = 2");
			Device.Ui(Utils.ProActiveCache);
			OpenOrder();

			Enter(FizzCola05, "4");
			Enter(CrunchSalted, "1");
			Device.Tab(2);
			Assert.DoesNotContain("Crunch 5+1", Shown);
		}

		[Fact]
		public void SaveRefusesAMissingGroupCodeAndAPastShipmentDate()
		{
			Visiting(2001);
			OpenOrder();
			Enter(FizzCola15, null);
			Device.Tab(0);
			// Row 2 gets a past date and the delivery slot is left unset, so the single save
			// brings both errors together.
			Device.Item("lvw_customAttributes", 2);
			Device.DialogAction("2020-01-01");
			Device.DialogAction("positive");

			Save();

			var shown = Shown;
			// Both refusals arrive in one message, joined by a newline, and no header is written.
			Assert.Contains("message: \"Delivery slot must be chosen.\\nThe shipment date can't be in the past.\"", shown);
			Assert.Equal(0L, Scalar("select count(*) from ORD_ORDER_HEADER"));
		}

		[Fact]
		public void SaveRefusesAnUnusedPromotionWantedAtTheBeginning()
		{
			Visiting(2001);
			// The Crunch promotion becomes wanted at the beginning; 5 cases qualify for it, but it
			// is not applied before saving.
			Execute("update PRM_PROMOTION set ID_APPLICATION_MODE = " + (int)PRM.ApplicationModes.AtTheBeginningWanted + " where ID_PROMOTION = 2");
			Device.Ui(Utils.ProActiveCache);
			OpenOrder();
			Enter(CrunchSalted, "5");
			ChooseDeliverySlot();

			Save();

			var shown = Shown;
			Assert.Contains("A mandatory free goods promotion is not applied yet.", shown);
			// The promotions tab is marked with an asterisk to point at what blocks the save.
			Assert.Contains("[2] \"Promotions\" *", shown);
			Assert.Equal(0L, Scalar("select count(*) from ORD_ORDER_HEADER"));
		}

		[Fact]
		public void SavingAgainChangesTheVisitTotalByTheDifference()
		{
			Visiting(2001);
			SaveFavouriteOrder();

			OpenOrder();
			Device.Item("lvw_customAttributes", 0);
			Device.DialogAction("1");
			Device.Tab(3);
			// Basket row 0 goes from 2 cases to 3; the visit total must follow the new header
			// total after the second save.
			Device.Item("lvw_basket", 0);
			Device.TypeText("txtQuantity", "3");
			Device.Tap("btnOK");
			Device.Tap("btn_save");
			Device.DialogAction("positive");

			Assert.Equal(3m, Number("select MT_QUANTITY from ORD_ORDER_DETAIL"));
			Assert.Equal(Number("select MT_TOTAL_AMOUNT from ORD_ORDER_HEADER"), Number("select MT_ORDER from CUS_VISIT"));
		}

		[Fact]
		public void OrderSaveDerivesTheStatusFromTheLinesAndRefusesANegativeTotal()
		{
			Visiting(2001);
			SaveFavouriteOrder();
			Assert.Equal(ORD.OrderStatuses.Open, Status());

			// Each tuple is shipped, billed and expected status, against 2 cases ordered: 2
			// shipped and 2 billed is Invoiced, 2 and 0 WayBilled, 2 and 1 Shipped, 1 and 0
			// PartiallyShipped.
			var cases = new[] { Tuple.Create(2m, 2m, ORD.OrderStatuses.Invoiced), Tuple.Create(2m, 0m, ORD.OrderStatuses.WayBilled),
				Tuple.Create(2m, 1m, ORD.OrderStatuses.Shipped), Tuple.Create(1m, 0m, ORD.OrderStatuses.PartiallyShipped) };
			foreach (var c in cases)
			{
				var status = Device.Ui(() =>
				{
					// Reloads order 1 on each pass, so every case starts from what the previous
					// save stored.
					var order = ORD.OrderHeader.GetInstance(1);
					order.OrderDetails[0].MtQuantityShipped = c.Item1;
					order.OrderDetails[0].MtQuantityBilled = c.Item2;
					ORD.Functions.OrderSave(order);
					return order.IdOrderStatus;
				});
				Assert.Equal(c.Item3, status);
			}

			var errors = Device.Ui(() =>
			{
				var order = ORD.OrderHeader.GetInstance(1);
				// A negative net amount must fail the save with an error, and the note changed
				// alongside must not reach the database.
				order.MtNetAmount = -1;
				order.DsNote = "changed";
				return ORD.Functions.OrderSave(order) ? null : order.Errors;
			});
			Assert.Contains(errors, e => e.StartsWith("Siparişin tutarı sıfırdan küçük olamaz"));
			Assert.Equal(0L, Scalar("select count(*) from ORD_ORDER_HEADER where DS_NOTE = 'changed'"));
		}

		[Fact]
		public void UploadSendsTheOrderAndMarksItSent()
		{
			Visiting(2001);
			SaveFavouriteOrder();
			Device.Ui(() => CUS.Functions.VisitFinalize(null));

			Upload();

			// The upload summary lists one order, and the header is flagged as sent.
			Assert.Contains("Orders | 1 | 0", Shown);
			Assert.Equal(1L, Scalar("select count(*) from ORD_ORDER_HEADER where VR_FL_SENT = 1"));
		}
	}
}
