/*
 * Tests that start the app, log in, clear user info and exit through the real screens.
 * StoreCredentials starts the app once so the database exists, stops it, writes credential
 * parameters straight into the database, then starts the app again so the login screen reads them.
 * Tests check the Screen name, Device.Show and stored parameters, and Device.IsRunning after an
 * exit.
 */
using System;
using System.IO;
using Android.Host;
using Android.Widget;
using MobileLibrary;
using Xunit;

namespace iSalesDroid.Tests
{
	/// <summary>
	/// J1–J4: start, log in, clear user info and exit, driven through the real screens.
	/// </summary>
	public class StartTests : DeviceTest
	{
		/// <summary>What a download leaves behind: the agent's credentials and the transfer date.</summary>
		static void StoreCredentials()
		{
			Start();
			Device.Stop();
			SfaDb.OpenConnection();
			// These are keys 50 to 52; the clear-user-info test checks that nothing from 50 upward
			// remains.
			Execute("insert into APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE, MT_VALUE, DT_VALUE) values "
				+ "(50, 'ID_AGENT', '', 1001, null), (51, 'DS_PASSWORD', 'secret', null, null), (52, 'DT_LAST_TRANSFER', '', null, '2026-12-01 08:00:00')");
			SfaDb.CloseConnection();
			Start();
		}

		[Fact]
		public void StartCreatesTheStorageAndTheDatabaseThenOpensLogin()
		{
			Start();

			Assert.Equal("Login", Screen);
			Assert.True(File.Exists(Path.Combine(Root, "iSalesDroidFiles", "data.db3")));
			// A new database is seeded with COM1 as the invoice printer port.
			Assert.Equal("COM1", APP.Parameter.GetInstance("PRINTER_PORT_INVOICE").DsValue);
			// With no stored credentials the clear-user-info link is not shown.
			Assert.DoesNotContain("lblClearUserInfo", Device.Show());
		}

		[Fact]
		public void StartShowsTheFailureAndEndsOnOk()
		{
			// A file where the storage folder should be makes opening the database fail.
			File.WriteAllText(Path.Combine(Root, "iSalesDroidFiles"), "");

			Start();

			Assert.Contains("message: \"The local database could not be opened", Device.Show());
			Device.DialogAction("positive");
			Assert.False(Device.IsRunning);
		}

		[Fact]
		public void FreshDatabaseLetsAnyAgentInWithOnlySyncAndSettings()
		{
			// As in a new process: no agent id and no visit state yet.
			Utils.SfaAgentId = 0;
			// Both values are static and would otherwise carry over from earlier tests.
			UIFacade.VisitDetail = null;
			Start();
			LogIn("agent", "anything");

			Assert.Equal("Main", Screen);
			var main = Device.Show();
			// With no stored agent, any id and password get in, but only Sync and Settings are
			// enabled. A name followed by a line break marks an enabled tile.
			Assert.Contains("[0] Visit disabled", main);
			Assert.Contains("[7] Reports disabled", main);
			Assert.Contains("[9] Sync\n", main.Replace("\r", ""));
			Assert.Contains("[10] Settings\n", main.Replace("\r", ""));
		}

		[Fact]
		public void StoredCredentialsMustMatch()
		{
			StoreCredentials();
			Assert.Equal("1001", Device.FindView<EditText>("txtUsername").Text);

			// The stored password differs only in letter case, and the login is still refused.
			LogIn("1001", "Secret");
			Assert.Equal("Login", Screen);
			Assert.Contains("Wrong agent id or password.", Device.Show());
			Device.DialogAction("positive");

			LogIn("1002", "secret");
			Assert.Equal("Login", Screen);
			Device.DialogAction("positive");

			LogIn("1001", "secret");
			Assert.Equal("Main", Screen);
			var main = Device.Show().Replace("\r", "");
			Assert.Contains("[0] Visit\n", main);
			// Shelf stock and Messages stay disabled until a visit is open.
			Assert.Contains("[1] Shelf stock disabled", main);
			Assert.Contains("[7] Reports\n", main);
			Assert.Contains("[8] Messages disabled", main);
		}

		[Fact]
		public void ClearUserInfoRecreatesTheDatabaseOnlyWhenConfirmed()
		{
			StoreCredentials();
			Device.Tap("lblClearUserInfo");
			Device.DialogAction("negative");
			// Declining keeps the stored agent.
			Assert.Equal(1001, APP.Parameter.GetInstance("ID_AGENT").MtValue);

			Device.Tap("lblClearUserInfo");
			Device.DialogAction("positive");

			Assert.Contains("User info cleared.", Device.Show());
			Device.DialogAction("positive");
			Assert.DoesNotContain("lblClearUserInfo", Device.Show());
			Assert.Equal("", Device.FindView<EditText>("txtUsername").Text);
			Assert.Null(APP.Parameter.GetInstance("ID_AGENT").MtValue);
			// Confirming recreates the database, so every stored credential parameter is gone.
			Assert.Equal(0L, Scalar("select count(*) from APP_PARAMETER where ID_KEY >= 50"));
		}

		[Fact]
		public void BackOnMainAsksThenEnds()
		{
			Start();
			// A fresh database accepts any agent, even with an empty password.
			LogIn("7", "");

			Device.Back();
			Device.DialogAction("negative");
			Assert.Equal("Main", Screen);

			Device.Back();
			Device.DialogAction("positive");
			Assert.False(Device.IsRunning);
		}

		[Fact]
		public void BackOnLoginEnds()
		{
			Start();

			// Back on Login ends the app without asking first.
			Device.Back();

			Assert.False(Device.IsRunning);
		}
	}
}
