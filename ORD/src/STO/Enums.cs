// Fixed ids of the stock types, as stored in ID_STOCK_TYPE.
namespace STO
{
    /// <summary>
    /// Normal and discarded (damaged) stock, kept apart in MT_STOCK and MT_STOCK_DISCARDED.
    /// </summary>
    public enum StockTypes
    {
        Normal = 1,
        Discarded = 2
    }
}
