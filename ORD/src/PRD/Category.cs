using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// Product category row of PRD_CATEGORY, used for the category filters.
    /// </summary>
    [Serializable]
    public class Category : CyrivexDbObject
    {
        public int IdCategory
        {
            get { return this["IdCategory"].ToInt32(); }
        }

        public string DsCategory
        {
            get { return this["DsCategory"] + string.Empty; }
        }

        /// <summary>
        /// With addEmpty set, a blank category with id 0 is put first, the "no category" entry of
        /// the filter lists.
        /// </summary>
        public static List<Category> RetrieveAll(bool addEmpty = false)
        {
            List<Category> retVal = new List<Category>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_CATEGORY"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                while (reader.Read()) retVal.Add(new Category(reader));
            }
            if (addEmpty)
            {
                retVal.Insert(0, new Category());
            }
            return retVal;
        }

        private Category(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private Category()
        {
            Initialize(null);
        }
    }
}
