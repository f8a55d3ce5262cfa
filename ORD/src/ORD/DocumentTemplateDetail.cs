/*
 * Wraps one row of ORD_DOCUMENT_TEMPLATE_DETAIL, exposing its fields through the indexer inherited
 * from CyrivexDbObject, and loads either every row or a single row by id.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MobileLibrary;

namespace ORD
{
    [Serializable]
    public class DocumentTemplateDetail : CyrivexDbObject
    {
        #region Properties

        /// <summary>
        /// Read through ToNullable, whereas IdDocumentColumn is read with ToInt32 and has no null
        /// form.
        /// </summary>
        public Nullable<int> MtSequence
        {
            get {
                return this["MtSequence"].ToNullable<int>();
            }
            set
            {
                this["MtSequence"] = value;
            }
        }

        public int IdDocumentColumn
        {
            get
            {
                return this["IdDocumentColumn"].ToInt32();
            }
            set
            {
                this["IdDocumentColumn"] = value;
            }
        }

        public string DsColumn
        {
            get
            {
                return this["DsColumn"].ToString();
            }
            set
            {
                this["DsColumn"] = value;
            }
        }

        public Nullable<short> MtWidth
        {
            get
            {
                return this["MtWidth"].ToNullable<short>();
            }
            set
            {
                this["MtWidth"] = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor for a blank detail with no database row behind it.
        /// </summary>
        public DocumentTemplateDetail()
        {
            Initialize(null);
        }

        /// <summary>
        /// Wraps the reader's current row; only RetrieveAll uses it.
        /// </summary>
        private DocumentTemplateDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// With an id, GetIt loads that row; with null the detail starts blank, as with the public
        /// constructor.
        /// </summary>
        private DocumentTemplateDetail(Nullable<long> idTemplateDetail)
        {
            if (idTemplateDetail.HasValue)
            {
                GetIt(idTemplateDetail);
            }
            else
            {
                Initialize(null);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads every row with no WHERE or ORDER BY, so the list comes in whatever order SQLite
        /// returns rather than in MtSequence order. An empty table gives an empty list.
        /// </summary>
        public static List<DocumentTemplateDetail> RetrieveAll()
        {
            List<DocumentTemplateDetail> DocumentTemplateDetails = new List<DocumentTemplateDetail>();
            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_DOCUMENT_TEMPLATE_DETAIL"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        DocumentTemplateDetails.Add(new DocumentTemplateDetail(reader));
                    }
                }
            }
            return DocumentTemplateDetails;
        }

        /// <summary>
        /// Passes the id through: null gives a blank detail, and a value loads that row.
        /// </summary>
        public static DocumentTemplateDetail GetInstance(Nullable<long> idTemplateDetail)
        {
            return new DocumentTemplateDetail(idTemplateDetail);
        }

        #endregion
    }
}
