/*
 * Holds what is shown for one customer's stock balance: the customer id, four visit dates and a
 * list of per-product detail rows. Setting IdCustomer also looks up that customer's route
 * frequency, which the detail rows use to scale their expected sales. Rows join Details through
 * the CustomerBalanceDisplayDetail constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;
using CUS;
using REP;

namespace STO
{
    [Serializable]
    public class CustomerBalanceDisplay
    {
        int? _idCustomer;
        long? _mtRouteFrequency;
        DateTime? _visit4Date;
        DateTime? _visit3Date;
        DateTime? _visit2Date;
        DateTime? _visit1Date;

        List<CustomerBalanceDisplayDetail> _details;

        public int? IdCustomer
        {
            get
            {
                return _idCustomer;
            }
            set
            {
                // The previous id is kept so the frequency is looked up again only when the id
                // really changes; assigning the same id twice makes no second Customer lookup.
                int? previous = _idCustomer;
                _idCustomer = value;

                if (value != previous)
                {
                    _mtRouteFrequency = CUS.Customer.GetInstance(value).MtFrequency;
                }                
            }
        }

        /// <summary>
        /// Read-only; it changes only through the IdCustomer setter.
        /// </summary>
        public long? MtRouteFrequency
        {
            get
            {
                return _mtRouteFrequency;
            }
        }

        public DateTime? Visit4Date
        {
            get
            {
                return _visit4Date;
            }
            set
            {
                _visit4Date = value;
            }
        }

        public DateTime? Visit3Date
        {
            get
            {
                return _visit3Date;
            }
            set
            {
                _visit3Date = value;
            }
        }

        public DateTime? Visit2Date
        {
            get
            {
                return _visit2Date;
            }
            set
            {
                _visit2Date = value;
            }
        }

        public DateTime? Visit1Date
        {
            get
            {
                return _visit1Date;
            }
            set
            {
                _visit1Date = value;
            }
        }

        /// <summary>
        /// Never returns null, because the list is created on first access. There is no setter, so
        /// rows are added to this list.
        /// </summary>
        public List<CustomerBalanceDisplayDetail> Details
        {
            get
            {
                if (_details == null)
                    _details = new List<CustomerBalanceDisplayDetail>();

                return _details;
            }
        }

        /// <summary>
        /// Scans the rows in order and returns the first one for the product, or null when none
        /// matches.
        /// </summary>
        public CustomerBalanceDisplayDetail Detail(int idProduct)
        {
            return Details.Where(d => d.IdProduct == idProduct).FirstOrDefault();
        }
    }
}
