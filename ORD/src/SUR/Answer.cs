/*
 * Represents one answer to a survey question, with its values kept by name in the CyrivexDbObject
 * base and built either from a query row or by id through GetInstance.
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
    public class Answer
        : CyrivexDbObject
    {
        /// <summary>
        /// Selection state held in this field, not among the base's named values.
        /// </summary>
        bool _Selected = false;

        #region Properties
        public int IdAnswer
        {
            get { return base["IdAnswer"].ToInt32(); }
        }
        public int IdQuestion
        {
            get { return base["IdQuestion"].ToInt32(); }
        }
        public string DsAnswer
        {
            get { return base["DsAnswer"].ToString(); }
            set { base["DsAnswer"] = value; }
        } 
        #endregion
        #region Static Methods
        /// <summary>
        /// Wraps every SUR_ANSWER row of the question in an Answer; no matching row gives an empty
        /// list.
        /// </summary>
        public static List<Answer> RetrieveAll(long idQuestion)
        {
            List<Answer> Answers = new List<Answer>();
            string sqlCommand = "select * from SUR_ANSWER where ID_QUESTION = @id_question";
            using (SqliteCommand sqlCmd = SfaDb.GetSqlStringCommand(sqlCommand))
            {
                SfaDb.AddInParameter(sqlCmd, "ID_QUESTION", DbType.Int64, idQuestion);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCmd))
                    while (reader.Read())
                        Answers.Add(new Answer(reader));
            }
            return Answers;
        }

        /// <summary>
        /// With an id the answer is loaded through GetIt; with null it is initialised empty.
        /// </summary>
        public static Answer GetInstance(long? idAnswer = null)
        {
            return new Answer(idAnswer);
        }
        #endregion
        #region Constructors
        private Answer(SqliteDataReader reader)
        {
            this.Initialize(reader);
        }

        private Answer(long? idAnswer)
        {
            if (idAnswer != null)
                this.GetIt(idAnswer);
            else
                this.Initialize(null);
        }
        #endregion

        /// <summary>
        /// Lets string conversion and list display show the answer text.
        /// </summary>
        public override string ToString()
        {
            return DsAnswer;
        }

        public bool Selected
        {
            get { return _Selected; }
            set { _Selected = value; }
        }
    }
}
