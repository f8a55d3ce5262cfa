/*
 * Reads a customer's bonds from ACC_BOND and wraps each row in a Bond whose properties read
 * through the base indexer; MtBalance is also writable. Each Bond built from a row also gets a
 * display text made of its due date and cheque number. RetrieveByCustomer always puts an id-less
 * Bond at index 0, ahead of the rows.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;
using MobileLibrary;
using System.Data;

namespace ACC
{
    [Serializable]
    public class Bond : CyrivexDbObject
    {
        /// <summary>
        /// Set only by the reader constructor. A Bond made through GetInstance leaves it null, so
        /// DsTransaction is null for the leading entry of RetrieveByCustomer.
        /// </summary>
        string _DsTransaction;

        // PROPERTIES
        public int? IdTransaction
        {
            get { return this["IdTransaction"].ToNullable<int>(); }
        }

        public int? IdCustomer
        {
            get { return this["IdCustomer"].ToNullable<int>(); }
        }

        public DateTime? DtTransaction
        {
            get { return this["DtTransaction"].ToNullable<DateTime>(); }
        }

        public DateTime? DtDue
        {
            get { return this["DtDue"].ToNullable<DateTime>(); }
        }

        public string DsChequeNo
        {
            get { return this["DsChequeNo"].ToString(); }
        }

        public decimal? MtCredit
        {
            get { return this["MtCredit"].ToNullable<decimal>(); }
        }

        public short? IdCurrency
        {
            get { return this["IdCurrency"].ToNullable<short>(); }
        }

        public decimal? MtBalance
        {
            get { return this["MtBalance"].ToNullable<decimal>(); }
            set { this["MtBalance"] = value; }
        }


        #region Static Interface (Instantiation)

        public static Bond GetInstance(int? idTransaction)
        {
            return new Bond(idTransaction);
        }

        #endregion

        #region Constructors

        private Bond(SqliteDataReader reader)
        {
            Initialize(reader);
            // Builds the display text as the short due date, then ' - ', then the cheque number.
            // For a cheque numbered 1234 this gives the date string followed by ' - 1234'.
            _DsTransaction = Convert.ToDateTime(reader["DT_DUE"]).ToShortDateString()
            +" - "+reader["DS_CHEQUE_NO"];
        }

        private Bond(int? idTransaction)
        {
            if (idTransaction != null)
                this.GetIt(idTransaction);
            else
                this.Initialize(null);
        }

        #endregion

        // PUBLIC INTERFACE
        public static List<Bond> RetrieveByCustomer(int idCustomer)
        {
            List<Bond> result = new List<Bond>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(
                "SELECT * FROM ACC_BOND WHERE ID_CUSTOMER = @ID_CUSTOMER"
                ))
            {
                SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        result.Add(new Bond(reader));
                    }
                }
            }

            // This insert has no condition, so the list is never empty: a customer with no bonds
            // gets a one-item list holding only the null-id Bond.
            result.Insert(0, Bond.GetInstance(null));
            return result;
        }

        public string DsTransaction
        {
            get { return _DsTransaction; }
        }
    }
}
