/*
 * Supplies a fixed document layout: positions, widths and counts are constants returned by the
 * getters, and only the column list is read from the database.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MobileLibrary;

namespace ORD
{
    [Serializable]
    public class DocumentTemplate
    {
        #region Properties

        /// <summary>
        /// Backing list for TemplateDetails; it stays null until the property is first read or
        /// assigned.
        /// </summary>
        private List<DocumentTemplateDetail> _templateDetails;

        public short CustomerLeft
        {
            get { return 0; }
        }

        public short CustomerTop
        {
            get { return 5; }
        }

        public short CustomerWidth
        {
            get { return 60; }
        }

        public short CustomerHeight
        {
            get { return 8; }
        }

        public short DateLeft
        {
            get { return 60; }
        }

        public short DateTop
        {
            get { return 5; }
        }

        public short PageWidth
        {
            get { return 80; }
        }

        
        
        public short DetailRelativeTop
        {
            get { return 1; }
        }

        public short DetailLeft
        {
            get { return 0; }
        }

        /// <summary>
        /// The DocumentSequence _OLD methods divide by this to get page counts: 40 valid lines make
        /// 1 page, and 41 make 2.
        /// </summary>
        public short DetailPerPage
        {
            get { return 40; }
        }



        
        public short SummaryLeft
        {
            get { return 40; }
        }

        public short SummaryRelativeTop
        {
            get { return 1; }
        }



        
        public short InfoRelativeTop
        {
            get { return 1; }
        }

        public short InfoLeft
        {
            get { return 0; }
        }

        public short InfoWidth
        {
            get { return 40; }
        }

        public bool FlDisplayDetailTitle
        {
            get { return false; }
        }

        public short MtLinesPerDetail
        {
            get { return 1; }
        }

        public short MtLinesPerPage
        {
            get { return 66; }
        }


        /// <summary>
        /// Loaded from ORD_DOCUMENT_TEMPLATE_DETAIL on first read and kept on this instance.
        /// Setting null makes the next read query again.
        /// </summary>
        public List<DocumentTemplateDetail> TemplateDetails
        {
            get 
            {
                if (_templateDetails == null)
                {
                    _templateDetails = DocumentTemplateDetail.RetrieveAll();
                }
                return _templateDetails;
            }
            set
            {
                _templateDetails = value;
            }
        }

        #endregion

        #region Constructor

        #endregion

        #region Methods

        /// <summary>
        /// Always builds a new template, so each caller gets its own TemplateDetails cache, and the
        /// first read on each instance runs the query again.
        /// </summary>
        public static DocumentTemplate GetInstance()
        {
            DocumentTemplate documentTemplate = new DocumentTemplate();
            return documentTemplate;
        }

        #endregion
    }
}
