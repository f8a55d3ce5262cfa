/*
 * Loads logo types from MEM_LOGO_TYPE as read-only id and text pairs, sorted alphabetically by
 * description in the query.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace MEM
{
	public class LogoType
	{
		private short _idLogoType;
		public short IdLogoType
		{
			get { return _idLogoType; }
		}

		private string _dsLogoType;
		public string DsLogoType
		{
			get { return _dsLogoType; }
		}
		
		private LogoType(SqliteDataReader reader)
		{
			_idLogoType = reader["ID_LOGO_TYPE"].ToInt16();
			_dsLogoType = reader["DS_LOGO_TYPE"] + string.Empty;
		}

		private LogoType()
		{
		}

		public static List<LogoType> RetrieveAll()
		{
			List<LogoType> list = new List<LogoType>();
			// The blank entry with id 0 is added before the query runs, so it stays at index 0
			// ahead of the sorted rows.
			list.Add(new LogoType() { _idLogoType = 0, _dsLogoType = string.Empty });
			
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_LOGO_TYPE ORDER BY DS_LOGO_TYPE"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new LogoType(dr));
					}
				}
			}

			return list;
		}
	}
}
