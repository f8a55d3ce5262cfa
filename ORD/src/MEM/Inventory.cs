/*
 * Reads the MEM_INVENTORY table into mutable objects. Each object holds a quantity alongside a
 * model category id, a model type id and a business category id.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
namespace MEM
{
	public class Inventory
	{
		private short _idModelCategory;
		public short IdModelCategory
		{
			get { return _idModelCategory; }
			set { _idModelCategory = value; }
		}

		private short _idModelType;
		public short IdModelType
		{
			get { return _idModelType; }
			set { _idModelType = value; }
		}

		private short _idBusinessCategory;
		public short IdBusinessCategory
		{
			get { return _idBusinessCategory; }
			set { _idBusinessCategory = value; }
		}

		private short _mtQuantity;
		public short MtQuantity
		{
			get { return _mtQuantity; }
			set { _mtQuantity = value; }
		}

		public static List<Inventory> RetrieveAll()
		{
			List<Inventory> list = new List<Inventory>();
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_INVENTORY"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						// Builds one object per row, with no blank entry and no filtering.
						// Convert.ToInt16 throws OverflowException for a quantity above 32767 and
						// InvalidCastException for a NULL. The setters only write the fields, so
						// later changes do not reach the table.
						list.Add(new Inventory()
						{
							IdBusinessCategory = Convert.ToInt16(dr["ID_BUSINESS_CATEGORY"]),
							IdModelCategory = Convert.ToInt16(dr["ID_MODEL_CATEGORY"]),
							IdModelType = Convert.ToInt16(dr["ID_MODEL_TYPE"]),
							MtQuantity = Convert.ToInt16(dr["MT_QUANTITY"]),
						});
					}
				}
			}

			return list;
		}
	}
}
