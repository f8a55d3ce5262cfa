/*
 * Turns a customer's stored visit sales into statistics grouped by category or by visit date.
 * RetrieveStatistics loads the raw rows through RetrieveAll and splits each packed sales string
 * into product and quantity pairs. It looks each product up in the shared product cache and the
 * active price list to derive case, weight and money amounts. It then collapses the amounts into
 * one summed row per date or per category and appends a closing "Total" row.
 * CustomerStatisticsDetail carries those rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using CUS;
using PRD;
using MobileLibrary;
using Mono.Data.Sqlite;

namespace HHT
{
    /// <summary>
    /// Used both as a raw visit row, where the reader constructor fills IdCustomer, DtVisit and
    /// DsSales, and as a grouped result, where only the category pair or DtVisit plus Details are
    /// set.
    /// </summary>
    public class CustomerStatistics
    {
        private struct ParsedStatistics
        {
            public DateTime DtVisit { get; set; }
            public int IdProduct { get; set; }
            public string DsCategory { get; set; }
            public int MtQuantity { get; set; }
        }

        public int IdCustomer { get; set; }

        public DateTime? DtVisit { get; set; }

        public string DsSales { get; set; }

        public int? IdCategory { get; set; }

        public string DsCategory { get; set; }

        public List<CustomerStatisticsDetail> Details { get; set; }

        /// <summary>
        /// Returns one entry per category when groupByDate is false, or one per visit date when it
        /// is true; the other dictionary stays empty, so the two kinds never mix in one result.
        /// </summary>
        public static List<CustomerStatistics> RetrieveStatistics(Customer customer, bool groupByDate)
        {
            var statistics = RetrieveAll(customer.IdCustomer.Value);

            // Keyed by "idCategory-dsCategory" so both values survive in one string key; for
            // example, category 7 named "Soft-drinks" gives "7-Soft-drinks".
            var stat = new Dictionary<string, List<CustomerStatisticsDetail>>();
            var stat2 = new Dictionary<DateTime, List<CustomerStatisticsDetail>>();

            var result = new List<CustomerStatistics>();

            var priceList = new List<PriceList>();

            // The price list of the customer selected in the current visit takes precedence over
            // the one on the passed customer.
            if (UIFacade.Visit.SelectedCustomer != null)
                priceList = UIFacade.Visit.SelectedCustomer.PriceList;
            else  
                priceList = customer.PriceList;

            foreach (var s in statistics)
            {
                // DsSales packs entries as "idProduct;quantity" separated by '@'; "12;3@15;2@"
                // yields "12;3", "15;2" and an empty trailing piece, which the check below skips.
                string[] sales = s.DsSales.Split('@');
                foreach (var sale in sales)
                {
                    if (sale != "")
                    {
                        int idProduct = sale.Split(';')[0].ToInt32();
                        decimal mtQuantity = sale.Split(';')[1].ToDecimal(",");

                        var product = Utils.SfaProductCache[idProduct];
  
                        int idCategory = product.IdCategory;
                        string dsCategory = product.DsCategory;
                        // Product factors are scaled by the quantity: quantity 3 with
                        // MtMultiplierRc 0.5 and MtWeightNet 2 gives MtRc 1.5 and MtWeight 6.
                        decimal mtRc = product.MtMultiplierRc * mtQuantity;
                        decimal mtWeight = product.MtWeightNet * mtQuantity;
                        // The money amount uses the price for the product's smallest unit; First
                        // throws if the price list holds no such entry.
                        decimal mtRuble = priceList.Where(e => e.IdProduct == product.IdProduct && e.IdUnit == product.IdUnitSmall).ToList().First().MtPrice * mtQuantity;

                        // Date mode keeps the category on each detail so the later pass can sum
                        // per category within a date; category mode keeps the visit date instead.
                        if (groupByDate)
                        {
                            if (!stat2.ContainsKey(s.DtVisit.Value))
                                stat2.Add(s.DtVisit.Value, new List<CustomerStatisticsDetail>());

                            stat2[s.DtVisit.Value].Add(new CustomerStatisticsDetail
                            {
                                IdCategory = idCategory,
                                DsCategory = dsCategory,
                                MtRc = mtRc,
                                MtSmallest = mtQuantity,
                                MtWeight = mtWeight,
                                MtRuble = mtRuble
                            });
                        }
                        else
                        {

                            if (!stat.ContainsKey(idCategory + "-" + dsCategory))
                                stat.Add(idCategory + "-" + dsCategory, new List<CustomerStatisticsDetail>());
                            
                            stat[idCategory + "-" + dsCategory].Add(new CustomerStatisticsDetail
                            {
                                DtVisit = s.DtVisit,
                                MtRc = mtRc,
                                MtSmallest = mtQuantity,
                                MtWeight = mtWeight,
                                MtRuble = mtRuble
                            });
                        }
                    }
                }
            }

            // For each category, sums all sales of the same visit date into one numbered row, so a
            // category sold in two entries on one visit shows a single line for that date.
            foreach (var kvp in stat)
            {
                var dets = kvp.Value.GroupBy(m => m.DtVisit).Select(g => new { DtVisit = g.First().DtVisit, MtSmallest = g.Sum(m => m.MtSmallest), MtRc = g.Sum(m => m.MtRc), MtWeight = g.Sum(m => m.MtWeight), MtRuble = g.Sum(m => m.MtRuble) }).ToList();
                var temp = new List<CustomerStatisticsDetail>();
                int idDetail = 1;
                foreach (var det in dets)
                {
                    // IdDetail numbers the rows from 1 in group order, and MtShow starts equal to
                    // MtSmallest.
                    temp.Add(new CustomerStatisticsDetail
                    {
                        DtVisit = det.DtVisit,
                        IdDetail = idDetail++,
                        MtShow = det.MtSmallest,
                        MtRc = det.MtRc,
                        MtWeight = det.MtWeight,
                        MtSmallest = det.MtSmallest,
                        MtRuble = det.MtRuble
                    });
                }
                // The closing row is marked with IdCategory -1 and "Total" and sums the rows above
                // it; its IdDetail stays 0. Rows of 2 and 3 smallest units give a total of 5.
                temp.Add(new CustomerStatisticsDetail { IdCategory = -1, DsCategory = "Total", MtSmallest = temp.Sum(e => e.MtSmallest), MtRc = temp.Sum(e => e.MtRc), MtWeight = temp.Sum(e => e.MtWeight), MtRuble = temp.Sum(e => e.MtRuble), MtShow = temp.Sum(e => e.MtSmallest) });

                // The id is the text before the first '-', and the split limit of 2 keeps any '-'
                // inside the name, so "7-Soft-drinks" yields 7 and "Soft-drinks".
                result.Add(new CustomerStatistics
                {
                    IdCategory = kvp.Key.Split('-')[0].ToInt32(),
                    DsCategory = kvp.Key.Split(new[] { '-' }, 2)[1],
                    Details = temp
                });
            }

            // Mirrors the category pass: for each visit date, sums the sales per category into one
            // numbered row, then appends the same "Total" row.
            foreach (var kvp in stat2)
            {
                var dets = kvp.Value.GroupBy(m => new { m.IdCategory, m.DsCategory }).Select(g => new { IdCategory = g.First().IdCategory, DsCategory = g.First().DsCategory, MtSmallest = g.Sum(m => m.MtSmallest), MtRc = g.Sum(m => m.MtRc), MtWeight = g.Sum(m => m.MtWeight), MtRuble = g.Sum(m => m.MtRuble) }).ToList();
                var temp = new List<CustomerStatisticsDetail>();
                int idDetail = 1;
                foreach (var det in dets)
                {
                    temp.Add(new CustomerStatisticsDetail
                    {
                        IdCategory = det.IdCategory,
                        DsCategory = det.DsCategory,
                        IdDetail = idDetail++,
                        MtShow = det.MtSmallest,
                        MtRc = det.MtRc,
                        MtWeight = det.MtWeight,
                        MtSmallest = det.MtSmallest,
                        MtRuble = det.MtRuble
                    });
                }
                temp.Add(new CustomerStatisticsDetail { IdCategory = -1, DsCategory = "Total", MtSmallest = temp.Sum(e => e.MtSmallest), MtRc = temp.Sum(e => e.MtRc), MtWeight = temp.Sum(e => e.MtWeight), MtRuble = temp.Sum(e => e.MtRuble), MtShow = temp.Sum(e => e.MtSmallest) });

                result.Add(new CustomerStatistics
                {
                    DtVisit = kvp.Key,
                    Details = temp
                });
            }

            return result;
        }

        /// <summary>
        /// With a null idCustomer the query returns every row of the table; otherwise the WHERE
        /// clause is appended and the id is bound as a parameter.
        /// </summary>
        public static List<CustomerStatistics> RetrieveAll(int? idCustomer)
        {
            List<CustomerStatistics> dets = new List<CustomerStatistics>();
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
                        dets.Add(new CustomerStatistics(rdr));
                }
            }

            return dets;
        }

        private CustomerStatistics(SqliteDataReader reader)
        {
            IdCustomer = reader["ID_CUSTOMER"].ToInt32();
            DsSales = reader["DS_SALES"].ToString();
            DtVisit = reader["DT_VISIT"].ToDateTime();
        }

        public CustomerStatistics()
        {
        }
    }

    public class CustomerStatisticsDetail
    {
        public int IdDetail { get; set; }
        public decimal MtSmallest { get; set; }
        public decimal MtRc { get; set; }
        public decimal MtWeight { get; set; }
        public decimal MtRuble { get; set; }

        public DateTime? DtVisit { get; set; }

        public decimal MtShow { get; set; }

        public int? IdCategory { get; set; }

        public string DsCategory { get; set; }
    }       
}
