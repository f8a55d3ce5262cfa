/*
 * Exposes PRM_PROMOTION_DISCOUNT rows as objects whose values live in the CyrivexDbObject base
 * class and are read back through its string indexer. Instances come from one of two places.
 * RetrieveAll passes each reader row to Initialize. GetInstance passes a known id to the base
 * GetIt, or calls Initialize(null) when the id is null.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRM
{
    [Serializable]
    public class PromotionDiscount : CyrivexDbObject
    {
        /// <summary>
        /// Each getter uses its own property name as the indexer key, not the column names used in
        /// the SQL.
        /// </summary>
        public int? IdPromotionDiscount
        {
            get { return this["IdPromotionDiscount"].ToNullable<int>(); }
        }

        public int? IdPromotion
        {
            get { return this["IdPromotion"].ToNullable<int>(); }
        }

        public int? IdDiscountGroup
        {
            get { return this["IdDiscountGroup"].ToNullable<int>(); }
        }

        public decimal? MtDiscount
        {
            get { return this["MtDiscount"].ToNullable<decimal>(); }
        }

        public decimal? MtCompanyShare
        {
            get { return this["MtCompanyShare"].ToNullable<decimal>(); }
        }

        public string DsDiscount
        {
            get { return this["DsDiscount"].ToString(); }
        }

        public static List<PromotionDiscount> RetrieveAll(int idPromotion)
        {
            string sqlStr = @"select * from PRM_PROMOTION_DISCOUNT where ID_PROMOTION = @id_promotion";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sqlStr))
            {
                SfaDb.AddInParameter(cmd, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                List<PromotionDiscount> retVal = new List<PromotionDiscount>();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                        retVal.Add(new PromotionDiscount(reader));
                }
                return retVal;
            }
        }

        /// <summary>
        /// A null id gives an object built by Initialize(null) instead of a lookup, and any other
        /// value goes to GetIt.
        /// </summary>
        public static PromotionDiscount GetInstance(int? idPromotionDiscount)
        {
            return new PromotionDiscount(idPromotionDiscount);
        }

        private PromotionDiscount(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private PromotionDiscount(int? idPromotionDiscount)
        {
            if (idPromotionDiscount != null)
            {
                GetIt(idPromotionDiscount.Value);
            }
            else
            {
                Initialize(null);
            }
        }
    }
}
