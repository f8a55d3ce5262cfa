/*
 * Exposes read-only CUS_CHANNEL rows held in Utils.SfaCache under CusChannel. LoadCache must run
 * before GetInstance, which finds a channel by id in the cached list and hands out a clone of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;


namespace CUS
{
    [Serializable]
     public class Channel :CyrivexDbObject
    {

        #region Properties

        public Int32 IdChannel { get { return Extension.ToInt32(this["IdChannel"]); } }
        public string DsChannel { get { return this["DsChannel"].ToString(); } }

        public bool FlDealer { get { return Extension.ToBoolean(this["FlDealer"]); } }
     
        #endregion


        #region Factory

        public static Channel GetInstance(Int32 idChannel)
        {
            // First throws when no channel has this id. The Clone call means callers get a copy
            // rather than the cached object itself.
            return ((Channel)ListAll().First(e => e.IdChannel.Equals(idChannel)).Clone());
        }

       
        #endregion

        #region Constructor

        Channel()
        {
            this.Initialize(null);
        }


        Channel(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        #endregion


        #region Cache


        public static void LoadCache()
        {
            List<Channel> list = new List<Channel>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_CHANNEL"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                    list.Add(new Channel(reader));


            // The first load adds the cache entry; later loads replace the list.
            if (Utils.SfaCache["CusChannel"] == null)
                Utils.SfaCache.Add("CusChannel", list);
            else
                Utils.SfaCache["CusChannel"] = list;

        }


        static List<Channel> ListAll()
        {

            // Unlike ListAll in the APP classes, there is no empty-list fallback before LoadCache
            // has run.
            return (List<Channel>)Utils.SfaCache["CusChannel"];

        }

        #endregion

    }
}
