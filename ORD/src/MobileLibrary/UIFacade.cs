/*
 * Holds the state that the mobile UI shares across screens during a customer visit: the current
 * visit and its detail, customer-specific lists and flags, and catalog lists of categories, brands
 * and their details. Catalog lists, priced products and surveys are loaded on first read and
 * cached in private fields. Assigning Visit discards the priced-product cache.
 * ClearGlobalProperties resets most of this state so that later reads rebuild it for the next
 * customer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CUS;
using HHT;
using PRD;
using STO;
using SUR;

namespace MobileLibrary
{
    public static class UIFacade
    {
        #region Fields

        private static Visit _visit;
        private static List<int> _pricedProducts;
        private static List<Survey> _customerSurveys;

        /// <summary>
        /// ClearGlobalProperties replaces this with an empty list, not null.
        /// </summary>
        public static List<int> CustomerRestrictedProductIDs;

        public static List<int> CustomerChainStoreCodes;

        public static bool IsDependentBranch;
        public static bool IsChainDelivery;
        public static Dictionary<int, ProductStatisticsDictionaryValue> CustomerCategoryBasedStatistics;
        public static bool DbJustCreated;

        public static bool EnableDropShadow;
        public static bool EnableRoundedCorners;

        #region Static Fields
        
        private static List<Category> _categories;
        private static List<CategoryDetail> _categoryDetails;
        private static List<Brand> _brands;
        private static List<CategorySubDetail> _categorySubDetails;

        #endregion

        #endregion

        #region Properties

        public static Visit Visit
        {
            get
            {
                return _visit;
            }
            set
            {
                _visit = value;
                // Dropping the cache makes the next PricedProducts read rebuild it from the new
                // visit's customer, so an earlier customer's price list is not reused.
                _pricedProducts = null;
            }
        }

        public static VisitDetail VisitDetail { get; set; }

        public static List<int> PricedProducts
        {
            get
            {
                // Visit and its SelectedCustomer must be set before the first read, because the
                // list is built from them.
                if (_pricedProducts == null)
                {
                    // Duplicates collapse, so price-list entries for products 5, 5 and 7 give [5,
                    // 7].
                    _pricedProducts = Visit.SelectedCustomer.PriceList.Select(e => e.IdProduct).Distinct().ToList();
                }
                return _pricedProducts;
            }
        }

        public static List<Survey> CustomerSurveys
        {
            get
            {
                // Unlike PricedProducts, this cache is not cleared when Visit changes; only the
                // setter or ClearGlobalProperties resets it.
                if (_customerSurveys == null)
                {
                    _customerSurveys = Visit.SelectedCustomer.Surveys;
                }
                return _customerSurveys;
            }
            set
            {
                _customerSurveys = value;
            }
        }

        public static CustomerBalanceDisplay CustomerStockInformation { get; set; }
        public static CustomerBalance CurrentInventoryCounting { get; set; }
        public static List<FavoriteDetail> CustomerFavoriteProducts { get; set; }

        /// <summary>
        /// Loaded on first read and reused until ClearGlobalProperties nulls the field.
        /// </summary>
        public static List<Category> Categories
        {
            get
            {
                if (_categories == null)
                {
                    _categories = Category.RetrieveAll(true);
                }
                return _categories;
            }
        }

        /// <summary>
        /// Loaded on first read; ClearGlobalProperties does not reset this field, so the list is
        /// kept across customers.
        /// </summary>
        public static List<CategoryDetail> CategoryDetails
        {
            get
            {
                if (_categoryDetails == null)
                {
                    _categoryDetails = CategoryDetail.RetrieveAll(null, true);
                }
                return _categoryDetails;
            }
        }

        public static List<Brand> Brands
        {
            get
            {
                if (_brands == null)
                {
                    _brands = Brand.RetrieveAll(true);
                }
                return _brands;
            }
        }

        public static List<CategorySubDetail> CategorySubDetails
        {
            get
            {
                if (_categorySubDetails == null)
                {
                    _categorySubDetails = CategorySubDetail.RetrieveAll(null, true);
                }
                return _categorySubDetails;
            }
        }

        public static DateTime SelectedCustomerTimeStamp { get; set; }

        #endregion

        /// <summary>
        /// Resets per-customer state. The nulled caches reload on their next read, and the customer
        /// lists are replaced with empty lists so that callers can enumerate them without null
        /// checks.
        /// </summary>
        public static void ClearGlobalProperties()
        {
            SelectedCustomerTimeStamp = DateTime.Now;

            _categorySubDetails = null;
            _brands = null;
            _categories = null;
            CustomerCategoryBasedStatistics = null;
            CurrentInventoryCounting = null;
            CustomerStockInformation = null;
            _customerSurveys = null;

            // Assigning through the property also clears the priced-product cache.
            Visit = Visit.GetInstance(null);
            VisitDetail = VisitDetail.GetInstance(null);

            CustomerRestrictedProductIDs = new List<int>();
            CustomerChainStoreCodes = new List<int>();
            IsDependentBranch = false;
            IsChainDelivery = false;
        }
    }
}
