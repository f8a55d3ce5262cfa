/*
 * Tests that call library code directly on the storage, with no screens. Each creates the database
 * with SfaDbCreator, inserts rows with Execute, then checks one query: generated parameter keys,
 * cancelled orders left out of the picker and the statistics, and favourite lists hidden by a
 * customer exclusion.
 */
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
		public void ParameterBlockRowsGetGeneratedKeys()
		{
			SfaDbCreator.CreateDatabase();
			var block = new DataBlock { BlockName = "APP_PARAMETER" };
			// Rows are '~'-separated fields with no ID_KEY. Save gives them 50 and 51 in the order
			// they were added.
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

			// Cancelled order 2 is missing. The list begins with an entry of id -1, followed by
			// saved order 1.
			Assert.Equal(new int?[] { -1, 1 }, orders.Select(o => o.IdOrder).ToArray());
			// The Drinks total counts only the saved order's 10; the cancelled 20 is left out.
			Assert.Equal("10", statistics.Single(s => s.Key == "Drinks").Value);
		}

		[Fact]
		public void AFavouriteListThatLeavesTheCustomerOutHidesOnlyThatList()
		{
			SfaDbCreator.CreateDatabase();
			Execute("insert into CUS_CUSTOMER (ID_CUSTOMER, DS_TITLE) values (7, 'Corner Shop')");
			Execute("insert into PRD_FAVORITE_DETAIL (ID_FAVORITE_DETAIL, ID_FAVORITE, ID_PRODUCT, MT_QUANTITY, ID_UNIT) values (1, 1, 3, 2, 2), (2, 2, 4, 1, 2)");
			// List 2 has both an include row and an exclude row for customer 7. The exclusion wins
			// and hides product 4, while list 1's product 3 stays.
			Execute("insert into CUS_COVERAGE (ID_COVERAGE, ID_FAVORITE, ID_CUSTOMER, FL_EXCLUDE) values (1, 1, 7, 0), (2, 2, 7, 0), (3, 2, 7, 1)");

			var favourites = CUS.Customer.GetInstance(7).FavoriteProducts;

			Assert.Equal(new[] { 3 }, favourites.Select(f => f.IdProduct).ToArray());
		}
	}
}
