/*
 * Reads every row of MEM_WEAR_RATE into WearRate objects whose values cannot change after
 * construction. The constructor is private and takes a reader, so RetrieveAll is the only way to
 * obtain an instance.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace MEM
{
	public class WearRate
	{
	    private short _idWearRate;
        private string _dsWearRate;

        public short IdWearRate
		{
            get
            {
                return _idWearRate;
            }
		}

        public string DsWearRate
		{
            get
            {
                return _dsWearRate;
            }
		}

        private WearRate(Mono.Data.Sqlite.SqliteDataReader reader)
        {
            this._idWearRate = Extension.ToInt16(reader["ID_WEAR_RATE"]);
            // Appending string.Empty turns a null or DBNull DS_WEAR_RATE into an empty string
            // instead of null.
            this._dsWearRate = reader["DS_WEAR_RATE"] + string.Empty;
        }

        public static List<WearRate> RetrieveAll()
        {
            List<WearRate> retorno = new List<WearRate>();

            // There is no WHERE or ORDER BY, so every wear rate comes back in SQLite's order. An
            // empty table gives an empty list.
            using (Mono.Data.Sqlite.SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM MEM_WEAR_RATE"))
            using (Mono.Data.Sqlite.SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                while (reader.Read())
                    retorno.Add(new WearRate(reader));

            return retorno;
        }
    }
}
