/*
 * Holds one customer balance detail line from the STO_CUSTOMER_BALANCE_DETAIL table in SQLite.
 * Each property reads and writes a named value through the base object's indexer and converts it
 * on read. Instances come from three places: a row already open in a reader, a lookup by id
 * through GetIt, or an empty Initialize(null). Both retrieve methods follow the same steps: build
 * a command, run it as a reader, and wrap each row in a new instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace STO
{
    [Serializable]
    public class CustomerBalanceDetail : CyrivexDbObject
    {
        #region "Properties"

        /// <summary>
        /// Nullable, unlike IdProduct and IdUnit, which read through non-nullable conversions.
        /// </summary>
        public Int32? IdCustomerBalanceDetail
        {
            get
            {
                return this["IdCustomerBalanceDetail"].ToNullable<Int32>(); ;
            }
            set
            {
                this["IdCustomerBalanceDetail"] = value;
            }
        }

        /// <summary>
        /// Links the line to its parent balance; RetrieveAll(int) filters on this value.
        /// </summary>
        public Int32? IdCustomerBalance
        {
            get
            {
                return this["IdCustomerBalance"].ToNullable<Int32>(); ;
            }
            set
            {
                this["IdCustomerBalance"] = value;
            }
        }

        public Int32 IdProduct
        {
            get
            {
                return this["IdProduct"].ToInt32();
            }
            set
            {
                this["IdProduct"] = value;
            }
        }

        /// <summary>
        /// Int16, so only values from -32768 to 32767 can be assigned.
        /// </summary>
        public Int16 IdUnit
        {
            get
            {
                return this["IdUnit"].ToInt16();
            }
            set
            {
                this["IdUnit"] = value;
            }
        }

        /// <summary>
        /// Nullable decimal, so a missing quantity stays distinct from zero.
        /// </summary>
        public Decimal? MtShelfQuantity
        {
            get
            {
                return this["MtShelfQuantity"].ToNullable<Decimal>();
            }
            set
            {
                this["MtShelfQuantity"] = value;
            }
        }

        /// <summary>
        /// RetrieveAll(int) returns only rows whose VALID column is 1.
        /// </summary>
        public bool Valid
        {
            get
            {
                return this["Valid"].ToBoolean();
            }
            set
            {
                this["Valid"] = value;
            }
        }

        #endregion
        #region "Methods"

        /// <summary>
        /// Returns every detail row, valid or not, across all balances.
        /// </summary>
        public static List<CustomerBalanceDetail> RetrieveAll()
        {
            List<CustomerBalanceDetail> records = new List<CustomerBalanceDetail>();

            // The nested using blocks dispose the reader before the command, even if reading
            // throws.
            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM STO_CUSTOMER_BALANCE_DETAIL"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // Each row gets its own instance through the private reader constructor;
                        // an empty table yields an empty list, not null.
                        records.Add(new CustomerBalanceDetail(reader));
                    }
                }
            }

            return records;
        }

        public static List<CustomerBalanceDetail> RetrieveAll(int idCustomerBalance)
        {
            List<CustomerBalanceDetail> records = new List<CustomerBalanceDetail>();

            // Rows with VALID other than 1 are excluded, so invalidated lines vanish from a
            // balance's Details.
            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM STO_CUSTOMER_BALANCE_DETAIL WHERE ID_CUSTOMER_BALANCE = @ID_CUSTOMER_BALANCE AND VALID = 1"))
            {
                // The id is bound as a parameter, not pasted into the SQL text.
                SfaDb.AddInParameter(command, "ID_CUSTOMER_BALANCE", DbType.Int32, idCustomerBalance);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        records.Add(new CustomerBalanceDetail(reader));
                    }
                }
            }

            return records;
        }

        /// <summary>
        /// A null id gives a fresh empty detail; otherwise the stored row with that id is loaded.
        /// </summary>
        public static CustomerBalanceDetail GetInstance(Int32? IdCustomerBalanceDetail = null)
        {
            // The parameter defaults to null, so GetInstance() with no argument returns a blank
            // detail.
            return new CustomerBalanceDetail(IdCustomerBalanceDetail);
        }

        private CustomerBalanceDetail(SqliteDataReader reader)
        {
            // Called only after reader.Read() returned true, so the reader sits on a current row.
            Initialize(reader);
        }

        /// <summary>
        /// Private so instances come only from GetInstance or the retrieve methods.
        /// </summary>
        private CustomerBalanceDetail(Int32? IdCustomerBalanceDetail)
        {
            if (IdCustomerBalanceDetail.HasValue)
            {
                GetIt(IdCustomerBalanceDetail);
            }
            else
            {
                Initialize(null);
            }
        }

        #endregion
    }
}
