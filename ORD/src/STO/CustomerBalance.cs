/*
 * Reads and wraps rows of the STO_CUSTOMER_BALANCE SQLite table through the SfaDb helpers, with
 * each property reading or writing a column through the base class indexer. RetrieveAll and
 * RetrieveByCustomer only see rows whose VR_FL_SENT is 0. IsCustomerInventoryCounted counts a
 * customer's rows whatever their sent flag is. An instance is built from a reader row, or through
 * GetInstance, which loads by id or initializes an empty record. Its detail rows are loaded lazily
 * through Details and cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace STO
{
    [Serializable]
    public class CustomerBalance : CyrivexDbObject
    {
        /// <summary>
        /// Backing cache for Details; it stays null until Details is first read or assigned.
        /// </summary>
        List<CustomerBalanceDetail> _Details;

        #region "Properties"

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

        public Int32 IdCustomer
        {
            get
            {
                return this["IdCustomer"].ToInt32();
            }
            set
            {
                this["IdCustomer"] = value;
            }
        }

        public DateTime? DtCounting
        {
            get
            {
                return this["DtCounting"].ToNullable<DateTime>();
            }
            set
            {
                this["DtCounting"] = value;
            }
        }

        public bool FlSent
        {
            get
            {
                // The flag is stored in the VrFlSent column as the integer 1 or 0, which the
                // setter writes and the getter turns back into a bool.
                return this["VrFlSent"].ToBoolean();
            }
            set
            {
                this["VrFlSent"] = value ? 1 : 0;
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns every row not yet sent, or an empty list when there are none.
        /// </summary>
        public static List<CustomerBalance> RetrieveAll()
        {
            List<CustomerBalance> records = new List<CustomerBalance>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM STO_CUSTOMER_BALANCE WHERE VR_FL_SENT = 0"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        records.Add(new CustomerBalance(reader));
                    }
                }
            }

            return records;
        }

        /// <summary>
        /// Only unsent rows for this customer are considered. With no ORDER BY, the first row the
        /// reader returns is used.
        /// </summary>
        public static CustomerBalance RetrieveByCustomer(int idCustomer)
        {
            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM STO_CUSTOMER_BALANCE WHERE VR_FL_SENT = 0 AND ID_CUSTOMER = @ID_CUSTOMER"))
            {
                SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        return new CustomerBalance(reader);
                    }
                    else
                    {
                        // No match gives a fresh instance built with no id rather than null, so
                        // callers can use the result without a null check.
                        return GetInstance(null);
                    }
                }
            }
        }

        /// <summary>
        /// Sent rows are counted too, so this can return true while RetrieveByCustomer returns an
        /// empty instance for the same customer.
        /// </summary>
        public static bool IsCustomerInventoryCounted(int idCustomer)
        {
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(
                "select count(*) from STO_CUSTOMER_BALANCE where ID_CUSTOMER = @ID_CUSTOMER"))
            {
                SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);

                return Convert.ToInt32(SfaDb.ExecuteScalar(command)) > 0;
            }
        }

        public static CustomerBalance GetInstance(Int32? idCustomerBalance)
        {
            return new CustomerBalance(idCustomerBalance);
        }

        private CustomerBalance(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private CustomerBalance(Int32? IdCustomerBalance)
        {
            if (IdCustomerBalance.HasValue)
            {
                GetIt(IdCustomerBalance);
            }
            else
            {
                Initialize(null);
            }
        }

        /// <summary>
        /// The first get loads the children for IdCustomerBalance, or gives an empty list when
        /// there is no id. The list is then cached, and assigning null makes the next get load
        /// again.
        /// </summary>
        public List<CustomerBalanceDetail> Details
        {
            get
            {
                if (_Details == null)
                {
                    if (this.IdCustomerBalance != null)
                        _Details = CustomerBalanceDetail.RetrieveAll(this.IdCustomerBalance.Value);
                    else
                        _Details = new List<CustomerBalanceDetail>();
                }

                return _Details;
            }
            set
            {
                _Details = value;
            }
        }

        #endregion
    }
}
