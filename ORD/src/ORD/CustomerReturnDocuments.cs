/*
 * Holds one customer return document row for display: an optional document id, a text built from
 * the customer title and amount, and a sent flag.
 */
using MobileLibrary;

namespace ORD
{
    public struct CustomerReturnDocuments
    {
        private int? _idDocument;
        private string _dsDocumentInfo;
        private bool _flSent;
        
        public int? IdDocument
        {
            get { return _idDocument; }
            set { _idDocument = value; }
        }
 
        public string DsDocumentInfo
        {
            get { return _dsDocumentInfo; }
            set { _dsDocumentInfo = value; }
        }

        public bool FlSent
        {
            get { return _flSent; }
            set { _flSent = value; }
        }

        public CustomerReturnDocuments(int? __iddocument, string __dsCustomerTitle, decimal? __mtAmount, bool __flSent)
        {
            _idDocument = __iddocument;
            _dsDocumentInfo = __dsCustomerTitle;
            // The amount is appended only when both the id and the amount are non-null. For
            // example, title "X" with amount 12.5 gives "X 12.5", followed directly by
            // Utils.SfaDsHomeCurrency with no space between.
            if(__iddocument != null && __mtAmount != null)
                _dsDocumentInfo = _dsDocumentInfo + " " + __mtAmount + Utils.SfaDsHomeCurrency;
            _flSent = __flSent;
        }
    }
}
