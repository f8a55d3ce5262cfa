/*
 * Holds the mapping of one database column, read from a row of APP_MAPPING_TABLE while
 * MappingTable.LoadCache walks it: its position, column name, declared type and the class member
 * name derived from the column name.
 */
using System;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace APP
{
    [Serializable]
    public class MappingColumn
    {
       

        private string _DsColumnName = string.Empty;
        private string _DsDbType = string.Empty;
        private string _DsClassMember = string.Empty;
        private int _MtIndex = 0;


        #region Properties

        public int MtIndex
        {
            get { return _MtIndex; }
        }

        public string DsColumnName { get { return _DsColumnName; } }
        public string DsDbType { get { return _DsDbType; } }
        public string DsClassMember { get { return _DsClassMember; } }

        #endregion

        internal MappingColumn(SqliteDataReader reader)
        {
            _MtIndex = Extension.ToInt32(reader["ORDINAL_POSITION"]);
            _DsColumnName = reader["COLUMN_NAME"].ToString();
            _DsDbType = reader["DATA_TYPE"].ToString();
            _DsClassMember = _DsColumnName.ToPascalCase();
        }
    }
}
