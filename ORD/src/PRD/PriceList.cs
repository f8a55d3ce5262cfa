/*
 * Holds one price for a product and unit under a price list type, read from PRD_PRICE_LIST. Rows
 * are fetched either one by price list key or all for a type, and the reader constructor turns
 * each row into an object. Clone produces a separate copy whose setters can be changed without
 * touching the original.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Mono.Data;
using System.Data;
using MobileLibrary;

namespace PRD
{
	[Serializable()]
	public class PriceList
	{
        #region FIELDS
        
        private int _idPriceListType;
        private int _idProduct;
        private int _idUnit;
        private decimal _mtPrice;
        #endregion
        
        #region PROPERTIES

        public int IdPriceListType
        {
            get { return _idPriceListType; }
            set { _idPriceListType = value; }
        }
        
        public int IdProduct
        {
            get { return _idProduct; }
            set { _idProduct = value; }
        }
        
        public int IdUnit
        {
            get { return _idUnit; }
            set { _idUnit = value; }
        }
        
        public decimal MtPrice
        {
            get { return _mtPrice; }
            set { _mtPrice = value; }
        }
		#endregion
		
		#region STATIC METHODS
		
		/// <summary>
		/// Returns null when no row has the key. The key itself is not kept on the returned object,
		/// which carries only the type, product, unit and price.
		/// </summary>
		public static PriceList GetInstance(int idPriceList)
		{
            PriceList priceList = null;

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRICE_LIST WHERE ID_PRICE_LIST = @ID_PRICE_LIST"))
            {
                SfaDb.AddInParameter(cmd, "ID_PRICE_LIST", DbType.Int32, idPriceList);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        priceList = new PriceList(reader);
                    }
                }
            }

            return priceList;
		}
		
		/// <summary>
		/// Returns an empty list rather than null when the type has no rows.
		/// </summary>
		public static List<PriceList> RetrieveByPriceListType(int idPriceListType)
		{
			List<PriceList> priceLists = new List<PriceList>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRICE_LIST WHERE ID_PRICE_LIST_TYPE = @ID_PRICE_LIST_TYPE"))
            {
                SfaDb.AddInParameter(cmd, "ID_PRICE_LIST_TYPE", DbType.Int32, idPriceListType);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        priceLists.Add(new PriceList(reader));
                    }
                }
            }

            return priceLists;
		}

        #endregion

        #region INTERNAL METHODS
        
        /// <summary>
        /// Each column must hold a value, because Convert.ToInt32 and Convert.ToDecimal throw
        /// InvalidCastException on DBNull. A row with a null price or ID therefore fails here.
        /// </summary>
        private PriceList(SqliteDataReader reader)
        {
            _idPriceListType = Convert.ToInt32(reader["ID_PRICE_LIST_TYPE"]);
            _idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);
            _idUnit = Convert.ToInt32(reader["ID_UNIT"]);
            _mtPrice = Convert.ToDecimal(reader["MT_PRICE"]);
        }

        /// <summary>
        /// Used only by Clone, which sets the fields directly.
        /// </summary>
        private PriceList() {}

        /// <summary>
        /// Copies all four value fields into a new instance. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public static PriceList Clone(PriceList data)
        {
            return new PriceList()
            {
                _idPriceListType =  data._idPriceListType, 
                _idProduct = data._idProduct,
                _idUnit = data._idUnit,
                _mtPrice = data._mtPrice
            };
        }
        #endregion
    }
}
