/*
 * Maps rows of REP_ONLINE_DOCUMENT, which carry order, invoice, amount and status columns, to
 * objects and holds the JavaScript templates for showing them in a grid. Column properties read
 * and write the base class's indexer under the column name. RetrieveAll reads every row and
 * returns the list sorted by order status text, and DeleteAll empties the table. No public
 * constructor is declared, so code outside the class gets a single object through GetInstance.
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
    public class OnlineDocument : CyrivexDbObject
    {
        public int IdOnlineDocument
        {
            // Like every column property here, the getter converts whatever the indexer holds
            // under the column name, and the setter stores the value as it is.
            get { return this["IdOnlineDocument"].ToInt32(); }
            set { this["IdOnlineDocument"] = value; }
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
        public int IdCreditControlStatus
        {
            get { return this["IdCreditControlStatus"].ToInt32(); }
            set { this["IdCreditControlStatus"] = value; }
        }
        public DateTime DtOrder
        {
            // Read with ToDateTime into a non-nullable DateTime, unlike DtInvoice, so an order
            // date is always returned as a value.
            get { return this["DtOrder"].ToDateTime(); }
            set { this["DtOrder"] = value; }
        }
        public string DsOrderStatus
        {
            get { return this["DsOrderStatus"].ToString(); }
            set { this["DsOrderStatus"] = value; }
        }
        public string DsInvoiceNo
        {
            get { return this["DsInvoiceNo"].ToString(); }
            set { this["DsInvoiceNo"] = value; }
        }
        /// <summary>
        /// Null when the row has no invoice date, so the InvoiceDate slot in the row template needs
        /// a fallback.
        /// </summary>
        public DateTime? DtInvoice
        {
            get { return this["DtInvoice"].ToNullable<DateTime>(); }
            set { this["DtInvoice"] = value; }
        }
        public decimal? MtTotalAmount
        {
            // Both money columns can be null. A null passed to string.Format becomes empty text,
            // so the unquoted Amount slot would come out as "Amount: ," unless a number is put in
            // its place before formatting.
            get { return this["MtTotalAmount"].ToNullable<Decimal>(); }
            set { this["MtTotalAmount"] = value; }
        }
        public decimal? MtDebit
        {
            get { return this["MtDebit"].ToNullable<Decimal>(); }
            set { this["MtDebit"] = value; }
        }
        public string DsCreditControlStatus
        {
            get { return this["DsCreditControlStatus"].ToString(); }
            set { this["DsCreditControlStatus"] = value; }
        }
        public string DsProcessedByLegacy
        {
            get { return this["DsProcessedByLegacy"].ToString(); }
            set { this["DsProcessedByLegacy"] = value; }
        }
        public DateTime DtTransfer
        {
            get { return this["DtTransfer"].ToDateTime(); }
            set { this["DtTransfer"] = value; }
        }
        public string DsTransfer
        {
            // The text depends on the current culture's short date and time formats.
            get { return DtTransfer.ToShortDateString() + " " + DtTransfer.ToShortTimeString(); }
        }

        #region Methods

        public static void DeleteAll()
        {
            // Deletes every row with no filter and returns no count.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("delete from REP_ONLINE_DOCUMENT"))
            {
                cmd.ExecuteNonQuery();
            }
        }

        public static List<OnlineDocument> RetrieveAll()
        {
            List<OnlineDocument> result = new List<OnlineDocument>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM REP_ONLINE_DOCUMENT"))
            {
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(cmd))
                {
                    while (rdr.Read())
                    {
                        // Each object must be built from the current row before the next Read
                        // moves the reader on.
                        result.Add(new OnlineDocument(rdr));
                    }
                }
            }

            // Sorted by order status text, the same as OnlineOrderStatus.
            return result.OrderBy(k => k.DsOrderStatus).ToList();
        }

        /// <summary>
        /// The default null gives an empty object without any database read. Passing an id loads
        /// that row through GetIt.
        /// </summary>
        public static OnlineDocument GetInstance(int? idOnlineDocument = null)
        {
            return new OnlineDocument(idOnlineDocument);
        }

        #endregion Methods

        #region Constructors

        private OnlineDocument(SqliteDataReader reader)
            : base()
        {
            Initialize(reader);
        }

        private OnlineDocument(int? idOnlineDocument)
            : base()
        {
            // When the id is null GetIt is skipped and the object is only initialized, so a
            // missing id never reaches the database.
            if (idOnlineDocument != null)
            {
                GetIt(idOnlineDocument);
            }
            else
            {
                Initialize(null);
            }
        }

        #endregion Constructors

        /// <summary>
        /// Ten slots, 0 to 9. Amount (6) and Quantity (7) go in unquoted and must be numbers. All
        /// the others are quoted. The key AlreadyIn1C takes its column title from
        /// CaptionProcessedByLegacy.
        /// </summary>
        public static string DataPattern = "data.push({{No: '{0}', OrderDate: '{1}', InvoiceNo: '{2}', InvoiceDate: '{3}', CustomerCode: '{4}', Customer: '{5}', Amount: {6}, Quantity: {7}, Status: '{8}', AlreadyIn1C: '{9}' }});";
        /// <summary>
        /// One column for each DataPattern key, in the same order. Single braces, so this string is
        /// not passed to string.Format.
        /// </summary>
        public static string Columns = "{ field: 'No', width: 100, title: '" + Localization.Report.CaptionNo()
            + "' }, { field: 'OrderDate', width: 100, title: '" + Localization.Report.CaptionOrderDate()
            + "' }, { field: 'InvoiceNo', width: 100, title: '" + Localization.Report.CaptionInvoiceNo()
            + "' }, { field: 'InvoiceDate', width: 100, title: '" + Localization.Report.CaptionInvoiceDate()
            + "' }, { field: 'CustomerCode', width: 100, title: '" + Localization.Report.CaptionCustomerCode()
            + "' }, { field: 'Customer', width: 100, title: '" + Localization.Report.CaptionCustomer()
            + "' }, { field: 'Amount', width: 100, title: '" + Localization.Report.CaptionAmount()
            + "' }, { field: 'Quantity', width: 100, title: '" + Localization.Report.CaptionQuantity()
            + "' }, { field: 'Status', width: 100, title: '" + Localization.Report.CaptionStatus()
            + "' }, { field: 'AlreadyIn1C', width: 100, title: '" + Localization.Report.CaptionProcessedByLegacy()
            + "' } ";
    }
}
