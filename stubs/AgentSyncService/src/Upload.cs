// Stands in for the back office's upload side: checks and stores the device's records and answers each one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace AgentSyncService
{
	/// <summary>
	/// TerminalData is "VER~version", then a definition line per record type ("D" + tag, then "Member,typecode" per field;
	/// type codes 1 whole number, 2 decimal, 3 text, 4 date), then the data lines "TAG~ids~values". A header record
	/// (an order, a visit, ...) and the child lines after it form one document, stored whole or not at all.
	/// </summary>
	public class Upload
	{
		static readonly HashSet<string> Headers = new HashSet<string> { "ORH", "INH", "ACC", "SCH", "VIS", "VHC", "SUR", "SCB", "MAH" };

		static readonly Dictionary<string, string> Parents = new Dictionary<string, string> {
			{ "OSG", "ORH" }, { "ORD", "ORH" }, { "ORP", "ORH" }, { "IND", "INH" }, { "INP", "INH" }, { "INB", "INH" },
			{ "ACX", "ACC" }, { "SCD", "SCH" }, { "VID", "VIS" }, { "SBD", "SCB" }, { "MAD", "MAH" } };

		/// <summary>
		/// Promo lines name their order or invoice line (its second id), not the document.
		/// </summary>
		static readonly Dictionary<string, string> LinkedLines = new Dictionary<string, string> { { "ORP", "ORD" }, { "INP", "IND" } };

		/// <summary>
		/// Line records carry two ids (document, line); every other record one.
		/// </summary>
		static readonly HashSet<string> TwoIds = new HashSet<string> { "ORD", "ORP", "IND", "INP", "ACX", "SCD", "VID", "SBD", "MAD" };

		class Column
		{
			public string Name;
			public int Type;
		}

		class Record
		{
			public string Tag;
			public string[] Fields;
			public string Error;
		}

		class Document
		{
			public Record Header;
			public List<Record> Lines = new List<Record>();

			public string PocketId { get { return Header == null ? null : Header.Fields[0]; } }
		}

		readonly SqliteConnection Db;
		readonly int IdAgent;
		readonly int IdReconciliation;
		readonly CultureInfo Culture;
		readonly Dictionary<string, List<Column>> Definitions = new Dictionary<string, List<Column>>();
		readonly Dictionary<string, string> DefinitionTexts = new Dictionary<string, string>();

		public Upload(SqliteConnection db, int idAgent, int idReconciliation, CultureInfo culture)
		{
			Db = db;
			IdAgent = idAgent;
			IdReconciliation = idReconciliation;
			Culture = culture;
		}

		/// <summary>
		/// Answers every data line with "TAG~flag~id~message" (flag 1 stored, 0 rejected), one line each, joined by '\n'.
		/// The id is the device's own id of the line's document (the part of its pocket id after the last '-').
		/// </summary>
		public string Process(string terminalData)
		{
			var documents = new List<Document>();
			Document current = null;
			foreach (var line in terminalData.Replace("\r", "").Split('\n'))
			{
				if (line.Length == 0 || line.StartsWith("VER~", StringComparison.Ordinal))
					continue;
				var fields = line.Split('~');
				if (fields[0].Length == 4 && fields[0][0] == 'D')
				{
					Define(fields);
					continue;
				}

				var record = new Record { Tag = fields[0], Fields = fields.Skip(1).ToArray() };
				string parent;
				if (Headers.Contains(record.Tag))
				{
					current = new Document { Header = record };
					current.Lines.Add(record);
					documents.Add(current);
				}
				else if (Parents.TryGetValue(record.Tag, out parent) && current != null && current.Header.Tag == parent)
				{
					current.Lines.Add(record);
				}
				else
				{
					record.Error = Parents.ContainsKey(record.Tag) ? "no " + Parents[record.Tag] + " record before it" : "unknown record type";
					var orphan = new Document();
					orphan.Lines.Add(record);
					documents.Add(orphan);
				}
			}

			var result = new StringBuilder();
			foreach (var document in documents)
			{
				foreach (var record in document.Lines)
					if (record.Error == null)
						record.Error = Check(record, document);

				var failed = document.Lines.FirstOrDefault(e => e.Error != null);
				if (failed == null)
					Save(document);

				var id = LocalId(document.Header ?? document.Lines[0]);
				foreach (var record in document.Lines)
				{
					string message = string.Empty;
					if (record.Error != null)
						message = Name(record) + ": " + record.Error;
					else if (failed != null)
						message = Name(record) + ": rejected with its document (" + Name(failed) + ": " + failed.Error + ")";
					result.Append(record.Tag + "~" + (failed == null ? "1" : "0") + "~" + id + "~" + Clean(message) + "\n");
				}
			}
			return result.ToString();
		}

		void Define(string[] fields)
		{
			var columns = new List<Column>();
			foreach (var field in fields.Skip(1))
			{
				// The signature's definition has no comma before its type ("DsSignature3"): it is text.
				int comma = field.LastIndexOf(',');
				int type;
				if (comma < 0 || !int.TryParse(field.Substring(comma + 1), out type))
					columns.Add(new Column { Name = field, Type = 3 });
				else
					columns.Add(new Column { Name = field.Substring(0, comma), Type = type });
			}
			Definitions[fields[0].Substring(1)] = columns;
			DefinitionTexts[fields[0].Substring(1)] = string.Join("~", fields.Skip(1).ToArray());
		}

		string Check(Record record, Document document)
		{
			List<Column> columns;
			if (!Definitions.TryGetValue(record.Tag, out columns))
				return "no definition line D" + record.Tag;
			// A closure line carries the pocket id of the invoice it closes after its defined fields.
			int expected = columns.Count + (record.Tag == "ACX" ? 1 : 0);
			if (record.Fields.Length != expected)
				return record.Fields.Length + " fields where its definition has " + expected;
			if (record.Fields[0].Trim().Length == 0)
				return "no id";

			if (record != document.Header)
			{
				string linked;
				if (LinkedLines.TryGetValue(record.Tag, out linked))
				{
					if (!document.Lines.Any(e => e.Tag == linked && e.Fields.Length > 1 && e.Fields[1] == record.Fields[0]))
						return "line " + record.Fields[0] + " is not in " + document.PocketId;
				}
				else if (record.Fields[0] != document.PocketId)
					return "belongs to " + record.Fields[0] + ", not to " + document.PocketId;
			}

			for (int i = TwoIds.Contains(record.Tag) ? 2 : 1; i < columns.Count; i++)
			{
				var value = record.Fields[i];
				if (value.Length == 0)
					continue;
				if (columns[i].Type == 1 && Whole(value) == null)
					return columns[i].Name + " \"" + value + "\" is not a whole number";
				if (columns[i].Type == 2 && Number(value) == null)
					return columns[i].Name + " \"" + value + "\" is not a number";
				if (columns[i].Type == 4 && Date(value) == null)
					return columns[i].Name + " \"" + value + "\" is not a date";
			}
			return null;
		}

		/// <summary>
		/// Replaces an earlier upload of the same document (a resend) with this one: its raw records, and for orders and
		/// visits the rows the reports read.
		/// </summary>
		void Save(Document document)
		{
			var key = document.Header.Tag + " " + document.PocketId;
			var now = DateTime.Now.ToString(Store.DateFormat, CultureInfo.InvariantCulture);
			using (var tr = Db.BeginTransaction())
			{
				Store.Execute(Db, "delete from SRV_UPLOAD where ID_AGENT = @agent and DS_DOCUMENT = @document", "@agent", IdAgent, "@document", key);
				foreach (var record in document.Lines)
					Store.Execute(Db, "insert into SRV_UPLOAD (ID_AGENT, ID_RECONCILIATION, DT_UPLOAD, DS_DOCUMENT, DS_TAG, DS_COLUMNS, DS_VALUES) values (@agent, @reconciliation, @now, @document, @tag, @columns, @values)",
						"@agent", IdAgent, "@reconciliation", IdReconciliation, "@now", now, "@document", key, "@tag", record.Tag,
						"@columns", DefinitionTexts[record.Tag], "@values", string.Join("~", record.Fields));

				if (document.Header.Tag == "ORH")
					SaveOrder(document, now);
				else if (document.Header.Tag == "VIS")
					SaveVisit(document);
				tr.Commit();
			}
		}

		void SaveOrder(Document document, string now)
		{
			var header = document.Header;
			Store.Execute(Db, "delete from SRV_ORDER_DETAIL where ID_ORDER in (select ID_ORDER from SRV_ORDER where ID_AGENT = @agent and DS_ORDER_POCKET = @pocket)", "@agent", IdAgent, "@pocket", document.PocketId);
			Store.Execute(Db, "delete from SRV_ORDER where ID_AGENT = @agent and DS_ORDER_POCKET = @pocket", "@agent", IdAgent, "@pocket", document.PocketId);
			Store.Execute(Db, "insert into SRV_ORDER (DS_ORDER_POCKET, ID_AGENT, ID_ROUTE, ID_CUSTOMER, DT_ORDER, DT_SHIPMENT, ID_ORDER_STATUS, MT_NET_AMOUNT, MT_TOTAL_AMOUNT, DT_UPLOAD) values (@pocket, @agent, @route, @customer, @order, @shipment, @status, @net, @total, @now)",
				"@pocket", document.PocketId, "@agent", IdAgent, "@route", (object)Whole(Value(header, "IdRoute")) ?? Store.Route(Db), "@customer", Whole(Value(header, "IdCustomer")),
				"@order", StoreDate(Value(header, "DtOrder")) ?? now, "@shipment", StoreDate(Value(header, "DtShipment")), "@status", Whole(Value(header, "IdOrderStatus")),
				"@net", Number(Value(header, "MtNetAmount")), "@total", Number(Value(header, "MtTotalAmount")), "@now", now);
			var idOrder = Store.Scalar(Db, "select last_insert_rowid()");
			foreach (var line in document.Lines.Where(e => e.Tag == "ORD"))
				Store.Execute(Db, "insert into SRV_ORDER_DETAIL (ID_ORDER, ID_ORDER_DETAIL, ID_ORDER_DETAIL_TYPE, ID_PRODUCT, ID_UNIT, MT_QUANTITY, MT_PRICE_NET) values (@order, @detail, @type, @product, @unit, @quantity, @net)",
					"@order", idOrder, "@detail", Whole(line.Fields[1]), "@type", Whole(Value(line, "IdOrderDetailType")), "@product", Whole(Value(line, "IdProduct")),
					"@unit", Whole(Value(line, "IdUnit")), "@quantity", Number(Value(line, "MtQuantity")), "@net", Number(Value(line, "MtPriceNet")));
		}

		void SaveVisit(Document document)
		{
			var header = document.Header;
			Store.Execute(Db, "delete from SRV_VISIT where ID_AGENT = @agent and DS_VISIT_POCKET = @pocket", "@agent", IdAgent, "@pocket", document.PocketId);
			Store.Execute(Db, "insert into SRV_VISIT (DS_VISIT_POCKET, ID_AGENT, ID_ROUTE, ID_CUSTOMER, DT_VISIT_START, DT_VISIT_END, MT_ORDER, ID_NOSALES_REASON, FL_PLANNED) values (@pocket, @agent, @route, @customer, @start, @end, @order, @reason, @planned)",
				"@pocket", document.PocketId, "@agent", IdAgent, "@route", (object)Whole(Value(header, "IdRoute")) ?? Store.Route(Db), "@customer", Whole(Value(header, "IdCustomer")),
				"@start", StoreDate(Value(header, "DtVisitStart")), "@end", StoreDate(Value(header, "DtVisitEnd")), "@order", Number(Value(header, "MtOrder")),
				"@reason", Whole(Value(header, "IdNosalesReason")), "@planned", Whole(Value(header, "FlPlanned")));
		}

		/// <summary>
		/// A field of a record by its member name in the record type's definition; null when absent or empty.
		/// </summary>
		string Value(Record record, string member)
		{
			var columns = Definitions[record.Tag];
			int i = columns.FindIndex(e => e.Name == member);
			return i < 0 || record.Fields[i].Length == 0 ? null : record.Fields[i];
		}

		static long? Whole(string value)
		{
			long number;
			bool flag;
			if (value == null)
				return null;
			if (long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			if (bool.TryParse(value.Trim(), out flag))
				return flag ? 1 : 0;
			return null;
		}

		/// <summary>
		/// Numbers and dates come in the device's culture; the invariant one is tried after it.
		/// </summary>
		decimal? Number(string value)
		{
			decimal number;
			if (value == null)
				return null;
			if (decimal.TryParse(value, NumberStyles.Float, Culture, out number) || decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return null;
		}

		DateTime? Date(string value)
		{
			DateTime date;
			if (value == null)
				return null;
			if (DateTime.TryParse(value, Culture, DateTimeStyles.None, out date) || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;
			return null;
		}

		string StoreDate(string value)
		{
			var date = Date(value);
			return date == null ? null : date.Value.ToString(Store.DateFormat, CultureInfo.InvariantCulture);
		}

		static string LocalId(Record record)
		{
			var id = record.Fields.Length > 0 ? record.Fields[0].Trim() : string.Empty;
			return id.Substring(id.LastIndexOf('-') + 1);
		}

		static string Name(Record record)
		{
			return record.Tag + " " + string.Join("/", record.Fields.Take(TwoIds.Contains(record.Tag) ? 2 : 1).ToArray());
		}

		static string Clean(string text)
		{
			return text.Replace('~', '-').Replace('\r', ' ').Replace('\n', ' ');
		}
	}
}
