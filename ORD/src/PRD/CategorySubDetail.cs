using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// Category sub detail row of PRD_CATEGORY_SUB_DETAIL. Its description is the product size
    /// offered by the size filters.
    /// </summary>
    [Serializable]
    public class CategorySubDetail : CyrivexDbObject
    {
        public int IdCategorySubDetail
        {
            get { return this["IdCategorySubDetail"].ToInt32(); }
        }

        public int IdCategory
        {
            get { return this["IdCategory"].ToInt32(); }
        }

        public string DsCategorySubDetail
        {
            get { return this["DsCategorySubDetail"] + string.Empty; }
        }

        /// <summary>
        /// A null idCategory returns the sub details of every category. The blank entry with id 0
        /// comes first unless addEmpty is false, so position 0 of a size list means "any size".
        /// </summary>
        public static List<CategorySubDetail> RetrieveAll(int? idCategory = null, bool addEmpty = true)
        {
            List<CategorySubDetail> retVal = new List<CategorySubDetail>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_CATEGORY_SUB_DETAIL"))
            {
                if (idCategory.HasValue)
                {
                    cmd.CommandText += " WHERE ID_CATEGORY = @ID_CATEGORY";
                    SfaDb.AddInParameter(cmd, "ID_CATEGORY", DbType.Int32, idCategory);
                }
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(new CategorySubDetail(reader));
                }
            }
            if (addEmpty)
            {
                retVal.Insert(0, new CategorySubDetail());
            }
            return retVal;
        }

        /// <summary>
        /// Size names of one category, each once, after a blank "any size" entry.
        /// </summary>
        public static IEnumerable<string> RetrieveByCategory(int idCategory)
        {
            return RetrieveAll(idCategory).Select(e => e.DsCategorySubDetail).Distinct().ToList();
        }

        /// <summary>
        /// Size names that the products of one brand have, each once, after a blank "any size"
        /// entry.
        /// </summary>
        public static IEnumerable<string> RetrieveByBrand(int idBrand)
        {
            List<string> retVal = new List<string>();
            retVal.Add(string.Empty);
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(
                "SELECT DISTINCT sub.DS_CATEGORY_SUB_DETAIL FROM PRD_CATEGORY_SUB_DETAIL sub, PRD_PRODUCT prd " +
                "WHERE prd.ID_CATEGORY_SUB_DETAIL = sub.ID_CATEGORY_SUB_DETAIL AND prd.ID_BRAND = @ID_BRAND"))
            {
                SfaDb.AddInParameter(cmd, "ID_BRAND", DbType.Int32, idBrand);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(reader["DS_CATEGORY_SUB_DETAIL"].ToString());
                }
            }
            return retVal;
        }

        private CategorySubDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private CategorySubDetail()
        {
            Initialize(null);
        }
    }
}
