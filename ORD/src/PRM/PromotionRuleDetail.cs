/*
 * Loads the conditions attached to one promotion rule from PRM_PROMOTION_RULE_DETAIL. Each
 * condition names an optional currency, product group or product, together with an amount range in
 * a given unit. PromotionRule.RuleDetails calls RetrieveAll with its own rule id and caches the
 * resulting list.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRM
{
	[Serializable]
	public class PromotionRuleDetail
	{
		private int _idPromotionRule;
		private int _idPromotion;
		private short? _idCurrency;
		private int? _idProductGroup;
		private int? _idProduct;
		/// <summary>
		/// MtAmountFrom and MtAmountTo are stored as read; nothing in this class checks that the
		/// lower bound is not above the upper bound.
		/// </summary>
		private int _mtAmountFrom;
		private int _mtAmountTo;
		private short _idUnit;



		public int IdPromotionRule
		{
			get { return _idPromotionRule; }
        }

		public int IdPromotion
		{
			get { return _idPromotion; }
        }

		public short? IdCurrency
		{
            get { return _idCurrency; }
        }

        public int? IdProductGroup
        {
            get { return _idProductGroup; }
        }

        public int? IdProduct
        {
            get { return _idProduct; }
        }

        public int MtAmountFrom
        {
            get { return _mtAmountFrom; }
        }

        public int MtAmountTo
        {
            get { return _mtAmountTo; }
        }

        public short IdUnit
        {
            get { return _idUnit; }
        }




        public static List<PromotionRuleDetail> RetrieveAll(int idPromotionRule)
		{
			// Rows come back ordered by ID_PROMOTION_RULE_DETAIL. That id is not kept on the
			// object, so the order of the list is the only trace of it.
			string sqlStr = @"select * from PRM_PROMOTION_RULE_DETAIL where ID_PROMOTION_RULE = @id_promotion_rule order by ID_PROMOTION_RULE_DETAIL";
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sqlStr))
			{
				SfaDb.AddInParameter(cmd, "ID_PROMOTION_RULE", System.Data.DbType.Int64, idPromotionRule);
				List<PromotionRuleDetail> retVal = new List<PromotionRuleDetail>();
				using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
				{
					while (reader.Read())
						retVal.Add(new PromotionRuleDetail(reader));
				}
				return retVal;
			}
		}

		/// <summary>
		/// Currency, product group and product are left null when the column holds DBNull. The
		/// amount bounds and the unit are read without a check and must be present.
		/// </summary>
		private PromotionRuleDetail(SqliteDataReader reader)
		{
			_idPromotionRule = Convert.ToInt32(reader["ID_PROMOTION_RULE"]);
			_idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
			if (!object.ReferenceEquals(reader["ID_CURRENCY"], DBNull.Value))
			{
				_idCurrency = Convert.ToInt16(reader["ID_CURRENCY"]);
			}
			if (!object.ReferenceEquals(reader["ID_PRODUCT_GROUP"], DBNull.Value))
			{
				_idProductGroup = Convert.ToInt32(reader["ID_PRODUCT_GROUP"]);
			}
			if (!object.ReferenceEquals(reader["ID_PRODUCT"], DBNull.Value))
			{
				_idProduct = Convert.ToInt32(reader["ID_PRODUCT"]);
			}
			_mtAmountFrom = Convert.ToInt32(reader["MT_AMOUNT_FROM"]);
			_mtAmountTo = Convert.ToInt32(reader["MT_AMOUNT_TO"]);
			_idUnit = Convert.ToInt16(reader["ID_UNIT"]);
		}
	}
}
