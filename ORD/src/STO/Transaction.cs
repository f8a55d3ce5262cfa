using System;
using System.Collections.Generic;

namespace STO
{
    /// <summary>
    /// A vehicle stock movement for Functions.BalanceUpdate: its lines are added to the stock when
    /// Valid is set and taken back when it is not. Errors collects the reasons of a failed update.
    /// </summary>
    public class Transaction
    {
        public List<TransactionDetail> Details = new List<TransactionDetail>();
        public List<string> Errors = new List<string>();
        public bool Valid;
    }
}
