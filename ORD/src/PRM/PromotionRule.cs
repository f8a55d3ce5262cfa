/*
 * Holds one step of a promotion, read from PRM_PROMOTION_RULE; RetrieveAll returns the steps in
 * MT_SEQUENCE order. Nullable columns map to nullable fields, which stay null when the column
 * holds DBNull. Each rule loads its detail rows and its rewards on the first read of those
 * properties, keyed by its own IdPromotionRule. It then keeps them for the object's lifetime.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Data.Common;

namespace PRM
{
    [Serializable]
    public class PromotionRule
    {
		private int _idPromotionRule;

		private int _idPromotion;

		private int _mtAmount;

		private short? _idUnit;

		private short? _idPaymentType;

		private short? _mtDueDays;

		private short _mtSequence;

		private short? _idCurrency;


        public int IdPromotionRule
        {
            get { return _idPromotionRule; }
        }

        public int IdPromotion
        {
            get { return _idPromotion; }
        }

        public int MtAmount
        {
            get { return _mtAmount; }
        }

        public short? IdUnit
        {
            get { return _idUnit; }
        }

        public short? IdPaymentType
        {
            get { return _idPaymentType; }
        }

        public short? MtDueDays
        {
            get { return _mtDueDays; }
        }

        public short MtSequence
        {
            get { return _mtSequence; }
        }

        public short? IdCurrency
        {
            get { return _idCurrency; }
        }

        public static List<PromotionRule> RetrieveAll(int idPromotion)
        {
            // Ordering by MT_SEQUENCE gives callers the rules in their defined sequence. Rows with
            // equal sequence values come back in no set order.
            string sqlStr = @"select * from PRM_PROMOTION_RULE where ID_PROMOTION = @id_promotion order by MT_SEQUENCE";
            List<PromotionRule> retVal = new List<PromotionRule>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sqlStr))
            {
                SfaDb.AddInParameter(cmd, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                        retVal.Add(new PromotionRule(reader));
                }
            }
            return retVal;
        }

        private PromotionRule(SqliteDataReader reader)
        {
            // The first three columns are read without a DBNull check, so they must hold values,
            // because Convert throws on DBNull.
            _idPromotionRule = Convert.ToInt32(reader["ID_PROMOTION_RULE"]);
            _idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
            _mtAmount = Convert.ToInt32(reader["MT_AMOUNT"]);
            // The ReferenceEquals comparison with DBNull.Value works because DBNull has a single
            // instance.
            if (!object.ReferenceEquals(reader["ID_UNIT"], DBNull.Value))
            {
                _idUnit = Convert.ToInt16(reader["ID_UNIT"]);
            }
            if (!object.ReferenceEquals(reader["ID_PAYMENT_TYPE"], DBNull.Value))
            {
                _idPaymentType = Convert.ToInt16(reader["ID_PAYMENT_TYPE"]);
            }
            if (!object.ReferenceEquals(reader["MT_DUE_DAYS"], DBNull.Value))
            {
                _mtDueDays = Convert.ToInt16(reader["MT_DUE_DAYS"]);
            }
            // The MtSequence field is not nullable, so a DBNull in MT_SEQUENCE leaves it at 0.
            if (!object.ReferenceEquals(reader["MT_SEQUENCE"], DBNull.Value))
            {
                _mtSequence = Convert.ToInt16(reader["MT_SEQUENCE"]);
            }
            if (!object.ReferenceEquals(reader["ID_CURRENCY"], DBNull.Value))
            {
                _idCurrency = Convert.ToInt16(reader["ID_CURRENCY"]);
            }
        }


		private List<PromotionRuleDetail> _RuleDetails = null;
		public List<PromotionRuleDetail> RuleDetails
		{
			get
			{
				// The list is loaded once, on first access. An empty list is cached too, so later
				// changes to the detail table are not seen by this instance.
				if (_RuleDetails == null)
				{
                    _RuleDetails = PromotionRuleDetail.RetrieveAll(this.IdPromotionRule);
				}
				return _RuleDetails;
			}
		}

		private List<PromotionReward> _Rewards = null;
		public List<PromotionReward> Rewards
		{
			get
			{
				// Uses the same caching as RuleDetails: PromotionReward.RetrieveAll runs only on
				// the first read of this property.
				if (_Rewards == null)
				{
					_Rewards = PromotionReward.RetrieveAll(this.IdPromotionRule);
				}
				return _Rewards;
			}
		}
    }
}
