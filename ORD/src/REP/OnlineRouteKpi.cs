/*
 * Represents one row of REP_ONLINE_ROUTE_KPI: route visit counts held as nullable integers in a
 * CyrivexDbObject's keyed store, plus the transfer time. Static helpers clear the table or load
 * every row, and GetInstance is the only public way to get a single object. DataPattern and
 * Columns describe a two-column key and value grid as JavaScript text.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace REP
{
    [Serializable]
    public class OnlineRouteKpi
    : CyrivexDbObject
    {
        public int IdOnlineRouteKpi
        {
            get { return this["IdOnlineRouteKpi"].ToInt32(); }
            set { this["IdOnlineRouteKpi"] = value; }        
        }

        /// <summary>
        /// The counts are read through ToNullable&lt;int&gt;, unlike the ToInt32 read of the
        /// identifier, so each can carry no value instead of a number.
        /// </summary>
        public int? MtVisitScheduled
        {
            get { return this["MtVisitScheduled"].ToNullable<int>(); }
            set { this["MtVisitScheduled"] = value; }
        }
        public int? MtAllVisitDone
        {
            get { return this["MtAllVisitDone"].ToNullable<int>(); }
            set { this["MtAllVisitDone"] = value; }
        }
        public int? MtAllEffectiveVisit
        {
            get { return this["MtAllEffectiveVisit"].ToNullable<int>(); }
            set { this["MtAllEffectiveVisit"] = value; }
        }
        public int? MtEffVisitScheduled
        {
            get { return this["MtEffVisitScheduled"].ToNullable<int>(); }
            set { this["MtEffVisitScheduled"] = value; }
        }
        public int? MtEffVisitUnscheduled
        {
            get { return this["MtEffVisitUnscheduled"].ToNullable<int>(); }
            set { this["MtEffVisitUnscheduled"] = value; }
        }
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        public string DsTransfer
        {
            get { return DtTransfer.ToShortDateString()+ " " + DtTransfer.ToShortTimeString(); }
        }

        /// <summary>
        /// Deletes every row of the table, with no condition, and disposes the command afterwards.
        /// </summary>
        public static void DeleteAll()
        {
            
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_ROUTE_KPI"))
                cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds one object per row from a single full-table query; with no rows the list comes
        /// back empty.
        /// </summary>
        public static List<OnlineRouteKpi> RetrieveAll()
        {
                                    List<OnlineRouteKpi> kpis = new List<OnlineRouteKpi>();
            #region sql
            const string sql = "SELECT * FROM REP_ONLINE_ROUTE_KPI";
            #endregion
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql))
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    while (reader.Read())
                        kpis.Add(new OnlineRouteKpi(reader));
            
            return kpis;
        }

        /// <summary>
        /// A given id loads that stored row through GetIt; null, the default, gives a fresh blank
        /// object.
        /// </summary>
        public static OnlineRouteKpi GetInstance(int? idOnlineKpi = null)
        {
            return new OnlineRouteKpi(idOnlineKpi);
        }
        
        /// <summary>
        /// Copies the reader's current row into the object, so the caller must have called Read
        /// first.
        /// </summary>
        private OnlineRouteKpi(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private OnlineRouteKpi(int? idOnlineKpi)
        {
            if (idOnlineKpi.HasValue)
                GetIt((long?)idOnlineKpi);
            else
                Initialize(null);
        }

        /// <summary>
        /// Under string.Format, "Visits" and 7 give data.push({Key: 'Visits', Value: 7 });, because
        /// {0} sits inside quotes and {1} is written as a bare value.
        /// </summary>
        public static string DataPattern = "data.push({{Key: '{0}', Value: {1} }});";
        /// <summary>
        /// Both column titles are blank spaces, and the braces here are single rather than doubled
        /// as in DataPattern.
        /// </summary>
        public static string Columns = "{ field: 'Key', width: 300, title: '  ' }, { field: 'Value', width: 100, title: '  ' } ";
    }
}
