using System;
using System.Data;
using System.Data.Common;
using System.IO;

using Android.OS;
using Mono.Data.Sqlite;

namespace MobileLibrary
{
	public class SfaDb
	{
		/// <summary>
		/// The database lives on external storage under a fixed folder, so that storage must be
		/// mounted before the first open.
		/// </summary>
		public static string DbFilePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + "/iSalesDroidFiles", "data.db3");
		public static string ConnString = "Data Source= " + DbFilePath + ";Version=3;";
		/// <summary>
		/// One shared connection for the whole app; OpenConnection must run before commands or
		/// transactions are created.
		/// </summary>
		public static SqliteConnection SfaConn;

		#region Connection
		/// <summary>
		/// Opens the connection.
		/// </summary>
		public static void OpenConnection()
		{
			// Created lazily and reused; repeated calls neither make a second connection nor
			// reopen an open one.
			if (SfaConn == null)
				SfaConn = new SqliteConnection(ConnString);

            if (SfaConn.State == ConnectionState.Closed)
				SfaConn.Open();
		}
		/// <summary>
		/// Closes the connection.
		/// </summary>
		public static void CloseConnection()
		{
            // Safe to call before opening or twice, since a null or already closed connection is
            // left alone.
            if (SfaConn != null && SfaConn.State != ConnectionState.Closed)
				SfaConn.Close();
		}
		#endregion Connection
		#region Commands
		/// <summary>
		/// Adds the in parameter.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="name">The name.</param>
		/// <param name="dbType">Type of the db.</param>
		/// <param name="value">The value.</param>
		public static void AddInParameter(SqliteCommand command, string name, DbType dbType, object value)
		{
			var parameter = new SqliteParameter();
			parameter.DbType = dbType;
			parameter.Value = value;
			parameter.ParameterName = name.ToLower().Replace("ı", "i");
			command.Parameters.Add(parameter);
		}
		/// <summary>
		/// Gets the SQL string command.
		/// </summary>
		/// <param name="sql">The SQL.</param>
		/// <returns></returns>
		public static SqliteCommand GetSqlStringCommand(string sql)
		{
			// Throws if OpenConnection has not run, since SfaConn is still null.
			SqliteCommand command = SfaConn.CreateCommand();
			command.CommandText = sql;
			return command;
		}
		#endregion Commands
		#region Transactions
		/// <summary>
		/// Begins the transaction.
		/// </summary>
		/// <returns></returns>
		public static SqliteTransaction BeginTransaction()
		{
			return SfaConn.BeginTransaction();
		}
		#endregion Transactions
		#region Executions
		/// <summary>
		/// Executes the scalar.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns></returns>
		public static object ExecuteScalar(SqliteCommand command)
		{
			return command.ExecuteScalar();
		}
		/// <summary>
		/// Executes the scalar.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="transaction">The transaction.</param>
		/// <returns></returns>
		public static object ExecuteScalar(SqliteCommand command, SqliteTransaction transaction)
		{
			// The transaction is attached to the command itself, so it stays set if the same
			// command is reused later.
			command.Transaction = transaction;
			return command.ExecuteScalar();
		}
		/// <summary>
		/// Executes the reader.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns></returns>
		public static SqliteDataReader ExecuteReader(SqliteCommand command)
		{
			return command.ExecuteReader();
		}
		/// <summary>
		/// Executes the reader.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="transaction">The transaction.</param>
		/// <returns></returns>
		public static SqliteDataReader ExecuteReader(SqliteCommand command, SqliteTransaction transaction)
		{
			command.Transaction = transaction;
			return command.ExecuteReader();
		}
		/// <summary>
		/// Executes the non query.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns></returns>
		public static int ExecuteNonQuery(SqliteCommand command)
		{
			return command.ExecuteNonQuery();
		}
		/// <summary>
		/// Executes the non query.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="transaction">The transaction.</param>
		/// <returns></returns>
		public static int ExecuteNonQuery(SqliteCommand command, SqliteTransaction transaction)
		{
			command.Transaction = transaction;
			return command.ExecuteNonQuery();
		}
		#endregion Executions
	}
}
