/*
 * Reads and represents audit headers from the MEM_AUDIT table, along with their detail rows. The
 * static queries return only rows whose VR_FL_SENT is 0, and they build one Audit per row through
 * the private reader constructor. GetInstance builds an Audit by id, or a blank one when the id is
 * null. AuditDetails loads its rows lazily on the first read, keyed by IdAudit, so IdAudit must
 * already be set at that moment for stored details to be fetched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MEM
{
    /// <summary>
    /// Audit header held in the CyrivexDbObject field store; the bracketed keys name the fields
    /// read and written.
    /// </summary>
    public class Audit : CyrivexDbObject
    {
        private List<AuditDetail> _AuditDetails;
        
        public int? IdAudit { get { return this["IdAudit"].ToNullable<int>(); } set { this["IdAudit"] = value; } }
        public DateTime? DtAudit { get { return this["DtAudit"].ToNullable<DateTime>(); } set { this["DtAudit"] = value; } }
        public int? IdCustomer { get { return this["IdCustomer"].ToNullable<int>(); } set { this["IdCustomer"] = value; } }
        public string DsComment { get { return this["DsComment"].ToString(); } set { this["DsComment"] = value; } }
        /// <summary>
        /// The flag is written as 1 or 0 rather than as a bool, because the queries compare
        /// VR_FL_SENT with the integer 0.
        /// </summary>
        public bool FlSent { get { return this["VrFlSent"].ToBoolean(); } set { this["VrFlSent"] = value ? 1 : 0; } }

        public static List<Audit> RetrieveAll()
        {
            List<Audit> objs = new List<Audit>();

            // Only unsent rows come back. An empty or fully sent table gives an empty list, not
            // null.
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_AUDIT WHERE VR_FL_SENT = 0"))
            using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                while (reader.Read())
                    objs.Add(new Audit(reader));

            return objs;
        }

        public static Audit GetInstance(int? idAudit)
        {
            return new Audit(idAudit);
        }

        private Audit(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        private Audit(int? idAudit)
        {
            // A null id skips the lookup and yields a blank object through Initialize(null).
            if (idAudit != null)
                this.GetIt(idAudit);
            else
                this.Initialize(null);
        }

        public static Audit RetrieveExistingAudit(int idCustomer)
        {
            // Starting from a blank instance means callers always get a non-null Audit. If the
            // customer has no unsent audit, its IdAudit stays null.
            Audit retorno = GetInstance(null);

            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_AUDIT WHERE ID_CUSTOMER = @ID_CUSTOMER AND VR_FL_SENT = 0"))
            {
                MobileLibrary.SfaDb.AddInParameter(dbCommand, "ID_CUSTOMER", DbType.Int32, idCustomer);

                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                    if (reader.Read())
                        retorno = new Audit(reader);
            }

            return retorno;
        }
        
        public List<AuditDetail> AuditDetails
        {
            get
            {
                // The list is fetched once and then cached. If IdAudit was null on the first read,
                // the empty list is cached and is kept even after IdAudit is set later.
                if (this._AuditDetails == null)
                {
                    if (this.IdAudit != null)
                        this._AuditDetails = AuditDetail.RetrieveAll(this.IdAudit);
                    else
                        this._AuditDetails = new List<AuditDetail>();
                }

                return this._AuditDetails;
            }
            // Assigning a list replaces the cache, and later reads no longer query the table.
            set { this._AuditDetails = value; }
        }
    }
}
