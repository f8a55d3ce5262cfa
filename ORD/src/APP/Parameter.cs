/*
 * Represents APP_PARAMETER rows as key/value objects cached in Utils.SfaCache under AppParameter.
 * LoadCache reloads the whole table. Save reloads it after each successful write so that lookups
 * see the change. GetInstance searches the cached list by key and returns a new unsaved parameter
 * when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;


namespace APP
{
    [Serializable]
     public class Parameter : CyrivexDbObject
    {
        public const string WEB_SERVICE_URL = "WEB_SERVICE_URL";


        #region Properties

        public string DsKey { get { return this["DsKey"].ToString(); } set { this["DsKey"] = value; } }
        public string DsValue { get { return this["DsValue"].ToString(); } set { this["DsValue"] = value; } }
        public int? MtValue { get { return this["MtValue"].ToNullable<int>(); } set { this["MtValue"] = value; } }
        public DateTime? DtValue { get { return this["DtValue"].ToNullable<DateTime>(); } set { this["DtValue"] = value; } }
     

        #endregion

        #region Save

        /// <summary>
        /// Reloading on success keeps the cached list in step with the database; a failed save
        /// leaves the cache as it was.
        /// </summary>
        public override bool Save(SqliteTransaction transaction)
        {
            bool success = base.Save(transaction);

            if (success)
            {
                LoadCache();
            }

            return success;
        }

        #endregion

        #region Factory

        public static Parameter GetInstance(string dsKey)
        {
            if(dsKey==null)return new Parameter();
            Parameter result =  ListAll().FirstOrDefault(e => e.DsKey.Equals(dsKey));

            // A missing key yields a new parameter with only DsKey set. It is not added to the
            // cache and reaches the database only if it is saved.
            if (result == null)
            {
                //create if not exist
                result = new Parameter();
                result.DsKey = dsKey;
            }
            return result;
        }

        #endregion


        private Parameter(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private Parameter()
        {
            Initialize(null);
        }


        #region Cache


        public static void LoadCache()
        {
            List<Parameter> list = new List<Parameter>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM APP_PARAMETER"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                   list.Add(new Parameter(reader));

            Utils.SfaCache["AppParameter"] = list;

        }


        private static List<Parameter> ListAll()
        {
            if (Utils.SfaCache.ContainsKey("AppParameter"))
                return (List<Parameter>)Utils.SfaCache["AppParameter"];
            else
                return new List<Parameter>();
        }

        #endregion


        #region Constants

   

        public static bool IsDbJustCreated
        {
            // True while the DT_LAST_TRANSFER parameter carries no date value.
            get { return !GetInstance("DT_LAST_TRANSFER").DtValue.HasValue; }
        }

        #endregion

    }
}
