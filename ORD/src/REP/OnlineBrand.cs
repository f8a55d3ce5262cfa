/*
 * Maps rows of the REP_ONLINE_BRAND table to objects and holds the text templates used to show
 * them in a grid. Each column property reads and writes the base class's indexer under the
 * column's name, so property code and indexer keys must stay in step. DeleteAll empties the table,
 * RetrieveAll reads every row through the private reader constructor, and GetInstance builds
 * either an empty object or one loaded by id. DataPattern and Columns are static strings that are
 * filled with string.Format to write JavaScript row and column definitions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mono.Data.Sqlite;

using MobileLibrary;

namespace REP
{
    [Serializable]
    public class OnlineBrand : CyrivexDbObject
    {
        public int IdOnlineBrand
        {
            // The getter converts the value stored under the column name with ToInt32. The setter
            // stores the int as it is, with no conversion.
            get { return this["IdOnlineBrand"].ToInt32(); }
            set { this["IdOnlineBrand"] = value; }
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
        public string DsSignboard
        {
            get { return this["DsSignboard"].ToString(); }
            set { this["DsSignboard"] = value; }
        }
        public string DsTitle
        {
            get { return this["DsTitle"].ToString(); }
            set { this["DsTitle"] = value; }
        }
        /// <summary>
        /// Holds the customer as an id only. Neither DataPattern nor Columns reads this property,
        /// so any customer text in a row must come from elsewhere.
        /// </summary>
        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
            set { this["IdCustomer"] = value; }
        }
        /// <summary>
        /// The getter returns ToInt32 wrapped as a nullable, so a database null does not come back
        /// as null here. IdBrand works the same way.
        /// </summary>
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
        public decimal? MtQuantityRc
        {
            // All four quantity columns use ToNullable, so unlike IdCategory their getters can
            // return null.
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
            // Joins the current culture's short date and short time with a space, so the same
            // DtTransfer reads differently on devices with different locales. It has no setter and
            // no indexer key of its own.
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        #region Methods

        public static void DeleteAll()
        {
            // Removes every row with no filter and returns no count of deleted rows.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_BRAND"))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static List<OnlineBrand> RetrieveAll()
        {
            List<OnlineBrand> result = new List<OnlineBrand>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM REP_ONLINE_BRAND"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        // Each Read moves to the next row, so the object has to be built from the
                        // current row before the loop calls Read again.
                        result.Add(new OnlineBrand(rdr));
                    }
                }
            }

            // Unlike the other reports, rows are returned in reader order with no sort.
            return result;
        }

        /// <summary>
        /// With no argument the id is null, which gives the same empty object as the public
        /// parameterless constructor.
        /// </summary>
        public static OnlineBrand GetInstance(int? idOnlineBrand = null)
        {
            return new OnlineBrand(idOnlineBrand);
        }

        #endregion Methods

        #region Constructors

        private OnlineBrand(SqliteDataReader reader)
            : base()
        {
            // Hands the reader, already positioned on a row, to Initialize. RetrieveAll is the
            // only code shown that calls this constructor.
            Initialize(reader);
        }

        private OnlineBrand(int? idOnlineBrand)
            : base()
        {
            // A null id gives an empty object. Any other id loads that row.
            if (idOnlineBrand != null)
            {
                GetIt(idOnlineBrand);
            }
            else
            {
                Initialize(null);
            }
        }

        /// <summary>
        /// Takes the same Initialize(null) path as GetInstance with a null id, so no database read
        /// happens.
        /// </summary>
        public OnlineBrand()
            : base()
        {
            Initialize(null);
        }

        #endregion Constructors

        /// <summary>
        /// Customer and CategoryBrand are quoted and slot 2 (Quantity) is a bare number.
        /// </summary>
        public static string DataPattern = "data.push({{Customer: '{0}', CategoryBrand: '{1}', Quantity: {2} }});";
        /// <summary>
        /// Must be passed to string.Format. {0} fills the CategoryBrand column title and the
        /// doubled braces become single braces.
        /// </summary>
        public static string Columns = "{{ field: 'Customer', width: 200, title: '" + Localization.Report.CaptionCustomer()
            + "' }}, {{ field: 'CategoryBrand', width: 200, title: '{0}' }}, {{ field: 'Quantity', width: 100, title: '" + Localization.Report.CaptionQuantity()
            + "' }} ";
    }
}
