/*
 * Represents one invoice line in ORD_INVOICE_DETAIL, with every property read and written through
 * the base class's string indexer and converted on read by Extension helpers. Static queries build
 * lines from SqliteDataReader rows through a private constructor that calls Initialize, and
 * GetInstance either loads a line by id through GetIt or starts an empty one. Calculate derives
 * gross price, chained discounts, net price and tax from the unit price, billed quantity, rates
 * and the lazily loaded Promotions list, writing each result back through the same indexer. The
 * print and summary queries join product and category tables to order and group lines for a
 * printed document.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MobileLibrary;

namespace ORD
{
    [Serializable]
    public class InvoiceDetail : CyrivexDbObject
    {
        /// <summary>
        /// Backs Promotions. It stays null until the first read, then holds either the rows loaded
        /// for this line or an empty list.
        /// </summary>
        private List<InvoiceDetailPromo> _Promotions;
        /// <summary>
        /// Backs Product and is replaced whenever IdProduct no longer matches the cached product's
        /// id.
        /// </summary>
        private PRD.Product _Product;

        public int? IdInvoiceDetail
        {
            get { return Extension.ToNullable<int>(this["IdInvoiceDetail"]); }
            set { this["IdInvoiceDetail"] = value; }
        }

        public int? IdInvoice
        {
            get { return Extension.ToNullable<int>(this["IdInvoice"]); }
            set { this["IdInvoice"] = value; }
        }

        public int? IdOrderDetail
        {
            get { return Extension.ToNullable<int>(this["IdOrderDetail"]); }
            set { this["IdOrderDetail"] = value; }
        }

        public int? IdProduct
        {
            get { return Extension.ToNullable<int>(this["IdProduct"]); }
            set { this["IdProduct"] = value; }
        }

        public int? IdRecipeProduction
        {
            get { return Extension.ToNullable<int>(this["IdRecipeProduction"]); }
            set { this["IdRecipeProduction"] = value; }
        }

        public short? IdUnit
        {
            get { return Extension.ToNullable<short>(this["IdUnit"]); }
            set { this["IdUnit"] = value; }
        }

        public decimal? MtQuantityShipped
        {
            get { return Extension.ToNullable<decimal>(this["MtQuantityShipped"]); }
            set { this["MtQuantityShipped"] = value; }
        }

        public decimal MtQuantityBilled
        {
            get { return Extension.ToDecimal(this["MtQuantityBilled"]); }
            set { this["MtQuantityBilled"] = value; }
        }

        public short? IdOrderDetailType
        {
            get { return Extension.ToNullable<short>(this["IdOrderDetailType"]); }
            set { this["IdOrderDetailType"] = value; }
        }

        public short? IdReturnReason
        {
            get { return Extension.ToNullable<short>(this["IdReturnReason"]); }
            set { this["IdReturnReason"] = value; }
        }

        public short? MtSequence
        {
            get { return Extension.ToNullable<short>(this["MtSequence"]); }
            set { this["MtSequence"] = value; }
        }

        public string DsNote
        {
            // ToString is called on the stored value directly, so this getter needs the indexer to
            // return a non-null object for the key.
            get { return this["DsNote"].ToString(); }
            set { this["DsNote"] = value; }
        }

        public decimal MtPriceUnit
        {
            get { return Extension.ToDecimal(this["MtPriceUnit"]); }
            set { this["MtPriceUnit"] = value; }
        }

        public decimal MtPriceUnitSpread
        {
            get { return Extension.ToDecimal(this["MtPriceUnitSpread"]); }
            set { this["MtPriceUnitSpread"] = value; }
        }

        public decimal MtPriceGross
        {
            get { return Extension.ToDecimal(this["MtPriceGross"]); }
            set { this["MtPriceGross"] = value; }
        }

        public decimal MtPriceGrossSpread
        {
            get { return Extension.ToDecimal(this["MtPriceGrossSpread"]); }
            set { this["MtPriceGrossSpread"] = value; }
        }

        public decimal? MtDiscountPromotion
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountPromotion"]); }
            set { this["MtDiscountPromotion"] = value; }
        }

        public decimal? MtDiscountCustomerRate
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountCustomerRate"]); }
            set { this["MtDiscountCustomerRate"] = value; }
        }

        public decimal? MtDiscountCustomerAmount
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountCustomerAmount"]); }
            set { this["MtDiscountCustomerAmount"] = value; }
        }

        public decimal? MtDiscountAgentRate
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountAgentRate"]); }
            set { this["MtDiscountAgentRate"] = value; }
        }

        public decimal? MtDiscountAgentAmount
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountAgentAmount"]); }
            set { this["MtDiscountAgentAmount"] = value; }
        }

        public decimal? MtDiscountCustomerCoShare
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountCustomerCoShare"]); }
            set { this["MtDiscountCustomerCoShare"] = value; }
        }

        public decimal MtDiscountTotal
        {
            get { return Extension.ToDecimal(this["MtDiscountTotal"]); }
            set { this["MtDiscountTotal"] = value; }
        }

        public decimal MtPriceNet
        {
            get { return Extension.ToDecimal(this["MtPriceNet"]); }
            set { this["MtPriceNet"] = value; }
        }

        public decimal MtTaxRate
        {
            get { return Extension.ToDecimal(this["MtTaxRate"]); }
            set { this["MtTaxRate"] = value; }
        }

        public decimal MtTaxAmount
        {
            get { return Extension.ToDecimal(this["MtTaxAmount"]); }
            set { this["MtTaxAmount"] = value; }
        }

        public decimal MtTaxAmountSpread
        {
            get { return Extension.ToDecimal(this["MtTaxAmountSpread"]); }
            set { this["MtTaxAmountSpread"] = value; }
        }

        public decimal? MtWeightNet
        {
            get { return Extension.ToNullable<decimal>(this["MtWeightNet"]); }
            set { this["MtWeightNet"] = value; }
        }

        public decimal? MtWeightGross
        {
            get { return Extension.ToNullable<decimal>(this["MtWeightGross"]); }
            set { this["MtWeightGross"] = value; }
        }

        public short? IdCurrency
        {
            get { return Extension.ToNullable<short>(this["IdCurrency"]); }
            set { this["IdCurrency"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0, which matches the VALID = 1 filter used by every query in this class.
        /// </summary>
        public bool Valid
        {
            get { return Extension.ToBoolean(this["Valid"]); }
            set { this["Valid"] = value ? 1 : 0; }
        }

        public decimal? MtDiscountGiroBonusRate
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountGiroBonusRate"]); }
            set { this["MtDiscountGiroBonusRate"] = value; }
        }

        public decimal? MtDiscountSellWinRate
        {
            get { return Extension.ToNullable<decimal>(this["MtDiscountSellWinRate"]); }
            set { this["MtDiscountSellWinRate"] = value; }
        }

        public PRD.ProductTypes IdProductType
        {
            // ObjectToEnum converts the stored object on read, while the setter stores the enum
            // value itself rather than its integer.
            get { return Extension.ObjectToEnum<PRD.ProductTypes>(this["VrIdProductType"]); }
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

        public decimal? MtQuantitySmall
        {
            get { return Extension.ToNullable<decimal>(this["VrMtQuantitySmall"]); }
            set { this["VrMtQuantitySmall"] = value; }
        }

        public string DsReturnReason
        {
            get { return this["VrDsReturnReason"].ToString(); }
            set { this["VrDsReturnReason"] = value; }
        }

        /// <summary>
        /// With a null idInvoice, the query returns every valid line of every invoice. With a
        /// value, the query is narrowed to that invoice.
        /// </summary>
        public static List<InvoiceDetail> RetrieveAll(int? idInvoice = null)
        {
            List<InvoiceDetail> details = new List<InvoiceDetail>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_INVOICE_DETAIL WHERE VALID = 1"))
            {
                if (idInvoice.HasValue)
                {
                    // The filter text is appended before the reader runs, and AddInParameter
                    // supplies the value for the @ID_INVOICE placeholder.
                    command.CommandText += " AND ID_INVOICE = @ID_INVOICE";
                    SfaDb.AddInParameter(command, "ID_INVOICE", DbType.Int32, idInvoice);
                }

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    // Each row goes through the private reader constructor. Promotions are not
                    // read here; they load on the line's first Promotions access.
                    while (reader.Read())
                        details.Add(new InvoiceDetail(reader));
                }
            }

            return details;
        }

        /// <summary>
        /// A null id produces a new line initialized with Initialize(null). A value loads the
        /// stored row through GetIt.
        /// </summary>
        public static InvoiceDetail GetInstance(long? idInvoiceDetail)
        {
            return new InvoiceDetail(idInvoiceDetail);
        }

        private InvoiceDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private InvoiceDetail(long? idInvoiceDetail)
        {
            if (idInvoiceDetail.HasValue)
                GetIt(idInvoiceDetail);
            else
                Initialize(null);
        }

        /// <summary>
        /// Order matters: promotions first, then the customer discount on what remains, then the
        /// agent discount on what is left after both, then net price, then tax. Run it after the
        /// unit price, quantity, rates and promotions are set, because every result is overwritten
        /// on each call.
        /// </summary>
        public void Calculate()
        {
            // The DECIMAL_DIGITS parameter is read on every call and sets the rounding of each
            // discount amount. Tax is rounded to two places regardless of this parameter.
            int decimalDigits = Extension.ToInt32(APP.Parameter.GetInstance("DECIMAL_DIGITS").MtValue);

            MtPriceGross = MtPriceUnit * MtQuantityBilled;

            // A null IdOrderDetailType is not equal to the one-to-one return value, so such a line
            // takes the promotion path. One-to-one return lines keep their existing promotion
            // total and only turn null into zero.
            if (IdOrderDetailType != Extension.ToInt16(OrderDetailTypes.OnetoOneReturn))
            {
                // Resetting to zero before summing keeps repeated calls from adding on top of an
                // earlier total.
                MtDiscountPromotion = 0m;

                // Each promotion applies to the amount left after the ones before it, so list
                // order changes the result. For example, gross 50 with 10% then 5% gives 5, then
                // 5% of 45 = 2.25, for a total of 7.25.
                foreach (InvoiceDetailPromo promo in Promotions)
                {
                    if (promo.Valid)
                    {
                        // A null rate makes the product null, and Convert.ToDecimal turns that
                        // boxed null into 0, so such a promotion adds nothing.
                        promo.MtPromotionAmount = Math.Round(Convert.ToDecimal((MtPriceGross - MtDiscountPromotion) * promo.MtPromotionRate / 100m), decimalDigits);
                        MtDiscountPromotion = MtDiscountPromotion + promo.MtPromotionAmount;
                    }
                }
            }
            else if (!MtDiscountPromotion.HasValue)
                MtDiscountPromotion = 0m;

            // Continuing the example with a customer rate of 10%: 42.75 × 10% = 4.275.
            // Math.Round's default midpoint-to-even rule gives 4.28 at two digits. A null customer
            // rate gives 0 in the same way as a null promotion rate.
            MtDiscountCustomerAmount = Math.Round(Convert.ToDecimal((MtPriceGross - MtDiscountPromotion) * MtDiscountCustomerRate / 100m), decimalDigits);
            // Value is read without a check; an empty promotion total on a one-to-one return line
            // has already been set to zero above.
            MtDiscountTotal = MtDiscountPromotion.Value + MtDiscountCustomerAmount.Value;

            // Continuing with an agent rate of 5%: the total so far is 11.53, and (50 − 11.53) ×
            // 5% = 1.9235, which rounds to 1.92. The discount total becomes 13.45 and the net
            // price 36.55.
            MtDiscountAgentAmount = Math.Round(Convert.ToDecimal((MtPriceGross - MtDiscountTotal) * MtDiscountAgentRate / 100m), decimalDigits);
            MtDiscountTotal = MtDiscountTotal + MtDiscountAgentAmount.Value;

            MtPriceNet = MtPriceGross - MtDiscountTotal;
            // The small 1e-07 offset makes an exact midpoint round up instead of to even. For
            // example, net 0.25 at 10% is 0.025, which would round to 0.02 but becomes 0.03 with
            // the offset.
            MtTaxAmount = Math.Round((MtPriceNet + Extension.ToDecimal(1e-07)) * MtTaxRate / 100m, 2);
        }

        /// <summary>
        /// The result is true only when more than one valid line has the product, so a list that
        /// already contains the line being checked reports a duplicate only when a second matching
        /// line exists. A null IdProduct never matches.
        /// </summary>
        public static bool ProductAlreadyExists(List<InvoiceDetail> _invoiceDetails, long idProduct)
        {
            return _invoiceDetails.Count(e => e.IdProduct == idProduct && e.Valid) > 1;
        }

        /// <summary>
        /// The inner joins drop any line whose product has no matching category, category detail or
        /// brand detail row. Coupon, deposit and service-given products and product-return lines
        /// are excluded. Rows are sorted by the three print orders, then by highest unit price
        /// first.
        /// </summary>
        internal static List<InvoiceDetail> RetrieveAllForPrint(int idInvoice)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" select ");
            query.Append("    detail.* ");
            query.Append(" from ");
            query.Append("    ORD_INVOICE_DETAIL detail, PRD_PRODUCT product, PRD_CATEGORY cat, PRD_CATEGORY_DETAIL cat_detail, PRD_BRAND_DETAIL brand_detail ");
            query.Append(" where ");
            query.Append("    detail.ID_INVOICE = @id_invoice and detail.VALID = 1  ");
            query.Append("    and detail.ID_PRODUCT = product.ID_PRODUCT ");
            query.Append("    and product.ID_CATEGORY = cat.ID_CATEGORY ");
            query.Append("    and product.ID_CATEGORY_DETAIL = cat_detail.ID_CATEGORY_DETAIL ");
            query.Append("    and product.ID_BRAND_DETAIL = brand_detail.ID_BRAND_DETAIL ");
            // The enum values are written into the SQL text as integers rather than bound as
            // parameters.
            query.Append("    and product.ID_PRODUCT_TYPE not in (" + (int)PRD.ProductTypes.Coupon + ", " + (int)PRD.ProductTypes.Deposit + ", " + (int)PRD.ProductTypes.ServiceGiven + ")");
            query.Append("    and detail.ID_ORDER_DETAIL_TYPE not in (" + (int)OrderDetailTypes.ProductReturn + ") ");
            query.Append(" order by ");
            query.Append("    cat.MT_DOCUMENT_PRINT_ORDER, cat_detail.MT_DOCUMENT_PRINT_ORDER, brand_detail.MT_DOCUMENT_PRINT_ORDER, detail.MT_PRICE_UNIT desc");

            List<InvoiceDetail> details = new List<InvoiceDetail>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(query.ToString()))
            {
                SfaDb.AddInParameter(command, "ID_INVOICE", DbType.Int32, idInvoice);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                        details.Add(new InvoiceDetail(reader));
                }
            }

            return details;
        }

        /// <summary>
        /// Returns pairs of category detail name and summed quantity, both as strings, in print
        /// order, for category details flagged FL_INVOICE_PRINT_SUMMARIZE. In SQLite, CAST to
        /// INTEGER truncates each row before summing, so 2.7 and 1.5 add up to 3, not 4.
        /// </summary>
        public static List<KeyValuePair<string, string>> RetrieveInvoiceSummary(long idInvoice)
        {
            StringBuilder query = new StringBuilder();
            query.Append(" select ");
            query.Append("    cat_detail.DS_CATEGORY_DETAIL, SUM(CAST(detail.MT_QUANTITY_BILLED AS INTEGER)) MT_QUANTITY_SUM ");
            query.Append(" from ");
            query.Append("    ORD_INVOICE_DETAIL detail, PRD_PRODUCT product, PRD_CATEGORY cat, PRD_CATEGORY_DETAIL cat_detail ");
            query.Append(" where ");
            query.Append("    detail.ID_INVOICE = @id_invoice and detail.VALID = 1  ");
            query.Append("    and detail.ID_PRODUCT = product.ID_PRODUCT ");
            query.Append("    and product.ID_CATEGORY = cat.ID_CATEGORY ");
            query.Append("    and product.ID_CATEGORY_DETAIL = cat_detail.ID_CATEGORY_DETAIL ");
            query.Append("    and detail.ID_ORDER_DETAIL_TYPE in (" + (int)OrderDetailTypes.Normal + "," + (int)OrderDetailTypes.FreeOfCharge + "," + (int)OrderDetailTypes.OnetoOneReturn + ")");
            query.Append("    and product.ID_PRODUCT_TYPE <> " + (int)PRD.ProductTypes.Deposit);
            query.Append("    and cat_Detail.FL_INVOICE_PRINT_SUMMARIZE=1 ");
            query.Append(" group by ");
            // Grouping uses the name together with both print orders. Two category details
            // therefore merge only when they share the name and both print orders.
            query.Append("    cat_detail.DS_CATEGORY_DETAIL, cat.MT_DOCUMENT_PRINT_ORDER, cat_detail.MT_DOCUMENT_PRINT_ORDER");
            query.Append(" order by ");
            query.Append("    cat.MT_DOCUMENT_PRINT_ORDER, cat_detail.MT_DOCUMENT_PRINT_ORDER");

            List<KeyValuePair<string, string>> summary = new List<KeyValuePair<string, string>>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(query.ToString()))
            {
                // The id is bound as Int64 here because this method takes a long, whereas
                // RetrieveAllForPrint binds an Int32.
                SfaDb.AddInParameter(command, "ID_INVOICE", DbType.Int64, idInvoice);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                        summary.Add(new KeyValuePair<string, string>(reader["DS_CATEGORY_DETAIL"].ToString(), reader["MT_QUANTITY_SUM"].ToString()));
                }
            }

            return summary;
        }

        /// <summary>
        /// On first read, a line with an id loads its valid promotions from the database, and a
        /// line without one gets an empty list. The cached list is then kept even if
        /// IdInvoiceDetail is set later, until the setter replaces it.
        /// </summary>
        public List<InvoiceDetailPromo> Promotions
        {
            get
            {
                if (_Promotions == null)
                {
                    if (IdInvoiceDetail.HasValue)
                        _Promotions = InvoiceDetailPromo.RetrieveAll(IdInvoiceDetail);
                    else
                        _Promotions = new List<InvoiceDetailPromo>();
                }
                return _Promotions;
            }
            set { _Promotions = value; }
        }

        /// <summary>
        /// Joins the rates of valid promotions with "+", drops the trailing "+", and puts "%" in
        /// front. For example, rates 10 and 5 give "%10+5", and no valid promotions give an empty
        /// string.
        /// </summary>
        public string DsPromotionSummary
        {
            get
            {
                string summary = string.Empty;

                foreach (InvoiceDetailPromo promo in Promotions)
                {
                    if (promo.Valid)
                        summary = summary + promo.MtPromotionRate + "+";
                }

                if (summary.Length > 0)
                    summary = "%" + Extension.Left(summary, summary.Length - 1);

                return summary;
            }
        }

        public string DsQuantityBilled
        {
            get
            {
                // Convert.ToInt32 rounds halves to even, so 2.5 shows as 2 and 3.5 as 4. The unit
                // is looked up on every read.
                return Convert.ToInt32(MtQuantityBilled) + " " + PRD.Unit.GetInstance(Extension.ToInt16(IdUnit)).DsUnitShort;
            }
        }

        public PRD.Product Product
        {
            get
            {
                // The product is loaded on first use and reloaded only when the cached product's
                // IdProduct is not equal to this line's IdProduct.
                if (_Product == null || !_Product.IdProduct.Equals(IdProduct))
                    _Product = PRD.Product.GetInstance(IdProduct);
                return _Product;
            }
        }
    }
}
