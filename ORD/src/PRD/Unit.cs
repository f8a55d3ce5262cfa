using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    /// <summary>
    /// Unit of measure row of PRD_UNIT (piece, case, ...). The rows are kept in the shared cache
    /// under "PrdUnit".
    /// </summary>
    [Serializable]
    public class Unit : CyrivexDbObject
    {
        public short IdUnit
        {
            get { return this["IdUnit"].ToInt16(); }
        }

        public string DsUnit
        {
            get { return this["DsUnit"] + string.Empty; }
        }

        public string DsUnitShort
        {
            get { return this["DsUnitShort"] + string.Empty; }
        }

        /// <summary>
        /// Throws when no unit has this id.
        /// </summary>
        public static Unit GetInstance(short idUnit)
        {
            return ListAll().First(e => e.IdUnit.Equals(idUnit));
        }

        /// <summary>
        /// A new list over the cached units, so callers can filter it without changing the cache.
        /// </summary>
        public static List<Unit> RetrieveAll()
        {
            return ListAll().ToList();
        }

        private Unit(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        #region Cache

        public static void LoadCache()
        {
            List<Unit> list = new List<Unit>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_UNIT"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                    list.Add(new Unit(reader));

            Utils.SfaCache["PrdUnit"] = list;
        }

        /// <summary>
        /// Loads the cache on first use when nothing has loaded it yet.
        /// </summary>
        private static List<Unit> ListAll()
        {
            if (Utils.SfaCache["PrdUnit"] == null)
                LoadCache();
            return (List<Unit>)Utils.SfaCache["PrdUnit"];
        }

        #endregion
    }
}
