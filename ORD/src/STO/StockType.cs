using System;
using System.Collections.Generic;

namespace STO
{
    /// <summary>
    /// Fixed stock type list built in code, not read from the database. The captions are those of
    /// the stock balance report.
    /// </summary>
    public class StockType
    {
        #region Fields

        private StockTypes _IdStockType;
        private String _DsStockType;

        #endregion Fields

        public StockTypes IdStockType
        {
            get { return _IdStockType; }
        }

        public String DsStockType
        {
            get { return _DsStockType; }
        }

        /// <summary>
        /// With addEmpty set, a blank entry with id 0 comes first.
        /// </summary>
        public static List<StockType> RetrieveAll(bool addEmpty)
        {
            List<StockType> retrieveStockType = new List<StockType>();
            if (addEmpty)
                retrieveStockType.Add(new StockType() { _DsStockType = "" });
            retrieveStockType.Add(new StockType() { _IdStockType = StockTypes.Normal, _DsStockType = "Обычные" });
            retrieveStockType.Add(new StockType() { _IdStockType = StockTypes.Discarded, _DsStockType = "Брак" });
            return retrieveStockType;
        }
    }
}
