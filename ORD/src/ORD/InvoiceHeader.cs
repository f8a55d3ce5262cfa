/*
 * Maps one row of the ORD_INVOICE_HEADER table onto typed properties, and provides the queries and
 * calculations built around an invoice. Each column property reads and writes the base indexer by
 * column name, converting on the way out. Static methods read headers from the SQLite database
 * through SfaDb. CreateInstanceFromOrderHeader builds a new, unsaved invoice and its detail and
 * promotion rows from an order. CalculateReturnInvoice recomputes the header totals from the valid
 * detail rows and then spreads the total discount back onto each line. Detail rows, bonus rows,
 * printable detail rows and the delivery customer are loaded lazily on first read and then cached
 * in private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using System.Data;
using MobileLibrary;
using System.Data.SqlClient;
using System.Data.Common;

namespace ORD
{
    /// <summary>
    /// Invoice header record. Column values live in the base object's indexer under their column
    /// names, while helper state such as the cached lists and PageCount lives in ordinary fields.
    /// </summary>
    [Serializable]
    public class InvoiceHeader : CyrivexDbObject
    {
        #region ColumnProperties

        /// <summary>
        /// Key of the row. A null value marks a header that has no row to load from, so the lazy
        /// lists below start empty instead of querying by id.
        /// </summary>
        public Nullable<int> IdInvoice
        {
            get { return base["IdInvoice"].ToNullable<int>(); }
            set { base["IdInvoice"] = value; }
        }

        /// <summary>
        /// Stored in the indexer as the enum value and read back through ObjectToEnum. Sales
        /// invoices are given InvoiceTypes.Sales by CreateInstanceFromOrderHeader, and
        /// RetrieveReturnsByCustomer filters on ReturnReceived.
        /// </summary>
        public InvoiceTypes IdInvoiceType
        {
            get { return base["IdInvoiceType"].ObjectToEnum<InvoiceTypes>(); }
            set { base["IdInvoiceType"] = value; }
        }

        public Nullable<int> IdOrder
        {
            get { return base["IdOrder"].ToNullable<int>(); }
            set { base["IdOrder"] = value; }
        }

        public Nullable<int> IdCustomer
        {
            get { return base["IdCustomer"].ToNullable<int>(); }
            set { base["IdCustomer"] = value; }
        }

        public Nullable<int> IdCustomerDelivery
        {
            get { return base["IdCustomerDelivery"].ToNullable<int>(); }
            set { base["IdCustomerDelivery"] = value; }
        }

        public Nullable<int> IdRoute
        {
            get { return base["IdRoute"].ToNullable<int>(); }
            set { base["IdRoute"] = value; }
        }

        public Nullable<int> IdWarehouse
        {
            get { return base["IdWarehouse"].ToNullable<int>(); }
            set { base["IdWarehouse"] = value; }
        }

        /// <summary>
        /// Uses the payment type enum from the ACC namespace rather than an ORD type. Conversion on
        /// read goes through ObjectToEnum, as for the other enum columns.
        /// </summary>
        public ACC.PaymentTypes IdPaymentType
        {
            get { return base["IdPaymentType"].ObjectToEnum<ACC.PaymentTypes>(); }
            set { base["IdPaymentType"] = value; }
        }

        public Nullable<int> IdAddressDelivery
        {
            get { return base["IdAddressDelivery"].ToNullable<int>(); }
            set { base["IdAddressDelivery"] = value; }
        }

        public Nullable<int> IdCustomerAgreement
        {
            get { return base["IdCustomerAgreement"].ToNullable<int>(); }
            set { base["IdCustomerAgreement"] = value; }
        }

        public Nullable<int> IdCustomerDiscount
        {
            get { return base["IdCustomerDiscount"].ToNullable<int>(); }
            set { base["IdCustomerDiscount"] = value; }
        }

        /// <summary>
        /// Serial and sequence are kept as strings. DsInvoiceNo joins them for display.
        /// </summary>
        public string DsInvoiceSerial
        {
            get { return base["DsInvoiceSerial"].ToString(); }
            set { base["DsInvoiceSerial"] = value; }
        }

        public string DsInvoiceSequence
        {
            get { return base["DsInvoiceSequence"].ToString(); }
            set { base["DsInvoiceSequence"] = value; }
        }

        /// <summary>
        /// Read back as a nullable short, so a stored value must fit in the Int16 range.
        /// </summary>
        public Nullable<short> MtDueDays
        {
            get { return base["MtDueDays"].ToNullable<short>(); }
            set { base["MtDueDays"] = value; }
        }

        public decimal MtAmountGross
        {
            get { return base["MtAmountGross"].ToDecimal(); }
            set { base["MtAmountGross"] = value; }
        }

        /// <summary>
        /// The Spread amounts are filled in by CalculateReturnInvoice after the total discount has
        /// been distributed over the lines. CreateInstanceFromOrderHeader copies them from the
        /// order.
        /// </summary>
        public decimal MtAmountGrossSpread
        {
            get { return base["MtAmountGrossSpread"].ToDecimal(); }
            set { base["MtAmountGrossSpread"] = value; }
        }

        public Nullable<decimal> MtDiscountCustomer
        {
            get { return base["MtDiscountCustomer"].ToNullable<decimal>(); }
            set { base["MtDiscountCustomer"] = value; }
        }

        public Nullable<decimal> MtDiscountPromotion
        {
            get { return base["MtDiscountPromotion"].ToNullable<decimal>(); }
            set { base["MtDiscountPromotion"] = value; }
        }

        /// <summary>
        /// Derived and read-only, with no column of its own. Convert.ToDecimal turns a null
        /// nullable into 0, so a null part counts as zero and the result is never null. For
        /// example, a promotion discount of 3.50 and a null customer discount give 3.50.
        /// </summary>
        public Nullable<decimal> MtPrinterDiscount1
        {
            get { return Convert.ToDecimal(MtDiscountPromotion) + Convert.ToDecimal(MtDiscountCustomer); }
        }

        public Nullable<decimal> MtPrinterDiscount2
        {
            get { return base["MtPrinterDiscount2"].ToNullable<decimal>(); }
            set { base["MtPrinterDiscount2"] = value; }
        }

        public Nullable<decimal> MtPrinterDiscount3
        {
            get { return base["MtPrinterDiscount3"].ToNullable<decimal>(); }
            set { base["MtPrinterDiscount3"] = value; }
        }

        /// <summary>
        /// Total of all discount kinds. Both calculation methods set it as a sum of per-kind
        /// discounts rounded to 2 decimals.
        /// </summary>
        public decimal MtDiscountTotal
        {
            get { return base["MtDiscountTotal"].ToDecimal(); }
            set { base["MtDiscountTotal"] = value; }
        }

        public decimal MtNetAmount
        {
            get { return base["MtNetAmount"].ToDecimal(); }
            set { base["MtNetAmount"] = value; }
        }

        public decimal MtTaxAmount
        {
            get { return base["MtTaxAmount"].ToDecimal(); }
            set { base["MtTaxAmount"] = value; }
        }

        public decimal MtTaxAmountSpread
        {
            get { return base["MtTaxAmountSpread"].ToDecimal(); }
            set { base["MtTaxAmountSpread"] = value; }
        }

        public decimal MtTotalAmount
        {
            get { return base["MtTotalAmount"].ToDecimal(); }
            set { base["MtTotalAmount"] = value; }
        }

        public decimal MtTotalAmountSpread
        {
            get { return base["MtTotalAmountSpread"].ToDecimal(); }
            set { base["MtTotalAmountSpread"] = value; }
        }

        public Nullable<decimal> MtDepositDebit
        {
            get { return base["MtDepositDebit"].ToNullable<decimal>(); }
            set { base["MtDepositDebit"] = value; }
        }

        public Nullable<decimal> MtDepositCredit
        {
            get { return base["MtDepositCredit"].ToNullable<decimal>(); }
            set { base["MtDepositCredit"] = value; }
        }

        /// <summary>
        /// CreateInstanceFromOrderHeader sets Invoiced. The list queries exclude rows whose status
        /// is Cancelled.
        /// </summary>
        public InvoiceStatuses IdInvoiceStatus
        {
            get { return base["IdInvoiceStatus"].ObjectToEnum<InvoiceStatuses>(); }
            set { base["IdInvoiceStatus"] = value; }
        }

        public DateTime DtInvoice
        {
            get { return base["DtInvoice"].ToDateTime(); }
            set { base["DtInvoice"] = value; }
        }

        public string DsDescription
        {
            get { return base["DsDescription"].ToString(); }
            set { base["DsDescription"] = value; }
        }

        public Nullable<int> IdVehicle
        {
            get { return base["IdVehicle"].ToNullable<int>(); }
            set { base["IdVehicle"] = value; }
        }

        public Nullable<int> IdDuePromotionReward
        {
            get { return base["IdDuePromotionReward"].ToNullable<int>(); }
            set { base["IdDuePromotionReward"] = value; }
        }

        /// <summary>
        /// Boolean flags are written to the indexer as 1 or 0, and converted back with ToBoolean on
        /// read.
        /// </summary>
        public Boolean FlPrinted
        {
            get { return base["FlPrinted"].ToBoolean(); }
            set { base["FlPrinted"] = (value) ? 1 : 0; }
        }

        public Boolean FlDiscountNotSpread
        {
            get { return base["FlDiscountNotSpread"].ToBoolean(); }
            set { base["FlDiscountNotSpread"] = (value) ? 1 : 0; }
        }

        /// <summary>
        /// Backed by the VrFlSent key, not FlSent. The queries in this class filter on the matching
        /// VR_FL_SENT column being 0.
        /// </summary>
        public Boolean FlSent
        {
            get { return base["VrFlSent"].ToBoolean(); }
            set { base["VrFlSent"] = (value) ? 1 : 0; }
        }

        /// <summary>
        /// Backed by the VrMtUnclosedAmount key. CreateInstanceFromOrderHeader starts it at
        /// MtTotalAmount, and CalculateReturnInvoice sets it to MtTotalAmountSpread.
        /// </summary>
        public Nullable<decimal> MtUnclosedAmount
        {
            get { return base["VrMtUnclosedAmount"].ToNullable<decimal>(); }
            set { base["VrMtUnclosedAmount"] = value; }
        }
        #endregion

        #region DataFunctions
        /// <summary>
        /// Returns every header whose VR_FL_SENT is 0, or an empty list if none match. Each row is
        /// built through the private reader constructor, so the detail lists are still loaded
        /// lazily per header.
        /// </summary>
        public static List<InvoiceHeader> RetrieveAll()
        {
            var list = new List<InvoiceHeader>();

            using (var cmd = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_INVOICE_HEADER WHERE VR_FL_SENT = 0"))
            {
                using (var reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        list.Add(new InvoiceHeader(reader));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Only public way to construct a header. Passing null yields a fresh record initialised
        /// with no data, and any other value goes through GetIt with that id.
        /// </summary>
        public static InvoiceHeader GetInstance(Nullable<int> idInvoice)
        {
            return new InvoiceHeader(idInvoice);
        }

        /// <summary>
        /// Fills the column values from the current row of an open reader. The caller must already
        /// have called Read on it.
        /// </summary>
        private InvoiceHeader(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// The null check decides between an empty new record and one built from an existing id
        /// through GetIt.
        /// </summary>
        private InvoiceHeader(Nullable<int> idInvoice)
        {
            if (idInvoice != null)
                GetIt(idInvoice);
            else
                Initialize(null);
        }

        /// <summary>
        /// Returns the header linked to the order whose status is Invoiced, or null when there is
        /// none. If several rows match, only the first row the reader returns is used.
        /// </summary>
        public static InvoiceHeader RetrieveByOrder(int idOrder)
        {
            InvoiceHeader invoiceHeader = null;

            // The status value is concatenated into the SQL as an integer literal taken from the
            // enum, while the order id is passed as a parameter.
            string q = "select inv.* from ORD_INVOICE_HEADER inv where inv.ID_ORDER=@id_order and inv.ID_INVOICE_STATUS = " + (int)InvoiceStatuses.Invoiced;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "ID_ORDER", DbType.Int32, idOrder);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read())
                        invoiceHeader = new InvoiceHeader(reader);
                }
            }

            return invoiceHeader;
        }

        /// <summary>
        /// Builds an unsaved sales invoice from an order. Header amounts are copied from the order,
        /// not recomputed from the new lines, and nothing is written to the database here.
        /// </summary>
        public static InvoiceHeader CreateInstanceFromOrderHeader(OrderHeader orderHeader)
        {
            // Number of decimal places used when rounding each promotion amount below. It is read
            // from the DECIMAL_DIGITS parameter once per call.
            int digits = APP.Parameter.GetInstance("DECIMAL_DIGITS").MtValue.ToInt32();

            // IdInvoice is null on this instance, so InvoiceDetails returns an empty list that the
            // loop below fills.
            var invoiceHeader = GetInstance(null);
            invoiceHeader.IdAddressDelivery = orderHeader.IdAddressDelivery;
            invoiceHeader.IdCustomer = orderHeader.IdCustomer;
            invoiceHeader.IdCustomerDelivery = orderHeader.IdCustomerDelivery;
            invoiceHeader.IdCustomerDiscount = orderHeader.IdCustomerDiscount;
            invoiceHeader.IdCustomerAgreement = orderHeader.IdCustomerAgreement;
            invoiceHeader.IdDuePromotionReward = orderHeader.IdDuePromotionReward;
            invoiceHeader.IdInvoiceStatus = InvoiceStatuses.Invoiced;
            invoiceHeader.IdInvoiceType = InvoiceTypes.Sales;
            invoiceHeader.IdOrder = orderHeader.IdOrder;
            invoiceHeader.IdWarehouse = orderHeader.IdWarehouse;
            invoiceHeader.MtDueDays = orderHeader.MtDueDays;
            invoiceHeader.FlPrinted = false;
            invoiceHeader.FlDiscountNotSpread = orderHeader.FlDiscountNotSpread;

            invoiceHeader.MtAmountGross = orderHeader.MtAmountGross;
            invoiceHeader.MtAmountGrossSpread = orderHeader.MtAmountGrossSpread;
            invoiceHeader.MtDiscountCustomer = orderHeader.MtDiscountCustomer;
            invoiceHeader.MtDiscountPromotion = orderHeader.MtDiscountPromotion;
            invoiceHeader.MtPrinterDiscount2 = orderHeader.MtPrinterDiscount2;
            invoiceHeader.MtPrinterDiscount3 = orderHeader.MtPrinterDiscount3;
            invoiceHeader.MtDiscountTotal = orderHeader.MtDiscountTotal;
            invoiceHeader.MtNetAmount = orderHeader.MtNetAmount;
            invoiceHeader.MtTaxAmount = orderHeader.MtTaxAmount;
            invoiceHeader.MtTaxAmountSpread = orderHeader.MtTaxAmountSpread;
            invoiceHeader.MtTotalAmount = orderHeader.MtTotalAmount;
            invoiceHeader.MtTotalAmountSpread = orderHeader.MtTotalAmountSpread;
            // Has to come after MtTotalAmount is assigned, because it reads the value just copied
            // from the order.
            invoiceHeader.MtUnclosedAmount = invoiceHeader.MtTotalAmount;
            invoiceHeader.MtDepositCredit = orderHeader.MtDepositCredit;
            invoiceHeader.MtDepositDebit = orderHeader.MtDepositDebit;

            InvoiceDetail invoiceDetail = null;
            InvoiceDetailPromo invoiceDetailPromo = null;

            // Only order lines flagged Valid become invoice lines.
            var orderDetails = orderHeader.OrderDetails.Where(e => e.Valid).ToList();
            foreach (var orderDetail in orderDetails)
            {
                invoiceDetail = InvoiceDetail.GetInstance(null);
                invoiceDetail.IdCurrency = orderDetail.IdCurrency;
                invoiceDetail.IdOrderDetail = orderDetail.IdOrderDetail;
                invoiceDetail.IdOrderDetailType = orderDetail.IdOrderDetailType.ToInt16();
                if (orderDetail.IdReturnReason != null)
                    invoiceDetail.IdReturnReason = orderDetail.IdReturnReason;
                invoiceDetail.IdProduct = orderDetail.IdProduct;
                invoiceDetail.IdProductType = orderDetail.IdProductType;
                invoiceDetail.IdRecipeProduction = orderDetail.IdRecipeProduction;
                invoiceDetail.DsProduct = orderDetail.DsProduct;
                invoiceDetail.DsProductNo = orderDetail.DsProductNo;
                invoiceDetail.IdUnit = orderDetail.IdUnit;
                invoiceDetail.MtQuantityShipped = orderDetail.MtQuantity;
                // The billed quantity always starts equal to the shipped quantity. MtPriceGross is
                // then derived from it.
                invoiceDetail.MtQuantityBilled = invoiceDetail.MtQuantityShipped.ToDecimal();
                invoiceDetail.MtQuantitySmall = orderDetail.MtQuantitySmall;
                invoiceDetail.MtWeightNet = orderDetail.MtWeightNet;
                invoiceDetail.MtWeightGross = orderDetail.MtWeightGross;
                invoiceDetail.MtPriceUnit = orderDetail.MtPriceUnit;
                invoiceDetail.MtPriceGross = invoiceDetail.MtQuantityBilled * invoiceDetail.MtPriceUnit;
                // One-to-one return lines keep the order's promotion discount as it is, and no
                // promotion rows are created for them.
                if (invoiceDetail.IdOrderDetailType == OrderDetailTypes.OnetoOneReturn.ToInt16())
                {
                    invoiceDetail.MtDiscountPromotion = orderDetail.MtDiscountPromotion;
                }
                else
                {
                    // Reset to 0 so the loop can accumulate. Each promotion is applied to the
                    // gross price minus the discounts of the promotions before it.
                    invoiceDetail.MtDiscountPromotion = 0;
                    var invoicePromos = orderDetail.Promotions.Where(e => e.Valid).ToList();
                    foreach (var invoicePromo in invoicePromos)
                    {
                        invoiceDetailPromo = InvoiceDetailPromo.GetInstance(null);
                        invoiceDetailPromo.FlFree = invoicePromo.FlFree;
                        invoiceDetailPromo.IdPromotion = invoicePromo.IdPromotion;
                        invoiceDetailPromo.IdPromotionReward = invoicePromo.IdPromotionReward;
                        invoiceDetailPromo.IdPromotionRule = invoicePromo.IdPromotionRule;
                        invoiceDetailPromo.MtCompanyShare = invoicePromo.MtCompanyShare;
                        invoiceDetailPromo.MtMaxDiscountRate = invoicePromo.MtMaxDiscountRate;
                        invoiceDetailPromo.MtPromotionRate = invoicePromo.MtPromotionRate;
                        // Worked example with a gross of 100, rates of 10 and then 5, and 2
                        // digits. The first amount is 100*10/100 = 10.00, making the discount 10.
                        // The second is (100-10)*5/100 = 4.50, making the total discount 14.50.
                        // Because of this, the order of the promotions changes the result.
                        invoiceDetailPromo.MtPromotionAmount = Math.Round(Convert.ToDecimal((((invoiceDetail.MtPriceGross - invoiceDetail.MtDiscountPromotion) as decimal?) * invoiceDetailPromo.MtPromotionRate as decimal?) / 100), digits);
                        invoiceDetail.MtDiscountPromotion = invoiceDetail.MtDiscountPromotion + invoiceDetailPromo.MtPromotionAmount;
                        invoiceDetailPromo.Valid = true;
                        invoiceDetail.Promotions.Add(invoiceDetailPromo);
                        invoiceDetailPromo = null;
                    }
                }
                invoiceDetail.MtDiscountAgentRate = orderDetail.MtDiscountAgentRate;
                invoiceDetail.MtDiscountCustomerCoShare = orderDetail.MtDiscountCustomerCoShare;
                invoiceDetail.MtDiscountCustomerRate = orderDetail.MtDiscountCustomerRate;
                invoiceDetail.MtDiscountGiroBonusRate = orderDetail.MtDiscountGiroBonusRate;
                invoiceDetail.MtDiscountSellWinRate = orderDetail.MtDiscountSellWinRate;
                invoiceDetail.MtSequence = orderDetail.MtSequence;
                invoiceDetail.MtTaxRate = orderDetail.MtTaxRate;

                // Calculate runs only after every rate, including the tax rate, has been copied.
                // Moving it earlier would make it calculate with values that are not set yet.
                invoiceDetail.Calculate();
                invoiceDetail.Valid = true;
                // Lines whose billed quantity is zero or negative are built but not added to the
                // invoice.
                if (invoiceDetail.MtQuantityBilled > 0)
                    invoiceHeader.InvoiceDetails.Add(invoiceDetail);
                invoiceDetail = null;
            }
            return invoiceHeader;
        }

        /// <summary>
        /// Rebuilds the header totals from the valid detail rows, sorting each line by product type
        /// and line type. All amounts are accumulated in locals that shadow the properties, so the
        /// final assignments need the explicit this prefix.
        /// </summary>
        public void CalculateSalesInvoice_NOT_USED()
        {
            var MtAmountGross = new decimal(0);
            var MtDiscountCustomer = new decimal(0);
            var MtDiscountPromotion = new decimal(0);
            var MtPrinterDiscount2 = new decimal(0);
            var MtPrinterDiscount3 = new decimal(0);
            var MtDepositDebit = new decimal(0);
            var MtDepositCredit = new decimal(0);
            var MtDiscountTotal = new decimal(0);
            var MtNetAmount = new decimal(0);
            var MtTaxAmount = new decimal(0);
            var MtTotalAmount = new decimal(0);

            foreach (var invoiceDetail in InvoiceDetails)
            {
                if (invoiceDetail.Valid)
                {
                    switch (invoiceDetail.IdProductType)
                    {
                        case PRD.ProductTypes.Standard:
                        case PRD.ProductTypes.Reciped:
                            // Normal, free-of-charge and one-to-one return lines add to the gross
                            // and both discount totals. Each .Value throws
                            // InvalidOperationException if that detail's discount is null.
                            if (invoiceDetail.IdOrderDetailType == OrderDetailTypes.Normal.ToInt16() ||
                                invoiceDetail.IdOrderDetailType == OrderDetailTypes.FreeOfCharge.ToInt16()
                                || invoiceDetail.IdOrderDetailType == OrderDetailTypes.OnetoOneReturn.ToInt16())
                            {
                                MtAmountGross += invoiceDetail.MtPriceGross;
                                MtDiscountCustomer += invoiceDetail.MtDiscountCustomerAmount.Value;
                                MtDiscountPromotion += invoiceDetail.MtDiscountPromotion.Value;
                            }

                            // Return lines add the absolute net price to printer discount 2. A
                            // one-to-one return line matches both this test and the one above, so
                            // it is counted in both places.
                            if (invoiceDetail.IdOrderDetailType == OrderDetailTypes.ProductReturn.ToInt16()
                                || invoiceDetail.IdOrderDetailType == OrderDetailTypes.OnetoOneReturn.ToInt16())
                            {
                                MtPrinterDiscount2 += Math.Abs(Convert.ToDecimal(invoiceDetail.MtPriceNet));
                            }

                            // Reciped products also add a fixed amount to the deposit totals. It
                            // goes to credit when the line gross is negative and to debit
                            // otherwise.
                            if (invoiceDetail.IdProductType == PRD.ProductTypes.Reciped)
                            {
                                if (invoiceDetail.MtPriceGross < 0)
                                    MtDepositCredit += Convert.ToDecimal((2));
                                else
                                    MtDepositDebit += Convert.ToDecimal((2));
                            }
                            break;
                        // Deposit lines affect only the deposit totals. A negative gross is
                        // negated, so credit is accumulated as a positive number, for example -12
                        // adds 12 to credit.
                        case PRD.ProductTypes.Deposit:
                            if (invoiceDetail.MtPriceGross < 0)
                                MtDepositCredit += invoiceDetail.MtPriceGross * -1;
                            else
                                MtDepositDebit += invoiceDetail.MtPriceGross;
                            break;
                        // Coupons always add their absolute net price to printer discount 3.
                        // Service lines add to it when their gross is negative and to the sales
                        // totals when it is positive. A service line with a gross of zero adds to
                        // neither.
                        case PRD.ProductTypes.Coupon:
                        case PRD.ProductTypes.ServiceGiven:
                            if (invoiceDetail.IdProductType == PRD.ProductTypes.Coupon || (invoiceDetail.IdProductType == PRD.ProductTypes.ServiceGiven && invoiceDetail.MtPriceGross < 0))
                            {
                                MtPrinterDiscount3 += Math.Abs(Convert.ToDecimal(invoiceDetail.MtPriceNet));
                            }
                            if (invoiceDetail.IdProductType == PRD.ProductTypes.ServiceGiven && invoiceDetail.MtPriceGross > 0)
                            {
                                MtAmountGross += invoiceDetail.MtPriceGross;
                                MtDiscountCustomer += invoiceDetail.MtDiscountCustomerAmount.Value;
                                MtDiscountPromotion += invoiceDetail.MtDiscountPromotion.Value;
                            }
                            break;
                    }
                    // Tax is summed for every valid line, whatever its product type or line type.
                    MtTaxAmount += invoiceDetail.MtTaxAmount;
                }
            }

            // Net is computed from the unrounded discount sum, while the stored discount fields
            // are rounded separately to 2 places. The stored net can therefore differ slightly
            // from gross minus the stored MtDiscountTotal.
            MtDiscountTotal = MtDiscountPromotion + MtDiscountCustomer + MtPrinterDiscount2 + MtPrinterDiscount3;
            MtNetAmount = MtAmountGross - MtDiscountTotal;
            MtTaxAmount = Math.Round(MtTaxAmount, 2);
            MtTotalAmount = MtNetAmount + MtTaxAmount;
            this.MtAmountGross = MtAmountGross;
            this.MtDiscountCustomer = Math.Round(MtDiscountCustomer, 2);
            this.MtDiscountPromotion = Math.Round(MtDiscountPromotion, 2);
            this.MtPrinterDiscount2 = Math.Round(MtPrinterDiscount2, 2);
            this.MtPrinterDiscount3 = Math.Round(MtPrinterDiscount3, 2);
            this.MtDiscountTotal = Math.Round(MtDiscountTotal, 2);
            this.MtNetAmount = MtNetAmount;
            this.MtTaxAmount = MtTaxAmount;
            this.MtTotalAmount = MtTotalAmount;
            this.MtDepositCredit = MtDepositCredit;
            this.MtDepositDebit = MtDepositDebit;
        }

        /// <summary>
        /// Recomputes the header totals from the valid detail rows and then distributes the total
        /// discount over those lines. The printer discounts and deposits are set to 0.
        /// </summary>
        public void CalculateReturnInvoice()
        {
            var MtAmountGross = new decimal(0);
            var MtDiscountCustomer = new decimal(0);
            var MtDiscountPromotion = new decimal(0);
            var MtDiscountTotal = new decimal(0);
            var MtNetAmount = new decimal(0);
            var MtTaxAmount = new decimal(0);
            var MtTotalAmount = new decimal(0);

            // This filtered list is used by both loops and the final sums below, so lines not
            // flagged Valid are left out of every total.
            var invoiceDetails = InvoiceDetails.Where(e => e.Valid).ToList();
            foreach (var invoiceDetail in invoiceDetails)
            {
                MtAmountGross += invoiceDetail.MtPriceGross;
                MtDiscountCustomer += invoiceDetail.MtDiscountCustomerAmount.Value;
                MtDiscountPromotion += invoiceDetail.MtDiscountPromotion.Value;
                MtDiscountTotal += invoiceDetail.MtDiscountTotal;
                MtNetAmount += invoiceDetail.MtPriceNet;
                MtTaxAmount += invoiceDetail.MtTaxAmount;
            }
            // Gross, discounts and net are rounded to 2 places. The tax sum is not rounded before
            // it is added to the total.
            MtAmountGross = Math.Round(MtAmountGross, 2);
            MtDiscountCustomer = Math.Round(MtDiscountCustomer, 2);
            MtDiscountPromotion = Math.Round(MtDiscountPromotion, 2);
            MtDiscountTotal = Math.Round(MtDiscountTotal, 2);
            MtNetAmount = Math.Round(MtNetAmount, 2);
            MtTotalAmount = MtNetAmount + MtTaxAmount;
            this.MtAmountGross = MtAmountGross;
            this.MtDiscountCustomer = MtDiscountCustomer;
            this.MtDiscountPromotion = MtDiscountPromotion;
            this.MtPrinterDiscount2 = 0;
            this.MtPrinterDiscount3 = 0;
            this.MtDiscountTotal = MtDiscountTotal;
            this.MtNetAmount = MtNetAmount;
            this.MtTaxAmount = MtTaxAmount;
            this.MtTotalAmount = MtTotalAmount;
            this.MtDepositCredit = 0;
            this.MtDepositDebit = 0;
            
            //fiyatlarin dagitilmasi
            foreach (var invoiceDetail in invoiceDetails)
            {
                // With FlDiscountNotSpread set, the spread prices simply repeat the original
                // prices.
                if (FlDiscountNotSpread)
                {
                    invoiceDetail.MtPriceUnitSpread = invoiceDetail.MtPriceUnit;
                    invoiceDetail.MtPriceGrossSpread = invoiceDetail.MtPriceGross;
                }
                else
                {
                    // Each line takes a share of the total discount in proportion to its gross.
                    // Example: header gross 200, discount 20, line gross 50 with quantity 5 gives
                    // 50 - 20*50/200 = 45, and 45/5 = 9.00 as the unit price. MtAmountGross and
                    // the billed quantity must be non-zero, because decimal division by zero
                    // throws.
                    invoiceDetail.MtPriceUnitSpread = Math.Round((invoiceDetail.MtPriceGross - (MtDiscountTotal * invoiceDetail.MtPriceGross / MtAmountGross)) / (invoiceDetail.MtQuantityBilled), 2);
                    // Rebuilt from the rounded unit price, so the spread gross lines can sum to a
                    // value slightly different from gross minus discount.
                    invoiceDetail.MtPriceGrossSpread = invoiceDetail.MtPriceUnitSpread * invoiceDetail.MtQuantityBilled;
                }
                // Math.Round rounds half to even by default. The tiny added value pushes exact
                // midpoints upward instead. Example: 0.25 at 10% gives 0.025, which would round to
                // 0.02, but with the nudge it rounds to 0.03.
                invoiceDetail.MtTaxAmountSpread = Math.Round(((invoiceDetail.MtPriceGrossSpread + (0.0000001).ToDecimal()) * invoiceDetail.MtTaxRate / 100), 2);
            }
            this.MtAmountGrossSpread = invoiceDetails.Sum(e => e.MtPriceGrossSpread);
            // Without spreading, the header keeps the unspread tax and total. With spreading, the
            // total is rebuilt from the spread gross and spread tax.
            if (FlDiscountNotSpread)
            {
                this.MtTaxAmountSpread = invoiceDetails.Sum(e => e.MtTaxAmount);
                this.MtTotalAmountSpread = this.MtTotalAmount;
            }
            else
            {
                this.MtTaxAmountSpread = invoiceDetails.Sum(e => e.MtTaxAmountSpread);
                this.MtTotalAmountSpread = this.MtAmountGrossSpread + this.MtTaxAmountSpread;
            }
            // The amount left open on the invoice follows the spread total in both branches.
            this.MtUnclosedAmount = this.MtTotalAmountSpread;
        }
        
        //iade malzeme yönetimi 
        
        public static List<CustomerReturnDocuments> RetrieveReturnsByCustomer(int idCustomer)
        {
            // Lists the unsent return invoices delivered to the customer whose status is not
            // Cancelled, each with the customer's title joined from CUS_CUSTOMER.
            var list = new List<CustomerReturnDocuments>();

            string q = "select inv.ID_INVOICE, cus.DS_TITLE, inv.MT_TOTAL_AMOUNT, inv.VR_FL_SENT" +
                       " from CUS_CUSTOMER cus, ORD_INVOICE_HEADER inv" +
                       " where inv.VR_FL_SENT=0 and inv.ID_INVOICE_TYPE=" + (int)InvoiceTypes.ReturnReceived +
                       " and inv.ID_CUSTOMER_DELIVERY=@id_customer and cus.ID_CUSTOMER=inv.ID_CUSTOMER_DELIVERY" +
                       " and inv.ID_INVOICE_STATUS <> " + (int)InvoiceStatuses.Cancelled;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        list.Add(new CustomerReturnDocuments((int?)Convert.ToInt32(reader["ID_INVOICE"]),
                                                                reader["DS_TITLE"].ToString(),
                                                                Convert.ToDecimal(reader["MT_TOTAL_AMOUNT"]),
                                                                reader["VR_FL_SENT"].ToBoolean()));
                    }
                }
            }

            // An entry with a null id and a fixed title is always inserted at position 0, even
            // when the query returns no rows. It is the only entry whose id is null.
            list.Insert(0, new CustomerReturnDocuments(null, "Yeni İade", 0, false));
            return list;
        }

        /// <summary>
        /// Combines unsent sales invoices, chain-store waybills and posted account transactions
        /// into one list for bulk printing. Each row is tagged with a fixed text in
        /// DS_DOCUMENT_TYPE that tells its source.
        /// </summary>
        public static List<BulkInvoiceList> RetrieveAllForBulkPrint()
        {
            var list = new List<BulkInvoiceList>();

            StringBuilder qBuilder = new StringBuilder();
            qBuilder.Append("select inv.ID_INVOICE, inv.DS_INVOICE_SERIAL DS_SERIAL, inv.DS_INVOICE_SEQUENCE DS_SEQUENCE, cus.DS_TITLE, 'Fat' DS_DOCUMENT_TYPE" +
                                 " from CUS_CUSTOMER cus, ORD_INVOICE_HEADER inv" +
                                 " where inv.VR_FL_SENT=0 and inv.ID_INVOICE_TYPE=" + (int)InvoiceTypes.Sales +
                                 " and cus.ID_CUSTOMER=inv.ID_CUSTOMER_DELIVERY" +
                                 " and inv.ID_INVOICE_STATUS <> " + (int)InvoiceStatuses.Cancelled);
            // UNION takes its column names from the first SELECT, so the waybill and transaction
            // ids are also read from ID_INVOICE below. UNION also drops exact duplicate rows
            // across the three queries.
            qBuilder.Append(" UNION ");
            qBuilder.Append("select way.ID_WAYBILL, way.DS_WAYBILL_SERIAL DS_SERIAL, way.DS_WAYBILL_SEQUENCE DS_SEQUENCE, cus.DS_TITLE, 'İrs' DS_DOCUMENT_TYPE" +
                                " from CUS_CUSTOMER cus, ORD_WAYBILL_HEADER way" +
                                " where way.VR_FL_SENT=0 and way.ID_WAYBILL_TYPE=" + (int)WaybillTypes.ChainStore +
                                " and cus.ID_CUSTOMER=way.ID_CUSTOMER_DELIVERY" +
                                " and way.ID_WAYBILL_STATUS <> " + (int)WaybillStatuses.Cancelled);
            qBuilder.Append(" UNION ");
            qBuilder.Append("select acc.ID_TRANSACTION, acc.DS_DOC_SERIAL DS_SERIAL, acc.DS_DOC_SEQUENCE DS_SEQUENCE, cus.DS_TITLE, 'Tah' DS_DOCUMENT_TYPE" +
                            " from CUS_CUSTOMER cus, ACC_TRANSACTION acc" +
                            " where acc.VR_FL_SENT=0" +
                            " and cus.ID_CUSTOMER=acc.ID_CUSTOMER_BRANCH" +
                            " and acc.ID_TRANSACTION_STATUS = " + (int)ACC.TransactionStatuses.Posted);
           
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(qBuilder.ToString()))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Ids from the three tables can share values, so only the document type
                        // column tells apart rows that have the same id.
                        list.Add(new BulkInvoiceList(Convert.ToInt32(reader["ID_INVOICE"]),
                                                                reader["DS_TITLE"].ToString(),
                                                                reader["DS_SERIAL"].ToString(),
                                                                reader["DS_SEQUENCE"].ToString(),
                                                                reader["DS_DOCUMENT_TYPE"].ToString()
                                                                ));
                    }
                }
            }
            return list;
        }

        #endregion

        #region Helpers
        /// <summary>
        /// Held in an ordinary field, not in the column indexer, so it is not part of the row data.
        /// </summary>
        private long _PageCount;
        public long PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; }
        }

        /// <summary>
        /// Joins serial and sequence with a hyphen, for example "A" and "123" give "A-123". An
        /// empty serial still yields the hyphen.
        /// </summary>
        public string DsInvoiceNo
        {
            get
            {
                return string.Format("{0}-{1}", DsInvoiceSerial, DsInvoiceSequence);
            }
        }

        /// <summary>
        /// Plain holder with no lazy load. It stays null until a caller assigns it.
        /// </summary>
        private CUS.Customer _customer;
        public CUS.Customer Customer
        {
            get { return _customer; }
            set { _customer = value; }
        }

        private CUS.Customer _deliveryCustomer;
        /// <summary>
        /// Loaded by IdCustomerDelivery on first read and then cached. Changing IdCustomerDelivery
        /// afterwards does not refresh the cached customer.
        /// </summary>
        public CUS.Customer CustomerDelivered
        {
            get
            {
                if (_deliveryCustomer == null)
                {
                    _deliveryCustomer = CUS.Customer.GetInstance(IdCustomerDelivery);
                }
                return _deliveryCustomer;
            }
        }

        private List<InvoiceDetail> _InvoiceDetails;
        /// <summary>
        /// Loads the detail rows for IdInvoice on first read, or starts an empty list when there is
        /// no id. Setting null makes the next read load again.
        /// </summary>
        public List<InvoiceDetail> InvoiceDetails
        {
            get
            {
                if (_InvoiceDetails == null)
                {
                    if (IdInvoice != null)
                        _InvoiceDetails = InvoiceDetail.RetrieveAll(IdInvoice);
                    else
                        _InvoiceDetails = new List<InvoiceDetail>();
                }
                return _InvoiceDetails;
            }
            set
            {
                _InvoiceDetails = value;
            }
        }

        private List<InvoiceBonus> _InvoiceBonuses;
        /// <summary>
        /// Follows the same lazy, cached pattern as InvoiceDetails, for the bonus rows.
        /// </summary>
        public List<InvoiceBonus> InvoiceBonuses
        {
            get
            {
                if (_InvoiceBonuses == null)
                {
                    if (IdInvoice != null)
                        _InvoiceBonuses = InvoiceBonus.RetrieveAll(IdInvoice);
                    else
                        _InvoiceBonuses = new List<InvoiceBonus>();
                }
                return _InvoiceBonuses;
            }
            set
            {
                _InvoiceBonuses = value;
            }
        }

        private List<InvoiceDetail> _printableInvoiceDetails;
        /// <summary>
        /// Read-only and cached in its own field, separate from InvoiceDetails. Edits made to
        /// InvoiceDetails are therefore not reflected here once this list has been loaded.
        /// </summary>
        public List<InvoiceDetail> PrintableInvoiceDetails
        {
            get
            {
                if (_printableInvoiceDetails == null)
                {
                    if (IdInvoice != null)
                        _printableInvoiceDetails = InvoiceDetail.RetrieveAllForPrint(IdInvoice.Value);
                    else
                        _printableInvoiceDetails = new List<InvoiceDetail>();
                }
                return _printableInvoiceDetails;
            }
        }
        public string InvoiceTotalToText
        {
            get
            {
                // The whole total goes to NumberToText first. The second call gets the fractional
                // part times 100, for example 12.34 gives (12.34 - 12) * 100 = 34.00.
                return Utils.NumberToText(this.MtTotalAmount) + "TL," + Utils.NumberToText((this.MtTotalAmount - Math.Truncate(this.MtTotalAmount)) * 100) + "Kr.";
            }
        }

        /// <summary>
        /// Spread total plus deposit debit minus deposit credit, with a null deposit counted as 0.
        /// Example: 118 + 5 - 2 = 121.
        /// </summary>
        public decimal MtAmountPayable
        {
            get
            {
                decimal amountAccounted = new decimal(0);
                decimal MtDepositDebit = new decimal(0);
                decimal MtDepositCredit = new decimal(0);

                amountAccounted = this.MtTotalAmountSpread;

                if (this.MtDepositDebit != null)
                {
                    MtDepositDebit = (decimal)this.MtDepositDebit;
                }
                if (this.MtDepositCredit != null)
                {
                    MtDepositCredit = (decimal)this.MtDepositCredit;
                }

                return amountAccounted + MtDepositDebit - MtDepositCredit;
            }
        }

        /// <summary>
        /// Issues the update only when the in-memory flag is false. The in-memory FlPrinted is left
        /// unchanged, so a second call on the same object runs the update again.
        /// </summary>
        public void MarkAsPrinted()
        {
            if (!this.FlPrinted)
            {
                string q = "update ORD_INVOICE_HEADER set FL_PRINTED=1 where ID_INVOICE=@id_invoice";
                using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
                {
                    SfaDb.AddInParameter(cmd, "ID_INVOICE", DbType.Int32, this.IdInvoice);
                    SfaDb.ExecuteNonQuery(cmd);
                }
            }
        }

        private List<string> _Messages;
        /// <summary>
        /// Created empty on first read. Assigning null makes the next read create a new empty list.
        /// </summary>
        public List<string> Messages
        {
            get
            {
                if (_Messages == null)
                {
                    _Messages = new List<string>();
                }
                return _Messages;
            }
            set
            {
                _Messages = value;
            }

        }
        #endregion
    }
}
