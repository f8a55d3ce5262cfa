/*
 * Reads one product's quality certificate (its number, issuer and validity dates) from
 * PRD_QUALITY_CERTIFICATE into an object with read-only properties. The internal lookup by product
 * is the only way to create one, and it returns null when the product has no certificate.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    public class QualityCertificate
    {
        #region FIELD
		private int _idProduct;
        private string _dsCertificateNo;
        private string _dsIssuer;
        private DateTime _dtValidFrom;
        private DateTime _dtValidTo;
        #endregion

        #region PROPERTY
        public int IdProduct
        {
            get
            {
                return _idProduct;
            }
        }
		
        public string DsCertificateNo
        {
            get
            {
                return _dsCertificateNo;
            }
        }
		
        public string DsIssuer
        {
            get
            {
                return _dsIssuer;
            }
        }

        public DateTime DtValidFrom
        {
            get
            {
                return _dtValidFrom;
            }
        }
		
        public DateTime DtValidTo
        {
            get
            {
                return _dtValidTo;
            }
        }
        #endregion

        #region INTERNAL METHODS

        /// <summary>
        /// Takes only the first row read. The query has no ORDER BY, so when a product has several
        /// certificates, this code does not fix which one is returned.
        /// </summary>
        internal static QualityCertificate GetInstanceByProduct(int idProduct)
        {
            const string SQL_SELECT = "select * from PRD_QUALITY_CERTIFICATE where ID_PRODUCT=@id_product";

            QualityCertificate QualityCertificate = null;

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL_SELECT))
            {
                SfaDb.AddInParameter(cmd, "ID_PRODUCT", DbType.Int32, idProduct);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        QualityCertificate = new QualityCertificate(reader);
                    }
                }
            }

            return QualityCertificate;
        }

        /// <summary>
        /// Null text columns become empty strings, but a null in either date column makes
        /// Convert.ToDateTime throw InvalidCastException, so both dates must be present.
        /// </summary>
        private QualityCertificate(SqliteDataReader reader)
        {
            _idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);          
            _dsCertificateNo = Convert.ToString(reader["DS_CERTIFICATE_NO"]);
			_dsIssuer = Convert.ToString(reader["DS_ISSUER"]);
			_dtValidFrom = Convert.ToDateTime(reader["DT_VALID_FROM"]);
            _dtValidTo = Convert.ToDateTime(reader["DT_VALID_TO"]);
        }
        #endregion
    }
}
