/*
 * Fills and maintains the device's local SQLite tables around data exchange. Save takes a named
 * block of '~'-separated text rows, looks up its column list through MappingTable, and
 * bulk-inserts each row in that column order, prepending a number to APP_PARAMETER rows. The
 * static helpers check whether any of seven transactional tables still holds unsent rows, clear
 * data after advancing the ID_SEQUENCE parameter, and flag given primary keys as sent. Table and
 * column names reach MarkAsSent's SQL by concatenation, so they are first checked as plain
 * identifiers, while the ids go in as parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using MobileLibrary;

using Mono.Data.Sqlite;

using APP;
using TRN;

namespace TRN
{
    public class DataBlock 
    {
        /// <summary>
        /// Delimiter between fields inside each BlockData entry; a value that itself contains '~'
        /// is split into two fields.
        /// </summary>
        private const char FieldSeperator = '~';

        public String BlockName { get; set; }
        public List<String> BlockData = new List<string>();
        public bool FlChanged = false;
        public string Culture;

        private MappingTable MappingData;
        private string[] Fields;

        public void Save()
        {
            // Example: BlockName "SUR_SURVEY_DATA" looks up "SUR." plus
            // ToPascalCase("SURVEY_DATA"); the name needs at least four characters, with the
            // prefix in the first three, or Substring throws.
            MappingData = MappingTable.GetInstance(BlockName.Substring(0, 3) + "." + Extension.ToPascalCase(BlockName.Substring(4)));
            SQLiteBulkInsert bulkInsert = new SQLiteBulkInsert(BlockName);

            // Parameters are registered in MappingData column order, so every row's fields must
            // appear in that same order.
            for (int i = 0; i <= MappingData.Columns.Count - 1; i++)
            {
                var column = MappingData.Columns[i];
                bulkInsert.AddParameter(column.DsColumnName, Extension.GetDBColumnType(column.DsDbType));
            }

            for (int i = 0; i <= BlockData.Count - 1; i++)
            {
                Fields = BlockData[i].Split(FieldSeperator);

                // APP_PARAMETER requires a prefix to be added to the ID_RECORD column.
                // This code block does this.
                if (BlockName == "APP_PARAMETER")
                {
                  var lstFields = new List<string>();
                  lstFields.AddRange(Fields);
                  // Example: the third row (i = 2) gets "52" inserted as its first field and every
                  // other field shifts one place right; numbering starts at 50.
                  lstFields.Insert(0, (50 + i).ToString());
                  Fields = lstFields.ToArray();
                }

                bulkInsert.Insert(Fields);
            }

            // Flush is called once, after every row has been passed to Insert.
            bulkInsert.Flush();
        }

        public static bool DatabaseContainsUnsentData()
        {
          var sql = new StringBuilder();
          // Each inner select yields one count and the outer sum adds them up, so any total above
          // zero reports unsent data.
          sql.Append("select sum(CNT) from ");
          sql.Append(" (");
          sql.Append(" select count(*) as CNT from ORD_ORDER_HEADER where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from ORD_WAYBILL_HEADER where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from ORD_INVOICE_HEADER where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from ACC_TRANSACTION where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from STO_COUNTING where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from CUS_VISIT where VR_FL_SENT = 0");
          sql.Append(" UNION ");
          sql.Append(" select count(*) as CNT from SUR_SURVEY_DATA where VR_FL_SENT = 0");
          sql.Append(" ) a ");

          var query = sql.ToString();
          var cmd = SfaDb.GetSqlStringCommand(query);
          var num_unsent = cmd.ExecuteScalar().ToInt32();

          return (num_unsent > 0);
        }


        public static void DeleteSentData()
        {
            try
            {
                if (!APP.Parameter.IsDbJustCreated)
                {
                    // First, increment the ID_SEQUENCE.
                    var param = APP.Parameter.GetInstance("ID_SEQUENCE");
                    // An empty ID_SEQUENCE starts at "1"; otherwise the value is incremented, so
                    // "7" becomes "8". The step is skipped when the database was just created.
                    if (string.IsNullOrEmpty(param.DsValue))
                        param.DsValue = "1";
                    else
                        param.DsValue = (param.DsValue.ToInt32() + 1).ToString();
                    // The parameter is saved before the delete scripts run, so the new sequence
                    // value is stored before the data is cleared.
                    param.Save();
                }


                // Next, clean up the transactional data.
                SfaDb.ExecuteNonQuery(SfaDb.GetSqlStringCommand(Utils.SfaTableDeleteScripts));
            }
            catch
            {
            }
        }

        public static void MarkAsSent(string tableName, string pkColumn, string idList)
        {
          if (!IsIdentifier(tableName) || !IsIdentifier(pkColumn))
            throw new ArgumentException("Invalid table or column name.");
          // Example: idList "'12', 13,,14" yields "'12'", " 13" and "14", dropping the empty
          // entry; each is later trimmed of spaces and single quotes. A null list gives no ids.
          var ids = (idList ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
          var names = new List<string>();
          // One placeholder per id, @id0, @id1 and so on, matched to the ids by index when values
          // are bound below.
          for (int i = 0; i < ids.Length; i++)
            names.Add("@id" + i);
          var query = "update " + tableName + " set VR_FL_SENT = 1 where " + pkColumn + " in (" + string.Join(",", names.ToArray()) + ")";
          var cmd = SfaDb.GetSqlStringCommand(query);
          try
          {
            for (int i = 0; i < ids.Length; i++)
              cmd.Parameters.AddWithValue(names[i], ids[i].Trim().Trim('\''));
            SfaDb.ExecuteNonQuery(cmd);
          }
          finally
          {
            // The finally block disposes the command whether the update succeeds or throws.
            if (cmd != null)
              cmd.Dispose();
          }
        }

        private static bool IsIdentifier(string name)
        {
          // A name must start with a letter or underscore and then hold only ASCII letters, digits
          // and underscores: "ORD_ORDER_HEADER" passes, "ORDER HEADER" fails.
          return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");
        }
    }
}
