/*
 * Defines audit detail rows stored in MEM_AUDIT_DETAIL, plus the AuditProblem lookup read from
 * MEM_AUDIT_PROBLEM. AuditDetail keeps its stored values in the base field store under bracketed
 * keys, while its Ds description properties are ordinary auto-properties that live only in memory.
 * Details are loaded either all at once or for a single audit, always limited to rows with VALID =
 * 1. AuditProblem cannot be changed after construction. It comes either from a reader row or from
 * EmptyItem as a placeholder.
 */
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace MEM
{
    [System.Serializable]
    public class AuditDetail : CyrivexDbObject
    {
        public int? IdAuditDetail { get { return this["IdAuditDetail"].ToNullable<int>(); } set { this["IdAuditDetail"] = value; } }
        public int? IdAudit { get { return this["IdAudit"].ToNullable<int>(); } set { this["IdAudit"] = value; } }
        public int? IdMem { get { return this["IdMem"].ToNullable<int>(); } set { this["IdMem"] = value; } }
        public string DsComment { get { return this["DsComment"].ToString(); } set { this["DsComment"] = value; } }
        public string DsBarcode { get { return this["DsBarcode"].ToString(); } set { this["DsBarcode"] = value; } }
        public string DsSerial { get { return this["DsSerial"].ToString(); } set { this["DsSerial"] = value; } }
        public int? IdModel { get { return this["IdModel"].ToNullable<int>(); } set { this["IdModel"] = value; } }
        public int? IdLogoType { get { return this["IdLogoType"].ToNullable<int>(); } set { this["IdLogoType"] = value; } }
        /// <summary>
        /// The Actual fields repeat barcode, serial, model and logo type under separate keys, so
        /// both sets of values are kept side by side on one detail.
        /// </summary>
        public string DsBarcodeActual { get { return this["DsBarcodeActual"].ToString(); } set { this["DsBarcodeActual"] = value; } }
        public string DsSerialActual { get { return this["DsSerialActual"].ToString(); } set { this["DsSerialActual"] = value; } }
        public int? IdModelActual { get { return this["IdModelActual"].ToNullable<int>(); } set { this["IdModelActual"] = value; } }
        public int? IdLogoTypeActual { get { return this["IdLogoTypeActual"].ToNullable<int>(); } set { this["IdLogoTypeActual"] = value; } }
        public short? IdResult { get { return this["IdResult"].ToNullable<short>(); } set { this["IdResult"] = value; } }
        public short? MtRemark { get { return this["MtRemark"].ToNullable<short>(); } set { this["MtRemark"] = value; } }
        public short? IdProblem { get { return this["IdProblem"].ToNullable<short>(); } set { this["IdProblem"] = value; } }
        /// <summary>
        /// Valid is stored as 1 or 0. Because RetrieveAll filters on VALID = 1, a detail saved with
        /// Valid false is not loaded again.
        /// </summary>
        public bool Valid { get { return this["Valid"].ToBoolean(); } set { this["Valid"] = value ? 1 : 0; } }
        public bool FlOffRoute { get { return this["VrFlOffRoute"].ToBoolean(); } set { this["VrFlOffRoute"] = value ? 1 : 0; } }

        /// <summary>
        /// These descriptions are not part of the keyed field store, and nothing shown here fills
        /// them. They stay null until a caller assigns them.
        /// </summary>
        public string DsProblem { get; set; }
        public string DsModel { get; set; }
        public string DsModelActual { get; set; }
        public string DsLogoType { get; set; }
        public string DsLogoTypeActual { get; set; }

        public static List<AuditDetail> RetrieveAll(int? idAudit = null)
        {
            List<AuditDetail> objs = new List<AuditDetail>();

            // With idAudit null, every valid detail in the table is returned, across all audits.
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_AUDIT_DETAIL WHERE VALID = 1"))
            {
                if (idAudit != null)
                {
                    // The audit filter is appended as a bound parameter. For example,
                    // RetrieveAll(5) runs "... WHERE VALID = 1 AND ID_AUDIT = @ID_AUDIT" with 5
                    // bound to the parameter.
                    dbCommand.CommandText += " AND ID_AUDIT = @ID_AUDIT";
                    MobileLibrary.SfaDb.AddInParameter(dbCommand, "ID_AUDIT", DbType.Int32, idAudit.Value);
                }

                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                    while (reader.Read())
                        objs.Add(new AuditDetail(reader));
            }

            return objs;
        }

        /// <summary>
        /// The id is a long? here, while IdAuditDetail is an int?. A null id, which is the default,
        /// gives a blank detail instead of a lookup.
        /// </summary>
        public static AuditDetail GetInstance(long? idAuditDetail = null)
        {
            return new AuditDetail(idAuditDetail);
        }

        private AuditDetail(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        private AuditDetail(long? idAuditDetail)
        {
            if (idAuditDetail != null)
                this.GetIt(idAuditDetail);
            else
                this.Initialize(null);
        }
    }

    [System.Serializable]
    public class AuditProblem
    {
        private short _idProblem;
        private string _dsProblem;

        public short IdProblem
        {
            get
            {
                return this._idProblem;
            }
        }

        public string DsProblem
        {
            get
            {
                return this._dsProblem;
            }
        }

        private AuditProblem(SqliteDataReader reader)
        {
            // Appending string.Empty turns a null or DBNull DS_PROBLEM into an empty string, so
            // DsProblem is never null for rows read from the table.
            this._idProblem = Extension.ToInt16(reader["ID_PROBLEM"]);
            this._dsProblem = reader["DS_PROBLEM"] + string.Empty;
        }

        private AuditProblem() { }

        /// <summary>
        /// Returning the description lets list controls display the problem text instead of the
        /// type name.
        /// </summary>
        public override string ToString()
        {
            return this.DsProblem;
        }

        /// <summary>
        /// The placeholder has id 0 and empty text and is not read from the table, so it can serve
        /// as a blank first choice alongside the RetrieveAll results.
        /// </summary>
        public static AuditProblem EmptyItem()
        {
            return new AuditProblem() 
            { 
                _idProblem = 0,
                _dsProblem = string.Empty
            };
        }

        public static List<AuditProblem> RetrieveAll()
        {
            List<AuditProblem> retorno = new List<AuditProblem>();

            // There is no filter or ordering, so every problem row comes back in SQLite's order.
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_AUDIT_PROBLEM"))
            using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
            while (reader.Read())
                retorno.Add(new AuditProblem(reader));

            return retorno;
        }
    }
}
