using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Mono.Data.Sqlite;

using MobileLibrary;

namespace REP
{
    /// <summary>
    /// Reports built from the local database, with no web service call.
    /// </summary>
    public static class Reports
    {
        /// <summary>
        /// Vehicle stock per product in one unit, read from PRD_PRODUCT_UNIT: MT_STOCK for normal
        /// stock, MT_STOCK_DISCARDED for discarded. Raw cases, which no unit row holds, are the small
        /// unit's stock times its MT_MULTIPLIER_RC. Products without stock in that unit are left
        /// out. A null brand or category and an empty size drop that filter.
        /// </summary>
        public static List<Structures.Stock> Stock(STO.StockTypes idStockType, short idUnit, int? idBrand, int? idCategory, string dsSize)
        {
            List<Structures.Stock> result = new List<Structures.Stock>();
            string stockColumn = idStockType == STO.StockTypes.Discarded ? "sto.MT_STOCK_DISCARDED" : "sto.MT_STOCK";
            bool rawCases = idUnit == (short)PRD.Units.Rc;
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(" select ");
                sql.Append("    prd.DS_PRODUCT_NO, prd.DS_PRODUCT, " + stockColumn + (rawCases ? " * sto.MT_MULTIPLIER_RC" : string.Empty) + " MT_AMOUNT ");
                sql.Append(" from ");
                sql.Append("    PRD_PRODUCT prd, PRD_PRODUCT_UNIT sto ");
                sql.Append(" where ");
                sql.Append("    prd.ID_PRODUCT = sto.ID_PRODUCT and " + (rawCases ? "sto.FL_SMALL_UNIT = 1 " : "sto.ID_UNIT = @ID_UNIT "));
                sql.Append("    and " + stockColumn + " <> 0 ");
                if (!rawCases)
                    SfaDb.AddInParameter(cmd, "ID_UNIT", DbType.Int16, idUnit);
                if (idBrand.HasValue)
                {
                    sql.Append("    and prd.ID_BRAND = @ID_BRAND ");
                    SfaDb.AddInParameter(cmd, "ID_BRAND", DbType.Int32, idBrand);
                }
                if (idCategory.HasValue)
                {
                    sql.Append("    and prd.ID_CATEGORY = @ID_CATEGORY ");
                    SfaDb.AddInParameter(cmd, "ID_CATEGORY", DbType.Int32, idCategory);
                }
                if (!string.IsNullOrEmpty(dsSize))
                {
                    sql.Append("    and prd.ID_CATEGORY_SUB_DETAIL in (select ID_CATEGORY_SUB_DETAIL from PRD_CATEGORY_SUB_DETAIL where DS_CATEGORY_SUB_DETAIL = @DS_SIZE) ");
                    SfaDb.AddInParameter(cmd, "DS_SIZE", DbType.String, dsSize);
                }
                sql.Append(" order by prd.DS_PRODUCT_NO ");

                cmd.CommandText = sql.ToString();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        Structures.Stock stock = new Structures.Stock();
                        stock.DsProductNo = reader["DS_PRODUCT_NO"] + string.Empty;
                        stock.DsProduct = reader["DS_PRODUCT"] + string.Empty;
                        stock.MtAmount = reader["MT_AMOUNT"].ToNullable<decimal>();
                        result.Add(stock);
                    }
                }
            }
            return result;
        }
    }
}
