/*
 * Builds a stock-balance display for one customer from its stored visit history.
 * LastStockInformation loads the customer's visit rows through RetrieveAll. Each row's visit
 * order, 1 to 4, picks the date, order and stock slots it fills. The '@'-separated
 * "idProduct;value" strings for sales and stock balance are unpacked into one detail row per
 * product. A final pass copies the category, net weight and row-case factor from the shared
 * product cache onto every detail row.
 */
using MobileLibrary;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace HHT
{
    /// <summary>
    /// Each property reads the value that Initialize stored from the reader row back by key and
    /// converts it.
    /// </summary>
    public class CustomerVisitStatistics : CyrivexDbObject
    {
        public int IdCustomer { get { return this["IdCustomer"].ToInt32(); } }

        public DateTime DtVisit { get { return this["DtVisit"].ToDateTime(); } }

        public short MtVisitOrder { get { return this["MtVisitOrder"].ToInt16(); } }

        private string DsSales { get { return this["DsSales"].ToString(); } }

        private string DsStockBalance { get { return this["DsStockBalance"].ToString(); } }

        /// <summary>
        /// Runs the same query as CustomerStatistics.RetrieveAll; a null idCustomer returns all
        /// rows of the table.
        /// </summary>
        public static List<CustomerVisitStatistics> RetrieveAll(int? idCustomer)
        {
            List<CustomerVisitStatistics> dets = new List<CustomerVisitStatistics>();
            using (SqliteCommand command = SfaDb.GetSqlStringCommand(@"SELECT * FROM HHT_CUSTOMER_VISIT_STATISTICS "))
            {
                if (idCustomer.HasValue)
                {
                    command.CommandText += " WHERE ID_CUSTOMER = @ID_CUSTOMER";
                    SfaDb.AddInParameter(command, "ID_CUSTOMER", DbType.Int32, idCustomer);
                }
                using (SqliteDataReader rdr = SfaDb.ExecuteReader(command))
                {
                    while (rdr.Read())
                        dets.Add(new CustomerVisitStatistics(rdr));
                }
            }

            return dets;
        }

        private CustomerVisitStatistics(SqliteDataReader reader) : base() { Initialize(reader); }

        public static STO.CustomerBalanceDisplay LastStockInformation(int idCustomer)
        {
            List<CustomerVisitStatistics> dets = RetrieveAll(idCustomer);

            STO.CustomerBalanceDisplay cbd = new STO.CustomerBalanceDisplay();
                
            cbd.IdCustomer = idCustomer;

            Dictionary<int, PRD.ProductCache> dprod = Utils.SfaProductCache;

            foreach (CustomerVisitStatistics det in dets)
            {
                // Visit orders 1 to 4 map to the four visit columns; any other value sets no date
                // and, further down, no order or stock value. If two rows share an order, the
                // later one overwrites the earlier.
                switch (det.MtVisitOrder)
                {
		            case 1:
                         cbd.Visit1Date = det.DtVisit;
                         break;
		            case 2:
                         cbd.Visit2Date = det.DtVisit;
                         break;
		            case 3:
                         cbd.Visit3Date = det.DtVisit;
                         break;
		            case 4:
                         cbd.Visit4Date = det.DtVisit;
                         break;
                }
				    
                if (!string.IsNullOrEmpty(det.DsSales))
                {
                    // Each entry such as "12;3" gives product 12 and order value 3; empty pieces
                    // left by a trailing '@' are skipped.
                    foreach (string s in det.DsSales.Split('@'))
                    {					
                        if (!string.IsNullOrEmpty(s))
                        {
                            string[] temp = s.Split(';');

                            int idProduct = temp[0].ToInt32();

                            // Sales entries for products absent from the product cache are ignored
                            // entirely.
                            if (dprod.ContainsKey(idProduct))
                            {
                                decimal? mtOrder = temp[1].ToNullable<decimal>();

                                // Order and stock values for the same product across all visits
                                // share one detail row, found by product id.
                                var row = cbd.Details.Where(i => i.IdProduct == idProduct).FirstOrDefault();

                                if (row == null)
                                {
                                    row = new STO.CustomerBalanceDisplayDetail(cbd);

                                    row.IdProduct = idProduct;
                                }	

                                switch (det.MtVisitOrder)
                                {
                                    case 1: 
                                        row.Visit1Order = mtOrder;
                                        break;
                                    case 2: 
                                        row.Visit2Order = mtOrder;
                                        break;
                                    case 3: 
                                         row.Visit3Order = mtOrder;
                                         break;
                                    case 4: 
                                         row.Visit4Order = mtOrder;
                                         break;
                                }
                            }
                        }
                    }
                }

                // Stock entries use the same "idProduct;value" layout as sales and fill the stock
                // slot chosen by the visit order.
                if (!string.IsNullOrEmpty(det.DsStockBalance))
                {
                    foreach (string s in det.DsStockBalance.Split('@'))
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            string[] temp = s.Split(';');

                            int idProduct = temp[0].ToInt32();

                            decimal? mtStock = temp[1].ToNullable<decimal>();

                            var row = cbd.Details.Where(i => i.IdProduct == idProduct).FirstOrDefault();

                            if (row == null)
                            {
                                row = new STO.CustomerBalanceDisplayDetail(cbd);

                                row.IdProduct = idProduct;
                            }

                            switch (det.MtVisitOrder)
					        {
                                case 1: 
                                    row.Visit1Stock = mtStock;
                                    break;
                                case 2: 
                                    row.Visit2Stock = mtStock;
                                    break;
                                case 3: 
                                     row.Visit3Stock = mtStock;
                                     break;
                                case 4:
                                     row.Visit4Stock = mtStock;
                                     break;
                            }
                        }
                    }
                }
                }

            // Runs after all visits are merged, so each product's row is enriched once: MtKgFactor
            // takes the net weight and MtRowCaseFactor the row-case multiplier.
            foreach (var row in cbd.Details)
            {
                PRD.ProductCache prod = dprod[row.IdProduct.Value.ToInt32()];
                row.IdCategory = prod.IdCategory;
                row.MtKgFactor = prod.MtWeightNet;
                row.MtRowCaseFactor = prod.MtMultiplierRc;
            }
 
            return cbd;
        }
    }
}
