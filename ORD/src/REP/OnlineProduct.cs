/*
 * Maps rows of REP_ONLINE_PRODUCT, which hold a category, a customer and four quantity columns, to
 * objects and holds the templates for a two-column grid of category and quantity. Column
 * properties go through the base class's indexer by column name. RetrieveAll reads all rows and
 * sorts them by category text, and DeleteAll empties the table. Objects come from GetInstance,
 * from the public parameterless constructor, or from the private reader constructor during
 * RetrieveAll.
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
    public class OnlineProduct : CyrivexDbObject
    {
        public int IdOnlineProduct
        {
            // The getter converts the value stored under the column name with ToInt32, and the
            // setter stores the int as it is.
            get { return this["IdOnlineProduct"].ToInt32(); }
            set { this["IdOnlineProduct"] = value; }
        }
        public string DsCategory
        {
            get { return this["DsCategory"].ToString(); }
            set { this["DsCategory"] = value; }
        }
        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
            set { this["IdCustomer"] = value; }
        }
        public int IdCategory
        {
            // A plain int read with ToInt32. RetrieveAll sorts by DsCategory and never reads this
            // value.
            get { return this["IdCategory"].ToInt32(); }
            set { this["IdCategory"] = value; }
        }
        public decimal? MtQuantityRc
        {
            // The four quantities use ToNullable, so each one can be null. Because DataPattern
            // puts Quantity in as a bare number, a null must become a number before formatting.
            get { return this["MtQuantityRc"].ToNullable<Decimal>(); }
            set { this["MtQuantityRc"] = value; }
        }
        public decimal? MtQuantityCs
        {
            get { return this["MtQuantityCs"].ToNullable<Decimal>(); }
            set { this["MtQuantityCs"] = value; }
        }
        public decimal? MtQuantityPi
        {
            get { return this["MtQuantityPi"].ToNullable<Decimal>(); }
            set { this["MtQuantityPi"] = value; }
        }
        public decimal? MtQuantityKg
        {
            get { return this["MtQuantityKg"].ToNullable<Decimal>(); }
            set { this["MtQuantityKg"] = value; }
        }
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        public string DsTransfer
        {
            // Joins the current culture's short date and time, so the text differs between device
            // locales.
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        #region Methods

        public static void DeleteAll()
        {
            // Deletes every row in the table with no filter.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_PRODUCT"))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static List<OnlineProduct> RetrieveAll()
        {
            List<OnlineProduct> result = new List<OnlineProduct>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM REP_ONLINE_PRODUCT"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        // The reader is positioned on one row here, and the object must be built
                        // from it before the loop reads the next.
                        result.Add(new OnlineProduct(rdr));
                    }
                }
            }

            // Rows are sorted by category text and not by IdCategory.
            return result.OrderBy(k => k.DsCategory).ToList();
        }

        /// <summary>
        /// With no argument the object is empty, and no database read happens. With an id the
        /// private constructor loads that row through GetIt.
        /// </summary>
        public static OnlineProduct GetInstance(int? idOnlineProduct = null)
        {
            return new OnlineProduct(idOnlineProduct);
        }

        #endregion Methods

        #region Constructors

        private OnlineProduct(SqliteDataReader reader)
            : base()
        {
            Initialize(reader);
        }

        private OnlineProduct(int? idOnlineProduct)
            : base()
        {
            // A non-null id reads one row through GetIt. A null id only initializes the object.
            if (idOnlineProduct != null)
            {
                GetIt(idOnlineProduct);
            }
            else
            {
                Initialize(null);
            }
        }

        /// <summary>
        /// A public parameterless constructor gives an empty object without reading the database.
        /// </summary>
        public OnlineProduct()
            : base()
        {
            // Follows the same Initialize(null) path as GetInstance with no argument.
            Initialize(null);
        }

        #endregion Constructors

        /// <summary>
        /// Row template for the grid. Category is quoted and slot 1 (Quantity) is a bare number.
        /// The doubled braces come out as literal braces after string.Format.
        /// </summary>
        public static string DataPattern = "data.push({{Category: '{0}', Quantity: {1} }});";
        /// <summary>
        /// Field names must match DataPattern. This string has single braces, so it is used as it
        /// is and not formatted.
        /// </summary>
        public static string Columns = "{ field: 'Category', width: 300, title: '" + Localization.Report.CaptionCategory()
            + "' }, { field: 'Quantity', width: 100, title: '" + Localization.Report.CaptionQuantity()
            + "' } ";
    }
}
