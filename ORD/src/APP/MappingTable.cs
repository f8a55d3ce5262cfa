/*
 * Builds and caches the mapping between database tables and classes. LoadCache(true) reads the
 * SQLite schema, writes one APP_MAPPING_TABLE row per table column inside a transaction, and then
 * runs LoadCache(false). That second step groups those rows into MappingTable objects, each
 * holding its MappingColumn list, in a Hashtable keyed by class name. The Hashtable is stored in
 * Utils.SfaCache under APP_MAPPING_TABLE, where GetInstance looks classes up. DeleteTableScripts
 * builds, but does not run, SQL that empties the tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;


namespace APP
{
    [Serializable]
    public class MappingTable
    {
        private string _DsTable = "";
        private string _DsColumnPk = "";
        private string _DsMemberPk = "";
        private string _DsClassName = "";
        private List<MappingColumn> _Columns = new List<MappingColumn>();
        private int _IdSequence = 0;

        #region Properties
        public string DsTable { get { return _DsTable; } }
        public string DsColumnPk { get { return _DsColumnPk; } }
        public string DsClassName { get { return _DsClassName; } }
        public string DsMemberPk { get { return _DsMemberPk; } }
        public List<MappingColumn> Columns { get { return _Columns; } }

        public int IdSequence { get { return _IdSequence; } set { _IdSequence = value; } }

        #endregion



        /// <summary>
        /// Built from the first row read for a table, so that row's column becomes the key column.
        /// The class name joins the first three characters, a dot, and the pascal-cased text from
        /// index 4 on, skipping the character at index 3. For CUS_CHANNEL this gives CUS. followed
        /// by ToPascalCase of CHANNEL. A table name shorter than four characters makes Substring
        /// throw.
        /// </summary>
        private MappingTable(SqliteDataReader reader)
        {
            _DsTable = reader["TABLE_NAME"].ToString();
            _DsColumnPk = reader["COLUMN_NAME"].ToString();
            _DsClassName = _DsTable.Substring(0, 3) + "." + _DsTable.Substring(4).ToPascalCase();
            _DsMemberPk = _DsColumnPk.ToPascalCase();
        }

        public static void LoadCache(bool loadFromSchema)
        {
            if (loadFromSchema)
            {
                //create mapping table from db
                bool success = true;
                List<string> mtTables = new List<string>();
                List<string> sqls = new List<string>();
                //get table from schema
                try
                {
                    // Column 1 of sqlite_master is the object name, which the loop reads with
                    // GetString(1).
                    string SQL = " select * from sqlite_master where type = 'table' order by name";
                    using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL))
                    using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                            mtTables.Add(reader.GetString(1));
                    }
                }
                catch
                {
                    // A failure here skips both later steps, but LoadCache(false) still runs on
                    // whatever APP_MAPPING_TABLE already holds.
                    success = false;
                }

                // build sql
                if (success)
                {
                    try
                    {
                        using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(""))
                        {
                            string vDsTable;
                            foreach (string iDsTable in mtTables)
                            {
                                // Quotes are doubled so a table or column name containing an
                                // apostrophe stays inside the SQL string literal; the escaped
                                // table name is also the value that gets stored.
                                vDsTable = iDsTable.Replace("'", "''");
                                cmd.CommandText = "PRAGMA table_info('" + vDsTable + "')";
                                // Newer SQLite reports some declared types in upper case ("INT"), so
                                // types are stored in lower case, as the type lookups expect.
                                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                                    while (reader.Read())
                                        sqls.Add(
                                            "INSERT INTO APP_MAPPING_TABLE('TABLE_NAME','COLUMN_NAME','DATA_TYPE','ORDINAL_POSITION') VALUES('" +
                                            vDsTable + "','" + reader["name"].ToString().Replace("'", "''") + "','" + reader["type"].ToString().ToLowerInvariant().Replace("'", "''") + "'," + reader["cid"].ToString() + ")"

                                            );
                            }
                        }
                    }
                    catch
                    {
                        success = false;
                    }
                }

                //save sqls
                if (success)
                {
                    // All inserts share one transaction: either every row is committed, or the
                    // exception from a failing insert ends the loop and the rollback keeps none of
                    // them.
                    SqliteTransaction transaction = SfaDb.BeginTransaction();
                    try
                    {
                        //execute sql
                        using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(""))
                        {
                            foreach (string sql in sqls)
                            {
                                cmd.CommandText = sql;
                                SfaDb.ExecuteNonQuery(cmd, transaction);
                            }
                        }
                    }
                    catch
                    {
                        success = false;
                    }

                    if (success)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Rollback();
                    }
                }

                //create mapping  table from mt_table
                LoadCache(false);
            }
            else
            {
                //create mapping  table from mt_table
                string SQL = "SELECT * FROM APP_MAPPING_TABLE";
                // Rows of one table must arrive together, because a new MappingTable starts
                // whenever TABLE_NAME differs from the previous row. Each finished table is added
                // to SfaMappingTableCache under its class name.
                using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL))
                {
                    string dsTableName = string.Empty;
                    MappingTable mt =null;

                    using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                        while (reader.Read())
                        {
                            //set cache per table_name
                            if (reader["TABLE_NAME"].ToString() != dsTableName)
                            {
                                // Flushes the previous table before starting the next; on the
                                // first row mt is still null, so nothing is flushed.
                                if (mt != null)
                                {
                                    Utils.SfaMappingTableCache.Add(mt.DsClassName, mt);
                                    mt = null;
                                }
                                dsTableName = reader["TABLE_NAME"].ToString();
                                mt = new MappingTable(reader);
                            }

                            //set cache per column_name
                            mt.Columns.Add(new MappingColumn(reader));
                        }

                    //add last table
                    if (mt != null)
                        Utils.SfaMappingTableCache.Add(mt.DsClassName, mt);
                    // After the loop, the last table is still pending and is added here; with zero
                    // rows mt is null and nothing is added.
                    mt = null;

                    //update mapping table to sfacache
                    Utils.SfaCache.Add("APP_MAPPING_TABLE", Utils.SfaMappingTableCache);
                }
            }
        }


        /// <summary>
        /// Each table except APP_MAPPING_TABLE contributes a delete statement, so running the
        /// script clears data but keeps the mapping. APP_PARAMETER is only partly cleared: rows
        /// with id_key below 50 survive. The statements are concatenated into one string for the
        /// caller to run.
        /// </summary>
        public static string DeleteTableScripts()
        {
            StringBuilder sql = new StringBuilder();
            string SQL = @"SELECT DISTINCT 'delete from ' || NAME || ';', NAME FROM SQLITE_MASTER WHERE TYPE='table' and NAME <> 'APP_MAPPING_TABLE'";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(SQL))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                    if (reader.GetString(1) == "APP_PARAMETER")
                        sql.Append("delete from app_parameter where id_key >= 50;");
                    else
                        sql.Append(reader.GetString(0));

            return sql.ToString();
        }


        public static MappingTable GetInstance(string className)
        {
           // Reads the Hashtable that LoadCache stored; a class name with no mapping gives null,
           // as a Hashtable does for a missing key.
           return (MappingTable)((Hashtable)Utils.SfaCache["APP_MAPPING_TABLE"])[className];

        }


    }
}
