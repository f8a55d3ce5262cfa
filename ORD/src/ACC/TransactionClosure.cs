/*
 * Reads rows of ACC_TRANSACTION_CLOSURE. Each row links a transaction to a child transaction and
 * an invoice identifier, and carries an amount, a remaining amount, a creation time and a validity
 * flag. Both list queries return only rows with VALID = 1, filtered either optionally by
 * transaction or by invoice. Single rows are built through GetInstance, which looks up by primary
 * key through the base GetIt, or builds an empty object when the key is null.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data.Common;
using MobileLibrary;
using System.Data;

namespace ACC
{
    [Serializable]
    public class TransactionClosure : CyrivexDbObject
    {
        // PROPERTIES
        public int? IdPk
        {
            get { return this["IdPk"].ToNullable<int>(); }
            set { this["IdPk"] = value; }
        }
        public int? IdTransaction
        {
            get { return this["IdTransaction"].ToNullable<int>(); }
            set { this["IdTransaction"] = value; }
        }
        public int? IdTransactionChild
        {
            get { return this["IdTransactionChild"].ToNullable<int>(); }
            set { this["IdTransactionChild"] = value; }
        }
        public int? IdInvoicePocket
        {
            // The property name and the stored key differ: IdInvoicePocket reads and writes the
            // VrIdInvoicePocket key. The column that RetrieveByIdInvoice filters on is
            // VR_ID_INVOICE_POCKET.
            get { return this["VrIdInvoicePocket"].ToNullable<int>(); }
            set { this["VrIdInvoicePocket"] = value; }
        }
        public decimal? MtAmount
        {
            get { return this["MtAmount"].ToNullable<decimal>(); }
            set { this["MtAmount"] = value; }
        }
        public decimal? MtLeft
        {
            get { return this["MtLeft"].ToNullable<decimal>(); }
            set { this["MtLeft"] = value; }
        }
        public DateTime? DtCreated
        {
            get { return this["DtCreated"].ToNullable<DateTime>(); }
            set { this["DtCreated"] = value; }
        }
        public bool Valid
        {
            get { return this["Valid"].ToBoolean(); }
            // Stored as 1 or 0 rather than as a bool, which is the same form the queries compare
            // against with VALID = 1.
            set { this["Valid"] = value==true?1:0; }
        }

        #region Static Interface (Instantiation)
        public static List<TransactionClosure> RetrieveAll(int? idTransaction = null)
        {
            List<TransactionClosure> result = new List<TransactionClosure>();

            // The command starts with empty text because the SQL is only known once the optional
            // filter is decided. CommandText must be assigned before ExecuteReader runs.
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(""))
            {
                String SQL="SELECT * FROM ACC_TRANSACTION_CLOSURE WHERE VALID = 1 ";
                // With null, the list holds every valid closure. With a value such as 42, the
                // WHERE becomes VALID = 1 AND ID_TRANSACTION = @ID_TRANSACTION and the parameter
                // is bound to 42. The parameter is added only in this branch, so the SQL text and
                // the parameters stay in step.
                if(idTransaction.HasValue){
                    SQL+=" AND ID_TRANSACTION = @ID_TRANSACTION";
                    SfaDb.AddInParameter(command, "ID_TRANSACTION", DbType.Int32,idTransaction);
                }
                command.CommandText=SQL;

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        result.Add(new TransactionClosure(reader));
                    }
                }
            }

            return result;
        }
        public static TransactionClosure GetInstance(int? idPK)
        {
            return new TransactionClosure(idPK);
        }
        private TransactionClosure(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// The argument is used as the primary key in GetIt.
        /// </summary>
        private TransactionClosure(int? idPK)
        {
            if (idPK != null)
                this.GetIt(idPK);
            else
                this.Initialize(null);
        }

        #endregion

        // PUBLIC INTERFACE
        /// <summary>
        /// obtiene los cierres para un pocket en particular
        /// </summary>
        public static List<TransactionClosure> RetrieveByIdInvoice(int idInvoicePocket)
        {
            List<TransactionClosure> result = new List<TransactionClosure>();

            using (SqliteCommand command = SfaDb.GetSqlStringCommand(
             "SELECT * FROM ACC_TRANSACTION_CLOSURE WHERE VR_ID_INVOICE_POCKET = @id_invoice_pocket and VALID =1"
             ))
            {

                // Binds the invoice identifier for the @id_invoice_pocket placeholder. Only valid
                // closures of that invoice are returned, and an invoice with none gives an empty
                // list.
                SfaDb.AddInParameter(command, "ID_INVOICE_POCKET", DbType.Int32, idInvoicePocket);

                using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        result.Add(new TransactionClosure(reader));
                    }
                }
            }

            return result;
        }

    }
}
