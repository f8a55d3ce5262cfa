/*
 * Maps one ORD_ORDER_HEADER row onto typed properties through the base class's string-keyed
 * indexer, and adds static queries over the local SQLite order, invoice, product and stock tables.
 * Instances come from GetInstance, GetInstanceByCustomer or RetrieveAll. Detail lines, customers
 * and the message list load lazily and are cached in private fields. CalculateHeader reads the
 * valid detail lines, writes the header totals, then spreads the order discount back onto each
 * line and sums those spread values into the header. It must therefore run after details change
 * and before the spread totals or MtAmountPayable are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Mono.Data.Sqlite;

using MobileLibrary;
using ACC;
using ORD;
using CUS;
using PRD;

namespace ORD
{
    [Serializable]
    public class OrderHeader : CyrivexDbObject
    {
        #region Column definitions
        /// <summary>
        /// Null for a header built without a row; OrderDetails and CheckStockAvailability both key
        /// on this value.
        /// </summary>
        public Int32? IdOrder
        {
            get { return (Int32?)this["IdOrder"].ToNullable<Int32>(); }
            set { this["IdOrder"] = value; }
        }

        public Int32? IdCustomer
        {
            get { return (Int32?)this["IdCustomer"].ToNullable<Int32>(); }
            set { this["IdCustomer"] = value; }
        }

        /// <summary>
        /// The order lookups in this class (GetInstanceByCustomer, RetrieveByCustomer,
        /// CustomerHasOpenOrders) match the customer against this delivery column, not IdCustomer.
        /// </summary>
        public Int32? IdCustomerDelivery
        {
            get { return (Int32?)this["IdCustomerDelivery"].ToNullable<Int32>(); }
            set { this["IdCustomerDelivery"] = value; }
        }

        public Int32? IdRoute
        {
            get { return (Int32?)this["IdRoute"].ToNullable<Int32>(); }
            set { this["IdRoute"] = value; }
        }

        public Int32? IdWarehouse
        {
            get { return (Int32?)this["IdWarehouse"].ToNullable<Int32>(); }
            set { this["IdWarehouse"] = value; }
        }

        public PaymentTypes IdPaymentType
        {
            get { return this["IdPaymentType"].ObjectToEnum<PaymentTypes>(); }
            set { this["IdPaymentType"] = value; }
        }

        public Int32? IdAddressDelivery
        {
            get { return (Int32?)this["IdAddressDelivery"].ToNullable<Int32>(); }
            set { this["IdAddressDelivery"] = value; }
        }

        public Int32? IdCustomerAgreement
        {
            get { return (Int32?)this["IdCustomerAgreement"].ToNullable<Int32>(); }
            set { this["IdCustomerAgreement"] = value; }
        }

        public Int32? IdCustomerDiscount
        {
            get { return (Int32?)this["IdCustomerDiscount"].ToNullable<Int32>(); }
            set { this["IdCustomerDiscount"] = value; }
        }

        public Int32? IdDuePromotionReward
        {
            get { return (Int32?)this["IdDuePromotionReward"].ToNullable<Int32>(); }
            set { this["IdDuePromotionReward"] = value; }
        }

        public String DsNote
        {
            get { return this["DsNote"].ToString(); }
            set { this["DsNote"] = value; }
        }

        public Int32? IdGroupCode1
        {
            get { return (Int32?)this["IdGroupCode1"].ToNullable<Int32>(); }
            set { this["IdGroupCode1"] = value; }
        }

        public Int32? IdGroupCode2
        {
            get { return (Int32?)this["IdGroupCode2"].ToNullable<Int32>(); }
            set { this["IdGroupCode2"] = value; }
        }

        public Int32? IdGroupCode3
        {
            get { return (Int32?)this["IdGroupCode3"].ToNullable<Int32>(); }
            set { this["IdGroupCode3"] = value; }
        }

        public Int32? IdGroupCode4
        {
            get { return (Int32?)this["IdGroupCode4"].ToNullable<Int32>(); }
            set { this["IdGroupCode4"] = value; }
        }

        public Int32? IdGroupCode5
        {
            get { return (Int32?)this["IdGroupCode5"].ToNullable<Int32>(); }
            set { this["IdGroupCode5"] = value; }
        }

        public Int16? MtDueDays
        {
            get { return (Int16?)this["MtDueDays"].ToNullable<Int16>(); }
            set { this["MtDueDays"] = value; }
        }

        /// <summary>
        /// Written by CalculateHeader; when unit prices include tax it holds the tax-stripped sum,
        /// and it is the denominator for each line's share of the spread discount.
        /// </summary>
        public Decimal MtAmountGross
        {
            get { return this["MtAmountGross"].ToDecimal(); }
            set { this["MtAmountGross"] = value; }
        }

        /// <summary>
        /// Sum of the lines' MtPriceGrossSpread after CalculateHeader spreads the discount; it can
        /// differ from MtAmountGross minus MtDiscountTotal by rounding cents.
        /// </summary>
        public Decimal MtAmountGrossSpread
        {
            get { return this["MtAmountGrossSpread"].ToDecimal(); }
            set { this["MtAmountGrossSpread"] = value; }
        }

        public Decimal? MtDiscountCustomer
        {
            get { return (Decimal?)this["MtDiscountCustomer"].ToNullable<Decimal>(); }
            set { this["MtDiscountCustomer"] = value; }
        }

        public Decimal? MtDiscountPromotion
        {
            get { return (Decimal?)this["MtDiscountPromotion"].ToNullable<Decimal>(); }
            set { this["MtDiscountPromotion"] = value; }
        }

        /// <summary>
        /// Derived and read-only: whatever part of MtDiscountTotal is not in printer discounts 2
        /// and 3. Convert.ToDecimal turns a null value into 0. Example: total 30, discount 2 of 8
        /// and discount 3 of 2 gives 20, which after CalculateHeader is the customer, agent and
        /// promotion discounts.
        /// </summary>
        public Decimal? MtPrinterDiscount1
        {
            get 
            {
                return Convert.ToDecimal(this.MtDiscountTotal) - (Convert.ToDecimal(this.MtPrinterDiscount2) + Convert.ToDecimal(this.MtPrinterDiscount3));
            }
        }

        public Decimal? MtPrinterDiscount2
        {
            get { return (Decimal?)this["MtPrinterDiscount2"].ToNullable<Decimal>(); }
            set { this["MtPrinterDiscount2"] = value; }
        }

        public Decimal? MtPrinterDiscount3
        {
            get { return (Decimal?)this["MtPrinterDiscount3"].ToNullable<Decimal>(); }
            set { this["MtPrinterDiscount3"] = value; }
        }

        /// <summary>
        /// Set by CalculateHeader to the rounded sum of promotion, customer, agent and both printer
        /// discounts.
        /// </summary>
        public Decimal MtDiscountTotal
        {
            get { return this["MtDiscountTotal"].ToDecimal(); }
            set { this["MtDiscountTotal"] = value; }
        }

        public Decimal MtNetAmount
        {
            get { return this["MtNetAmount"].ToDecimal(); }
            set { this["MtNetAmount"] = value; }
        }

        public Decimal MtTaxAmount
        {
            get { return this["MtTaxAmount"].ToDecimal(); }
            set { this["MtTaxAmount"] = value; }
        }

        /// <summary>
        /// Set by CalculateHeader to the sum of the lines' spread tax, or of their plain tax when
        /// FlDiscountNotSpread is set.
        /// </summary>
        public Decimal MtTaxAmountSpread
        {
            get { return this["MtTaxAmountSpread"].ToDecimal(); }
            set { this["MtTaxAmountSpread"] = value; }
        }

        public Decimal MtTotalAmount
        {
            get { return this["MtTotalAmount"].ToDecimal(); }
            set { this["MtTotalAmount"] = value; }
        }

        /// <summary>
        /// Feeds MtAmountPayable; equals MtTotalAmount when the discount is not spread.
        /// </summary>
        public Decimal MtTotalAmountSpread
        {
            get { return this["MtTotalAmountSpread"].ToDecimal(); }
            set { this["MtTotalAmountSpread"] = value; }
        }

        /// <summary>
        /// Positive deposit line amounts summed by CalculateHeader; added to the payable amount.
        /// </summary>
        public Decimal? MtDepositDebit
        {
            get { return (Decimal?)this["MtDepositDebit"].ToNullable<Decimal>(); }
            set { this["MtDepositDebit"] = value; }
        }

        /// <summary>
        /// Negative deposit line amounts, stored as a positive sum; subtracted from the payable
        /// amount.
        /// </summary>
        public Decimal? MtDepositCredit
        {
            get { return (Decimal?)this["MtDepositCredit"].ToNullable<Decimal>(); }
            set { this["MtDepositCredit"] = value; }
        }

        public OrderStatuses IdOrderStatus
        {
            get { return this["IdOrderStatus"].ObjectToEnum<OrderStatuses>(); }
            set { this["IdOrderStatus"] = value; }
        }

        public DateTime? DtOrder
        {
            get { return (DateTime?)this["DtOrder"].ToNullable<DateTime>(); }
            set { this["DtOrder"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0. When true, CalculateHeader copies each line's plain price into its
        /// spread fields instead of sharing out the discount.
        /// </summary>
        public Boolean FlDiscountNotSpread
        {
            get { return this["FlDiscountNotSpread"].ToBoolean(); }
            set { this["FlDiscountNotSpread"] = value ? 1 : 0; }
        }

        /// <summary>
        /// Backed by the VrFlSent column, stored as 1 or 0; the open-order queries keep only rows
        /// where it is 0.
        /// </summary>
        public Boolean FlSent
        {
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }

        /// <summary>
        /// Backed by VrDsOrderType; RetrieveByCustomer recognises the codes "H", "P" and "A", and
        /// CustomerHasOpenOrders counts only "H".
        /// </summary>
        public String DsOrderType
        {
            get { return this["VrDsOrderType"].ToString(); }
            set { this["VrDsOrderType"] = value; }
        }

        public DateTime DtShipment
        {
            get { return this["DtShipment"].ToDateTime(); }
            set { this["DtShipment"] = value; }
        }

        public String VrDsSignature
        {
            // Convert.ToString yields an empty string rather than null when the column holds no
            // value.
            get { return Convert.ToString(this["VrDsSignature"]); }
            set { this["VrDsSignature"] = value; }
        }

        #endregion

        /// <summary>
        /// Loads every header whose sent flag is 0, one object per row, through the reader
        /// constructor.
        /// </summary>
        public static List<OrderHeader> RetrieveAll()
        {
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(@"SELECT * FROM ORD_ORDER_HEADER WHERE VR_FL_SENT = 0"))
            {
                var orders = new List<OrderHeader>();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        orders.Add(new OrderHeader(reader));
                    }
                }
                return orders;
            }
        }

        /// <summary>
        /// Cache for OrderDetails; stays null until the first read.
        /// </summary>
        private List<OrderDetail> _OrderDetails;

        public List<OrderDetail> OrderDetails
        {
            get 
            {
                // Loads once and then reuses the list, so a later change to IdOrder does not
                // reload it unless the property is set again.
                if (_OrderDetails == null) 
                {
                    if (IdOrder != null){
                        _OrderDetails = OrderDetail.RetrieveAll(IdOrder);
                    }
                    else{
                         // An unsaved header gets an empty list, so CalculateHeader on it writes
                         // zero totals.
                         _OrderDetails = new List<OrderDetail>();
                    }
                }
                return _OrderDetails; 
            }
            set { _OrderDetails = value; }
        }

        private List<String> _Messages;

        /// <summary>
        /// Created empty on first read; the getter never returns null.
        /// </summary>
        public List<String> Messages
        {
            get 
            {
                if (_Messages == null)
                {
                    _Messages = new List<String>();
                }
                return _Messages; 
            }
            set { _Messages = value; }
        }

        /// <summary>
        /// Held only in this field, not in the row indexer, so it is not part of the mapped
        /// columns.
        /// </summary>
        private Decimal _MtTotalAmountPrevious;

        public Decimal MtTotalAmountPrevious
        {
            get { return _MtTotalAmountPrevious; }
            set { _MtTotalAmountPrevious = value; }
        }

        /// <summary>
        /// Spread total plus deposits charged minus deposits returned, floored at zero. Example:
        /// spread total 100, debit 5, credit 120 gives -15, returned as 0.
        /// </summary>
        public Decimal MtAmountPayable
        {
            get
            {
                Decimal payable = 0;
                Decimal deposits = 0;
                Decimal depositsReturned = 0;

                Decimal summ = 0;

                payable = this.MtTotalAmountSpread;
                // A null deposit value counts as zero.
                if (this.MtDepositDebit != null) {
                   deposits = (Decimal)this.MtDepositDebit;
                }
                if (this.MtDepositCredit != null) {
                    depositsReturned = (Decimal)this.MtDepositCredit;
                }
                
                summ= payable + deposits - depositsReturned;

                if (summ < 0)
                    summ = 0;

                return summ;
            
            }
        }

        #region Foreign Key Objects

        /// <summary>
        /// Loaded by IdCustomer on first read and cached; changing IdCustomer afterwards keeps the
        /// old customer until the setter is used.
        /// </summary>
        private Customer _customer;
        public Customer Customer
        {
            get 
            {
                if (_customer == null)
                    _customer = CUS.Customer.GetInstance(this.IdCustomer);
                return _customer;
            }
            set { _customer = value; }
        }

        private Customer _deliveryCustomer;
        /// <summary>
        /// Same lazy caching keyed on IdCustomerDelivery, with no setter to replace it.
        /// </summary>
        public Customer CustomerDelivered
        {
            get
            {
                if (_deliveryCustomer == null)
                    _deliveryCustomer = CUS.Customer.GetInstance(this.IdCustomerDelivery);
                return _deliveryCustomer;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Fills the object from the reader's current row; the caller must already have called
        /// Read.
        /// </summary>
        private OrderHeader(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        /// <summary>
        /// Private; GetInstance is the public way in. A null id yields an empty header via
        /// Initialize(null).
        /// </summary>
        private OrderHeader(Int32? idOrder)
        {
            // Try to retrieve an order with this id (if non null)
            if (idOrder != null)
            {
                this.GetIt(idOrder);
            }
            else
            {
                this.Initialize(null);
            }
        }

        #endregion

        #region Instance Methods
        /// <summary>
        /// The default null argument builds a new, empty header.
        /// </summary>
        public static OrderHeader GetInstance(Int32? idOrder = null)
        {
            return new OrderHeader(idOrder);
        }

        /// <summary>
        /// Returns the first unsent header found for this delivery customer, or a new unsaved
        /// header with status Open when none exists.
        /// </summary>
        public static OrderHeader GetInstanceByCustomer(Int32 idCustomer)
        {
            OrderHeader oh = null;

            // Obtenir la liste des ordres ouverts !!!!!!!!!!!! Mais il ne nous devrait en avoir qu'un seul!!!!!!!!!!!!
            const string SQL_ORD_GET_OPEN_ORDERS = "select * from ord_order_header where id_customer_delivery = @id_customer and vr_fl_sent = 0";
            // The query has no ORDER BY, so when several unsent orders match, which one comes
            // first is not fixed.
            using (SqliteCommand itemCmd = SfaDb.GetSqlStringCommand(SQL_ORD_GET_OPEN_ORDERS))
            {

                SfaDb.AddInParameter(itemCmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader itemReader = SfaDb.ExecuteReader(itemCmd))
                {

                    if (itemReader.Read())
                    {
                        // We'll take the first order of the open list
                        oh = new OrderHeader(itemReader);
                    }
                    else
                    {
                        // This new header is not written to the database here; IdOrder stays null,
                        // so its OrderDetails is empty.
                        oh = OrderHeader.GetInstance(null);
                        oh.IdOrderStatus = OrderStatuses.Open;
                    }
                }
            }
            return oh;
        }

        /// <summary>
        /// Recomputes the header amounts from the valid detail lines, then spreads the order
        /// discount onto each line's spread fields and sums them back into the header. Running it
        /// twice on unchanged lines gives the same result, since every total restarts from zero.
        /// </summary>
        public void CalculateHeader()
        {
            if (this.OrderDetails != null)
            {
                // Lines flagged invalid take no part in any total or in the spreading.
                List<OrderDetail> orderDetails = this.OrderDetails.Where(e => e.Valid == true).ToList();

                Decimal mtAmountGross = 0;  // Gross Taxed
                Decimal mtdiscountCustomer = 0;
                Decimal mtdiscountAgent = 0;
                Decimal mtdiscountPromotion = 0;
                Decimal mtPrinterDiscount2 = 0;
                Decimal mtPrinterDiscount3 = 0;
                Decimal mtDepositDebit = 0;
                Decimal mtDepositCredit = 0;

                Decimal mtdiscountTotal = 0;
                Decimal mtNetAmount = 0;
                Decimal mtTaxAmount = 0;
                Decimal mtTotalAmount = 0;

                foreach (OrderDetail detail in orderDetails)
                {
                    // Product types not listed here (for example Promotion) add nothing to gross,
                    // discounts or deposits, but may still add tax below.
                    switch (detail.IdProductType)
                    {
                        case ProductTypes.Standard:
                        case ProductTypes.Reciped:
                            // Check orderDetailType (normal we add, returns we substract)
                            if ((detail.IdOrderDetailType == OrderDetailTypes.Normal) || (detail.IdOrderDetailType == OrderDetailTypes.FreeOfCharge)
                                || (detail.IdOrderDetailType == OrderDetailTypes.OnetoOneReturn))
                            {
                                // !!!!!!!!!!! If SfaUnitPricesIncludeTax we need to subtract tax from each amount otherwise gross = tax !!!!!!
                                if (!Utils.SfaUnitPricesIncludeTax)
                                {
                                    // Prices exclude tax, so line gross and discounts are summed
                                    // as they are.
                                    mtAmountGross += detail.MtPriceGross;
                                    mtdiscountCustomer += detail.MtDiscountCustomerAmount;
                                    mtdiscountAgent += detail.MtDiscountAgentAmount;
                                    mtdiscountPromotion += detail.MtDiscountPromotion;
                                }
                                else
                                {
                                    //mtPriceGross - (mtPriceGross / (1 + mtTax/100 ) * mtTax/100) [Rounded]
                                    mtAmountGross += detail.MtPriceGross - ((Math.Round(detail.MtPriceGross / (1 + (detail.MtTaxRate / 100)) * detail.MtTaxRate / 100, 2)));
                                    // Each discount is stripped of tax the same way as the gross.
                                    // Example: 119 at a 19% rate gives 119/1.19*0.19 = 19.00,
                                    // leaving 100.00.
                                    mtdiscountCustomer += detail.MtDiscountCustomerAmount - (Math.Round(detail.MtDiscountCustomerAmount / (1 + (detail.MtTaxRate / 100)) * detail.MtTaxRate / 100, 2));
                                    mtdiscountAgent += detail.MtDiscountAgentAmount - (Math.Round(detail.MtDiscountAgentAmount / (1 + (detail.MtTaxRate / 100)) * detail.MtTaxRate / 100, 2));
                                    mtdiscountPromotion += detail.MtDiscountPromotion - (Math.Round(detail.MtDiscountPromotion / (1 + (detail.MtTaxRate / 100)) * detail.MtTaxRate / 100, 2));
                                }
                            }

                            // A one-to-one return was also added to gross above, so its absolute
                            // net value here offsets it in the net amount.
                            if ((detail.IdOrderDetailType == OrderDetailTypes.ProductReturn) || (detail.IdOrderDetailType == OrderDetailTypes.OnetoOneReturn))
                            {
                                mtPrinterDiscount2 += Math.Abs(Convert.ToDecimal(detail.MtPriceNet));
                            }
                            break;
                        // Deposits never enter gross; their sign decides which of the two deposit
                        // totals they land in. Example: a line of -5 adds 5 to the credit.
                        case ProductTypes.Deposit:
                            if (detail.MtPriceGross < 0)
                            {
                                mtDepositCredit += detail.MtPriceGross * -1;
                            }
                            else
                            {
                                mtDepositDebit += detail.MtPriceGross;
                            }
                            break;
                        case ProductTypes.Coupon:
                        // we remove ServiceGiven that are similar to a coupon qty x 0 and discount.
                        case ProductTypes.ServiceGiven:
                            // Every coupon, and a service line with negative gross, adds its
                            // absolute net price to printer discount 3.
                            if (detail.IdProductType == ProductTypes.Coupon || (detail.IdProductType == ProductTypes.ServiceGiven && detail.MtPriceGross < 0))
                            {
                                mtPrinterDiscount3 += Math.Abs(Convert.ToDecimal(detail.MtPriceNet));
                            }
                            // A service line with positive gross is summed like a product line,
                            // with no tax stripping even when prices include tax; a zero-gross
                            // service line adds nothing.
                            if (detail.IdProductType == ProductTypes.ServiceGiven && detail.MtPriceGross > 0)
                            {
                                mtAmountGross += detail.MtPriceGross;
                                mtdiscountCustomer += detail.MtDiscountCustomerAmount;
                                mtdiscountAgent += detail.MtDiscountAgentAmount;
                                mtdiscountPromotion += detail.MtDiscountPromotion;
                            }
                            break;
                    }

                    // Que la valeur du produit ou de la promo...
                    if (detail.IdProductType != ProductTypes.Promotion)
                    {
                        mtTaxAmount += detail.MtTaxAmount;
                    }
                }

                // Both printer discounts are part of the total, so line returns and coupons reduce
                // the net amount.
                mtdiscountTotal = mtdiscountPromotion + mtdiscountCustomer + mtdiscountAgent + mtPrinterDiscount2 + mtPrinterDiscount3;

                mtNetAmount = mtAmountGross - mtdiscountTotal;
                // With tax-exclusive prices, total = gross - discounts + tax. Example: gross 200,
                // discounts 20, tax 36 gives net 180 and total 216.
                mtTotalAmount = mtNetAmount + mtTaxAmount;

                // On met ces commandes ici au cas où il y aurait une erreur pendant le calcul. Ainsi au moins, la commande
                // est créée, on bypass les calculs
                {
                    // Only the discount fields are rounded to two places; gross, net, tax, total
                    // and deposits are stored unrounded.
                    MtAmountGross = mtAmountGross;
                    MtDiscountCustomer = Math.Round(mtdiscountCustomer, 2);
                    MtDiscountPromotion = Math.Round(mtdiscountPromotion, 2);
                    MtPrinterDiscount2 = Math.Round(mtPrinterDiscount2, 2);
                    MtPrinterDiscount3 = Math.Round(mtPrinterDiscount3, 2);
                    MtDiscountTotal = Math.Round(mtdiscountTotal, 2);
                    MtNetAmount = mtNetAmount;
                    MtTaxAmount = mtTaxAmount;
                    MtTotalAmount = mtTotalAmount;
                    MtDepositCredit = mtDepositCredit;
                    MtDepositDebit = mtDepositDebit;
                }



                // Recalculer les prix après la répartition des rabais
                try
                {
                    // With tax-inclusive prices the total is rebuilt from the lines' gross minus
                    // their own discount totals, over all valid lines, and net becomes that total
                    // less the stored tax.
                    if (Utils.SfaUnitPricesIncludeTax)
                    {
                        mtTotalAmount = orderDetails.Sum(e => e.MtPriceGross) - orderDetails.Sum(e => e.MtDiscountTotal);
                        MtTotalAmount = mtTotalAmount;
                        MtNetAmount = MtTotalAmount - MtTaxAmount;
                    }

                    foreach (OrderDetail detail in orderDetails)
                    {
                        // Each line's spread fields are always overwritten, by the plain values or
                        // by the shared-out discount.
                        if (FlDiscountNotSpread)
                        {
                            detail.MtPriceUnitSpread = detail.MtPriceUnit;
                            detail.MtPriceGrossSpread = detail.MtPriceGross;
                        }
                        else
                        {
                            // Spreads the order-level discount over lines in proportion to gross.
                            // Example: line gross 60, order gross 200, discount total 20, quantity
                            // 3 gives (60 - 20*60/200)/3 = 18.00 per unit and a spread gross of
                            // 54. A zero MtAmountGross gives the line no discount share, and a zero
                            // MtQuantity keeps the plain unit price.
                            Decimal spreadShare = MtAmountGross == 0 ? 0 : MtDiscountTotal * detail.MtPriceGross / MtAmountGross;
                            detail.MtPriceUnitSpread = detail.MtQuantity == 0 ? detail.MtPriceUnit : Math.Round((detail.MtPriceGross - spreadShare) / detail.MtQuantity, 2);
                            // The spread gross comes from the rounded unit price, so it can miss
                            // by cents. Example: gross 100, no discount, quantity 3 gives 33.33
                            // per unit and a spread gross of 99.99.
                            detail.MtPriceGrossSpread = detail.MtPriceUnitSpread * detail.MtQuantity;
                        }

                        // The small amount added before rounding moves an exact half-cent up,
                        // because Math.Round on decimals rounds halves to even. Example: 12.50 at
                        // 17% is 2.125, stored as 2.13 instead of 2.12.
                        detail.MtTaxAmountSpread = Math.Round(((detail.MtPriceGrossSpread + Convert.ToDecimal("0.00000001")) * detail.MtTaxRate / 100), 2);
                        if (Utils.SfaUnitPricesIncludeTax)
                        {
                            // Subtract taxes from each line
                            detail.MtTaxAmountSpread = Math.Round(detail.MtPriceGrossSpread / (1 + (detail.MtTaxRate / 100)) * detail.MtTaxRate / 100, 2);
                        }

                    }

                    // The header spread gross is always the sum of the lines' spread gross,
                    // whichever branch filled them.
                    this.MtAmountGrossSpread = orderDetails.Sum(e => e.MtPriceGrossSpread);
                    if (FlDiscountNotSpread)
                    {
                        // With no spreading, the tax is the lines' own tax and the spread total is
                        // the plain total.
                        this.MtTaxAmountSpread = orderDetails.Sum(e => e.MtTaxAmount);
                        this.MtTotalAmountSpread = this.MtTotalAmount;
                    }
                    else
                    {
                        this.MtTaxAmountSpread = orderDetails.Sum(e => e.MtTaxAmountSpread);
                        // Otherwise the spread total is rebuilt from the spread lines, so it
                        // carries their rounding.
                        this.MtTotalAmountSpread = this.MtAmountGrossSpread + MtTaxAmountSpread;
                    }
                }
                catch
                {
                    // Do nothing, the minimum is done to allow the order to send.
                }

            }
            
        }

        /// <summary>
        /// Used for historical purpose but no more used in GALMETRA.
        /// </summary>
        public void CalculateHeader_NOT_USED_IN_GALMETRA()
        {
            // Sums valid lines into the header in one pass, with deposits split by sign as in
            // CalculateHeader. Tax is each line's net times its rate. Every sum is rounded to two
            // places, and the total is the rounded net plus the rounded tax. It writes no spread
            // fields and no printer discounts.
            if (this.OrderDetails != null)
            {
                Decimal mtAmountGross = 0;  // Gross Taxed
                Decimal mtdiscountTotal = 0;
                Decimal mtNetAmount = 0;

                Decimal mtDepositDebit = 0;
                Decimal mtDepositCredit = 0;

                Decimal mtTaxAmount = 0;

                Decimal mtdiscountCustomer = 0;

                Decimal mtdiscountPromotion = 0;

                foreach (OrderDetail detail in this.OrderDetails)
                {
                    if (detail.Valid == true)
                    {
                        if (detail.IdProductType == ProductTypes.Deposit)
                        {
                            if (detail.MtPriceGross < 0)
                            {
                                mtDepositCredit += detail.MtPriceGross * -1;
                            }
                            else
                            {
                                mtDepositDebit += detail.MtPriceGross;
                            }
                        }
                        else
                        {
                            // Every non-deposit line is summed here whatever its product or detail
                            // type, including coupons and returns.
                            mtAmountGross += detail.MtPriceGross;
                            mtdiscountTotal += detail.MtDiscountTotal;
                            mtNetAmount += detail.MtPriceNet;
                            mtTaxAmount += detail.MtPriceNet * detail.MtTaxRate / 100;
                            mtdiscountCustomer += detail.MtDiscountCustomerAmount;
                            mtdiscountPromotion += detail.MtDiscountPromotion;
                        }
                    }
                }

                mtDepositCredit = Math.Round(mtDepositCredit, 2);
                mtDepositDebit = Math.Round(mtDepositDebit, 2);

                mtAmountGross = Math.Round(mtAmountGross, 2);
                mtdiscountTotal = Math.Round(mtdiscountTotal, 2);


                mtNetAmount = Math.Round(mtNetAmount, 2);
                mtTaxAmount = Math.Round(mtTaxAmount, 2);

                mtdiscountCustomer = Math.Round(mtdiscountCustomer, 2);
                mtdiscountPromotion = Math.Round(mtdiscountPromotion, 2);

                this.MtAmountGross = mtAmountGross;

                this.MtDiscountCustomer = mtdiscountCustomer;
                this.MtDiscountPromotion = mtdiscountPromotion;

                this.MtDiscountTotal = mtdiscountTotal;
                this.MtNetAmount = mtNetAmount;
                this.MtTaxAmount = mtTaxAmount;    
                this.MtTotalAmount = mtNetAmount + mtTaxAmount;
                this.MtDepositDebit = mtDepositDebit;
                this.MtDepositCredit = mtDepositCredit;
            }
            
        }
        #endregion

        #region Class Methods

        /// <summary>
        /// Builds the display list of unsent orders for a delivery customer and order type, with a
        /// "new order" entry always placed first.
        /// </summary>
        public static List<CustomerOrders> RetrieveByCustomer(Int32 idCustomer, Boolean isBranchCustomer, String dsOrderType)
        {
            List<CustomerOrders> orders = new List<CustomerOrders>();

            // Excludes headers whose status column equals 5, besides filtering on sent flag,
            // customer and order type; rows come back ordered by customer title.
            const string SQL_GET_ORDERS = @"select ord.ID_ORDER, ord.ID_ORDER_STATUS, cus.DS_TITLE, ord.MT_TOTAL_AMOUNT, ord.VR_FL_SENT from CUS_CUSTOMER cus, ORD_ORDER_HEADER ord where ord.VR_FL_SENT=0 and ord.ID_CUSTOMER_DELIVERY=@id_customer and cus.ID_CUSTOMER=ord.ID_CUSTOMER_DELIVERY and ord.ID_ORDER_STATUS <> 5 and VR_DS_ORDER_TYPE=@DS_ORDER_TYPE order by cus.DS_TITLE";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL_GET_ORDERS))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                SfaDb.AddInParameter(cmd, "DS_ORDER_TYPE", DbType.String, dsOrderType);

                // This initial value is replaced on every row and is never added to the list.
                CustomerOrders co = new CustomerOrders();

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // The title passes through Left(20), and the constructor appends the
                        // amount and home currency because the id is non-null.
                        co = new CustomerOrders(Convert.ToInt32(reader["ID_ORDER"])
                                                , reader["DS_TITLE"].Left(20)                                    
                                                , Convert.ToDecimal(reader["MT_TOTAL_AMOUNT"])
                                                , reader["VR_FL_SENT"].ToBoolean()
                                                );

                        // Invoiced, waybilled and open orders get a status prefix before the
                        // title; any other status is shown without one.
                        if (Convert.ToInt32(reader["ID_ORDER_STATUS"]) == OrderStatuses.Invoiced.ToInt32())
                        {
                            co.DsOrderInfo = "(В) " + co.DsOrderInfo;
                        }
                        else if (Convert.ToInt32(reader["ID_ORDER_STATUS"]) == OrderStatuses.WayBilled.ToInt32())
                        {
                            co.DsOrderInfo = "(W) " + co.DsOrderInfo;
                        }
                        else if (Convert.ToInt32(reader["ID_ORDER_STATUS"]) == OrderStatuses.Open.ToInt32())
                        {
                            co.DsOrderInfo = "(О) " + co.DsOrderInfo;
                        }

                        orders.Add(co);
                    }
                }
            }

            string description = String.Empty;
            // An order type other than the three handled leaves the new entry with an empty
            // description.
            switch (dsOrderType)
            {
                case "H":
                    description = "New Sales";
                    break;

                case "P":
                    description = Localization.Order.NewOrder();
                    break;

                case "A":
                    description = "New Load Request";
                    break;
            }

            // Built with a null id so no amount is appended, then marked with -1 so callers can
            // tell it from a stored order.
            CustomerOrders coNew = new CustomerOrders(null, description, 0, false);
            coNew.IdOrder = -1;

            //Mis en premiere place pour etre plus visible lors de l'affichage (ecran trop petit)
            orders.Insert(0, coNew);
            return orders;
        }

        /// <summary>
        /// True when the delivery customer has at least one unsent, open order of type "H"; other
        /// types and statuses are not counted.
        /// </summary>
        public static Boolean CustomerHasOpenOrders(Int32 idCustomer)
        {
            // The status is concatenated into the SQL as its integer value, while the customer id
            // goes through a parameter.
            string SQL_ORD_GET_OPEN_ORDERS = @"select count(*) from ORD_ORDER_HEADER ord where ord.VR_FL_SENT=0 and ord.VR_DS_ORDER_TYPE='H' and ord.ID_ORDER_STATUS = " + (int)OrderStatuses.Open
                                             + @" and ord.ID_CUSTOMER_DELIVERY = @id_customer ";
            using (SqliteCommand itemCmd = SfaDb.GetSqlStringCommand(SQL_ORD_GET_OPEN_ORDERS))
            {

                SfaDb.AddInParameter(itemCmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                return (Convert.ToInt32(SfaDb.ExecuteScalar(itemCmd)) > 0);
            }
        }

        /// <summary>
        /// Returns one category-and-amount pair per matching row for today, without grouping, so a
        /// category name repeats and callers must add the amounts up themselves.
        /// </summary>
        public static List<KeyValuePair<String, Decimal>> RetrieveTargetStatistics()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select cat.DS_CATEGORY, od.MT_PRICE_NET");
            sbSql.Append(" from");
            sbSql.Append("    ORD_ORDER_HEADER oh, ORD_ORDER_DETAIL od, PRD_PRODUCT prd, PRD_CATEGORY cat");
            sbSql.Append(" where");
            sbSql.Append("    oh.ID_ORDER = od.ID_ORDER");
            // Order lines count from every non-cancelled order dated today, sent or not.
            sbSql.Append("    and od.VALID =1 and oh.ID_ORDER_STATUS <>" + (int)OrderStatuses.Cancelled);
            sbSql.Append("    and prd.ID_PRODUCT = od.ID_PRODUCT ");
            sbSql.Append("    and prd.ID_PRODUCT = od.ID_PRODUCT ");
            sbSql.Append("    and cat.ID_CATEGORY = prd.ID_CATEGORY ");
            sbSql.Append("    and cat.ID_CATEGORY in (1,2) ");
            sbSql.Append("    and oh.DT_ORDER between @DT_FROM and @DT_TO ");
            sbSql.Append(" UNION ALL ");
            // Valid lines of invoiced return-received invoices enter with their net price negated,
            // so returns reduce the category figures.
            sbSql.Append(" select cat.DS_CATEGORY, ind.MT_PRICE_NET * -1 as MT_PRICE_NET");
            sbSql.Append(" from");
            sbSql.Append("    ORD_INVOICE_HEADER inh, ORD_INVOICE_DETAIL ind, PRD_PRODUCT prd, PRD_CATEGORY cat");
            sbSql.Append(" where");
            sbSql.Append("    inh.ID_INVOICE = ind.ID_INVOICE");
            sbSql.Append("    and inh.ID_INVOICE_TYPE = " + (int)InvoiceTypes.ReturnReceived);
            sbSql.Append("    and ind.VALID =1 and inh.ID_INVOICE_STATUS =" + (int)InvoiceStatuses.Invoiced);
            sbSql.Append("    and prd.ID_PRODUCT = ind.ID_PRODUCT ");
            sbSql.Append("    and prd.ID_PRODUCT = ind.ID_PRODUCT ");
            sbSql.Append("    and cat.ID_CATEGORY = prd.ID_CATEGORY ");
            sbSql.Append("    and cat.ID_CATEGORY in (1,2) ");
            sbSql.Append("    and inh.DT_INVOICE between @DT_FROM and @DT_TO ");

            

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sbSql.ToString()))
            {
                SfaDb.AddInParameter(cmd, "DT_FROM", DbType.DateTime, DateTime.Today);
                // The window runs from midnight today to 23:59:59, both ends included by BETWEEN.
                SfaDb.AddInParameter(cmd, "DT_TO", DbType.DateTime, DateTime.Today.AddDays(1).AddSeconds(-1));

                List<KeyValuePair<String, Decimal>> targetStats = new List<KeyValuePair<String, Decimal>>();

                Decimal val = 0;

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // A null price becomes 0 rather than skipping the row.
                        if(!Object.ReferenceEquals(reader["MT_PRICE_NET"], DBNull.Value))
                            val = Convert.ToDecimal(reader["MT_PRICE_NET"]);
                        else
                            val = 0;

                        targetStats.Add(new KeyValuePair<string, decimal>(reader["DS_CATEGORY"].ToString(), val));
                    }
                }
                return targetStats;
            }
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Lists the names of products on this order whose small-unit stock is below the quantity
        /// ordered; an empty list means every counted line is covered.
        /// </summary>
        public List<String> CheckStockAvailability()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select prd.DS_PRODUCT from ");
            sbSql.Append(" (select ");
            // Quantities are summed per product over valid Normal, FreeOfCharge and OnetoOneReturn
            // lines, so a product spread over several lines is checked once against its combined
            // quantity.
            sbSql.Append("     od.ID_PRODUCT, sum(od.VR_MT_QUANTITY_SMALL) qty ");
            sbSql.Append("  from ");
            sbSql.Append("     ord_order_detail od");
            sbSql.Append("  where ");
            sbSql.Append("     od.valid = 1 ");
            sbSql.Append("     and od.ID_ORDER_DETAIL_TYPE in (" + (int)OrderDetailTypes.Normal + ", " + (int)OrderDetailTypes.FreeOfCharge + ", " + (int)OrderDetailTypes.OnetoOneReturn + " )");
            sbSql.Append("     and od.ID_ORDER = @id_order ");
            sbSql.Append("  group by od.ID_PRODUCT) orderdetail, ");
            sbSql.Append("  prd_product_unit sto, prd_product prd ");
            sbSql.Append(" where ");
            sbSql.Append("    sto.ID_PRODUCT = orderdetail.ID_PRODUCT ");
            // Stock is compared only against the product's small-unit row, matching the small-unit
            // quantity summed above.
            sbSql.Append("    and sto.FL_SMALL_UNIT = 1 ");
            sbSql.Append("    and sto.MT_STOCK < orderdetail.qty ");
            sbSql.Append("    and prd.ID_PRODUCT = sto.ID_PRODUCT ");
            // Products flagged for reverse stock, and service products, are never reported.
            sbSql.Append("    and prd.FL_REVERSE_STOCK = 0 ");
            sbSql.Append("    and prd.ID_PRODUCT_TYPE <> " + (int)ProductTypes.ServiceGiven);

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sbSql.ToString()))
            {
                // With a null IdOrder the equality test in SQL matches no rows, so an unsaved
                // header yields an empty list.
                SfaDb.AddInParameter(cmd, "ID_ORDER", DbType.Int32, this.IdOrder);

                List<String> sOutOfStockList = new List<string>();

                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        sOutOfStockList.Add(reader["DS_PRODUCT"].ToString());
                    }
                }
                return sOutOfStockList;
            }
        }

        /// <summary>
        /// Counts the distinct FL_COMPANY_BRAND values among the order's valid lines and converts
        /// that count with ToBoolean; an order with no valid lines gives a count of 0.
        /// </summary>
        public static Boolean CheckForCommissionedDeliveryMatch(Int32 idOrder)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select count(*) FOUND from (");
            sbSql.Append("select ");
            sbSql.Append("    FL_COMPANY_BRAND ");
            sbSql.Append(" from");
            sbSql.Append("    ORD_ORDER_DETAIL detail, PRD_PRODUCT prd, PRD_BRAND brand ");
            sbSql.Append(" where ");
            sbSql.Append("    detail.VALID = 1 and prd.ID_PRODUCT=detail.ID_PRODUCT and brand.ID_BRAND=prd.ID_BRAND ");
            sbSql.Append("    and detail.ID_ORDER = @id_order ");
            sbSql.Append(" group by");
            sbSql.Append("    brand.FL_COMPANY_BRAND ");
            sbSql.Append(") a");

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sbSql.ToString()))
            {
                SfaDb.AddInParameter(cmd, "ID_ORDER", DbType.Int32, idOrder);
                return SfaDb.ExecuteScalar(cmd).ToBoolean();
            }
        }
        #endregion

        /// <summary>
        /// One entry of the order list built by RetrieveByCustomer: an id (null or -1 for the "new"
        /// entry), a display text and a sent flag.
        /// </summary>
        public struct CustomerOrders {

            private Nullable<Int32> _idOrder;

            public Nullable<Int32> IdOrder
            {
                get { return _idOrder; }
                set { _idOrder = value; }
            }

            private String _dsOrderInfo;

            public String DsOrderInfo
            {
                get { return _dsOrderInfo; }
                set { _dsOrderInfo = value; }
            }

            private Boolean _flSent;

            public Boolean FlSent
            {
                get { return _flSent; }
                set { _flSent = value; }
            }

            /// <summary>
            /// The display text starts as the title; only when an id is given are a space, the
            /// amount and the home currency appended. Example: title "Shop" and amount 12.50 give
            /// "Shop 12.50" followed by the currency text.
            /// </summary>
            public CustomerOrders(Nullable<Int32> __idOrder, String __dsCustomerTitle, Decimal __mtAmount, Boolean __flSent) {
                this._idOrder = __idOrder;
                this._dsOrderInfo = __dsCustomerTitle;

                // MTO et ID_ORDER_STATUS sont retournés par les 2 premieres requêtes
                // Mais pas par la requête new order.....
                if (__idOrder != null)
                {
                    this._dsOrderInfo += " " + __mtAmount + Utils.SfaDsHomeCurrency;
                }

                this._flSent = __flSent;
            }

        }
    }
}
