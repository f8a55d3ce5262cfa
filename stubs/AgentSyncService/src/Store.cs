// Stands in for the back office's database: a SQLite file (AGENTSYNC_DB) made from seed.sql whenever it is missing.
using System;
using System.Globalization;
using System.IO;
using System.Web;
using Mono.Data.Sqlite;

namespace AgentSyncService
{
	public static class Store
	{
		/// <summary>
		/// Every call works on the store under this lock, one at a time.
		/// </summary>
		public static readonly object Gate = new object();

		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string DbPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("AGENTSYNC_DB");
				return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "agentsync.db3") : path;
			}
		}

		static string SeedPath
		{
			get { return Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "seed.sql"); }
		}

		public static SqliteConnection Open()
		{
			var path = DbPath;
			if (!File.Exists(path))
				Create(path);
			var db = new SqliteConnection("Data Source=" + path + ";Version=3");
			db.Open();
			return db;
		}

		/// <summary>
		/// Runs the seed into a new file beside the store and moves it in place only when it all went through.
		/// </summary>
		static void Create(string path)
		{
			var dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			var temp = path + ".new";
			if (File.Exists(temp))
				File.Delete(temp);
			using (var db = new SqliteConnection("Data Source=" + temp + ";Version=3"))
			{
				db.Open();
				using (var tr = db.BeginTransaction())
				using (var cmd = db.CreateCommand())
				{
					cmd.Transaction = tr;
					cmd.CommandText = File.ReadAllText(SeedPath);
					cmd.ExecuteNonQuery();
					tr.Commit();
				}
			}
			File.Move(temp, path);
		}

		public static SqliteCommand Command(SqliteConnection db, string sql, params object[] nameValues)
		{
			var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i + 1 < nameValues.Length; i += 2)
				cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
			return cmd;
		}

		public static object Scalar(SqliteConnection db, string sql, params object[] nameValues)
		{
			using (var cmd = Command(db, sql, nameValues))
				return cmd.ExecuteScalar();
		}

		public static int Execute(SqliteConnection db, string sql, params object[] nameValues)
		{
			using (var cmd = Command(db, sql, nameValues))
				return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The store's own settings are its APP_PARAMETER rows, the ones the device receives.
		/// </summary>
		public static object Setting(SqliteConnection db, string key, string column)
		{
			return Scalar(db, "select " + column + " from APP_PARAMETER where DS_KEY = @key", "@key", key);
		}

		public static bool IsAgent(SqliteConnection db, int idAgent, string password)
		{
			var agent = Setting(db, "ID_AGENT", "MT_VALUE");
			var stored = Setting(db, "DS_PASSWORD", "DS_VALUE");
			return agent != null && agent != DBNull.Value && Convert.ToInt64(agent) == idAgent
				&& stored != null && stored != DBNull.Value && Convert.ToString(stored) == (password ?? string.Empty);
		}

		public static int? Route(SqliteConnection db)
		{
			var route = Setting(db, "ID_ROUTE", "MT_VALUE");
			return route == null || route == DBNull.Value ? (int?)null : Convert.ToInt32(route);
		}

		/// <summary>
		/// A download is the agent's new transfer: DT_LAST_TRANSFER becomes now, and ID_SEQUENCE's DS_VALUE counts up so
		/// the pocket ids of what the device records next ("MT_VALUE.DS_VALUE-localId") never repeat earlier ones.
		/// </summary>
		public static void StampTransfer(SqliteConnection db)
		{
			using (var tr = db.BeginTransaction())
			{
				Execute(db, "update APP_PARAMETER set DT_VALUE = @now where DS_KEY = 'DT_LAST_TRANSFER'", "@now", DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
				var sequence = Setting(db, "ID_SEQUENCE", "DS_VALUE");
				int value;
				int.TryParse(Convert.ToString(sequence), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
				Execute(db, "update APP_PARAMETER set DS_VALUE = @value where DS_KEY = 'ID_SEQUENCE'", "@value", (value + 1).ToString(CultureInfo.InvariantCulture));
				tr.Commit();
			}
		}

		/// <summary>
		/// The culture a request names (the device's), in which its numbers and dates are written both ways.
		/// </summary>
		public static CultureInfo Culture(string name)
		{
			try
			{
				return CultureInfo.GetCultureInfo(name ?? string.Empty);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}

		public static DateTime? ToDate(object value)
		{
			if (value == null || value == DBNull.Value)
				return null;
			if (value is DateTime)
				return (DateTime)value;
			return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
		}

		public static decimal ToDecimal(object value)
		{
			if (value == null || value == DBNull.Value)
				return 0;
			if (value is string)
				return decimal.Parse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}
	}
}
