/*
 * Exposes one customer's sales, return and distinct-SKU figures as typed read-only properties over
 * a row kept by the CyrivexDbObject base. The private constructor loads that row with GetIt before
 * any property can be read. GetInstance is the only way to create one, so every instance has
 * already attempted its load.
 */
using Mono.Data.Sqlite;

namespace HHT {
    public class CustomerSalesStatistics : CyrivexDbObject
	{		
		public int IdCustomer 
		{
			get{ return this["IdCustomer"].ToInt32(); }
		}
		
		public decimal MtSales3w 
		{
			get{ return this["MtSales3w"].ToDecimal(); }
		}
		
		public decimal MtSales2w 
		{
			get{ return this["MtSales2w"].ToDecimal(); }
		}
		
		public decimal MtSales1w 
		{
			get{ return this["MtSales1w"].ToDecimal(); }
		}
		
		public decimal MtReturns3w 
		{
			get{ return this["MtReturns3w"].ToDecimal(); }
		}
		
		public decimal MtReturns2w 
		{
			get{ return this["MtReturns2w"].ToDecimal(); }
		}
		
		public decimal MtReturns1w 
		{
			get{ return this["MtReturns1w"].ToDecimal(); }
		}
		
		public short MtDistinctSku3w 
		{
			get{ return this["MtDistinctSku3w"].ToInt16(); }
		}
		
		public short MtDistinctSku2w 
		{
			get{ return this["MtDistinctSku2w"].ToInt16(); }
		}
		
		public short MtDistinctSku1w 
		{
			get{ return this["MtDistinctSku1w"].ToInt16(); }
		}

        /// <summary>
        /// Private, and keyed by the column text DsLastSoldSku1w with a lowercase w; the indexer
        /// key, not this property's name, picks the column.
        /// </summary>
        private string DsLastSoldSku1W
		{
			get{ return this["DsLastSoldSku1w"].ToString(); }
		}

		public static CustomerSalesStatistics GetInstance(int idCustomer)
		{
			return new CustomerSalesStatistics(idCustomer);
		}

		private CustomerSalesStatistics(int idCustomer)
		{
			GetIt(idCustomer);
		}
	}
}
