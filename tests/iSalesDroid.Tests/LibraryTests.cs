using System;
using System.IO;
using System.Linq;
using MobileLibrary;
using TRN;
using Xunit;

namespace iSalesDroid.Tests
{
	public class LibraryTests : StorageTest
	{
		public LibraryTests()
		{
			// The start screen makes this folder before it creates the database.
			Directory.CreateDirectory(Path.Combine(Root, "iSalesDroidFiles"));
		}

		[Fact]
		public void CreateDatabaseMakesTheSchemaAndTheSeedSettings()
		{
			Assert.True(SfaDbCreator.CreateDatabase(), SfaDbCreator.ErrorMessage);

			Assert.True(File.Exists(SfaDb.DbFilePath));
			Assert.StartsWith(Root, SfaDb.DbFilePath);
			Assert.Equal(94L, Scalar("select count(*) from sqlite_master where type = 'table'"));
			Assert.Equal("COM1", APP.Parameter.GetInstance("PRINTER_PORT_INVOICE").DsValue);
			Assert.Equal(100, APP.Parameter.GetInstance("PRINTER_TIMEOUT").MtValue);
			Assert.True(UIFacade.DbJustCreated);
		}

		[Fact]
		public void ParameterIsSavedAndReadBackAfterReopening()
		{
			SfaDbCreator.CreateDatabase();
			var agent = APP.Parameter.GetInstance("ID_AGENT");
			agent.MtValue = 1001;
			Assert.True(agent.Save());
			var transfer = APP.Parameter.GetInstance("DT_LAST_TRANSFER");
			transfer.DtValue = new DateTime(2026, 12, 1);
			Assert.True(transfer.Save());

			SfaDb.CloseConnection();
			Assert.True(SfaDbCreator.CreateDatabase(), SfaDbCreator.ErrorMessage);

			Assert.Equal(1001, APP.Parameter.GetInstance("ID_AGENT").MtValue);
			Assert.False(APP.Parameter.IsDbJustCreated);
			Assert.False(UIFacade.DbJustCreated);
		}

		[Fact]
		public void DownloadedBlockGoesIntoItsTableInColumnOrder()
		{
			SfaDbCreator.CreateDatabase();
			var block = new DataBlock { BlockName = "PRD_UNIT" };
			block.BlockData.Add("1~Piece~PC");
			block.BlockData.Add("2~Case~");

			block.Save();

			Assert.Equal("Piece|PC", Scalar("select DS_UNIT || '|' || DS_UNIT_SHORT from PRD_UNIT where ID_UNIT = 1"));
			Assert.Equal(2L, Scalar("select count(*) from PRD_UNIT"));
			Assert.Equal("Case", PRD.Unit.GetInstance(2).DsUnit);
		}

		[Fact]
		public void ParameterBlockRowsGetGeneratedKeys()
		{
			SfaDbCreator.CreateDatabase();
			var block = new DataBlock { BlockName = "APP_PARAMETER" };
			block.BlockData.Add("ID_AGENT~~1001~");
			block.BlockData.Add("DS_PASSWORD~1234~~");

			block.Save();

			Assert.Equal(50, Convert.ToInt32(Scalar("select ID_KEY from APP_PARAMETER where DS_KEY = 'ID_AGENT'")));
			Assert.Equal(51, Convert.ToInt32(Scalar("select ID_KEY from APP_PARAMETER where DS_KEY = 'DS_PASSWORD'")));
		}

		[Fact]
		public void CancelledOrdersAreLeftOutOfThePickerAndTheStatistics()
		{
			SfaDbCreator.CreateDatabase();
			Execute("insert into CUS_CUSTOMER (ID_CUSTOMER, DS_TITLE) values (7, 'Corner Shop')");
			Execute("insert into PRD_CATEGORY (ID_CATEGORY, DS_CATEGORY) values (1, 'Drinks')");
			Execute("insert into PRD_PRODUCT (ID_PRODUCT, ID_CATEGORY) values (3, 1)");
			Execute("insert into ORD_ORDER_HEADER (ID_ORDER, ID_ORDER_STATUS, ID_CUSTOMER, ID_CUSTOMER_DELIVERY, MT_TOTAL_AMOUNT, VR_FL_SENT, VR_DS_ORDER_TYPE) values "
				+ "(1, " + (int)ORD.OrderStatuses.Saved + ", 7, 7, 10, 0, 'P'), (2, " + (int)ORD.OrderStatuses.Cancelled + ", 7, 7, 20, 0, 'P')");
			Execute("insert into ORD_ORDER_DETAIL (ID_ORDER_DETAIL, ID_ORDER, ID_PRODUCT, MT_PRICE_NET, MT_TAX_AMOUNT, VALID) values (1, 1, 3, 10, 0, 1), (2, 2, 3, 20, 0, 1)");

			var orders = ORD.OrderHeader.RetrieveByCustomer(7, false, "P");
			var statistics = CUS.Customer.RetrieveStatistics();

			Assert.Equal(new int?[] { -1, 1 }, orders.Select(o => o.IdOrder).ToArray());
			Assert.Equal("10", statistics.Single(s => s.Key == "Drinks").Value);
		}
	}
}
