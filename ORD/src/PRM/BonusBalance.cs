/*
 * Reads and writes a running total per customer and per promotion in PRM_BONUS_BALANCE.
 * RetrieveAll loads all rows for one customer through the private reader constructor.
 * UpdateBalance adds a won amount to one customer and promotion pair inside a transaction that the
 * caller supplies, and it creates the row on first use. Both paths build their commands through
 * SfaDb and bind parameters by column name.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Data.Common;

namespace PRM
{
    public class BonusBalance
    {
        #region Private members

        private int _idCustomer;
        private int _idPromotion;
        private int _mtWin;

        #endregion

        #region Public properties

        public int IdCustomer
        {
            get { return _idCustomer; }
            set { _idCustomer = value; }
        }

        public int IdPromotion
        {
            get { return _idPromotion; }
            set { _idPromotion = value; }
        }

        public int MtWin
        {
            get { return _mtWin; }
            set { _mtWin = value; }
        }

        #endregion

        /// <summary>
        /// Returns one object per matching row, or an empty list when the customer has no rows. The
        /// command and the reader are disposed before the list is returned.
        /// </summary>
        public static List<BonusBalance> RetrieveAll(int idCustomer)
        {
            string strSql = @"SELECT * FROM PRM_BONUS_BALANCE WHERE ID_CUSTOMER = @ID_CUSTOMER";

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(strSql))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", System.Data.DbType.Int32, idCustomer);
                List<BonusBalance> retVal = new List<BonusBalance>();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                        retVal.Add(new BonusBalance(reader));
                }
                return retVal;
            }

        }

        /// <summary>
        /// Maps one reader row. All three columns must hold non-null numbers, because
        /// Convert.ToInt32 throws on DBNull.
        /// </summary>
        private BonusBalance(SqliteDataReader reader)
        {
            _idCustomer = Convert.ToInt32(reader["ID_CUSTOMER"]);
            _idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
            _mtWin = Convert.ToInt32(reader["MT_WIN"]);
        }

        /// <summary>
        /// Musterinin bir promosyon karşılıgı olan kazancını bakiyesine ekler.
        /// </summary>
        /// <param name="idPromotion">Promosyon referansı</param>
        /// <param name="idCustomer">Musterinin referansı</param>
        /// <param name="mtWon">Eklenecek kazanc - istege baglı</param>
        public static bool UpdateBalance(int idPromotion, int idCustomer, int? mtWon, ref SqliteTransaction transaction)
        {
            // Checks for an existing row first, inside the same transaction, so the choice between
            // insert and update follows the data that this transaction will write to.
            string sqlBallanceExists =
                @"select count(*) from PRM_BONUS_BALANCE where ID_CUSTOMER = @id_customer and ID_PROMOTION = @id_promotion";
            using (SqliteCommand cmdBallanceExists = SfaDb.GetSqlStringCommand(sqlBallanceExists))
            {
                SfaDb.AddInParameter(cmdBallanceExists, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                SfaDb.AddInParameter(cmdBallanceExists, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                if (SfaDb.ExecuteScalar(cmdBallanceExists, transaction).ToInt32() == 0)
                {
                    // When no row exists yet, the won amount becomes the opening balance: an mtWon
                    // of 20 creates a row with MT_WIN 20.
                    sqlBallanceExists = @"insert into PRM_BONUS_BALANCE (ID_CUSTOMER, ID_PROMOTION, MT_WIN) values (@id_customer, @id_promotion, @mt_win)";
                }
                else
                {
                    // When the row exists, the amount is added in SQL: MT_WIN 50 plus an mtWon of
                    // 20 gives 70, so the old value never has to be read into C#.
                    sqlBallanceExists =
                        @"update PRM_BONUS_BALANCE set MT_WIN = MT_WIN + @mt_win where ID_CUSTOMER = @id_customer and ID_PROMOTION = @id_promotion";
                }
                using (SqliteCommand cmdUpdateBonusBalance = SfaDb.GetSqlStringCommand(sqlBallanceExists))
                {
                    SfaDb.AddInParameter(cmdUpdateBonusBalance, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                    SfaDb.AddInParameter(cmdUpdateBonusBalance, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                    // A null mtWon binds 0. This inserts a zero balance or leaves an existing
                    // balance unchanged, and the statement still counts as an affected row.
                    SfaDb.AddInParameter(cmdUpdateBonusBalance, "MT_WIN", System.Data.DbType.Int64, mtWon ?? 0);
                    return SfaDb.ExecuteNonQuery(cmdUpdateBonusBalance, transaction) > 0;
                }
            }
        }
    }
}
