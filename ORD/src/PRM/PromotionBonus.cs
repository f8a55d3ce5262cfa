/*
 * Loads the bonus rates that a promotion grants per product group from PRM_PROMOTION_BONUS as
 * read-only objects. RetrieveAll runs one parameterised query and passes each row to the private
 * constructor, so instances can only be created through it.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRM
{
    public class PromotionBonus
    {
        #region Private member variables...

        private int _idPromotion;
        private int _idProductGroup;
        private decimal _mtRate;

        #endregion

        #region Public properties...

        public int IdPromotion
        {
            get { return _idPromotion; }
        }

        public int IdProductGroup
        {
            get { return _idProductGroup; }
        }

        public decimal MtRate
        {
            get { return _mtRate; }
        }

        #endregion

        public static List<PromotionBonus> RetrieveAll(int idPromotion)
        {
            string sqlStr = @"select * from PRM_PROMOTION_BONUS where ID_PROMOTION = @id_promotion";
            // Returns an empty list, not null, when the promotion has no bonus rows.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sqlStr))
            {
                SfaDb.AddInParameter(cmd, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                List<PromotionBonus> retVal = new List<PromotionBonus>();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                        retVal.Add(new PromotionBonus(reader));
                }
                return retVal;
            }
        }

        /// <summary>
        /// MT_RATE is read as a decimal so that fractional rates keep their precision. All three
        /// columns must be non-null, because Convert throws on DBNull.
        /// </summary>
        private PromotionBonus(SqliteDataReader reader)
        {
            _idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
            _idProductGroup = Convert.ToInt32(reader["ID_PRODUCT_GROUP"]);
            _mtRate = Convert.ToDecimal(reader["MT_RATE"]);
        }
    }
}
