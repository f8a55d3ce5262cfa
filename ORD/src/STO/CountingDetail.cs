/*
 * Reads the counted lines of warehouse stock counts from STO_COUNTING_DETAIL, with field values
 * reached through the base object's indexer. RetrieveAll builds one query, narrows it to a single
 * count when given an id, and wraps each row through the private reader constructor.
 * Counting.Details calls it with its own IdCounting.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace STO
{
    /// <summary>
    /// One counted product line of a warehouse stock count, row of STO_COUNTING_DETAIL.
    /// </summary>
    public class CountingDetail : CyrivexDbObject
    {
        public int? IdCountingDetail
        {
            get { return this["IdCountingDetail"].ToNullable<int>(); }
        }
        public int? IdCounting
        {
            get { return this["IdCounting"].ToNullable<int>(); }
            // Links this line to the IdCounting of its count header.
            set { this["IdCounting"] = value; }
        }

        #region Static

        /// <summary>
        /// Only valid lines are returned. A null id returns the valid lines of every count.
        /// </summary>
        public static List<CountingDetail> RetrieveAll(int? idCounting = null)
        {
            List<CountingDetail> details = new List<CountingDetail>();
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand(
                @"SELECT * FROM STO_COUNTING_DETAIL WHERE VALID = 1 "))
            {
                if (idCounting.HasValue)
                {
                    // The condition is appended after the VALID filter, whose text ends in a
                    // space. With id 7 the query becomes WHERE VALID = 1 AND ID_COUNTING =
                    // @ID_COUNTING, with 7 bound to the parameter.
                    dbCommand.CommandText = dbCommand.CommandText + " AND ID_COUNTING = @ID_COUNTING";
                    MobileLibrary.SfaDb.AddInParameter(dbCommand, "ID_COUNTING", System.Data.DbType.Int32, idCounting);
                }
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        // The only constructor is private, so lines are created from a reader row
                        // here and nowhere else.
                        details.Add(new CountingDetail(reader));
                    }
                }
            }
            return details;
        }

        #endregion

        private CountingDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }
    }
}
