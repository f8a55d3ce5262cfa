/*
 * Provides a base for row-backed objects: each instance holds a dictionary of named fields built
 * from a MappingTable, which names the table and its key column and gives each column's class
 * member, ordinal and type. Initialize and GetIt fill the fields, either empty or from a reader,
 * and the string indexer reads and writes them by member name. Save runs IsValid and then writes
 * only the fields flagged dirty. An object with a null key is inserted under a max-plus-one key;
 * otherwise it is updated, or inserted again when the key itself changed. After each save the
 * dirty list is dropped so it is rebuilt on next use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using APP;
using MobileLibrary;
using System.Data;

[Serializable]
public class CyrivexDbObject
{
    /// <summary>
    /// Null until Initialize runs, so the GetErrorText overloads need Initialize first or
    /// string.Join throws ArgumentNullException.
    /// </summary>
    public List<string> Errors;

    private Dictionary<string, CyrivexDbField> _Fields;

    public Dictionary<string, CyrivexDbField> Fields
    {
        get { return _Fields; }
        set { _Fields = value; }
    }

    /// <summary>
    /// Fields must already be built by Initialize or GetIt; an unknown name throws
    /// KeyNotFoundException.
    /// </summary>
    public object this[string key]
    {
        get
        {
            return this.FindField(key).Value;
        }
        set
        {
            this.FindField(key).Value = value;
        }
    }

    public string GetErrorText()
    {
        return string.Join("\n", Errors);
    }

    public string GetErrorText(string separator)
    {
        return string.Join(separator, Errors);
    }

    private MappingTable _MappingData;
    private MappingTable MappingData
    {
        get
        {
            if (_MappingData == null)
            {
                // The key is the three characters after the first dot of the namespace, then "."
                // and the type name; for namespace ACC, IndexOf returns -1, so Substring starts at
                // 0 and Transaction maps to ACC.Transaction.
                _MappingData = MappingTable.GetInstance(this.GetType().Namespace.Substring(this.GetType().Namespace.IndexOf(".") + 1, 3) + "." + this.GetType().Name);
            }
            return _MappingData;
        }
        set
        {
            _MappingData = value;
        }
    }

    private List<CyrivexDbField> _DirtyFields;
    private List<CyrivexDbField> DirtyFields
    {
        get
        {
            if (_DirtyFields == null)
            {
                // Computed once from the fields flagged dirty and then cached; each save path
                // resets it to null so the next access scans the fields again.
                _DirtyFields = (from e in _Fields.Values where e.IsDirty select e).ToList();
            }
            return _DirtyFields;
        }
        set
        {
            _DirtyFields = value;
        }
    }

    /// <summary>
    /// IsValid short-circuits, so an invalid object is never written and Save returns false.
    /// </summary>
    public virtual bool Save(SqliteTransaction transaction)
    {
        return (this.IsValid() && this.BaseSave(transaction));
    }
    public virtual bool Save()
    {
        return (this.IsValid() && this.BaseSave());
    }

    /// <summary>
    /// Override hooks; the base class accepts everything.
    /// </summary>
    internal virtual bool IsValid()
    {
        return true;
    }
    internal virtual bool IsDeletable(int primaryKeyValue)
    {
        return true;
    }

    /// <summary>
    /// Fields are created in mapping order, and with a reader each value is read by its ordinal
    /// MtIndex, so the reader's column order must match the mapping's indexes.
    /// </summary>
    internal void Initialize(SqliteDataReader row = null)
    {
        Errors = new List<string>();
        Fields = new Dictionary<string, CyrivexDbField>();
        foreach (MappingColumn item in MappingData.Columns)
        {
            if (row == null)
            {
                // New objects get an empty string for columns typed DbType.String and null for all
                // others, so the key starts out null.
                Fields.Add(item.DsClassMember, new CyrivexDbField(item.DsClassMember, item.DsDbType == "DbType.String" ? string.Empty : null));
            }
            else
            {
                Fields.Add(item.DsClassMember, new CyrivexDbField(item.DsClassMember, this.ToType(row[item.MtIndex], item.DsDbType)));
            }
        }
    }

    internal void GetIt(long? pk)
    {
        // The parameter name is the lower-cased key column with the character of code 305 replaced
        // by "i"; Insert and Update rewrite names the same way.
        string param = this.MappingData.DsColumnPk.ToLower().Replace(new string(new char[] { (char)305 }), "i");
        string sql = "SELECT * FROM " + MappingData.DsTable + " WHERE " + MappingData.DsColumnPk + "= @" + param;
        using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql))
        {
            SfaDb.AddInParameter(cmd, param, DbType.Int64, pk);
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    Initialize(reader);
                }
                else
                {
                    // With no row for this key the object stays empty with a null key, and a later
                    // save inserts it.
                    Initialize(null);
                }
            }
        }
    }

    /// <summary>
    /// MemberwiseClone copies references only, so the fields are rebuilt and the errors reset to
    /// keep the clone's values apart from the original's; the mapping reference stays shared.
    /// </summary>
    internal object Clone()
    {
        CyrivexDbObject o = this.MemberwiseClone() as CyrivexDbObject;
        o.Fields = this.CopyFields();
        o.Errors = new List<string>();
        return o;
    }

    private bool BaseSave(SqliteTransaction transaction)
    {
        bool retVal = true;

        // With nothing dirty there is no database call, and the save counts as a success.
        if (DirtyFields.Count > 0)
        {
            retVal = this.DBSave(ref transaction);
        }

        DirtyFields = null;
        return retVal;
    }

    private bool BaseSave()
    {
        bool retVal = true;

        if (DirtyFields.Count > 0)
        {
            retVal = this.DBSave();
        }

        DirtyFields = null;
        return retVal;
    }

    private bool DBSave(ref SqliteTransaction transaction)
    {
        bool RetVal = false;

        // A null key marks a new object (see Initialize) and takes the insert path with a
        // generated key.
        if (this[MappingData.DsMemberPk] == null)
        {
            RetVal = this.Insert(ref transaction, false);
        }
        else
        {
            RetVal = this.Update(ref transaction);
        }
        return RetVal;
    }

    private bool DBSave()
    {
        bool RetVal = false;
        // With a null transaction the commands run on their own, and any exception is swallowed
        // and reported as false, unlike the overload above, which lets exceptions propagate.
        SqliteTransaction transaction = null;
        try
        {

            if (this[MappingData.DsMemberPk] == null)
            {
                RetVal = this.Insert(ref transaction, false);
            }
            else
            {
                RetVal = this.Update(ref transaction);
            }
        }
        catch
        {
            RetVal = false;
        }
        return RetVal;
    }

    private int GetIdSequence()
    {
        // The counter is seeded once from the table's current maximum key, and an empty table
        // leaves it at 0. Later calls only increment it, so a maximum of 41 gives 42 and then 43
        // without another query.
        if (MappingData.IdSequence == 0)
        {
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select max(" + MappingData.DsColumnPk + ") from " + MappingData.DsTable))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    if (reader.Read() && !object.ReferenceEquals(reader[0], DBNull.Value))
                    {
                        MappingData.IdSequence = Convert.ToInt32(reader[0]);
                    }
                }
            }
        }
        MappingData.IdSequence = MappingData.IdSequence + 1;
        return MappingData.IdSequence;
    }

    private bool Insert(ref SqliteTransaction transaction, bool isPKAlreadySet)
    {
        bool RetVal = false;
        StringBuilder strCmdIns = new StringBuilder();
        StringBuilder strCmdInsValues = new StringBuilder();
        string dsColumnName = "";
        int i = 0;
        //Insert sırasında primary key ihtiyacımız var. Bu nedenle özel bir primary key set edilmemişse idSequence oluştur.
        if (!isPKAlreadySet)
        {
            // A fresh key is assigned and its field is added to the dirty list so that it is
            // written with the other columns.
            this[MappingData.DsMemberPk] = GetIdSequence();
            DirtyFields.Add(FindField(MappingData.DsMemberPk));
        }
        strCmdIns.Append(" INSERT INTO " + MappingData.DsTable + " (");
        for (i = 0; i <= DirtyFields.Count - 1; i++)
        {
            dsColumnName = FindColumn(_DirtyFields[i].Name).DsColumnName;
            strCmdIns.Append(dsColumnName + ", ");
            strCmdInsValues.Append("@" + dsColumnName.ToLower().Replace(new string(new char[] { (char)305 }), "i") + ", ");
        }
        // Removes the comma of the trailing ", " and leaves the space, so "A, B, " becomes "A, B
        // ".
        strCmdIns.Remove(strCmdIns.Length - 2, 1);
        strCmdInsValues.Remove(strCmdInsValues.Length - 2, 1);
        strCmdIns.Append(") ");
        strCmdIns.Append(" VALUES (");
        strCmdIns.Append(strCmdInsValues);
        strCmdIns.Append(") ");
        using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(strCmdIns.ToString()))
        {
            // The key is bound by its column name before the dirty columns are bound.
            SfaDb.AddInParameter(cmd, MappingData.DsColumnPk, DbType.Int64, this[MappingData.DsMemberPk]);

            MappingColumn mc = null;
            for (i = 0; i <= DirtyFields.Count - 1; i++)
            {
                mc = FindColumn(_DirtyFields[i].Name);
                SfaDb.AddInParameter(cmd, mc.DsColumnName, mc.DsDbType.GetDBColumnType(), _DirtyFields[i].Value);
            }

            mc = null;

            using (cmd)
            {
                // Success means exactly one affected row.
                if (transaction == null)
                    RetVal = SfaDb.ExecuteNonQuery(cmd) == 1;
                else
                    RetVal = SfaDb.ExecuteNonQuery(cmd, transaction) == 1;
            }
        }

        if (RetVal)
        {
            // The key field is replaced by a newly built field holding the same value, constructed
            // the same way Initialize builds fields; Update checks this field's IsDirty to choose
            // between update and insert.
            Fields[MappingData.DsMemberPk] = new CyrivexDbField(MappingData.DsMemberPk, this[MappingData.DsMemberPk]);
        }

        DirtyFields = null;

        return RetVal;
    }

    private bool Update(ref SqliteTransaction transaction)
    {
        if (Fields[MappingData.DsMemberPk].IsDirty)
        {
            return this.Insert(ref transaction, true); // If primery key is changed, then create a new row with new primary key value, without deleteting old one.
        }

        bool RetVal = false;
        StringBuilder strCmdIns = new StringBuilder();
        string dsColumnName = "";
        int i = 0;

        strCmdIns.Append(" UPDATE " + MappingData.DsTable + " SET ");
        for (i = 0; i <= DirtyFields.Count - 1; i++)
        {
            dsColumnName = FindColumn(_DirtyFields[i].Name).DsColumnName;
            strCmdIns.Append(dsColumnName + " = @" + dsColumnName.ToLower().Replace(new string(new char[] { (char)305 }), "i") + ", ");
        }
        // The same trailing-comma trim as in Insert, done before the WHERE clause is appended.
        strCmdIns.Remove(strCmdIns.Length - 2, 1);
        strCmdIns.Append(" WHERE " + MappingData.DsColumnPk + " = @" + MappingData.DsColumnPk.ToLower().Replace(new string(new char[] { (char)305 }), "i"));

        using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(strCmdIns.ToString()))
        {
            SfaDb.AddInParameter(cmd, MappingData.DsColumnPk, DbType.Int64, this[MappingData.DsMemberPk]);

            MappingColumn mc = null;
            for (i = 0; i <= DirtyFields.Count - 1; i++)
            {
                mc = FindColumn(_DirtyFields[i].Name);
                // Null values are swapped for DBNull.Value before binding, which also changes the
                // value stored in the field itself.
                if (_DirtyFields[i].Value == null) { _DirtyFields[i].Value = DBNull.Value; }
                SfaDb.AddInParameter(cmd, mc.DsColumnName, mc.DsDbType.GetDBColumnType(), _DirtyFields[i].Value);
            }
            mc = null;

            using (cmd)
            {
                if (transaction == null)
                    RetVal = SfaDb.ExecuteNonQuery(cmd) == 1;
                else
                    RetVal = SfaDb.ExecuteNonQuery(cmd, transaction) == 1;
                if (RetVal == false)
                {
                    // A row count other than one is recorded as UpdateFail in Errors as well as
                    // returning false.
                    this.Errors.Add("UpdateFail");
                }
            }
        }

        DirtyFields = null;

        return RetVal;
    }

    private object ToType(object value, string dbType)
    {
        object retVal = null;
        dbType = dbType.Split(new char[] { '(' })[0]; // numeric(6,2) olabiliyor, pervazlandıralım
        // Both null and DBNull become null, whatever the column type.
        if ((value == null) || (value == DBNull.Value))
        {
            retVal = null;
        }
        else
        {
            switch (dbType)
            {
                case "nvarchar":
                    retVal = Convert.ToString(value);
                    break;
                case "smallint":
                    retVal = Convert.ToInt16(value);
                    break;
                case "int":
                    retVal = Convert.ToInt32(value);
                    break;
                case "datetime":
                    retVal = Convert.ToDateTime(value);
                    break;
                case "numeric":
                    retVal = Convert.ToDecimal(value);
                    break;
                // Type names without a case pass the value through unconverted.
                default:
                    retVal = value;
                    break;
            }
        }
        return retVal;
    }

    private Dictionary<string, CyrivexDbField> CopyFields()
    {
        Dictionary<string, CyrivexDbField> retVal = new Dictionary<string, CyrivexDbField>();
        foreach (CyrivexDbField field in _Fields.Values)
        {
            retVal.Add(field.Name, new CyrivexDbField(field.Name, field.Value));
        }
        return retVal;
    }

    private MappingColumn FindColumn(string dsClassMember)
    {
        // First throws InvalidOperationException when no mapped column has this class member.
        return (from e in MappingData.Columns where e.DsClassMember.Equals(dsClassMember) select e).First();
    }

    private CyrivexDbField FindField(string name)
    {
        return Fields[name];
    }
}
