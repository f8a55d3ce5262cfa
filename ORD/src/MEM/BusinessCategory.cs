/*
 * Loads the business categories from MEM_BUSINESS_CATEGORY into read-only id and text objects. The
 * private reader constructor builds one object per row, and RetrieveAll puts a blank entry in
 * front of the rows.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using System.Linq;

namespace MEM
{
	/// <summary>
	/// Derives from Java.Lang.Object, so every instance has an Android Java peer.
	/// </summary>
	public class BusinessCategory : Java.Lang.Object
	{
		private short _idBusinessCategory;
		public short IdBusinessCategory
		{
			get { return _idBusinessCategory; }
		}

		private string _dsBusinessCategory;
		public string DsBusinessCategory
		{
			get { return _dsBusinessCategory; }
		}
		
		private BusinessCategory(SqliteDataReader reader)
		{
			_idBusinessCategory = reader["ID_BUSINESS_CATEGORY"].ToInt16();
			// Appending string.Empty turns a database NULL into an empty string instead of null.
			_dsBusinessCategory = reader["DS_BUSINESS_CATEGORY"] + string.Empty;
		}

		private BusinessCategory()
		{
		}

		public static List<BusinessCategory> RetrieveAll()
		{
			List<BusinessCategory> list = new List<BusinessCategory>();
			// Index 0 always holds id 0 with empty text, and the table rows follow from index 1 in
			// query order.
			list.Add(new BusinessCategory() { _idBusinessCategory = 0, _dsBusinessCategory = string.Empty });
			
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select * from MEM_BUSINESS_CATEGORY"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new BusinessCategory(dr));
					}
				}
			}

			return list;
		}
	}
}
