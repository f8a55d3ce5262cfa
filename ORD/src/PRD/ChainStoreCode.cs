using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// A chain customer's own code for a product, row of PRD_CHAIN_STORE_CODE.
    /// </summary>
    [Serializable]
    public class ChainStoreCode : CyrivexDbObject
    {
        /// <summary>
        /// The codes of one product, for every chain customer.
        /// </summary>
        public static List<ChainStoreCode> RetrieveAll(int idProduct)
        {
            List<ChainStoreCode> retVal = new List<ChainStoreCode>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_CHAIN_STORE_CODE WHERE ID_PRODUCT = @ID_PRODUCT"))
            {
                SfaDb.AddInParameter(cmd, "ID_PRODUCT", DbType.Int32, idProduct);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(new ChainStoreCode(reader));
                }
            }
            return retVal;
        }

        /// <summary>
        /// The ids of the products that have a code for this main (chain) customer, each once.
        /// </summary>
        public static List<int> RetrieveProductIDs(int idMainCustomer)
        {
            List<int> retVal = new List<int>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT DISTINCT ID_PRODUCT FROM PRD_CHAIN_STORE_CODE WHERE ID_CUSTOMER = @ID_CUSTOMER"))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idMainCustomer);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(reader["ID_PRODUCT"].ToInt32());
                }
            }
            return retVal;
        }

        private ChainStoreCode(SqliteDataReader reader)
        {
            Initialize(reader);
        }
    }
}
