/*
 * Loads every row of MEM_EQUIPMENT_STATUS into read-only id and text objects, one per row in query
 * order.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Linq;

namespace MEM
{
	public class EquipmentStatus
	{
		private short _idEquipmentStatus;
		public short IdEquipmentStatus
		{
			get { return _idEquipmentStatus; }
		}

		private string _dsEquipmentStatus;
		public string DsEquipmentStatus
		{
			get { return _dsEquipmentStatus; }
		}

		/// <summary>
		/// This is the only constructor and it is private, so instances come only from RetrieveAll.
		/// A NULL description becomes an empty string.
		/// </summary>
		private EquipmentStatus (SqliteDataReader reader)
		{
			_idEquipmentStatus = reader["ID_EQUIPMENT_STATUS"].ToInt16();
			_dsEquipmentStatus = reader["DS_EQUIPMENT_STATUS"] + string.Empty;
		}

        public static List<EquipmentStatus> RetrieveAll()
        {
            // Unlike the other lookup lists here, no blank id 0 entry is added, so an empty table
            // yields an empty list.
            List<EquipmentStatus> list = new List<EquipmentStatus>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select * from MEM_EQUIPMENT_STATUS"))
            {
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    while (dr.Read())
                    {
                        list.Add(new EquipmentStatus(dr));
                    }
                }
            }

            return list;
        }
	}
}
