/*
 * Represents one row of the REP_ONLINE_PENETRATION table as a CyrivexDbObject whose keyed store
 * backs most properties, with static helpers that clear the table or load every row. Both
 * constructors are private, so objects come only from GetInstance or RetrieveAll. DataPattern and
 * Columns are format strings that turn these rows into JavaScript text for a grid of category or
 * brand, visit count and ratio.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace REP 
{
    [Serializable]
    public class OnlinePenetration
    : CyrivexDbObject
    {
        public int IdOnlinePenetration
        {
            get { return this["IdOnlinePenetration"].ToInt32(); }
            set { this["IdOnlinePenetration"] = value; }        
        }
        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
            set { this["IdCustomer"] = value; }        
        }
        public string DsCategory
        {
            get { return this["DsCategory"].ToString(); }
            set { this["DsCategory"] = value; }
        }
        public string DsBrand
        {
            get { return this["DsBrand"].ToString(); }
            set { this["DsBrand"] = value; }
        }
        public int? IdCategory
        {
            get { return this["IdCategory"].ToInt32(); }
            set { this["IdCategory"] = value; }
        }
        public int? IdBrand
        {
            get { return this["IdBrand"].ToInt32(); }
            set { this["IdBrand"] = value; }
        }
        /// <summary>
        /// Unlike its neighbours, this reads and writes only the private field below, not the keyed
        /// store, so it holds only what code assigns through this property.
        /// </summary>
        public int? MtEffectiveVisit
        {
            get { return _MtEffectiveVisit; }
            set { _MtEffectiveVisit = value; }
        }
        private int? _MtEffectiveVisit;
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        /// <summary>
        /// Read-only text of DtTransfer: the short date, a space, then the short time, both in the
        /// current culture's format.
        /// </summary>
        public string DsTransfer
        {
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        /// <summary>
        /// Removes every row of the table with no filter; the command is disposed as soon as it has
        /// run.
        /// </summary>
        public static void DeleteAll()
        {
            
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_PENETRATION"))
                cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// One query over the whole table yields one object per row, in reader order; an empty
        /// table gives an empty list, not null.
        /// </summary>
        public static List<OnlinePenetration> RetrieveAll()
        {
            List<OnlinePenetration> kpis = new List<OnlinePenetration>();
            #region sql
            const string sql = "SELECT * FROM REP_ONLINE_PENETRATION";
            #endregion
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql))
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    while (reader.Read())
                        kpis.Add(new OnlinePenetration(reader));

            return kpis;
        }

        /// <summary>
        /// With an id, loads that stored row through GetIt; with none, starts a blank object
        /// through Initialize(null).
        /// </summary>
        public static OnlinePenetration GetInstance(int? idOnlinePenetration = null)
        {
            return new OnlinePenetration(idOnlinePenetration);
        }

        /// <summary>
        /// Fills the object from the reader's current row, so Read must already have moved the
        /// reader onto a row.
        /// </summary>
        private OnlinePenetration(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private OnlinePenetration(int? idOnlinePenetration)
        {
            if (idOnlinePenetration.HasValue)
                GetIt((long?)idOnlinePenetration);
            else
                Initialize(null);
        }

        /// <summary>
        /// Doubled braces become literal braces under string.Format; {0} is quoted text, {1} the
        /// visits and {2} the ratio, so "Soap", 12 and 0.5 give data.push({CategoryBrand: 'Soap',
        /// Visits: 12, Ratio: 0.5 });.
        /// </summary>
        public static string DataPattern = 
            "data.push({{" +
            "CategoryBrand: '{0}', " +
            "Visits: {1}, " +
            "Ratio: {2} " +
            "}});";
        /// <summary>
        /// The first column's title is left as the {0} placeholder, while the other two titles are
        /// localized captions joined in once, when the static field is initialized.
        /// </summary>
        public static string Columns 
            = "{{ field: 'CategoryBrand', width: 200, title: '{0}' }}, " +
            "{{ field: 'Visits', width: 100, title: '" + Localization.Report.CaptionEffectiveVisits() + "' }}, " +
            "{{ field: 'Ratio', width: 100, title: '" + Localization.Report.CaptionSuccessRatio() + "' }} ";
    }    
}
