/*
 * Works out the products, units and quantities in the favorite lists that apply to one customer. A
 * coverage query picks the favorite IDs whose include rules match the customer's attributes and
 * that no matching exclude rule removes. A second query on the same command then reads the detail
 * rows of those favorites. Rows that point to a product group are expanded into one detail per
 * member product, so the result holds only single products.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using CUS;

namespace PRD
{
	[Serializable()]
	public class FavoriteDetail
	{
		#region FIELD
		
		private int _IdProduct;
		private short _MtQuantity;
		private short _IdUnit;
		#endregion
		
		#region PROPERTY
		
		public int IdProduct
		{
			get
			{
				return _IdProduct;
			}
			set
			{
				_IdProduct = value;
			}
		}
		
		public short MtQuantity
		{
			get
			{
				return _MtQuantity;
			}
			set
			{
				_MtQuantity = value;
			}
		}
		
		public short IdUnit
		{
			get
			{
				return _IdUnit;
			}
			set
			{
				_IdUnit = value;
			}
		}
		#endregion
		
		#region CONSTRUCTOR
		
		/// <summary>
		/// Private, so instances come only from RetrieveByCustomer, which sets the fields through
		/// object initialisers.
		/// </summary>
		private FavoriteDetail()
		{
		}

		#endregion
		
		#region INTERNAL METHODS

		/// <summary>
		/// Returns an empty list when no favorite covers the customer. The same product can appear
		/// more than once when several favorites, or a favorite and a group, contain it, and such
		/// entries are not merged.
		/// </summary>
		internal static List<FavoriteDetail> RetrieveByCustomer(Customer customer)
		{
			var strSQL = new StringBuilder();
			var strCoverageSQL = new StringBuilder();
            List<FavoriteDetail> list = new List<FavoriteDetail>();

			// The placeholder text is replaced once the full SQL is built. The command is created
			// first so parameters can be attached while the SQL text is assembled.
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
			{
				#region Coverage SQL
				// This fragment is used twice: as the outer query and, renamed, inside the
				// exclusion subquery. It must therefore leave its WHERE clause open for further
				// conditions joined with "and".
				strCoverageSQL.Append(" select distinct ");
				strCoverageSQL.Append("    cov1.ID_FAVORITE ");
				strCoverageSQL.Append(" from");
				strCoverageSQL.Append("    CUS_COVERAGE cov1 ");
				strCoverageSQL.Append(" where");
				strCoverageSQL.Append("   cov1.ID_FAVORITE is not null ");
				// Any cov1 alias in the appended standard conditions is renamed along with the
				// rest when the exclusion copy is built below.
				strCoverageSQL.Append(Coverage.StandardCoverageSQL());
				#endregion
				
				#region SQL Parameters
				// Each nullable customer attribute is passed as DBNull when unset, so every
				// parameter name is bound on every call whatever the customer's data.
				if (customer.IdMainCustomer != null)
					SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", DbType.Int64, customer.IdMainCustomer);
				else
					SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", DbType.Int64, DBNull.Value);
				
				// The customer ID and the four channel IDs are bound directly, with no null
				// substitution.
				SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);
				SfaDb.AddInParameter(cmd, "ID_CHANNEL1", DbType.Int64, customer.IdChannel1);
				SfaDb.AddInParameter(cmd, "ID_CHANNEL2", DbType.Int64, customer.IdChannel2);
				SfaDb.AddInParameter(cmd, "ID_CHANNEL3", DbType.Int64, customer.IdChannel3);
				SfaDb.AddInParameter(cmd, "ID_CHANNEL4", DbType.Int64, customer.IdChannel4);
				
				if (customer.IdGroupCode1 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE1", DbType.Int64, customer.IdGroupCode1);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE1", DbType.Int64, DBNull.Value);
				
				if (customer.IdGroupCode2 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE2", DbType.Int64, customer.IdGroupCode2);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE2", DbType.Int64, DBNull.Value);
				
				if (customer.IdGroupCode3 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE3", DbType.Int64, customer.IdGroupCode3);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE3", DbType.Int64, DBNull.Value);
				
				if (customer.IdGroupCode4 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE4", DbType.Int64, customer.IdGroupCode4);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE4", DbType.Int64, DBNull.Value);
				
				if (customer.IdGroupCode5 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE5", DbType.Int64, customer.IdGroupCode5);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE5", DbType.Int64, DBNull.Value);
				
				if (customer.IdGroupCode6 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE6", DbType.Int64, customer.IdGroupCode6);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE6", DbType.Int64, DBNull.Value);

				if (customer.IdGroupCode7 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE7", DbType.Int64, customer.IdGroupCode7);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE7", DbType.Int64, DBNull.Value);

				if (customer.IdGroupCode8 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE8", DbType.Int64, customer.IdGroupCode8);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE8", DbType.Int64, DBNull.Value);

				if (customer.IdGroupCode9 != null)
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE9", DbType.Int64, customer.IdGroupCode9);
				else
					SfaDb.AddInParameter(cmd, "ID_GROUP_CODE9", DbType.Int64, DBNull.Value);
				
				if (customer.IdDynamicVolume1 != null)
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME1", DbType.Int64, customer.IdDynamicVolume1);
				else
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME1", DbType.Int64, DBNull.Value);
				
				if (customer.IdDynamicVolume2 != null)
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME2", DbType.Int64, customer.IdDynamicVolume2);
				else
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME2", DbType.Int64, DBNull.Value);
				
				if (customer.IdDynamicVolume3 != null)
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME3", DbType.Int64, customer.IdDynamicVolume3);
				else
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME3", DbType.Int64, DBNull.Value);
				
				if (customer.IdDynamicVolume4 != null)
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME4", DbType.Int64, customer.IdDynamicVolume4);
				else
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME4", DbType.Int64, DBNull.Value);
				
				if (customer.IdDynamicVolume5 != null)
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME5", DbType.Int64, customer.IdDynamicVolume5);
				else
					SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME5", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect1 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT1", DbType.Int64, customer.MtMultiSelect1);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT1", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect2 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT2", DbType.Int64, customer.MtMultiSelect2);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT2", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect3 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT3", DbType.Int64, customer.MtMultiSelect3);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT3", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect4 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT4", DbType.Int64, customer.MtMultiSelect4);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT4", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect5 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT5", DbType.Int64, customer.MtMultiSelect5);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT5", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect6 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT6", DbType.Int64, customer.MtMultiSelect6);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT6", DbType.Int64, DBNull.Value);

				if (customer.MtMultiSelect7 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT7", DbType.Int64, customer.MtMultiSelect7);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT7", DbType.Int64, DBNull.Value);

				if (customer.MtMultiSelect8 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT8", DbType.Int64, customer.MtMultiSelect8);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT8", DbType.Int64, DBNull.Value);
				
				if (customer.MtMultiSelect9 != null)
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT9", DbType.Int64, customer.MtMultiSelect9);
				else
					SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT9", DbType.Int64, DBNull.Value);
				
				if (customer.IdDiscountType != null)
					SfaDb.AddInParameter(cmd, "ID_DISCOUNT_TYPE", DbType.Int64, customer.IdDiscountType);
				else
					SfaDb.AddInParameter(cmd, "ID_DISCOUNT_TYPE", DbType.Int64, DBNull.Value);
				#endregion
				
				// Keeps favorites that have a matching include row (FL_EXCLUDE = 0) unless a
				// matching exclude row exists for the same favorite. For example, favorite 7 with
				// both a matching include row and a matching exclude row is dropped, while
				// favorite 8 with only a matching include row is kept.
				strSQL.Append(strCoverageSQL.ToString());
				strSQL.Append("   and cov1.FL_EXCLUDE = 0 ");
				strSQL.Append("   and ( ");
        		strSQL.Append(" NOT EXISTS ( ");
				// Renaming the alias makes the subquery scan CUS_COVERAGE independently as cov2.
				// The cov2.ID_FAVORITE = cov1.ID_FAVORITE condition ties it to the outer row.
				strSQL.Append(strCoverageSQL.ToString().Replace("cov1", "cov2"));
				strSQL.Append("   and cov2.FL_EXCLUDE = 1 and cov2.ID_FAVORITE = cov1.ID_FAVORITE ) ");
			    strSQL.Append(" ) ");
				
				cmd.CommandText = strSQL.ToString();
               
                // The matched IDs are joined as ",7,8". DISTINCT in the outer query keeps each
                // favorite once.
                StringBuilder sb = new StringBuilder();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        sb.Append("," + Convert.ToInt64(reader["ID_FAVORITE"]));
                    }
                }
                   
				// An empty builder means no favorite covered the customer, so the detail query is
				// skipped and the empty list is returned.
				if (!string.IsNullOrEmpty(sb.ToString()))
                {
					// Drops the leading comma, turning ",7,8" into "7,8" for the IN list.
					var idfavorite = sb.ToString().Substring(1);
					strSQL = new StringBuilder();
					strSQL.Append("select * from PRD_FAVORITE_DETAIL where ID_FAVORITE in (" + idfavorite + ")");
					// The same command is reused; the customer parameters stay attached, but this
					// text does not refer to them.
					cmd.CommandText = strSQL.ToString();
                    using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            var unit = Convert.ToInt16(reader["ID_UNIT"]);
                            var qty = Convert.ToInt16(reader["MT_QUANTITY"]);

                            // A DBNull product group marks a row for the single product in
                            // ID_PRODUCT; otherwise the row stands for a whole group.
                            if (Object.ReferenceEquals(reader["ID_PRODUCT_GROUP"], DBNull.Value))
                            {
                                list.Add(new FavoriteDetail()
                                {
                                  _IdProduct = Convert.ToInt32 (reader["ID_PRODUCT"]),
                                  _IdUnit= unit,
                                  _MtQuantity = qty
                                });
                            }
                            else
                            {
                              // Each member gets the row's unit and quantity. A group with members
                              // 101 and 102 on a row with quantity 3 adds two details, each with
                              // quantity 3, rather than splitting the 3 between them.
                              var idproductgroup = Convert.ToInt32( reader["ID_PRODUCT_GROUP"]);
                              var pg = ProductGroup.GetInstance(idproductgroup);
                              foreach (var item in pg.MemberProductIDs)
                              {
                                  list.Add(new FavoriteDetail()
                                  {
                                    _IdProduct= item,
                                    _IdUnit= unit,
                                    _MtQuantity = qty
                                  });
                              }
                            }
                        }
                    }
                }
			}
			
			strSQL=null;
			strCoverageSQL=null;
			
			return list;
		}
		#endregion
	}
}
