/*
 * Loads one customer's row from ACC_CUSTOMER_BALANCE and derives credit figures from it. The id
 * constructor reads the first matching row, or calls Initialize(null) when no row exists or the id
 * is null. MtBalance is debit minus credit. MtUsedCredit and MtRemainingCredit then widen that
 * balance with MtOpenBond and MtOpenCheque, depending on the customer's risk type.
 */
using System;
using Mono.Data.Sqlite;
using System.Data.Common;
using MobileLibrary;
using System.Data;
using CUS;

namespace ACC
{
    [Serializable]
    public class CustomerBalance : CyrivexDbObject
    {
        #region Static Interface (Constructores)

        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
        }

        public decimal MtDebit
        {
            get { return this["MtDebit"].ToDecimal(); }
            set { this["MtDebit"] = value; }
        }

        public decimal MtCredit
        {
            get { return this["MtCredit"].ToDecimal(); }
            set { this["MtCredit"] = value; }
        }

        public decimal MtOverduedAmount
        {
            get { return this["MtOverduedAmount"].ToDecimal(); }
        }
        #endregion

        #region Instantiation

        public static CustomerBalance GetInstance(int? idCustomer)
        {
            return new CustomerBalance(idCustomer);
        }
        #endregion

        #region Constructors

        private CustomerBalance(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private CustomerBalance(int? idCustomer)
        {
            if (idCustomer != null)
                this.RetriveByCustomer(idCustomer.Value);
            else
                this.Initialize(null);
        }


        /// <summary>
        /// Reads only the first row, so further rows with the same customer id are ignored. A
        /// missing row falls back to Initialize(null), just as a null id does.
        /// </summary>
        private void RetriveByCustomer(int idCustomer)
        {
            SqliteCommand command = SfaDb.GetSqlStringCommand(
                "SELECT * FROM ACC_CUSTOMER_BALANCE WHERE ID_CUSTOMER = @ID_CUSTOMER"
            );

            SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);

            using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    this.Initialize(reader);
                }
                else
                    this.Initialize(null);
            }
        }

        #endregion

        // PUBLIC INTERFACE
        
        // Balance calculations
        public decimal MtBalance
        {
            // Positive when the customer owes: MtDebit 500 and MtCredit 200 give 300.
            get { return this.MtDebit - this.MtCredit; }
        }

        public decimal MtOpenBond
        {
            get { return 0; }
            set {  }
        }

        public decimal MtOpenCheque
        {
            get { return 0; }
            set {  }
        }

        public short MtChequeBondPaymentDue
        {
            get { return 0; }
        }

        /// <summary>
        /// Calculates the used credit, adding the open cheques/bonds according to the risk type
        /// </summary>
        public decimal MtUsedCredit(Customer.RiskTypes riskType)
        {
            // Adds the open amounts named by the risk type to the balance. Any risk type not
            // listed in the switch leaves the plain balance. With a balance of 300,
            // Balance_Cheque_Bond returns 300 + MtOpenBond + MtOpenCheque.
            decimal balance = this.MtBalance;
            switch (riskType)
            {
                case Customer.RiskTypes.Balance_Bond:
                    balance += this.MtOpenBond; break;
                case Customer.RiskTypes.Balance_Cheque:
                    balance += this.MtOpenCheque; break;
                case Customer.RiskTypes.Balance_Cheque_Bond:
                    balance += this.MtOpenBond + this.MtOpenCheque; break;
            }
            return balance;
        }

        /// <summary>
        /// Calculates the remaining credit, subtracting the open cheques/bonds according to the risk type
        /// </summary>
        public decimal MtRemainingCredit(decimal _riskLimit, Customer.RiskTypes riskType)
        {
            // Mirror of MtUsedCredit. With a limit of 1000 and a balance of 300 the start is 700,
            // and then the open amounts for the risk type are subtracted. The result therefore
            // equals the limit minus MtUsedCredit for the same risk type, and it goes negative
            // once usage exceeds the limit.
            decimal balance = _riskLimit - this.MtBalance;
            switch (riskType)
            {
                case Customer.RiskTypes.Balance_Bond:
                    balance -= this.MtOpenBond; break;
                case Customer.RiskTypes.Balance_Cheque:
                    balance -= this.MtOpenCheque; break;
                case Customer.RiskTypes.Balance_Cheque_Bond:
                    balance -= this.MtOpenBond + this.MtOpenCheque; break;
            }
            return balance;
        }
    }
}
