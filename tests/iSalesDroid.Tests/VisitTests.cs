/*
 * Covers the visit journey: the day and text filters on the customer search, the customer card's
 * call and directions rows, and starting, restoring and finalizing a visit, with the CustomerGPS
 * detour when a customer has no coordinates. Device position comes from the process-wide
 * ISALES_LOCATION variable, which Position sets. Dispose clears it so later tests, which run one
 * at a time, start with location off. Tests check the screens and read CUS_VISIT, HHT_VISIT_DETAIL
 * and UIFacade state directly.
 */
using System;
using Android.Host;
using MobileLibrary;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J8–J12: find a customer, the customer card, start, resume and finalize a visit, CustomerGPS.
	/// </summary>
	public class VisitTests : DeviceTest
	{
		/// <summary>The device's position, as the location setting gives it; null turns location off.</summary>
		static void Position(string latLng)
		{
			Environment.SetEnvironmentVariable("ISALES_LOCATION", latLng);
		}

		/// <summary>From Main: the Visit tile, all days, the customer at that row of the list opened.</summary>
		static void OpenCard(int row)
		{
			Device.Item("GrdMain", 0);
			// Spinner position 0 is "all days", so every downloaded customer is listed.
			Device.Select("spnDays", 0);
			Device.Item("lvwCustomers", row);
		}

		public override void Dispose()
		{
			// The variable outlives the test, so it is cleared before the storage is closed.
			Position(null);
			base.Dispose();
		}

		[Fact]
		public void VisitTileOpensTheSearchWhereDayAndTextNarrowTheList()
		{
			Downloaded();
			// Seen every five weeks from five weeks ago: due this week, whatever the months between.
			Execute("update CUS_CUSTOMER set MT_FREQUENCY = 5, DT_INITIAL = date('now', '-35 days') where ID_CUSTOMER = 2004");
			// The cache is run again after the direct update, so the search sees 2004's new
			// schedule.
			Device.Ui(Utils.ProActiveCache);

			Device.Item("GrdMain", 0);
			Device.Select("spnDays", 0);
			Assert.Contains("2004 Delta Cafe", Shown);
			// Choosing another day drops 2004 but keeps 2003.
			Device.Select("spnDays", 2);

			Assert.Equal("CustomerSearch", Screen);
			Assert.Contains("2003 Cedar Grocery Co", Shown);
			Assert.DoesNotContain("2004 Delta Cafe", Shown);

			Device.TypeText("txtSearch", "kiosk");
			Assert.Contains("[0] 2002 Birch Kiosk (Birch Kiosk)", Shown);
			// "kiosk" matches "Birch Kiosk" regardless of case, and no second row follows in the
			// customer list.
			Assert.DoesNotContain("[1]", Shown.Substring(Shown.IndexOf("lvwCustomers")));

			Device.Item("lvwCustomers", 0);
			Assert.Equal("Info", Screen);
			Assert.Contains("Title | Birch Kiosk", Shown);
		}

		[Fact]
		public void CustomerCardCallsAndShowsTheWayOrAsksForLocation()
		{
			Downloaded();
			OpenCard(0);

			Assert.Contains("Signboard | Aurora Market", Shown);
			// Row 4 is the phone number, which hands a CALL intent to the system.
			Device.Item("lvwInfos", 4);
			Assert.Contains("outside: android.intent.action.CALL tel:+90 216 555 0101", Shown);

			// With location off, the directions row first asks for the GPS settings and then opens
			// them.
			Device.Item("lvwInfos", 5);
			Assert.Contains("dialog: \"GPS settings\"", Shown);
			Device.DialogAction("positive");
			Assert.Contains("outside: android.settings.LOCATION_SOURCE_SETTINGS", Shown);

			Position("41.01,29.02");
			Device.Back();
			Device.Item("lvwCustomers", 0);
			Device.Item("lvwInfos", 5);
			// With a position set, the maps link runs from the device position to the customer's
			// stored coordinates.
			Assert.Contains("outside: android.intent.action.VIEW http://maps.google.com/maps?saddr=41.01,29.02&daddr=40.9903,29.0275", Shown);
		}

		[Fact]
		public void VisitButtonStartsTheVisitWithThePositionAndTurnsTheTilesOn()
		{
			Downloaded();
			Position("41.01,29.02");
			// Row 2 of the all-days list is customer 2003, as the open visit row below shows.
			OpenCard(2);

			Device.Tap("btnVisit");

			Assert.Equal("Main", Screen);
			Assert.Contains("[0] Continue visit\n    [1] Shelf stock\n    [2] Order\n    [3] Survey\n    [4] Customer info\n", Shown);
			Assert.Equal(2003L, Convert.ToInt64(Scalar("select ID_CUSTOMER from CUS_VISIT where DT_VISIT_END is null")));
			// The device latitude is saved on the visit row, and one detail row is left open.
			Assert.Equal(41.01, Convert.ToDouble(Scalar("select DS_LATITUDE from CUS_VISIT")));
			Assert.Equal(1L, Scalar("select count(*) from HHT_VISIT_DETAIL where DT_VISIT_START is not null and DT_VISIT_END is null"));

			Device.Item("GrdMain", 4);
			Assert.Contains("Customer ID | 2003", Shown);
			// Opened from inside a visit, the card has no Visit button.
			Assert.DoesNotContain("btnVisit", Shown);
		}

		[Fact]
		public void AnotherVisitToTheSameCustomerBeforeUploadContinuesItsVisitRow()
		{
			Visiting(2001);

			// Finalizing and then starting again for the same customer reuses the single CUS_VISIT
			// row. It adds a second detail row and marks the detail as continuing.
			Device.Ui(() => { CUS.Functions.VisitFinalize(1); CUS.Functions.VisitStart(CUS.Customer.GetInstance(2001)); });
			Assert.Equal(1L, Scalar("select count(*) from CUS_VISIT"));
			Assert.Equal(2L, Scalar("select count(*) from HHT_VISIT_DETAIL"));
			Assert.True(UIFacade.VisitDetail.Continues);
		}

		[Fact]
		public void RestartMidVisitRestoresTheVisitWithANotice()
		{
			Downloaded();
			OpenCard(0);
			Device.Tap("btnVisit");

			Device.Stop();
			Start();
			LogIn(Agent, Password);

			// After a restart mid-visit, login restores the open visit and names the customer.
			Assert.Contains("message: \"The open visit to Aurora Market Ltd was restored.\"", Shown);
			Device.DialogAction("positive");
			Assert.Contains("[0] Continue visit\n    [1] Shelf stock\n", Shown);
			Assert.Equal(2001, UIFacade.Visit.IdCustomer);
		}

		[Fact]
		public void FinalizeWithoutAnOrderNeedsAReasonThenEndsTheVisit()
		{
			Visiting(2003);
			Device.Item("GrdMain", 0);

			Assert.Equal("VisitFinalize", Screen);
			Assert.Contains("Title | Cedar Grocery Co", Shown);
			Device.Tap("btnVisit");
			// A visit with no order cannot be finalized until a no-sale reason is picked.
			Assert.Contains("message: \"Please select a reason for sales failure\"", Shown);
			Device.DialogAction("positive");

			// Row 11 opens the reason picker, and choice "3" is stored as reason id 3, "Owner
			// absent".
			Device.Item("lvwMain", 11);
			Device.DialogAction("3");
			Assert.Contains("No-sale reason | Owner absent", Shown);
			Device.Tap("btnVisit");

			Assert.Equal("Main", Screen);
			// Once the visit ends, the menu goes back to a Visit tile, and Shelf stock is
			// disabled.
			Assert.Contains("[0] Visit\n    [1] Shelf stock disabled\n", Shown);
			Assert.Equal(3L, Convert.ToInt64(Scalar("select ID_NOSALES_REASON from CUS_VISIT where DT_VISIT_END is not null and ID_ROUTE = 11")));
			Assert.Equal(0L, Scalar("select count(*) from HHT_VISIT_DETAIL where DT_VISIT_END is null"));
		}

		[Fact]
		public void FinalizeWithAnOrderKeepsNoReason()
		{
			Visiting(2003);

			// With an order amount of 25, the visit finalizes without a reason, so the column
			// stays null and the detail is not continuing.
			var result = Device.Ui(() => { UIFacade.Visit.MtOrder = 25m; return CUS.Functions.VisitFinalize(2); });

			Assert.True(result.Value);
			Assert.Equal(DBNull.Value, Scalar("select ID_NOSALES_REASON from CUS_VISIT"));
			Assert.False(UIFacade.VisitDetail.Continues);
		}

		[Fact]
		public void FinalizeIsBlockedByUnansweredSurveysAndARequiredAudit()
		{
			Visiting(2001);

			Device.Item("GrdMain", 0);

			// Customer 2001 has an unanswered survey and a required audit, so both messages appear
			// together and Finalize is disabled.
			Assert.Contains("message: \"There are surveys not answered yet.\\nThe equipment audit is required.\"", Shown);
			Assert.Contains("btnVisit Button \"Finalize\" disabled", Shown);
		}

		[Fact]
		public void FinalizeOffersCustomerGpsWhichSavesTheReceivedPosition()
		{
			Visiting(2002);
			Device.Item("GrdMain", 0);

			// Customer 2002 has no coordinates, so finalizing offers CustomerGPS first.
			Assert.Contains("message: \"The customer has no GPS coordinates. Record them now?\"", Shown);
			Device.DialogAction("positive");
			Assert.Equal("CustomerGPS", Screen);
			Device.Tap("btnReceiveGps");
			Assert.Contains("dialog: \"GPS settings\"", Shown);
			// Without a position the settings prompt appears, and it is declined here.
			Device.DialogAction("negative");

			Position("41.01,29.02");
			Device.Tap("btnReceiveGps");
			// With a position set, the positive action confirms the save. The coordinates are
			// written to the customer row, and closing the message returns to VisitFinalize.
			Device.DialogAction("positive");

			Assert.Contains("message: \"The coordinates were saved.\"", Shown);
			Assert.Equal(41.01, Convert.ToDouble(Scalar("select MT_LATITUDE from CUS_CUSTOMER where ID_CUSTOMER = 2002")));
			Assert.Equal(29.02, Convert.ToDouble(Scalar("select MT_LONGITUDE from CUS_CUSTOMER where ID_CUSTOMER = 2002")));
			Device.DialogAction("positive");
			Assert.Equal("VisitFinalize", Screen);
		}
	}
}
