/*
 * Looks up a customer's bank record in the local SQLite table CUS_CUSTOMER_BANK and copies the
 * bank name, bank code and two account numbers into a serializable object.
 */
using System;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data;
using MobileLibrary;

namespace CUS
{
    /// <summary>
    /// Customer'a ait banka bilgilerini tutar
    /// </summary>
    [Serializable]
    public class CustomerBank
    {
        /// <summary>
        /// Banka ismini tutar
        /// </summary>
        public string DsBankName;
        /// <summary>
        /// Banka kodunu tutar
        /// </summary>
        public string DsBankCode;
        public string DsMainAccountNo;
        public string DsAuxAccountNo;

        /// <summary>
        /// Customer'a ilişkin CustomerBank bilgisini döndürür
        /// </summary>
        /// <param name="idCustomer">Customer Id</param>
        /// <returns>CustomerBank</returns>
        internal static CustomerBank RetrieveByCustomer(int idCustomer)
        {
            string q = "select * from CUS_CUSTOMER_BANK where ID_CUSTOMER=@id_customer";

            CustomerBank retVal = new CustomerBank();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    // Only the first matching row is read. When no row matches, the object is
                    // still returned, but all four fields stay null.
                    if (reader.Read())
                    {
                        // Appending an empty string turns a DBNull column into an empty string
                        // instead of null, so a found row never leaves a field null.
                        retVal.DsAuxAccountNo = reader["DS_AUX_ACCOUNT_NO"] + "";
                        retVal.DsMainAccountNo = reader["DS_MAIN_ACCOUNT_NO"] + "";
                        retVal.DsBankName = reader["DS_BANK_NAME"] + "";
                        retVal.DsBankCode = reader["DS_BANK_CODE"] + "";
                    }    
                }
            }            
           
            return retVal;
        }

    }
}
