/*
 * Wraps rows of HHT_MESSAGE as read-only Message objects whose typed properties convert columns
 * held by the CyrivexDbObject base. An instance is filled in one of three ways: loaded by primary
 * key through GetIt, left without a row through Initialize(null), or taken from the current row of
 * an open reader. RetrieveByCustomer builds a coverage query with named parameters from the
 * customer's attributes and keeps messages that have an including coverage match and no excluding
 * one. RetrieveAgentMessages returns every message of the agent type with no customer filter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace HHT {
    public class Message : CyrivexDbObject
	{
		public int? IdMessage 
		{
			get{ return this["IdMessage"].ToNullable<int>(); }
		}
		
		public string DsMessage 
		{
			get{ return this["DsMessage"].ToString(); }
		}
		
		public DateTime? DtValidFrom 
		{
			get{ return this["DtValidFrom"].ToNullable<DateTime>(); }
		}
		
		public DateTime? DtValidTo 
		{
			get{ return this["DtValidTo"].ToNullable<DateTime>(); }
		}
		
		public short? IdMessageType 
		{
			get{ return this["IdMessageType"].ToNullable<short>(); }
		}
		
		public bool FlActive 
		{
			get{ return this["FlActive"].ToBoolean(); }
		}
		
		/// <summary>
		/// A null id gives an instance built by Initialize(null) with no lookup; any other value is
		/// handed to GetIt.
		/// </summary>
		public static Message GetInstance(long? idMessage) 
		{
			return new Message(idMessage);
		}
		
		/// <summary>
		/// Reads whatever row the reader is positioned on, so the caller must call Read first and
		/// keeps ownership of the reader.
		/// </summary>
		private Message(SqliteDataReader reader) 
		{
			Initialize(reader);
		}
		
		/// <summary>
		/// Instantiates a Message by querying on a primary key
		/// </summary>
		private Message(long? idHhtMessage)
		{
			// Skips the lookup when there is no key rather than querying with a null id.
			if(idHhtMessage.HasValue)
			{
				GetIt(idHhtMessage);
			}
			else
			{
				Initialize(null);
			}
		}
		
		/// <summary>
		/// Retrieves the messages whose coverage includes a specific customer
		/// </summary>
		/// <param name="customer">The customer to match against the message coverage</param>
		public static List<Message> RetrieveByCustomer(CUS.Customer customer)
		{
            // sb receives the final statement, while sbWhere holds the base select that is
            // appended twice, once as the outer query and once renamed inside NOT EXISTS.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            List<Message> messages = new List<Message>();

            // Created with placeholder text; CommandText is replaced with the built statement only
            // after every parameter has been added.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
            {
                sbWhere.Append(" select distinct ");
                sbWhere.Append("    msg1.* ");
                sbWhere.Append(" from");
                sbWhere.Append("    HHT_MESSAGE msg1, CUS_COVERAGE cov1 ");
                sbWhere.Append(" where");
                sbWhere.Append("   msg1.ID_MESSAGE = cov1.ID_MESSAGE ");
                // Appends the shared coverage conditions. The named parameters added below are
                // bound once on the command and serve both copies of this text in the final
                // statement.
                sbWhere.Append(CUS.Coverage.StandardCoverageSQL());

                //Add all parameters for the addtitional where into the command
                if (customer.IdMainCustomer.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", System.Data.DbType.Int64, customer.IdMainCustomer);
                else
                    SfaDb.AddInParameter(cmd, "ID_MAIN_CUSTOMER", System.Data.DbType.Int64, DBNull.Value);

                // The customer id and the four channel ids are passed as they are, while each
                // nullable attribute below is checked first.
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", System.Data.DbType.Int64, customer.IdCustomer);
                SfaDb.AddInParameter(cmd, "ID_CHANNEL1", System.Data.DbType.Int64, customer.IdChannel1);
                SfaDb.AddInParameter(cmd, "ID_CHANNEL2", System.Data.DbType.Int64, customer.IdChannel2);
                SfaDb.AddInParameter(cmd, "ID_CHANNEL3", System.Data.DbType.Int64, customer.IdChannel3);
                SfaDb.AddInParameter(cmd, "ID_CHANNEL4", System.Data.DbType.Int64, customer.IdChannel4);

                // When a nullable attribute has no value, DBNull.Value is sent instead, so the
                // named parameter still exists and the statement can bind every name it uses.
                if (customer.IdGroupCode1.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE1", System.Data.DbType.Int64, customer.IdGroupCode1);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE1", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode2.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE2", System.Data.DbType.Int64, customer.IdGroupCode2);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE2", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode3.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE3", System.Data.DbType.Int64, customer.IdGroupCode3);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE3", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode4.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE4", System.Data.DbType.Int64, customer.IdGroupCode4);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE4", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode5.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE5", System.Data.DbType.Int64, customer.IdGroupCode5);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE5", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode6.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE6", System.Data.DbType.Int64, customer.IdGroupCode6);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE6", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode7.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE7", System.Data.DbType.Int64, customer.IdGroupCode7);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE7", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode8.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE8", System.Data.DbType.Int64, customer.IdGroupCode8);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE8", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdGroupCode9.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE9", System.Data.DbType.Int64, customer.IdGroupCode9);
                else
                    SfaDb.AddInParameter(cmd, "ID_GROUP_CODE9", System.Data.DbType.Int64, DBNull.Value);

                // The dynamic volume ids follow the same rule: a value when present, DBNull.Value
                // otherwise.
                if (customer.IdDynamicVolume1.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME1", System.Data.DbType.Int64, customer.IdDynamicVolume1);
                else
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME1", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdDynamicVolume2.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME2", System.Data.DbType.Int64, customer.IdDynamicVolume2);
                else
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME2", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdDynamicVolume3.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME3", System.Data.DbType.Int64, customer.IdDynamicVolume3);
                else
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME3", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdDynamicVolume4.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME4", System.Data.DbType.Int64, customer.IdDynamicVolume4);
                else
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME4", System.Data.DbType.Int64, DBNull.Value);

                if (customer.IdDynamicVolume5.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME5", System.Data.DbType.Int64, customer.IdDynamicVolume5);
                else
                    SfaDb.AddInParameter(cmd, "ID_DYNAMIC_VOLUME5", System.Data.DbType.Int64, DBNull.Value);

                // The multi-select amounts are sent as Int64 parameters, with DBNull.Value when
                // the customer has none.
                if (customer.MtMultiSelect1.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT1", System.Data.DbType.Int64, customer.MtMultiSelect1);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT1", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect2.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT2", System.Data.DbType.Int64, customer.MtMultiSelect2);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT2", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect3.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT3", System.Data.DbType.Int64, customer.MtMultiSelect3);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT3", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect4.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT4", System.Data.DbType.Int64, customer.MtMultiSelect4);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT4", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect5.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT5", System.Data.DbType.Int64, customer.MtMultiSelect5);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT5", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect6.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT6", System.Data.DbType.Int64, customer.MtMultiSelect6);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT6", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect7.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT7", System.Data.DbType.Int64, customer.MtMultiSelect7);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT7", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect8.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT8", System.Data.DbType.Int64, customer.MtMultiSelect8);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT8", System.Data.DbType.Int64, DBNull.Value);

                if (customer.MtMultiSelect9.HasValue)
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT9", System.Data.DbType.Int64, customer.MtMultiSelect9);
                else
                    SfaDb.AddInParameter(cmd, "MT_MULTI_SELECT9", System.Data.DbType.Int64, DBNull.Value);

                // The discount type is the last parameter and must be added before the command is
                // executed.
                if (customer.IdDiscountType.HasValue)
                    SfaDb.AddInParameter(cmd, "ID_DISCOUNT_TYPE", System.Data.DbType.Int64, customer.IdDiscountType);
                else
                    SfaDb.AddInParameter(cmd, "ID_DISCOUNT_TYPE", System.Data.DbType.Int64, DBNull.Value);

                //Construct the final select statement
                sb.Append(sbWhere.ToString());
                // Outer query keeps only coverage rows with FL_EXCLUDE = 0. For example, message 7
                // matches both an including and an excluding coverage row, so NOT EXISTS removes
                // it. Message 8 matches only an including row, so it is kept.
                sb.Append("   and cov1.FL_EXCLUDE = 0 ");
                sb.Append("   and ( ");
                sb.Append(" NOT EXISTS ( ");
                // Renames aliases by plain text replacement, so every occurrence of msg1 or cov1
                // in the base text is renamed, including any inside the appended coverage
                // conditions. This keeps the subquery's conditions on its own tables.
                sb.Append(sbWhere.ToString().Replace("msg1","msg2").Replace("cov1","cov2"));
                sb.Append("   and cov2.FL_EXCLUDE = 1 ");
                // Ties the subquery to the outer row by message id, so an excluding row only
                // removes the message it belongs to.
                sb.Append("   and msg2.id_message = msg1.id_message ) ");
                sb.Append(" ) ");
                // Highest message id comes first in the returned list.
                sb.Append(" order by msg1.ID_MESSAGE desc");

                //Bind the Statement and execute the query
                cmd.CommandText = sb.ToString();
                // Each row becomes a Message through the reader constructor while the reader is
                // still open. The reader and command are disposed when their using blocks end.
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        messages.Add(new Message(reader));
                    }
                }
            }

            sb = null;
            sbWhere = null;

            // The list is empty, not null, when no message matches the customer.
            return messages;
        }

        /// <summary>
        /// Retrieves all messages targetted at an agent level and loads them into a list of Message
        /// </summary>
        public static List<Message> RetrieveAgentMessages()
        {
            // The message type is added to the SQL text as its integer value rather than as a
            // parameter, and no coverage join is applied.
            List<Message> messages = new List<Message>();
            //Retrieve the messages
            using (SqliteCommand cmd = SfaDb
                        .GetSqlStringCommand("select * from HHT_MESSAGE where ID_MESSAGE_TYPE="
                                + MessageTypes.Agent.ToInt32()))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {

                    // One Message per row, in whatever order SQLite returns, since this query has
                    // no order by.
                    while (reader.Read())
                    {
                        messages.Add(new Message(reader));
                    }
                }
            }

            // The list is empty, not null, when there are no agent messages.
            return messages;
        }
	}
}
