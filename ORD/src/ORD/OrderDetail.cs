/*
 * Holds one order line backed by the SQLite table ORD_ORDER_DETAIL. Each property reads or writes
 * a named column value through the inherited indexer and converts it on read to a nullable number,
 * decimal, enum, bool or string. RetrieveAll builds lines row by row from a data reader, while
 * GetInstance either loads one by id or starts a blank record. Calculate turns unit price,
 * quantity and the promotion, customer, agent and tax rates into gross, discount, net and tax
 * amounts. It reads the lazily loaded Promotions list and writes each promotion's capped rate and
 * amount back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;

using Mono.Data.Sqlite;

using MobileLibrary;
using PRD;

namespace ORD
{
    [Serializable()]
    public class OrderDetail : CyrivexDbObject
    {
        /// <summary>
        /// Caches behind DsQuantity, DsQuantityShipped, Promotions, Product and ProductCache. The
        /// unit, product and cache entries are reloaded when their stored id no longer matches
        /// IdUnit or IdProduct, while the promotion list is loaded once and kept until the setter
        /// replaces it.
        /// </summary>
        private Unit _Unit;
        private List<OrderDetailPromo> _Promotions;
        private Product _Product;
        private ProductCache _ProductCache;

        public int? IdOrderDetail
        {
            get { return this["IdOrderDetail"].ToNullable<int>(); }
            set { this["IdOrderDetail"] = value; }
        }

        public int? IdOrder
        {
            get { return this["IdOrder"].ToNullable<int>(); }
            set { this["IdOrder"] = value; }
        }

        public OrderDetailTypes IdOrderDetailType
        {
            get { return this["IdOrderDetailType"].ObjectToEnum<OrderDetailTypes>(); }
            set { this["IdOrderDetailType"] = value; }
        }

        public OrderStatuses IdOrderDetailStatus
        {
            get { return this["IdOrderDetailStatus"].ObjectToEnum<OrderStatuses>(); }
            set { this["IdOrderDetailStatus"] = value; }
        }

        public int? IdProduct
        {
            get { return this["IdProduct"].ToNullable<int>(); }
            set { this["IdProduct"] = value; }
        }

        public int? IdRecipeProduction
        {
            get { return this["IdRecipeProduction"].ToNullable<int>(); }
            set { this["IdRecipeProduction"] = value; }
        }

        public short? IdUnit
        {
            get { return this["IdUnit"].ToNullable<short>(); }
            set { this["IdUnit"] = value; }
        }

        public decimal MtQuantity
        {
            get { return this["MtQuantity"].ToDecimal(); }
            set { this["MtQuantity"] = value; }
        }

        public decimal? MtQuantityShipped
        {
            get { return this["MtQuantityShipped"].ToNullable<decimal>(); }
            set { this["MtQuantityShipped"] = value; }
        }

        public decimal? MtQuantityBilled
        {
            get { return this["MtQuantityBilled"].ToNullable<decimal>(); }
            set { this["MtQuantityBilled"] = value; }
        }

        public DetailCancelReasons? IdDetailCancelReason
        {
            get { return this["IdDetailCancelReason"].ToNullable<DetailCancelReasons>(); }
            set { this["IdDetailCancelReason"] = value; }
        }

        public short? MtSequence
        {
            get { return this["MtSequence"].ToNullable<short>(); }
            set { this["MtSequence"] = value; }
        }

        public string DsNote
        {
            get { return this["DsNote"].ToString(); }
            set { this["DsNote"] = value; }
        }

        public string DsPromoInfo
        {
            get { return this["DsPromoInfo"].ToString(); }
            set { this["DsPromoInfo"] = value; }
        }

        public decimal MtPriceUnit
        {
            get { return this["MtPriceUnit"].ToDecimal(); }
            set { this["MtPriceUnit"] = value; }
        }

        public decimal MtPriceGross
        {
            get { return this["MtPriceGross"].ToDecimal(); }
            set { this["MtPriceGross"] = value; }
        }

        public decimal MtPriceUnitSpread
        {
            get { return this["MtPriceUnitSpread"].ToDecimal(); }
            set { this["MtPriceUnitSpread"] = value; }
        }

        public decimal MtPriceGrossSpread
        {
            get { return this["MtPriceGrossSpread"].ToDecimal(); }
            set { this["MtPriceGrossSpread"] = value; }
        }

        public decimal MtDiscountPromotion
        {
            get { return this["MtDiscountPromotion"].ToDecimal(); }
            set { this["MtDiscountPromotion"] = value; }
        }

        public decimal MtDiscountSellWinRate
        {
            get { return this["MtDiscountSellWinRate"].ToDecimal(); }
            set { this["MtDiscountSellWinRate"] = value; }
        }

        public decimal MtDiscountGiroBonusRate
        {
            get { return this["MtDiscountGiroBonusRate"].ToDecimal(); }
            set { this["MtDiscountGiroBonusRate"] = value; }
        }

        public decimal MtDiscountCustomerRate
        {
            get { return this["MtDiscountCustomerRate"].ToDecimal(); }
            set { this["MtDiscountCustomerRate"] = value; }
        }

        public string DsDiscountCustomer
        {
            get { return this["DsDiscountCustomer"].ToString(); }
            set { this["DsDiscountCustomer"] = value; }
        }

        public decimal MtDiscountCustomerAmount
        {
            get { return this["MtDiscountCustomerAmount"].ToDecimal(); }
            set { this["MtDiscountCustomerAmount"] = value; }
        }

        public decimal MtDiscountAgentRate
        {
            get { return this["MtDiscountAgentRate"].ToDecimal(); }
            set { this["MtDiscountAgentRate"] = value; }
        }

        public decimal MtDiscountAgentAmount
        {
            get { return this["MtDiscountAgentAmount"].ToDecimal(); }
            set { this["MtDiscountAgentAmount"] = value; }
        }

        public decimal MtDiscountCustomerCoShare
        {
            get { return this["MtDiscountCustomerCoShare"].ToDecimal(); }
            set { this["MtDiscountCustomerCoShare"] = value; }
        }

        public decimal MtDiscountTotal
        {
            get { return this["MtDiscountTotal"].ToDecimal(); }
            set { this["MtDiscountTotal"] = value; }
        }

        public decimal MtPriceNet
        {
            get { return this["MtPriceNet"].ToDecimal(); }
            set { this["MtPriceNet"] = value; }
        }

        public decimal MtTaxRate
        {
            get { return this["MtTaxRate"].ToDecimal(); }
            set { this["MtTaxRate"] = value; }
        }

        public decimal MtTaxAmount
        {
            get { return this["MtTaxAmount"].ToDecimal(); }
            set { this["MtTaxAmount"] = value; }
        }

        public decimal MtTaxAmountSpread
        {
            get { return this["MtTaxAmountSpread"].ToDecimal(); }
            set { this["MtTaxAmountSpread"] = value; }
        }

        public decimal? MtWeightNet
        {
            get { return this["MtWeightNet"].ToNullable<decimal>(); }
            set { this["MtWeightNet"] = value; }
        }

        public decimal? MtWeightGross
        {
            get { return this["MtWeightGross"].ToNullable<decimal>(); }
            set { this["MtWeightGross"] = value; }
        }

        public short? IdCurrency
        {
            get { return this["IdCurrency"].ToNullable<short>(); }
            set { this["IdCurrency"] = value; }
        }

        public short? IdReturnReason
        {
            get { return this["IdReturnReason"].ToNullable<short>(); }
            set { this["IdReturnReason"] = value; }
        }

        public bool Valid
        {
            get { return this["Valid"].ToBoolean(); }
            // Stored as 1 or 0 rather than as a bool; RetrieveAll filters on VALID = 1.
            set { this["Valid"] = value ? 1 : 0; }
        }

        public string DsProcessNo
        {
            get { return this["DsProcessNo"].ToString(); }
            set { this["DsProcessNo"] = value; }
        }

        #region --- DataView Properties

        /// <summary>
        /// Display values kept under keys prefixed with Vr, beside the line's own columns; nothing
        /// in this class derives from them.
        /// </summary>
        public ProductTypes IdProductType
        {
            get { return this["VrIdProductType"].ObjectToEnum<PRD.ProductTypes>(); }
            set { this["VrIdProductType"] = value; }
        }

        public string DsProductNo
        {
            get { return this["VrDsProductNo"].ToString(); }
            set { this["VrDsProductNo"] = value; }
        }

        public string DsProduct
        {
            get { return this["VrDsProduct"].ToString(); }
            set { this["VrDsProduct"] = value; }
        }

        public string DsOrderDetailType
        {
            get { return this["VrDsOrderDetailType"].ToString(); }
            set { this["VrDsOrderDetailType"] = value; }
        }

        public string DsReturnReason
        {
            get { return this["VrDsReturnReason"].ToString(); }
            set { this["VrDsReturnReason"] = value; }
        }

        public decimal? MtQuantitySmall
        {
            get { return this["VrMtQuantitySmall"].ToNullable<decimal>(); }
            set { this["VrMtQuantitySmall"] = value; }
        }

        #endregion

        #region --- Multiple Reads

        /// <summary>
        /// With a null idOrder this returns every line with VALID = 1 across all orders, otherwise
        /// only that order's lines. The order filter is appended to a base query that already ends
        /// in a WHERE clause. Each reader row becomes one OrderDetail through the private reader
        /// constructor.
        /// </summary>
        public static List<OrderDetail> RetrieveAll(int? idOrder = null)
        {
            List<OrderDetail> orderDetails = new List<OrderDetail>();
            using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_ORDER_DETAIL WHERE VALID = 1 "))
            {
                if (idOrder.HasValue)
                {
                    dbCommand.CommandText += " AND ID_ORDER = @ID_ORDER";
                    SfaDb.AddInParameter(dbCommand, "ID_ORDER", DbType.Int32, idOrder);
                }

                using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read()) orderDetails.Add(new OrderDetail(reader));
                }
            }
            return orderDetails;
        }

        #endregion

        #region --- Constructor

        /// <summary>
        /// A null id leads to Initialize(null) for a new, unsaved line, and a value is handed to
        /// GetIt.
        /// </summary>
        public static OrderDetail GetInstance(long? idOrderDetail = null) { return new OrderDetail(idOrderDetail); }

        private OrderDetail(SqliteDataReader reader) { this.Initialize(reader); }

        private OrderDetail(long? idOrderDetail)
        {
            if (idOrderDetail.HasValue) this.GetIt(idOrderDetail);
            else this.Initialize(null);
        }

        #endregion        

        #region --- Business Rules

        /// <summary>
        /// Counts the lines in the list whose product matches, whose type is Normal and that are
        /// Valid, and returns true only when that count is exactly one. A null list yields false,
        /// and lines of other types or invalid lines with the same product are ignored.
        /// </summary>
        public static bool ProductAlreadyExists(List<OrderDetail> _orderDetails, long idProduct)
        {
            if (_orderDetails == null) return false;
            return _orderDetails.Count(e => e.IdProduct == idProduct && e.IdOrderDetailType.Equals(OrderDetailTypes.Normal) && e.Valid) == 1;
        }

        /// <summary>
        /// Order matters here. Promotions apply first, each to the gross left after the earlier
        /// ones; the customer rate then applies to what remains after promotions, the agent rate to
        /// what remains after promotions and customer discount, and tax to the resulting net. Set
        /// MtPriceUnit, MtQuantity, the rates and Promotions before calling, because every derived
        /// amount is overwritten.
        /// </summary>
        public void Calculate()
        {
            decimal maxPromotionRate = new decimal(0);
            decimal remainingPromotionRate = new decimal(0);

            #region Calculate discount

            // The cap is the smallest MtMaxDiscountRate among valid promotions, because the list
            // is sorted ascending before the first valid one is taken. A valid promotion with a
            // null cap sorts first, and .Value then throws. With no valid promotions the cap stays
            // 0 and the loop below does not run.
            if (Promotions.Any(e => e.Valid))
                maxPromotionRate = Promotions.OrderBy(e => e.MtMaxDiscountRate).Where(e => e.Valid).First().MtMaxDiscountRate.Value;
           
            #endregion

            #region Calculate columns with the new discount

            this.MtDiscountPromotion = new decimal(0);
            this.MtPriceGross = this.MtPriceUnit * this.MtQuantity;

            foreach (OrderDetailPromo odp in Promotions.Where(e => e.Valid).ToList())
            {
                // The room left under the cap is the cap minus the customer rate. Neither value
                // changes inside the loop, so every promotion gets the same limit. A rate above
                // the limit is cut to it, or to 0 if the customer rate already exceeds the cap,
                // except a rate that Convert.ToInt64 rounds to 100, which stays as it is. Example:
                // cap 15, customer 5 and promotion 12 give a promotion rate of 10.
                remainingPromotionRate = maxPromotionRate - this.MtDiscountCustomerRate;
                if (remainingPromotionRate < odp.MtPromotionRate && Convert.ToInt64(odp.MtPromotionRate) != 100) 
                    odp.MtPromotionRate = Convert.ToDecimal(remainingPromotionRate > 0 ? remainingPromotionRate : 0);
                
                // Each promotion applies to the gross minus the promotions before it, so the rates
                // compound, and each amount is rounded to two places. Example: a gross of 200 with
                // 10% then 5% gives 20.00, then 180 × 5% = 9.00, for a promotion total of 29.00.
                odp.MtPromotionAmount = Math.Round(Convert.ToDecimal(((this.MtPriceGross - this.MtDiscountPromotion) * odp.MtPromotionRate) / 100), 2);
                this.MtDiscountPromotion += odp.MtPromotionAmount.Value;
            }

            // Continuing the example with a customer rate of 5: (200 − 29) × 5 / 100 = 8.55. An
            // agent rate of 2 then applies to 200 − 37.55 = 162.45, giving 3.249, which rounds to
            // 3.25, so the net is 200 − 40.80 = 159.20.
            this.MtDiscountCustomerAmount = Math.Round((((this.MtPriceGross - this.MtDiscountPromotion) * this.MtDiscountCustomerRate) / 100), 2);

            this.MtDiscountTotal = this.MtDiscountPromotion + this.MtDiscountCustomerAmount;

            this.MtDiscountAgentAmount = Math.Round(((this.MtPriceGross - MtDiscountTotal) * this.MtDiscountAgentRate) / 100, 2);
            this.MtDiscountTotal += this.MtDiscountAgentAmount;

            this.MtPriceNet = this.MtPriceGross - this.MtDiscountTotal;

            // Math.Round on decimals rounds halves to even, so adding 1e-07 to the net pushes
            // exact halves upward. Example: a net of 0.25 at 10% gives 0.025, which would round to
            // 0.02 but becomes 0.03.
            this.MtTaxAmount = Math.Round(((this.MtPriceNet + (1e-07).ToDecimal()) * this.MtTaxRate) / 100, 2);
            // When unit prices already include tax, the tax computed above is replaced by the
            // share contained in the net, and that share is then taken out of the net. Example: a
            // net of 118 at 18% gives 118 / 1.18 = 100, so the tax is 18.00 and the net becomes
            // 100.00.
            if (Utils.SfaUnitPricesIncludeTax)
            {
                this.MtTaxAmount = Math.Round((((this.MtPriceNet + (1e-07).ToDecimal()) / (1 + (this.MtTaxRate / 100))) * this.MtTaxRate) / 100, 2);
                this.MtPriceNet -= this.MtTaxAmount;
            }

            #endregion
        }

        #endregion

        #region --- Queries (Query)

        /// <summary>
        /// Counts distinct products on valid detail lines joined to headers whose
        /// ID_CUSTOMER_DELIVERY is the given customer, leaving out headers with ID_ORDER_STATUS 5.
        /// The single value from ExecuteScalar is converted with ToInt32.
        /// </summary>
        public static int RetrieveDistinctSKUs(int idCustomer)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT COUNT (DISTINCT ID_PRODUCT) FROM ORD_ORDER_HEADER H, ORD_ORDER_DETAIL D ");
            sql.Append(" WHERE H.ID_ORDER = D.ID_ORDER AND H.ID_ORDER_STATUS <> 5 AND D.VALID = 1 AND H.ID_CUSTOMER_DELIVERY = @ID_CUSTOMER");

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                return SfaDb.ExecuteScalar(cmd).ToInt32();
            }
        }

        #endregion      

        #region --- Aux Method

        /// <summary>
        /// Reloads the unit only when none is cached or its IdUnit differs from the line's, so a
        /// change to IdUnit is picked up on the next read. IdUnit must have a value, because .Value
        /// throws on null. The quantity is rounded to a whole number with halves to even, so 2.5
        /// shows as 2.
        /// </summary>
        public string DsQuantity
        {
            get
            {
                if (this._Unit == null || !this._Unit.IdUnit.Equals(this.IdUnit)) this._Unit = Unit.GetInstance(this.IdUnit.Value);
                return Math.Round(this.MtQuantity).ToString() + " " + this._Unit.DsUnitShort;
            }
        }

        /// <summary>
        /// Shares the unit cache with DsQuantity but prints the shipped quantity unrounded. A null
        /// MtQuantityShipped prints as an empty string, which leaves only a space and the unit.
        /// </summary>
        public string DsQuantityShipped
        {
            get
            {
                if (this._Unit == null || !this._Unit.IdUnit.Equals(this.IdUnit)) this._Unit = Unit.GetInstance(this.IdUnit.Value);
                return this.MtQuantityShipped.ToString() + " " + this._Unit.DsUnitShort;
            }
        }

        /// <summary>
        /// Loaded on the first read by this line's IdOrderDetail, or set to an empty list when the
        /// line has no id yet. The same list is returned afterwards, so Calculate's changes to its
        /// items stay visible until the setter replaces it.
        /// </summary>
        public List<OrderDetailPromo> Promotions
        {
            get
            {
                if (this._Promotions == null)
                {
                    if (this.IdOrderDetail.HasValue) this._Promotions = OrderDetailPromo.RetrieveAll(this.IdOrderDetail);
                    else this._Promotions = new List<OrderDetailPromo>();
                }
                return this._Promotions;
            }
            set { this._Promotions = value; }
        }

        public Product Product
        {
            get
            {
                // Refetched whenever the cached product's IdProduct differs from the line's. A
                // null IdProduct is passed on to Product.GetInstance as it is.
                if (this._Product == null || !this._Product.IdProduct.Equals(this.IdProduct)) this._Product = Product.GetInstance(IdProduct);
                return this._Product;
            }
        }

        /// <summary>
        /// Takes the entry for IdProduct from Utils.SfaProductCache and keeps a Clone of it,
        /// refreshed when IdProduct changes. IdProduct must have a value.
        /// </summary>
        public ProductCache ProductCache
        {
            get
            {
                if (this._ProductCache == null || !this._ProductCache.IdProduct.Equals(this.IdProduct)) this._ProductCache = Utils.SfaProductCache[this.IdProduct.Value].Clone() as ProductCache;
                return this._ProductCache;
            }
        }

        #endregion
    }
}
