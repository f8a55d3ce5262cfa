/*
 * Represents one promotion applied to an invoice line, stored in ORD_INVOICE_DETAIL_PROMO, with
 * its values kept in the base class's indexer and converted on read. InvoiceDetail.Promotions
 * loads these through RetrieveAll using the line's id, and InvoiceDetail.Calculate reads
 * MtPromotionRate and writes MtPromotionAmount for each valid one, in list order. Instances come
 * from reader rows through Initialize, from a stored id through GetIt, or start empty when the id
 * is null.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using MobileLibrary;

namespace ORD
{
    [Serializable]
    public class InvoiceDetailPromo : CyrivexDbObject
    {
        public int? IdInvoiceDetailPromo
        {
            get { return Extension.ToNullable<int>(this["IdInvoiceDetailPromo"]); }
            set { this["IdInvoiceDetailPromo"] = value; }
        }

        public int? IdInvoice
        {
            get { return Extension.ToNullable<int>(this["IdInvoice"]); }
            set { this["IdInvoice"] = value; }
        }

        public int? IdInvoiceDetail
        {
            get { return Extension.ToNullable<int>(this["IdInvoiceDetail"]); }
            set { this["IdInvoiceDetail"] = value; }
        }

        public int? IdPromotion
        {
            get { return Extension.ToNullable<int>(this["IdPromotion"]); }
            set { this["IdPromotion"] = value; }
        }

        public int? IdPromotionRule
        {
            get { return Extension.ToNullable<int>(this["IdPromotionRule"]); }
            set { this["IdPromotionRule"] = value; }
        }

        public int? IdPromotionReward
        {
            get { return Extension.ToNullable<int>(this["IdPromotionReward"]); }
            set { this["IdPromotionReward"] = value; }
        }

        /// <summary>
        /// InvoiceDetail.Calculate treats this as a percentage of the amount left after earlier
        /// promotions. A null rate yields an amount of zero there.
        /// </summary>
        public decimal? MtPromotionRate
        {
            get { return Extension.ToNullable<decimal>(this["MtPromotionRate"]); }
            set { this["MtPromotionRate"] = value; }
        }

        /// <summary>
        /// InvoiceDetail.Calculate overwrites this on each run, so a stored value holds only until
        /// the line is recalculated.
        /// </summary>
        public decimal? MtPromotionAmount
        {
            get { return Extension.ToNullable<decimal>(this["MtPromotionAmount"]); }
            set { this["MtPromotionAmount"] = value; }
        }

        public decimal? MtCompanyShare
        {
            get { return Extension.ToNullable<decimal>(this["MtCompanyShare"]); }
            set { this["MtCompanyShare"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0 and read back as a bool through Extension.ToBoolean.
        /// </summary>
        public bool FlFree
        {
            get { return Extension.ToBoolean(this["FlFree"]); }
            set { this["FlFree"] = value ? 1 : 0; }
        }

        public decimal? MtMaxDiscountRate
        {
            get { return Extension.ToNullable<decimal>(this["MtMaxDiscountRate"]); }
            set { this["MtMaxDiscountRate"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0. RetrieveAll returns only rows with 1, and InvoiceDetail skips invalid
        /// promotions when it calculates and when it builds its summary text.
        /// </summary>
        public bool Valid
        {
            get { return Extension.ToBoolean(this["Valid"]); }
            set { this["Valid"] = value ? 1 : 0; }
        }

        /// <summary>
        /// With a null idInvoiceDetail, the query returns every valid promotion of every invoice
        /// line. With a value, the query is narrowed to that line.
        /// </summary>
        public static List<InvoiceDetailPromo> RetrieveAll(int? idInvoiceDetail = null)
        {
            List<InvoiceDetailPromo> promotions = new List<InvoiceDetailPromo>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_INVOICE_DETAIL_PROMO WHERE VALID = 1"))
            {
                if (idInvoiceDetail.HasValue)
                {
                    // The filter text is appended before the reader runs, and AddInParameter
                    // supplies the value for the @ID_INVOICE_DETAIL placeholder.
                    command.CommandText += " AND ID_INVOICE_DETAIL = @ID_INVOICE_DETAIL";
                    SfaDb.AddInParameter(command, "ID_INVOICE_DETAIL", DbType.Int32, idInvoiceDetail);
                }

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                        promotions.Add(new InvoiceDetailPromo(reader));
                }
            }

            return promotions;
        }

        /// <summary>
        /// A null id produces a new promotion initialized with Initialize(null). A value loads the
        /// stored row through GetIt.
        /// </summary>
        public static InvoiceDetailPromo GetInstance(long? idInvoiceDetailPromo)
        {
            return new InvoiceDetailPromo(idInvoiceDetailPromo);
        }

        private InvoiceDetailPromo(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private InvoiceDetailPromo(long? idInvoiceDetailPromo)
        {
            if (idInvoiceDetailPromo.HasValue)
                GetIt(idInvoiceDetailPromo);
            else
                Initialize(null);
        }
    }
}
