/*
 * Reads every row of MEM_SUPPLIER into Supplier objects whose values cannot change after
 * construction. The constructor is private and takes a reader, so RetrieveAll is the only way to
 * obtain an instance.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MEM
{
	public class Supplier
	{
	    private short _idSupplier;
        private string _dsSupplier;

        public short IdSupplier
		{
            get
            {
                return _idSupplier;
            }
		}

        public string DsSupplier
		{
            get
            {
                return _dsSupplier;
            }
		}

        private Supplier(Mono.Data.Sqlite.SqliteDataReader reader)
        {
            this._idSupplier = Extension.ToInt16(reader["ID_SUPPLIER"]);
            // Appending string.Empty turns a null or DBNull DS_SUPPLIER into an empty string
            // instead of null.
            this._dsSupplier = reader["DS_SUPPLIER"] + string.Empty;
        }

        public static List<Supplier> RetrieveAll()
        {
            List<Supplier> retorno = new List<Supplier>();

            // There is no WHERE or ORDER BY, so every supplier comes back in SQLite's order. An
            // empty table gives an empty list.
            using (Mono.Data.Sqlite.SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_SUPPLIER"))
            using (Mono.Data.Sqlite.SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                while (reader.Read())
                    retorno.Add(new Supplier(reader));

            return retorno;
        }
    }
}
