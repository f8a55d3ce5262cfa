/*
 * Reads and updates rows of ACC_TRANSACTION_HISTORY, which hold a customer's account movements
 * with debit, credit and unclosed amounts. Besides loading a single row by id, it lists a
 * customer's payment rows and updates a row's unclosed amount. It also builds CustomerDebits items
 * for documents that still have an amount to collect. Those debit lists merge history sales with
 * device invoices from ORD_INVOICE_HEADER that are not yet sent. They do this through a UNION ALL
 * whose second branch renames its columns to match the first, so one reading loop serves both
 * sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using System.Data.Common;
using System.Data;
using MobileLibrary;

namespace ACC
{
    [Serializable]
    public class TransactionHistory : CyrivexDbObject
    {
        // PROPERTIES
        public int? IdCustomer
        {
            get { return this["IdCustomer"].ToNullable<int>(); }
            set { this["IdCustomer"] = value; }
        }

        public int? IdTransaction
        {
            get { return this["IdTransaction"].ToNullable<int>(); }
            set { this["IdTransaction"] = value; }
        }

        public DateTime? DtTransaction
        {
            get { return this["DtTransaction"].ToNullable<DateTime>(); }
            set { this["DtTransaction"] = value; }
        }

        public short? IdPaymentType
        {
            get { return this["IdPaymentType"].ToNullable<short>(); }
            set { this["IdPaymentType"] = value; }
        }

        public string DsDocNumber
        {
            get { return this["DsDocNumber"].ToString(); }
            set { this["DsDocNumber"] = value; }
        }

        public decimal? MtDebit
        {
            get { return this["MtDebit"].ToNullable<decimal>(); }
            set { this["MtDebit"] = value; }
        }

        public decimal? MtCredit
        {
            get { return this["MtCredit"].ToNullable<decimal>(); }
            set { this["MtCredit"] = value; }
        }

        /// <summary>
        /// The part of the debit that is still not closed; UpdateUnclosedAmount writes this value
        /// back to the table.
        /// </summary>
        public decimal? MtUnclosed
        {
            get { return this["MtUnclosed"].ToNullable<decimal>(); }
            set { this["MtUnclosed"] = value; }
        }

        public short? IdTransactionType
        {
            get { return this["IdTransactionType"].ToNullable<short>(); }
            set { this["IdTransactionType"] = value; }
        }

        // Static Interface
        public static TransactionHistory GetInstance(int? idPK)
        {
            return new TransactionHistory(idPK);
        }

        private TransactionHistory(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private TransactionHistory(int? idTransaction)
        {
            if (idTransaction != null)
                this.GetIt(idTransaction);
            else
                this.Initialize(null);
        }

        /// <summary>
        /// Returns null when no history row has the given transaction id. When several rows match,
        /// only the first row read is used.
        /// </summary>
        public static TransactionHistory GetInstanceByIdTransactionDebit(int idTransactionDebit)
        {
            TransactionHistory result = null;

            string sql = "SELECT * FROM ACC_TRANSACTION_HISTORY WHERE ID_TRANSACTION = @id_transaction_debit";
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql))
            {
                SfaDb.AddInParameter(command, "ID_TRANSACTION_DEBIT", DbType.Int32, idTransactionDebit);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        result = new TransactionHistory(reader);
                    }
                }
            }

            return result;
        }

            /// <summary>
            ///     Actualiza el Monto Sin Cerrar, con el indicado en el objeto
            /// </summary>
            /// <param name="transaction"></param>
            /// <returns></returns>
        public bool UpdateUnclosedAmount(ref SqliteTransaction transaction)
        {
            // Starts true and turns false only if the statement throws. Any exception is
            // swallowed, and a statement that matches no row still returns true.
            bool result=true;

            // Writes the object's current MtUnclosed to the row with its IdTransaction, so callers
            // must set MtUnclosed on this object before calling.
            string sql = " update ACC_TRANSACTION_HISTORY set MT_UNCLOSED = @mt_unclosed where ID_TRANSACTION = @id_transaction_debit ";

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql))
            {
                SfaDb.AddInParameter(command, "ID_TRANSACTION_DEBIT", DbType.Int32, this.IdTransaction);
                SfaDb.AddInParameter(command, "MT_UNCLOSED", DbType.Decimal, this.MtUnclosed);

                try
                {
                    command.ExecuteNonQuery();
                }
                catch
                {
                    result = false;
                }
            }

            return result;
        }

        public static List<TransactionHistory> RetrieveCustomerPayments(int? IdCustomer)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("    * ");
            sql.Append(" from ");
            sql.Append("    ACC_TRANSACTION_HISTORY");
            sql.Append(" where ");
            sql.Append("    ID_CUSTOMER = @ID_CUSTOMER ");
            // Keeps only rows with a credit amount, which is how payment rows are picked out from
            // the rest of the history.
            sql.Append("    AND MT_CREDIT IS NOT NULL ");

            List<TransactionHistory> result = new List<TransactionHistory>();
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, IdCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        result.Add(new TransactionHistory(reader));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A value type holding one debit document for display and collection, from either source.
        /// A default instance has a null IdTransactionDebit, zero amounts and FlHHC set to false.
        /// </summary>
        public struct CustomerDebits
        {
            private int? _idTransactionDebit;
            public int? IdTransactionDebit
            {
                get { return _idTransactionDebit; }
                set { _idTransactionDebit = value; }
            }

            private string _dsDebitInfo;
            public string DsDebitInfo
            {
                get { return _dsDebitInfo; }
                set { _dsDebitInfo = value; }
            }

            private decimal _mtUnclosed;
            public decimal MtUnclosed
            {
                get { return _mtUnclosed; }
                set { _mtUnclosed = value; }
            }

            /// <summary>
            /// True for rows from ORD_INVOICE_HEADER and false for rows from
            /// ACC_TRANSACTION_HISTORY. The value comes from the literal 1 or 0 that each branch of
            /// the queries selects as FL_HHC.
            /// </summary>
            private bool _flHHC;
            public bool FlHHC
            {
                get { return _flHHC; }
                set { _flHHC = value; }
            }
            
            /// <summary>
            /// Kept as a short date string that is already formatted for display, rather than as a
            /// DateTime.
            /// </summary>
            private string _dtTransaction;
            public string DtTransaction
            {
                get { return _dtTransaction; }
                set { _dtTransaction = value; }
            }

            private string _dsDocNumber;
            public string DsDocNumber
            {
                get { return _dsDocNumber; }
                set { _dsDocNumber = value; }
            }

            private decimal _mtDebit;
            public decimal MtDebit
            {
                get { return _mtDebit; }
                set { _mtDebit = value; }
            }

            private DateTime? _dtDue;
            public DateTime? DtDue
            {
                get { return _dtDue; }
                set { _dtDue = value; }
            }
        }

        /// <summary>
        /// Recupera las facturas del cliente no mostradas en las cuentas corrientes anteriores (aún no han llegado al backoffice ni la central)
        /// que tengan monto por cobrar. Se agrupan en una lista.
        /// </summary>
        /// <param name="IdCustomer"></param>
        /// <returns></returns>
        public static List<CustomerDebits> RetrieveByCustomer(int? IdCustomer)
        {
            List<CustomerDebits> result = new List<CustomerDebits>();

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // The literal 0 FL_HHC and the DT_DUE column give this branch the same seven columns
            // as the invoice branch, which UNION ALL needs in order to combine them.
            sql.Append("    ID_TRANSACTION, DT_TRANSACTION, DS_DOC_NUMBER, MT_DEBIT, MT_UNCLOSED, 0 FL_HHC, DT_DUE ");
            sql.Append(" from ");
            sql.Append("    ACC_TRANSACTION_HISTORY");
            sql.Append(" where ");
            sql.Append("    ID_CUSTOMER = @id_customer ");
            // Only sales rows with a positive unclosed amount count as debits still to collect.
            // The transaction type is spliced into the SQL as a number.
            sql.Append("    and ID_TRANSACTION_TYPE = " + TransactionTypes.Sales.ToInt32()); // Venta
            sql.Append("    and MT_UNCLOSED > 0");
            sql.Append(" UNION ALL");
            sql.Append(" select ");
            // For unsent device invoices MT_TOTAL_AMOUNT fills the debit and VR_MT_UNCLOSED_AMOUNT
            // the unclosed amount, so partial collections are reflected here. DT_DUE is DT_INVOICE
            // plus MT_DUE_DAYS days, computed with the SQLite datetime function.
            sql.Append("    ID_INVOICE ID_TRANSACTION, DT_INVOICE, DS_INVOICE_SERIAL || '-' || DS_INVOICE_SEQUENCE DS_DOC_NUMBER, MT_TOTAL_AMOUNT, VR_MT_UNCLOSED_AMOUNT, 1 FL_HHC, datetime(DT_INVOICE, '+' || MT_DUE_DAYS || ' days') DT_DUE ");
            sql.Append(" from ");
            sql.Append("    ORD_INVOICE_HEADER");
            sql.Append(" where ");
            sql.Append("    ID_CUSTOMER = @id_customer ");
            // Only unsent invoices in the invoiced status with an unclosed amount above zero join
            // the list.
            sql.Append("    and VR_FL_SENT = 0 ");
            sql.Append("    and ID_INVOICE_STATUS = "+ORD.InvoiceStatuses.Invoiced.ToInt32()); // Facturado
            sql.Append("    and VR_MT_UNCLOSED_AMOUNT > 0");            

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                // A single parameter is bound once, and both branches of the union reference it
                // through @id_customer.
                SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, IdCustomer);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    CustomerDebits item;
                    // There is no ORDER BY, so the items are not sorted by date or due date.
                    while (reader.Read())
                    {
                        // Column names come from the first branch of the union, so invoice rows
                        // are also read through ID_TRANSACTION, DT_TRANSACTION, MT_DEBIT and
                        // MT_UNCLOSED. DsDebitInfo joins the short date, the document number, two
                        // spaces, and then the debit amount followed directly by the home currency
                        // text. For example, a debit of 150.00 on document A-15 (serial A,
                        // sequence 15) ends with 'A-15  150.00' and the currency. DtDue stays null
                        // when the column is NULL.
                        item   = new CustomerDebits
                               {
                                    IdTransactionDebit = Convert.ToInt32(reader["ID_TRANSACTION"]),
                                    DsDebitInfo = string.Format("{0} {1}  {2}{3}"
                                    , reader["DT_TRANSACTION"].ToDateTime().ToShortDateString()
                                    , reader["DS_DOC_NUMBER"].ToString()
                                    , reader["MT_DEBIT"].ToDecimal().ToString(), Utils.SfaDsHomeCurrency),
                                    MtUnclosed = Convert.ToDecimal(reader["MT_UNCLOSED"]),
                                    FlHHC = Convert.ToBoolean(reader["FL_HHC"]),
                                    DtDue = reader["DT_DUE"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["DT_DUE"]),
                                    
                                    DtTransaction = Convert.ToDateTime(reader["DT_TRANSACTION"]).ToShortDateString(),
                                    DsDocNumber = Convert.ToString(reader["DS_DOC_NUMBER"]),
                                    MtDebit = Convert.ToDecimal(reader["MT_DEBIT"])
                               };
                               
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recupera las facturas del cliente no mostradas en las cuentas corrientes anteriores (aún no han llegado al backoffice ni la central)
        /// que tengan monto por cobrar. Se recupera solo la factura indicada. Si no se encuentra devuelve un CustomerDebits vacio.
        /// Las facturas validas son aquellas que son Ventas de ACC_TRANSACTION_HISTORY y
        /// aquellas de ORD_INVOICE_HEADER que no hayan sido enviadas
        /// </summary>
        /// <param name="IdTransaction"></param>
        /// <param name="retrieveOnlyUnclosedDocs"></param>
        /// <returns></returns>
        public static CustomerDebits RetrieveByTransaction(int? IdTransaction, bool retrieveOnlyUnclosedDocs)
        {
            // This default instance is returned when no row matches, so callers check
            // IdTransactionDebit for null rather than checking the result for null.
            CustomerDebits result = new CustomerDebits();
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("    ID_TRANSACTION, DT_TRANSACTION, DS_DOC_NUMBER, MT_DEBIT, MT_UNCLOSED, 0 FL_HHC ");
            sql.Append(" from ");
            sql.Append("    ACC_TRANSACTION_HISTORY");
            sql.Append(" where ");
            sql.Append("    ID_TRANSACTION = @id_transaction ");
            sql.Append("    and ID_TRANSACTION_TYPE = " + TransactionTypes.Sales.ToInt32()); // Venta
            // With retrieveOnlyUnclosedDocs false, fully collected documents are returned too.
            // With true, only documents with an amount above zero left are returned.
            if (retrieveOnlyUnclosedDocs)
                sql.Append("    and MT_UNCLOSED > 0");
            sql.Append(" UNION ALL");
            sql.Append(" select ");
            // DT_DUE is not selected in either branch here, so the returned item's DtDue stays
            // null.
            sql.Append("    ID_INVOICE ID_TRANSACTION, DT_INVOICE, DS_INVOICE_SERIAL || '-' || DS_INVOICE_SEQUENCE DS_DOC_NUMBER, MT_TOTAL_AMOUNT, VR_MT_UNCLOSED_AMOUNT, 1 FL_HHC ");
            sql.Append(" from ");
            sql.Append("    ORD_INVOICE_HEADER");
            sql.Append(" where ");
            sql.Append("    ID_INVOICE = @id_transaction ");
            sql.Append("    and VR_FL_SENT = 0 ");
            if (retrieveOnlyUnclosedDocs)
                sql.Append("    and VR_MT_UNCLOSED_AMOUNT > 0");

            // Both branches share @id_transaction, so one id is looked up as a history transaction
            // id and as an invoice id at the same time.
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql.ToString()))
            {
                SfaDb.AddInParameter(command, "ID_TRANSACTION", DbType.Int32, IdTransaction);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    CustomerDebits item;
                    while (reader.Read())
                    {
                        item = new CustomerDebits
                        {
                            IdTransactionDebit = Convert.ToInt32(reader["ID_TRANSACTION"]),
                            DsDebitInfo = string.Format("{0} {1}  {2}{3}"
                             , reader["DT_TRANSACTION"].ToDateTime().ToShortDateString()
                             , reader["DS_DOC_NUMBER"].ToString()
                             , reader["MT_DEBIT"].ToDecimal().ToString(), Utils.SfaDsHomeCurrency),
                            MtUnclosed = Convert.ToDecimal(reader["MT_UNCLOSED"]),
                            FlHHC = Convert.ToBoolean(reader["FL_HHC"]),
                            DtTransaction = Convert.ToDateTime(reader["DT_TRANSACTION"]).ToShortDateString(),
                            DsDocNumber = Convert.ToString(reader["DS_DOC_NUMBER"]),
                            MtDebit = Convert.ToDecimal(reader["MT_DEBIT"])
                        };

                        // Each row overwrites the result, so if both the history table and the
                        // invoice header hold the id, the item from the row read last is returned.
                        result = item;
                    }
                }
            }

            return result;
        }
    }
}
