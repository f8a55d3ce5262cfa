/*
 * Maps rows of the ACC_TRANSACTION table onto Transaction objects whose properties read and write
 * named entries in the base-class field dictionary. The static query methods return posted
 * transactions that are still flagged as unsent, either all of them or those for one customer, and
 * build one object per row through the private reader constructor. That constructor also keeps the
 * loaded credit and builds a display label. GetInstance either loads one row by id through the
 * base class or starts an empty, unsaved object. Saving goes through the base class, while
 * MarkAsPrinted and TotalCollectionByCustomer query the table directly and Closures loads related
 * closure records on first read.
 */
namespace ACC
{
    using System;
    using System.Collections.Generic;
    using APP;
    using MobileLibrary;
    using Mono.Data.Sqlite;
    using System.Data;
    using System.Collections;

    [Serializable]
    public class Transaction : CyrivexDbObject
    {
        /// <summary>
        /// Only the reader constructor fills this from data; an empty new instance sets it to 0,
        /// and an instance loaded by id keeps the default 0.
        /// </summary>
        private decimal _MtCreditOld;
        /// <summary>
        /// Built once in the reader constructor; it stays null for instances made through
        /// GetInstance.
        /// </summary>
        private string _DsTransaction;
        /// <summary>
        /// Null means not loaded yet; Closures fills it on first read.
        /// </summary>
        private List<TransactionClosure> _closures;

        #region Alanlar

        /// <summary>
        /// Each property goes through the base-class indexer with a fixed key, so the key must
        /// match a class-member name in the mapping, or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public int? IdTransaction
        {
            get { return (int?)this["IdTransaction"].ToNullable<int>(); }
            set { this["IdTransaction"] = value; }
        }

        public int? IdCustomer
        {
            get { return (int?)this["IdCustomer"].ToNullable<int>(); }
            set { this["IdCustomer"] = value; }
        }

        public int? IdCustomerBranch
        {
            get { return (int?)this["IdCustomerBranch"].ToNullable<int>(); }
            set { this["IdCustomerBranch"] = value; }
        }

        public int? IdRoute
        {
            get { return (int?)this["IdRoute"].ToNullable<int>(); }
            set { this["IdRoute"] = value; }
        }

        public DateTime? DtTransaction
        {
            get { return (DateTime?)this["DtTransaction"].ToNullable<DateTime>(); }
            set { this["DtTransaction"] = value; }
        }

        /// <summary>
        /// Unlike the id properties, this and IdTransactionStatus are non-nullable enums read back
        /// through ObjectToEnum.
        /// </summary>
        public TransactionTypes IdTransactionType
        {
            get { return this["IdTransactionType"].ObjectToEnum<TransactionTypes>(); }
            set { this["IdTransactionType"] = value; }
        }

        public int? IdTransactionBond
        {
            get { return (int?)this["IdTransactionBond"].ToNullable<int>(); }
            set { this["IdTransactionBond"] = value; }
        }

        public string DsDocSerial
        {
            get { return this["DsDocSerial"].ToString(); }
            set { this["DsDocSerial"] = value; }
        }

        public string DsDocSequence
        {
            get { return this["DsDocSequence"].ToString(); }
            set { this["DsDocSequence"] = value; }
        }

        public PaymentTypes? IdPaymentType
        {
            get { return (PaymentTypes?)this["IdPaymentType"].ToNullable<PaymentTypes>(); }
            set { this["IdPaymentType"] = value; }
        }

        public decimal? MtDebit
        {
            get { return (decimal?)((decimal?)this["MtDebit"].ToNullable<decimal>()); }
            set { this["MtDebit"] = value; }
        }

        public decimal? MtCredit
        {
            get { return (decimal?)((decimal?)this["MtCredit"].ToNullable<decimal>()); }
            set { this["MtCredit"] = value; }
        }

        public decimal? MtBalance
        {
            get { return (decimal?)((decimal?)this["MtBalance"].ToNullable<decimal>()); }
            set { this["MtBalance"] = value; }
        }

        public decimal? MtUnclosed
        {
            get { return (decimal?)((decimal?)this["MtUnclosed"].ToNullable<decimal>()); }
            set { this["MtUnclosed"] = value; }
        }

        public short? IdCurrency
        {
            get { return (short?)this["IdCurrency"].ToNullable<short>(); }
            set { this["IdCurrency"] = value; }
        }

        public decimal? MtExchangeRate
        {
            get { return (decimal?)this["MtExchangeRate"].ToNullable<decimal>(); }
            set { this["MtExchangeRate"] = value; }
        }

        public int? IdInvoice
        {
            get { return (int?)this["IdInvoice"].ToNullable<int>(); }
            set { this["IdInvoice"] = value; }
        }

        public DateTime? DtDue
        {
            get { return (DateTime?)this["DtDue"].ToNullable<DateTime>(); }
            set { this["DtDue"] = value; }
        }

        public string DsChequeNo
        {
            get { return this["DsChequeNo"].ToString(); }
            set { this["DsChequeNo"] = value; }
        }

        public short? IdBank
        {
            get { return (short?)this["IdBank"].ToNullable<short>(); }
            set { this["IdBank"] = value; }
        }

        public string DsBranch
        {
            get { return this["DsBranch"].ToString(); }
            set { this["DsBranch"] = value; }
        }

        public string DsAccountNo
        {
            get { return this["DsAccountNo"].ToString(); }
            set { this["DsAccountNo"] = value; }
        }

        public string DsPayrollNo
        {
            get { return this["DsPayrollNo"].ToString(); }
            set { this["DsPayrollNo"] = value; }
        }

        public ChequeStatuses? IdChequeStatus
        {
            get { return (ChequeStatuses?)this["IdChequeStatus"].ToNullable<ChequeStatuses>(); }
            set { this["IdChequeStatus"] = value; }
        }

        public DateTime? DtCreated
        {
            get { return (DateTime?)this["DtCreated"].ToNullable<DateTime>(); }
            set { this["DtCreated"] = value; }
        }

        public TransactionStatuses IdTransactionStatus
        {
            get { return this["IdTransactionStatus"].ObjectToEnum<TransactionStatuses>(); }
            set { this["IdTransactionStatus"] = value; }
        }

        /// <summary>
        /// Flags are stored as 1 or 0 rather than as bool, matching integer filters such as
        /// VR_FL_SENT = 0 in the queries below.
        /// </summary>
        public bool FlPrinted
        {
            get { return this["FlPrinted"].ToBoolean(); }
            set { this["FlPrinted"] = value ? 1 : 0; }
        }

        public bool FlSent
        {
            // Backed by the field key VrFlSent, not FlSent.
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }
        #endregion

        /// <summary>
        /// Returns every posted transaction still marked unsent, in the order the reader yields
        /// them; no matching rows gives an empty list.
        /// </summary>
        public static List<Transaction> RetrieveAll()
        {
            List<Transaction> retVal = new List<Transaction>();
            // The placeholder text passed here is replaced on the next line before the command
            // runs.
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select"))
            {
                // The status is inlined as its Int16 value rather than bound as a parameter.
                cmd.CommandText = "SELECT * FROM ACC_TRANSACTION WHERE VR_FL_SENT = 0 AND ID_TRANSACTION_STATUS = " + TransactionStatuses.Posted.ToInt16();
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        retVal.Add(new Transaction(reader));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// With an id this loads that row; with null it returns an object whose fields are empty
        /// and whose key is null, so a later Save inserts it.
        /// </summary>
        public static Transaction GetInstance(int? idTransaction)
        {
            return new Transaction(idTransaction);
        }

        private Transaction(SqliteDataReader reader)
        {
            // Initialize must run first, because DsPaymentType below reads IdPaymentType from the
            // fields it fills.
            this.Initialize(reader);
            _MtCreditOld = reader["MT_CREDIT"].ToDecimal();
            // The label is the short date, " - ", the payment-type label and the raw credit in
            // parentheses, so a credit of 150 ends in "(150)"; a DBNull DT_TRANSACTION makes
            // Convert.ToDateTime throw InvalidCastException.
            _DsTransaction = Convert.ToDateTime(reader["DT_TRANSACTION"]).ToShortDateString() + " - " + this.DsPaymentType + "(" + reader["MT_CREDIT"] + ")";
        }

        private Transaction(int? idTransaction)
        {
            if (idTransaction.HasValue == true)
            {
                // When no row has this id, GetIt falls back to empty fields, so the object behaves
                // like a new one.
                GetIt(idTransaction);
            }
            else
            {
                Initialize();
                _MtCreditOld = 0;
            }
        }

        /// <summary>
        /// CollectionInPanel sayfasında, müşteriye ait alınmamış ve bloke edilmemiş
        /// tahsilatları liste formatında getirip IEnumerable(List) olarak döner
        /// </summary>
        public static List<Transaction> RetrieveByCustomer(int idCustomer, bool flBondTransaction)
        {
            List<Transaction> retVal = new List<Transaction>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM ACC_TRANSACTION WHERE ID_CUSTOMER = @ID_CUSTOMER AND VR_FL_SENT = 0 AND ID_TRANSACTION_STATUS = " + TransactionStatuses.Posted.ToInt16()))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        // Bond filtering happens here rather than in SQL: with flBondTransaction
                        // true only rows that have an ID_TRANSACTION_BOND are kept, and with false
                        // only rows without one.
                        if (flBondTransaction == true && !object.ReferenceEquals(reader["ID_TRANSACTION_BOND"], DBNull.Value))
                        {
                            retVal.Add(new Transaction(reader));
                        }
                        else if (flBondTransaction == false && object.ReferenceEquals(reader["ID_TRANSACTION_BOND"], DBNull.Value))
                        {
                            retVal.Add(new Transaction(reader));
                        }                        
                    }
                }
            }
            // A blank transaction always goes first, so the list is never empty; two matching rows
            // give three items, the first with a null IdTransaction and a null DsTransaction.
            retVal.Insert(0, GetInstance(null));
            return retVal;
        }

        /// <summary>
        /// CollectionInPanel sayfasında tahsilat toplam yazısını gösterebilmek için.
        /// </summary>
        public static decimal TotalCollectionByCustomer(int idMainCustomer)
        {
            // coalesce turns the sum over no rows into 0 instead of NULL, so a customer with no
            // matching transactions yields 0.
            string cmdText = "select coalesce(sum(MT_CREDIT),0) from ACC_TRANSACTION where ID_CUSTOMER=@id_customer and ID_TRANSACTION_STATUS = " + TransactionStatuses.Posted.ToInt16() + " and VR_FL_SENT=0";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(cmdText))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idMainCustomer);
                decimal retVal = SfaDb.ExecuteScalar(cmd).ToDecimal();
                return retVal;
            }
        }

        public void MarkAsPrinted()
        {
            // Rows already flagged as printed cause no write.
            if (FlPrinted == false)
            {
                // Writes straight to the table, outside the base-class dirty-field save, and
                // leaves this instance's FlPrinted value as it was loaded.
                string cmdText = "update ACC_TRANSACTION set FL_PRINTED=1 where ID_TRANSACTION=@id_transaction";
                using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(cmdText))
                {
                    SfaDb.AddInParameter(cmd, "ID_TRANSACTION", DbType.Int32, IdTransaction);
                    SfaDb.ExecuteNonQuery(cmd);
                }
            }
        }

        public decimal MtCreditOld { get { return _MtCreditOld; } set { _MtCreditOld = value; } }
        public string DsPaymentType
        {
            get
            {
                if (IdPaymentType != null)
                {
                    // Maps each listed payment type to a short label; a null type or one without a
                    // case falls through to the empty string.
                    switch ((PaymentTypes)IdPaymentType)
                    {
                        case PaymentTypes.Cash:
                            return "Налич.";
                        case PaymentTypes.CreditCard:
                            return "Кр.карт";
                        case PaymentTypes.Cheque:
                            return "Чек";
                        case PaymentTypes.Bond:
                            return "Senet";
                        default:
                            break;
                    }
                }
                return "";
            }
        }
        public string DsTransaction { get { return _DsTransaction; } }

        public List<TransactionClosure> Closures
        {
            get 
            { 
                // Loaded once and then cached; assigning null through the setter makes the next
                // read load again.
                if(_closures == null)
                {
                    if (this.IdTransaction.HasValue)
                    {
                        // A saved transaction loads its closures by id; an unsaved one has no id
                        // to query with, so it gets an empty list.
                        _closures = TransactionClosure.RetrieveAll(this.IdTransaction);
                    }
                    else
                    {
                        _closures = new List<TransactionClosure>();
                    }
                }
                return _closures;
            }
            set { _closures = value; }
        }
    }
}
