/*
 * Checks the sync screen against the BackOffice replacement: the saved server address, a download
 * that fills the database and the rules that refuse it, and an upload that marks the records that
 * were accepted. ClosedVisit puts unsent data in place by writing a finished visit row straight
 * into CUS_VISIT.
 */
using System;
using Android.Host;
using MobileLibrary;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J5–J7: the server address, the download and the upload, against the back-office replacement.
	/// </summary>
	public class SyncTests : DeviceTest
	{
		/// <summary>A closed visit to the seeded customer, not sent yet; a note with the field separator spoils its line.</summary>
		static void ClosedVisit(int idVisit, string note)
		{
			// An end time makes the visit closed and VR_FL_SENT 0 makes it unsent. A "~" in the
			// note adds a field to the uploaded line, because "~" separates the fields.
			Execute("insert into CUS_VISIT (ID_VISIT, ID_CUSTOMER, DT_VISIT_START, DT_VISIT_END, MT_ORDER, DS_NOTE, VR_FL_SENT) values ("
				+ idVisit + ", 2001, '2026-12-14 09:00:00', '2026-12-14 09:30:00', 0, '" + note + "', 0)");
		}

		[Fact]
		public void ServerAddressIsSavedAndShown()
		{
			// Before any download, any agent and password get through the login.
			Start();
			LogIn("5", "");

			OpenSync();

			Assert.Contains("txtServerUrl TextView \"" + BackOffice.Url + "\"", Shown);
			// The address shown is also stored as the WEB_SERVICE_URL parameter.
			Assert.Equal(BackOffice.Url, APP.Parameter.GetInstance("WEB_SERVICE_URL").DsValue);
		}

		[Fact]
		public void DownloadFillsTheTablesAndTurnsTheVisitTileOn()
		{
			Downloaded();

			Assert.Equal("Main", Screen);
			Assert.Contains("[0] Visit\n", Shown);
			Assert.Equal(4L, Scalar("select count(*) from CUS_CUSTOMER"));
			// After a download the database no longer counts as freshly created, and customer 2001
			// is in the search cache.
			Assert.False(UIFacade.DbJustCreated);
			Assert.Contains(Utils.SfaCustomerSearch, c => c.IdCustomer == 2001);

			// Once data is downloaded, a wrong password keeps the login screen, unlike the test
			// below, where it still gets in.
			Device.Stop();
			Start();
			LogIn(Agent, "wrong");
			Assert.Equal("Login", Screen);
		}

		[Fact]
		public void DownloadWithAWrongPasswordShowsTheServersError()
		{
			BackOffice.Reset();
			Start();
			LogIn(Agent, "wrong");
			OpenSync();

			Device.Tap("btnStartProcess");

			Assert.Contains("dialog: \"Error\"", Shown);
			// The failed download leaves the database counted as freshly created.
			Assert.True(APP.Parameter.IsDbJustCreated);
		}

		[Fact]
		public void DownloadIsRefusedWhileUnsentDataExists()
		{
			Downloaded();
			ClosedVisit(1, "");

			// Tile 9 opens the sync screen here. Starting the process is refused, and the unsent
			// visit survives.
			Device.Item("GrdMain", 9);
			Device.Tap("btnStartProcess");

			Assert.Contains("It would be lost", Shown);
			Assert.Equal(1L, Scalar("select count(*) from CUS_VISIT"));
		}

		[Fact]
		public void DownloadIsRefusedWhileAVisitIsOpen()
		{
			Downloaded();
			// The app is stopped while an open visit and an open detail row are written, so the
			// next login finds them. The positive action dismisses the restored-visit notice.
			Device.Stop();
			Execute("insert into CUS_VISIT (ID_VISIT, ID_CUSTOMER, DT_VISIT_START, VR_FL_SENT) values (1, 2001, '2026-12-14 09:00:00', 0)");
			Execute("insert into HHT_VISIT_DETAIL (ID_VISIT_DETAIL, ID_VISIT, DT_VISIT_START) values (1, 1, '2026-12-14 09:00:00')");
			Start();
			LogIn(Agent, Password);
			Device.DialogAction("positive");

			Device.Item("GrdMain", 9);
			Device.Tap("btnStartProcess");

			Assert.Contains("A visit is open.", Shown);
		}

		[Fact]
		public void UploadMarksConfirmedRecordsAndListsTheFailedOnes()
		{
			Downloaded();
			ClosedVisit(1, "fine");
			ClosedVisit(2, "a~b");

			Upload();

			Assert.Equal("SyncErrors", Screen);
			Assert.Contains("VIS~0~2~", Shown);
			Device.Back();
			var sync = Shown;
			// One visit goes through and one fails. Only visit 1 is marked sent, and the failed
			// line for visit 2 is listed on SyncErrors.
			Assert.Contains("[0] Visits | 1 | 1", sync);
			Assert.Contains("message: \"The upload finished with errors.\"", sync);
			Assert.Equal(1L, Scalar("select count(*) from CUS_VISIT where VR_FL_SENT = 1 and ID_VISIT = 1"));

			Device.DialogAction("positive");
			Device.Item("lvwSyncResult", 0);
			// The failed row shows the server's complaint about the field count.
			Assert.Contains("fields where its definition has", Shown);
		}

		[Fact]
		public void UploadWithNothingToSendShowsTheUploadError()
		{
			Downloaded();

			Upload();

			Assert.Contains("There is no data to upload.", Shown);
		}

		[Fact]
		public void UploadOnAFreshDatabaseShowsTheUploadError()
		{
			Start();
			LogIn(Agent, Password);

			Upload();

			// Even with no download yet, the upload only reports that nothing is waiting.
			Assert.Contains("There is no data to upload.", Shown);
		}
	}
}
