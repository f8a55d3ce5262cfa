/*
 * Groups plain report structs for customer balances, bonds, transaction summaries, sales by
 * product or customer, stock, price lists, promotions and collections under one class with no
 * state of its own. Each struct carries only public fields and no logic. A default instance
 * therefore has null strings and zero numbers, and its nullable fields have no value.
 */
using System;

namespace REP
{
    public class Structures
    {
        public Structures()
        {
        }

        public struct CustomerBalance
        {
            public int IdCustomer;
            public string DsCustomer;
            public decimal MtBalance;
        }

        public struct Bond
        {
            public string DsChequeNo;
            public DateTime DtDue;
            public decimal MtAmount;
            public decimal MtBalance;
            public string DsCustomer;
        }

        public struct Summary
        {
            public string DsTransaction;
            /// <summary>
            /// A short, so the count holds at most 32767.
            /// </summary>
            public short MtCount;
            public decimal MtAmount;
        }

        public struct SalesByProduct
        {
            public string DsProductNo;
            public string DsProduct;
            public int IdProduct;
            /// <summary>
            /// The numeric quantity; DsQuantity below holds separate text for display, so the two
            /// are set independently.
            /// </summary>
            public decimal MtQuantity;
            public string DsQuantity; //for display purposes
            public decimal MtAmount;
        }

        public struct SalesByCustomer
        {
            public string DsDocNo;
            public DateTime DtSales;
            public decimal MtAmount;
            public string DsCustomer;
        }

        /// <summary>
        /// Like SalesByProduct, it carries the quantity both as text in DsQuantity and as a number
        /// in MtQuantity, next to unit and unit price fields.
        /// </summary>
        public struct StockBalance
        {
            public string DsProductNo;
            public string DsProduct;
            public string DsQuantity;
            public decimal MtAmount;
            public int IdProduct;
            public int IdProductType;
            public short IdUnit;
            public decimal MtUnitPrice;
            public decimal MtQuantity;
        }

        public struct Stock
        {
            public string DsProductNo;
            public string DsProduct;
            /// <summary>
            /// Nullable, so a stock line can have no amount at all, which is distinct from zero.
            /// </summary>
            public decimal? MtAmount;
        }

        public struct PriceList
        {
            public string DsProductNo;
            public string DsProduct;
            public string DsUnit;
            public decimal MtPrice;
        }
        public struct PromotionList
        {
            public string DsPromotionNo;
            public string DsPromotion;
            public DateTime DtValidFrom;
            public DateTime DtValidTo;
            public DateTime DtDeliveryDue;
        }

        public struct Collection
        {
            public string DsDocNo;
            /// <summary>
            /// Nullable, so a collection can be recorded without a date.
            /// </summary>
            public DateTime? DtCollection;
            public string DsCustomer;
            public string DsPaymentType;
            public decimal MtAmount;
       
        }
    }
}
