/*
 * Loads model types from MEM_MODEL_TYPE as read-only id and text pairs. Instances derive from
 * Java.Lang.Object, so each has an Android Java peer.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace MEM
{
	public class ModelType : Java.Lang.Object
	{
		private	short _idModelType;
		public short IdModelType
		{
			get { return _idModelType; }
		}
		
		private string _dsModelType;
		public string DsModelType
		{
			get { return _dsModelType; }
		}

		private ModelType(SqliteDataReader reader)
		{
			_idModelType = reader["ID_MODEL_TYPE"].ToInt16();
			_dsModelType = reader["DS_MODEL_TYPE"] + string.Empty;
		}

		private ModelType()
		{
		}

		public static List<ModelType> RetrieveAll()
		{
			List<ModelType> list = new List<ModelType>();
			// Index 0 always holds the blank id 0 entry ahead of the table rows, so an empty table
			// still yields one item.
			list.Add(new ModelType() { _idModelType = 0, _dsModelType = string.Empty });

			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_MODEL_TYPE"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new ModelType(dr));
					}
				}
			}

			return list;
		}

	}
}
