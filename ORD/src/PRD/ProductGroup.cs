/*
 * Loads product groups from the local SQLite database into a shared cache and works out which
 * product IDs a group contains and which products are restricted for a customer. LoadCache reads
 * every PRD_PRODUCT_GROUP row into Utils.SfaCache under "ProductGroups", and GetInstance looks
 * groups up there, so LoadCache has to run first. A group's members come from its
 * PRD_PRODUCT_GROUP_DETAIL rows: include rows add matching products, exclude rows take them away,
 * and the result is computed once per instance. RestrictedProductIDs combines that membership with
 * CUS_COVERAGE rows. ProductGroupDetail exposes detail rows as nullable properties kept in its
 * base class's indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CUS;
using MobileLibrary;
using Mono.Data.Sqlite;
using System.Data;
using System.Data.SqlClient;

namespace PRD
{
    /// <summary>
    /// One PRD_PRODUCT_GROUP row, built only by LoadCache through the private reader constructor;
    /// each instance keeps its member IDs and detail rows after first use.
    /// </summary>
    public class ProductGroup
    {
        #region Fields
        private Int32 _idProductGroup;
        private String _dsProductGroup;
        private ProductGroupTypes _idProductGroupType;
        /// <summary>
        /// Null means not yet computed; filled on the first MemberProductIDs read and reused
        /// afterwards.
        /// </summary>
        private List<int> _memberProductIDs;
        /// <summary>
        /// Null until ProductGroupDetails is first read or set.
        /// </summary>
        private List<ProductGroupDetail> _ProductGroupDetails;
        #endregion

        #region Properties
        public Int32 IdProductGroup
        {
            get { return _idProductGroup; }
        }

        public String DsProductGroup
        {
            get { return _dsProductGroup; }
        }

        public ProductGroupTypes IdProductGroupType
        {
            get { return this._idProductGroupType; }
        }
        /// <summary>
        /// Searches the list LoadCache stored; First throws InvalidOperationException when no
        /// cached group has this ID, so callers must pass an existing ID.
        /// </summary>
        public static ProductGroup GetInstance(int idProductGroup)
        {
            return ListAll().First(e => e.IdProductGroup.Equals(idProductGroup));
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Expects the reader positioned on a PRD_PRODUCT_GROUP row; the type column is converted
        /// to ProductGroupTypes.
        /// </summary>
        private ProductGroup(SqliteDataReader reader)
        {
            this._idProductGroup = Convert.ToInt32(reader["ID_PRODUCT_GROUP"]);
            this._idProductGroupType = reader["ID_PRODUCT_GROUP_TYPE"].ObjectToEnum<ProductGroupTypes>();
            this._dsProductGroup = reader["DS_PRODUCT_GROUP"].ToString();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Reads the whole table and replaces the cache entry, so a second call yields new
        /// instances whose member lists are computed again on first use.
        /// </summary>
        public static void LoadCache()
        {
            List<ProductGroup> list = new List<ProductGroup>();

            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_PRODUCT_GROUP"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        list.Add(new ProductGroup(reader));
                    }
                }
            }

            // Adds the key on the first load and overwrites it on later loads, keeping a single
            // entry.
            if (Utils.SfaCache["ProductGroups"] == null)
            {
                Utils.SfaCache.Add("ProductGroups", list);
            }
            else
            {
                Utils.SfaCache["ProductGroups"] = list;
            }
        }

        /// <summary>
        /// Casts the entry stored by LoadCache back to its list type.
        /// </summary>
        private static List<ProductGroup> ListAll()
        {
            return (List<ProductGroup>)Utils.SfaCache["ProductGroups"];
        }

        /// <summary>
        /// Product IDs in this group, fetched with one query on first read and then served from
        /// _memberProductIDs for the life of the instance.
        /// </summary>
        public List<int> MemberProductIDs
        {
            get
            {
                if (_memberProductIDs == null)
                {
                    #region sql_1
                    // sql_1 matches products against this group's detail rows: a null detail
                    // column acts as a wildcard and a non-null one must equal the product's
                    // column. A detail row with only id_brand = 5 matches every brand 5 product.
                    // The parenthesis opened here is left open and closed at the end of sql_2.
                    StringBuilder sql_1 = new StringBuilder();
                    sql_1.Append(" select ");
                    sql_1.Append("    product1.ID_PRODUCT ");
                    sql_1.Append(" from ");
                    sql_1.Append("    prd_product product1, prd_product_group_detail detail1 ");
                    sql_1.Append(" where ");
                    sql_1.Append("  (    ");
                    sql_1.Append("    detail1.id_product_group=" + IdProductGroup.ToString());
                    sql_1.Append("    and (detail1.id_product is null or product1.id_product=detail1.id_product) ");
                    sql_1.Append("    and (detail1.id_brand is null or product1.id_brand=detail1.id_brand) ");
                    sql_1.Append("    and (detail1.id_brand_detail is null or product1.id_brand_detail=detail1.id_brand_detail) ");
                    sql_1.Append("    and (detail1.id_category is null or product1.id_category=detail1.id_category) ");
                    sql_1.Append("    and (detail1.id_category_detail is null or product1.id_category_detail=detail1.id_category_detail) ");
                    sql_1.Append("    and (detail1.id_category_sub_detail is null or product1.id_category_sub_detail=detail1.id_category_sub_detail) ");
                    sql_1.Append("    and (detail1.id_group_code1 is null or product1.id_group_code1=detail1.id_group_code1) ");
                    sql_1.Append("    and (detail1.id_group_code2 is null or product1.id_group_code2=detail1.id_group_code2) ");
                    sql_1.Append("    and (detail1.id_group_code3 is null or product1.id_group_code3=detail1.id_group_code3) ");
                    #endregion

                    #region sql_2
                    // Keeps products matched by an include row (FL_EXCLUDE = 0) unless an exclude
                    // row (FL_EXCLUDE = 1) of the same group matches the same product. With an
                    // include row for brand 5 and an exclude row for product 12, the result is
                    // every brand 5 product except 12. There is no DISTINCT, so a product matched
                    // by two include rows is listed twice.
                    StringBuilder sql_2 = new StringBuilder();
                    sql_2.Append(" ");
                    sql_2.Append(sql_1.ToString());
                    sql_2.Append("   and detail1.FL_EXCLUDE = 0 ");
                    sql_2.Append(" and  ");
                    sql_2.Append("NOT EXISTS ( ");
                    // Renaming the aliases gives the subquery its own product and detail tables,
                    // tied to the outer query only by the product ID comparison below; this relies
                    // on product1 and detail1 appearing only as aliases.
                    sql_2.Append(sql_1.ToString().Replace("product1", "product2").Replace("detail1", "detail2"));
                    sql_2.Append("   and detail2.FL_EXCLUDE = 1 ");
                    // Correlates the exclusion with the outer product; the closing parenthesis
                    // ends the group opened by the inner copy of sql_1.
                    sql_2.Append("   and product2.id_product = product1.id_product ) ");
                    // Closes NOT EXISTS and then the group opened by the outer copy of sql_1.
                    sql_2.Append(" ) )");
                    #endregion

                    _memberProductIDs = new List<int>();

                    using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(sql_2.ToString()))
                    {
                        using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                        {
                            while (reader.Read())
                            {
                                _memberProductIDs.Add(Convert.ToInt32(reader["ID_PRODUCT"]));
                            }
                        }
                    }
                }

                return _memberProductIDs;
            }
        }

        /// <summary>
        /// Collects restricted products: members of groups that have coverage but none covering
        /// this customer, minus members of any group that does cover the customer. Example: group
        /// A's only coverage row has ID_CHANNEL1 = 3 and group B has a row with every column null;
        /// for a customer in channel 7, A's products are restricted except those also in B.
        /// </summary>
        internal static List<int> RestrictedProductIDs(Customer customer, DateTime validDate)
        {
            StringBuilder query = new StringBuilder();

            #region Query
            // Groups with at least one coverage row but none that covers the customer; a group
            // without any coverage row is never returned, so it restricts nothing.
            query.Append(" select distinct ");
            query.Append("    msg1.ID_PRODUCT_GROUP ");
            query.Append(" from");
            query.Append("    PRD_PRODUCT_GROUP msg1, CUS_COVERAGE cov1 ");
            query.Append(" where");
            query.Append("   msg1.ID_PRODUCT_GROUP = cov1.ID_PRODUCT_GROUP ");
            query.Append("   and msg1.ID_PRODUCT_GROUP not in   ");
            query.Append("   (   ");
            query.Append(" select distinct ");
            query.Append("    msg2.ID_PRODUCT_GROUP ");
            query.Append(" from");
            query.Append("    PRD_PRODUCT_GROUP msg2, CUS_COVERAGE cov2 ");
            query.Append(" where");
            query.Append("   msg2.ID_PRODUCT_GROUP = cov2.ID_PRODUCT_GROUP ");
            // A coverage row covers the customer when each channel column is null or equals the
            // customer's channel and its customer list is null or contains the customer.
            query.Append("   and (cov2.ID_CHANNEL1 is null or cov2.ID_CHANNEL1 = @id_channel1) ");
            query.Append("   and (cov2.ID_CHANNEL2 is null or cov2.ID_CHANNEL2 = @id_channel2) ");
            query.Append("   and (cov2.ID_CHANNEL3 is null or cov2.ID_CHANNEL3 = @id_channel3) ");
            query.Append("   and (cov2.ID_CHANNEL4 is null or cov2.ID_CHANNEL4 = @id_channel4) ");
            query.Append("   and (cov2.ID_CUSTOMER_LIST is null or cov2.ID_CUSTOMER_LIST IN " +
                                " (select ID_CUSTOMER_LIST from CUS_CUSTOMER_LIST_DETAIL where ID_CUSTOMER=@id_customer) )");
            query.Append("   )   ");
            #endregion

            List<int> restrictedProductIDs = new List<int>();

            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(query.ToString()))
            {
                // The same customer values are bound again for the second command below.
                SfaDb.AddInParameter(sqlCommand, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);
                SfaDb.AddInParameter(sqlCommand, "ID_CHANNEL1", DbType.Int64, customer.IdChannel1);
                SfaDb.AddInParameter(sqlCommand, "ID_CHANNEL2", DbType.Int64, customer.IdChannel2);
                SfaDb.AddInParameter(sqlCommand, "ID_CHANNEL3", DbType.Int64, customer.IdChannel3);
                SfaDb.AddInParameter(sqlCommand, "ID_CHANNEL4", DbType.Int64, customer.IdChannel4);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        // Member lists are appended as they are, so a product in two restricted
                        // groups appears twice until an Except call below; GetInstance needs the
                        // group cache loaded.
                        restrictedProductIDs
                            .AddRange(GetInstance(Convert.ToInt32(reader["ID_PRODUCT_GROUP"])).MemberProductIDs);
                    }
                }

                #region query
                // Reuses the builder for the first query's inner subquery on its own: the groups
                // that do cover the customer.
                query.Length = 0;

                query.Append(" select distinct ");
                query.Append("    msg2.ID_PRODUCT_GROUP ");
                query.Append(" from");
                query.Append("    PRD_PRODUCT_GROUP msg2, CUS_COVERAGE cov2 ");
                query.Append(" where");
                query.Append("   msg2.ID_PRODUCT_GROUP = cov2.ID_PRODUCT_GROUP ");
                query.Append("   and (cov2.ID_CHANNEL1 is null or cov2.ID_CHANNEL1 = @id_channel1) ");
                query.Append("   and (cov2.ID_CHANNEL2 is null or cov2.ID_CHANNEL2 = @id_channel2) ");
                query.Append("   and (cov2.ID_CHANNEL3 is null or cov2.ID_CHANNEL3 = @id_channel3) ");
                query.Append("   and (cov2.ID_CHANNEL4 is null or cov2.ID_CHANNEL4 = @id_channel4) ");
                query.Append("   and (cov2.ID_CUSTOMER_LIST is null or cov2.ID_CUSTOMER_LIST IN " +
                                " (select ID_CUSTOMER_LIST from CUS_CUSTOMER_LIST_DETAIL where ID_CUSTOMER=@id_customer) )");
                #endregion

                using (SqliteCommand allowedCommand = SfaDb.GetSqlStringCommand(query.ToString()))
                {
                    SfaDb.AddInParameter(allowedCommand, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);
                    SfaDb.AddInParameter(allowedCommand, "ID_CHANNEL1", DbType.Int64, customer.IdChannel1);
                    SfaDb.AddInParameter(allowedCommand, "ID_CHANNEL2", DbType.Int64, customer.IdChannel2);
                    SfaDb.AddInParameter(allowedCommand, "ID_CHANNEL3", DbType.Int64, customer.IdChannel3);
                    SfaDb.AddInParameter(allowedCommand, "ID_CHANNEL4", DbType.Int64, customer.IdChannel4);

                    using (SqliteDataReader reader = SfaDb.ExecuteReader(allowedCommand))
                    {
                        while (reader.Read())
                        {
                            // Except drops those groups' members and also yields each remaining ID
                            // once, so duplicates vanish after the first covering group; when no
                            // group covers the customer, duplicates can remain.
                            restrictedProductIDs = restrictedProductIDs.Except(
                                GetInstance(Convert.ToInt32(reader["ID_PRODUCT_GROUP"])).MemberProductIDs).ToList();
                        }
                    }
                }
            }

            return restrictedProductIDs;
        }

        /// <summary>
        /// Loaded through ProductGroupDetail.RetrieveAll on first read; the setter can replace the
        /// list, but MemberProductIDs queries detail rows from the database and does not use it.
        /// </summary>
        public List<ProductGroupDetail> ProductGroupDetails
        {
            get
            {
                if (_ProductGroupDetails == null)
                {
                    _ProductGroupDetails = ProductGroupDetail.RetrieveAll(this.IdProductGroup);
                }

                return _ProductGroupDetails;
            }
            set
            {
                _ProductGroupDetails = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// A PRD_PRODUCT_GROUP_DETAIL row whose values live in the base class's indexer under
    /// property-named keys; the SQL in ProductGroup.MemberProductIDs treats null filter columns as
    /// wildcards.
    /// </summary>
    [Serializable]
    public class ProductGroupDetail : CyrivexDbObject
    {
        #region Properties

        public int? IdProductGroupDetail
        {
            get { return Extension.ToNullable<int>(this["IdProductGroupDetail"]); }
            set { this["IdProductGroupDetail"] = value; }
        }

        public int? IdProductGroup
        {
            get { return Extension.ToNullable<int>(this["IdProductGroup"]); }
            set { this["IdProductGroup"] = value; }
        }

        public int? IdProduct
        {
            get { return Extension.ToNullable<int>(this["IdProduct"]); }
            set { this["IdProduct"] = value; }
        }

        public int? IdBrand
        {
            get { return Extension.ToNullable<int>(this["IdBrand"]); }
            set { this["IdBrand"] = value; }
        }

        public int? IdBrandDetail
        {
            get { return Extension.ToNullable<int>(this["IdBrandDetail"]); }
            set { this["IdBrandDetail"] = value; }
        }

        public int? IdCategory
        {
            get { return Extension.ToNullable<int>(this["IdCategory"]); }
            set { this["IdCategory"] = value; }
        }

        public int? IdCategoryDetail
        {
            get { return Extension.ToNullable<int>(this["IdCategoryDetail"]); }
            set { this["IdCategoryDetail"] = value; }
        }

        public int? IdCategorySubDetail
        {
            get { return Extension.ToNullable<int>(this["IdCategorySubDetail"]); }
            set { this["IdCategorySubDetail"] = value; }
        }


        public int? IdGroupCode1
        {
            get { return Extension.ToNullable<int>(this["IdGroupCode1"]); }
            set { this["IdGroupCode1"] = value; }
        }


        public int? IdGroupCode2
        {
            get { return Extension.ToNullable<int>(this["IdGroupCode2"]); }
            set { this["IdGroupCode2"] = value; }
        }


        public int? IdGroupCode3
        {
            get { return Extension.ToNullable<int>(this["IdGroupCode3"]); }
            set { this["IdGroupCode3"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0; true marks a row that removes matching products from the group instead
        /// of adding them.
        /// </summary>
        public Boolean FlExclude
        {
            get { return Extension.ToBoolean(this["FlExclude"]); }
            set { this["FlExclude"] = value ? 1 : 0; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Reads every detail row of one group, include and exclude alike; an unknown group ID
        /// gives an empty list.
        /// </summary>
        public static List<ProductGroupDetail> RetrieveAll(int idProductGroup)
        {
            List<ProductGroupDetail> returnVal = new List<ProductGroupDetail>();

            string sqlStr = "select * from PRD_PRODUCT_GROUP_DETAIL where ID_PRODUCT_GROUP=@id_product_group";

            using (SqliteCommand sqlComm = SfaDb.GetSqlStringCommand(sqlStr))
            {
                SfaDb.AddInParameter(sqlComm, "ID_PRODUCT_GROUP", DbType.Int64, idProductGroup);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlComm))
                {
                    while (reader.Read())
                    {
                        returnVal.Add(new ProductGroupDetail(reader));
                    }
                }
            }

            return returnVal;
        }


        /// <summary>
        /// Null builds an instance without reading a row; a value loads that detail row through the
        /// base class's GetIt.
        /// </summary>
        public static ProductGroupDetail GetInstance(int? idProductGroupDetail)
        {
            ProductGroupDetail returnValue = null;

            returnValue = new ProductGroupDetail(idProductGroupDetail);

            return returnValue;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Hands the current reader row to the base class's Initialize.
        /// </summary>
        ProductGroupDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        ProductGroupDetail(int? idProductGroupDetail)
        {
            if (idProductGroupDetail.HasValue)
            {
                GetIt(idProductGroupDetail.HasValue ? (long?)idProductGroupDetail.Value : null);
            }
            else
            {
                Initialize(null);
            }
        }

        #endregion
    }

}
