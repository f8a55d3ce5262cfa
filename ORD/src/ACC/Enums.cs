// Fixed ids of the accounting records, as stored in their ID_ columns.
namespace ACC
{
    /// <summary>
    /// The ids of PaymentType.RetrieveAll.
    /// </summary>
    public enum PaymentTypes
    {
        Cash = 1,
        CreditCard = 2,
        Cheque = 3,
        Bond = 4
    }

    public enum TransactionTypes
    {
        Sales = 1,
        Collection = 2
    }

    public enum TransactionStatuses
    {
        Posted = 1
    }

    public enum ChequeStatuses
    {
    }
}
