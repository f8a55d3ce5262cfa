/*
 * Represents one survey question read from SUR_SURVEY_QUESTION, exposing its stored values as
 * nullable or enum properties. RetrieveAll builds objects from query rows, GetInstance loads one
 * by id or creates an empty one, and Answers fetches the question's answers on first use.
 */
using MobileLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace SUR
{
    [Serializable]
    public class SurveyQuestion
        : CyrivexDbObject
    {
        /// <summary>
        /// Cache for Answers; null means not loaded yet.
        /// </summary>
        private List<Answer> _Answers = null;

        #region Properties
        public int? IdSurvey
        {
            get { return base["IdSurvey"].ToNullable<int>(); }
        }
        public int? IdQuestion
        {
            get { return base["IdQuestion"].ToNullable<int>(); }
        }
        public string DsQuestion 
        {
            get { return base["DsQuestion"].ToString(); }
        }
        public AnswerTypes IdAnswerType
        {
            // Converted from the stored value to AnswerTypes by Extension.ObjectToEnum.
            get { return Extension.ObjectToEnum<AnswerTypes>(base["IdAnswerType"]); }
        }
        public short? MtLength
        {
            get { return base["MtLength"].ToNullable<short>(); }
        }
        public int? MtMin
        {
            get { return base["MtMin"].ToNullable<int>(); }
        }
        public int? MtMax
        {
            get { return base["MtMax"].ToNullable<int>(); }
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Returns every question row of the survey; a survey with no rows gives an empty list.
        /// </summary>
        public static List<SurveyQuestion> RetrieveAll(int idSurvey)
        {
            string sqlCommand = "select * from SUR_SURVEY_QUESTION where ID_SURVEY = @id_survey";
            List<SurveyQuestion> SurveyQuestions = new List<SurveyQuestion>();
            using (SqliteCommand sqlCmd = SfaDb.GetSqlStringCommand(sqlCommand))
            {
                SfaDb.AddInParameter(sqlCmd, "ID_SURVEY", DbType.Int32, idSurvey);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCmd))
                    while (reader.Read())
                        SurveyQuestions.Add(new SurveyQuestion(reader));
            }
            return SurveyQuestions;
        }

        public static SurveyQuestion GetInstance(long? idSurveyQuestion)
        {
            return new SurveyQuestion(idSurveyQuestion);
        }
        #endregion
        #region Constructors
        private SurveyQuestion(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        private SurveyQuestion(long? idSurveyQuestion)
        {
            if (idSurveyQuestion != null)
                this.GetIt(idSurveyQuestion);
            else
                this.Initialize(null);
        }
        #endregion

        /// <summary>
        /// Loads the answers once by IdQuestion and then returns the same list, so Selected flags
        /// set on them survive later reads. A question without IdQuestion gets an empty list.
        /// Assigning null clears the cache and makes the next read query again.
        /// </summary>
        public List<Answer> Answers
        {
            get
            {
                if (_Answers == null)
                {
                    if (this.IdQuestion != null)
                        _Answers = Answer.RetrieveAll((int)this.IdQuestion);
                    else
                        _Answers = new List<Answer>();
                }
                return _Answers;
            }
            set { _Answers = value; }
        } 
    }
}
