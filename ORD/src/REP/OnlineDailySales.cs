/*
 * Loads per-brand daily sales figures from REP_ONLINE_DAILY_SALES and holds the templates for
 * showing them as grid rows. Column properties go through the base class's indexer by column name,
 * while the category id and name are plain fields that the table does not hold. RetrieveAll reads
 * every row and then calls FillCategory on each one to look up its brand's category in PRD_BRAND
 * and PRD_CATEGORY. Only after that does it sort the list by brand text. DeleteAll empties the
 * table, and GetInstance builds an empty object or loads one by id.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Mono.Data.Sqlite;

using MobileLibrary;

namespace REP
{
    [Serializable]
    public class OnlineDailySales : CyrivexDbObject
    {
        public int IdOnlineDailySales
        {
            get { return this["IdOnlineDailySales"].ToInt32(); }
            set { this["IdOnlineDailySales"] = value; }
        }
        public int IdBrand
        {
            // FillCategory binds this value as its brand parameter, so it must hold the row's
            // brand before the category lookup runs.
            get { return this["IdBrand"].ToInt32(); }
            set { this["IdBrand"] = value; }
        }
        public string DsBrand
        {
            get { return this["DsBrand"].ToString(); }
            set { this["DsBrand"] = value; }
        }
        public Decimal? MtSalesRc
        {
            // Every Mt figure is read with ToNullable, so each one can come back as null. The ids
            // are read with ToInt32 instead.
            get { return this["MtSalesRc"].ToNullable<Decimal>(); }
            set { this["MtSalesRc"] = value; }
        }
        public Decimal? MtDropSize
        {
            get { return this["MtDropSize"].ToNullable<Decimal>(); }
            set { this["MtDropSize"] = value; }
        }
        public Decimal? MtMtdSalesPlan
        {
            get { return this["MtMtdSalesPlan"].ToNullable<Decimal>(); }
            set { this["MtMtdSalesPlan"] = value; }
        }
        public Decimal? MtMtdSalesPlanKg
        {
            get { return this["MtMtdSalesPlanKg"].ToNullable<Decimal>(); }
            set { this["MtMtdSalesPlanKg"] = value; }
        }
        public Decimal? MtTotalMtd
        {
            get { return this["MtTotalMtd"].ToNullable<Decimal>(); }
            set { this["MtTotalMtd"] = value; }
        }
        public Decimal? MtTotalMtdKg
        {
            get { return this["MtTotalMtdKg"].ToNullable<Decimal>(); }
            set { this["MtTotalMtdKg"] = value; }
        }
        public Decimal? MtRcVsDailyTarget
        {
            get { return this["MtRcVsDailyTarget"].ToNullable<Decimal>(); }
            set { this["MtRcVsDailyTarget"] = value; }
        }
        public Decimal? MtKgVsDailyTarget
        {
            get { return this["MtKgVsDailyTarget"].ToNullable<Decimal>(); }
            set { this["MtKgVsDailyTarget"] = value; }
        }
        public Decimal? MtSalesCs
        {
            get { return this["MtSalesCs"].ToNullable<Decimal>(); }
            set { this["MtSalesCs"] = value; }
        }
        public Decimal? MtSalesKg
        {
            get { return this["MtSalesKg"].ToNullable<Decimal>(); }
            set { this["MtSalesKg"] = value; }
        }
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        public string DsTransfer
        {
            // Uses the current culture's short date and time formats, so the text changes with the
            // device locale.
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        #region Methods

        public static void DeleteAll()
        {
            // Deletes every row with no filter. The plain category fields are not columns, so this
            // delete has nothing to clear for them.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_DAILY_SALES"))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static List<OnlineDailySales> RetrieveAll()
        {
            List<OnlineDailySales> result = new List<OnlineDailySales>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM REP_ONLINE_DAILY_SALES"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        // All rows are built while this reader is open. The category lookups start
                        // only after the using block has closed it, so only one reader is open at
                        // a time.
                        result.Add(new OnlineDailySales(rdr));
                    }
                }
            }

            // Runs one extra query per row. For 50 rows that is 51 queries in all: one SELECT for
            // the table and 50 category lookups.
            result.ForEach(k => k.FillCategory());
            // Sorted by brand text.
            return result.OrderBy(k => k.DsBrand).ToList();
        }

        /// <summary>
        /// Sets the category of the row's brand (PRD_BRAND) and the category's name.
        /// </summary>
        public void FillCategory()
        {
            // Because of the inner join, a brand with no PRD_BRAND row and a brand whose
            // ID_CATEGORY has no match in PRD_CATEGORY both return no row.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT B.ID_CATEGORY, C.DS_CATEGORY FROM PRD_BRAND B INNER JOIN PRD_CATEGORY C ON C.ID_CATEGORY = B.ID_CATEGORY WHERE B.ID_BRAND = @ID_BRAND"))
            {
                // The brand id is bound as an Int32 parameter and is not written into the SQL
                // text.
                SfaDb.AddInParameter(cmd, "ID_BRAND", DbType.Int32, IdBrand);
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    // Only the first returned row is read. When there is none, IdCategory and
                    // DsCategory keep the values they had, which are 0 and null for an object
                    // freshly built in RetrieveAll.
                    if (rdr.Read())
                    {
                        IdCategory = rdr["ID_CATEGORY"].ToInt32();
                        DsCategory = rdr["DS_CATEGORY"].ToString();
                    }
                }
            }
        }

        public static OnlineDailySales GetInstance(int? idOnlineDailySales = null)
        {
            return new OnlineDailySales(idOnlineDailySales);
        }

        #endregion Methods

        #region Constructors

        private OnlineDailySales(SqliteDataReader reader)
            : base()
        {
            Initialize(reader);
        }

        private OnlineDailySales(int? idOnlineDailySales)
            : base()
        {
            if (idOnlineDailySales != null)
            {
                // This path loads the row but never calls FillCategory. Call it afterwards if the
                // category fields are needed.
                GetIt(idOnlineDailySales);
            }
            else
            {
                Initialize(null);
            }
        }

        public OnlineDailySales()
            : base()
        {
            Initialize(null);
        }

        #endregion Constructors

        #region Members

        /// <summary>
        /// Plain fields, not table columns: the category of the row's brand, set by FillCategory.
        /// </summary>
        private string _DsCategory;
        /// <summary>
        /// Backed by a plain field rather than the indexer, so the value lives only on this object.
        /// Any object newly built from the table starts again at null.
        /// </summary>
        public string DsCategory
        {
            get { return _DsCategory; }
            set { _DsCategory = value; }
        }
        private int _IdCategory;
        /// <summary>
        /// A plain int, not nullable, so the value is 0 both before FillCategory runs and when it
        /// finds no row. The two cases cannot be told apart.
        /// </summary>
        public int IdCategory
        {
            get { return _IdCategory; }
            set { _IdCategory = value; }
        }
        #endregion Members

        /// <summary>
        /// Slots 0 to 5 are quoted strings and slots 6 to 9 are bare numbers. Because of that, RC
        /// and the month-to-date figures reach the grid as text and not as numbers.
        /// </summary>
        public static string DataPattern = "data.push({{CategoryBrand: '{0}', RC: '{1}', TotalMtd: '{2}', TotalMtdKg: '{3}', TotalMtdSalesPlan: '{4}', TotalMtdSalesPlanKg: '{5}', RcDailyTarget: {6}, KgDailyTarget: {7}, Kg: {8}, DropSize: {9} }});";
        /// <summary>
        /// Unlike the other reports, this string has doubled braces and a {0} slot, so it must go
        /// through string.Format with the title for the first column. Using it unformatted leaves
        /// doubled braces in the output.
        /// </summary>
        public static string Columns = "{{ field: 'CategoryBrand', width: 100, title: '{0}' }}, {{ field: 'RC', width: 100, title: '" + Localization.Report.CaptionRc()
            + "' }}, {{ field: 'TotalMtd', width: 100, title: '" + Localization.Report.CaptionTotalMtd()
            + "' }}, {{ field: 'TotalMtdKg', width: 100, title: '" + Localization.Report.CaptionTotalMtdKg()
            + "' }}, {{ field: 'TotalMtdSalesPlan', width: 100, title: '" + Localization.Report.CaptionTotalSalesPlan()
            + "' }}, {{ field: 'TotalMtdSalesPlanKg', width: 100, title: '" + Localization.Report.CaptionTotalSalesPlanKg()
            + "' }}, {{ field: 'RcDailyTarget', width: 100, title: '" + Localization.Report.CaptionDailyTarget()
            + "' }}, {{ field: 'KgDailyTarget', width: 100, title: '" + Localization.Report.CaptionDailyTargetKg()
            + "' }}, {{ field: 'Kg', width: 100, title: '" + Localization.Report.CaptionKg()
            + "' }}, {{ field: 'DropSize', width: 100, title: '" + Localization.Report.CaptionDropSize()
            + "' }} ";
    }
}
