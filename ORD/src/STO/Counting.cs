using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace STO
{
    /// <summary>
    /// Warehouse stock count header of STO_COUNTING; its lines are loaded lazily through Details.
    /// </summary>
    public class Counting : CyrivexDbObject
    {
        private List<CountingDetail> _Details;
        public int? IdCounting
        {
            get { return this["IdCounting"].ToNullable<int>(); }
        }
        public List<CountingDetail> Details
        {
            get
            {
                // Loaded once and cached; a count not saved yet (no IdCounting) starts with an
                // empty list.
                if (_Details == null)
                {
                    if (this.IdCounting != null)
                    {
                        _Details = CountingDetail.RetrieveAll(this.IdCounting);
                    }
                    else
                    {
                        _Details = new List<CountingDetail>();
                    }
                }
                return _Details;
            }
        }

        #region Static

        /// <summary>
        /// Returns every count not yet sent.
        /// </summary>
        public static List<Counting> RetrieveAll()
        {
            List<Counting> countings = new List<Counting>();
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand(
                @"SELECT * FROM STO_COUNTING WHERE VR_FL_SENT = 0"))
            {
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        countings.Add(new Counting(reader));
                    }
                }
            }
            return countings;
        }

        #endregion

        private Counting(SqliteDataReader reader)
        {
            Initialize(reader);
        }
    }
}
