/*
 * Keeps a usage count per customer for each promotion in PRM_PROMOTION_USAGE. IncrementUsage first
 * counts the matching rows. It then writes through a second command, whose SQL and parameters
 * depend on that count, and reports whether the write touched a row.
 */
using System;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRM
{
    public class PromotionUsage
    {
        public static bool IncrementUsage(int idPromotion, int idCustomer, bool increment, ref SqliteTransaction transaction)
        {
            string sqlIsUsageExists =
                @"select count(1) from PRM_PROMOTION_USAGE where ID_CUSTOMER = @id_customer and ID_PROMOTION = @id_promotion";
            using (SqliteCommand cmdIsUsageExists = SfaDb.GetSqlStringCommand(sqlIsUsageExists))
            {
                SfaDb.AddInParameter(cmdIsUsageExists, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                SfaDb.AddInParameter(cmdIsUsageExists, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                // The command is created with placeholder text, and both branches replace
                // CommandText before it runs.
                using (SqliteCommand cmdUsage = SfaDb.GetSqlStringCommand("select"))
                {
                    if (SfaDb.ExecuteScalar(cmdIsUsageExists).ToInt32() == 0)
                    {
                        // On first use the method always inserts MT_USAGE 1, whether increment is
                        // true or false.
                        sqlIsUsageExists = @"insert into PRM_PROMOTION_USAGE (ID_CUSTOMER, ID_PROMOTION, MT_USAGE) values (@id_customer, @id_promotion, 1 )";
                        cmdUsage.CommandText = sqlIsUsageExists;
                        SfaDb.AddInParameter(cmdUsage, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                        SfaDb.AddInParameter(cmdUsage, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                    }
                    else
                    {
                        short? mtUsageLimit = Promotion.GetInstance(idPromotion).MtUsagelimit;
                        sqlIsUsageExists =
                            @"update PRM_PROMOTION_USAGE set MT_USAGE = MT_USAGE + @MT_USAGE where ID_CUSTOMER = @id_customer and ID_PROMOTION = @id_promotion";
                        // Only increments are capped. With a limit of 3, a row at 2 becomes 3 and
                        // the method returns true; a row at 3 matches nothing and the method
                        // returns false.
                        if (increment && mtUsageLimit.HasValue)
                        {
                            sqlIsUsageExists = sqlIsUsageExists + " and MT_USAGE < @mt_usage_limit";
                            SfaDb.AddInParameter(cmdUsage, "MT_USAGE_LIMIT", System.Data.DbType.Int16, mtUsageLimit);
                        }
                        cmdUsage.CommandText = sqlIsUsageExists;
                        SfaDb.AddInParameter(cmdUsage, "ID_CUSTOMER", System.Data.DbType.Int64, idCustomer);
                        SfaDb.AddInParameter(cmdUsage, "ID_PROMOTION", System.Data.DbType.Int64, idPromotion);
                        // A decrement passes -1 and has no lower bound, so repeated calls can take
                        // MT_USAGE below zero.
                        SfaDb.AddInParameter(cmdUsage, "MT_USAGE", System.Data.DbType.Int64, increment ? 1 : -1);
                    }
                    return SfaDb.ExecuteNonQuery(cmdUsage, transaction) > 0;
                }
            }
        }
    }
}
