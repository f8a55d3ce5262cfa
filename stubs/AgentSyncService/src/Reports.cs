// Stands in for the back office's online reports: each computed from the uploaded orders and visits and the master data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.Services.Protocols;
using Mono.Data.Sqlite;

namespace AgentSyncService
{
	public static class Reports
	{
		static readonly Dictionary<long, string> OrderStatuses = new Dictionary<long, string> {
			{ 1, "OPEN" }, { 2, "INVOICED" }, { 3, "WAYBILLED" }, { 4, "SHIPPED" }, { 5, "CANCELLED" }, { 6, "Partially Shipped" } };

		const long Cancelled = 5;
		const long NormalLine = 1;
		const short CaseUnit = 2;

		class Product
		{
			public int IdCategory, IdBrand;
			public string DsCategory, DsBrand;
			public decimal RcPerPiece, KgPerPiece, PiecesPerCase;
			public Dictionary<long, decimal> Multipliers = new Dictionary<long, decimal>();
		}

		class Customer
		{
			public string DsTitle, DsSignboard, DsDays;
			public decimal MtRiskLimit, MtBalance;
		}

		class Order
		{
			public long IdOrder, IdCustomer, IdStatus;
			public DateTime DtOrder;
			public decimal MtTotal;
			public List<Line> Lines = new List<Line>();
		}

		/// <summary>
		/// A sold order line in pieces, cases, raw cases and kilograms.
		/// </summary>
		class Line
		{
			public Order Order;
			public Product Product;
			public decimal Pi, Cs, Rc, Kg;
		}

		/// <summary>
		/// The report's rows, or null for an unknown report code.
		/// </summary>
		public static DataTable Build(SqliteConnection db, string reportId, string parameters)
		{
			var values = new Dictionary<string, string>();
			foreach (var pair in (parameters ?? string.Empty).Split(';'))
			{
				int colon = pair.IndexOf(':');
				if (colon > 0)
					values[pair.Substring(0, colon).Trim()] = pair.Substring(colon + 1).Trim();
			}
			int route;
			int? idRoute = values.ContainsKey("IdRoute") && int.TryParse(values["IdRoute"], out route) ? route : (int?)null;
			var from = Day(values, "DtFrom");
			var to = Day(values, "DtTo");

			switch (reportId)
			{
				case "0": return OrderStatus(db, idRoute, from, to);
				case "1": return ProductReport(db, idRoute, from, to);
				case "2": return DocumentReport(db, idRoute, from, to);
				case "3": return DailySales(db, idRoute, to);
				case "4": return BrandReport(db, idRoute, from, to);
				case "5": return Penetration(db, idRoute, from, to);
				case "6": return RouteKpi(db, idRoute, from, to);
				default: return null;
			}
		}

		static DateTime Day(Dictionary<string, string> values, string key)
		{
			DateTime day;
			if (!values.ContainsKey(key) || values[key].Length == 0)
				return DateTime.Today;
			if (!DateTime.TryParseExact(values[key], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
				throw new SoapException(key + " is not a yyyyMMdd date: " + values[key], SoapException.ClientFaultCode);
			return day;
		}

		static DataTable Table(string name, params object[] columns)
		{
			var table = new DataTable(name);
			for (int i = 0; i + 1 < columns.Length; i += 2)
				table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
			return table;
		}

		static DataTable OrderStatus(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlineOrderStatus", "ID_ORDER", typeof(int), "DT_ORDER", typeof(DateTime), "ID_CUSTOMER", typeof(int), "DS_TITLE", typeof(string),
				"DS_SIGNBOARD", typeof(string), "MT_TOTAL_AMOUNT", typeof(decimal), "ID_ORDER_STATUS", typeof(int), "DS_PROCESSED_BY_LEGACY", typeof(string),
				"MT_QUANTITY_RC", typeof(decimal), "MT_QUANTITY_CS", typeof(decimal), "MT_QUANTITY_PI", typeof(decimal), "MT_QUANTITY_KG", typeof(decimal),
				"DS_CREDIT_CONTROL_STATUS", typeof(string), "DS_ORDER_STATUS", typeof(string), "DS_TRANSFER_STATUS", typeof(string));
			var customers = Customers(db);
			foreach (var order in Orders(db, idRoute, from, to))
			{
				var customer = Find(customers, order.IdCustomer);
				var lines = order.Lines;
				table.Rows.Add((int)order.IdOrder, order.DtOrder, (int)order.IdCustomer, customer.DsTitle, customer.DsSignboard, order.MtTotal, (int)order.IdStatus,
					"0", Round(lines.Sum(e => e.Rc)), Round(lines.Sum(e => e.Cs)), Round(lines.Sum(e => e.Pi)), Round(lines.Sum(e => e.Kg)),
					CreditStatus(customer, order).Value, StatusName(order.IdStatus), "Received");
			}
			return table;
		}

		static DataTable ProductReport(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlineProduct", "ID_CUSTOMER", typeof(int), "DS_CATEGORY", typeof(string), "ID_CATEGORY", typeof(int),
				"MT_QUANTITY_RC", typeof(decimal), "MT_QUANTITY_CS", typeof(decimal), "MT_QUANTITY_PI", typeof(decimal), "MT_QUANTITY_KG", typeof(decimal));
			foreach (var group in Sold(Orders(db, idRoute, from, to)).GroupBy(e => new { e.Order.IdCustomer, e.Product.IdCategory }).OrderBy(e => e.Key.IdCustomer).ThenBy(e => e.Key.IdCategory))
				table.Rows.Add((int)group.Key.IdCustomer, group.First().Product.DsCategory, group.Key.IdCategory,
					Round(group.Sum(e => e.Rc)), Round(group.Sum(e => e.Cs)), Round(group.Sum(e => e.Pi)), Round(group.Sum(e => e.Kg)));
			return table;
		}

		/// <summary>
		/// The documents are the orders; none is invoiced here yet, so invoice number, date and open amount stay empty.
		/// </summary>
		static DataTable DocumentReport(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlineDocument", "ID_CUSTOMER", typeof(int), "DS_TITLE", typeof(string), "ID_ORDER", typeof(int), "DT_ORDER", typeof(DateTime),
				"DS_ORDER_STATUS", typeof(string), "DS_INVOICE_NO", typeof(string), "DT_INVOICE", typeof(DateTime), "MT_TOTAL_AMOUNT", typeof(decimal),
				"MT_UNCLOSED", typeof(decimal), "DS_CREDIT_CONTROL_STATUS", typeof(string), "DS_PROCESSED_BY_LEGACY", typeof(string),
				"ID_ORDER_STATUS", typeof(int), "ID_CREDIT_CONTROL_STATUS", typeof(int));
			var customers = Customers(db);
			foreach (var order in Orders(db, idRoute, from, to))
			{
				var customer = Find(customers, order.IdCustomer);
				var credit = CreditStatus(customer, order);
				table.Rows.Add((int)order.IdCustomer, customer.DsTitle, (int)order.IdOrder, order.DtOrder, StatusName(order.IdStatus), string.Empty, DBNull.Value,
					order.MtTotal, DBNull.Value, credit.Value, "0", (int)order.IdStatus, credit.Key);
			}
			return table;
		}

		/// <summary>
		/// Per brand on the day: raw cases, cases and kilograms sold, raw cases per buying customer, and the month so far
		/// against the route's monthly plan (the plan to date, and the day's sales as a percentage of a day's share).
		/// </summary>
		static DataTable DailySales(SqliteConnection db, int? idRoute, DateTime day)
		{
			var table = Table("OnlineDailySales", "ID_BRAND", typeof(int), "DS_BRAND", typeof(string), "MT_SALES_RC", typeof(decimal), "MT_DROP_SIZE", typeof(decimal),
				"MT_MTD_SALES_PLAN", typeof(decimal), "MT_MTD_SALES_PLAN_KG", typeof(decimal), "MT_TOTAL_MTD", typeof(decimal), "MT_TOTAL_MTD_KG", typeof(decimal),
				"MT_RC_VS_DAILY_TARGET", typeof(decimal), "MT_KG_VS_DAILY_TARGET", typeof(decimal), "MT_SALES_CS", typeof(decimal), "MT_SALES_KG", typeof(decimal));
			var month = Sold(Orders(db, idRoute, new DateTime(day.Year, day.Month, 1), day)).ToList();
			int days = DateTime.DaysInMonth(day.Year, day.Month);
			using (var cmd = Store.Command(db, "select b.ID_BRAND, b.DS_BRAND, p.MT_SALES_PLAN, p.MT_SALES_PLAN_KG from PRD_BRAND b left join SRV_SALES_PLAN p on p.ID_BRAND = b.ID_BRAND and p.ID_ROUTE = @route order by b.ID_BRAND", "@route", idRoute))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					int idBrand = Convert.ToInt32(reader["ID_BRAND"]);
					decimal plan = Store.ToDecimal(reader["MT_SALES_PLAN"]), planKg = Store.ToDecimal(reader["MT_SALES_PLAN_KG"]);
					var brand = month.Where(e => e.Product.IdBrand == idBrand).ToList();
					var today = brand.Where(e => e.Order.DtOrder.Date == day.Date).ToList();
					decimal rc = today.Sum(e => e.Rc), kg = today.Sum(e => e.Kg);
					int buyers = today.Select(e => e.Order.IdCustomer).Distinct().Count();
					table.Rows.Add(idBrand, Convert.ToString(reader["DS_BRAND"]), Round(rc), Round(buyers == 0 ? 0 : rc / buyers),
						Math.Round(plan * day.Day / days, 2), Math.Round(planKg * day.Day / days, 2), Math.Round(brand.Sum(e => e.Rc), 2), Math.Round(brand.Sum(e => e.Kg), 2),
						plan == 0 ? 0 : Math.Round(rc * days * 100 / plan, 2), planKg == 0 ? 0 : Math.Round(kg * days * 100 / planKg, 2), Round(today.Sum(e => e.Cs)), Round(kg));
				}
			return table;
		}

		static DataTable BrandReport(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlineBrand", "ID_CUSTOMER", typeof(int), "DS_SIGNBOARD", typeof(string), "DS_TITLE", typeof(string), "ID_CATEGORY", typeof(int),
				"ID_BRAND", typeof(int), "DS_CATEGORY", typeof(string), "DS_BRAND", typeof(string),
				"MT_QUANTITY_PI", typeof(decimal), "MT_QUANTITY_CS", typeof(decimal), "MT_QUANTITY_RC", typeof(decimal), "MT_QUANTITY_KG", typeof(decimal));
			var customers = Customers(db);
			foreach (var group in Sold(Orders(db, idRoute, from, to)).GroupBy(e => new { e.Order.IdCustomer, e.Product.IdBrand }).OrderBy(e => e.Key.IdCustomer).ThenBy(e => e.Key.IdBrand))
			{
				var customer = Find(customers, group.Key.IdCustomer);
				var product = group.First().Product;
				table.Rows.Add((int)group.Key.IdCustomer, customer.DsSignboard, customer.DsTitle, product.IdCategory, product.IdBrand, product.DsCategory, product.DsBrand,
					Round(group.Sum(e => e.Pi)), Round(group.Sum(e => e.Cs)), Round(group.Sum(e => e.Rc)), Round(group.Sum(e => e.Kg)));
			}
			return table;
		}

		/// <summary>
		/// Which customer bought which brand (of which category) in the period.
		/// </summary>
		static DataTable Penetration(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlinePenetration", "ID_CATEGORY", typeof(int), "ID_BRAND", typeof(int), "DS_CATEGORY", typeof(string), "DS_BRAND", typeof(string), "ID_CUSTOMER", typeof(int));
			foreach (var group in Sold(Orders(db, idRoute, from, to)).GroupBy(e => new { e.Product.IdCategory, e.Product.IdBrand, e.Order.IdCustomer }).OrderBy(e => e.Key.IdCategory).ThenBy(e => e.Key.IdBrand).ThenBy(e => e.Key.IdCustomer))
			{
				var product = group.First().Product;
				table.Rows.Add(product.IdCategory, product.IdBrand, product.DsCategory, product.DsBrand, (int)group.Key.IdCustomer);
			}
			return table;
		}

		/// <summary>
		/// Visits planned by the customers' route days against the visits made; a visit is effective when it took an order.
		/// </summary>
		static DataTable RouteKpi(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var table = Table("OnlineRouteKpi", "MT_VISIT_SCHEDULED", typeof(int), "MT_ALL_VISIT_DONE", typeof(int), "MT_ALL_EFFECTIVE_VISIT", typeof(int),
				"MT_EFF_VISIT_SCHEDULED", typeof(int), "MT_EFF_VISIT_UNSCHEDULED", typeof(int));
			var customers = idRoute != null && idRoute == Store.Route(db) ? Customers(db) : new Dictionary<long, Customer>();
			Func<long, DateTime, bool> scheduled = (id, date) =>
				customers.ContainsKey(id) && customers[id].DsDays != null && customers[id].DsDays.Length >= 7 && customers[id].DsDays[((int)date.DayOfWeek + 6) % 7] != '0';

			int planned = 0;
			for (var date = from.Date; date <= to.Date; date = date.AddDays(1))
				planned += customers.Keys.Count(e => scheduled(e, date));

			var orders = Orders(db, idRoute, from, to).Where(e => e.IdStatus != Cancelled).ToList();
			int done = 0, effective = 0, effectiveScheduled = 0;
			using (var cmd = Store.Command(db, "select ID_CUSTOMER, DT_VISIT_START, MT_ORDER from SRV_VISIT where ID_ROUTE = @route and substr(DT_VISIT_START, 1, 10) between @from and @to",
				"@route", idRoute, "@from", from.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "@to", to.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					long idCustomer = reader["ID_CUSTOMER"] == DBNull.Value ? 0 : Convert.ToInt64(reader["ID_CUSTOMER"]);
					var date = Store.ToDate(reader["DT_VISIT_START"]).Value.Date;
					done++;
					if (Store.ToDecimal(reader["MT_ORDER"]) > 0 || orders.Any(e => e.IdCustomer == idCustomer && e.DtOrder.Date == date))
					{
						effective++;
						if (scheduled(idCustomer, date))
							effectiveScheduled++;
					}
				}
			table.Rows.Add(planned, done, effective, effectiveScheduled, effective - effectiveScheduled);
			return table;
		}

		/// <summary>
		/// The route's uploaded orders dated in the period, with their lines measured from the product units.
		/// </summary>
		static List<Order> Orders(SqliteConnection db, int? idRoute, DateTime from, DateTime to)
		{
			var products = Products(db);
			var orders = new Dictionary<long, Order>();
			using (var cmd = Store.Command(db, "select o.ID_ORDER, o.ID_CUSTOMER, o.DT_ORDER, o.ID_ORDER_STATUS, o.MT_TOTAL_AMOUNT, d.ID_ORDER_DETAIL_TYPE, d.ID_PRODUCT, d.ID_UNIT, d.MT_QUANTITY "
				+ "from SRV_ORDER o left join SRV_ORDER_DETAIL d on d.ID_ORDER = o.ID_ORDER where o.ID_ROUTE = @route and substr(o.DT_ORDER, 1, 10) between @from and @to order by o.DT_ORDER, o.ID_ORDER",
				"@route", idRoute, "@from", from.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "@to", to.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					long id = Convert.ToInt64(reader["ID_ORDER"]);
					Order order;
					if (!orders.TryGetValue(id, out order))
					{
						order = new Order {
							IdOrder = id,
							IdCustomer = reader["ID_CUSTOMER"] == DBNull.Value ? 0 : Convert.ToInt64(reader["ID_CUSTOMER"]),
							DtOrder = Store.ToDate(reader["DT_ORDER"]).Value,
							IdStatus = reader["ID_ORDER_STATUS"] == DBNull.Value ? 0 : Convert.ToInt64(reader["ID_ORDER_STATUS"]),
							MtTotal = Store.ToDecimal(reader["MT_TOTAL_AMOUNT"])
						};
						orders.Add(id, order);
					}
					if (reader["ID_PRODUCT"] == DBNull.Value || reader["ID_ORDER_DETAIL_TYPE"] == DBNull.Value || Convert.ToInt64(reader["ID_ORDER_DETAIL_TYPE"]) != NormalLine)
						continue;
					Product product;
					if (!products.TryGetValue(Convert.ToInt64(reader["ID_PRODUCT"]), out product))
						continue;
					decimal multiplier;
					long unit = reader["ID_UNIT"] == DBNull.Value ? 0 : Convert.ToInt64(reader["ID_UNIT"]);
					if (!product.Multipliers.TryGetValue(unit, out multiplier))
						multiplier = 1;
					decimal pieces = Store.ToDecimal(reader["MT_QUANTITY"]) * multiplier;
					order.Lines.Add(new Line {
						Order = order,
						Product = product,
						Pi = pieces,
						Cs = product.PiecesPerCase == 0 ? 0 : pieces / product.PiecesPerCase,
						Rc = pieces * product.RcPerPiece,
						Kg = pieces * product.KgPerPiece
					});
				}
			return orders.Values.ToList();
		}

		/// <summary>
		/// The sales lines of the orders that are not cancelled.
		/// </summary>
		static IEnumerable<Line> Sold(List<Order> orders)
		{
			return orders.Where(e => e.IdStatus != Cancelled).SelectMany(e => e.Lines);
		}

		static Dictionary<long, Product> Products(SqliteConnection db)
		{
			var products = new Dictionary<long, Product>();
			using (var cmd = Store.Command(db, "select p.ID_PRODUCT, p.ID_CATEGORY, c.DS_CATEGORY, p.ID_BRAND, b.DS_BRAND from PRD_PRODUCT p "
				+ "left join PRD_CATEGORY c on c.ID_CATEGORY = p.ID_CATEGORY left join PRD_BRAND b on b.ID_BRAND = p.ID_BRAND"))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
					products[Convert.ToInt64(reader["ID_PRODUCT"])] = new Product {
						IdCategory = reader["ID_CATEGORY"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ID_CATEGORY"]),
						DsCategory = Convert.ToString(reader["DS_CATEGORY"]),
						IdBrand = reader["ID_BRAND"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ID_BRAND"]),
						DsBrand = Convert.ToString(reader["DS_BRAND"])
					};
			using (var cmd = Store.Command(db, "select ID_PRODUCT, ID_UNIT, FL_SMALL_UNIT, MT_MULTIPLIER, MT_MULTIPLIER_RC, MT_WEIGHT_NET from PRD_PRODUCT_UNIT"))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
				{
					Product product;
					if (!products.TryGetValue(Convert.ToInt64(reader["ID_PRODUCT"]), out product))
						continue;
					long unit = Convert.ToInt64(reader["ID_UNIT"]);
					decimal multiplier = Store.ToDecimal(reader["MT_MULTIPLIER"]);
					product.Multipliers[unit] = multiplier;
					if (unit == CaseUnit)
						product.PiecesPerCase = multiplier;
					if (reader["FL_SMALL_UNIT"] != DBNull.Value && Convert.ToInt64(reader["FL_SMALL_UNIT"]) == 1)
					{
						product.RcPerPiece = Store.ToDecimal(reader["MT_MULTIPLIER_RC"]);
						product.KgPerPiece = Store.ToDecimal(reader["MT_WEIGHT_NET"]);
					}
				}
			return products;
		}

		static Dictionary<long, Customer> Customers(SqliteConnection db)
		{
			var customers = new Dictionary<long, Customer>();
			using (var cmd = Store.Command(db, "select c.ID_CUSTOMER, c.DS_TITLE, c.DS_SIGNBOARD, c.DS_DAYS, c.MT_RISK_LIMIT, b.MT_DEBIT, b.MT_CREDIT from CUS_CUSTOMER c "
				+ "left join ACC_CUSTOMER_BALANCE b on b.ID_CUSTOMER = c.ID_CUSTOMER where c.DS_DAYS is not null and c.ID_DEALER is not null"))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
					customers[Convert.ToInt64(reader["ID_CUSTOMER"])] = new Customer {
						DsTitle = Convert.ToString(reader["DS_TITLE"]),
						DsSignboard = Convert.ToString(reader["DS_SIGNBOARD"]),
						DsDays = reader["DS_DAYS"] == DBNull.Value ? null : Convert.ToString(reader["DS_DAYS"]),
						MtRiskLimit = Store.ToDecimal(reader["MT_RISK_LIMIT"]),
						MtBalance = Store.ToDecimal(reader["MT_DEBIT"]) - Store.ToDecimal(reader["MT_CREDIT"])
					};
			return customers;
		}

		static Customer Find(Dictionary<long, Customer> customers, long idCustomer)
		{
			Customer customer;
			return customers.TryGetValue(idCustomer, out customer) ? customer : new Customer { DsTitle = string.Empty, DsSignboard = string.Empty };
		}

		/// <summary>
		/// Approved (2) while the customer's balance with the order stays within its risk limit, else rejected (3).
		/// </summary>
		static KeyValuePair<int, string> CreditStatus(Customer customer, Order order)
		{
			return customer.MtBalance + order.MtTotal <= customer.MtRiskLimit ? new KeyValuePair<int, string>(2, "Approved") : new KeyValuePair<int, string>(3, "Rejected");
		}

		static string StatusName(long idStatus)
		{
			string name;
			return OrderStatuses.TryGetValue(idStatus, out name) ? name : string.Empty;
		}

		static decimal Round(decimal value)
		{
			return Math.Round(value, 4);
		}
	}
}
