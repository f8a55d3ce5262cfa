/*
 * Maps one row of SUR_SURVEY_DATA onto typed properties that read and write through the inherited
 * string indexer, converting nullable ints, dates and 0/1 flags along the way. Instances come
 * either from a reader row in RetrieveAll, which loads the answers still waiting to be sent, or
 * from GetInstance, which loads a record by id or starts an empty one. UpdateOldData retires a
 * customer's current answers for one survey inside a transaction the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace SUR
{
    [Serializable()]
    public class SurveyData : CyrivexDbObject
    {
        public int? IdSurveyData
        {
          get { return Extension.ToNullable<int>(this["IdSurveyData"]); }
          set { this["IdSurveyData"] = value; }
        }

        public int? IdSurvey
        {
          get { return Extension.ToNullable<int>(this["IdSurvey"]); }
          set { this["IdSurvey"] = value; }
        }

        public int? IdCustomer
        {
          get { return Extension.ToNullable<int>(this["IdCustomer"]); }
          set { this["IdCustomer"] = value; }
        }

        public int? IdQuestion
        {
          get { return Extension.ToNullable<int>(this["IdQuestion"]); }
          set { this["IdQuestion"] = value; }
        }

        public int? IdAnswer
        {
          get { return Extension.ToNullable<int>(this["IdAnswer"]); }
          set { this["IdAnswer"] = value; }
        }

        public string DsAnswer
        {
          get { return this["DsAnswer"].ToString(); }
          set { this["DsAnswer"] = value; }
        }

        public int? MtAnswer
        {
          get { return Extension.ToNullable<int>(this["MtAnswer"]); }
          set { this["MtAnswer"] = value; }
        }

        public DateTime? DtAnswered
        {
          get { return Extension.ToDateTime(this["DtAnswered"]); }
          set { this["DtAnswered"] = value; }
        }

        public bool Valid
        {
          get { return Extension.ToBoolean(this["Valid"]); }
          // Valid is stored as 1 or 0 rather than as a bool, which is the form the VALID = 1
          // filters in the SQL here compare against.
          set { this["Valid"] = (value ? 1 : 0); }
        }

        public bool FlSent
        {
          // FlSent reads and writes the "VrFlSent" key, not "FlSent", and stores 1 or 0 like
          // Valid; that column is what RetrieveAll and UpdateOldData test as VR_FL_SENT.
          get { return Extension.ToBoolean(this["VrFlSent"]); }
          set { this["VrFlSent"] = value ? 1 : 0; }
        }

        public static List<SurveyData> RetrieveAll()
        {
          // Return all surveys that are not sent
          // and are still valid.
          var list = new List<SurveyData>();
          // Only rows with VR_FL_SENT = 0 and VALID = 1 are returned; with no such rows the result
          // is an empty list, not null.
          const string sql = "SELECT * FROM SUR_SURVEY_DATA WHERE VR_FL_SENT = 0 AND VALID = 1";
          using (SqliteCommand command = SfaDb.GetSqlStringCommand(sql))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
              while (reader.Read())
                list.Add(new SurveyData(reader));
          return list;
        }

        /// <summary>
        /// With no id the object starts as an empty record through Initialize(null); with an id it
        /// is loaded through GetIt.
        /// </summary>
        public static SurveyData GetInstance(long? idSurveyData = null)
        {
          return new SurveyData(idSurveyData);
        }

        private SurveyData(SqliteDataReader reader)
		{
		  Initialize(reader);
		}

        private SurveyData(long? idSurveyData)
		{
		  if (idSurveyData.HasValue)
		    GetIt(idSurveyData);
		  else
		    Initialize(null);
		}
        
        /// <summary>
        /// This method is used to update answers from other days.
        /// It updates the old answers to be valid=0 and VR_FL_SENT=1.
        /// Notice that VR_FL_SENT=1 because there is no use in sending
        /// old answers to the server. It will never be processed.
        /// </summary>
        public static bool UpdateOldData(int idCustomer, int idSurvey, SqliteTransaction transaction)
        {
            // The result starts true, so only an exception from the execute step turns it false;
            // an update that matches no rows still counts as success.
            bool succeeded = true;
            const string query = "update SUR_SURVEY_DATA set VALID=0, VR_FL_SENT=1 where ID_CUSTOMER=@id_customer and ID_SURVEY=@id_survey and VALID=1";
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(query))
            {
              SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);
              SfaDb.AddInParameter(command, "ID_SURVEY", DbType.Int32, idSurvey);
                try
                {
                  // Running on the caller's transaction makes this retirement commit or roll back
                  // together with the caller's other writes.
                  SfaDb.ExecuteNonQuery(command, transaction);
                }
                catch
                {
                    succeeded = false;
                }
            }

            return succeeded;
        }
	}
}
