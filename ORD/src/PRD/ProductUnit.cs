/*
 * Represents one PRD_PRODUCT_UNIT row: a product in a given unit, with its barcode, multipliers,
 * stock figures and weights. The RetrieveAll overloads and RetrieveByProductUnit build instances
 * from query rows; the per-product overloads leave out the reporting unit and put sales units
 * first. Prices are not read from the row but looked up on each MtPrice read, from the selected
 * customer's price list or from the dealer price list when no customer is selected. Stock is
 * written back either in bulk from '~'-separated text inside a transaction of its own, or for a
 * single instance inside a transaction the caller owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileLibrary;
using Mono.Data.Sqlite;
using System.Data;
using System.Data.SqlClient;

namespace PRD
{
    [Serializable]
    public class ProductUnit
    {
        #region Fields
        private Int32 _idProductUnit;
        private Int32 _idProduct;
        private Int16 _idUnit;
        private String _dsBarcode;
        /// <summary>
        /// Holds the last price MtPrice found; it starts null because the constructor reads no
        /// price column.
        /// </summary>
        private decimal? _mtPrice;
        /// <summary>
        /// Raw flag; FlSmallUnit and FlSalesUnit are true only when the stored value equals 1.
        /// </summary>
        private Int16 _flSmallUnit;
        private Int16 _flSalesUnit;
        private decimal _mtMultiplier;
        private decimal _mtMultiplierSales;
        private decimal _mtMultiplierRc;
        private decimal _mtStock;
        private decimal _mtStockDiscarded;
        private decimal _mtStockDealer;
        private decimal _mtWeightNet;
        private decimal _mtWeightGross;
        #endregion

        #region Properties
        public Int32 IdProductUnit
        {
            get { return _idProductUnit; }
        }

        public Int32 IdProduct
        {
            get { return _idProduct; }
        }

        public Int16 IdUnit
        {
            get { return _idUnit; }
        }

        public String DsBarcode
        {
            get { return _dsBarcode; }
        }

        /// <summary>
        /// Looks up the entry for this product and unit on every read. When the list in use has no
        /// entry, the value from an earlier successful lookup is returned, or null if there was
        /// none, so the result depends on which customer is selected at the time of reading.
        /// </summary>
        public decimal? MtPrice
        {
            get
            {
                // No selected customer means the dealer price list applies.
                if (MobileLibrary.UIFacade.Visit.SelectedCustomer == null)
                {
                    if (Utils.SfaDealerPriceList.Any(e => e.IdProduct == this.IdProduct && e.IdUnit == this.IdUnit))
                    {
                        this._mtPrice =
                            Utils.SfaDealerPriceList.First(e => e.IdProduct == this.IdProduct && e.IdUnit == this.IdUnit).MtPrice;
                    }
                }
                else
                {
                    if (MobileLibrary.UIFacade.Visit.SelectedCustomer.PriceList.Any(e => e.IdProduct == this.IdProduct && e.IdUnit == this.IdUnit))
                    {
                        this._mtPrice =
                            MobileLibrary.UIFacade.Visit.SelectedCustomer.PriceList.First(e => e.IdProduct == this.IdProduct && e.IdUnit == this.IdUnit).MtPrice;
                    }
                }

                return _mtPrice;
            }
        }

        public Boolean FlSmallUnit
        {
            get { return this._flSmallUnit == 1; }
        }

        public Boolean FlSalesUnit
        {
            get { return this._flSalesUnit == 1; }
        }

        public decimal MtMultiplier
        {
            get { return _mtMultiplier; }
        }

        public decimal MtMultiplierSales
        {
            get { return _mtMultiplierSales; }
        }

        public decimal MtMultiplierRc
        {
            get { return _mtMultiplierRc; }
        }

        public decimal MtStock
        {
            get { return _mtStock; }
            set { _mtStock = value; }
        }

        public decimal MtStockDiscarded
        {
            get { return _mtStockDiscarded; }
            set { _mtStockDiscarded = value; }
        }

        public decimal MtStockDealer
        {
            get { return _mtStockDealer; }
        }

        public decimal MtWeightNet
        {
            get { return _mtWeightNet; }
        }

        public decimal MtWeightGross
        {
            get { return _mtWeightGross; }
        }

        #endregion

        /// <summary>
        /// Same query, filter and ordering as the overload below, but executed under the given
        /// transaction.
        /// </summary>
        public static List<ProductUnit> RetrieveAll(int idProduct, SqliteTransaction transaction)
        {
            List<ProductUnit> retValue = new List<ProductUnit>();

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT_UNIT WHERE ID_PRODUCT = @ID_PRODUCT"))
            {
                SfaDb.AddInParameter(sqlComm, "ID_PRODUCT", DbType.Int32, idProduct);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlComm, transaction))
                {
                    while (reader.Read())
                    {
                        // Skips the configured reporting unit; when no reporting unit is set,
                        // every row is kept.
                        if (Extension.ToInt32(reader["ID_UNIT"]) != Utils.SfaReportingUnitId || Utils.SfaReportingUnitId == null)
                            retValue.Add(new ProductUnit(reader));
                    }
                }
            }

            // Sales units come first; OrderByDescending is stable, so rows with the same flag keep
            // database order. Units [box (not sales), piece (sales)] come back as [piece, box].
            return retValue.OrderByDescending(e => e.FlSalesUnit).ToList();
        }

        /// <summary>
        /// Same filter and ordering as the transaction overload, without a transaction.
        /// </summary>
        public static List<ProductUnit> RetrieveAll(int idProduct)
        {
            List<ProductUnit> retValue = new List<ProductUnit>();

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT_UNIT WHERE ID_PRODUCT = @ID_PRODUCT"))
            {
                SfaDb.AddInParameter(sqlComm, "ID_PRODUCT", DbType.Int32, idProduct);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlComm))
                {
                    while (reader.Read())
                    {
                        if (Extension.ToInt32(reader["ID_UNIT"]) != Utils.SfaReportingUnitId || Utils.SfaReportingUnitId == null)
                            retValue.Add(new ProductUnit(reader));
                    }
                }
            }

            return retValue.OrderByDescending(e => e.FlSalesUnit).ToList();
        }

        /// <summary>
        /// Every unit of every product, reporting unit included, in database order and unsorted.
        /// </summary>
        public static List<ProductUnit> RetrieveAll()
        {
            List<ProductUnit> retValue = new List<ProductUnit>();

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT_UNIT"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlComm))
                {
                    while (reader.Read())
                    {
                        retValue.Add(new ProductUnit(reader));
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// UpdateVehicleStock only appends to this list, so messages pile up across calls on the
        /// same instance.
        /// </summary>
        public List<string> Errors = new List<string>();

        #region Constructors
        /// <summary>
        /// A null DS_BARCODE becomes an empty string, since DBNull.ToString returns empty; the
        /// other columns go through Convert, which throws on DBNull, so they must be filled.
        /// </summary>
        private ProductUnit(SqliteDataReader reader)
        {
            this._idProductUnit = Convert.ToInt32(reader["ID_PRODUCT_UNIT"]);
            this._idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);
            this._idUnit = Convert.ToInt16(reader["ID_UNIT"]);
            this._dsBarcode = reader["DS_BARCODE"].ToString();
            this._flSmallUnit = Convert.ToInt16(reader["FL_SMALL_UNIT"]);
            this._flSalesUnit = Convert.ToInt16(reader["FL_SALES_UNIT"]);
            this._mtMultiplier = Convert.ToDecimal(reader["MT_MULTIPLIER"]);
            this._mtMultiplierSales = Convert.ToDecimal(reader["MT_MULTIPLIER_SALES"]);
            this._mtMultiplierRc = Convert.ToDecimal(reader["MT_MULTIPLIER_RC"]);
            this._mtStock = Convert.ToDecimal(reader["MT_STOCK"]);
            this._mtStockDiscarded = Convert.ToDecimal(reader["MT_STOCK_DISCARDED"]);
            this._mtStockDealer = Convert.ToDecimal(reader["MT_STOCK_DEALER"]);
            this._mtWeightNet = Convert.ToDecimal(reader["MT_WEIGHT_NET"]);
            this._mtWeightGross = Convert.ToDecimal(reader["MT_WEIGHT_GROSS"]);
        }

        /// <summary>
        /// Used by Clone, which sets the fields directly.
        /// </summary>
        ProductUnit(){ }
        #endregion

        #region Methods
        /// <summary>
        /// First row for the product and unit, or null when none exists; unlike RetrieveAll it does
        /// not skip the reporting unit.
        /// </summary>
        public static ProductUnit RetrieveByProductUnit(long idProduct, short idUnit)
        {
            string sqlStr = "select * from PRD_PRODUCT_UNIT where ID_PRODUCT = @id_product and ID_UNIT = @id_unit";

            ProductUnit returnValue = null;

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand(sqlStr.ToString()))
            {
                SfaDb.AddInParameter(sqlComm, "ID_PRODUCT", DbType.Int64, idProduct);
                SfaDb.AddInParameter(sqlComm, "ID_UNIT", DbType.Int64, idUnit);

                sqlComm.CommandText = sqlStr.ToString();

                using (SqliteDataReader datareader = SfaDb.ExecuteReader(sqlComm))
                {
                    if (datareader.Read())
                    {
                        returnValue = new ProductUnit(datareader);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Each entry is 'idProductUnit~stock~discarded', e.g. '15~10~2'. Incremental mode adds 10
        /// to MT_STOCK and 2 to MT_STOCK_DISCARDED of unit 15; otherwise MT_STOCK_DEALER is set to
        /// 10 and the third field is only parsed. All entries share one transaction: any failure,
        /// such as fewer than three fields or an unparsable number, rolls everything back, returns
        /// false and puts the exception message in errors. An empty list commits nothing and
        /// returns true.
        /// </summary>
        public static bool UpdateDealerStock(List<string> stocks, bool incrementalUpdate, ref string errors)
        {
            string sqlStr = null;

            if (incrementalUpdate)
                sqlStr = "update PRD_PRODUCT_UNIT set MT_STOCK = MT_STOCK + @MT_STOCK, MT_STOCK_DISCARDED = MT_STOCK_DISCARDED + @mt_stock_discarded where ID_PRODUCT_UNIT = @id_product_unit";
            else
                sqlStr = "update PRD_PRODUCT_UNIT set MT_STOCK_DEALER = @MT_STOCK where ID_PRODUCT_UNIT = @id_product_unit";

            bool retValue = true;

            using (SqliteTransaction trans = SfaDb.BeginTransaction())
            {
                try
                {
                    int idProductUnit = 0;
                    decimal mtStock = 0;
                    decimal mtStockDiscarded = 0;

                    foreach (string line in stocks)
                    {
                        // Convert parses with the current culture, so the decimal separator in the
                        // text must match it.
                        idProductUnit = Convert.ToInt32(line.Split('~')[0]);
                        mtStock = Convert.ToDecimal(line.Split('~')[1]);
                        mtStockDiscarded = Convert.ToDecimal(line.Split('~')[2]);

                        using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand(sqlStr))
                        {
                            SfaDb.AddInParameter(sqlComm, "ID_PRODUCT_UNIT", DbType.Int32, idProductUnit);
                            SfaDb.AddInParameter(sqlComm, "MT_STOCK", DbType.Decimal, mtStock);
                            SfaDb.AddInParameter(sqlComm, "MT_STOCK_DISCARDED", DbType.Decimal, mtStockDiscarded);
                            // The affected row count is not checked, so an ID with no row changes
                            // nothing and still counts as success.
                            SfaDb.ExecuteNonQuery(sqlComm, trans);
                        }
                    }
                }
                catch (Exception e)
                {
                    retValue = false;
                    errors = e.Message;
                }
                finally
                {
                    // Runs after the catch has set retValue, so exactly one of commit or rollback
                    // happens.
                    if (retValue)
                    {
                        trans.Commit();
                    }
                    else
                    {
                        trans.Rollback();
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Writes this instance's MtStock and MtStockDiscarded as absolute values under the
        /// caller's transaction, which this method neither commits nor rolls back. It succeeds only
        /// when exactly one row is updated; otherwise, or on an exception, it returns false and
        /// adds a message to Errors.
        /// </summary>
        public bool UpdateVehicleStock(SqliteTransaction transaction)
        {
            bool retvalue = true;
            string sqlStr = "update PRD_PRODUCT_UNIT set MT_STOCK= @MT_STOCK, MT_STOCK_DISCARDED = @mt_stock_discarded " +
                            " where ID_PRODUCT_UNIT = @id_product_unit";

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand(sqlStr.ToString()))
            {
                SfaDb.AddInParameter(sqlComm, "ID_PRODUCT_UNIT", DbType.Int64, this.IdProductUnit);
                SfaDb.AddInParameter(sqlComm, "MT_STOCK", DbType.Decimal, this.MtStock);
                SfaDb.AddInParameter(sqlComm, "MT_STOCK_DISCARDED", DbType.Decimal, this.MtStockDiscarded);

                try
                {
                    retvalue = SfaDb.ExecuteNonQuery(sqlComm, transaction) == 1;
                    if (!retvalue) this.Errors.Add("Stok güncellenemedi");
                }
                catch (Exception exc)
                {
                    retvalue = false;
                    this.Errors.Add(exc.Message);
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Copies every field read from the row; the cached price and Errors are not copied, so the
        /// copy starts with a null price cache and an empty error list.
        /// </summary>
        public static ProductUnit Clone(ProductUnit data)
        {
            return new ProductUnit()
            {
                _dsBarcode = data._dsBarcode,
                _flSalesUnit = data._flSalesUnit,
                _flSmallUnit = data._flSmallUnit,
                _idProduct = data._idProduct,
                _idProductUnit = data._idProductUnit,
                _idUnit = data._idUnit,
                _mtMultiplier = data._mtMultiplier,
                _mtMultiplierRc = data._mtMultiplierRc,
                _mtMultiplierSales = data._mtMultiplierSales,
                _mtStock = data._mtStock,
                _mtStockDealer = data._mtStockDealer,
                _mtStockDiscarded = data._mtStockDiscarded,
                _mtWeightGross = data._mtWeightGross,
                _mtWeightNet = data._mtWeightNet
            };
        }
        #endregion

        /// <summary>
        /// Looked up through Unit.GetInstance on every read.
        /// </summary>
        public string DsUnit
        {
            get
            {
                return Unit.GetInstance(IdUnit).DsUnit;
            }
        }

        public string DsUnitShort
        {
            get
            {
                return Unit.GetInstance(IdUnit).DsUnitShort;
            }
        }
    }

}
