/*
 * Holds one row of a bulk invoice listing: a document id and the customer title, serial, sequence
 * and type strings, each behind a plain read-write property. Because it is a struct, assigning it
 * copies every field, so setting a property on a copy leaves the original unchanged.
 */
namespace ORD
{
    public struct BulkInvoiceList
    {
        private int _idDocument;
        private string _dsCustomerTitle;
        private string _dsDocumentSerial;
        private string _dsDocumentSequence;
        private string _dsDocumentType;

        public int IdDocument 
        {
            get { return _idDocument; }
            set { _idDocument = value; }
        }

        public string DsCustomerTitle
        {
            get { return _dsCustomerTitle; }
            set { _dsCustomerTitle = value; }
        }

        public string DsDocumentSerial
        {
            get { return _dsDocumentSerial; }
            set { _dsDocumentSerial = value; }
        }

        public string DsDocumentSequence
        {
            get { return _dsDocumentSequence; }
            set { _dsDocumentSequence = value; }
        }

        public string DsDocumentType
        {
            get { return _dsDocumentType; }
            set { _dsDocumentType = value; }
        }

        /// <summary>
        /// Each argument goes to the field in the same position, so the last argument,
        /// __dsDocumenttype, becomes DsDocumentType. The constructor sets all five fields.
        /// </summary>
        public BulkInvoiceList(int __idDocument, string __dsCustomerTitle, string __dsDocumentSerial, string __dsDocumentSequence, string __dsDocumenttype)
        {
            _idDocument = __idDocument;
            _dsCustomerTitle = __dsCustomerTitle;
            _dsDocumentSerial = __dsDocumentSerial;
            _dsDocumentSequence = __dsDocumentSequence;
            _dsDocumentType = __dsDocumenttype;
        }
    }
}
