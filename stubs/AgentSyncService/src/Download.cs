// Stands in for the back office's download side: the agent's TerminalData blocks and the dealer's stock lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

namespace AgentSyncService
{
	public static class Download
	{
		/// <summary>
		/// The device saves a block when the next "&lt;...&gt;" line arrives, so this last line closes the final block.
		/// </summary>
		const string EndLine = "<EOF>";

		/// <summary>
		/// One block per table the device also has (every store table but the SRV_ ones): "&lt;TABLE&gt;", then each row
		/// with all its fields in the table's column order, joined by '~'. APP_PARAMETER rows leave out ID_KEY, which the
		/// device puts in front itself. Numbers and dates are written in the device's culture.
		/// </summary>
		public static string Build(SqliteConnection db, CultureInfo culture)
		{
			var text = new StringBuilder();
			var tables = new List<string>();
			using (var cmd = Store.Command(db, "select name from sqlite_master where type = 'table' and name not like 'SRV!_%' escape '!' order by rowid"))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
					tables.Add(reader.GetString(0));

			foreach (var table in tables)
			{
				var types = new List<string>();
				using (var cmd = Store.Command(db, "pragma table_info(\"" + table + "\")"))
				using (var reader = cmd.ExecuteReader())
					while (reader.Read())
						types.Add(Convert.ToString(reader["type"]).ToLowerInvariant());

				int first = table == "APP_PARAMETER" ? 1 : 0;
				text.Append("<" + table + ">\r\n");
				using (var cmd = Store.Command(db, "select * from \"" + table + "\" order by rowid"))
				using (var reader = cmd.ExecuteReader())
					while (reader.Read())
					{
						for (int i = first; i < types.Count; i++)
						{
							if (i > first)
								text.Append('~');
							text.Append(Format(reader.GetValue(i), types[i], culture));
						}
						text.Append("\r\n");
					}
			}
			text.Append(EndLine);
			return text.ToString();
		}

		/// <summary>
		/// "ID_PRODUCT_UNIT~stock~discarded" per unit of the dealer's stock, with no empty line at the end.
		/// </summary>
		public static string DealerStock(SqliteConnection db, CultureInfo culture)
		{
			var lines = new List<string>();
			using (var cmd = Store.Command(db, "select ID_PRODUCT_UNIT, MT_STOCK, MT_STOCK_DISCARDED from SRV_DEALER_STOCK order by ID_PRODUCT_UNIT"))
			using (var reader = cmd.ExecuteReader())
				while (reader.Read())
					lines.Add(Convert.ToInt64(reader.GetValue(0)).ToString(CultureInfo.InvariantCulture)
						+ "~" + Number(Store.ToDecimal(reader.GetValue(1)), culture)
						+ "~" + Number(Store.ToDecimal(reader.GetValue(2)), culture));
			return string.Join("\r\n", lines.ToArray());
		}

		/// <summary>
		/// A field as the device reads it back: null is empty, whole numbers plain, decimals and dates in its culture;
		/// text loses the characters that would break the line format.
		/// </summary>
		static string Format(object value, string type, CultureInfo culture)
		{
			if (value == null || value == DBNull.Value)
				return string.Empty;
			if (type.StartsWith("int") || type.StartsWith("smallint"))
				return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			if (type.StartsWith("numeric"))
				return Number(Store.ToDecimal(value), culture);
			if (type.StartsWith("datetime"))
				return Store.ToDate(value).Value.ToString(culture);
			return Convert.ToString(value, CultureInfo.InvariantCulture).Replace('~', '-').Replace('\r', ' ').Replace('\n', ' ');
		}

		static string Number(decimal value, CultureInfo culture)
		{
			// Dividing by 1.000… drops trailing zeros: 25.000 is written "25".
			return (value / 1.000000000000000000000000000000000m).ToString(culture);
		}
	}
}
