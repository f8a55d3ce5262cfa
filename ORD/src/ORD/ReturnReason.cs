/*
 * Serves return reasons from an in-memory cache. LoadCache reads ORD_RETURN_REASON into
 * Utils.SfaCache under "OrdReturnReason", and RetrieveAll and GetInstance read only that cached
 * list, so LoadCache has to run before either of them.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MobileLibrary;
using STO;

namespace ORD
{
    public class ReturnReason : CyrivexDbObject
    {
        #region Properties

        #region IdReturnReason

        public Int16 IdReturnReason
        {
            get { return this["IdReturnReason"].ToInt16(); }
            set { this["IdReturnReason"] = value; }
        }

        #endregion

        #region DsReturnReason

        public string DsReturnReason
        {
            get { return this["DsReturnReason"].ToString(); }
        } 

        #endregion

        #region IdStockType

        public StockTypes IdStockType
        {
            get { return this["IdStockType"].ObjectToEnum<StockTypes>(); }
        }

        #endregion

        #endregion

        #region Constructor

        private ReturnReason(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private ReturnReason()
        {
            Initialize(null);
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Returns the cached list object itself, placeholder included, so any change to it changes
        /// the cache.
        /// </summary>
        public static List<ReturnReason> RetrieveAll()
        {
            return ListAll();
        }

        /// <summary>
        /// Looks the id up in the cache and returns Clone of the match, not the cached object.
        /// First throws InvalidOperationException when no reason has that id, and id 0 finds the
        /// placeholder.
        /// </summary>
        public static ReturnReason GetInstance(Int16 idReturnReason)
        {
            return (ReturnReason)ListAll().First(e => e.IdReturnReason.Equals(idReturnReason)).Clone();
        }

        public static void LoadCache()
        {
            List<ReturnReason> returnReasons = new List<ReturnReason>();
            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_RETURN_REASON"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        returnReasons.Add(new ReturnReason(reader));
                    }
                }
            }


            // A placeholder with IdReturnReason 0, and otherwise the fields from Initialize(null),
            // is put at index 0, so every cached list starts with it.
            returnReasons.Insert(0, new ReturnReason { IdReturnReason = 0 });

            // Adds the key on the first load and replaces the list on later loads, so calling
            // LoadCache again refreshes the cache.
            if (Utils.SfaCache["OrdReturnReason"] == null)
            {
                Utils.SfaCache.Add("OrdReturnReason", returnReasons);
            }
            else
            {
                Utils.SfaCache["OrdReturnReason"] = returnReasons;
            }
        }

        /// <summary>
        /// Bütün nedenleri döndürür
        /// </summary>
        static List<ReturnReason> ListAll()
        {
            return (List<ReturnReason>)Utils.SfaCache["OrdReturnReason"];
        }
        #endregion
    }
}
