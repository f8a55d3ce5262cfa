/*
 * Builds, opens and resets the device's local SQLite database. One static class holds three
 * statement lists: the full create-table list with its seed settings rows, and a matching pair of
 * key and index lists whose contents depend on the shared TransferMode field. A single runner
 * executes any chosen list one statement at a time through SfaDb and stops at the first error.
 * CreateDatabase runs at startup and either opens an existing file and loads caches, or makes a
 * new file, runs the create list and loads the caches from the new tables. ClearExistingDatabase
 * closes the connection, deletes the file and repeats that create path before clearing and
 * reloading the caches. Callers set TransferMode before a DropIndex or CreateIndex run, use the
 * same mode for both runs, and read failures from the false result and the shared ErrorMessage
 * field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Mono.Data.Sqlite;

namespace MobileLibrary
{
    /// <summary>
    /// Builds and resets the local SQLite database file. It holds the table definitions, the seed
    /// settings, and the key and index scripts run around data transfers.
    /// </summary>
    public class SfaDbCreator
    {
        /// <summary>
        /// Selects which script list RunScripts executes.
        /// </summary>
        public enum ScriptTypes
        {
            /// <summary>
            /// The members are numbered explicitly from 1 to 3, so an uninitialized ScriptTypes
            /// variable holds 0, which matches none of these names and none of the switch cases in
            /// RunScripts.
            /// </summary>
            CreateTable = 1,
            CreateIndex = 2,
            DropIndex = 3
        }

        /// <summary>
        /// Picks which key and index set CreateIndexScripts and DropIndexScripts return. Full data
        /// covers many tables, new data only a few.
        /// </summary>
        public enum TransferModes
        {
            /// <summary>
            /// Because the numbering starts at 1, the static TransferMode field holds 0 until
            /// something assigns it. That value is neither member, but the index lists only compare
            /// against RetrieveFullData, so 0 builds the same short list as RetrieveNewData.
            /// </summary>
            RetrieveNewData = 1,
            RetrieveFullData = 2
        }

        /// <summary>
        /// Static and shared by every caller. Set it before RunScripts with CreateIndex or
        /// DropIndex, because those lists are built from its value at call time.
        /// </summary>
        public static TransferModes TransferMode;
        /// <summary>
        /// Holds the message of the last caught exception. Create and CreateDatabase clear it on
        /// entry, but RunScripts only writes it on failure, so check the bool result rather than an
        /// empty message.
        /// </summary>
        public static string ErrorMessage;

        /// <summary>
        /// Makes an empty database file when none exists and leaves an existing file untouched, so
        /// calling it twice is harmless. Returns false and fills ErrorMessage if the file cannot be
        /// made.
        /// </summary>
        public static bool Create()
        {
            // Clearing the message first means a message left by an earlier failed call is not
            // mistaken for one from this call. The bool result is still the value to test.
            ErrorMessage = string.Empty;
            bool success = true;

            try
            {
                // Only the existence of the path is checked, never its contents. A file that
                // exists but is empty or holds only part of the schema is kept as it is, and the
                // method still returns true.
                if (!File.Exists(SfaDb.DbFilePath))
                {
                    // CreateFile makes a zero-length database file at the path. No table exists
                    // until a later RunScripts call with CreateTable runs on an open connection to
                    // this file.
                    SqliteConnection.CreateFile(SfaDb.DbFilePath);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the existence check or the file creation ends here. Nothing
                // is rethrown, so the caller learns of the failure only through the false result
                // and the message below.
                success = false;
                ErrorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Runs the chosen script list in order on one reused command. It stops at the first
        /// failing statement and returns false. Statements that ran before the failure stay
        /// applied, and later ones are never attempted, so the order of each list decides what a
        /// partial run leaves behind.
        /// </summary>
        public static bool RunScripts(ScriptTypes scriptType)
        {
            // The flag starts true and only the inner catch turns it false. An empty list, or a
            // list whose statements all succeed, therefore reports success.
            bool success = true;
            // An enum value outside the three cases leaves this list empty, so nothing runs and
            // the result is true.
            List<string> scripts = new List<string>();

            // No list is cached between calls, and each case builds its strings fresh. If
            // TransferMode changes between a DropIndex run and a later CreateIndex run, the two
            // runs name different sets of keys and indexes.
            switch (scriptType)
            {
                case ScriptTypes.CreateTable:
                    scripts = CreateTableScripts();
                    break;
                case ScriptTypes.CreateIndex:
                    scripts = CreateIndexScripts();
                    break;
                case ScriptTypes.DropIndex:
                    scripts = DropIndexScripts();
                    break;
            }

            // The placeholder text is replaced before every execution; the command is only created
            // here so it can be reused and disposed once.
            SqliteCommand command = SfaDb.GetSqlStringCommand("select");

            try
            {
                // Entries run in list order. For CreateTable this means APP_MAPPING_TABLE runs
                // first, the APP_PARAMETER inserts run right after their table, and the composite
                // index on PRD_PRODUCT_UNIT runs last.
                foreach (string script in scripts)
                {
                    // Assigning CommandText is all that changes between statements. The shown
                    // scripts add no parameters, so one command object serves every entry in the
                    // list.
                    command.CommandText = script;

                    try
                    {
                        // Each statement runs on its own through SfaDb, with no transaction
                        // wrapped around the list here.
                        SfaDb.ExecuteNonQuery(command);
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is kept. The failing statement's text is not
                        // stored, so ErrorMessage alone does not say which list entry stopped the
                        // run.
                        ErrorMessage = ex.Message;
                        success = false;
                        // Breaking here skips every remaining script, including ones unrelated to
                        // the failing table.
                        break;
                    }
                }
            }
            finally
            {
                // Disposal runs even when a statement throws, so the command does not outlive the
                // loop.
                if (command != null)
                    command.Dispose();
            }

            // True means either that every entry in the chosen list ran without an exception or
            // that the list was empty.
            return success;
        }

        /// <summary>
        /// Returns the full schema as one statement per entry, plus the seed rows for
        /// APP_PARAMETER. Each table is written once with StringBuilder, which is emptied by
        /// setting Length to 0 before the next table. Leaving out that reset would glue two
        /// statements into one entry and the run would fail there.
        /// </summary>
        private static List<string> CreateTableScripts()
        {
            // Entries are added in the exact order they must run, and nothing later sorts or
            // regroups them. A statement that depends on another must be added after it.
            List<string> scripts = new List<string>();

            // ToString copies the buffer's current text into each list entry at the moment of Add.
            // Resetting Length afterwards clears the builder without changing any string already
            // stored in the list.
            StringBuilder sbScript = new StringBuilder();

            // Created first so it exists before any later step reads the mapping cache after a
            // fresh create.
            sbScript.Append("  CREATE TABLE APP_MAPPING_TABLE ");
            sbScript.Append("  ( ");
            // None of the four columns is NOT NULL and the table has no key, so duplicate rows and
            // rows with missing names are accepted. Keeping the rows unique is left to whatever
            // writes them.
            sbScript.Append("    TABLE_NAME        nvarchar(40), ");
            sbScript.Append("    COLUMN_NAME       nvarchar(50), ");
            sbScript.Append("    DATA_TYPE         nvarchar(10), ");
            // Under SQLite any declared type containing INT, smallint included, gets integer
            // storage. The smallint name therefore sets no 32767 ceiling on ORDINAL_POSITION.
            sbScript.Append("    ORDINAL_POSITION  smallint ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The settings table. Each row is a key with a value in one of three typed columns:
            // DS_VALUE for text, MT_VALUE for numbers and DT_VALUE for dates.
            sbScript.Append("  CREATE TABLE APP_PARAMETER ");
            sbScript.Append("  ( ");
            // ID_KEY is nullable and has no unique constraint, so key values 1 to 12 stay distinct
            // only because each seed insert uses its own number. A second CreateTable run on the
            // same file cannot duplicate them, because it fails at CREATE TABLE APP_MAPPING_TABLE
            // before any insert runs.
            sbScript.Append("    ID_KEY       int null, ");
            // DS_KEY holds the setting name that each seed insert writes, such as PRINTER_TIMEOUT.
            // Nothing here makes the name unique, so a lookup by name returns every row that
            // carries it.
            sbScript.Append("    DS_KEY       nvarchar(30), ");
            sbScript.Append("    DS_VALUE     nvarchar(120) null, ");
            sbScript.Append("    MT_VALUE     int null, ");
            // This last column has no trailing comma because the closing parenthesis comes next.
            // Adding a column after it means putting a comma on this line too.
            sbScript.Append("    DT_VALUE     datetime null");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            // These inserts must follow the APP_PARAMETER create within this list. RunScripts runs
            // entries in order, and an insert before its table would stop the whole run.
            sbScript.Length = 0;
            // Printer port defaults. The invoice, waybill and report printers each get their own
            // key, so they can be pointed at different ports later.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE) values (1, 'PRINTER_PORT_INVOICE', 'COM1')");
            // Each seed row is a separate list entry. If one insert fails, RunScripts stops before
            // the next, and the rows already inserted stay in the table.
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The waybill row repeats the invoice row's port value. The three port rows differ
            // only in ID_KEY and DS_KEY, so each printer can later be set on its own.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE) values (2, 'PRINTER_PORT_WAYBILL', 'COM1')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE) values (3, 'PRINTER_PORT_REPORT', 'COM1')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Key 4 stores the service address as text in DS_VALUE. A new database gets exactly
            // this literal, so changing the default address means editing the string in this
            // statement.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, DS_VALUE) values (4, 'WEB_SERVICE_URL', 'http://www.fieldsales.example/fieldsales')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Inserted with only a key, so every value column starts as null until the app writes
            // one.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY) values (5, 'DT_SHIPMENT_PRINT')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Numeric flag stored in MT_VALUE, starting at 0.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, MT_VALUE) values (6, 'FL_BLUETOOTH_PRINTER', 0)");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The Bluetooth device ids start out empty. They are expected to be filled once a
            // device is chosen.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY) values (7, 'PRINTER_BTDEVICEID_INVOICE')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Key 8 follows the pattern of key 7 for the waybill printer and leaves DS_VALUE null
            // until a device id is written.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY) values (8, 'PRINTER_BTDEVICEID_WAYBILL')");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Key 9 is the report printer's device id and also starts with every value column
            // null.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY) values (9, 'PRINTER_BTDEVICEID_REPORT')");
            scripts.Add(sbScript.ToString());

            // The numbering jumps from 9 to 11 at this point, so no seed row has ID_KEY 10. Code
            // that looks settings up by number should not expect a row 10 in a new database.
            sbScript.Length = 0;
            // The timeout is stored as a plain number in MT_VALUE. The unit is not fixed here.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, MT_VALUE) values (11, 'PRINTER_TIMEOUT', 100)");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Starts at 0 in MT_VALUE, like the other flags.
            sbScript.Append("insert into APP_PARAMETER (ID_KEY, DS_KEY, MT_VALUE) values (12, 'SSL_ENABLED', 0)");
            // Like the Bluetooth flag, SSL_ENABLED starts at 0 in MT_VALUE, with DS_VALUE and
            // DT_VALUE left null.
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Most lookup and data tables below are created without keys. Keys and indexes are
            // added or dropped separately by the index scripts, depending on TransferMode.
            sbScript.Append("  CREATE TABLE ACC_BANK  ");
            sbScript.Append("  ( ");
            // ID_BANK has no NOT NULL, so a row with a null id is accepted. ACC_TRANSACTION
            // carries a smallint column of the same name, but no foreign key links the two.
            sbScript.Append("    ID_BANK     smallint, ");
            sbScript.Append("    DS_BANK     nvarchar(50) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ACC_CUSTOMER_BALANCE ");
            sbScript.Append("  ( ");
            // ID_CUSTOMER is the only NOT NULL column in this table. In full data mode
            // CreateIndexScripts makes it the key PK_ACC_CUSTOMER_BALANCE and also indexes it.
            sbScript.Append("    ID_CUSTOMER          int NOT NULL, ");
            // Debit, credit and overdue amount are three separate nullable columns. The table has
            // no balance column, so any balance is worked out from MT_DEBIT and MT_CREDIT by the
            // code that reads them.
            sbScript.Append("    MT_DEBIT             numeric(10,2) null, ");
            sbScript.Append("    MT_CREDIT            numeric(10,2) null, ");
            sbScript.Append("    MT_OVERDUED_AMOUNT   numeric(10,2) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ACC_PAYMENT_TYPE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PAYMENT_TYPE     smallint, ");
            sbScript.Append("    DS_PAYMENT_TYPE     nvarchar(30) null, ");
            // FL_DUE is a smallint with no default, so a row inserted without it holds null, not
            // 0. This differs from the VR_FL_SENT columns elsewhere, which declare DEFAULT 0.
            sbScript.Append("    FL_DUE              smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Transaction rows written on the device carry VR_FL_SENT. It defaults to 0 when an
            // insert leaves it out.
            sbScript.Append("  CREATE TABLE ACC_TRANSACTION ");
            sbScript.Append("  ( ");
            // ID_TRANSACTION is the only NOT NULL column here, and every other column accepts
            // null. In full data mode it becomes the key PK_ACC_TRANSACTION, and
            // ID_CUSTOMER_BRANCH gets its own index.
            sbScript.Append("    ID_TRANSACTION         int NOT NULL, ");
            sbScript.Append("    ID_CUSTOMER            int null, ");
            sbScript.Append("    ID_CUSTOMER_BRANCH     int null, ");
            sbScript.Append("    ID_ROUTE               int null, ");
            sbScript.Append("    DT_TRANSACTION         datetime null, ");
            sbScript.Append("    ID_TRANSACTION_TYPE    smallint null, ");
            sbScript.Append("    DS_DOC_SERIAL          nvarchar(5) null, ");
            sbScript.Append("    DS_DOC_SEQUENCE        nvarchar(20) null, ");
            sbScript.Append("    ID_PAYMENT_TYPE        smallint null, ");
            sbScript.Append("    MT_DEBIT               numeric(10,2) null, ");
            sbScript.Append("    MT_CREDIT              numeric(10,2) null, ");
            sbScript.Append("    MT_BALANCE             numeric(10,2) null, ");
            sbScript.Append("    MT_UNCLOSED            numeric(10,2) null, ");
            sbScript.Append("    ID_CURRENCY            smallint null, ");
            // The exchange rate is declared with four decimals while the amount columns use two. A
            // rate such as 1.2345 fits the declaration, and an amount such as 12.34 fits the
            // amount columns.
            sbScript.Append("    MT_EXCHANGE_RATE       numeric(10,4) null, ");
            sbScript.Append("    ID_INVOICE             int null, ");
            sbScript.Append("    DT_DUE                 datetime null, ");
            sbScript.Append("    DS_CHEQUE_NO           nvarchar(20) null, ");
            sbScript.Append("    ID_BANK                smallint null, ");
            sbScript.Append("    DS_BRANCH              nvarchar(50) null, ");
            sbScript.Append("    DS_ACCOUNT_NO          nvarchar(20) null, ");
            sbScript.Append("    DS_PAYROLL_NO          nvarchar(20) null, ");
            sbScript.Append("    ID_CHEQUE_STATUS       smallint null, ");
            sbScript.Append("    ID_TRANSACTION_BOND    int NULL, ");
            sbScript.Append("    FL_PRINTED             smallint null, ");
            sbScript.Append("    DT_CREATED             datetime null, ");
            sbScript.Append("    ID_TRANSACTION_STATUS  smallint null, ");
            // Same VR_FL_SENT column and default as the other tables written on the handheld.
            sbScript.Append("    VR_FL_SENT             smallint DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ACC_TRANSACTION_CLOSURE ");
            sbScript.Append("  ( ");
            // ID_PK and DT_CREATED are the only NOT NULL columns, so an insert must supply both or
            // it fails. This table appears in neither index list, so it has no key in either
            // transfer mode.
            sbScript.Append("    ID_PK                  int not null, ");
            sbScript.Append("    ID_TRANSACTION         int null, ");
            sbScript.Append("    ID_TRANSACTION_CHILD   int null, ");
            sbScript.Append("    VR_ID_INVOICE_POCKET   int null, ");
            sbScript.Append("    MT_AMOUNT              numeric(10,2) null, ");
            sbScript.Append("    MT_LEFT                numeric(10,2) null, ");
            sbScript.Append("    DT_CREATED             datetime not null, ");
            // VALID is a nullable smallint with no default, declared the same way on the other
            // detail tables that carry it.
            sbScript.Append("    VALID                  smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ACC_TRANSACTION_HISTORY ");
            sbScript.Append("  ( ");
            // ID_CUSTOMER and DT_TRANSACTION are NOT NULL while ID_TRANSACTION may be null. A
            // history row must name a customer and a date even when it has no transaction id.
            sbScript.Append("    ID_CUSTOMER            int not null, ");
            sbScript.Append("    ID_TRANSACTION         int null, ");
            sbScript.Append("    DT_TRANSACTION         datetime not null, ");
            sbScript.Append("    ID_PAYMENT_TYPE        smallint null, ");
            // The document number is a single 30-character column here. ACC_TRANSACTION instead
            // splits it into DS_DOC_SERIAL and DS_DOC_SEQUENCE.
            sbScript.Append("    DS_DOC_NUMBER          nvarchar(30) null, ");
            sbScript.Append("    MT_DEBIT               numeric(10,2) null, ");
            sbScript.Append("    MT_CREDIT              numeric(10,2) null, ");
            sbScript.Append("    MT_UNCLOSED            numeric(10,2) null, ");
            sbScript.Append("    ID_TRANSACTION_TYPE    smallint null, ");
            sbScript.Append("    DT_DUE                 datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE BNS_TARGET ");
            sbScript.Append("  ( ");
            // Target and realized values are whole numbers, paired with a unit label of up to ten
            // characters. The table has no id column of its own, so its rows can only be found by
            // brand and unit.
            sbScript.Append("    ID_BRAND      int null, ");
            sbScript.Append("    DS_UNIT       nvarchar(10) null, ");
            sbScript.Append("    MT_TARGET     int null, ");
            sbScript.Append("    MT_REALIZED   int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_CHANNEL ");
            sbScript.Append("  ( ");
            // Both CUS_CUSTOMER and CUS_COVERAGE carry four int columns, ID_CHANNEL1 to
            // ID_CHANNEL4, of the same type as this id. Neither table declares a link to this one.
            sbScript.Append("    ID_CHANNEL  int, ");
            sbScript.Append("    DS_CHANNEL  nvarchar(30) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // A wide filter row, one column per customer attribute that can be matched. The
            // channel, group code, dynamic volume and multi-select columns mirror the CUS_CUSTOMER
            // columns of the same names.
            sbScript.Append("  CREATE TABLE CUS_COVERAGE ");
            sbScript.Append("  ( ");
            // ID_COVERAGE is the only NOT NULL column, so a coverage row may leave any of the
            // attribute columns below unset.
            sbScript.Append("    ID_COVERAGE      int not null, ");
            // ID_PROMOTION, ID_MESSAGE, ID_FAVORITE and ID_SURVEY are four separate nullable
            // columns in the same row, so a single row can carry any combination of them.
            sbScript.Append("    ID_PROMOTION     int null, ");
            sbScript.Append("    ID_MESSAGE       int null, ");
            sbScript.Append("    ID_FAVORITE      int null, ");
            sbScript.Append("    ID_SURVEY        int null, ");
            sbScript.Append("    ID_MAIN_CUSTOMER       int null, ");
            sbScript.Append("    ID_CUSTOMER            int null, ");
            sbScript.Append("    ID_CHANNEL1            int null, ");
            sbScript.Append("    ID_CHANNEL2            int null, ");
            sbScript.Append("    ID_CHANNEL3            int null, ");
            sbScript.Append("    ID_CHANNEL4            int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME1     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME2     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME3     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME4     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME5     int null, ");
            sbScript.Append("    ID_GROUP_CODE1         int null, ");
            sbScript.Append("    ID_GROUP_CODE2         int null, ");
            sbScript.Append("    ID_GROUP_CODE3         int null, ");
            sbScript.Append("    ID_GROUP_CODE4         int null, ");
            sbScript.Append("    ID_GROUP_CODE5         int null, ");
            sbScript.Append("    ID_GROUP_CODE6         int null, ");
            sbScript.Append("    ID_GROUP_CODE7         int null, ");
            sbScript.Append("    ID_GROUP_CODE8         int null, ");
            sbScript.Append("    ID_GROUP_CODE9         int null, ");
            sbScript.Append("    MT_MULTI_SELECT1       int null, ");
            sbScript.Append("    MT_MULTI_SELECT2       int null, ");
            sbScript.Append("    MT_MULTI_SELECT3       int null, ");
            sbScript.Append("    MT_MULTI_SELECT4       int null, ");
            sbScript.Append("    MT_MULTI_SELECT5       int null, ");
            sbScript.Append("    MT_MULTI_SELECT6       int null, ");
            sbScript.Append("    MT_MULTI_SELECT7       int null, ");
            sbScript.Append("    MT_MULTI_SELECT8       int null, ");
            sbScript.Append("    MT_MULTI_SELECT9       int null, ");
            sbScript.Append("    ID_CUSTOMER_TYPE       int null, ");
            sbScript.Append("    ID_DISCOUNT_TYPE       int null, ");
            sbScript.Append("    ID_CUSTOMER_LIST       int null, ");
            // FL_EXCLUDE is a nullable smallint with no default. PRD_PRODUCT_GROUP_DETAIL declares
            // a column with the same name and type.
            sbScript.Append("    FL_EXCLUDE             smallint null, ");
            sbScript.Append("    ID_PRODUCT_GROUP       int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The customer master row holds the address, route days, GPS position and agreement
            // validity in one flat record, so one customer has one row.
            sbScript.Append("  CREATE TABLE CUS_CUSTOMER ");
            sbScript.Append("  ( ");
            // ID_CUSTOMER is NOT NULL. In full data mode CreateIndexScripts adds the key
            // PK_CUS_CUSTOMER on this column and an index on DS_BARCODE, and DropIndexScripts
            // removes both under the same names.
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    DS_TITLE               nvarchar(100) null, ");
            sbScript.Append("    DS_SIGNBOARD           nvarchar(100) null, ");
            sbScript.Append("    ID_ENTITY              int NULL, ");
            sbScript.Append("    DS_TAX_OFFICE          nvarchar(80) null, ");
            sbScript.Append("    DS_TAX_NO              nvarchar(15) null, ");
            // DS_BARCODE allows twenty characters, and only in full data mode does it get its own
            // index, IDX_CUS_CUSTOMER_BARCODE. Barcode lookups in the other mode have no index to
            // use.
            sbScript.Append("    DS_BARCODE             nvarchar(20) null, ");
            sbScript.Append("    DS_INDUSTRY_CODE1      nvarchar(10) null, ");
            sbScript.Append("    DS_INDUSTRY_CODE2      nvarchar(10) null, ");
            sbScript.Append("    DS_INDUSTRY_CODE3      nvarchar(10) null, ");
            sbScript.Append("    DS_REGISTRY_NO1        nvarchar(16) null, ");
            sbScript.Append("    DS_REGISTRY_NO2        nvarchar(15) null, ");
            sbScript.Append("    FL_PAYMENT_TYPES       nvarchar(5) null, ");
            sbScript.Append("    MT_PAYMENT_DUE         smallint null, ");
            sbScript.Append("    ID_PASSIVE_REASON      int null, ");
            sbScript.Append("    ID_CHANNEL1            int null, ");
            sbScript.Append("    ID_CHANNEL2            int null, ");
            sbScript.Append("    ID_CHANNEL3            int null, ");
            sbScript.Append("    ID_CHANNEL4            int null, ");
            sbScript.Append("    ID_PRICE_LIST_TYPE     int null, ");
            sbScript.Append("    ID_DISCOUNT_TYPE       smallint null, ");
            sbScript.Append("    ID_RISK_ACTION         smallint null, ");
            sbScript.Append("    ID_RISK_TYPE           smallint null, ");
            sbScript.Append("    MT_RISK_LIMIT          numeric(10,2) null, ");
            sbScript.Append("    MT_MIN_ORDER_AMOUNT    numeric(10,2) null, ");
            sbScript.Append("    ID_ACCOUNT_TYPE        smallint null, ");
            sbScript.Append("    ID_MAIN_CUSTOMER       int null, ");
            sbScript.Append("    ID_GROUP_CODE1         int null, ");
            sbScript.Append("    ID_GROUP_CODE2         int null, ");
            sbScript.Append("    ID_GROUP_CODE3         int null, ");
            sbScript.Append("    ID_GROUP_CODE4         int null, ");
            sbScript.Append("    ID_GROUP_CODE5         int null, ");
            sbScript.Append("    ID_GROUP_CODE6         int null, ");
            sbScript.Append("    ID_GROUP_CODE7         int null, ");
            sbScript.Append("    ID_GROUP_CODE8         int null, ");
            sbScript.Append("    ID_GROUP_CODE9         int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME1     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME2     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME3     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME4     int null, ");
            sbScript.Append("    ID_DYNAMIC_VOLUME5     int null, ");
            // Each of the five ID_DYNAMIC_VOLUME columns above has an MT_DYNAMIC_VOLUME partner
            // with the same number. The id is stored as an int and the amount as numeric(10,2).
            sbScript.Append("    MT_DYNAMIC_VOLUME1     numeric(10,2) null, ");
            sbScript.Append("    MT_DYNAMIC_VOLUME2     numeric(10,2) null, ");
            sbScript.Append("    MT_DYNAMIC_VOLUME3     numeric(10,2) null, ");
            sbScript.Append("    MT_DYNAMIC_VOLUME4     numeric(10,2) null, ");
            sbScript.Append("    MT_DYNAMIC_VOLUME5     numeric(10,2) null, ");
            sbScript.Append("    MT_MULTI_SELECT1       int null, ");
            sbScript.Append("    MT_MULTI_SELECT2       int null, ");
            sbScript.Append("    MT_MULTI_SELECT3       int null, ");
            sbScript.Append("    MT_MULTI_SELECT4       int null, ");
            sbScript.Append("    MT_MULTI_SELECT5       int null, ");
            sbScript.Append("    MT_MULTI_SELECT6       int null, ");
            sbScript.Append("    MT_MULTI_SELECT7       int null, ");
            sbScript.Append("    MT_MULTI_SELECT8       int null, ");
            sbScript.Append("    MT_MULTI_SELECT9       int null, ");
            sbScript.Append("    DS_PARAMETER           nvarchar(20) null, ");
            // Sized for seven characters, matching the seven MT_SEQ columns below.
            sbScript.Append("    DS_DAYS                nvarchar(7) null, ");
            sbScript.Append("    MT_FREQUENCY           smallint null, ");
            // MT_SEQ1 to MT_SEQ7 are seven separate smallint columns rather than rows of a child
            // table. Reading the value for a given position means choosing the column by its
            // number, from 1 to 7.
            sbScript.Append("    MT_SEQ1                smallint null, ");
            sbScript.Append("    MT_SEQ2                smallint null, ");
            sbScript.Append("    MT_SEQ3                smallint null, ");
            sbScript.Append("    MT_SEQ4                smallint null, ");
            sbScript.Append("    MT_SEQ5                smallint null, ");
            sbScript.Append("    MT_SEQ6                smallint null, ");
            sbScript.Append("    MT_SEQ7                smallint null, ");
            sbScript.Append("    DT_INITIAL             datetime null, ");
            // ID_CUSTOMER_ADDRESS has neither NULL nor NOT NULL. In SQLite a column without NOT
            // NULL accepts null, so it behaves like the columns that say null explicitly.
            sbScript.Append("    ID_CUSTOMER_ADDRESS    int, ");
            sbScript.Append("    DS_ADDRESS             nvarchar(200) null, ");
            sbScript.Append("    DS_ZIP_CODE            nvarchar(6) null, ");
            sbScript.Append("    DS_CITY                nvarchar(50) null, ");
            sbScript.Append("    DS_TOWN                nvarchar(50) null, ");
            sbScript.Append("    DS_REGION              nvarchar(50) null, ");
            sbScript.Append("    DS_TELEPHONE           nvarchar(50) null, ");
            sbScript.Append("    ID_DEALER              int null, ");
            sbScript.Append("    DS_PASSIVE_CODE        nvarchar(5) null, ");
            // This 300-character column has the same name as the 100-character DS_ANSWERED_SURVEY
            // column in SUR_ANSWERED_SURVEY.
            sbScript.Append("    DS_ANSWERED_SURVEY     nvarchar(300) null, ");
            sbScript.Append("    FL_POS_MANDATORY       smallint null, ");
            sbScript.Append("    DS_ADDRESS_DESCRIPTION nvarchar(200) null, ");
            // numeric(13,10) allows three integer digits and ten decimals, so a longitude such as
            // -179.1234567890 fits.
            sbScript.Append("    MT_LATITUDE            numeric(13,10) null, ");
            sbScript.Append("    MT_LONGITUDE           numeric(13,10) null, ");
            sbScript.Append("    FL_GPS_APPROVED        smallint null, ");
            sbScript.Append("    FL_MEM_AUDIT_FOUND     smallint null, ");
            sbScript.Append("    ID_CUSTOMER_AGREEMENT  int null, ");
            sbScript.Append("    DS_AGREEMENT_NO        nvarchar(10) null, ");
            // All four agreement fields, ID_CUSTOMER_AGREEMENT, DS_AGREEMENT_NO and the two
            // validity dates, are nullable, so a customer row can leave all four empty.
            sbScript.Append("    DT_VALID_FROM          datetime null, ");
            sbScript.Append("    DT_VALID_TO            datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_CUSTOMER_BANK ");
            sbScript.Append("  ( ");
            // Only ID_CUSTOMER is NOT NULL. The four bank text columns omit the null keyword but
            // still accept null, and nothing stops a customer from having more than one bank row.
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    DS_BANK_NAME           nvarchar(50), ");
            sbScript.Append("    DS_BANK_CODE           nvarchar(40), ");
            sbScript.Append("    DS_MAIN_ACCOUNT_NO     nvarchar(20), ");
            sbScript.Append("    DS_AUX_ACCOUNT_NO      nvarchar(20) ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_CUSTOMER_LIST_DETAIL ");
            sbScript.Append("  ( ");
            // Each row pairs one ID_CUSTOMER_LIST with one ID_CUSTOMER, so a list of three
            // customers is stored as three rows. CUS_COVERAGE carries a column with the same
            // ID_CUSTOMER_LIST name.
            sbScript.Append("    ID_CUSTOMER_LIST_DETAIL  int NOT NULL, ");
            sbScript.Append("    ID_CUSTOMER_LIST       int NULL, ");
            sbScript.Append("    ID_CUSTOMER            int NULL ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_DYNAMIC_VOLUME ");
            sbScript.Append("  ( ");
            // Category and sales volume are both stored as 30-character text rather than numbers,
            // so sorting DS_SALES_VOLUME follows text order.
            sbScript.Append("    ID_VOLUME_DETAIL  int NOT NULL, ");
            sbScript.Append("    DS_CATEGORY       nvarchar(30) null, ");
            sbScript.Append("    DS_SALES_VOLUME   nvarchar(30) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_NOSALES_REASON ");
            sbScript.Append("  ( ");
            // CUS_VISIT declares an int ID_NOSALES_REASON of the same name and type. Neither
            // column is NOT NULL here.
            sbScript.Append("    ID_NOSALES_REASON  int, ");
            sbScript.Append("    DS_NOSALES_REASON  nvarchar(30) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE CUS_VEHICLE_KM ");
            sbScript.Append("  ( ");
            // CUS_VEHICLE_KM and PRD_PRODUCT_UNIT are the two tables that CreateIndexScripts keys
            // in both transfer modes. Here the key is PK_CUS_VEHICLE_KM on ID_VEHICLE_KM.
            sbScript.Append("    ID_VEHICLE_KM  int NOT NULL, ");
            sbScript.Append("    ID_VEHICLE     int null, ");
            sbScript.Append("    DT_KM          datetime null, ");
            sbScript.Append("    MT_KM          int null, ");
            sbScript.Append("    VR_FL_SENT     smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Visit rows are written on the device. VR_FL_SENT and FL_EXCLUSIVE_GPS both default
            // to 0 when an insert omits them.
            sbScript.Append("  CREATE TABLE CUS_VISIT ");
            sbScript.Append("  ( ");
            // ID_VISIT has no NOT NULL and no key in either index list. This table is indexed only
            // on ID_CUSTOMER, and only in full data mode.
            sbScript.Append("    ID_VISIT           int, ");
            sbScript.Append("    ID_CUSTOMER        int null, ");
            sbScript.Append("    DT_VISIT_START     datetime null, ");
            sbScript.Append("    DT_VISIT_END       datetime null, ");
            // These coordinates are numeric here, while HHT_VISIT_DETAIL stores the same names as
            // text.
            sbScript.Append("    DS_LATITUDE        numeric(13,10) null, ");
            sbScript.Append("    DS_LONGITUDE       numeric(13,10) null, ");
            sbScript.Append("    MT_ORDER           numeric(10,2) null, ");
            sbScript.Append("    MT_SALES_INVOICE   numeric(10,2) null, ");
            sbScript.Append("    MT_RETURN_INVOICE  numeric(10,2) null, ");
            sbScript.Append("    MT_COLLECTION      numeric(10,2) null, ");
            sbScript.Append("    ID_NOSALES_REASON  int null, ");
            sbScript.Append("    ID_BARCODE_REASON  int null, ");
            sbScript.Append("    DS_NOTE            nvarchar(50) null, ");
            sbScript.Append("    ID_ROUTE           int null, ");
            // FL_PLANNED has no default, unlike FL_EXCLUSIVE_GPS on the next line. An insert that
            // omits it stores null rather than 0.
            sbScript.Append("    FL_PLANNED         smallint, ");
            sbScript.Append("    FL_EXCLUSIVE_GPS   smallint  DEFAULT 0, ");
            sbScript.Append("    VR_FL_SENT         smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE HHT_CUSTOMER_SALES_STATISTICS ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            // Sales, returns and distinct SKU counts each come in three weekly columns, 3W, 2W and
            // 1W, so the three figures take nine columns in one row per customer.
            sbScript.Append("    MT_SALES_3W            numeric(8,2) null, ");
            sbScript.Append("    MT_SALES_2W            numeric(8,2) null, ");
            sbScript.Append("    MT_SALES_1W            numeric(8,2) null, ");
            sbScript.Append("    MT_RETURNS_3W          numeric(8,2) null, ");
            sbScript.Append("    MT_RETURNS_2W          numeric(8,2) null, ");
            sbScript.Append("    MT_RETURNS_1W          numeric(8,2) null, ");
            sbScript.Append("    MT_DISTINCT_SKU_3W     smallint null, ");
            sbScript.Append("    MT_DISTINCT_SKU_2W     smallint null, ");
            sbScript.Append("    MT_DISTINCT_SKU_1W     smallint null, ");
            sbScript.Append("    DS_LAST_SOLD_SKU_1W    nvarchar(480) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE HHT_CUSTOMER_VISIT_STATISTICS ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    DT_VISIT               datetime null, ");
            sbScript.Append("    MT_VISIT_ORDER         smallint null, ");
            // These are the widest declared text columns in the schema. SQLite does not enforce a
            // declared nvarchar length, so a value longer than 4000 characters is still stored
            // whole.
            sbScript.Append("    DS_SALES               nvarchar(2000) null, ");
            sbScript.Append("    DS_STOCK_BALANCE       nvarchar(4000) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE HHT_MESSAGE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_MESSAGE             int NOT NULL, ");
            // In full data mode ID_MESSAGE becomes the key PK_HHT_MESSAGE. In the other mode the
            // table has no key.
            sbScript.Append("    DS_MESSAGE             nvarchar(255) null, ");
            sbScript.Append("    ID_MESSAGE_TYPE        smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE HHT_VISIT_DETAIL ");
            sbScript.Append("  ( ");
            // ID_VISIT ties detail rows to CUS_VISIT by column name only. No foreign key is
            // declared, so a detail row can exist without a matching visit row.
            sbScript.Append("    ID_VISIT_DETAIL    int, ");
            sbScript.Append("    ID_VISIT           int, ");
            sbScript.Append("    DT_VISIT_START     datetime null, ");
            sbScript.Append("    DT_VISIT_END       datetime null, ");
            // Text columns, unlike the numeric latitude and longitude in CUS_VISIT.
            sbScript.Append("    DS_LATITUDE        nvarchar(30) null, ");
            sbScript.Append("    DS_LONGITUDE       nvarchar(30) null, ");
            sbScript.Append("    ID_BARCODE_REASON  int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_AUDIT ");
            sbScript.Append("  ( ");
            // MEM_AUDIT appears in neither index list. Its VR_FL_SENT defaults to 0, like the
            // other tables that carry that column.
            sbScript.Append("    ID_AUDIT       int, ");
            sbScript.Append("    DT_AUDIT       datetime null, ");
            sbScript.Append("    ID_CUSTOMER    int, ");
            sbScript.Append("    DS_COMMENT     nvarchar(100), ");
            sbScript.Append("    VR_FL_SENT     smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_AUDIT_DETAIL ");
            sbScript.Append("  ( ");
            // The row holds a plain set of four fields, barcode, serial, model and logo type, next
            // to an _ACTUAL set with the same types and lengths.
            sbScript.Append("    ID_AUDIT_DETAIL        int, ");
            sbScript.Append("    ID_AUDIT               int, ");
            sbScript.Append("    ID_MEM                 int null, ");
            sbScript.Append("    DS_COMMENT             nvarchar(100), ");
            sbScript.Append("    DS_BARCODE             nvarchar(8), ");
            sbScript.Append("    DS_SERIAL              nvarchar(20), ");
            sbScript.Append("    ID_MODEL               int null, ");
            sbScript.Append("    ID_LOGO_TYPE           int null, ");
            sbScript.Append("    DS_BARCODE_ACTUAL      nvarchar(8), ");
            sbScript.Append("    DS_SERIAL_ACTUAL       nvarchar(20), ");
            sbScript.Append("    ID_MODEL_ACTUAL        int null, ");
            sbScript.Append("    ID_LOGO_TYPE_ACTUAL    int null, ");
            sbScript.Append("    ID_RESULT              smallint null, ");
            sbScript.Append("    MT_REMARK              smallint null, ");
            sbScript.Append("    ID_PROBLEM             smallint null, ");
            sbScript.Append("    VR_FL_OFF_ROUTE        smallint null, ");
            sbScript.Append("    VALID                  smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_AUDIT_PROBLEM ");
            sbScript.Append("  ( ");
            // ID_PROBLEM is a smallint here and in MEM_AUDIT_DETAIL, so both columns are declared
            // for the same range of values.
            sbScript.Append("    ID_PROBLEM    smallint NOT NULL, ");
            sbScript.Append("    DS_PROBLEM    nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_BUSINESS_CATEGORY ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_BUSINESS_CATEGORY   smallint NOT NULL, ");
            sbScript.Append("    DS_BUSINESS_CATEGORY   nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_CUSTOMER_INVENTORY ");
            sbScript.Append("  ( ");
            // Route, customer, item and barcode are all NOT NULL, so an inventory row cannot be
            // inserted without all four.
            sbScript.Append("    ID_ROUTE               int NOT NULL, ");
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    ID_MEM                 int NOT NULL, ");
            // NOT NULL barcode with room for eight characters, as in MEM_AUDIT_DETAIL.
            // MEM_RECEIPT_DETAIL allows twenty.
            sbScript.Append("    DS_BARCODE             nvarchar(8) NOT NULL, ");
            sbScript.Append("    DS_SERIAL              nvarchar(20) NULL, ");
            // ID_MODEL and ID_LOGO_TYPE are smallint here and int in MEM_AUDIT_DETAIL and
            // MEM_RECEIPT_DETAIL. Under SQLite both declarations get integer storage.
            sbScript.Append("    ID_MODEL               smallint NULL, ");
            sbScript.Append("    ID_LOGO_TYPE           smallint null");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_EQUIPMENT_STATUS ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_EQUIPMENT_STATUS    smallint NOT NULL, ");
            sbScript.Append("    DS_EQUIPMENT_STATUS    nvarchar(20) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_INVENTORY ");
            sbScript.Append("  ( ");
            // Three NOT NULL ids, model category, model type and business category, sit beside a
            // nullable quantity. MEM_ORDER_DETAIL carries the same three ids as nullable columns.
            sbScript.Append("    ID_MODEL_CATEGORY      smallint NOT NULL, ");
            sbScript.Append("    ID_MODEL_TYPE          smallint NOT NULL, ");
            sbScript.Append("    ID_BUSINESS_CATEGORY   smallint NOT NULL, ");
            sbScript.Append("    MT_QUANTITY            smallint null");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_LOGO_TYPE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_LOGO_TYPE       smallint NOT NULL, ");
            sbScript.Append("    DS_LOGO_TYPE       nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_MODEL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_MODEL       smallint NOT NULL, ");
            sbScript.Append("    DS_MODEL       nvarchar(150) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_MODEL_CATEGORY ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_MODEL_CATEGORY   smallint NOT NULL, ");
            sbScript.Append("    DS_MODEL_CATEGORY   nvarchar(60) null, ");
            sbScript.Append("    DS_MODEL_CLASS      nvarchar(60) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_MODEL_TYPE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_MODEL_TYPE       smallint NOT NULL, ");
            sbScript.Append("    DS_MODEL_TYPE       nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The leading spaces and line breaks inside these strings do not matter to the SQL
            // parser.
            sbScript.Append("   CREATE TABLE MEM_ORDER_HEADER ");
            sbScript.Append("  ( ");
            // This ID_ORDER is only NOT NULL and has no key in either transfer mode. It is a
            // separate column from ORD_ORDER_HEADER.ID_ORDER, which is declared with an inline
            // primary key.
            sbScript.Append("    ID_ORDER           int NOT NULL, ");
            sbScript.Append("    ID_DEALER          int, ");
            sbScript.Append("    DT_ORDER           datetime null, ");
            sbScript.Append("    DT_SHIPMENT        datetime null, ");
            sbScript.Append("    ID_STATUS          smallint null, ");
            sbScript.Append("    ID_CUSTOMER        int null, ");
            sbScript.Append("    ID_AGENT           int null, ");
            sbScript.Append("    ID_WAREHOUSE       int null, ");
            sbScript.Append("    DS_COMMENT         nvarchar(200) null, ");
            sbScript.Append("    VR_FL_SENT         smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("   CREATE TABLE MEM_ORDER_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ORDER_DETAIL            int NOT NULL, ");
            sbScript.Append("    ID_ORDER                   int NOT NULL, ");
            sbScript.Append("    ID_MODEL_CATEGORY          smallint null, ");
            sbScript.Append("    ID_MODEL_TYPE              smallint null, ");
            sbScript.Append("    ID_BUSINESS_CATEGORY       smallint null, ");
            sbScript.Append("    DS_COMMENT                 nvarchar(200) null, ");
            // The three VR_DS text lengths, 40, 60 and 40, match DS_BUSINESS_CATEGORY,
            // DS_MODEL_CATEGORY and DS_MODEL_TYPE in their own tables.
            sbScript.Append("    VR_DS_BUSINESS_CATEGORY    nvarchar(40) null, ");
            sbScript.Append("    VR_DS_MODEL_CATEGORY       nvarchar(60) null, ");
            sbScript.Append("    VR_DS_MODEL_TYPE           nvarchar(40) null, ");
            sbScript.Append("    VALID                  smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // The table name is followed by no trailing space. This still parses because the next
            // fragment starts with spaces before the parenthesis.
            sbScript.Append("   CREATE TABLE MEM_RECEIPT");
            sbScript.Append("  ( ");
            // Every id column, ID_STATUS included, is NOT NULL. A receipt insert must therefore
            // name its supplier, dealer, warehouse, agent and status or it fails.
            sbScript.Append("    ID_RECEIPT         int NOT NULL, ");
            sbScript.Append("    ID_SUPPLIER        int NOT NULL, ");
            sbScript.Append("    ID_DEALER          int NOT NULL, ");
            sbScript.Append("    ID_WAREHOUSE       int NOT NULL, ");
            sbScript.Append("    ID_AGENT           int NOT NULL, ");
            sbScript.Append("    DS_DOCUMENT_NO     nvarchar(20) null, ");
            sbScript.Append("    DT_DOCUMENT        datetime null, ");
            sbScript.Append("    DT_RECEIPT         datetime null, ");
            sbScript.Append("    ID_STATUS          int NOT NULL, ");
            sbScript.Append("    VR_FL_SENT         smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("   CREATE TABLE MEM_RECEIPT_DETAIL");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_RECEIPT_DETAIL   int NOT NULL, ");
            sbScript.Append("    ID_RECEIPT          int NOT NULL, ");
            sbScript.Append("    DS_BARCODE          nvarchar(20) NOT NULL, ");
            sbScript.Append("    DS_SERIAL           nvarchar(20)  null, ");
            sbScript.Append("    ID_MODEL            int NOT NULL, ");
            sbScript.Append("    ID_LOGO_TYPE        int NOT NULL, ");
            // ID_WEAR_RATE and ID_EQUIPMENT_STATUS are int NOT NULL here, while MEM_WEAR_RATE and
            // MEM_EQUIPMENT_STATUS declare their ids as smallint. Both get integer storage under
            // SQLite.
            sbScript.Append("    ID_WEAR_RATE        int NOT NULL, ");
            sbScript.Append("    ID_EQUIPMENT_STATUS int NOT NULL, ");
            // There is no space between nvarchar(20) and null. The parser still reads them as
            // separate tokens, so the column is nullable like the ones after it.
            sbScript.Append("    VR_DS_EQUIPMENT_STATUS nvarchar(20)null, ");
            // The VR_DS lengths 20, 100, 100 and 150 match DS_EQUIPMENT_STATUS, DS_LOGO_TYPE,
            // DS_WEAR_RATE and DS_MODEL in their own tables.
            sbScript.Append("    VR_DS_LOGO_TYPE nvarchar(100) null, ");
            sbScript.Append("    VR_DS_WEAR_RATE nvarchar(100) null, ");
            sbScript.Append("    VR_DS_MODEL     nvarchar(150) null, ");
            // Last column, so no trailing comma before the closing parenthesis.
            sbScript.Append("    VALID               smallint null ");

            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_SUPPLIER ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_SUPPLIER    smallint NOT NULL, ");
            sbScript.Append("    DS_SUPPLIER    nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());
            
            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE MEM_WEAR_RATE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_WEAR_RATE       smallint NOT NULL, ");
            sbScript.Append("    DS_WEAR_RATE       nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // A document type is one character, paired with a serial of up to five characters and
            // a sequence of up to twenty. The serial and sequence sizes match DS_*_SERIAL and
            // DS_*_SEQUENCE on the invoice, waybill and transaction tables.
            sbScript.Append("  CREATE TABLE ORD_DOCUMENT_SEQUENCE ");
            sbScript.Append("  ( ");
            // ID_DOCUMENT_SEQUENCE has no constraint. The sequence is stored as text, so text
            // comparison puts '10' before '9', and any increment has to convert the value to a
            // number and back.
            sbScript.Append("    ID_DOCUMENT_SEQUENCE  smallint, ");
            sbScript.Append("    DS_DOCUMENT_TYPE      nvarchar(1) null, ");
            sbScript.Append("    DS_SERIAL_NO          nvarchar(5) null, ");
            sbScript.Append("    DS_SEQUENCE_NO        nvarchar(20) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_GROUP_CODE_TITLE ");
            sbScript.Append("  ( ");
            sbScript.Append("    DS_GROUP_CODE_TITLE1   nvarchar(30) null, ");
            sbScript.Append("    DS_GROUP_CODE_TITLE2   nvarchar(30) null, ");
            sbScript.Append("    DS_GROUP_CODE_TITLE3   nvarchar(30) null, ");
            sbScript.Append("    DS_GROUP_CODE_TITLE4   nvarchar(30) null, ");
            sbScript.Append("    DS_GROUP_CODE_TITLE5   nvarchar(30) null, ");
            sbScript.Append("    DS_PARAMETER           nvarchar(5) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_GROUP_CODE_VALUE ");
            sbScript.Append("  ( ");
            sbScript.Append("    DS_TITLE       nvarchar(30) null, ");
            // No column here is NOT NULL, and neither index list touches this table, so it has no
            // key in either mode.
            sbScript.Append("    ID_CODE_VALUE  int null, ");
            sbScript.Append("    DS_VALUE       nvarchar(30) null, ");
            sbScript.Append("    MT_ORDER       smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_INVOICE_BONUS ");
            sbScript.Append("  ( ");
            // Every column, ID_INVOICE included, accepts null. In full data mode ID_INVOICE gets
            // the index IDX_ORD_INVOICE_BONUS, but the table never gets a key.
            sbScript.Append("    ID_INVOICE               int null, ");
            sbScript.Append("    ID_INVOICE_TYPE          smallint null, ");
            sbScript.Append("    ID_PROMOTION             int null, ");
            sbScript.Append("    ID_CUSTOMER              int null, ");
            sbScript.Append("    ID_PRODUCT_GROUP         int null, ");
            sbScript.Append("    MT_BONUS_BASE            numeric(8,2) null, ");
            sbScript.Append("    MT_BONUS                 int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_INVOICE_HEADER ");
            sbScript.Append("  ( ");
            // ID_INVOICE is the only NOT NULL column. In full data mode it becomes
            // PK_ORD_INVOICE_HEADER, and ID_ORDER gets its own index.
            sbScript.Append("    ID_INVOICE               int NOT NULL, ");
            sbScript.Append("    DT_INVOICE               datetime null, ");
            sbScript.Append("    ID_INVOICE_TYPE          smallint null, ");
            sbScript.Append("    ID_INVOICE_STATUS        smallint null, ");
            sbScript.Append("    ID_ORDER                 int null, ");
            sbScript.Append("    ID_CUSTOMER              int null, ");
            sbScript.Append("    ID_CUSTOMER_DELIVERY     int null, ");
            sbScript.Append("    ID_ROUTE                 int null, ");
            sbScript.Append("    ID_VEHICLE               int null, ");
            sbScript.Append("    ID_WAREHOUSE             int null, ");
            sbScript.Append("    ID_PAYMENT_TYPE          smallint, ");
            sbScript.Append("    ID_ADDRESS_DELIVERY      int null, ");
            sbScript.Append("    ID_CUSTOMER_AGREEMENT    int null, ");
            sbScript.Append("    ID_CUSTOMER_DISCOUNT     int null, ");
            // Header amounts use numeric(10,2), which holds up to 99,999,999.99. Detail lines use
            // numeric(15,6) for unit prices.
            sbScript.Append("    MT_AMOUNT_GROSS          numeric(10,2), ");
            // Several amounts come in pairs with and without _SPREAD, each declared numeric(10,2).
            // ORD_ORDER_HEADER repeats the gross, tax and total pairs with the same names.
            sbScript.Append("    MT_AMOUNT_GROSS_SPREAD   numeric(10,2) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER     numeric(10,2), ");
            sbScript.Append("    MT_DISCOUNT_PROMOTION    numeric(10,2), ");
            sbScript.Append("    MT_PRINTER_DISCOUNT2     numeric(10,2) null, ");
            sbScript.Append("    MT_PRINTER_DISCOUNT3     numeric(10,2) null, ");
            sbScript.Append("    MT_DISCOUNT_TOTAL        numeric(10,2), ");
            sbScript.Append("    MT_NET_AMOUNT            numeric(10,2), ");
            sbScript.Append("    MT_TAX_AMOUNT            numeric(10,2), ");
            sbScript.Append("    MT_TAX_AMOUNT_SPREAD     numeric(10,2), ");
            sbScript.Append("    MT_TOTAL_AMOUNT          numeric(10,2), ");
            sbScript.Append("    MT_TOTAL_AMOUNT_SPREAD   numeric(10,2), ");
            sbScript.Append("    MT_DEPOSIT_DEBIT         numeric(10,2) null, ");
            sbScript.Append("    MT_DEPOSIT_CREDIT        numeric(10,2) null, ");
            sbScript.Append("    DS_INVOICE_SERIAL        nvarchar(5), ");
            sbScript.Append("    DS_INVOICE_SEQUENCE      nvarchar(20), ");
            sbScript.Append("    ID_DUE_PROMOTION_REWARD  nvarchar(10) null, ");
            sbScript.Append("    MT_DUE_DAYS              smallint null, ");
            sbScript.Append("    DS_DESCRIPTION           nvarchar(200) null, ");
            sbScript.Append("    FL_PRINTED               smallint null, ");
            sbScript.Append("    FL_DISCOUNT_NOT_SPREAD   smallint null, ");
            sbScript.Append("    VR_MT_UNCLOSED_AMOUNT    numeric(10,2), ");
            sbScript.Append("    VR_FL_SENT               smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_INVOICE_DETAIL ");
            sbScript.Append("  ( ");
            // ID_INVOICE_DETAIL has no NOT NULL. The table is indexed only on ID_INVOICE, and only
            // in full data mode.
            sbScript.Append("    ID_INVOICE_DETAIL              int, ");
            sbScript.Append("    ID_INVOICE                     int null, ");
            sbScript.Append("    ID_ORDER_DETAIL                int null, ");
            sbScript.Append("    ID_ORDER_DETAIL_TYPE           smallint null, ");
            sbScript.Append("    MT_SEQUENCE                    smallint null, ");
            sbScript.Append("    ID_PRODUCT                     int null, ");
            sbScript.Append("    ID_RECIPE_PRODUCTION           int null, ");
            sbScript.Append("    ID_UNIT                        smallint null, ");
            // The billed and shipped quantities are declared numeric(6,2), which allows up to
            // 9999.99. VR_MT_QUANTITY_SMALL below is declared numeric(10,3).
            sbScript.Append("    MT_QUANTITY_BILLED             numeric(6,2) null, ");
            sbScript.Append("    MT_QUANTITY_SHIPPED            numeric(6,2) null, ");
            // The six decimals on unit prices keep rounding away from line values until the header
            // totals are taken at two decimals.
            sbScript.Append("    MT_PRICE_UNIT                  numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_UNIT_SPREAD           numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_GROSS                 numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_GROSS_SPREAD          numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_PROMOTION          numeric(15,6) null, ");
            // The customer discount rate is declared numeric(7,4), up to 999.9999. The agent, tax
            // and promotion rates use numeric(5,2), up to 999.99.
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_RATE      numeric(7,4) null, ");
            sbScript.Append("    DS_DISCOUNT_CUSTOMER           nvarchar(15) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_AMOUNT    numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_AGENT_RATE         numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_AGENT_AMOUNT       numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_CO_SHARE  numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_TOTAL              numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_NET                   numeric(15,6) null, ");
            sbScript.Append("    MT_TAX_RATE                    numeric(5,2) null, ");
            sbScript.Append("    MT_TAX_AMOUNT                  numeric(15,6) null, ");
            sbScript.Append("    MT_TAX_AMOUNT_SPREAD           numeric(15,6) null, ");
            // Weights use numeric(8,4), up to 9999.9999, the same declaration as on
            // PRD_PRODUCT_UNIT, ORD_ORDER_DETAIL and ORD_WAYBILL_DETAIL.
            sbScript.Append("    MT_WEIGHT_NET                  numeric(8,4) null, ");
            sbScript.Append("    MT_WEIGHT_GROSS                numeric(8,4) null, ");
            sbScript.Append("    ID_CURRENCY                    smallint null, ");
            sbScript.Append("    ID_RETURN_REASON               smallint null, ");
            sbScript.Append("    MT_DISCOUNT_GIRO_BONUS_RATE    numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_SELL_WIN_RATE      numeric(5,2) null, ");
            sbScript.Append("    DS_NOTE                        nvarchar(40) null, ");
            sbScript.Append("    VALID                          smallint null, ");
            // VR_DS_PRODUCT_NO, VR_DS_PRODUCT, VR_MT_QUANTITY_SMALL and VR_DS_RETURN_REASON have
            // the same types and lengths here as on ORD_ORDER_DETAIL and ORD_WAYBILL_DETAIL.
            sbScript.Append("    VR_ID_PRODUCT_TYPE             smallint null, ");
            sbScript.Append("    VR_DS_PRODUCT_NO               nvarchar(15) null, ");
            sbScript.Append("    VR_DS_PRODUCT                  nvarchar(40) null, ");
            sbScript.Append("    VR_MT_QUANTITY_SMALL           numeric(10,3) null, ");
            sbScript.Append("    VR_DS_RETURN_REASON            nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_INVOICE_DETAIL_PROMO ");
            sbScript.Append("  ( ");
            // Each row carries the invoice, its detail line, and the promotion, rule and reward
            // ids. Only ID_INVOICE_DETAIL is indexed, and only in full data mode.
            sbScript.Append("    ID_INVOICE_DETAIL_PROMO  int, ");
            sbScript.Append("    ID_INVOICE_DETAIL        int null, ");
            sbScript.Append("    ID_INVOICE               int null, ");
            sbScript.Append("    ID_PROMOTION             int null, ");
            sbScript.Append("    ID_PROMOTION_RULE        int null, ");
            sbScript.Append("    ID_PROMOTION_REWARD      int null, ");
            sbScript.Append("    MT_PROMOTION_RATE        numeric(5,2) null, ");
            sbScript.Append("    MT_PROMOTION_AMOUNT      numeric(15,6) null, ");
            sbScript.Append("    MT_COMPANY_SHARE         numeric(5,2) null, ");
            sbScript.Append("    MT_MAX_DISCOUNT_RATE     numeric(5,2) null, ");
            sbScript.Append("    FL_FREE                  smallint null, ");
            sbScript.Append("    VALID                    smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // Unlike most tables, this header declares its key inline, so it has a primary key
            // from creation regardless of transfer mode.
            sbScript.Append("  CREATE TABLE ORD_ORDER_HEADER ");
            sbScript.Append("  ( ");
            // In SQLite only a column typed exactly INTEGER PRIMARY KEY becomes the rowid.
            // Declared as int, this key is a separate unique index that also accepts null, because
            // the column is not marked NOT NULL.
            sbScript.Append("    ID_ORDER                 int primary key, ");
            sbScript.Append("    DT_ORDER                 datetime null, ");
            sbScript.Append("    ID_ORDER_STATUS          smallint null, ");
            sbScript.Append("    ID_CUSTOMER              int null, ");
            sbScript.Append("    ID_CUSTOMER_DELIVERY     int null, ");
            sbScript.Append("    ID_ROUTE                 int null, ");
            sbScript.Append("    ID_WAREHOUSE             int null, ");
            sbScript.Append("    ID_PAYMENT_TYPE          smallint null, ");
            sbScript.Append("    ID_ADDRESS_DELIVERY      int null, ");
            sbScript.Append("    ID_CUSTOMER_AGREEMENT    int null, ");
            sbScript.Append("    ID_CUSTOMER_DISCOUNT     int null, ");
            sbScript.Append("    DS_NOTE                  nvarchar(100) null, ");
            sbScript.Append("    MT_AMOUNT_GROSS          numeric(10,2) null, ");
            sbScript.Append("    MT_AMOUNT_GROSS_SPREAD   numeric(10,2) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER     numeric(10,2) null, ");
            sbScript.Append("    MT_DISCOUNT_PROMOTION    numeric(10,2) null, ");
            sbScript.Append("    MT_PRINTER_DISCOUNT2     numeric(10,2) null, ");
            sbScript.Append("    MT_PRINTER_DISCOUNT3     numeric(10,2) null, ");
            sbScript.Append("    MT_DISCOUNT_TOTAL        numeric(10,2) null, ");
            sbScript.Append("    MT_NET_AMOUNT            numeric(10,2) null, ");
            sbScript.Append("    MT_TAX_AMOUNT            numeric(10,2) null, ");
            sbScript.Append("    MT_TAX_AMOUNT_SPREAD     numeric(10,2), ");
            sbScript.Append("    MT_TOTAL_AMOUNT          numeric(10,2) null, ");
            sbScript.Append("    MT_TOTAL_AMOUNT_SPREAD   numeric(10,2), ");
            sbScript.Append("    MT_DEPOSIT_DEBIT         numeric(10,2) null, ");
            sbScript.Append("    MT_DEPOSIT_CREDIT        numeric(10,2) null, ");
            sbScript.Append("    ID_DUE_PROMOTION_REWARD  int null, ");
            sbScript.Append("    MT_DUE_DAYS              smallint null, ");
            // There are five group code columns here, against nine on CUS_CUSTOMER and three on
            // PRD_PRODUCT.
            sbScript.Append("    ID_GROUP_CODE1           int null, ");
            sbScript.Append("    ID_GROUP_CODE2           int null, ");
            sbScript.Append("    ID_GROUP_CODE3           int null, ");
            sbScript.Append("    ID_GROUP_CODE4           int null, ");
            sbScript.Append("    ID_GROUP_CODE5           int null, ");
            sbScript.Append("    FL_DISCOUNT_NOT_SPREAD   smallint null, ");
            sbScript.Append("    VR_FL_SENT               smallint  DEFAULT 0, ");
            // One character wide, the same width as DS_DOCUMENT_TYPE in ORD_DOCUMENT_SEQUENCE.
            sbScript.Append("    VR_DS_ORDER_TYPE         nvarchar(1) null, ");
            // DT_SHIPMENT sits after the VR_ columns, so an insert without a column list must
            // supply values in this order.
            sbScript.Append("    DT_SHIPMENT              datetime null, ");
            // Declared as text so it has no length limit, unlike the nvarchar columns.
            sbScript.Append("    VR_DS_SIGNATURE             text null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_ORDER_DETAIL ");
            sbScript.Append("  ( ");
            // Also keyed inline at creation, as ORD_ORDER_HEADER is.
            sbScript.Append("    ID_ORDER_DETAIL                int primary key, ");
            // ID_ORDER accepts null and has no foreign key. In full data mode it gets
            // IDX_ORD_ORDER_DETAIL, while the inline key on ID_ORDER_DETAIL exists in both modes.
            sbScript.Append("    ID_ORDER                       int null, ");
            sbScript.Append("    ID_ORDER_DETAIL_TYPE           smallint null, ");
            sbScript.Append("    MT_SEQUENCE                    smallint null, ");
            sbScript.Append("    ID_PRODUCT                     int null, ");
            sbScript.Append("    ID_RECIPE_PRODUCTION           int null, ");
            sbScript.Append("    ID_UNIT                        smallint null, ");
            // MT_QUANTITY, MT_QUANTITY_SHIPPED and MT_QUANTITY_BILLED are all numeric(6,2).
            // ORD_INVOICE_DETAIL keeps only the billed and shipped pair.
            sbScript.Append("    MT_QUANTITY                    numeric(6,2) null, ");
            sbScript.Append("    MT_QUANTITY_SHIPPED            numeric(6,2) null, ");
            sbScript.Append("    MT_QUANTITY_BILLED             numeric(6,2) null, ");
            sbScript.Append("    MT_PRICE_UNIT                  numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_UNIT_SPREAD           numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_GROSS                 numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_GROSS_SPREAD          numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_PROMOTION          numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_RATE      numeric(7,4) null, ");
            sbScript.Append("    DS_DISCOUNT_CUSTOMER           nvarchar(15) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_AMOUNT    numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_CUSTOMER_CO_SHARE  numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_AGENT_RATE         numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_AGENT_AMOUNT       numeric(15,6) null, ");
            sbScript.Append("    MT_DISCOUNT_TOTAL              numeric(15,6) null, ");
            sbScript.Append("    MT_PRICE_NET                   numeric(15,6) null, ");
            sbScript.Append("    MT_TAX_RATE                    numeric(5,2) null, ");
            sbScript.Append("    MT_TAX_AMOUNT                  numeric(15,6) null, ");
            sbScript.Append("    MT_TAX_AMOUNT_SPREAD           numeric(15,6) null, ");
            sbScript.Append("    MT_WEIGHT_NET                  numeric(8,4) null, ");
            sbScript.Append("    MT_WEIGHT_GROSS                numeric(8,4) null, ");
            sbScript.Append("    ID_CURRENCY                    smallint null, ");
            sbScript.Append("    DS_PROCESS_NO                  nvarchar(50) null, ");
            sbScript.Append("    ID_ORDER_DETAIL_STATUS         smallint null, ");
            // ID_DETAIL_CANCEL_REASON also appears on ORD_WAYBILL_DETAIL but not on
            // ORD_INVOICE_DETAIL.
            sbScript.Append("    ID_DETAIL_CANCEL_REASON        smallint null, ");
            sbScript.Append("    ID_RETURN_REASON               smallint null, ");
            sbScript.Append("    MT_DISCOUNT_GIRO_BONUS_RATE    numeric(5,2) null, ");
            sbScript.Append("    MT_DISCOUNT_SELL_WIN_RATE      numeric(5,2) null, ");
            sbScript.Append("    DS_PROMO_INFO                  nvarchar(40) null, ");
            sbScript.Append("    DS_NOTE                        nvarchar(40) null, ");
            sbScript.Append("    VALID                          smallint null, ");
            sbScript.Append("    VR_ID_PRODUCT_TYPE             smallint null, ");
            sbScript.Append("    VR_DS_PRODUCT_NO               nvarchar(15) null, ");
            sbScript.Append("    VR_DS_PRODUCT                  nvarchar(40) null, ");
            sbScript.Append("    VR_DS_ORDER_DETAIL_TYPE        nvarchar(40) null, ");
            sbScript.Append("    VR_DS_RETURN_REASON            nvarchar(40) null, ");
            sbScript.Append("    VR_MT_QUANTITY_SMALL           numeric(10,3) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_ORDER_DETAIL_PROMO ");
            sbScript.Append("  ( ");
            // MT_PROMOTION_RATE and MT_PROMOTION_AMOUNT omit the null keyword here, while the
            // invoice counterpart marks them null. Both forms accept null.
            sbScript.Append("    ID_ORDER_DETAIL_PROMO  int, ");
            sbScript.Append("    ID_ORDER_DETAIL        int null, ");
            sbScript.Append("    ID_ORDER               int null, ");
            sbScript.Append("    ID_PROMOTION           int null, ");
            sbScript.Append("    ID_PROMOTION_RULE      int null, ");
            sbScript.Append("    ID_PROMOTION_REWARD    int null, ");
            sbScript.Append("    MT_PROMOTION_RATE      numeric(5,2), ");
            sbScript.Append("    MT_PROMOTION_AMOUNT    numeric(15,6), ");
            sbScript.Append("    MT_COMPANY_SHARE       numeric(5,2) null, ");
            sbScript.Append("    MT_MAX_DISCOUNT_RATE   numeric(5,2) null, ");
            sbScript.Append("    FL_FREE                smallint null, ");
            sbScript.Append("    VALID                  smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_RETURN_REASON ");
            sbScript.Append("  ( ");
            // ID_STOCK_TYPE has the same name and smallint type as the column on STO_COUNTING.
            sbScript.Append("    ID_RETURN_REASON     smallint, ");
            sbScript.Append("    DS_RETURN_REASON     nvarchar(50) null, ");
            sbScript.Append("    ID_STOCK_TYPE        smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_WAYBILL_HEADER ");
            sbScript.Append("  ( ");
            // In full data mode ID_WAYBILL becomes PK_ORD_WAYBILL_HEADER and ID_ORDER is indexed,
            // the same pattern used for the invoice header.
            sbScript.Append("    ID_WAYBILL             int NOT NULL, ");
            sbScript.Append("    DT_WAYBILL             datetime null, ");
            sbScript.Append("    ID_WAYBILL_TYPE        smallint null, ");
            sbScript.Append("    ID_WAYBILL_STATUS      smallint null, ");
            sbScript.Append("    ID_ORDER               int null, ");
            sbScript.Append("    ID_CUSTOMER            int null, ");
            sbScript.Append("    ID_CUSTOMER_DELIVERY   int null, ");
            sbScript.Append("    ID_ROUTE               int null, ");
            sbScript.Append("    ID_WAREHOUSE           int null, ");
            sbScript.Append("    ID_ADDRESS_DELIVERY    int null, ");
            sbScript.Append("    ID_CUSTOMER_AGREEMENT  int null, ");
            sbScript.Append("    MT_AMOUNT_GROSS        numeric(10,2) null, ");
            sbScript.Append("    DS_WAYBILL_SERIAL      nvarchar(5) null, ");
            sbScript.Append("    DS_WAYBILL_SEQUENCE    nvarchar(20) null, ");
            sbScript.Append("    ID_AGENT_DELIVERY      int null, ");
            sbScript.Append("    ID_VEHICLE             int null, ");
            sbScript.Append("    VR_FL_SENT             smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE ORD_WAYBILL_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_WAYBILL_DETAIL        int, ");
            sbScript.Append("    ID_WAYBILL               int null, ");
            sbScript.Append("    ID_ORDER_DETAIL          int null, ");
            sbScript.Append("    MT_SEQUENCE              smallint null, ");
            sbScript.Append("    ID_PRODUCT               int null, ");
            sbScript.Append("    ID_RECIPE_PRODUCTION     int null, ");
            sbScript.Append("    ID_UNIT                  smallint null, ");
            sbScript.Append("    MT_QUANTITY              numeric(6,2) null, ");
            // Waybill prices are declared numeric(10,2), with two decimals, where the order and
            // invoice detail prices use numeric(15,6).
            sbScript.Append("    MT_PRICE_UNIT            numeric(10,2) null, ");
            sbScript.Append("    MT_PRICE_GROSS           numeric(10,2) null, ");
            sbScript.Append("    MT_WEIGHT_NET            numeric(8,4) null, ");
            sbScript.Append("    MT_WEIGHT_GROSS          numeric(8,4) null, ");
            sbScript.Append("    ID_CURRENCY              smallint null, ");
            sbScript.Append("    ID_RETURN_REASON         smallint null, ");
            sbScript.Append("    ID_DETAIL_CANCEL_REASON  smallint null, ");
            sbScript.Append("    DS_NOTE                  nvarchar(40) null, ");
            sbScript.Append("    VALID                    smallint null, ");
            sbScript.Append("    VR_DS_PRODUCT_NO         nvarchar(15) null, ");
            sbScript.Append("    VR_DS_PRODUCT            nvarchar(40) null, ");
            sbScript.Append("    VR_MT_QUANTITY_SMALL     numeric(10,3) null, ");
            sbScript.Append("    VR_DS_RETURN_REASON      nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_BRAND ");
            sbScript.Append("  ( ");
            // Brand rows name a category through ID_CATEGORY, and PRD_BRAND_DETAIL names a brand
            // through ID_BRAND. Both links exist only by column name, with no declared constraint.
            sbScript.Append("    ID_BRAND           int, ");
            sbScript.Append("    ID_CATEGORY        int null, ");
            sbScript.Append("    DS_BRAND           nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_BRAND_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_BRAND_DETAIL            int, ");
            sbScript.Append("    ID_BRAND                   int  null, ");
            sbScript.Append("    DS_BRAND_DETAIL            nvarchar(40) null, ");
            // MT_DOCUMENT_PRINT_ORDER is a nullable smallint on brand detail, category and
            // category detail rows.
            sbScript.Append("    MT_DOCUMENT_PRINT_ORDER    smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_CATEGORY ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_CATEGORY  int, ");
            sbScript.Append("    DS_CATEGORY  nvarchar(40) null, ");
            sbScript.Append("    MT_DOCUMENT_PRINT_ORDER smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_CATEGORY_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_CATEGORY_DETAIL  int, ");
            sbScript.Append("    ID_CATEGORY         int null, ");
            sbScript.Append("    DS_CATEGORY_DETAIL  nvarchar(40) null, ");
            sbScript.Append("    MT_DOCUMENT_PRINT_ORDER smallint null, ");
            sbScript.Append("    FL_INVOICE_PRINT_SUMMARIZE smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_CATEGORY_SUB_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_CATEGORY_SUB_DETAIL  int, ");
            sbScript.Append("    ID_CATEGORY_DETAIL      int null, ");
            sbScript.Append("    DS_CATEGORY_SUB_DETAIL  nvarchar(40) null, ");
            // Sub-detail rows carry both ID_CATEGORY_DETAIL and the top-level ID_CATEGORY, so a
            // query by category can filter this table directly.
            sbScript.Append("    ID_CATEGORY             int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_CHAIN_STORE_CODE ");
            sbScript.Append("  ( ");
            // Each row pairs a product and a customer with a code. In full data mode
            // ID_CHAIN_STORE_CODE becomes the key and ID_PRODUCT gets an index.
            sbScript.Append("    ID_CHAIN_STORE_CODE int NOT null, ");
            sbScript.Append("    ID_PRODUCT          int null, ");
            sbScript.Append("    ID_CUSTOMER         int null, ");
            sbScript.Append("    DS_CHAIN_STORE_CODE nvarchar(20) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_DEALER_CUSTOMS_CODE ");
            sbScript.Append("  ( ");
            // The table has no id and no NOT NULL column, so repeated product and country pairs
            // are accepted.
            sbScript.Append("    ID_PRODUCT         int null, ");
            sbScript.Append("    DS_COUNTRY         nvarchar(25) null, ");
            sbScript.Append("    DS_CUSTOMS_NO      nvarchar(25) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_DISCOUNT_GROUP ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_DISCOUNT_GROUP  int, ");
            sbScript.Append("    DS_DISCOUNT_GROUP  nvarchar(30) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_FAVORITE_DETAIL ");
            sbScript.Append("  ( ");
            // A favorite line carries both ID_PRODUCT and ID_PRODUCT_GROUP columns with a quantity
            // and a unit. CUS_COVERAGE has a column with the same ID_FAVORITE name.
            sbScript.Append("    ID_FAVORITE_DETAIL      int NOT NULL, ");
            sbScript.Append("    ID_FAVORITE             int null, ");
            sbScript.Append("    ID_PRODUCT              int null, ");
            sbScript.Append("    ID_PRODUCT_GROUP        int null, ");
            sbScript.Append("    MT_QUANTITY             smallint null, ");
            sbScript.Append("    ID_UNIT                 smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_PRICE_LIST ");
            sbScript.Append("  ( ");
            // ID_PRICE_LIST_TYPE is NOT NULL and is indexed in both transfer modes. CUS_CUSTOMER
            // carries an int column with the same name.
            sbScript.Append("    ID_PRICE_LIST_TYPE     int NOT NULL, ");
            sbScript.Append("    ID_PRODUCT             int null, ");
            sbScript.Append("    ID_UNIT                smallint null, ");
            sbScript.Append("    MT_PRICE               numeric(15,6) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_PRODUCT ");
            sbScript.Append("  ( ");
            // ID_PRODUCT is NOT NULL. In full data mode it becomes PK_PRD_PRODUCT, and both
            // DS_PRODUCT_NO and DS_PRODUCT get their own indexes.
            sbScript.Append("    ID_PRODUCT              int NOT NULL, ");
            sbScript.Append("    DS_PRODUCT              nvarchar(40) null, ");
            sbScript.Append("    DS_PRODUCT_LONG         nvarchar(60) null, ");
            sbScript.Append("    DS_PRODUCT_NO           nvarchar(20) null, ");
            // Each product holds three unit ids, small, sales and loading. All three are smallint,
            // like PRD_UNIT.ID_UNIT.
            sbScript.Append("    ID_UNIT_SMALL           smallint null, ");
            sbScript.Append("    ID_UNIT_SALES           smallint null, ");
            sbScript.Append("    ID_UNIT_LOADING         smallint null, ");
            sbScript.Append("    MT_VAT_RATE             numeric(5,2) null, ");
            sbScript.Append("    ID_PRODUCT_TYPE         smallint null, ");
            sbScript.Append("    ID_BRAND                int null, ");
            sbScript.Append("    ID_BRAND_DETAIL         int null, ");
            sbScript.Append("    ID_CATEGORY             int null, ");
            sbScript.Append("    ID_CATEGORY_DETAIL      int null, ");
            sbScript.Append("    ID_CATEGORY_SUB_DETAIL  int null, ");
            sbScript.Append("    ID_GROUP_CODE1          int null, ");
            sbScript.Append("    ID_GROUP_CODE2          int null, ");
            sbScript.Append("    ID_GROUP_CODE3          int null, ");
            sbScript.Append("    ID_DISCOUNT_GROUP       int null, ");
            sbScript.Append("    FL_ACTIVE               smallint null, ");
            sbScript.Append("    FL_REVERSE_STOCK        smallint null, ");
            sbScript.Append("    DS_PARAMETER            nvarchar(5) null, ");
            sbScript.Append("    MT_DIVISIBLE            int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_PRODUCT_GROUP ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PRODUCT_GROUP       int, ");
            sbScript.Append("    DS_PRODUCT_GROUP       nvarchar(100) null, ");
            sbScript.Append("    ID_PRODUCT_GROUP_TYPE  smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_PRODUCT_GROUP_DETAIL ");
            sbScript.Append("  ( ");
            // Every column is nullable, so a row may fill any subset of the product, brand,
            // category and group code columns.
            sbScript.Append("    ID_PRODUCT_GROUP         int null, ");
            sbScript.Append("    ID_PRODUCT               int null, ");
            sbScript.Append("    ID_BRAND                 int null, ");
            sbScript.Append("    ID_BRAND_DETAIL          int null, ");
            sbScript.Append("    ID_CATEGORY              int null, ");
            sbScript.Append("    ID_CATEGORY_DETAIL       int null, ");
            sbScript.Append("    ID_CATEGORY_SUB_DETAIL   int null, ");
            sbScript.Append("    ID_GROUP_CODE1           int null, ");
            sbScript.Append("    ID_GROUP_CODE2           int null, ");
            sbScript.Append("    ID_GROUP_CODE3           int null, ");
            sbScript.Append("    FL_EXCLUDE               smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_PRODUCT_UNIT ");
            sbScript.Append("  ( ");
            // ID_PRODUCT_UNIT is keyed in both transfer modes. The composite index on (ID_PRODUCT,
            // ID_UNIT) is created together with the table at the end of this list.
            sbScript.Append("    ID_PRODUCT_UNIT        int not null, ");
            sbScript.Append("    ID_PRODUCT             int null, ");
            sbScript.Append("    ID_UNIT                smallint null, ");
            // Thirteen characters, which is enough for an EAN-13 barcode.
            sbScript.Append("    DS_BARCODE             nvarchar(13) null, ");
            sbScript.Append("    FL_SMALL_UNIT          smallint null, ");
            sbScript.Append("    FL_SALES_UNIT          smallint null, ");
            // Unit conversion factors with three decimals. For example, 0.125 converts to one
            // eighth of the base unit.
            sbScript.Append("    MT_MULTIPLIER          numeric(8,3) null, ");
            sbScript.Append("    MT_MULTIPLIER_SALES    numeric(8,3) null, ");
            sbScript.Append("    MT_MULTIPLIER_RC       numeric(8,3) null, ");
            // MT_STOCK, MT_STOCK_DISCARDED and MT_STOCK_DEALER are each numeric(10,3) and live on
            // the product unit row rather than in a separate stock table.
            sbScript.Append("    MT_STOCK               numeric(10,3) null, ");
            sbScript.Append("    MT_STOCK_DISCARDED     numeric(10,3) null, ");
            sbScript.Append("    MT_STOCK_DEALER        numeric(10,3) null, ");
            sbScript.Append("    MT_WEIGHT_NET          numeric(8,4) null, ");
            sbScript.Append("    MT_WEIGHT_GROSS        numeric(8,4) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_QUALITY_CERTIFICATE ");
            sbScript.Append("  ( ");
            // Validity is a DT_VALID_FROM and DT_VALID_TO pair, the same pattern used on
            // CUS_CUSTOMER, PRM_PROMOTION and SUR_SURVEY.
            sbScript.Append("    ID_PRODUCT         int, ");
            sbScript.Append("    DS_CERTIFICATE_NO  nvarchar(30) null, ");
            sbScript.Append("    DS_ISSUER          nvarchar(200) null, ");
            sbScript.Append("    DT_VALID_FROM      datetime null, ");
            sbScript.Append("    DT_VALID_TO        datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRD_UNIT ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_UNIT        smallint, ");
            sbScript.Append("    DS_UNIT        nvarchar(20) null, ");
            sbScript.Append("    DS_UNIT_SHORT  nvarchar(5) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_BONUS_BALANCE ");
            sbScript.Append("  ( ");
            // The table holds one nullable MT_WIN count per customer and promotion pair. In full
            // data mode ID_CUSTOMER is indexed.
            sbScript.Append("    ID_CUSTOMER    int null, ");
            sbScript.Append("    ID_PROMOTION   int null, ");
            sbScript.Append("    MT_WIN         int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION ");
            sbScript.Append("  ( ");
            // In full data mode ID_PROMOTION becomes PK_PRM_PROMOTION. The rule, rule detail and
            // reward tables each get a key on their own id and an index on ID_PROMOTION or
            // ID_PROMOTION_RULE.
            sbScript.Append("    ID_PROMOTION              int NOT NULL, ");
            sbScript.Append("    DS_PROMOTION              nvarchar(40) null, ");
            sbScript.Append("    DS_PROMOTION_NO           nvarchar(10) null, ");
            sbScript.Append("    ID_PROMOTION_TYPE         smallint null, ");
            sbScript.Append("    DT_VALID_FROM             datetime null, ");
            sbScript.Append("    DT_VALID_TO               datetime null, ");
            sbScript.Append("    DT_DELIVERY_DUE           datetime null, ");
            sbScript.Append("    ID_APPLICATION_MODE       smallint null, ");
            sbScript.Append("    ID_APPLICATION_CONDITION  smallint null, ");
            sbScript.Append("    DS_PARAMETER              nvarchar(10) null, ");
            sbScript.Append("    MT_USAGE_LIMIT            smallint null, ");
            sbScript.Append("    DS_NOTE                   nvarchar(250) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_BONUS ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PROMOTION       int null, ");
            sbScript.Append("    ID_PRODUCT_GROUP   int null, ");
            sbScript.Append("    MT_RATE            numeric(5,2) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_DISCOUNT ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PROMOTION_DISCOUNT     int NOT NULL, ");
            sbScript.Append("    ID_PROMOTION              int null, ");
            sbScript.Append("    ID_DISCOUNT_GROUP         int null, ");
            // MT_DISCOUNT uses four decimals, like the customer discount rate on the detail
            // tables, and DS_DISCOUNT keeps a ten-character text value beside it.
            sbScript.Append("    MT_DISCOUNT               numeric(7,4) null, ");
            sbScript.Append("    DS_DISCOUNT               nvarchar(10) null, ");
            sbScript.Append("    MT_COMPANY_SHARE          numeric(5,2) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_REWARD ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PROMOTION_REWARD     int NOT NULL, ");
            sbScript.Append("    ID_PROMOTION_RULE       int null, ");
            sbScript.Append("    ID_PROMOTION            int null, ");
            sbScript.Append("    ID_PRODUCT_GROUP        int null, ");
            sbScript.Append("    ID_PRODUCT              int null, ");
            // A reward row can hold a discount, a maximum discount, a free amount and due-day
            // values all at once, since every one of those columns is nullable.
            sbScript.Append("    MT_DISCOUNT             numeric(5,2) null, ");
            sbScript.Append("    MT_MAX_DISCOUNT         numeric(5,2) null, ");
            sbScript.Append("    ID_UNIT                 smallint null, ");
            sbScript.Append("    MT_FREE_AMOUNT          smallint null, ");
            sbScript.Append("    MT_DUE_DAYS             smallint null, ");
            sbScript.Append("    MT_ADDITIONAL_DUE_DAYS  smallint null, ");
            sbScript.Append("    DT_DUE                  datetime null, ");
            sbScript.Append("    DS_PARAMETER            nvarchar(10) null, ");
            sbScript.Append("    MT_COMPANY_SHARE        numeric(5,2) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_RULE ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PROMOTION_RULE  int NOT NULL, ");
            sbScript.Append("    ID_PROMOTION       int null, ");
            sbScript.Append("    MT_AMOUNT          int null, ");
            sbScript.Append("    ID_UNIT            smallint null, ");
            sbScript.Append("    ID_PAYMENT_TYPE    smallint null, ");
            sbScript.Append("    MT_DUE_DAYS        smallint null, ");
            sbScript.Append("    MT_SEQUENCE        smallint null, ");
            sbScript.Append("    ID_CURRENCY        smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_RULE_DETAIL ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_PROMOTION_RULE_DETAIL  int NOT NULL, ");
            sbScript.Append("    ID_PROMOTION_RULE         int null, ");
            sbScript.Append("    ID_PROMOTION              int null, ");
            sbScript.Append("    ID_PRODUCT_GROUP          int null, ");
            sbScript.Append("    ID_PRODUCT                int null, ");
            // The bounds are whole numbers, so a range such as 10 to 49 is stored as two ints.
            // Nothing here requires MT_AMOUNT_FROM to be below MT_AMOUNT_TO.
            sbScript.Append("    MT_AMOUNT_FROM            int null, ");
            sbScript.Append("    MT_AMOUNT_TO              int null, ");
            sbScript.Append("    ID_UNIT                   smallint null, ");
            sbScript.Append("    ID_CURRENCY               smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // None of the seven REP_ONLINE tables has a NOT NULL column or a key. Each one carries
            // a DT_TRANSFER datetime column.
            sbScript.Append("  CREATE TABLE REP_ONLINE_ORDER_STATUS ");
            sbScript.Append("  ( ");
            // The column name is used exactly as written here, so queries must spell it the same
            // way.
            sbScript.Append("    ID_ONLINE_ORDER_STATU      int null, ");
            sbScript.Append("    ID_ORDER                   int null, ");
            sbScript.Append("    DT_ORDER                   datetime null, ");
            sbScript.Append("    ID_CUSTOMER                int null, ");
            sbScript.Append("    DS_TITLE                   nvarchar(100) null, ");
            sbScript.Append("    DS_SIGNBOARD               nvarchar(100) null, ");
            sbScript.Append("    MT_AMOUNT_TOTAL            numeric(10,2) null, ");
            sbScript.Append("    ID_ORDER_STATUS            int null, ");
            sbScript.Append("    DS_PROCESSED_BY_LEGACY     nvarchar(100) null, ");
            // The RC, CS, PI and KG quantity columns are numeric(10,4) and repeat with the same
            // names on the online order, product and brand tables.
            sbScript.Append("    MT_QUANTITY_RC             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_CS             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_PI             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_KG             numeric(10,4) null, ");
            sbScript.Append("    DS_CREDIT_CONTROL_STATUS   nvarchar(30) null, ");
            sbScript.Append("    DT_TRANSFER                datetime null, ");
            sbScript.Append("    DS_ORDER_STATUS            nvarchar(100) null, ");
            sbScript.Append("    DS_TRANSFER_STATUS            nvarchar(30) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_PRODUCT ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ORDER_PRODUCT           int null, ");
            sbScript.Append("    ID_CUSTOMER                int null, ");
            sbScript.Append("    ID_CATEGORY                int null, ");
            sbScript.Append("    DS_CATEGORY                nvarchar(100) null, ");
            sbScript.Append("    MT_QUANTITY_RC             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_CS             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_PI             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_KG             numeric(10,4) null, ");
            sbScript.Append("    DT_TRANSFER                datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_DOCUMENT ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ORDER_DOCUMENT          int null, ");
            sbScript.Append("    ID_CUSTOMER                int null, ");
            sbScript.Append("    DS_TITLE                   nvarchar(100) null, ");
            sbScript.Append("    ID_ORDER                   int null, ");
            sbScript.Append("    DT_ORDER                   datetime null, ");
            sbScript.Append("    DS_ORDER_STATUS            nvarchar(100) null, ");
            sbScript.Append("    DS_INVOICE_NO              nvarchar(30) null, ");
            sbScript.Append("    DT_INVOICE                 datetime null, ");
            sbScript.Append("    MT_TOTAL_AMOUNT            numeric(10,2) null, ");
            sbScript.Append("    MT_DEBIT                   numeric(10,2) null, ");
            sbScript.Append("    DS_CREDIT_CONTROL_STATUS   nvarchar(100) null, ");
            sbScript.Append("    DS_PROCESSED_BY_LEGACY     nvarchar(100) null, ");
            sbScript.Append("    ID_ORDER_STATUS            int null, ");
            sbScript.Append("    ID_CREDIT_CONTROL_STATUS   int null, ");
            sbScript.Append("    DT_TRANSFER                datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_DAILY_SALES ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_DAILY_SALES          int null, ");
            sbScript.Append("    ID_BRAND                int null, ");
            sbScript.Append("    DS_BRAND                nvarchar(100) null, ");
            sbScript.Append("    MT_SALES_RC             numeric(10,4) null, ");
            sbScript.Append("    MT_DROP_SIZE            numeric(10,4) null, ");
            // The MTD and target columns use two decimals, while the RC, CS and KG sales columns
            // use four.
            sbScript.Append("    MT_MTD_SALES_PLAN       numeric(10,2) null, ");
            sbScript.Append("    MT_MTD_SALES_PLAN_KG    numeric(10,2) null, ");
            sbScript.Append("    MT_TOTAL_MTD            numeric(10,2) null, ");
            sbScript.Append("    MT_TOTAL_MTD_KG         numeric(10,2) null, ");
            sbScript.Append("    MT_RC_VS_DAILY_TARGET   numeric(10,2) null, ");
            sbScript.Append("    MT_KG_VS_DAILY_TARGET   numeric(10,2) null, ");
            sbScript.Append("    MT_SALES_CS             numeric(10,4) null, ");
            sbScript.Append("    MT_SALES_KG             numeric(10,4) null, ");
            sbScript.Append("    DT_TRANSFER             datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_BRAND ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ORDER_BRAND             int null, ");
            sbScript.Append("    ID_CUSTOMER                int null, ");
            sbScript.Append("    DS_SIGNBOARD               nvarchar(100) null, ");
            sbScript.Append("    DS_TITLE                   nvarchar(100) null, ");
            sbScript.Append("    ID_CATEGORY                int null, ");
            sbScript.Append("    ID_BRAND                   int null, ");
            sbScript.Append("    DS_CATEGORY                nvarchar(100) null, ");
            sbScript.Append("    DS_BRAND                   nvarchar(100) null, ");
            sbScript.Append("    MT_QUANTITY_RC             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_CS             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_PI             numeric(10,4) null, ");
            sbScript.Append("    MT_QUANTITY_KG             numeric(10,4) null, ");
            sbScript.Append("    DT_TRANSFER                datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_PENETRATION ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ONLINE_PENETRATION      int null, ");
            sbScript.Append("    ID_CUSTOMER                int null, ");
            sbScript.Append("    ID_CATEGORY                int null, ");
            sbScript.Append("    ID_BRAND                   int null, ");
            sbScript.Append("    DS_CATEGORY                nvarchar(100) null, ");
            sbScript.Append("    DS_BRAND                   nvarchar(100) null, ");
            sbScript.Append("    DT_TRANSFER                datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE REP_ONLINE_ROUTE_KPI ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_ONLINE_ROUTE_KPI        int null, ");
            // This table holds visit counts only and has no customer or route id column.
            sbScript.Append("    MT_VISIT_SCHEDULED         int null, ");
            sbScript.Append("    MT_ALL_VISIT_DONE          int null, ");
            sbScript.Append("    MT_ALL_EFFECTIVE_VISIT     int null, ");
            sbScript.Append("    MT_EFF_VISIT_SCHEDULED     int null, ");
            sbScript.Append("    MT_EFF_VISIT_UNSCHEDULED   int null, ");
            sbScript.Append("    DT_TRANSFER                datetime null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            // This table is created after the report tables. Its position has no effect, because
            // no CREATE TABLE statement in this list refers to another table.
            sbScript.Append("  CREATE TABLE PRM_PROMOTION_USAGE ");
            sbScript.Append("  ( ");
            // Same shape as PRM_BONUS_BALANCE, a customer, a promotion and one int count. It has
            // no key or index in either mode.
            sbScript.Append("    ID_CUSTOMER    int null, ");
            sbScript.Append("    ID_PROMOTION   int null, ");
            sbScript.Append("    MT_USAGE       int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE STO_COUNTING ");
            sbScript.Append("  ( ");
            // In full data mode ID_COUNTING becomes PK_STO_COUNTING, and STO_COUNTING_DETAIL is
            // indexed on the same column.
            sbScript.Append("    ID_COUNTING            int NOT NULL, ");
            sbScript.Append("    ID_WAREHOUSE           int null, ");
            sbScript.Append("    DT_COUNTING            datetime null, ");
            sbScript.Append("    ID_STOCK_TYPE          smallint null, ");
            sbScript.Append("    DS_NOTE                nvarchar(150) null, ");
            sbScript.Append("    ID_COUNTING_STATUS     smallint null, ");
            sbScript.Append("    FL_RESET_NOT_COUNTED   smallint null, ");
            sbScript.Append("    DT_CREATED             datetime null, ");
            sbScript.Append("    VR_FL_SENT             smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE STO_COUNTING_DETAIL ");
            sbScript.Append("  ( ");
            // MT_QUANTITY and MT_STOCK sit side by side, each numeric(10,3), matching MT_STOCK on
            // PRD_PRODUCT_UNIT.
            sbScript.Append("    ID_COUNTING_DETAIL     int, ");
            sbScript.Append("    ID_COUNTING            int null, ");
            sbScript.Append("    ID_PRODUCT             int null, ");
            sbScript.Append("    ID_UNIT                smallint null, ");
            sbScript.Append("    MT_QUANTITY            numeric(10,3) null, ");
            sbScript.Append("    MT_STOCK               numeric(10,3) null, ");
            sbScript.Append("    ID_COUNTING_STATUS     smallint null, ");
            sbScript.Append("    FL_RESET_NOT_COUNTED   smallint null, ");
            sbScript.Append("    VALID                  smallint null, ");
            sbScript.Append("    VR_DS_PRODUCT_NO       nvarchar(15) null, ");
            sbScript.Append("    VR_DS_PRODUCT          nvarchar(40) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE STO_CUSTOMER_BALANCE ");
            sbScript.Append("  ( ");
            // Both ids are NOT NULL. Full data mode keys ID_CUSTOMER_BALANCE and indexes
            // ID_CUSTOMER.
            sbScript.Append("    ID_CUSTOMER_BALANCE    int NOT NULL, ");
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    DT_COUNTING            datetime null, ");
            sbScript.Append("    VR_FL_SENT             smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE STO_CUSTOMER_BALANCE_DETAIL ");
            sbScript.Append("  ( ");
            // All four id columns are NOT NULL, so a shelf quantity row needs its header, its
            // product and its unit.
            sbScript.Append("    ID_CUSTOMER_BALANCE_DETAIL    int NOT NULL, ");
            sbScript.Append("    ID_CUSTOMER_BALANCE           int NOT NULL, ");
            sbScript.Append("    ID_PRODUCT                    int NOT NULL, ");
            sbScript.Append("    ID_UNIT                       int NOT NULL, ");
            sbScript.Append("    MT_SHELF_QUANTITY             numeric(10,3) null, ");
            sbScript.Append("    VALID                         smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE SUR_ANSWER ");
            sbScript.Append("  ( ");
            // Answers link to a question through ID_QUESTION. This table has no index in either
            // transfer mode.
            sbScript.Append("    ID_ANSWER              int NOT NULL, ");
            sbScript.Append("    ID_QUESTION            int null, ");
            sbScript.Append("    DS_ANSWER              nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE SUR_SURVEY ");
            sbScript.Append("  ( ");
            sbScript.Append("    ID_SURVEY              int NOT NULL, ");
            sbScript.Append("    DS_SURVEY              nvarchar(50) null, ");
            sbScript.Append("    DT_VALID_FROM          datetime null, ");
            sbScript.Append("    DT_VALID_TO            datetime null, ");
            sbScript.Append("    ID_TARGET              smallint null, ");
            sbScript.Append("    ID_PERIOD              smallint null, ");
            sbScript.Append("    MT_FREQUENCY           smallint null, ");
            sbScript.Append("    MT_ORDER               smallint null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE SUR_SURVEY_QUESTION ");
            sbScript.Append("  ( ");
            // No column here is NOT NULL. In full data mode the rows are indexed on ID_SURVEY, and
            // MT_MIN and MT_MAX are ints next to the smallint MT_LENGTH.
            sbScript.Append("    ID_SURVEY              int null, ");
            sbScript.Append("    ID_QUESTION            int null, ");
            sbScript.Append("    DS_QUESTION            nvarchar(100) null, ");
            sbScript.Append("    ID_ANSWER_TYPE         smallint null, ");
            sbScript.Append("    MT_LENGTH              smallint null, ");
            sbScript.Append("    MT_MIN                 int null, ");
            sbScript.Append("    MT_MAX                 int null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE SUR_SURVEY_DATA ");
            sbScript.Append("  ( ");
            // A response can be stored as ID_ANSWER, as DS_ANSWER text, or as the int MT_ANSWER,
            // all nullable. In full data mode ID_SURVEY_DATA becomes PK_SUR_SURVEY_DATA.
            sbScript.Append("    ID_SURVEY_DATA         int NOT NULL, ");
            sbScript.Append("    ID_SURVEY              int null, ");
            sbScript.Append("    ID_CUSTOMER            int null, ");
            sbScript.Append("    ID_QUESTION            int null, ");
            sbScript.Append("    ID_ANSWER              int null, ");
            sbScript.Append("    DS_ANSWER              nvarchar(100) null, ");
            sbScript.Append("    MT_ANSWER              int null, ");
            sbScript.Append("    DT_ANSWERED            datetime null, ");
            sbScript.Append("    VALID                  smallint null, ");
            sbScript.Append("    VR_FL_SENT             smallint  DEFAULT 0 ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE SUR_ANSWERED_SURVEY ");
            sbScript.Append("  ( ");
            // ID_CUSTOMER is NOT NULL and, in full data mode, indexed by IDX_SUR_ANSWERED_SURVEY.
            sbScript.Append("    ID_CUSTOMER            int NOT NULL, ");
            sbScript.Append("    DS_ANSWERED_SURVEY     nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE DSD_KAM_ACTION ");
            sbScript.Append("  ( ");
            // Both ids are NOT NULL. Neither DSD table is keyed or indexed in either transfer
            // mode.
            sbScript.Append("    ID_ACTION            int NOT NULL, ");
            sbScript.Append("    ID_KAM               int NOT NULL, ");
            sbScript.Append("    DS_ACTION            nvarchar(100) null ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            sbScript.Length = 0;
            sbScript.Append("  CREATE TABLE DSD_VISIT_ACTION ");
            sbScript.Append("  ( ");
            // The route, customer and action ids are NOT NULL, while the date, VALID and FL_ACTION
            // may be null.
            sbScript.Append("    ID_VISIT_ACTION            int NOT NULL, ");
            sbScript.Append("    ID_ROUTE                   int NOT NULL, ");
            sbScript.Append("    DT_VISIT                   datetime NULL, ");
            sbScript.Append("    ID_CUSTOMER                int NOT NULL, ");
            sbScript.Append("    ID_ACTION                  int NOT NULL, ");
            sbScript.Append("    VALID                      smallint NULL, ");
            sbScript.Append("    FL_ACTION                  smallint NULL ");
            sbScript.Append("  ) ");
            scripts.Add(sbScript.ToString());

            // The index statement that follows is a literal added directly to the list, so it does
            // not depend on this reset.
            sbScript.Length = 0;
            // This is the only index built during table creation. A later CreateIndex run that
            // adds another index under the same name on this table would collide with it.
            scripts.Add(" CREATE INDEX IDX_PRD_PRODUCT_UNIT ON PRD_PRODUCT_UNIT (ID_PRODUCT, ID_UNIT) ");

            // The returned list holds one statement per entry. Its last entry needs
            // PRD_PRODUCT_UNIT, which is created earlier in the same list.
            return scripts;
        }

        /// <summary>
        /// Adds keys and indexes after a transfer. Full data rebuilds them on most transfer tables,
        /// and any other mode touches only the few tables listed in the else branch. Each statement
        /// must name a table that exists, because RunScripts stops at the first failure and skips
        /// the rest.
        /// </summary>
        private static List<string> CreateIndexScripts()
        {
            List<string> scripts = new List<string>();

            // Any value other than RetrieveFullData, including the default 0 of an unset field,
            // takes the else branch.
            if (TransferMode == TransferModes.RetrieveFullData)
            {
                // Within each table, the key is added before its secondary indexes. A failure on
                // the key therefore also skips that table's indexes and every table after it.
                scripts.Add("ALTER TABLE ACC_CUSTOMER_BALANCE ADD CONSTRAINT PK_ACC_CUSTOMER_BALANCE PRIMARY KEY (ID_CUSTOMER)");
                scripts.Add("ALTER TABLE ACC_TRANSACTION ADD CONSTRAINT PK_ACC_TRANSACTION PRIMARY KEY (ID_TRANSACTION)");
                scripts.Add("CREATE INDEX IDX_ACC_TRANSACTION ON ACC_TRANSACTION (ID_CUSTOMER_BRANCH)");
                scripts.Add("CREATE INDEX IDX_ACC_CUSTOMER_BALANCE ON ACC_CUSTOMER_BALANCE (ID_CUSTOMER)");

                // CUS_VEHICLE_KM gets its key here and again in the else branch, so it is keyed
                // whichever mode runs.
                scripts.Add("ALTER TABLE CUS_VEHICLE_KM ADD CONSTRAINT PK_CUS_VEHICLE_KM PRIMARY KEY (ID_VEHICLE_KM)");
                scripts.Add("ALTER TABLE CUS_CUSTOMER ADD CONSTRAINT PK_CUS_CUSTOMER PRIMARY KEY (ID_CUSTOMER)");
                scripts.Add("CREATE INDEX IDX_CUS_CUSTOMER_BARCODE ON CUS_CUSTOMER (DS_BARCODE)");
                scripts.Add("CREATE INDEX IDX_CUS_VISIT ON CUS_VISIT (ID_CUSTOMER)");

                scripts.Add("ALTER TABLE SUR_SURVEY_DATA ADD CONSTRAINT PK_SUR_SURVEY_DATA PRIMARY KEY (ID_SURVEY_DATA)");
                scripts.Add("CREATE INDEX IDX_SUR_SURVEY_QUESTION ON SUR_SURVEY_QUESTION (ID_SURVEY)");
                scripts.Add("CREATE INDEX IDX_SUR_ANSWERED_SURVEY ON SUR_ANSWERED_SURVEY (ID_CUSTOMER)");

                scripts.Add("CREATE INDEX IDX_HHT_CUSTOMER_SALES_STATISTICS ON HHT_CUSTOMER_SALES_STATISTICS (ID_CUSTOMER)");
                scripts.Add("CREATE INDEX IDX_HHT_CUSTOMER_VISIT_STATISTICS ON HHT_CUSTOMER_VISIT_STATISTICS (ID_CUSTOMER)");
                scripts.Add("ALTER TABLE HHT_MESSAGE ADD CONSTRAINT PK_HHT_MESSAGE PRIMARY KEY (ID_MESSAGE)");
                // ORD_ORDER_HEADER and ORD_ORDER_DETAIL get only secondary indexes here, because
                // their keys are declared inline when the tables are created.
                scripts.Add("CREATE INDEX IDX_ORD_ORDER_HEADER ON ORD_ORDER_HEADER (ID_CUSTOMER)");
                scripts.Add("CREATE INDEX IDX_ORD_ORDER_DETAIL ON ORD_ORDER_DETAIL (ID_ORDER)");
                scripts.Add("CREATE INDEX IDX_ORD_ORDER_DETAIL_PROMO ON ORD_ORDER_DETAIL_PROMO (ID_ORDER_DETAIL)");

                scripts.Add("ALTER TABLE ORD_WAYBILL_HEADER ADD CONSTRAINT PK_ORD_WAYBILL_HEADER PRIMARY KEY (ID_WAYBILL)");
                scripts.Add("CREATE INDEX IDX_ORD_WAYBILL_HEADER ON ORD_WAYBILL_HEADER (ID_ORDER)");
                scripts.Add("CREATE INDEX IDX_ORD_WAYBILL_DETAIL ON ORD_WAYBILL_DETAIL (ID_WAYBILL)");

                // The invoice group follows the waybill pattern: a key on the header id, an index
                // on ID_ORDER, and indexes on the parent id in the detail, promotion and bonus
                // tables.
                scripts.Add("ALTER TABLE ORD_INVOICE_HEADER ADD CONSTRAINT PK_ORD_INVOICE_HEADER PRIMARY KEY (ID_INVOICE)");
                scripts.Add("CREATE INDEX IDX_ORD_INVOICE_HEADER ON ORD_INVOICE_HEADER (ID_ORDER)");
                scripts.Add("CREATE INDEX IDX_ORD_INVOICE_DETAIL ON ORD_INVOICE_DETAIL (ID_INVOICE)");
                scripts.Add("CREATE INDEX IDX_ORD_INVOICE_DETAIL_PROMO ON ORD_INVOICE_DETAIL_PROMO (ID_INVOICE_DETAIL)");
                scripts.Add("CREATE INDEX IDX_ORD_INVOICE_BONUS ON ORD_INVOICE_BONUS (ID_INVOICE)");

                scripts.Add("CREATE INDEX IDX_POS_COUNTING ON POS_COUNTING (ID_CUSTOMER)");
                scripts.Add("ALTER TABLE POS_COUNTING ADD CONSTRAINT PK_POS_COUNTING PRIMARY KEY (ID_COUNTING)");
                scripts.Add("CREATE INDEX IDX_POS_COUNTING_DETAIL ON POS_COUNTING_DETAIL (ID_COUNTING)");
                // PRD_PRODUCT gets a key on ID_PRODUCT and two lookup indexes, one on the product
                // number and one on the name.
                scripts.Add("ALTER TABLE PRD_PRODUCT ADD CONSTRAINT PK_PRD_PRODUCT PRIMARY KEY (ID_PRODUCT)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_NO ON PRD_PRODUCT (DS_PRODUCT_NO)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_NAME ON PRD_PRODUCT (DS_PRODUCT)");
                scripts.Add("ALTER TABLE PRD_PRODUCT_UNIT ADD CONSTRAINT PK_PRD_PRODUCT_UNIT PRIMARY KEY (ID_PRODUCT_UNIT)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_UNIT ON PRD_PRODUCT_UNIT (ID_PRODUCT)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_GROUP_DETAIL ON PRD_PRODUCT_GROUP_DETAIL (ID_PRODUCT_GROUP)");

                scripts.Add("ALTER TABLE PRD_CHAIN_STORE_CODE ADD CONSTRAINT PK_PRD_CHAIN_STORE_CODE PRIMARY KEY (ID_CHAIN_STORE_CODE)");
                scripts.Add("CREATE INDEX IDX_PRD_CHAIN_STORE_CODE ON PRD_CHAIN_STORE_CODE (ID_PRODUCT)");
                scripts.Add("ALTER TABLE PRD_FAVORITE_DETAIL ADD CONSTRAINT PK_PRD_FAVORITE_DETAIL PRIMARY KEY (ID_FAVORITE_DETAIL)");
                scripts.Add("CREATE INDEX IDX_PRM_BONUS_BALANCE ON PRM_BONUS_BALANCE (ID_CUSTOMER)");
                // Each promotion table gets a key on its own id, and the rule, rule detail and
                // reward tables also get an index on ID_PROMOTION or ID_PROMOTION_RULE.
                scripts.Add("ALTER TABLE PRM_PROMOTION ADD CONSTRAINT PK_PRM_PROMOTION PRIMARY KEY (ID_PROMOTION)");
                scripts.Add("ALTER TABLE PRM_PROMOTION_RULE ADD CONSTRAINT PK_PRM_PROMOTION_RULE PRIMARY KEY (ID_PROMOTION_RULE)");
                scripts.Add("CREATE INDEX IDX_PRM_PROMOTION_RULE ON PRM_PROMOTION_RULE (ID_PROMOTION)");
                scripts.Add("ALTER TABLE PRM_PROMOTION_RULE_DETAIL ADD CONSTRAINT PK_PRM_PROMOTION_RULE_DETAIL PRIMARY KEY (ID_PROMOTION_RULE_DETAIL)");
                scripts.Add("CREATE INDEX IDX_PRM_PROMOTION_RULE_DETAIL ON PRM_PROMOTION_RULE_DETAIL (ID_PROMOTION_RULE)");
                scripts.Add("ALTER TABLE PRM_PROMOTION_REWARD ADD CONSTRAINT PK_PRM_PROMOTION_REWARD PRIMARY KEY (ID_PROMOTION_REWARD)");
                scripts.Add("CREATE INDEX IDX_PRM_PROMOTION_REWARD ON PRM_PROMOTION_REWARD (ID_PROMOTION_RULE)");
                // The STO tables get keys on their header and detail ids, plus indexes on
                // ID_COUNTING, ID_CUSTOMER and ID_CUSTOMER_BALANCE.
                scripts.Add("ALTER TABLE STO_COUNTING ADD CONSTRAINT PK_STO_COUNTING PRIMARY KEY (ID_COUNTING)");
                scripts.Add("CREATE INDEX IDX_STO_COUNTING_DETAIL ON STO_COUNTING_DETAIL (ID_COUNTING)");
                scripts.Add("ALTER TABLE STO_CUSTOMER_BALANCE ADD CONSTRAINT PK_STO_CUSTOMER_BALANCE PRIMARY KEY (ID_CUSTOMER_BALANCE)");
                scripts.Add("CREATE INDEX IDX_STO_CUSTOMER_BALANCE ON STO_CUSTOMER_BALANCE (ID_CUSTOMER)");
                scripts.Add("ALTER TABLE STO_CUSTOMER_BALANCE_DETAIL ADD CONSTRAINT PK_STO_CUSTOMER_BALANCE_DETAIL PRIMARY KEY (ID_CUSTOMER_BALANCE_DETAIL)");
                scripts.Add("CREATE INDEX IDX_STO_CUSTOMER_BALANCE_DETAIL ON STO_CUSTOMER_BALANCE_DETAIL (ID_CUSTOMER_BALANCE)");
                scripts.Add("CREATE INDEX IDX_STO_RECIPE_BALANCE ON STO_RECIPE_BALANCE (ID_PRODUCT)");
                // PRD_PRICE_LIST is indexed in both branches, each time on ID_PRICE_LIST_TYPE.
                scripts.Add("CREATE INDEX IDX_PRD_PRICE_LIST ON PRD_PRICE_LIST (ID_PRICE_LIST_TYPE)");
            }
            else
            {
                scripts.Add("CREATE INDEX IDX_ACC_BOND ON ACC_BOND (ID_CUSTOMER)");

                // Five of this branch's six statements also appear in the full list: the keys on
                // CUS_VEHICLE_KM and PRD_PRODUCT_UNIT and three of the indexes.
                scripts.Add("ALTER TABLE CUS_VEHICLE_KM ADD CONSTRAINT PK_CUS_VEHICLE_KM PRIMARY KEY (ID_VEHICLE_KM)");

                scripts.Add("ALTER TABLE PRD_PRODUCT_UNIT ADD CONSTRAINT PK_PRD_PRODUCT_UNIT PRIMARY KEY (ID_PRODUCT_UNIT)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_UNIT ON PRD_PRODUCT_UNIT (ID_PRODUCT)");
                scripts.Add("CREATE INDEX IDX_PRD_PRODUCT_GROUP_DETAIL ON PRD_PRODUCT_GROUP_DETAIL (ID_PRODUCT_GROUP)");
                scripts.Add("CREATE INDEX IDX_PRD_PRICE_LIST ON PRD_PRICE_LIST (ID_PRICE_LIST_TYPE)");
            }

            return scripts;
        }

        /// <summary>
        /// Removes the keys and indexes made by CreateIndexScripts before a transfer. Each list
        /// mirrors the create list for the same TransferMode, so change both together. The first
        /// statement that fails, for example on an object that is already gone, stops the rest.
        /// </summary>
        private static List<string> DropIndexScripts()
        {
            List<string> scripts = new List<string>();

            // Must test the same mode as the create list did. Otherwise the drops will name
            // objects the create step never made.
            if (TransferMode == TransferModes.RetrieveFullData)
            {
                // Each drop uses the exact key or index name that CreateIndexScripts assigned.
                // Renaming an object in one list means renaming it in the other.
                scripts.Add("ALTER TABLE ACC_CUSTOMER_BALANCE DROP CONSTRAINT PK_ACC_CUSTOMER_BALANCE");
                scripts.Add("ALTER TABLE ACC_TRANSACTION DROP CONSTRAINT PK_ACC_TRANSACTION");
                scripts.Add("DROP INDEX ACC_TRANSACTION.IDX_ACC_TRANSACTION");
                scripts.Add("DROP INDEX ACC_CUSTOMER_BALANCE.IDX_ACC_CUSTOMER_BALANCE");

                // Drops follow the create order table by table rather than reversing it. A failure
                // partway leaves the earlier groups dropped and the later ones still in place.
                scripts.Add("ALTER TABLE CUS_VEHICLE_KM DROP CONSTRAINT PK_CUS_VEHICLE_KM");
                scripts.Add("ALTER TABLE CUS_CUSTOMER DROP CONSTRAINT PK_CUS_CUSTOMER");
                scripts.Add("DROP INDEX CUS_CUSTOMER.IDX_CUS_CUSTOMER_BARCODE");
                scripts.Add("DROP INDEX CUS_VISIT.IDX_CUS_VISIT");

                scripts.Add("ALTER TABLE SUR_SURVEY_DATA DROP CONSTRAINT PK_SUR_SURVEY_DATA");
                scripts.Add("DROP INDEX SUR_SURVEY_QUESTION.IDX_SUR_SURVEY_QUESTION");
                scripts.Add("DROP INDEX SUR_ANSWERED_SURVEY.IDX_SUR_ANSWERED_SURVEY");

                scripts.Add("DROP INDEX HHT_CUSTOMER_SALES_STATISTICS.IDX_HHT_CUSTOMER_SALES_STATISTICS");
                scripts.Add("DROP INDEX HHT_CUSTOMER_VISIT_STATISTICS.IDX_HHT_CUSTOMER_VISIT_STATISTICS");
                scripts.Add("ALTER TABLE HHT_MESSAGE DROP CONSTRAINT PK_HHT_MESSAGE");
                // The order tables have only index drops here, since their inline keys were never
                // added by CreateIndexScripts.
                scripts.Add("DROP INDEX ORD_ORDER_HEADER.IDX_ORD_ORDER_HEADER");
                scripts.Add("DROP INDEX ORD_ORDER_DETAIL.IDX_ORD_ORDER_DETAIL");
                scripts.Add("DROP INDEX ORD_ORDER_DETAIL_PROMO.IDX_ORD_ORDER_DETAIL_PROMO");

                scripts.Add("ALTER TABLE ORD_WAYBILL_HEADER DROP CONSTRAINT PK_ORD_WAYBILL_HEADER");
                scripts.Add("DROP INDEX ORD_WAYBILL_HEADER.IDX_ORD_WAYBILL_HEADER");
                scripts.Add("DROP INDEX ORD_WAYBILL_DETAIL.IDX_ORD_WAYBILL_DETAIL");

                scripts.Add("ALTER TABLE ORD_INVOICE_HEADER DROP CONSTRAINT PK_ORD_INVOICE_HEADER");
                scripts.Add("DROP INDEX ORD_INVOICE_HEADER.IDX_ORD_INVOICE_HEADER");
                scripts.Add("DROP INDEX ORD_INVOICE_DETAIL.IDX_ORD_INVOICE_DETAIL");
                scripts.Add("DROP INDEX ORD_INVOICE_DETAIL_PROMO.IDX_ORD_INVOICE_DETAIL_PROMO");
                scripts.Add("DROP INDEX ORD_INVOICE_BONUS.IDX_ORD_INVOICE_BONUS");

                scripts.Add("ALTER TABLE POS_COUNTING DROP CONSTRAINT PK_POS_COUNTING");
                scripts.Add("DROP INDEX POS_COUNTING.IDX_POS_COUNTING");
                scripts.Add("DROP INDEX POS_COUNTING_DETAIL.IDX_POS_COUNTING_DETAIL");
                scripts.Add("ALTER TABLE PRD_PRODUCT DROP CONSTRAINT PK_PRD_PRODUCT");
                scripts.Add("DROP INDEX PRD_PRODUCT.IDX_PRD_PRODUCT_NO");
                scripts.Add("DROP INDEX PRD_PRODUCT.IDX_PRD_PRODUCT_NAME");
                scripts.Add("ALTER TABLE PRD_PRODUCT_UNIT DROP CONSTRAINT PK_PRD_PRODUCT_UNIT");
                scripts.Add("DROP INDEX PRD_PRODUCT_UNIT.IDX_PRD_PRODUCT_UNIT");
                scripts.Add("DROP INDEX PRD_PRODUCT_GROUP_DETAIL.IDX_PRD_PRODUCT_GROUP_DETAIL");
                scripts.Add("ALTER TABLE PRD_CHAIN_STORE_CODE DROP CONSTRAINT PK_PRD_CHAIN_STORE_CODE");
                scripts.Add("DROP INDEX PRD_CHAIN_STORE_CODE.IDX_PRD_CHAIN_STORE_CODE");
                scripts.Add("ALTER TABLE PRD_FAVORITE_DETAIL DROP CONSTRAINT PK_PRD_FAVORITE_DETAIL");
                scripts.Add("DROP INDEX PRM_BONUS_BALANCE.IDX_PRM_BONUS_BALANCE");
                scripts.Add("ALTER TABLE PRM_PROMOTION DROP CONSTRAINT PK_PRM_PROMOTION");
                scripts.Add("ALTER TABLE PRM_PROMOTION_RULE DROP CONSTRAINT PK_PRM_PROMOTION_RULE");
                scripts.Add("DROP INDEX PRM_PROMOTION_RULE.IDX_PRM_PROMOTION_RULE");
                scripts.Add("ALTER TABLE PRM_PROMOTION_RULE_DETAIL DROP CONSTRAINT PK_PRM_PROMOTION_RULE_DETAIL");
                scripts.Add("DROP INDEX PRM_PROMOTION_RULE_DETAIL.IDX_PRM_PROMOTION_RULE_DETAIL");
                scripts.Add("ALTER TABLE PRM_PROMOTION_REWARD DROP CONSTRAINT PK_PRM_PROMOTION_REWARD");
                scripts.Add("DROP INDEX PRM_PROMOTION_REWARD.IDX_PRM_PROMOTION_REWARD");
                scripts.Add("ALTER TABLE STO_COUNTING DROP CONSTRAINT PK_STO_COUNTING");
                scripts.Add("DROP INDEX STO_COUNTING_DETAIL.IDX_STO_COUNTING_DETAIL");
                scripts.Add("ALTER TABLE STO_CUSTOMER_BALANCE DROP CONSTRAINT PK_STO_CUSTOMER_BALANCE");
                scripts.Add("DROP INDEX STO_CUSTOMER_BALANCE.IDX_STO_CUSTOMER_BALANCE");
                scripts.Add("ALTER TABLE STO_CUSTOMER_BALANCE_DETAIL DROP CONSTRAINT PK_STO_CUSTOMER_BALANCE_DETAIL");
                scripts.Add("DROP INDEX STO_CUSTOMER_BALANCE_DETAIL.IDX_STO_CUSTOMER_BALANCE_DETAIL");
                scripts.Add("DROP INDEX STO_RECIPE_BALANCE.IDX_STO_RECIPE_BALANCE");
                // PRD_PRICE_LIST's index is dropped in both branches, mirroring the two create
                // lists.
                scripts.Add("DROP INDEX PRD_PRICE_LIST.IDX_PRD_PRICE_LIST");
            }
            else
            {
                scripts.Add("DROP INDEX ACC_BOND.IDX_ACC_BOND");
                // The else branch drops, in the same order, the objects the create list's else
                // branch adds.
                scripts.Add("ALTER TABLE CUS_VEHICLE_KM DROP CONSTRAINT PK_CUS_VEHICLE_KM");

                scripts.Add("ALTER TABLE PRD_PRODUCT_UNIT DROP CONSTRAINT PK_PRD_PRODUCT_UNIT");
                scripts.Add("DROP INDEX PRD_PRODUCT_UNIT.IDX_PRD_PRODUCT_UNIT");
                scripts.Add("DROP INDEX PRD_PRODUCT_GROUP_DETAIL.IDX_PRD_PRODUCT_GROUP_DETAIL");
                scripts.Add("DROP INDEX PRD_PRICE_LIST.IDX_PRD_PRICE_LIST");
            }

            return scripts;
        }

        /// <summary>
        /// Deletes the database file and recreates an empty schema with its seed settings, then
        /// reloads the caches from it. If no file exists, it does nothing and still returns true.
        /// </summary>
        public static bool ClearExistingDatabase()
        {
            bool success = true;

            // The existence check uses the same SfaDb.DbFilePath as Create and CreateDatabase, so
            // all three act on one file.
            if (File.Exists(SfaDb.DbFilePath))
            {
                // The connection has to be closed before the delete, so that the file is not held
                // open while it is removed.
                SfaDb.CloseConnection();

                // Exceptions from the delete are not caught here, so they reach the caller.
                File.Delete(SfaDb.DbFilePath);

                // After the delete Create finds no file, so it makes a fresh empty one. Create
                // also clears ErrorMessage, so a message from an earlier call does not survive a
                // successful rebuild.
                if (SfaDbCreator.Create())
                {
                    // Reopened on the new file before the scripts run, because RunScripts executes
                    // through SfaDb.
                    SfaDb.OpenConnection();

                    // If a CREATE statement fails, the tables made before it stay in the new file,
                    // no cache is reloaded, and ErrorMessage holds the message from RunScripts.
                    if (SfaDbCreator.RunScripts(SfaDbCreator.ScriptTypes.CreateTable))
                    {
                        // Global state and both caches are cleared before reloading, so no values
                        // from the deleted database survive.
                        UIFacade.ClearGlobalProperties();

                        // Both caches are cleared in place rather than replaced, so any code still
                        // holding these Hashtables sees them empty. CreateDatabase instead assigns
                        // new Hashtables.
                        Utils.SfaMappingTableCache.Clear();
                        Utils.SfaCache.Clear();

                        // Loaded only after the tables and seed rows exist, because both loads
                        // read from them.
                        APP.MappingTable.LoadCache(true);
                        // The parameter cache loads after the mapping cache, the same order used
                        // on CreateDatabase's new-file path.
                        APP.Parameter.LoadCache();

                        // Set only on full success. On failure, the flag keeps whatever value it
                        // had before.
                        UIFacade.DbJustCreated = true;
                    }
                    else
                    {
                        // RunScripts failed. The connection opened above stays open on the partly
                        // built file, and the caches keep whatever they held.
                        success = false;
                    }
                }
                else
                {
                    // Create returned false, so no connection was reopened and ErrorMessage holds
                    // Create's message. The old file is already deleted at this point.
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Startup entry point. It opens an existing database and warms its caches, or builds a new
        /// one when the file is missing. Any exception is caught into ErrorMessage and turns the
        /// result into false.
        /// </summary>
        public static bool CreateDatabase()
        {
            // Cleared before the try, so a clean run leaves the message empty, and any step that
            // throws sets it in the catch below.
            ErrorMessage = string.Empty;
            bool success = true;

            try
            {
                // New cache tables are assigned before any load, so the loads below fill empty
                // tables.
                Utils.SfaCache = new Hashtable();
                Utils.SfaMappingTableCache = new Hashtable();

                // Only the file's existence decides the branch. An existing file is opened as it
                // is and no create script runs against it, even if it is empty.
                if (File.Exists(SfaDb.DbFilePath))
                {
                    SfaDb.OpenConnection();
                    // An existing file is opened with LoadCache(false), and a new file with
                    // LoadCache(true) after the create scripts.
                    APP.MappingTable.LoadCache(false);
                    // Called after the mapping cache load and before the flag is read from
                    // APP.Parameter.
                    Utils.ProActiveCache();
                    // For an existing file, the flag comes from the stored parameter rather than
                    // from this run.
                    UIFacade.DbJustCreated = APP.Parameter.IsDbJustCreated;
                }
                else
                {
                    // Set before the file and schema are made, so it stays true even when a later
                    // step fails.
                    UIFacade.DbJustCreated = true;

                    if (SfaDbCreator.Create())
                    {
                        SfaDb.OpenConnection();

                        // This is the same create sequence as ClearExistingDatabase, without the
                        // delete and the cache clears, because the caches were replaced with new
                        // Hashtables at the top.
                        if (SfaDbCreator.RunScripts(SfaDbCreator.ScriptTypes.CreateTable))
                        {
                            APP.MappingTable.LoadCache(true);
                            APP.Parameter.LoadCache();
                        }
                        else
                        {
                            // RunScripts failed. ErrorMessage holds its message, and the
                            // connection opened above stays open.
                            success = false;
                        }
                    }
                    else
                    {
                        // Create failed, so no connection was opened and ErrorMessage carries
                        // Create's message.
                        success = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions from OpenConnection, the cache loads or ProActiveCache land here.
                // Errors from the SQL statements do not, because RunScripts catches them itself.
                ErrorMessage = ex.Message;
                success = false;
            }

            return success;
        }

    }
}
