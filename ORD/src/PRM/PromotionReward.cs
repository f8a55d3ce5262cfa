/*
 * Keeps every PRM_PROMOTION_REWARD row in the shared cache under "PrmPromotionReward" and serves
 * each rule's rewards by filtering that one list instead of querying again. LoadCache reads the
 * whole table through the private reader constructor and stores the list, so it has to run before
 * RetrieveAll or any caller that reaches the cache through ListAll. Each reward holds nullable
 * amounts plus an optional product or product group, and its text properties look these up through
 * Product, ProductGroup and Unit to build display strings. The flag properties each read one
 * character of DsParameter. SelectedOptions_NOTUSED runs its own query against an order's
 * promotion lines and does not use the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Text;
using PRD;

namespace PRM
{
    /// <summary>
    /// One reward row, served from an in-memory cache rather than queried per rule.
    /// </summary>
    [Serializable]
    public class PromotionReward
    {
		private int _idPromotionReward;
		private int _idPromotion;
		private int _idPromotionRule;
		/// <summary>
		/// Product and product group are both nullable; DsProduct and DsRewardFree check the
		/// product first, so it wins when both are set.
		/// </summary>
		private int? _idProductGroup;
		private int? _idProduct;
		private decimal? _mtDiscount;
		private decimal? _mtMaxDiscount;
		private decimal? _mtCompanyShare;
		/// <summary>
		/// Unit and free amount are converted with Convert.ToInt16, so a stored value outside the
		/// short range throws while loading.
		/// </summary>
		private short? _idUnit;
		private short? _mtFreeAmount;
        /// <summary>
        /// DS_PARAMETER is a string of flag characters; the default keeps the flag properties from
        /// reading past the end when the column is missing.
        /// </summary>
        private string _dsParameter = "00000";



        public int IdPromotionReward
        {
            get { return _idPromotionReward; }
        }

        public int IdPromotion
        {
            get { return _idPromotion; }
        }

        public int IdPromotionRule
        {
            get { return _idPromotionRule; }
        }

        public int? IdProductGroup
        {
            get { return _idProductGroup; }
        }

        public int? IdProduct
        {
            get { return _idProduct; }
        }

        public decimal? MtDiscount
        {
            get { return _mtDiscount; }
        }

        public decimal? MtMaxDiscount
        {
            get { return _mtMaxDiscount; }
        }

        public decimal? MtCompanyShare
        {
            get { return _mtCompanyShare; }
        }

        public short? IdUnit
        {
            get { return _idUnit; }
        }

        public short? MtFreeAmount
        {
            get { return _mtFreeAmount; }
        }

        public string DsParameter
        {
            get
            {
                // A null or empty stored value falls back to the default, so every flag then reads
                // false.
                if (String.IsNullOrEmpty(_dsParameter))
                {
                    _dsParameter = "00000";
                }
                return _dsParameter;
            }
        }



        /// <summary>
        /// Filters the cached list; throws if LoadCache has not filled the cache yet, because the
        /// cast result is null.
        /// </summary>
        public static List<PromotionReward> RetrieveAll(int idPromotionRule)
        {
            // ToList builds a new list on each call, so adding or removing items does not touch
            // the cache, but the reward objects in it are the same cached instances.
            return ListAll().Where(e => e.IdPromotionRule.Equals(idPromotionRule)).ToList();
        }

		private PromotionReward(SqliteDataReader reader)
		{
			// These three ids have no DBNull check, so a null in any of them throws and stops
			// LoadCache.
			_idPromotionReward = Convert.ToInt32(reader["ID_PROMOTION_REWARD"]);
			_idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
			_idPromotionRule = Convert.ToInt32(reader["ID_PROMOTION_RULE"]);
			// Each optional column that is DBNull leaves its field at null, so a null property
			// means the stored column was empty.
			if (!object.ReferenceEquals(reader["ID_PRODUCT_GROUP"], DBNull.Value))
			{
				_idProductGroup = Convert.ToInt32(reader["ID_PRODUCT_GROUP"]);
			}
			if (!object.ReferenceEquals(reader["ID_PRODUCT"], DBNull.Value))
			{
				_idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);
			}
			if (!object.ReferenceEquals(reader["MT_DISCOUNT"], DBNull.Value))
			{
				_mtDiscount = Convert.ToDecimal(reader["MT_DISCOUNT"]);
			}
			if (!object.ReferenceEquals(reader["MT_MAX_DISCOUNT"], DBNull.Value))
			{
				_mtMaxDiscount = Convert.ToDecimal(reader["MT_MAX_DISCOUNT"]);
			}
			if (!object.ReferenceEquals(reader["MT_COMPANY_SHARE"], DBNull.Value))
			{
				_mtCompanyShare = Convert.ToDecimal(reader["MT_COMPANY_SHARE"]);
			}
			if (!object.ReferenceEquals(reader["ID_UNIT"], DBNull.Value))
			{
				_idUnit = Convert.ToInt16(reader["ID_UNIT"]);
			}
			if (!object.ReferenceEquals(reader["MT_FREE_AMOUNT"], DBNull.Value))
			{
				_mtFreeAmount = Convert.ToInt16(reader["MT_FREE_AMOUNT"]);
			}
            // Stored as-is; a DBNull column becomes an empty string, which DsParameter then
            // replaces with the default.
            _dsParameter = reader["DS_PARAMETER"].ToString();
        }



        /// <summary>
        /// Reloads the whole reward table and replaces any earlier cache entry, so call it again
        /// after the local data changes.
        /// </summary>
        public static void LoadCache()
        {
            // The whole table is read into a new list before the cache is touched, so a failing
            // read leaves any earlier cache entry as it was.
            List<PromotionReward> output = new List<PromotionReward>();
            using (SqliteCommand cmd =
                SfaDb.GetSqlStringCommand("SELECT * FROM PRM_PROMOTION_REWARD"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        output.Add(new PromotionReward(rdr));
                    }
                }
            }
            // Add is used only when the key reads as null; otherwise the indexer replaces the old
            // list.
            if (Utils.SfaCache["PrmPromotionReward"] == null)
            {
                Utils.SfaCache.Add("PrmPromotionReward", output);
            }
            else
            {
                Utils.SfaCache["PrmPromotionReward"] = output;
            }
        }

        private static List<PromotionReward> ListAll()
        {
            // Returns the cached list itself, not a copy.
            return (List<PromotionReward>)Utils.SfaCache["PrmPromotionReward"];
        }

        /// <summary>
        /// Returns the reward choices stored for one order's VALID=1 lines, as the union of two
        /// queries: the choices whose rule has more than one reward row, and the choices whose
        /// promotion has the mandatory application mode.
        /// </summary>
        public static List<PromoSelectedOptions> SelectedOptions_NOTUSED(int idOrder, ref object objTransaction)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select");
            sbSql.Append(" promo.ID_PROMOTION, promo.ID_PROMOTION_RULE, promo.ID_PROMOTION_REWARD");
            sbSql.Append(" from");
            sbSql.Append(" ORD_ORDER_DETAIL_PROMO promo,");
            // The inline subquery counts reward rows for each rule used on the order's valid
            // lines, and HAVING keeps only the rules with two or more.
            sbSql.Append("    (select ID_PROMOTION_RULE, count(1) SAYI from PRM_PROMOTION_REWARD");
            sbSql.Append("    where ID_PROMOTION_RULE in (select ID_PROMOTION_RULE from ORD_ORDER_DETAIL_PROMO where ID_ORDER_DETAIL in (select ID_ORDER_DETAIL from ORD_ORDER_DETAIL where ID_ORDER = @id_order and VALID=1 )) ");
            sbSql.Append("    group by ID_PROMOTION_RULE");
            sbSql.Append("    having count(1)>1 ) INLINE");
            sbSql.Append(" where");
            sbSql.Append(" promo.ID_ORDER_DETAIL in (select ID_ORDER_DETAIL from ORD_ORDER_DETAIL where ID_ORDER = @id_order and VALID=1 )");
            sbSql.Append(" and");
            sbSql.Append(" promo.ID_PROMOTION_RULE=INLINE.ID_PROMOTION_RULE");
            // UNION drops duplicate rows, so a choice that matches both halves is returned once.
            sbSql.Append(" union");

            
            sbSql.Append(" select ");
            sbSql.Append(" promo.ID_PROMOTION, promo.ID_PROMOTION_RULE, promo.ID_PROMOTION_REWARD");
            sbSql.Append(" from");
            sbSql.Append(" ORD_ORDER_DETAIL_PROMO promo, PRM_PROMOTION prm");
            sbSql.Append(" where");
            sbSql.Append(" promo.ID_ORDER_DETAIL in (select ID_ORDER_DETAIL from ORD_ORDER_DETAIL where ID_ORDER = @id_order and VALID=1 )");
            sbSql.Append(" and");
            sbSql.Append(" promo.ID_PROMOTION = prm.ID_PROMOTION");
            sbSql.Append(" and");
            // The mode value is joined into the SQL text, while the order id is the only bound
            // parameter.
            sbSql.Append(" prm.ID_APPLICATION_MODE = " + ApplicationModes.Mandatory);
            
            string sqlStr = sbSql.ToString();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sqlStr))
            {
                // The text refers to @id_order three times, and this one ID_ORDER parameter serves
                // all of them.
                SfaDb.AddInParameter(cmd, "ID_ORDER", System.Data.DbType.Int64, idOrder);
                List<PromoSelectedOptions> lst = new List<PromoSelectedOptions>();
                PromoSelectedOptions obj = new PromoSelectedOptions();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // A new object is created for each row, so every list entry is separate.
                        obj = new PromoSelectedOptions();
                        obj.IdPromotion = reader["ID_PROMOTION"].ToInt32();
                        obj.IdPromotionRule = reader["ID_PROMOTION_RULE"].ToInt32();
                        obj.IdPromotionReward = reader["ID_PROMOTION_REWARD"].ToInt32();
                        lst.Add(obj);
                        obj = null;
                    }
                }
                return lst;
            }
        }

        /// <summary>
        /// Each flag is one character of DsParameter; "1" means set. Example: "10100" gives
        /// FlNoCustomerDiscount true, FlNoSellWin false, FlNoGiroBonus true.
        /// </summary>
        public bool FlNoCustomerDiscount
        {
            get
            {
                // Substring throws if a stored value is shorter than the position read.
                return this.DsParameter.Substring(0, 1).Equals("1");
            }
        }

        public bool FlNoSellWin
        {
            get
            {
                // Second character; for "10100" it is "0", so this is false.
                return this.DsParameter.Substring(1, 1).Equals("1");
            }
        }

        public bool FlNoGiroBonus
        {
            get
            {
                // Third character; for "10100" it is "1", so this is true.
                return this.DsParameter.Substring(2, 1).Equals("1");
            }
        }

        /// <summary>
        /// A product takes precedence over a product group when both are present.
        /// </summary>
        public string DsProduct
        {
            get
            {
                string sDsProduct = null;
                if (IdProduct != null)
                {
                    Product product = Product.GetInstance(IdProduct);
                    // The text is the product number and the product name with one space between
                    // them.
                    sDsProduct = product.DsProductNo + " " + product.DsProduct;
                }
                else if (IdProductGroup != null)
                {
                    sDsProduct = ProductGroup.GetInstance(IdProductGroup.Value).DsProductGroup;
                }
                else
                {
                    // When neither id is set, a fixed marker text is returned instead of null.
                    sDsProduct = "ERROR !!!";
                }
                return sDsProduct;
            }
        }

        /// <summary>
        /// Only rewards with a free amount get text; others return an empty string. IdUnit.Value
        /// throws when the free amount is set but the unit is null.
        /// </summary>
        public string DsRewardFree
        {
            get
            {
                string sDsRewardFree = "";
                if (MtFreeAmount != null)
                {
                    // Example: free amount 5, unit text U and product name P give "5 U P"; unlike
                    // DsProduct, only the product name is used here, not its number.
                    sDsRewardFree  += MtFreeAmount.ToString() + " " + (Unit.GetInstance(IdUnit.Value)).DsUnit + " ";
                    if (IdProduct != null)
                    {
                        sDsRewardFree += Product.GetInstance(IdProduct).DsProduct;
                    }
                    else if (IdProductGroup != null)
                    {
                        sDsRewardFree += ProductGroup.GetInstance(IdProductGroup.Value).DsProductGroup;
                    }
                    else
                    {
                        sDsRewardFree += "ERROR";
                    }
                }
                return sDsRewardFree;
            }
        }

        /// <summary>
        /// Discount and maximum discount are appended independently, so either may appear alone.
        /// </summary>
        public string DsRewardDiscount
        {
            get
            {
                string sDsRewardDiscount = "";
                if (MtDiscount != null)
                {
                    // Example: discount 10 and maximum 25 give "İndirim(%):10  @ Max.İndirim(%):25
                    // ", with two spaces because both pieces carry a space at that point.
                    sDsRewardDiscount += String.Format("İndirim(%):{0} ", MtDiscount.ToString());
                }
                if (MtMaxDiscount != null)
                {
                    sDsRewardDiscount += String.Format(" @ Max.İndirim(%):{0} ", MtMaxDiscount.ToString());
                }
                return sDsRewardDiscount;
            }
        }
    }
}
