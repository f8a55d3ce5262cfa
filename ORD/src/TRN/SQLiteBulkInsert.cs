// Inserts the rows of one downloaded block into its table through one parameterized INSERT, all in one transaction.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using MobileLibrary;

using Mono.Data.Sqlite;

namespace TRN
{
    public class SQLiteBulkInsert
    {
        private string TableName;
        private List<string> Columns = new List<string>();
        private List<DbType> ColumnTypes = new List<DbType>();

        private SqliteCommand Command;
        private SqliteTransaction Transaction;

        public SQLiteBulkInsert(string tableName)
        {
            TableName = tableName;
        }

        public void AddParameter(string column, DbType dbType)
        {
            Columns.Add(column);
            ColumnTypes.Add(dbType);
        }

        /// <summary>
        /// Adds one row. The values line up with the parameters in the order they were added; an
        /// empty value is stored as NULL, except in text columns, where it stays an empty string.
        /// Numbers and dates are read in the current culture, the one the download request names.
        /// </summary>
        public void Insert(string[] values)
        {
            if (Command == null)
                Begin();

            try
            {
                for (int i = 0; i < Columns.Count; i++)
                    Command.Parameters[i].Value = ToValue(values[i], ColumnTypes[i]);

                SfaDb.ExecuteNonQuery(Command, Transaction);
            }
            catch
            {
                // A failed row drops the whole block, so the shared connection is not left in an
                // open transaction.
                End(false);
                throw;
            }
        }

        /// <summary>
        /// Commits every row inserted since the first Insert.
        /// </summary>
        public void Flush()
        {
            if (Command != null)
                End(true);
        }

        private void Begin()
        {
            var names = new List<string>();
            var parameters = new List<string>();
            foreach (string column in Columns)
            {
                names.Add(QuoteName(column));
                parameters.Add("@" + ParameterName(column));
            }

            Command = SfaDb.GetSqlStringCommand("INSERT INTO " + QuoteName(TableName) + " (" + string.Join(", ", names.ToArray()) + ") VALUES (" + string.Join(", ", parameters.ToArray()) + ")");
            for (int i = 0; i < Columns.Count; i++)
                SfaDb.AddInParameter(Command, ParameterName(Columns[i]), ColumnTypes[i], DBNull.Value);

            Transaction = SfaDb.BeginTransaction();
        }

        private void End(bool commit)
        {
            try
            {
                if (commit)
                    Transaction.Commit();
                else
                    Transaction.Rollback();
            }
            finally
            {
                Transaction.Dispose();
                Command.Dispose();
                Transaction = null;
                Command = null;
            }
        }

        private static object ToValue(string value, DbType dbType)
        {
            if (value == null)
                return DBNull.Value;

            if (dbType == DbType.String)
                return value;

            if (value.Trim().Length == 0)
                return DBNull.Value;

            switch (dbType)
            {
                case DbType.Int16:
                    return short.Parse(value, NumberStyles.Integer, CultureInfo.CurrentCulture);
                case DbType.Int32:
                    return int.Parse(value, NumberStyles.Integer, CultureInfo.CurrentCulture);
                case DbType.Decimal:
                    return decimal.Parse(value, NumberStyles.Float, CultureInfo.CurrentCulture);
                case DbType.DateTime:
                    return DateTime.Parse(value, CultureInfo.CurrentCulture);
                default:
                    return value;
            }
        }

        // The same lower-case name rule as SfaDb.AddInParameter, so the SQL text and the
        // parameter names match.
        private static string ParameterName(string column)
        {
            return column.ToLower().Replace("ı", "i");
        }

        private static string QuoteName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
