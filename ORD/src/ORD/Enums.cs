// Fixed ids of the order, invoice and waybill documents, as stored in their ID_ columns.
namespace ORD
{
    /// <summary>
    /// Order and order line status. Saved is the name the order screen uses for an open order.
    /// Cancelled is 5, the status the order queries leave out.
    /// </summary>
    public enum OrderStatuses
    {
        Open = 1,
        Saved = Open,
        Invoiced = 2,
        WayBilled = 3,
        Shipped = 4,
        Cancelled = 5,
        PartiallyShipped = 6
    }

    /// <summary>
    /// Order line type. Sales and FreeProductFromPromotion are the order screen's names for
    /// Normal and FreeOfCharge lines.
    /// </summary>
    public enum OrderDetailTypes
    {
        Normal = 1,
        Sales = Normal,
        FreeOfCharge = 2,
        FreeProductFromPromotion = FreeOfCharge,
        ProductReturn = 3,
        OnetoOneReturn = 4
    }

    public enum InvoiceStatuses
    {
        Invoiced = 1,
        Cancelled = 2
    }

    public enum InvoiceTypes
    {
        Sales = 1,
        ReturnReceived = 2
    }

    public enum WaybillStatuses
    {
        Waybilled = 1,
        Cancelled = 2
    }

    public enum WaybillTypes
    {
        ChainStore = 1
    }

    public enum DetailCancelReasons
    {
    }

    public enum ReturnReasons
    {
    }
}
