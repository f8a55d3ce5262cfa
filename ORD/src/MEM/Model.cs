/*
 * Loads equipment models from MEM_MODEL as read-only id and text pairs built by the private reader
 * constructor.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace MEM
{
	public class Model
	{
		private short _idModel;
		public short IdModel
		{
			get { return _idModel; }
		}

		private string _dsModel;
		public string DsModel
		{
			get { return _dsModel; }
		}
		
		private Model(SqliteDataReader reader)
		{
			_idModel = reader["ID_MODEL"].ToInt16();
			_dsModel = reader["DS_MODEL"] + string.Empty;
		}

		private Model()
		{
		}

		public static List<Model> RetrieveAll()
		{
			List<Model> list = new List<Model>();
			// The list always starts with id 0 and empty text. The rows follow in whatever order
			// the query returns, because no ORDER BY is given.
			list.Add(new Model() { _idModel = 0, _dsModel = string.Empty });

			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_MODEL"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new Model(dr));
					}
				}
			}

			return list;
		}
	}
}
