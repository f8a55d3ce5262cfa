using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// Brand row of PRD_BRAND. A brand belongs to one category, so the same brand name can appear
    /// once per category.
    /// </summary>
    [Serializable]
    public class Brand : CyrivexDbObject
    {
        public int IdBrand
        {
            get { return this["IdBrand"].ToInt32(); }
        }

        public int IdCategory
        {
            get { return this["IdCategory"].ToInt32(); }
        }

        public string DsBrand
        {
            get { return this["DsBrand"] + string.Empty; }
        }

        /// <summary>
        /// With addEmpty set, a blank brand with id 0 is put first, the "no brand" entry of the
        /// filter lists.
        /// </summary>
        public static List<Brand> RetrieveAll(bool addEmpty = false)
        {
            return Retrieve(null, addEmpty);
        }

        public static List<Brand> RetrieveByCategory(int idCategory, bool addEmpty = false)
        {
            return Retrieve(idCategory, addEmpty);
        }

        private static List<Brand> Retrieve(int? idCategory, bool addEmpty)
        {
            List<Brand> retVal = new List<Brand>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_BRAND"))
            {
                if (idCategory.HasValue)
                {
                    cmd.CommandText += " WHERE ID_CATEGORY = @ID_CATEGORY";
                    SfaDb.AddInParameter(cmd, "ID_CATEGORY", DbType.Int32, idCategory);
                }
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read()) retVal.Add(new Brand(reader));
                }
            }
            if (addEmpty)
            {
                retVal.Insert(0, new Brand());
            }
            return retVal;
        }

        private Brand(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private Brand()
        {
            Initialize(null);
        }
    }
}
