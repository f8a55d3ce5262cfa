/*
 * Loads bank rows from the ACC_BANK table into Bank objects whose properties read values through
 * the base object's indexer. It can also build a single bank by id, or an empty one. RetrieveAll
 * can put an empty entry first so a list offers a no-bank choice, and ToString returns the
 * description so list controls show it.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;
using MobileLibrary;

namespace ACC
{
    [Serializable]
    public class Bank : CyrivexDbObject
    {
        // PROPERTIES
        public short? IdBank
        {
            get { return this["IdBank"].ToNullable<short>(); }
        }

        public string DsBank
        {
            get { return this["DsBank"].ToString(); }
        }

        // PUBLIC INTERFACE
        /// <summary>
        /// Retrieve all the banks in the phone
        /// </summary>
        /// <param name="addEmpty"></param>
        /// <returns></returns>
        public static List<Bank> RetrieveAll(bool addEmpty=false)
        {
            List<Bank> result = new List<Bank>();

            // There is no WHERE clause, so every row of ACC_BANK becomes one Bank, in whatever
            // order the reader returns them.
            SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM ACC_BANK");

            using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    result.Add(new Bank(reader));
                }
            }
            if (addEmpty)
            {
                // Index 0 puts the empty Bank ahead of all loaded rows. Because it is built with a
                // null id, it goes through Initialize(null) rather than a lookup.
                result.Insert(0, Bank.GetInstance(null));
            }
            return result;
        }

        #region Static Interface (Instantiation)

        public static Bank GetInstance(short? idBank)
        {
            return new Bank(idBank);
        }

        #endregion

        #region Constructors

        /*Constructor para llenar ACC_BANK*/
        private Bank(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private Bank(short? idBank)
        {
            // A non-null id is looked up through the base GetIt. A null id leaves the object built
            // with Initialize(null), which is the same form RetrieveAll uses for its empty entry.
            if (idBank != null)
                this.GetIt(idBank);
            else
                this.Initialize(null);
        }

        #endregion

        public override string ToString()
        {
            return this.DsBank;
        }

    }
}
