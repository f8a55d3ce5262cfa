/*
 * Holds one product's stock and order quantities from four visits, a rounded-case and a kilogram
 * factor, and a temporary current count, and from these estimates expected sales. The constructor
 * adds the row to its header's Details, and the header supplies the visit dates and route
 * frequency. SalesOut1, SalesOut2 and SalesOut3 each give a per-day consumption rate over one
 * span: visit 1 to today, visit 2 to visit 1, or visit 3 to visit 2. AverageSalesOut averages the
 * positive rates and turns them into an amount per route cycle.
 */
using System;
using System.Data.Common;
using System.Linq;
//--
using Mono.Data.Sqlite;
using STO;
using CUS;
using REP;
using MobileLibrary;

namespace STO
{
    [Serializable]
    public class CustomerBalanceDisplayDetail
    {
        CustomerBalanceDisplay _header;
        int? _idProduct;
        int? _idCategory;
        decimal? _mtRowCaseFactor;
        decimal? _mtKgFactor;

        // Saved items
        decimal? _visit4Stock;
        decimal? _visit4Order;
        decimal? _visit3Stock;
        decimal? _visit3Order;
        decimal? _visit2Stock;
        decimal? _visit2Order;
        decimal? _visit1Stock;
        decimal? _visit1Order;

        public enum DisplayUnit { SmallestUnit, RowCase, Kg }

        /// <summary>
        /// The header must not be null, since the row adds itself to its list. Building two rows
        /// for the same product adds both, and the header's Detail returns the first.
        /// </summary>
        public CustomerBalanceDisplayDetail(CustomerBalanceDisplay header)
        {
            _header = header;
            _header.Details.Add(this);
        }

        public CustomerBalanceDisplay Header
        {
            get
            {
                return _header;
            }
        }

        public int? IdProduct
        {
            get
            {
                return _idProduct;
            }
            set
            {
                _idProduct = value;
            }
        }

        public int? IdCategory
        {
            get
            {
                return _idCategory;
            }
            set
            {
                _idCategory = value;
            }
        }

        public decimal? MtRowCaseFactor
        {
            get
            {
                return _mtRowCaseFactor;
            }
            set
            {
                _mtRowCaseFactor = value;
            }
        }

        public decimal? MtKgFactor
        {
            get
            {
                return _mtKgFactor;
            }
            set
            {
                _mtKgFactor = value;
            }
        }

        /// <summary>
        /// RowCase and Kg give their factor, or 1 when it is unset; SmallestUnit and any other
        /// value give 1.
        /// </summary>
        private decimal GetDisplayUnitFactor(DisplayUnit displayUnit)
        {
            switch(displayUnit)
            {
                case DisplayUnit.RowCase:
                    return MtRowCaseFactor ?? 1;
                case DisplayUnit.Kg:
                    return MtKgFactor ?? 1;
            }

            return 1;
        }

        public decimal? Visit4Stock
        {
            get
            {
                return _visit4Stock;
            }
            set
            {
                _visit4Stock = value;
            }
        }

        public decimal? Visit4Order
        {
            get
            {
                return _visit4Order;
            }
            set
            {
                _visit4Order = value;
            }
        }

        public decimal? Visit3Stock
        {
            get
            {
                return _visit3Stock;
            }
            set
            {
                _visit3Stock = value;
            }
        }

        public decimal? Visit3Order
        {
            get
            {
                return _visit3Order;
            }
            set
            {
                _visit3Order = value;
            }
        }

        public decimal? Visit2Stock
        {
            get
            {
                return _visit2Stock;
            }
            set
            {
                _visit2Stock = value;
            }
        }

        public decimal? Visit2Order
        {
            get
            {
                return _visit2Order;
            }
            set
            {
                _visit2Order = value;
            }
        }

        public decimal? Visit1Stock
        {
            get
            {
                return _visit1Stock;
            }
            set
            {
                _visit1Stock = value;
            }
        }

        public decimal? Visit1Order
        {
            get
            {
                return _visit1Order;
            }
            set
            {
                _visit1Order = value;
            }
        }

        /// <summary>
        /// This is **NOT** the actual inventory counting. It's just a temporary
        /// value used by the GUI to calculate Sales Out. Actual inventory counting
        /// is stored in CustomerBalanceCounting object.
        /// </summary>
        public decimal? CurrentInventoryCounting { get; set; }

        // Sales Out, v0
        private decimal SalesOut1
        {
            // Stock at visit 1 plus what was ordered then, minus today's count, spread over the
            // days since visit 1. Example: stock 10, order 20, count 9 and visit 1 seven days ago
            // give (10 + 20 - 9) / 7 = 3. A same-day visit uses 1 day so the division never fails.
            get
            {
                if (Header.Visit1Date == null)
                    return 0;

                int delta = (DateTime.Today - Header.Visit1Date.Value).Days;

                if (delta == 0)
                    delta = 1;

                return ((Visit1Stock ?? 0) + (Visit1Order ?? 0) - (CurrentInventoryCounting ?? 0))
                    / delta;
            }
        }

        // Sales Out, v1
        private decimal SalesOut2
        {
            // The same rate between visit 2 and visit 1: stock and order at visit 2, minus the
            // stock found at visit 1, over the days between them. Zero or negative results are
            // left out later by AverageSalesOut.
            get
            {
                if (Header.Visit1Date == null || Header.Visit2Date == null)
                    return 0;

                int delta = (Header.Visit1Date.Value - Header.Visit2Date.Value).Days;

                if (delta == 0)
                    delta = 1;

                return ((Visit2Stock ?? 0)
                    + (Visit2Order ?? 0) - (Visit1Stock ?? 0))
                    / delta;
            }
        }

        // Sales Out, v2
        private decimal SalesOut3
        {
            // The same rate one span earlier, from visit 3 to visit 2, with a missing date giving
            // 0.
            get
            {
                if (Header.Visit2Date == null || Header.Visit3Date == null)
                    return 0;

                int delta = (Header.Visit2Date.Value - Header.Visit3Date.Value).Days;

                if (delta == 0)
                    delta = 1;

                return ((Visit3Stock ?? 0)
                    + (Visit3Order ?? 0) - (Visit2Stock ?? 0))
                    / delta;
            }
        }

        /// <summary>
        /// Expected Sales.
        /// This value is scaled to Route Frequency.
        /// </summary>
        public decimal? AverageSalesOut
        {
            get
            {
                // The scale stays 1 when the frequency is missing or not positive.
                int scale = 1;

                if (Header.MtRouteFrequency != null
                    && Header.MtRouteFrequency > 0)
                {
                    scale = Header.MtRouteFrequency.ToInt32();
                }

                decimal[] values = new decimal[] { SalesOut1, SalesOut2, SalesOut3 };
                // Rates of zero or below are dropped, so spans with missing dates or growing stock
                // don't pull the average down.
                var positiveValues = values.Where(so => so > 0);

                // With no positive rate the result is 0, not null.
                if (positiveValues.Count() == 0)
                    return 0;

                // The average daily rate times 7 days per unit of frequency, rounded to two
                // places. Example: rates 3, 0 and 2 with frequency 2 give (3 + 2) / 2 * 14 =
                // 35.00.
                return Math.Round(positiveValues.Sum() / positiveValues.Count() * (7 * scale), 2);
            }
        }
    }
}
