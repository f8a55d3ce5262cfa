/*
 * Holds one promotion applied to an order line, backed by the table ORD_ORDER_DETAIL_PROMO. Each
 * property reads or writes a named column through the inherited indexer and converts it on read.
 * RetrieveAll builds one object per reader row, and GetInstance either hands an id to GetIt or
 * starts a blank record with Initialize(null). An order line's Calculate reads MtMaxDiscountRate
 * and MtPromotionRate from these objects and writes back the capped MtPromotionRate and the
 * computed MtPromotionAmount.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Mono.Data.Sqlite;

using MobileLibrary;

namespace ORD
{
    [Serializable()]
    public class OrderDetailPromo : CyrivexDbObject
    {
        public int? IdOrderDetailPromo
        {
            get { return this["IdOrderDetailPromo"].ToNullable<int>(); }
            set { this["IdOrderDetailPromo"] = value; }
        }

        public int? IdOrder
        {
            get { return this["IdOrder"].ToNullable<int>(); }
            set { this["IdOrder"] = value; }
        }

        public int? IdOrderDetail
        {
            get { return this["IdOrderDetail"].ToNullable<int>(); }
            set { this["IdOrderDetail"] = value; }
        }

        public int? IdPromotion
        {
            get { return this["IdPromotion"].ToNullable<int>(); }
            set { this["IdPromotion"] = value; }
        }

        public int? IdPromotionRule
        {
            get { return this["IdPromotionRule"].ToNullable<int>(); }
            set { this["IdPromotionRule"] = value; }
        }

        public int? IdPromotionReward
        {
            get { return this["IdPromotionReward"].ToNullable<int>(); }
            set { this["IdPromotionReward"] = value; }
        }

        /// <summary>
        /// A percentage. OrderDetail.Calculate may lower it to the room left under the smallest cap
        /// among the line's valid promotions, unless it rounds to 100.
        /// </summary>
        public decimal? MtPromotionRate
        {
            get { return this["MtPromotionRate"].ToNullable<decimal>(); }
            set { this["MtPromotionRate"] = value; }
        }

        public decimal? MtPromotionAmount
        {
            get { return this["MtPromotionAmount"].ToNullable<decimal>(); }
            set { this["MtPromotionAmount"] = value; }
        }

        public decimal? MtCompanyShare
        {
            get { return this["MtCompanyShare"].ToNullable<decimal>(); }
            set { this["MtCompanyShare"] = value; }
        }

        public bool FlFree
        {
            get { return this["FlFree"].ToBoolean(); }
            set { this["FlFree"] = value ? 1 : 0; }
        }

        /// <summary>
        /// The smallest value among an order line's valid promotions becomes the cap in
        /// OrderDetail.Calculate, and a null here on a valid promotion makes that step throw.
        /// </summary>
        public decimal? MtMaxDiscountRate
        {
            get { return this["MtMaxDiscountRate"].ToNullable<decimal>(); }
            set { this["MtMaxDiscountRate"] = value; }
        }

        public bool Valid
        {
            get { return this["Valid"].ToBoolean(); }
            set { this["Valid"] = value; }
        }

        #region --- Multiple Reads

        /// <summary>
        /// With a null idOrderDetail, every valid promotion of every line is returned; otherwise
        /// only that line's promotions are returned, which is how OrderDetail.Promotions loads
        /// them.
        /// </summary>
        public static List<OrderDetailPromo> RetrieveAll(int? idOrderDetail = null)
        {
            List<OrderDetailPromo> orderDetailPromos = new List<OrderDetailPromo>();
            using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_ORDER_DETAIL_PROMO WHERE VALID = 1"))
            {
                if (idOrderDetail.HasValue)
                {
                    dbCommand.CommandText += " AND ID_ORDER_DETAIL = @ID_ORDER_DETAIL";
                    SfaDb.AddInParameter(dbCommand, "ID_ORDER_DETAIL", DbType.Int32, idOrderDetail);
                }

                using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read()) orderDetailPromos.Add(new OrderDetailPromo(reader));
                }
            }
            return orderDetailPromos;
        }

        #endregion

        #region --- Constructor

        public static OrderDetailPromo GetInstance(long? idOrderDetailPromo = null) { return new OrderDetailPromo(idOrderDetailPromo); }

        private OrderDetailPromo(SqliteDataReader reader) { this.Initialize(reader); }

        private OrderDetailPromo(long? idOrderDetailPromo)
        {
            if (idOrderDetailPromo.HasValue) this.GetIt(idOrderDetailPromo);
            else this.Initialize(null);
        }

        #endregion
    }
}
