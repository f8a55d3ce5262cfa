/*
 * Loads the dealer country and customs number for one product from PRD_DEALER_CUSTOMS_CODE into a
 * read-only object. The internal lookup is the only way to get an instance, and it does not return
 * null: a product with no matching row yields an object whose two properties are null.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;


namespace PRD
{
    public class DealerCustomsCode
    {
        #region FIELD
        private string _dsCountry;
        private string _dsCustomsCode;
        #endregion
        
        #region PROPERTY
        public string DsCountry
        {
            get
            {
                return _dsCountry;
            }
        }

        public string DsCustomsCode
        {
            get
            {
                return _dsCustomsCode;
            }
        }
        #endregion

        #region INTERNAL METHODS
        /// <summary>
        /// Only the first matching row is read. The result starts as an empty instance and is
        /// replaced only when a row is found.
        /// </summary>
        internal static DealerCustomsCode GetInstancebyProduct(int idProduct)
        {
            const string SQL_SELECT = "select * from PRD_DEALER_CUSTOMS_CODE where ID_PRODUCT=@id_product";

            SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL_SELECT);
            SfaDb.AddInParameter(cmd, "ID_PRODUCT", DbType.Int32, idProduct);

            DealerCustomsCode DealerCustomsCode = new DealerCustomsCode();

            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    DealerCustomsCode = new DealerCustomsCode(reader);
                }
            }

            return DealerCustomsCode;
        }

        /// <summary>
        /// Convert.ToString turns a DBNull column into an empty string, so null columns give ""
        /// rather than null.
        /// </summary>
        private DealerCustomsCode(SqliteDataReader reader)
        {
            _dsCountry = Convert.ToString(reader["DS_COUNTRY"]);
            _dsCustomsCode = Convert.ToString(reader["DS_CUSTOMS_NO"]);
        }
        #endregion

        private DealerCustomsCode() { }
    }
}
