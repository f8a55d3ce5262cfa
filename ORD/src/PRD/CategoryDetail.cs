using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// Category detail row of PRD_CATEGORY_DETAIL, the level between a category and its sub
    /// details.
    /// </summary>
    [Serializable]
    public class CategoryDetail : CyrivexDbObject
    {
        /// <summary>
        /// A null idCategory returns the details of every category. With addEmpty set, a blank
        /// detail is put first.
        /// </summary>
        public static List<CategoryDetail> RetrieveAll(int? idCategory, bool addEmpty = false)
        {
            List<CategoryDetail> retVal = new List<CategoryDetail>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_CATEGORY_DETAIL"))
            {
                if (idCategory.HasValue)
                {
                    cmd.CommandText += " WHERE ID_CATEGORY = @ID_CATEGORY";
                    SfaDb.AddInParameter(cmd, "ID_CATEGORY", DbType.Int32, idCategory);
                }
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(new CategoryDetail(reader));
                }
            }
            if (addEmpty)
            {
                retVal.Insert(0, new CategoryDetail());
            }
            return retVal;
        }

        private CategoryDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private CategoryDetail()
        {
            Initialize(null);
        }
    }
}
