using System;

namespace STO
{
    /// <summary>
    /// One product line of a stock movement, its quantity in the product's small unit.
    /// </summary>
    public class TransactionDetail
    {
        public int IdProduct;
        public string DsProduct;
        public StockTypes IdStockType;
        public decimal MtQuantitySmall;
    }
}
