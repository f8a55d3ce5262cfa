using System;

namespace HHT
{
    /// <summary>
    /// Value of UIFacade.CustomerCategoryBasedStatistics, the customer's statistics of one
    /// category keyed by the category id.
    /// </summary>
    public class ProductStatisticsDictionaryValue
    {
    }
}
