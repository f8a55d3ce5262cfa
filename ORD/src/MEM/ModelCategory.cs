/*
 * Loads model categories from MEM_MODEL_CATEGORY, each with a class text and a category text.
 * DsModelCategoryLong joins the two with a space. RetrieveAll adds a blank entry and then sorts
 * the whole list in memory by that joined text.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Linq;

namespace MEM
{
	public class ModelCategory : Java.Lang.Object
	{
		private short _idModelCategory;
		public short IdModelCategory
		{
			get { return _idModelCategory; }
		}

		private string _dsModelCategory;
		public string DsModelCategory
		{
			get { return _dsModelCategory; }
		}

		private string _dsModelClass;
		public string DsModelClass
		{
			get { return _dsModelClass; }
		}

		public string DsModelCategoryLong
		{
			// For class Cooler and category Single this gives "Cooler Single". The blank entry has
			// a null class, so it gives a single space.
			get { return _dsModelClass + " " + _dsModelCategory; }
		}

		private ModelCategory(SqliteDataReader reader)
		{
			_idModelCategory = reader["ID_MODEL_CATEGORY"].ToInt16();
			_dsModelCategory = reader["DS_MODEL_CATEGORY"] + string.Empty;
			_dsModelClass = reader["DS_MODEL_CLASS"] + string.Empty;
		}

		private ModelCategory()
		{
		}

		/// <summary>
		/// Retrieve Model Category list ordered by DsModelCategoryLong
		/// </summary>
		public static List<ModelCategory> RetrieveAll()
		{
			List<ModelCategory> list = new List<ModelCategory>();
			list.Add(new ModelCategory() { _idModelCategory = 0, _dsModelCategory = string.Empty });
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(
                "SELECT * FROM MEM_MODEL_CATEGORY ORDER BY DS_MODEL_CLASS + ' ' + DS_MODEL_CATEGORY"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new ModelCategory(dr));
					}
				}
			}
			// The final order comes from this sort, with the blank entry included. Rows with equal
			// keys keep their query order, because OrderBy is stable.
			return list.OrderBy(k => k.DsModelCategoryLong).ToList();
		}
	}
}
