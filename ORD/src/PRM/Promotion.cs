/*
 * Reads promotion records from the PRM_PROMOTION table of a SQLite database through SfaDb and
 * keeps the whole table as one list in Utils.SfaCache under the key "PrmPromotion". LoadCache
 * fills that list, and GetInstance and RetrieveByCustomer read from it, so LoadCache has to run
 * before them and again whenever the table changes. RetrieveByCustomer builds up to two SQL
 * queries from the customer's flags and coverage attributes, runs them on one shared command to
 * collect matching promotion IDs, and then returns the cached objects with those IDs.
 * RetrieveByAgent and GetInstance_BeforeCache read rows straight from the database and do not
 * touch the cache. Each Promotion loads its rules, discounts and bonuses on first access and keeps
 * them.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using MobileLibrary;
using CUS;
using System.Linq;
using System.Text;

namespace PRM {
        /// <summary>
        /// Marked serializable so the runtime's formatters can copy a promotion together with
        /// whatever child lists it has loaded by then.
        /// </summary>
        [Serializable]
        public class Promotion {

                #region Properties fields

                /// <summary>
                /// The key of the PRM_PROMOTION row; it is used to find the object in the cache and
                /// to load the child lists.
                /// </summary>
                private Int32 _idPromotion;
                private String _dsPromotion;
                private String _dsPromotionNo;
                /// <summary>
                /// The validity window; the SQL in RetrieveByCustomer and RetrieveByAgent compares
                /// the request date against the DT_VALID_FROM and DT_VALID_TO columns, with both
                /// ends included by BETWEEN.
                /// </summary>
                private DateTime _dtValidFrom;
                private DateTime _dtValidTo;
                private DateTime _dtDeliveryDue;
                /// <summary>
                /// The three enum fields are converted from numeric columns by ObjectToEnum in the
                /// constructor.
                /// </summary>
                private ApplicationModes _idApplicationMode;
                private ApplicationConditions _idApplicationCondition;
                private PromotionTypes _idPromotionType;
                private String _dsNote;
                /// <summary>
                /// Null when the MT_USAGE_LIMIT column is NULL; the usage-limit check in
                /// RetrieveByCustomer reads the column itself, not this field.
                /// </summary>
                private Int16? _mtUsageLimit;

                #endregion               

                #region	Properties

                /// <summary>
                /// All properties are read-only, so a promotion's values are fixed by the
                /// constructor and change only when LoadCache builds new objects.
                /// </summary>
                public Int32 IdPromotion {
                        get { return _idPromotion; }
                }

                public String DsPromotion {
                        get { return _dsPromotion; }
                }

                public String DsPromotionNo {
                        get { return _dsPromotionNo; }
                }

                public DateTime DtValidFrom {
                        get { return _dtValidFrom; }
                }

                public DateTime DtValidTo {
                        get { return _dtValidTo; }
                }

                public DateTime DtDeliveryDue {
                        get { return _dtDeliveryDue; }
                }

                public ApplicationModes IdApplicationMode {
                        get { return _idApplicationMode; }
                }

                public ApplicationConditions IdApplicationCondition {
                        get { return _idApplicationCondition; }
                }

                public PromotionTypes IdPromotionType {
                        get { return _idPromotionType; }
                }

                public String DsNote {
                        get { return _dsNote; }
                }

                /// <summary>
                /// Null means the row had no usage limit.
                /// </summary>
                public Int16? MtUsagelimit {
                        get { return _mtUsageLimit; }
                }

                /// <summary>
                /// Looks the ID up in the cached list. First throws InvalidOperationException when
                /// no cached promotion has the ID, unlike GetInstance_BeforeCache, which returns
                /// null.
                /// </summary>
                public static Promotion GetInstance(Int32 idPromotion) {
                        return ListAll().First(e => e.IdPromotion.Equals(idPromotion));
                }

                /// <summary>
                /// Queries the table directly, so it works before LoadCache has run. It returns
                /// null when no row matches, and only the first row is read. The returned object is
                /// new and separate from any cached instance.
                /// </summary>
                public static Promotion GetInstance_BeforeCache(Int32 idPromotion) {
                        // The ID is passed as a parameter rather than pasted into the SQL text.
                        using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("SELECT * FROM PRM_PROMOTION WHERE ID_PROMOTION = @ID_PROMOTION")) {
                                SfaDb.AddInParameter(dbCommand, "ID_PROMOTION", DbType.Int32, idPromotion);
                                using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand)) {
                                        if (reader.Read()) {
                                                return new Promotion(reader);
                                        } else {
                                                return null;
                                        }
                                }
                        }
                }

                /// <summary>
                /// Maps one reader row to a promotion and is the only way objects are created, so
                /// every query that feeds it must return all PRM_PROMOTION columns by these names.
                /// Text columns are prefixed with "" so that a DBNull value becomes an empty string
                /// rather than failing. ID_PROMOTION goes through Convert.ToInt32, which throws if
                /// that column is NULL.
                /// </summary>
                private Promotion(SqliteDataReader reader) {

                        this._idPromotion = Convert.ToInt32(reader["ID_PROMOTION"]);
                        this._dsPromotion = "" + reader["DS_PROMOTION"];
                        this._dsNote = "" + reader["DS_NOTE"];
                        this._dsPromotionNo = "" + reader["DS_PROMOTION_NO"];
                        this._dtValidFrom = reader["DT_VALID_FROM"].ToDateTime();
                        this._dtValidTo = reader["DT_VALID_TO"].ToDateTime();
                        this._dtDeliveryDue = reader["DT_DELIVERY_DUE"].ToDateTime();
                        this._idApplicationMode = reader["ID_APPLICATION_MODE"].ObjectToEnum<ApplicationModes>();
                        this._idApplicationCondition = reader["ID_APPLICATION_CONDITION"].ObjectToEnum<ApplicationConditions>();
                        this._idPromotionType = reader["ID_PROMOTION_TYPE"].ObjectToEnum<PromotionTypes>();                        

                        // DBNull is a singleton, so a reference comparison detects a NULL column.
                        // Without this check, Convert.ToInt16 would throw on a NULL usage limit.
                        if (!ReferenceEquals(reader["MT_USAGE_LIMIT"], DBNull.Value))
                                this._mtUsageLimit = Convert.ToInt16(reader["MT_USAGE_LIMIT"]);
                }


                /// <summary>
                /// 검색 조건에 따른 적용 가능한 PROMOTION 리스트 검색
                /// </summary>
                /// <param name="customer">CUS_CUSTOMER Entity</param>
                /// <param name="validDate">유효일</param>                

                public static List<Promotion> RetrieveByCustomer(Customer customer, DateTime validDate) {

                        // customerPromotionSQL and customerDiscountSQL hold the shared head of
                        // each query; each one stays empty when its branch is skipped, and that
                        // emptiness later decides whether the query runs. baseSQL assembles the
                        // full text that is executed.
                        StringBuilder baseSQL = new StringBuilder();
                        StringBuilder customerPromotionSQL = new StringBuilder();
                        StringBuilder customerDiscountSQL = new StringBuilder();

                        // IDs from both queries collect here; the final step maps them back to
                        // cached objects.
                        List<Int32> applicablePromotionIDs = new List<int>();

                        // The text "select" is only a placeholder. CommandText is replaced before
                        // each execution, and the parameters added below stay bound for both
                        // queries run on this command.
                        using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("select")) {

                                #region Promotion before filter
                                // Promotion
                                if (!customer.FlDontApplyPromotion) {
                                        // Promotion branch, built only when the customer does not
                                        // have FlDontApplyPromotion set. It selects promotions
                                        // valid on the request date of type CustomerPromotion or
                                        // Bonus, joined to their coverage rows, and then appends
                                        // the standard coverage filter from Coverage.
                                        customerPromotionSQL.Append(" select distinct ");
                                        customerPromotionSQL.Append("    prm1.* ");
                                        customerPromotionSQL.Append(" from");
                                        customerPromotionSQL.Append("    PRM_PROMOTION prm1, CUS_COVERAGE cov1 ");
                                        customerPromotionSQL.Append(" where");
                                        customerPromotionSQL.Append("   prm1.ID_PROMOTION = cov1.ID_PROMOTION ");
                                        customerPromotionSQL.Append("   and (@dt_valid between prm1.DT_VALID_FROM and prm1.DT_VALID_TO) ");
                                        customerPromotionSQL.Append("   and prm1.ID_PROMOTION_TYPE in  (" + PromotionTypes.CustomerPromotion.ToInt32() + ", " + PromotionTypes.Bonus.ToInt32() + ") ");
                                        customerPromotionSQL.Append(Coverage.StandardCoverageSQL());
                                }

                                #endregion
                                // Discount
                                if (customer.IdDiscountType != null) {
                                        // Discount branch, built only when the customer has a
                                        // discount type; it selects only CustomerDiscount
                                        // promotions valid on the request date.
                                        customerDiscountSQL.Append(" select distinct ");
                                        customerDiscountSQL.Append("    prm1.* ");
                                        customerDiscountSQL.Append(" from");
                                        customerDiscountSQL.Append("    PRM_PROMOTION prm1, CUS_COVERAGE cov1 ");
                                        customerDiscountSQL.Append(" where");
                                        customerDiscountSQL.Append("   prm1.ID_PROMOTION = cov1.ID_PROMOTION ");
                                        customerDiscountSQL.Append("   and (@dt_valid between prm1.DT_VALID_FROM and prm1.DT_VALID_TO) ");
                                        customerDiscountSQL.Append("   and prm1.ID_PROMOTION_TYPE = " + PromotionTypes.CustomerDiscount.ToInt32() + " ");
                                        // A PublicDiscount customer gets the same standard
                                        // coverage filter as promotions. Any other discount type
                                        // matches only coverage rows that name this customer
                                        // directly and leave every other coverage column NULL, so
                                        // that query needs only @dt_valid and @id_customer.
                                        if ((customer.IdDiscountType == DiscountTypes.PublicDiscount.ToInt16()) && (customer.IdDiscountType != null)) {
                                                customerDiscountSQL.Append(Coverage.StandardCoverageSQL());
                                        } else {
                                                customerDiscountSQL.Append("   and (cov1.ID_CUSTOMER = @id_customer) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_MAIN_CUSTOMER is null) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_CHANNEL1 is null) and (cov1.ID_CHANNEL2 is null) and (cov1.ID_CHANNEL3 is null) and (cov1.ID_CHANNEL4 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_GROUP_CODE1 is null) and (cov1.ID_GROUP_CODE2 is null) and (cov1.ID_GROUP_CODE3 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_GROUP_CODE4 is null) and (cov1.ID_GROUP_CODE5 is null) and (cov1.ID_GROUP_CODE6 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_GROUP_CODE7 is null) and (cov1.ID_GROUP_CODE8 is null) and (cov1.ID_GROUP_CODE9 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.MT_MULTI_SELECT1 is null) and (cov1.MT_MULTI_SELECT2 is null) and (cov1.MT_MULTI_SELECT3 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.MT_MULTI_SELECT4 is null) and (cov1.MT_MULTI_SELECT5 is null) and (cov1.MT_MULTI_SELECT6 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.MT_MULTI_SELECT7 is null) and (cov1.MT_MULTI_SELECT8 is null) and (cov1.MT_MULTI_SELECT9 is null) ");
                                                customerDiscountSQL.Append("   and (cov1.ID_DISCOUNT_TYPE is null) ");
                                        }
                                }

                                // Chooses which parameters to bind based on which queries can run.
                                // Case one: FlDontApplyPromotion is set and the discount type is
                                // not PublicDiscount. Here only the customer-specific discount
                                // query can exist, so just the date and customer ID are bound, and
                                // nothing at all when there is no discount type, because then
                                // neither query runs. Every other case includes a standard
                                // coverage filter and binds the full set. Example: flag set with
                                // PublicDiscount falls into the else branch, because its discount
                                // query uses the standard filter.
                                if (customer.FlDontApplyPromotion && (!(customer.IdDiscountType == DiscountTypes.PublicDiscount.ToInt16()) || customer.IdDiscountType == null)) {
                                        if (customer.IdDiscountType != null) {
                                                SfaDb.AddInParameter(dbCommand, "DT_VALID", DbType.DateTime, validDate);
                                                SfaDb.AddInParameter(dbCommand, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);
                                        }
                                } else {
                                        // Binds the date and every coverage attribute of the
                                        // customer. Nullable attributes are passed as DBNull.Value
                                        // when missing so that the database sees SQL NULL.
                                        SfaDb.AddInParameter(dbCommand, "DT_VALID", DbType.DateTime, validDate);
                                        if (customer.IdMainCustomer == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_MAIN_CUSTOMER", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_MAIN_CUSTOMER", DbType.Int64, customer.IdMainCustomer);
                                        SfaDb.AddInParameter(dbCommand, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);
                                        // The four channel IDs are bound as they are, without the
                                        // null-to-DBNull step used for the other attributes.
                                        SfaDb.AddInParameter(dbCommand, "ID_CHANNEL1", DbType.Int64, customer.IdChannel1);
                                        SfaDb.AddInParameter(dbCommand, "ID_CHANNEL2", DbType.Int64, customer.IdChannel2);
                                        SfaDb.AddInParameter(dbCommand, "ID_CHANNEL3", DbType.Int64, customer.IdChannel3);
                                        SfaDb.AddInParameter(dbCommand, "ID_CHANNEL4", DbType.Int64, customer.IdChannel4);
                                        if (customer.IdGroupCode1 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE1", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE1", DbType.Int64, customer.IdGroupCode1);
                                        if (customer.IdGroupCode2 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE2", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE2", DbType.Int64, customer.IdGroupCode2);
                                        if (customer.IdGroupCode3 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE3", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE3", DbType.Int64, customer.IdGroupCode3);
                                        if (customer.IdGroupCode4 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE4", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE4", DbType.Int64, customer.IdGroupCode4);
                                        if (customer.IdGroupCode5 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE5", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE5", DbType.Int64, customer.IdGroupCode5);
                                        if (customer.IdGroupCode6 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE6", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE6", DbType.Int64, customer.IdGroupCode6);
                                        if (customer.IdGroupCode7 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE7", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE7", DbType.Int64, customer.IdGroupCode7);
                                        if (customer.IdGroupCode8 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE8", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE8", DbType.Int64, customer.IdGroupCode8);
                                        if (customer.IdGroupCode9 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE9", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_GROUP_CODE9", DbType.Int64, customer.IdGroupCode9);
                                        if (customer.IdDynamicVolume1 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME1", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME1", DbType.Int64, customer.IdDynamicVolume1);
                                        if (customer.IdDynamicVolume2 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME2", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME2", DbType.Int64, customer.IdDynamicVolume2);
                                        if (customer.IdDynamicVolume3 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME3", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME3", DbType.Int64, customer.IdDynamicVolume3);
                                        if (customer.IdDynamicVolume4 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME4", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME4", DbType.Int64, customer.IdDynamicVolume4);
                                        if (customer.IdDynamicVolume5 == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME5", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DYNAMIC_VOLUME5", DbType.Int64, customer.IdDynamicVolume5);
                                        if (customer.MtMultiSelect1 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT1", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT1", DbType.Int64, customer.MtMultiSelect1);
                                        if (customer.MtMultiSelect2 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT2", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT2", DbType.Int64, customer.MtMultiSelect2);
                                        if (customer.MtMultiSelect3 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT3", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT3", DbType.Int64, customer.MtMultiSelect3);
                                        if (customer.MtMultiSelect4 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT4", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT4", DbType.Int64, customer.MtMultiSelect4);
                                        if (customer.MtMultiSelect5 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT5", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT5", DbType.Int64, customer.MtMultiSelect5);
                                        if (customer.MtMultiSelect6 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT6", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT6", DbType.Int64, customer.MtMultiSelect6);
                                        if (customer.MtMultiSelect7 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT7", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT7", DbType.Int64, customer.MtMultiSelect7);
                                        if (customer.MtMultiSelect8 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT8", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT8", DbType.Int64, customer.MtMultiSelect8);
                                        if (customer.MtMultiSelect9 == null)
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT9", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "MT_MULTI_SELECT9", DbType.Int64, customer.MtMultiSelect9);
                                        // The discount type is bound here too, so the standard
                                        // coverage filter can compare it.
                                        if (customer.IdDiscountType == null)
                                                SfaDb.AddInParameter(dbCommand, "ID_DISCOUNT_TYPE", DbType.Int64, DBNull.Value);
                                        else
                                                SfaDb.AddInParameter(dbCommand, "ID_DISCOUNT_TYPE", DbType.Int64, customer.IdDiscountType);
                                }

                                // Promotion

                                if (customerPromotionSQL.Length > 0) {
                                        #region Pormotion rear sql code

                                        // The promotion query keeps matches from include rows
                                        // (FL_EXCLUDE = 0) and then drops any promotion that also
                                        // matches an exclude row. The NOT EXISTS subquery reuses
                                        // the same query head with the aliases renamed prm1 to
                                        // prm2 and cov1 to cov2, so its conditions are checked on
                                        // its own rows. The only link to the outer row is the ID
                                        // comparison. Replace renames every occurrence of those
                                        // alias strings, including any inside the appended
                                        // coverage filter. Example: a promotion covered by an
                                        // include row for the customer's channel and an exclude
                                        // row for this customer is dropped.
                                        baseSQL.Append(customerPromotionSQL.ToString());
                                        baseSQL.Append("   and cov1.FL_EXCLUDE = 0 ");
                                        baseSQL.Append("   and ( ");
                                        baseSQL.Append(" NOT EXISTS ( ");
                                        baseSQL.Append(customerPromotionSQL.ToString().Replace("prm1", "prm2").Replace("cov1", "cov2")); // filter 2
                                        baseSQL.Append("   and cov2.FL_EXCLUDE = 1 ");
                                        baseSQL.Append("   and prm2.id_promotion=prm1.id_promotion ) ");
                                        baseSQL.Append(" ) ");

                                        baseSQL.Append("   and ( ");
                                        baseSQL.Append(" NOT EXISTS ( ");
                                        // Drops promotions whose limit this customer has used up.
                                        // The condition is false when MT_USAGE_LIMIT is NULL, so
                                        // unlimited promotions are never removed here. Example:
                                        // with a limit of 3, a usage row with MT_USAGE 3 removes
                                        // the promotion, while 2 keeps it.
                                        baseSQL.Append(" select prm3.* from prm_promotion prm3, prm_promotion_usage usg1 ");
                                        baseSQL.Append("  where prm1.MT_USAGE_LIMIT is not null and usg1.ID_CUSTOMER = @id_customer and usg1.ID_PROMOTION=prm1.ID_PROMOTION and usg1.MT_USAGE>=prm1.MT_USAGE_LIMIT )");
                                        baseSQL.Append(" ) ");
                                        #endregion

                                        // This orders only the rows read into the ID list, not the
                                        // list that is returned.
                                        baseSQL.Append(" order by prm1.DT_VALID_FROM ");
                                        dbCommand.CommandText = baseSQL.ToString();

                                        using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand)) {
                                                while (reader.Read()) {
                                                        // Only the ID is read; the objects returned come
                                                        // from the cache, not from this reader.
                                                        applicablePromotionIDs.Add(Convert.ToInt32(reader["ID_PROMOTION"]));
                                                }
                                        }
                                }

                                // Discount
                                if (customerDiscountSQL.Length > 0) {
                                        // Clears the builder so the discount query starts fresh.
                                        // The command keeps the parameters bound above.
                                        baseSQL.Length = 0;
                                        baseSQL.Append(customerDiscountSQL.ToString());
                                        // The discount query uses the same include and exclude
                                        // filtering as the promotion query but has no usage-limit
                                        // check.
                                        baseSQL.Append("   and cov1.FL_EXCLUDE = 0 ");
                                        baseSQL.Append("   and ( ");
                                        baseSQL.Append(" NOT EXISTS ( ");
                                        baseSQL.Append(customerDiscountSQL.ToString().Replace("prm1", "prm2").Replace("cov1", "cov2")); // filter 2
                                        baseSQL.Append("   and cov2.FL_EXCLUDE = 1 ");
                                        baseSQL.Append("   and prm2.id_promotion=prm1.id_promotion ) ");
                                        baseSQL.Append(" ) ");

                                        baseSQL.Append(" order by prm1.DT_VALID_FROM ");
                                        dbCommand.CommandText = baseSQL.ToString();

                                        using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand)) {
                                                while (reader.Read()) {
                                                        applicablePromotionIDs.Add(Convert.ToInt32(reader["ID_PROMOTION"]));
                                                }
                                        }

                                }
                        }
                        baseSQL = null;
                        customerPromotionSQL = null;
                        customerDiscountSQL = null;

                        // Returns the cached instances themselves, in cache order, so child lists
                        // loaded through Rules, Discounts or Bonuses are shared with every other
                        // caller until LoadCache replaces the list. An ID found by both queries
                        // still yields one object, because Where tests each cached promotion once.
                        return ListAll().Where(e => applicablePromotionIDs.Contains(e.IdPromotion)).ToList();
                }

                /// <summary>
                /// Agent의 경우 교환제품 프로모션용
                /// </summary>
                internal static List<Promotion> RetrieveByAgent(Customer customer, DateTime validDate) {

                        // Returns CustomerPromotion promotions valid on the date whose coverage
                        // rows are for the Agent customer type and either name this customer or
                        // name no customer. The same exclude-row filtering applies as in
                        // RetrieveByCustomer, but there is no usage-limit check. Objects are built
                        // from the reader, so this works without the cache and returns fresh
                        // instances, whose child lists load separately from the cached ones.
                        StringBuilder baseSQL = new StringBuilder();
                        StringBuilder customerPromotionSQL = new StringBuilder();
                        StringBuilder customerDiscountSQL = new StringBuilder();

                        List<Promotion> promotions = new List<Promotion>();

                        using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("select")) {

                                #region complete sql

                                customerPromotionSQL.Append(" select distinct ");
                                customerPromotionSQL.Append("    prm1.* ");
                                customerPromotionSQL.Append(" from");
                                customerPromotionSQL.Append("    PRM_PROMOTION prm1, CUS_COVERAGE cov1 ");
                                customerPromotionSQL.Append(" where");
                                customerPromotionSQL.Append("   prm1.ID_PROMOTION = cov1.ID_PROMOTION ");
                                customerPromotionSQL.Append("   and (@dt_valid between prm1.DT_VALID_FROM and prm1.DT_VALID_TO) ");
                                customerPromotionSQL.Append("   and prm1.ID_PROMOTION_TYPE = " + PromotionTypes.CustomerPromotion.ToInt32() + " ");
                                // A coverage row with no customer applies to every Agent customer;
                                // a row with a customer applies only to that one.
                                customerPromotionSQL.Append("   and (cov1.ID_CUSTOMER is null or cov1.ID_CUSTOMER = @id_customer) ");
                                customerPromotionSQL.Append("   and cov1.ID_CUSTOMER_TYPE = " + CustomerTypes.Agent.ToInt32() + " ");

                                #endregion

                                // Only these two parameters are needed, because this query uses no
                                // standard coverage filter.
                                SfaDb.AddInParameter(dbCommand, "DT_VALID", DbType.DateTime, validDate);
                                SfaDb.AddInParameter(dbCommand, "ID_CUSTOMER", DbType.Int64, customer.IdCustomer);

                                // Promotion

                                if (customerPromotionSQL.Length > 0) {
                                        #region Promotion rear sql code

                                        baseSQL.Append(customerPromotionSQL.ToString());
                                        baseSQL.Append("   and cov1.FL_EXCLUDE = 0 ");
                                        baseSQL.Append("   and ( ");
                                        baseSQL.Append(" NOT EXISTS ( ");
                                        // Same alias renaming as in RetrieveByCustomer, so the
                                        // exclude subquery checks its own coverage rows against
                                        // the same conditions.
                                        baseSQL.Append(customerPromotionSQL.ToString().Replace("prm1", "prm2").Replace("cov1", "cov2")); // filter 2
                                        baseSQL.Append("   and cov2.FL_EXCLUDE = 1 ");
                                        baseSQL.Append("   and prm2.id_promotion=prm1.id_promotion ) ");
                                        baseSQL.Append(" ) ");

                                        baseSQL.Append(" order by prm1.DT_VALID_FROM ");
                                        dbCommand.CommandText = baseSQL.ToString();

                                        using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand)) {
                                                while (reader.Read()) {
                                                        // The full row is read here, so the select list must
                                                        // keep every PRM_PROMOTION column the constructor
                                                        // reads.
                                                        promotions.Add(new Promotion(reader));
                                                }
                                        }

                                        #endregion
                                }

                        }
                        baseSQL = null;
                        customerPromotionSQL = null;
                        customerDiscountSQL = null;

                        return promotions;
                }

                #endregion

                #region Cache methods

                /// <summary>
                /// Reads every row of PRM_PROMOTION into a new list and stores it as the cached
                /// list. Lookups made before this call see the old list or none; objects already
                /// handed out keep their values and loaded child lists, because the old list is
                /// replaced rather than changed.
                /// </summary>
                public static void LoadCache() {
                        List<Promotion> promotions = new List<Promotion>();
                        using (SqliteCommand dbCommand = SfaDb.GetSqlStringCommand("SELECT * FROM PRM_PROMOTION")) {
                                using (SqliteDataReader reader = SfaDb.ExecuteReader(dbCommand)) {
                                        while (reader.Read()) {
                                                promotions.Add(new Promotion(reader));
                                        }
                                }
                        }
                        // Adds the key on first load and overwrites it on later loads; the choice
                        // rests on the indexer returning null for an unset key.
                        if (Utils.SfaCache["PrmPromotion"] == null) {
                                Utils.SfaCache.Add("PrmPromotion", promotions);
                        } else {
                                Utils.SfaCache["PrmPromotion"] = promotions;
                        }
                }

                /// <summary>
                /// Every cache-based lookup goes through this cast, so the "PrmPromotion" entry has
                /// to hold a List of Promotion.
                /// </summary>
                private static List<Promotion> ListAll() {
                        return (List<Promotion>)Utils.SfaCache["PrmPromotion"];
                }

                #endregion

                #region Sub Items

                /// <summary>
                /// The three child lists start null and are filled on first access to their
                /// properties.
                /// </summary>
                private List<PromotionRule> _Rules;
                private List<PromotionDiscount> _Discounts;
                private List<PromotionBonus> _Bonuses;

                /// <summary>
                /// Loads the rules for this promotion ID on first access and reuses them
                /// afterwards. If RetrieveAll returns null, the field stays null and the next
                /// access queries again.
                /// </summary>
                public List<PromotionRule> Rules {
                        get {
                                if (_Rules == null) {
                                        _Rules = PromotionRule.RetrieveAll(IdPromotion);
                                }
                                return _Rules;
                        }
                }

                /// <summary>
                /// Same lazy pattern as Rules, for the discount rows of this promotion.
                /// </summary>
                public List<PromotionDiscount> Discounts {
                        get {
                                if (_Discounts == null) {
                                        _Discounts = PromotionDiscount.RetrieveAll(this.IdPromotion);
                                }
                                return _Discounts;
                        }
                }

                /// <summary>
                /// Same lazy pattern as Rules, for the bonus rows of this promotion.
                /// </summary>
                public List<PromotionBonus> Bonuses {
                        get {
                                if (_Bonuses == null) {
                                        _Bonuses = PromotionBonus.RetrieveAll(this.IdPromotion);
                                }
                                return _Bonuses;
                        }
                }

                #endregion
        }

}
