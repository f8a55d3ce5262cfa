// Ids of the local reports, in the order ReportName.RetrieveAll lists them.
namespace REP
{
    public enum ReportNames
    {
        None = 0,
        SummaryOfDay = 1,
        Order = 2,
        Sales = 3,
        Collection = 4,
        StockBalance = 5,
        CustomerBalance = 6,
        PriceList = 7,
        PromotionList = 8,
        Returns = 9,
        ChainDelivery = 10
    }
}
