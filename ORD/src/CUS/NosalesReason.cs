/*
 * Wraps the no-sales reasons in CUS_NOSALES_REASON. RetrieveAll loads every row through the reader
 * constructor. GetInstance either loads one reason by id through the base class GetIt or builds an
 * empty one.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace CUS
{
    [Serializable]
    public class NosalesReason : CyrivexDbObject
    {
        public int IdNoSalesReason
        {
            get { return this["IdNosalesReason"].ToInt32(); }
        }

        public string DsNosalesReason
        {
            get { return this["DsNosalesReason"].ToString(); }
        }

        public static List<NosalesReason> RetrieveAll(bool addEmpty = false)
        {
            List<NosalesReason> retVal = new List<NosalesReason>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_NOSALES_REASON"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                while (reader.Read()) retVal.Add(new NosalesReason(reader));
            }
            // With addEmpty, the list starts with a blank reason at index 0, built by
            // GetInstance(null).
            if (addEmpty)
            {
                retVal.Insert(0, GetInstance(null));
            }
            return retVal;
        }

        public static NosalesReason GetInstance(int? idNosalesReason)
        {
            return new NosalesReason(idNosalesReason);
        }

        private NosalesReason(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private NosalesReason(int? idNosalesReason)
        {
            if (idNosalesReason.HasValue)
                GetIt(idNosalesReason);
            else
                Initialize(null);
        }

        /// <summary>
        /// Returning the description makes a list show each reason by its text.
        /// </summary>
        public override string ToString()
        {
            return this.DsNosalesReason;
        }
    }
}
