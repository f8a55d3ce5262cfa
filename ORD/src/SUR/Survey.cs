/*
 * Loads surveys from SUR_SURVEY and works out which of them apply to a customer. Each property
 * reads a named field through the base object's keyed store. RetrieveByCustomer builds a single
 * query: it joins surveys to inclusion coverage rows, filters them by the current time and by the
 * customer's answered list, and drops any survey that an exclusion coverage row also matches.
 * AlreadyAnswered and MarkAsAnswered read and extend the customer's comma-separated answered list,
 * and MarkAsAnswered writes the new list back inside the caller's transaction. Questions load
 * lazily through SurveyQuestion.RetrieveAll, and each question loads its answers the same way.
 */
using MobileLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace SUR
{
    [Serializable]
    public class Survey
        : CyrivexDbObject
    {
        /// <summary>
        /// Null means the questions have not been loaded yet; the Questions getter fills this field
        /// on first access.
        /// </summary>
        private List<SurveyQuestion> _Questions = null;
        /// <summary>
        /// Held only in memory; none of the queries in this class read or write it.
        /// </summary>
        private int? _IdCustomer = null;

        #region Properties
        /// <summary>
        /// Null for the empty instance that GetInstance(null) creates, which RetrieveAll always
        /// puts at index 0; Questions checks this value before it queries.
        /// </summary>
        public int? IdSurvey
        {
            get { return base["IdSurvey"].ToNullable<int>(); }
        }

        public string DsSurvey
        {
            get { return base["DsSurvey"].ToString(); }
        }

        /// <summary>
        /// Checked only inside RetrieveByCustomer, where it is the lower bound of the BETWEEN test.
        /// </summary>
        public DateTime DtValidFrom
        {
            get { return base["DtValidFrom"].ToDateTime(); }
        }

        /// <summary>
        /// RetrieveAll compares this against today's date; RetrieveByCustomer compares it against
        /// the current time.
        /// </summary>
        public DateTime DtValidTo
        {
            get { return base["DtValidTo"].ToDateTime(); }
        }

        public Targets IdTarget
        {
            // The raw field goes through Extension.ObjectToEnum rather than ToNullable, so this
            // property is not nullable, unlike IdPeriod.
            get { return Extension.ObjectToEnum<Targets>(base["IdTarget"]); }
        }

        public Periods? IdPeriod
        {
            get { return base["IdPeriod"].ToNullable<Periods>(); }
        }

        public short? MtFrequency
        {
            get { return base["MtFrequency"].ToNullable<short>(); }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Lists surveys whose end date is today or later, with an empty survey placed first.
        /// </summary>
        public static List<Survey> RetrieveAll()
        {
            // Only the end date is tested here, so a survey whose start date is still in the
            // future is listed too.
            List<Survey> Surveys = new List<Survey>();
            // Every row is read and then filtered in code. Today has no time part, so a survey
            // ending today at midnight still passes: for example, an end of today 00:00 >= today
            // 00:00.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM SUR_SURVEY"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                    if (Convert.ToDateTime(reader["DT_VALID_TO"]) >= DateTime.Today)
                        Surveys.Add(new Survey(reader));

            // The empty instance at index 0 always comes first, even when no survey row qualifies.
            Surveys.Insert(0, GetInstance(null));

            return Surveys;
        }

        /// <summary>
        /// A non-null id goes to GetIt for a database lookup; a null id skips the lookup and gives
        /// an empty survey.
        /// </summary>
        public static Survey GetInstance(long? idSurvey)
        {
            return new Survey(idSurvey);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Fills the object from the reader's current row, so the caller must already have called
        /// Read.
        /// </summary>
        private Survey(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        /// <summary>
        /// A null id gives an empty object instead of a database lookup.
        /// </summary>
        private Survey(long? idSurvey)
        {
            if (idSurvey != null)
                this.GetIt(idSurvey);
            else
                this.Initialize(null);
        }
        #endregion

        /// <summary>
        /// Returns surveys covered for the customer, not yet answered and valid now, ordered by
        /// MT_ORDER.
        /// </summary>
        internal static List<Survey> RetrieveByCustomer(CUS.Customer customer)
        {
            // The list stays empty when no survey qualifies; no placeholder is inserted here,
            // unlike in RetrieveAll.
            List<Survey> Surveys = new List<Survey>();
            StringBuilder querymask = new StringBuilder();
            // sql holds the shared SELECT body. querymask holds the full query, which uses that
            // body twice: once as the outer query and once, renamed, as the exclusion subquery.
            StringBuilder sql = new StringBuilder();

            // The command text is replaced below once the query has been built.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
            {
                // For example, " 3, 7,x" becomes "3,7", and a list with no numeric entries becomes
                // empty and then falls to the placeholder below.
                string answerd = customer.DsAnsweredSurvey;
                // Only entries that parse as whole numbers are kept, because the list is pasted
                // straight into the NOT IN clause.
                if (!string.IsNullOrEmpty(answerd))
                    answerd = string.Join(",", answerd.Split(',').Select(x => x.Trim()).Where(x => { long n; return long.TryParse(x, out n); }).ToArray());
                // An empty NOT IN list would not be valid SQL, so a single placeholder id is used
                // when nothing is left.
                if (string.IsNullOrEmpty(answerd))
                    answerd = "0"; //definetly does not exists in any surveys.

                // A survey can match several coverage rows, so DISTINCT collapses the join back to
                // one row per survey.
                sql.Append(" select distinct ");
                sql.Append("    msg1.* ");
                sql.Append(" from");
                sql.Append("    SUR_SURVEY msg1, CUS_COVERAGE cov1 ");
                sql.Append(" where");
                sql.Append("   msg1.ID_SURVEY = cov1.ID_SURVEY ");
                sql.Append("   and msg1.ID_SURVEY not in (" + answerd + ")");
                // BETWEEN includes both ends. It is compared with DateTime.Now, which has a time
                // of day, so a survey whose DT_VALID_TO is today at midnight drops out of this
                // list as soon as the day begins, though RetrieveAll still lists it.
                sql.Append("   and (@dt_valid between msg1.DT_VALID_FROM and msg1.DT_VALID_TO) ");
                // The coverage conditions are expected to use the parameters added below, so every
                // one is bound even when null.
                sql.Append(CUS.Coverage.StandardCoverageSQL());

                // The same parameter serves both the outer date test and its renamed copy inside
                // the NOT EXISTS subquery.
                SfaDb.AddInParameter(cmd, "DT_VALID", DbType.DateTime, DateTime.Now);

                // Null customer fields are bound as DBNull so the parameter always exists for the
                // coverage SQL.
                if (customer.IdMainCustomer != null)
                    SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", DbType.Int64, customer.IdMainCustomer);
                else
                    SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", DbType.Int64, DBNull.Value);
                // IdCustomer and the four channel ids are bound as they are, without the DBNull
                // fallback that the optional fields use.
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

                // The outer query is the shared body plus the inclusion condition below.
                querymask.Append(sql.ToString());

                // Limits the outer join to inclusion rows, so a survey must have at least one
                // matching inclusion coverage to appear.
                querymask.Append("   and cov1.FL_EXCLUDE = 0 ");
                querymask.Append("   and ( ");
                querymask.Append(" NOT EXISTS ( ");
                // The same query, renamed to msg2 and cov2, finds exclusion rows; a survey is
                // dropped when any exclusion coverage matches it, even if an inclusion coverage
                // also matches.
                querymask.Append(sql.ToString().Replace("msg1", "msg2").Replace("cov1", "cov2") + "   and cov2.FL_EXCLUDE = 1 " + "   and msg2.ID_SURVEY = msg1.ID_SURVEY ) ");
                querymask.Append(" ) ");
                // The order comes from MT_ORDER alone; surveys with equal MT_ORDER have no defined
                // order between them.
                querymask.Append(" order by msg1.MT_ORDER ");

                // The placeholder text is replaced only now. The parameters bound above stay on
                // the command and satisfy both copies of the body, because the renaming changes
                // only table aliases, not parameter names.
                cmd.CommandText = querymask.ToString();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    while (reader.Read())
                    {
                        // Each row goes through the reader constructor, so the survey's fields
                        // come straight from msg1.* of that row.
                        Surveys.Add(new Survey(reader));
                    }
            }
            querymask = null;
            sql = null;
            return Surveys;
        }

        /// <summary>
        /// DsAnsweredSurvey is a comma-separated id list; the checks match the id as a whole entry
        /// so that, for example, id 1 does not match 12. Spaces around commas would defeat these
        /// checks.
        /// </summary>
        public bool AlreadyAnswered(CUS.Customer _customer)
        {
            // Trace with list "4,12,40" and id 12: the list is not equal to "12" and not empty,
            // does not start with "12,", but contains ",12,", so the result is true. With id 1 and
            // list "12,40", none of the four tests match, so the result is false.
            if (_customer.DsAnsweredSurvey == this.IdSurvey.ToString())
                return true;
            else if (string.IsNullOrEmpty(_customer.DsAnsweredSurvey))
                return false;
            else if (_customer.DsAnsweredSurvey.StartsWith(this.IdSurvey.ToString() + ","))
                return true;
            else if (_customer.DsAnsweredSurvey.Contains("," + this.IdSurvey.ToString() + ","))
                return true;
            else if (_customer.DsAnsweredSurvey.EndsWith("," + this.IdSurvey.ToString()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Appends this survey's id to the customer's answered list and writes it inside the given
        /// transaction. Returns true without writing when the survey is already listed.
        /// </summary>
        public bool MarkAsAnswered(CUS.Customer _customer, SqliteTransaction transaction)
        {
            // Stays true when the survey is already listed, so the caller gets success without any
            // database write.
            bool valid = true;
            if (!AlreadyAnswered(_customer))
            {
                // Example: a list of "4,12" with survey id 7 gives "4,12,7", and an empty list
                // gives just "7".
                string newAnswered = _customer.DsAnsweredSurvey;
                if (string.IsNullOrEmpty(newAnswered))
                    newAnswered = this.IdSurvey.ToString();
                else
                    newAnswered += "," + this.IdSurvey;

                // Only DS_ANSWERED_SURVEY changes; the rest of the customer row is left as it is.
                using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("update CUS_CUSTOMER set DS_ANSWERED_SURVEY = @DS_ANSWERED_SURVEY where ID_CUSTOMER = @id_customer"))
                {
                    SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, _customer.IdCustomer);
                    SfaDb.AddInParameter(cmd, "DS_ANSWERED_SURVEY", DbType.String, newAnswered);

                    // The in-memory customer is updated only when exactly one row changed, so it
                    // never runs ahead of the database.
                    if (SfaDb.ExecuteNonQuery(cmd, transaction) == 1)
                        _customer.DsAnsweredSurvey = newAnswered;
                    else
                        valid = false;
                }
            }

            // False only when the update did not change exactly one row; in that case the customer
            // object keeps its old list.
            return valid;
        }
        /// <summary>
        /// Questions load once on first access; a survey without an id gets an empty list and no
        /// query.
        /// </summary>
        public List<SurveyQuestion> Questions
        {
            get
            {
                if (_Questions == null)
                {
                    // The id is cast from int? to int here, and the null check just above ensures
                    // that it has a value.
                    if (this.IdSurvey != null)
                        _Questions = SurveyQuestion.RetrieveAll((int)this.IdSurvey);
                    else
                        _Questions = new List<SurveyQuestion>();
                }
                return _Questions;
            }
            // Replaces the cache directly. Setting it to null makes the next read query the
            // database again.
            set { _Questions = value; }
        } 

        /// <summary>
        /// A plain in-memory value, separate from the CUS.Customer object that AlreadyAnswered and
        /// MarkAsAnswered take as a parameter.
        /// </summary>
        public int? IdCustomer
        {
            get { return _IdCustomer; }
            set { _IdCustomer = value; }
        }
    }
}
