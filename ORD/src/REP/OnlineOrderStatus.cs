/*
 * Maps rows of the REP_ONLINE_ORDER_STATUS table to typed properties and offers static helpers to
 * clear, read and create such objects for an online order status report. Each property reads and
 * writes a named value through the base class indexer, converting it with ToInt32, ToDateTime,
 * ToNullable or ToString on the way out. RetrieveAll builds one object per reader row through the
 * private reader constructor, while GetInstance either hands an id to GetIt or starts an empty
 * object with Initialize(null). DataPattern and Columns are text fragments for a JavaScript grid:
 * a per-row push statement and a column list whose field names match it.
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
    public class OnlineOrderStatus : CyrivexDbObject
    {
        public int IdOnlineOrderStatu
        {
            get { return this["IdOnlineOrderStatu"].ToInt32(); }
            set { this["IdOnlineOrderStatu"] = value; }
        }
        public int IdOrder
        {
            get { return this["IdOrder"].ToInt32(); }
            set { this["IdOrder"] = value; }
        }
        public int IdOrderStatus
        {
            get { return this["IdOrderStatus"].ToInt32(); }
            set { this["IdOrderStatus"] = value; }
        }
        public DateTime DtOrder
        {
            get { return this["DtOrder"].ToDateTime(); }
            set { this["DtOrder"] = value; }
        }
        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
            set { this["IdCustomer"] = value; }
        }
        public string DsTitle
        {
            get { return this["DsTitle"].ToString(); }
            set { this["DsTitle"] = value; }
        }
        public string DsSignboard
        {
            get { return this["DsSignboard"].ToString(); }
            set { this["DsSignboard"] = value; }
        }
        public Decimal? MtAmountTotal
        {
            get { return this["MtAmountTotal"].ToNullable<Decimal>(); }
            set { this["MtAmountTotal"] = value; }
        }
        public string DsOrderStatus
        {
            get { return this["DsOrderStatus"].ToString(); }
            set { this["DsOrderStatus"] = value; }
        }
        public string DsProcessedByLegacy
        {
            get { return this["DsProcessedByLegacy"].ToString(); }
            set { this["DsProcessedByLegacy"] = value; }
        }
        public decimal? MtQuantityRc
        {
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
        public string DsCreditControlStatus
        {
            get { return this["DsCreditControlStatus"].ToString(); }
            set { this["DsCreditControlStatus"] = value; }
        }
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        public string DsTransferStatus
        {
            get { return this["DsTransferStatus"].ToString(); }
            set { this["DsTransferStatus"] = value; }
        }
        /// <summary>
        /// Read-only display text built from DtTransfer: the short date and the short time in the
        /// current culture, joined by a single space; it has no setter and is not stored under its
        /// own key.
        /// </summary>
        public string DsTransfer
        {
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        #region Methods

        /// <summary>
        /// Removes every row of the table with no filter, so any previously loaded status rows are
        /// gone after this call.
        /// </summary>
        public static void DeleteAll()
        {
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_ORDER_STATUS"))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the whole table, wraps each row in a new object, and returns the list sorted by
        /// status text.
        /// </summary>
        public static List<OnlineOrderStatus> RetrieveAll()
        {
            List<OnlineOrderStatus> result = new List<OnlineOrderStatus>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM REP_ONLINE_ORDER_STATUS"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        result.Add(new OnlineOrderStatus(rdr));
                    }
                }
            }

            // OrderBy is a stable sort, so rows with the same DsOrderStatus keep the order in
            // which the reader returned them.
            return result.OrderBy(k => k.DsOrderStatus).ToList();
        }

        /// <summary>
        /// With no argument or null the object starts empty through Initialize(null); with a value
        /// the id is passed to GetIt.
        /// </summary>
        public static OnlineOrderStatus GetInstance(int? idOnlineOrderStatu = null)
        {
            return new OnlineOrderStatus(idOnlineOrderStatu);
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Private, and within this class only RetrieveAll calls it, once for each row the reader
        /// is positioned on.
        /// </summary>
        private OnlineOrderStatus(SqliteDataReader reader)
            : base()
        {
            Initialize(reader);
        }

        private OnlineOrderStatus(int? idOnlineOrderStatu)
            : base()
        {
            if (idOnlineOrderStatu != null)
            {
                GetIt(idOnlineOrderStatu);
            }
            else
            {
                Initialize(null);
            }
        }

        #endregion Constructors

        /// <summary>
        /// Doubled braces are escapes for string.Format and come out as single braces, so each
        /// formatted row becomes one data.push call with an object literal; the order date,
        /// customer, status and transfer status arguments are quoted, while quantity is inserted
        /// unquoted as a number.
        /// </summary>
        public static string DataPattern = "data.push({{OrderDate: '{0}', Customer: '{1}', Quantity: {2}, Status: '{3}', TransferStatus: '{4}'  }});";
        /// <summary>
        /// A static initializer evaluates this once, when the class is first initialized, so the
        /// column titles carry the localization in effect at that moment; the field names must
        /// match those used in DataPattern.
        /// </summary>
        public static string Columns = " { field: 'OrderDate', width: 100, title: '" + Localization.Report.CaptionOrderDate()
            + "' }, { field: 'Customer', width: 200, title: '" + Localization.Report.CaptionCustomer()
            + "' }, { field: 'Quantity', width: 100, title: '" + Localization.Report.CaptionQuantity()
            + "' }, { field: 'Status', width: 100, title: '" + Localization.Report.CaptionStatus()
            + "' }, { field: 'TransferStatus', width: 125, title: '" + Localization.Report.CaptionTransferStatus()
            + "' } ";
    }
}
