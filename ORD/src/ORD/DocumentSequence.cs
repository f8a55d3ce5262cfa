/*
 * Works out document sequence numbers from the ORD_DOCUMENT_SEQUENCE table and from the documents
 * already stored. The private constructor loads the stored row for one document type.
 * GetNextNumber returns that object and replaces its sequence number for invoices ("I") and
 * collections ("C"). For those two types it first reuses the lowest number held by a document that
 * no Invoiced invoice or Posted collection carries, and only otherwise increments the highest
 * number among those. The three _OLD methods fill a sequence object from a document's serial and
 * sequence and save it inside the caller's SqliteTransaction, reporting a failed save through the
 * document's Errors list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Mono.Data.Sqlite;
using MobileLibrary;

namespace ORD
{
    /// <summary>
    /// Each property reads and writes the field of the same name through the indexer inherited from
    /// CyrivexDbObject, and all three are handled as strings.
    /// </summary>
    public class DocumentSequence : CyrivexDbObject
    {
        #region Properties

        #region DsDocumentType

        public string DsDocumentType
        {
            get
            {
                return this["DsDocumentType"].ToString();
            }
            set
            {
                this["DsDocumentType"] = value;
            }
        }

        #endregion

        #region DsSerialNo

        public string DsSerialNo
        {
            get
            {
                return this["DsSerialNo"].ToString();
            }
            set
            {
                this["DsSerialNo"] = value;
            }
        }

        #endregion

        #region DsSequenceNo

        public string DsSequenceNo
        {
            get
            {
                return this["DsSequenceNo"].ToString();
            }
            set
            {
                this["DsSequenceNo"] = value;
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Binds the type as a parameter and reads the matching rows; Initialize is called once for
        /// each row read.
        /// </summary>
        private DocumentSequence(string documentType)
        {
            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_DOCUMENT_SEQUENCE WHERE DS_DOCUMENT_TYPE = @DS_DOCUMENT_TYPE"))
            {
                SfaDb.AddInParameter(sqlCommand, "DS_DOCUMENT_TYPE", DbType.String, documentType);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        Initialize(reader);
                    }
                }
            }

            // When Fields is still null after the read loop, as with a type that has no stored
            // row, Initialize(null) is called instead.
            if (Fields == null)
            {
                Initialize(null);
            }
        }

        #endregion

        #region Methods

        private static DocumentSequence GetInstance(string documentType)
        {
            return new DocumentSequence(documentType);
        }

        /// <summary>
        /// Bir sonraki numarayı arttırır.
        /// </summary>
        public static DocumentSequence GetNextNumber(string docType)
        {
            // For any type other than "I" or "C" the switch matches nothing, and the loaded row
            // comes back unchanged.
            DocumentSequence docSeq = GetInstance(docType);

            switch (docType)
            {
                case "I":
                    #region Invoice

                    // All invoices are loaded and filtered in memory to sales invoices; when there
                    // are none, DsSequenceNo keeps the value loaded from ORD_DOCUMENT_SEQUENCE.
                    List<InvoiceHeader> invoices = InvoiceHeader.RetrieveAll().Where(e => e.IdInvoiceType == InvoiceTypes.Sales).ToList();
                    if (invoices.Any())
                    {
                        // Picks the lowest DS_INVOICE_SEQUENCE of a sales invoice whose number no
                        // Invoiced sales invoice uses, so that number is handed out again.
                        // Example: sales invoices 0001 and 0002 are Invoiced and 0003 is not, so
                        // 0003 is returned. The type and status values are written into the SQL as
                        // their Int16 numbers.
                        string queryEmptyPage = "select a.DS_INVOICE_SEQUENCE from " +
                            "(select DS_INVOICE_SEQUENCE from ORD_INVOICE_HEADER where ID_INVOICE_TYPE=" + InvoiceTypes.Sales.ToInt16() + " and " +
                            "DS_INVOICE_SEQUENCE not  in ( select DS_INVOICE_SEQUENCE " +
                            "from ORD_INVOICE_HEADER where ID_INVOICE_TYPE=" + InvoiceTypes.Sales.ToInt16() + " and ID_INVOICE_STATUS=" + InvoiceStatuses.Invoiced.ToInt16() + ")) a " +
                            "order by DS_INVOICE_SEQUENCE limit 1";
                        using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(queryEmptyPage))
                        {
                            object idSeq = SfaDb.ExecuteScalar(sqlCommand);
                            // ExecuteScalar gives null when the query returns no row, which
                            // happens when every sales invoice number belongs to an Invoiced
                            // invoice.
                            if (idSeq != null)
                            {
                                docSeq.DsSequenceNo = idSeq.ToString();
                            }
                            else
                            {
                                // Max compares the Invoiced sequences as strings, so values of
                                // unequal length rank by characters: "9" ranks above "10". The
                                // highest is then passed to Increment.
                                docSeq.DsSequenceNo = invoices.Where(e => e.IdInvoiceStatus == InvoiceStatuses.Invoiced).Select(e => e.DsInvoiceSequence).Max().Increment();
                            }
                        }
                    }
                    #endregion
                    break;
                case "C":
                    #region Collection

                    // Same steps as the invoice case, applied to ACC_TRANSACTION rows of type
                    // Collection, with Posted as the status whose numbers count as used.
                    List<ACC.Transaction> collections = ACC.Transaction.RetrieveAll().Where(e => e.IdTransactionType == ACC.TransactionTypes.Collection).ToList();
                    if (collections.Any())
                    {
                        string queryEmptyPage = "select a.DS_DOC_SEQUENCE  " +
                            "from (select DS_DOC_SEQUENCE from ACC_TRANSACTION where ID_TRANSACTION_TYPE=" + ACC.TransactionTypes.Collection.ToInt16() + " and" +
                            " DS_DOC_SEQUENCE not in " +
                            " ( select DS_DOC_SEQUENCE from ACC_TRANSACTION where ID_TRANSACTION_TYPE=" + ACC.TransactionTypes.Collection.ToInt16() + " and ID_TRANSACTION_STATUS=" + ACC.TransactionStatuses.Posted.ToInt16() + ") ) a " +
                            " order by DS_DOC_SEQUENCE limit 1";
                        using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(queryEmptyPage))
                        {
                            object idSeq = SfaDb.ExecuteScalar(sqlCommand);
                            if (idSeq != null)
                            {
                                docSeq.DsSequenceNo = idSeq.ToString();
                            }
                            else
                            {
                                docSeq.DsSequenceNo = collections.Where(e => e.IdTransactionStatus == ACC.TransactionStatuses.Posted).Select(e => e.DsDocSequence).Max().Increment();
                            }
                        }
                    } 
                    #endregion
                    break;
            }

            // Nothing is saved here; the new sequence number exists only on the returned instance.
            return docSeq;
        }

        /// <summary>
        /// Computes the invoice's page count, then saves a type "I" sequence row with the invoice
        /// serial and its sequence after Increment, inside the caller's transaction. A failed save
        /// returns false and adds "sequence" to the invoice's Errors, but PageCount is set in both
        /// cases.
        /// </summary>
        public static bool IncrementInvoiceNumber_OLD(ref InvoiceHeader invoiceHeader, ref SqliteTransaction transaction)
        {
            bool response = true;

            DocumentTemplate documentTemplate = DocumentTemplate.GetInstance();
            int lines = invoiceHeader.InvoiceDetails.Count(e => e.Valid);
            // Valid lines divided by DetailPerPage, rounded up: with 40 per page, 0 lines give 0
            // pages, 40 give 1, and 41 give 1 + 1 = 2.
            int pageCount = (lines / documentTemplate.DetailPerPage) + ((lines % documentTemplate.DetailPerPage) == 0 ? 0 : 1);

            DocumentSequence invoiceSequence = DocumentSequence.GetInstance("I");
            invoiceSequence.DsDocumentType = "I";
            invoiceSequence.DsSerialNo = invoiceHeader.DsInvoiceSerial;
            invoiceSequence.DsSequenceNo = invoiceHeader.DsInvoiceSequence.Increment();

            if (!invoiceSequence.Save(transaction))
            {
                response = false;
                invoiceHeader.Errors.Add("sequence");
            }

            invoiceHeader.PageCount = pageCount;

            return response;
        }

        /// <summary>
        /// Same steps as IncrementInvoiceNumber_OLD for a waybill, saved as type "W" from the
        /// waybill serial and incremented sequence.
        /// </summary>
        public static bool IncrementWaybillNumber_OLD(ref WaybillHeader waybillHeader, ref SqliteTransaction transaction)
        {   
            bool response = true;

            DocumentTemplate documentTemplate = DocumentTemplate.GetInstance();
            int lines = waybillHeader.WaybillDetails.Count(e => e.Valid);
            int pageCount = (lines / documentTemplate.DetailPerPage) + ((lines % documentTemplate.DetailPerPage) == 0 ? 0 : 1);

            DocumentSequence waybillSequence = DocumentSequence.GetInstance("W");
            waybillSequence.DsDocumentType = "W";
            waybillSequence.DsSerialNo = waybillHeader.DsWaybillSerial;
            waybillSequence.DsSequenceNo = waybillHeader.DsWaybillSequence.Increment();

            if (!waybillSequence.Save(transaction))
            {
                response = false;
                waybillHeader.Errors.Add("sequence");
            }

            waybillHeader.PageCount = pageCount;

            return response;
        }

        /// <summary>
        /// Saves a type "C" sequence row from the document's serial and sequence. Unlike the
        /// invoice and waybill versions, the sequence is stored as given, without Increment, and no
        /// page count is computed.
        /// </summary>
        public static bool IncrementCollectionDocumentNumber_OLD(ACC.Transaction document, ref SqliteTransaction transaction)
        {
            bool response = true;

            DocumentSequence collectionSequence = DocumentSequence.GetInstance("C");
            collectionSequence.DsDocumentType = "C";
            collectionSequence.DsSerialNo = document.DsDocSerial;
            collectionSequence.DsSequenceNo = document.DsDocSequence;

            if (!collectionSequence.Save(transaction))
            {
                response = false;
                document.Errors.Add("sequence");
            }

            return response;
        }

        #endregion
    }
}
