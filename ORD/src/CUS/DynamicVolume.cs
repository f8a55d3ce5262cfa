/*
 * Keeps the rows of CUS_DYNAMIC_VOLUME in Utils.SfaCache under the key "CusDynamicVolume" and
 * serves them from there. LoadCache reads the table and stores the list. RetrieveAll and
 * GetInstance read only that cached list, so LoadCache has to run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace CUS
{
    /// <summary>
    /// Hacim bilgisindeki dinamik kolonlarla, bu kolonların ne manaya geldiği ve toplamda hangi hacim bilgisine
    /// dahil edildiği bilgisi burada tutulur.
    /// </summary>
    [Serializable]
    public class DynamicVolume : CyrivexDbObject
    {
        /// <summary>
        /// These read-only properties look up values in the base class by property name.
        /// </summary>
        public int IdVolumeDetail
        {
            get { return this["IdVolumeDetail"].ToInt32(); }
        }

        public string DsCategory
        {
            get { return this["DsCategory"].ToString(); }
        }

        public string DsSalesVolume
        {
            get { return this["DsSalesVolume"].ToString(); }
        }

        /// <summary>
        /// Bütün dinamik kolonları döndürür
        /// </summary>
        /// <returns></returns>
        public static List<DynamicVolume> RetrieveAll()
        {
            return ListAll();
        }
        /// <summary>
        /// Verilen idVolumeDetail'e uygun dinamik hacim bilgisi kolonunu döndürür
        /// </summary>
        /// <param name="idVolumeDetail"></param>
        /// <returns></returns>
        public static DynamicVolume GetInstance(int idVolumeDetail)
        {
            // First throws InvalidOperationException when no cached item has the id. The match is
            // returned through Clone, not as the cached element itself.
            return (DynamicVolume)ListAll().First(e => e.IdVolumeDetail.Equals(idVolumeDetail)).Clone();
        }

        private DynamicVolume(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private DynamicVolume()
        {
            Initialize(null);
        }

        public static void LoadCache()
        {
            List<DynamicVolume> lst = new List<DynamicVolume>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_DYNAMIC_VOLUME"))
            using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                while (rdr.Read())
                    lst.Add(new DynamicVolume(rdr));

            // A repeated call replaces the cached list rather than adding a second entry under the
            // same key.
            if (Utils.SfaCache["CusDynamicVolume"] == null)
                Utils.SfaCache.Add("CusDynamicVolume", lst);
            else
                Utils.SfaCache["CusDynamicVolume"] = lst;
        }

        private static List<DynamicVolume> ListAll()
        {
            return (List<DynamicVolume>) Utils.SfaCache["CusDynamicVolume"];
        }
    }
}
