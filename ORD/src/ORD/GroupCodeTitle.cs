/*
 * Reads the settings for up to five group code levels and the values each level can take. The
 * settings are a single row holding a title for each level and flags saying which levels are
 * mandatory. GetInstance loads that row. Values then loads every GroupCodeValue row once per
 * GroupCodeTitle instance and filters it by level, so later calls for other levels reuse the same
 * cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data;
using MobileLibrary;
using System.Data.Common;

namespace ORD
{
  public class GroupCodeTitle
  {

    #region Fields
    private String _dsTitle1;
    private String _dsTitle2;
    private String _dsTitle3;
    private String _dsTitle4;
    private String _dsTitle5;
    private String _dsParameter;

    /// <summary>
    /// Cache of every value row, filled on the first Values call and kept for the lifetime of this
    /// instance.
    /// </summary>
    private List<GroupCodeValue> _values;

    #endregion

    public string DsTitle1
    {
      get { return _dsTitle1; }
    }
    public string DsTitle2
    {
      get { return _dsTitle2; }
    }
    public string DsTitle3
    {
      get { return _dsTitle3; }
    }
    public string DsTitle4
    {
      get { return _dsTitle4; }
    }
    public string DsTitle5
    {
      get { return _dsTitle5; }
    }

    /// <summary>
    /// Each mandatory flag reads one character of DS_PARAMETER by position, from the first
    /// character for level 1 to the fifth for level 5. "1" means mandatory, so "10100" makes levels
    /// 1 and 3 mandatory. The string must reach the position read, or Substring throws.
    /// </summary>
    public Boolean FlGroupCode1Mandatory
    {
      get { return _dsParameter.Substring(0, 1) == "1"; }
    }
    public Boolean FlGroupCode2Mandatory
    {
      get { return _dsParameter.Substring(1, 1) == "1"; }
    }
    public Boolean FlGroupCode3Mandatory
    {
      get { return _dsParameter.Substring(2, 1) == "1"; }
    }
    public Boolean FlGroupCode4Mandatory
    {
      get { return _dsParameter.Substring(3, 1) == "1"; }
    }
    public Boolean FlGroupCode5Mandatory
    {
      get { return _dsParameter.Substring(4, 1) == "1"; }
    }
    #region Read methods


    public static GroupCodeTitle GetInstance()
    {
      GroupCodeTitle returnGroupCodeTitle = null;
      const string command = "SELECT * FROM ORD_GROUP_CODE_TITLE";

      using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(command))
      {
        using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
        {
          // Only the first row is used; with no rows the method returns null.
          if (reader.Read())
          {
            returnGroupCodeTitle = new GroupCodeTitle();

            // Appending an empty string turns a database null into an empty string rather than
            // null.
            returnGroupCodeTitle._dsTitle1 = reader["DS_GROUP_CODE_TITLE1"] + "";
            returnGroupCodeTitle._dsTitle2 = reader["DS_GROUP_CODE_TITLE2"] + "";
            returnGroupCodeTitle._dsTitle3 = reader["DS_GROUP_CODE_TITLE3"] + "";
            returnGroupCodeTitle._dsTitle4 = reader["DS_GROUP_CODE_TITLE4"] + "";
            returnGroupCodeTitle._dsTitle5 = reader["DS_GROUP_CODE_TITLE5"] + "";

            returnGroupCodeTitle._dsParameter = reader["DS_PARAMETER"] + "";
          }
        }
      }
      return returnGroupCodeTitle;
    }

    public List<GroupCodeValue> Values(Int16 level)
    {
      if (_values == null)
      {
        _values = GroupCodeValue.RetrieveAll();
      }
      // Level 2, for example, keeps the rows whose DS_TITLE is ORD_GROUPCODE2, sorted by MT_ORDER.
      List<GroupCodeValue> retVal = _values.Where(e => e.DsTitle == "ORD_GROUPCODE" + level).OrderBy(e => e.MtOrder).ToList();
      // A blank entry with an empty value is put first only when the level has values; a level
      // with none returns an empty list.
      if (retVal.Any())
      {
        retVal.Insert(0, new GroupCodeValue { DsTitle = "ORD_GROUPCODE" + level, DsValue = "" });
      }
      return retVal;
    }
    #endregion

  }

  public class GroupCodeValue
  {

    #region Fields

    private String _dsTitle;
    private Int32? _idValue;
    private String _dsValue;
    private Int16 _mtOrder;

    #endregion

    public string DsTitle
    {
      get { return _dsTitle; }
      set { _dsTitle = value; }
    }

    public Int32? IdValue
    {
      get { return _idValue; }
    }

    public string DsValue
    {
      get { return _dsValue; }
      set { _dsValue = value; }
    }

    public Int16 MtOrder
    {
      get { return _mtOrder; }
    }

    #region Read methods


    /// <summary>
    /// Builds one value from the current reader row; the public parameterless constructor is used
    /// for the blank entry.
    /// </summary>
    private GroupCodeValue(SqliteDataReader reader)
    {
      _dsTitle = reader["DS_TITLE"] + "";
      _idValue = reader["ID_CODE_VALUE"].ToInt32();
      _dsValue = reader["DS_VALUE"] + "";
      _mtOrder = reader["MT_ORDER"].ToInt16();
    }

    public GroupCodeValue()
    {
    }

    public static List<GroupCodeValue> RetrieveAll()
    {
      List<GroupCodeValue> returnGroupCodeValue = new List<GroupCodeValue>();
      const string command = "SELECT * FROM ORD_GROUP_CODE_VALUE";

      using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(command))
      {
        using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
        {
          while (reader.Read())
          {
            returnGroupCodeValue.Add(new GroupCodeValue(reader));
          }
        }
      }
      return returnGroupCodeValue;
    }
    #endregion

  }
}
