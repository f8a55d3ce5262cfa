/*
 * Runs the order-entry screen for the visited customer. Four tabs hold the order attributes, a
 * filterable product list, the promotion offers and the basket. Picking a product or a promotion
 * opens an entry dialog whose result goes through AddOrderDetail into OrderHeader.OrderDetails.
 * CallPromo then recomputes the promotion option lists, and BindBasket recalculates the header
 * totals and redraws the basket and offers. Search builds ProductList from the product cache and
 * the spinner filters, and a recommendation run also turns average sales into order lines.
 * Searching, saving, cancelling and the stock download are queued through InvoikeInQueue, list
 * refreshes go back through InvokeWithinThread, and Check must pass before Save writes the header
 * with ORD.Functions.OrderSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using MobileLibrary;
using iSalesDroid;
using iSalesDroid.Adapters;
using iSalesDroid.Order;

namespace iSalesDroid.Order
{
    /// <summary>
    /// Orientation and screen-size changes are handled by the running activity instead of
    /// recreating it, so the in-memory order, filters and lazily built lists survive a rotation.
    /// The soft keyboard starts hidden and the window resizes around it. The class builds on
    /// TabActivity, whose inherited TabHost carries the four tabs.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize)]
    public class Order : TabActivity
    {
        #region Definitions

        #region private
        private TabIDs SelectedTab { get; set; }

        private List<string> _sortingByList;
        /// <summary>
        /// Labels for the sort dialog, built once on first use. Their order must match the
        /// SortingBy values 0 to 9, because the index picked in the dialog is cast straight to
        /// SortingBy. For example, index 4 becomes SortingBy.MHL.
        /// </summary>
        private List<string> SortingByList
        {
            get
            {

                if (_sortingByList == null)
                {
                    _sortingByList = new List<string>();
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_name));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_nameDesc));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_code));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_codeDesc));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_mhl));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_mhlDesc));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_volume));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_volumeDesc));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_brand));
                    _sortingByList.Add(Resources.GetString(Resource.String.order_sortBy_brandDesc));
                }

                return _sortingByList;
            }
        }
        /// <summary>
        /// Starts as None in OnCreate. Search reorders ProductList only when this holds one of the
        /// real options.
        /// </summary>
        private SortingBy SelectedSorting { get; set; }

        /// <summary>
        /// Values are the tab indexes in the order OnCreate adds the tabs (Info, Products,
        /// Promotions, Basket). They are compared with TabHost.CurrentTab, and Basket also places
        /// the basket badge.
        /// </summary>
        private enum TabIDs
        {
            Attribute = 0,
            Products = 1,
            Promotions = 2,
            Basket = 3
        }
        /// <summary>
        /// None is -1 so that the ten real options map to dialog indexes 0 to 9. Each ascending
        /// option is followed by its descending twin.
        /// </summary>
        private enum SortingBy
        {
            None = -1,
            Name,
            NameDesc,
            Code,
            CodeDesc,
            MHL,
            MHLDesc,
            Volume,
            VolumeDesc,
            Brand,
            BrandDesc
        }
        /// <summary>
        /// The values other than Undefined double as context menu item IDs 1 to 5 and are read back
        /// through OrderRecommendationTypeID. Undefined means Search lists products normally. Any
        /// other value makes Search turn average sales into proposed quantities.
        /// </summary>
        private enum OrderRecommendationType
        {
            Undefined,
            ExactlyAsRecommended,
            ToCaseRoundUp,
            ToCaseRoundDown,
            ToMinSalesQuantityRoundUp,
            ToMinSalesQuantityRoundDown
        }

        private Dictionary<int, PRD.ProductCache> _recommendedProductList;
        /// <summary>
        /// Maps a product id to the list product whose quantity was set by the latest
        /// recommendation run. A new run first invalidates the sales lines of these products.
        /// Switching to the Basket tab or declining the recommendation prompt clears the map
        /// without touching the lines.
        /// </summary>
        public Dictionary<int, PRD.ProductCache> RecommendedProductList
        {
            get
            {
                if (_recommendedProductList == null)
                {
                    _recommendedProductList = new Dictionary<int, PRD.ProductCache>();
                }

                return _recommendedProductList;
            }
        }
        /// <summary>
        /// Set just before a recommendation search and reset to Undefined at the end of every
        /// Search, so a recommendation applies to one search only.
        /// </summary>
        private OrderRecommendationType RecommendationType { get; set; }
        /// <summary>
        /// Rebuilt on each access from the customer's stock details, keeping only entries whose
        /// average sales-out is above zero, keyed by product id. Search reads it twice per
        /// recommended product. A null IdProduct makes the Value call throw, and a product id that
        /// occurs twice makes ToDictionary throw.
        /// </summary>
        private Dictionary<int, STO.CustomerBalanceDisplayDetail> RecommendedProducts
        {
            get
            {
                return MobileLibrary.UIFacade.CustomerStockInformation.Details.Where(k => k.AverageSalesOut.GetValueOrDefault() > 0M).ToDictionary(k => k.IdProduct.Value, s=> s);
            }
        }
        #endregion

        #region public
        /// <summary>
        /// Numbering starts at 1, so Agent is 2 and HotSell is 3.
        /// </summary>
        public enum OrderModes
        {
            PreSell = 1,
            Agent,
            HotSell
        }
        #endregion

        #endregion

        #region Definitions (ControlCode)

        #region private

        /// <summary>
        /// Filter spinners for the product tab. Search works from their selected positions and
        /// texts, except spnCategory, whose item id is the category id.
        /// </summary>
        private CustomSpinner spnCategory { get; set; }
        private CustomSpinner spnBrand { get; set; }
        private CustomSpinner spnSize { get; set; }
        private ListView lvwProducts { get; set; }
        private ListView lvwPromotions { get; set; }
        /// <summary>
        /// When checked, Search keeps only products with dealer stock above zero. Toggling it
        /// reruns a full search.
        /// </summary>
        private CheckBox chkWarehouse { get; set; }
        private List<PRD.ProductCache> _productList;
        /// <summary>
        /// Scratch list used by Search and OrderByProducts to collect and sort products before they
        /// are copied into ProductList. Search sets it to null when it is done.
        /// </summary>
        private List<PRD.ProductCache> TempProductList { get; set; }
        /// <summary>
        /// The rows shown on the Products tab. ProductsAdapter is created over this same instance,
        /// so code changes the list in place and then notifies the adapter instead of replacing the
        /// list.
        /// </summary>
        private List<PRD.ProductCache> ProductList
        {
            get
            {
                if (_productList == null)
                {
                    _productList = new List<PRD.ProductCache>();
                }

                return _productList;
            }
        }
        private OrderProductAdapter _productsAdapter;
        private OrderProductAdapter ProductsAdapter
        {
            get
            {
                if (_productsAdapter == null)
                {
                    _productsAdapter = new OrderProductAdapter(this, ProductList);
                }

                return _productsAdapter;
            }
        }

        private List<GenericListEntry> _promotionList;
        /// <summary>
        /// Rows for the Promotions tab, rebuilt by BindPromoInfo. For offer rows, IdEntry holds the
        /// promotion reward id that a long press copies into SelectedRewardID.
        /// </summary>
        private List<GenericListEntry> PromotionList
        {
            get
            {
                if (_promotionList == null)
                {
                    _promotionList = new List<GenericListEntry>();
                }

                return _promotionList;
            }
        }
        private GenericListAdapter _promotionsAdapter;
        private GenericListAdapter PromotionsAdapter
        {
            get
            {
                if (_promotionsAdapter == null)
                {
                    _promotionsAdapter = new GenericListAdapter(this, PromotionList);
                }

                return _promotionsAdapter;
            }
        }

        private GenericSpinnerAdapter<PRD.Category> _categoriesAdapter;
        /// <summary>
        /// The spinner item ids are category ids. That is why spnCategory.SelectedItemId is
        /// compared with product IdCategory, with 0 treated as no category filter.
        /// </summary>
        private GenericSpinnerAdapter<PRD.Category> CategoriesAdapter
        {
            get
            {
                if (_categoriesAdapter == null)
                {
                    _categoriesAdapter = new GenericSpinnerAdapter<PRD.Category>(this, MobileLibrary.UIFacade.Categories, delegate(PRD.Category p)
                    {
                        return p.IdCategory;
                    }, delegate(PRD.Category p)
                    {
                        return p.DsCategory;
                    });
                }

                return _categoriesAdapter;
            }
        }

        private List<string> _brands;
        /// <summary>
        /// Distinct brand names across all categories. spnCategory_ItemSelected and ClearCriteria
        /// later refill this same list through ReplaceAllExistingItems, so BrandsAdapter keeps
        /// working on one instance.
        /// </summary>
        private List<string> Brands
        {
            get
            {
                if (_brands == null)
                {
                    _brands = new List<string>();
                    _brands.AddRange(MobileLibrary.UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                }

                return _brands;
            }
        }
        private GenericSpinnerAdapter<string> _brandsAdapter;
        /// <summary>
        /// Every brand reports item id 0. Brand filtering therefore relies on the selected position
        /// and its text, with position 0 taken as no brand filter.
        /// </summary>
        private GenericSpinnerAdapter<string> BrandsAdapter
        {
            get
            {
                if (_brandsAdapter == null)
                {
                    _brandsAdapter = new GenericSpinnerAdapter<string>(this, Brands, delegate(String p)
                    {
                        return 0;
                    }, delegate(String p)
                    {
                        return p;
                    });
                }

                return _brandsAdapter;
            }
        }

        private List<string> _sizes;
        /// <summary>
        /// Distinct size texts from the category sub-details. Search looks up the selected size by
        /// indexing this list with spnSize's position. The spinner handlers and ClearCriteria
        /// therefore give spnSize a new adapter each time they refill the list.
        /// </summary>
        private List<string> Sizes
        {
            get
            {
                if (_sizes == null)
                {
                    _sizes = new List<string>();
                    _sizes.ReplaceAllExistingItems(MobileLibrary.UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
                }

                return _sizes;
            }
        }

        /// <summary>
        /// Custom bar view found in OnCreate. It holds MenuAction and is registered for the context
        /// menu that OpenMenu shows.
        /// </summary>
        protected ActionBar ActionBar { get; private set; }
        /// <summary>
        /// Enabled only while the Products or Basket tab is current. Those are the only tabs for
        /// which OnCreateContextMenu adds items to the bar menu.
        /// </summary>
        private DelegateAction MenuAction { get; set; }
        private IContextMenu cmnOrder { get; set; }


        /// <summary>
        /// Static, so its value is shared by every instance of the screen. It carries the chosen
        /// menu item id into the confirmation callback, where it is converted to
        /// OrderRecommendationType.
        /// </summary>
        public static int OrderRecommendationTypeID
        {
            get;
            set;
        }

        #region event
        /// <summary>
        /// Static events with protected raise helpers. A subscriber stays attached across activity
        /// instances until it removes its handler.
        /// </summary>
        public static event EventHandler RecommendedOrderSelected;
        protected virtual void OnRecommendedOrderSelected(EventArgs e)
        {
            if (RecommendedOrderSelected != null)
            {
                RecommendedOrderSelected(this, e);
            }
        }

        public static event EventHandler ProductsChanged;
        protected virtual void OnProductsChanged(EventArgs e)
        {
            if (ProductsChanged != null)
            {
                ProductsChanged(this, e);
            }
        }
        #endregion

        #endregion

        #region public

        #endregion
        #endregion

        #region Definitions (Header)

        #region private

        private ListView lvwCustomAttributes { get; set; }
        private ListView lvwBasket { get; set; }
        private TextView lblGrossAmount { get; set; }
        private TextView lblDiscountAmount { get; set; }
        private TextView lblVatAmount { get; set; }
        private TextView lblTotalAmount { get; set; }
        private TextView lblCasesAmount { get; set; }
        private TextView lblSkuAmount { get; set; }
        private Button btnSave { get; set; }
        private Button btnCancel { get; set; }
        private LinearLayout llControls { get; set; }

        private Dictionary<string, ORD.GroupCodeValue> _attributes;
        /// <summary>
        /// Maps a group-code title to the chosen value. A null value is a placeholder that
        /// AddAttributeList adds for a title with no choice yet. Check treats a null or empty value
        /// as missing, and Save skips it.
        /// </summary>
        private Dictionary<string, ORD.GroupCodeValue> Attributes
        {
            get
            {
                if (_attributes == null)
                {
                    _attributes = new Dictionary<string, ORD.GroupCodeValue>();
                }

                return _attributes;
            }
        }
        /// <summary>
        /// Defaults to the next working date and is copied to OrderHeader.DtShipment on save. Check
        /// rejects a date before today.
        /// </summary>
        private DateTime ShipmentDate { get; set; }
        private string Comment { get; set; }
        private ORD.GroupCodeTitle GroupCode { get; set; }
        private ORD.OrderHeader OrderHeader { get; set; }
        /// <summary>
        /// Value list of the group last opened from the Info tab. The selection callback indexes
        /// into it, so it must not change between opening the dialog and the pick.
        /// </summary>
        private List<ORD.GroupCodeValue> GroupCodeValues { get; set; }

        /// <summary>
        /// Rows of the Info tab, in fixed positions: 0 order, 2 shipment date and 4 comment, with
        /// separators at 1 and 3. From 5 on come an optional separator and one row per group code.
        /// lvwCustomAttributes_ItemClick depends on these positions.
        /// </summary>
        private List<NavigationEntry> OrderAttributeList { get; set; }
        private NavigationAdapter _orderCustomAttributesAdapter;
        private NavigationAdapter OrderCustomAttributesAdapter
        {
            get
            {
                if (_orderCustomAttributesAdapter == null)
                {
                    _orderCustomAttributesAdapter = new NavigationAdapter(this, OrderAttributeList);
                }

                return _orderCustomAttributesAdapter;
            }
        }

        private List<OrderBasketEntry> _orderBasketEntryList;
        /// <summary>
        /// Flat copy of the valid order lines for the basket list, rebuilt by BindBasket. Its
        /// positions line up with the lvwBasket rows.
        /// </summary>
        private List<OrderBasketEntry> OrderBasketEntryList
        {
            get
            {
                if (_orderBasketEntryList == null)
                {
                    _orderBasketEntryList = new List<OrderBasketEntry>();
                }

                return _orderBasketEntryList;
            }
        }
        /// <summary>
        /// Created once in StartUp over OrderBasketEntryList.
        /// </summary>
        private OrderBasketAdapter BasketAdapter { get; set; }

        #endregion

        #region public

        #endregion

        #endregion

        #region Definitions (ProductSearch)

        #region private

        private OrderProductEntry _inputDialog;
        /// <summary>
        /// Quantity dialog for ordinary product entry. It is created on first use and reused, so
        /// its ValueChanged handler is attached only once.
        /// </summary>
        private OrderProductEntry InputDialog
        {
            get
            {
                if (_inputDialog == null)
                {
                    _inputDialog = new OrderProductEntry(this, WindowManager.DefaultDisplay);
                    _inputDialog.Activity = this;
                    _inputDialog.IsOrderScreen = true;
                    _inputDialog.ValueChanged += delegate(object sender, EventArgs e)
                    {
                        var _product = _inputDialog.Product;

                        // A non-zero quantity adds or updates the sales line. A null or zero
                        // quantity passes addDetail false, which marks the product's existing
                        // sales line invalid. For example, editing a basket row down to 0 takes it
                        // out of the basket.
                        if (_inputDialog.Product.MtQuantity != null && _inputDialog.Product.MtQuantity != 0M)
                        {
                                AddOrderDetail(_inputDialog.IsFreeOfCharge, _product, true);
                        }
                        else
                        {
                            AddOrderDetail(_inputDialog.IsFreeOfCharge, _product, false);
                        }

                        // CallPromo rebuilds the promotion options from the changed lines before
                        // BindBasket runs, so the offers that BindBasket redraws through
                        // BindPromoInfo match the new lines.
                        UpdateBadge();
                        ProductsAdapter.NotifyDataSetChanged();
                        CallPromo();
                        BindBasket();
                    };
                }

                return _inputDialog;
            }
        }

        private OrderProductEntry _inputDialogPromo;

        /// <summary>
        /// Upper limit for a free quantity. ApplySelectedPromo sets it before the promo dialog
        /// opens, and it is reset to null once that dialog reports a value.
        /// </summary>
        private decimal? MtSelectedPromoMaxAmount { get; set; }

        /// <summary>
        /// Second entry dialog, used only for free products of a promotion. Units are switched off
        /// through IsEnabledUnits, and the product arrives with the reward's unit already set.
        /// </summary>
        private OrderProductEntry InputDialogPromo
        {
            get
            {
                if (_inputDialogPromo == null)
                {
                    _inputDialogPromo = new OrderProductEntry(this, WindowManager.DefaultDisplay, true, false);
                    _inputDialogPromo.Activity = this;
                    _inputDialogPromo.IsEnabledUnits = false;
                    _inputDialogPromo.ValueChanged += delegate(object sender, EventArgs e)
                    {
                        if (_inputDialogPromo.Product.MtQuantity != null)
                        {
                            // A quantity above the reward limit is cut back to the limit after a
                            // warning. For example, with a limit of 5 and 8 entered, the line is
                            // added with 5. With no limit set, the lifted comparison with null is
                            // false, and the entry stays as typed.
                            if (_inputDialogPromo.Product.MtQuantity > MtSelectedPromoMaxAmount && _inputDialogPromo.Product.MtQuantity != null && MtSelectedPromoMaxAmount != null)
                            {
                                MobileLibrary.Utils.NotificationShow(this,
                                    string.Format("You can enter maximum {0} free products for this promotion", MtSelectedPromoMaxAmount + " " + PRD.Unit.GetInstance(_inputDialogPromo.Product.IdUnit.GetValueOrDefault()).DsUnit),
                                    MobileLibrary.Localization.Common.Warning());
                                _inputDialogPromo.Product.MtQuantity = MtSelectedPromoMaxAmount;
                            }

                            // With isFreeOfCharge true, AddOrderDetail creates a new
                            // FreeProductFromPromotion line. CalculateOrderDetail then consumes
                            // the reward named by SelectedRewardID.
                            AddOrderDetail(true, _inputDialogPromo.Product, true);
                            ProductSearch.Clear();
                            BindPromoInfo();
                        }

                        // Reset even when no quantity came back, so a later dialog does not
                        // inherit this limit.
                        MtSelectedPromoMaxAmount = null;
                    };
                }

                return _inputDialogPromo;
            }
        }

        /// <summary>
        /// Cached on first use. Maps an order id to its display text for the customer's orders of
        /// type "P", the same type Save writes. The flag passed is true when the customer has a
        /// main customer. BindAttributes shows the first entry with ElementAt(0), so the dictionary
        /// needs at least one entry.
        /// </summary>
        private Dictionary<int, string> CustomerOrders
        {
            get
            {
                if (_customerOrders == null)
                {
                    if (MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer == null)
                    {
                        _customerOrders = ORD.OrderHeader.RetrieveByCustomer(MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer.Value, false, "P").ToDictionary(e => e.IdOrder.Value, k => k.DsOrderInfo);
                    }
                    else
                    {
                        _customerOrders = ORD.OrderHeader.RetrieveByCustomer(MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer.Value, true, "P").ToDictionary(e => e.IdOrder.Value, k => k.DsOrderInfo);
                    }
                }

                return _customerOrders;
            }
        }

        #endregion

        #region public
        /// <summary>
        /// Set from the order picker to the key found at SelectedOrderPosition in CustomerOrders.
        /// </summary>
        public int? SelectedOrderID { get; set; }

        /// <summary>
        /// Index into CustomerOrders for the picker. It starts at 0, which matches the entry
        /// BindAttributes shows first.
        /// </summary>
        public int SelectedOrderPosition { get; set; }

        /// <summary>
        /// Row position of the group-code attribute being edited, held for the selection callback.
        /// </summary>
        private int itemPosition { get; set; }

        private bool isDirty = false;

        private BadgeView BasketBadge { get; set; }

        /// <summary>
        /// Static count of the valid order lines present when the order was loaded, and 0 for a new
        /// one. OnBackPressed compares it with the current count to decide whether to ask before
        /// leaving.
        /// </summary>
        public static int StartingPoint { get; set; }

        private Dictionary<int, string> _customerOrders;

        #endregion

        #region PromoDefinition
        /// <summary>
        /// The visited customer's promotions. They are passed to CalculateOrders and listed as
        /// plain rows by BindCustomerPromotions.
        /// </summary>
        private List<PRM.Promotion> CustomerPromotions { get; set; }
        /// <summary>
        /// Results of the last CallPromo, which replaces these lists with new ones. After a free
        /// product is taken, CalculateOrderDetail narrows FreeProductOptions and DiscountOptions.
        /// </summary>
        private List<PRM.PromoDiscountOptions> DiscountOptions { get; set; }
        private List<PRM.PromoFreeProductOptions> FreeProductOptions { get; set; }
        private List<PRM.PromoDueOptions> DueOptions { get; set; }
        /// <summary>
        /// Rewards the user has chosen. Unlike the option lists, it survives CallPromo and is
        /// passed back into CalculateOrders. Switching orders sets it to null, and CallPromo then
        /// recreates it empty.
        /// </summary>
        private List<PRM.PromoSelectedOptions> SelectedOptions { get; set; }

        private bool AtLeastOneProductAdded { get; set; }

        #endregion

        /// <summary>
        /// Stops a second tap on Save from queueing another save while one is pending. It is
        /// cleared after Check and Save have run, whether or not they succeeded.
        /// </summary>
        private bool IsOrderSaving { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Builds the screen in dependency order. Views and handlers come first, then OrderHeader
        /// before the first search, because Search reads its lines. CustomerPromotions and the
        /// empty option lists are set before StartUp binds the attribute and promotion rows. Any
        /// exception shows its message and closes the activity when the notice is dismissed.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            try
            {
                // None keeps the favorites-first order that Search produces until the user picks a
                // sort.
                SelectedSorting = SortingBy.None;
                // Android requires RequestWindowFeature to run before SetContentView.
                RequestWindowFeature(WindowFeatures.NoTitle);
                SetContentView(Resource.Layout.Order);
                ActionBar = FindViewById<ActionBar>(Resource.Id.top_basket_bar);
                ActionBar.SetTitle(Resources.GetString(Resource.String.basket));
                ActionBar.SetLogo(Resource.Drawable.transparent);
                MenuAction = new DelegateAction(OpenMenu, Resource.Drawable.ic_add);
                ActionBar.AddAction(MenuAction, true);
                // Starts disabled because the first tab, Info, has no bar menu items.
                ActionBar.DisableAction(MenuAction);
                RegisterForContextMenu(ActionBar);

                lvwCustomAttributes = FindViewById<ListView>(Resource.Id.lvw_customAttributes);
                lvwCustomAttributes.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwCustomAttributes_ItemClick);
                lblDiscountAmount = FindViewById<TextView>(Resource.Id.lbl_discount_amount);
                lblGrossAmount = FindViewById<TextView>(Resource.Id.lbl_gross_amount);
                lblVatAmount = FindViewById<TextView>(Resource.Id.lbl_vat_amount);
                lblTotalAmount = FindViewById<TextView>(Resource.Id.lbl_basket_total);
                lblCasesAmount = FindViewById<TextView>(Resource.Id.lbl_total_cases);
                lblSkuAmount = FindViewById<TextView>(Resource.Id.lbl_total_sku);
                lvwBasket = FindViewById<ListView>(Resource.Id.lvw_basket);
                lvwBasket.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwBasket_ItemClick);
                lvwBasket.ItemLongClick += new EventHandler<AdapterView.ItemLongClickEventArgs>(lvwBasket_ItemLongClick);
                llControls = FindViewById<LinearLayout>(Resource.Id.ll_controls);
                btnSave = FindViewById<Button>(Resource.Id.btn_save);
                btnSave.Click += delegate
                {
                    if (!IsOrderSaving)
                    {
                        IsOrderSaving = true;
                        this.LoadingShow(Resource.String.saving);
                        // Check and Save run on the queue. Check hides the loading view itself
                        // when it finds errors, and Save hides it on both outcomes.
                        this.InvoikeInQueue(t =>
                               {
                                   if (Check())
                                   {
                                       Save();
                                   }

                                   IsOrderSaving = false;
                               }
                        );
                    }
                };
                btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);
                btnCancel.Click += delegate
                {
                    MobileLibrary.Utils.ConfirmShow(this, Resource.String.confirm_cancelOrder, Resource.String.rejected, delegate
                    {
                        this.LoadingShow(Resource.String.saving);
                        this.InvoikeInQueue(t =>
                               {
                                   CancelOrder();
                               }
                        );
                    });
                };

                // Tabs are added in the TabIDs order. The string tags given here are what the
                // TabChanged handler compares.
                TabHost.AddTab(TabHost.NewTabSpec("Info")
                       .SetIndicator(Resources.GetString(Resource.String.attribute), Resources.GetDrawable(Resource.Drawable.ic_settings_b))
                       .SetContent(Resource.Id.lvw_customAttributes));
                TabHost.AddTab(TabHost.NewTabSpec("Products")
                       .SetIndicator(Resources.GetString(Resource.String.products), Resources.GetDrawable(Resource.Drawable.ic_products))
                       .SetContent(Resource.Id.ll_products));
                TabHost.AddTab(TabHost.NewTabSpec("Promotions")
                       .SetIndicator(Resources.GetString(Resource.String.promotions), Resources.GetDrawable(Resource.Drawable.ic_products))
                       .SetContent(Resource.Id.ll_promotions));
                TabHost.AddTab(TabHost.NewTabSpec("Basket")
                       .SetIndicator(Resources.GetString(Resource.String.basket), Resources.GetDrawable(Resource.Drawable.ic_basket))
                       .SetContent(Resource.Id.ll_basket));

                TabHost.TabChanged += delegate(object sender, TabHost.TabChangeEventArgs e)
                {
                    // Entering the basket drops the record of recommended products, so a later
                    // recommendation run no longer invalidates those lines. The basket is then
                    // recalculated and redrawn.
                    if (e.TabId == "Basket")
                    {
                        RecommendedProductList.Clear();
                        BindBasket();
                    }

                    if (e.TabId == "Products" || e.TabId == "Basket")
                    {
                        ActionBar.EnableAction(MenuAction);
                    }
                    else
                    {
                        ActionBar.DisableAction(MenuAction);
                    }
                };

                chkWarehouse = FindViewById<CheckBox>(Resource.Id.chk_warehouse);
                chkWarehouse.CheckedChange += delegate
                {
                    SearchWithThread(true);
                };
                spnCategory = FindViewById<CustomSpinner>(Resource.Id.spn_category);
                spnCategory.SetAdapter(CategoriesAdapter);
                // Every filter change leads to a full product search through these handlers.
                spnCategory.ItemSelectedNew += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnCategory_ItemSelected);
                spnBrand = FindViewById<CustomSpinner>(Resource.Id.spn_brand);
                spnBrand.SetAdapter(BrandsAdapter);
                spnBrand.ItemSelectedNew += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnBrand_ItemSelected);
                spnSize = FindViewById<CustomSpinner>(Resource.Id.spn_size);
                // The size spinner uses the non-generic adapter directly over Sizes, and it gets a
                // new adapter each time Sizes is refilled.
                spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
                spnSize.ItemSelectedNew += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnSize_ItemSelected);
                lvwProducts = FindViewById<ListView>(Resource.Id.lvw_products);
                lvwProducts.Adapter = ProductsAdapter;
                lvwProducts.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwProducts_ItemClick);
                // This header is used for a new order until an existing one is chosen through
                // RetrieveOrder.
                OrderHeader = ORD.OrderHeader.GetInstance();
                // A queued full search fills the Products tab with the default filters.
                SearchWithThread(true);

                CustomerPromotions = MobileLibrary.UIFacade.Visit.SelectedCustomer.Promotions;

                lvwPromotions = FindViewById<ListView>(Resource.Id.lvw_promotions);
                lvwPromotions.Adapter = PromotionsAdapter;
                lvwPromotions.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwPromotions_ItemClick);
                lvwPromotions.ItemLongClick += new EventHandler<AdapterView.ItemLongClickEventArgs>(lvwPromotions_ItemLongClick);
                // The menu is opened by lvwPromotions_ItemLongClick after it has set
                // SelectedRewardID.
                RegisterForContextMenu(lvwPromotions);

                FreeProductOptions = new List<PRM.PromoFreeProductOptions>();
                DiscountOptions = new List<PRM.PromoDiscountOptions>();
                DueOptions = new List<PRM.PromoDueOptions>();
                SelectedOptions = new List<PRM.PromoSelectedOptions>();

                StartUp();
            }
            catch (Exception ex)
            {
                MobileLibrary.Utils.NotificationShow(this, ex.Message, Resource.String.error, () =>
                {
                    Finish();
                });
            }
        }

        /// <summary>
        /// Releases the product entry dialog before the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            this.DisposeDialog(_inputDialog);
            base.OnDestroy();
        }

        /// <summary>
        /// Only the number of valid lines is compared. A loaded order with 3 lines that now has 4
        /// asks for confirmation. Changing a quantity without adding or removing lines leaves the
        /// count at 3, so the screen closes at once.
        /// </summary>
        public override void OnBackPressed()
        {
            if (StartingPoint != OrderHeader.OrderDetails.Count(e => e.Valid))
            {
                MobileLibrary.Utils.ConfirmShow(this, Resource.String.confirm_exitWithoutSave, () =>
                {
                    Finish();
                });
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Handles the product picker that ApplySelectedPromo starts with request code 1. The
        /// chosen product is read from ProductSearch's static state and cloned, so the new free
        /// line does not share that instance. ProductSearch.Clear then drops the state before the
        /// offers are redrawn.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok && requestCode == 1 && !ProductSearch.IsCanceledByUser)
            {
                var _product = (PRD.ProductCache)ProductSearch.SelectedProduct.Clone();

                AddOrderDetail(true, _product, true);
                ProductSearch.Clear();
                BindPromoInfo();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Row positions follow the layout built in BindAttributes: 0 order, 2 shipment date, 4
        /// comment, and group codes after position 5. The separator rows at 1, 3 and 5 match no
        /// branch and do nothing.
        /// </summary>
        private void lvwCustomAttributes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Position == 0)
            {
                MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.order), CustomerOrders.Values.ToList(), SelectedOrderPosition, delegate(int index)
                {
                    // Picking the order that is already selected does nothing.
                    if (SelectedOrderPosition != index)
                    {
                        this.LoadingShow(Resource.String.loading);
                        this.InvoikeInQueue(t =>
                       {
                           // Everything tied to the previous order is reset before RetrieveOrder
                           // loads the new one. RetrieveOrder then sets StartingPoint,
                           // ShipmentDate and Comment from the saved header when one exists.
                           // SelectedOptions is nulled so that CallPromo starts the new order with
                           // no chosen rewards.
                           SelectedOrderPosition = index;
                           SelectedOrderID = CustomerOrders.Keys.ElementAt(index);
                           ShipmentDate = MobileLibrary.Utils.GetNextWorkingDate();
                           Comment = string.Empty;
                           StartingPoint = 0;
                           RecommendedProductList.Clear();
                           SelectedOptions = null;
                           RetrieveOrder(SelectedOrderID.Value);
                           this.LoadingHide();
                           // Search(false) reruns over the current product rows to copy the new
                           // order's quantities into them.
                           Search(false);

                           // BindAttributes rebuilds the rows with the first order's text at
                           // position 0. The selected order's text, date and comment are therefore
                           // written over positions 0, 2 and 4 afterwards.
                           this.InvokeWithinThread(() =>
                           {
                               BindAttributes();
                               OrderAttributeList[0].DsEntryInfo = CustomerOrders[SelectedOrderID.Value];
                               OrderAttributeList[2].DsEntryInfo = ShipmentDate.ToShortDateString();
                               OrderAttributeList[4].DsEntryInfo = Comment;
                           });
                       }
                       );
                    }
                });
            }
            else if (e.Position == 2)
            {
                MobileLibrary.Utils.DateTimeDialogShow(this, ShipmentDate, delegate(DateTime date)
                {
                    ShipmentDate = date;
                    OrderAttributeList[2].DsEntryInfo = ShipmentDate.ToShortDateString();
                    OrderCustomAttributesAdapter.NotifyDataSetChanged();
                });
            }
            else if (e.Position == 4)
            {
                MobileLibrary.Utils.TextViewDialogShow(this, OrderAttributeList[e.Position].DsEntry, Comment, delegate(string value)
                {
                    Comment = value;
                    OrderAttributeList[e.Position].DsEntryInfo = value;
                    OrderCustomAttributesAdapter.NotifyDataSetChanged();
                });
            }
            else if (e.Position > 5)
            {
                string title = string.Empty;

                // The code treats e.Id as the group number 1 to 5 that AddAttributeList stores in
                // IdEntry. Any other id falls through to group 5.
                if (e.Id == 1)
                {
                    GroupCodeValues = GroupCode.Values(1);
                    title = GroupCode.DsTitle1;
                }
                else if (e.Id == 2)
                {
                    GroupCodeValues = GroupCode.Values(2);
                    title = GroupCode.DsTitle2;
                }
                else if (e.Id == 3)
                {
                    GroupCodeValues = GroupCode.Values(3);
                    title = GroupCode.DsTitle3;
                }
                else if (e.Id == 4)
                {
                    GroupCodeValues = GroupCode.Values(4);
                    title = GroupCode.DsTitle4;
                }
                else
                {
                    GroupCodeValues = GroupCode.Values(5);
                    title = GroupCode.DsTitle5;
                }


                itemPosition = e.Position;
                var gcv = GroupCodeValues.Select(k => k.DsValue).ToList();
                // The dialog opens on the current value when that value is in the list, and
                // otherwise on the first value.
                int selectedIndex = 0;

                if (!string.IsNullOrEmpty(OrderAttributeList[itemPosition].DsEntryInfo) && gcv.Contains(OrderAttributeList[itemPosition].DsEntryInfo))
                {
                    selectedIndex = gcv.IndexOf(OrderAttributeList[itemPosition].DsEntryInfo);
                }

                MobileLibrary.Utils.SingleSelectDialogShow(this, title, gcv, selectedIndex, delegate(int index)
                {
                    // The choice is stored under the row's title, the same key that BindAttributes
                    // and AddAttributeList used, so Save finds it by the GroupCode title.
                    Attributes[OrderAttributeList[itemPosition].DsEntry] = GroupCodeValues[index];
                    OrderAttributeList[lvwCustomAttributes.CheckedItemPosition].DsEntryInfo = GroupCodeValues[index].DsValue;
                    OrderCustomAttributesAdapter.NotifyDataSetChanged();
                });
            }
        }

        /// <summary>
        /// Free promotion lines cannot be edited here. For a sales line, the row's item id is
        /// treated as the product id when finding the valid sales line. Its unit and quantity are
        /// copied into the line's product cache so the dialog opens with the current values. The
        /// dialog's ValueChanged handler writes the edit back.
        /// </summary>
        private void lvwBasket_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (OrderBasketEntryList[e.Position].FlFree == false)
            {
                var det = OrderHeader.OrderDetails.First(k => k.IdOrderDetailType != ORD.OrderDetailTypes.FreeProductFromPromotion && k.IdProduct.Value == (int)lvwBasket.GetItemIdAtPosition(e.Position) && k.Valid);
                det.ProductCache.IdUnit = det.IdUnit;
                det.ProductCache.MtQuantity = det.MtQuantity;

                InputDialog.IsFreeOfCharge = false;
                InputDialog.Product = det.ProductCache;
                InputDialog.Show();

            }
            else
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.cannotEditReward, Resource.String.warning);
            }
        }

        private void lvwBasket_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The product is cloned from the cache by the row's item id, to build the confirmation
            // text and pass its id. FlFree from the basket row chooses whether a sales line or a
            // free line is removed.
            PRD.ProductCache _product = (PRD.ProductCache)MobileLibrary.Utils.SfaProductCache[(int)lvwBasket.GetItemIdAtPosition(e.Position)].Clone();

            MobileLibrary.Utils.ConfirmShow(this, string.Format(Resources.GetString(Resource.String.order_deleteProduct), _product.DsProductLong), delegate
            {
                DeleteProductInList(OrderBasketEntryList[e.Position].FlFree, _product.IdProduct);
            });
        }

        /// <summary>
        /// Menu group ids route the choice in OnContextItemSelected: 0 recommendations and 3
        /// sorting on the Products tab, 2 stock update on the Basket tab, and 1 promotion actions
        /// on the promotions list. The recommendation item ids are the OrderRecommendationType
        /// values.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            menu.SetHeaderTitle(Resource.String.menu);

            if (v.Id == Resource.Id.top_basket_bar)
            {
                if (TabHost.CurrentTab == (int)TabIDs.Products)
                {
                    var submenu = menu.AddSubMenu(Resources.GetString(Resource.String.order_recommended));
                    submenu.Add(0, (int)OrderRecommendationType.ExactlyAsRecommended, 0, Resources.GetString(Resource.String.order_recommended_ExactlyAsRecommended));
                    submenu.Add(0, (int)OrderRecommendationType.ToCaseRoundUp, 1, Resources.GetString(Resource.String.order_recommended_ToCaseRoundUp));
                    submenu.Add(0, (int)OrderRecommendationType.ToCaseRoundDown, 2, Resources.GetString(Resource.String.order_recommended_ToCaseRoundDown));
                    submenu.Add(0, (int)OrderRecommendationType.ToMinSalesQuantityRoundUp, 3, Resources.GetString(Resource.String.order_recommended_ToMinSalesQuantityRoundUp));
                    submenu.Add(0, (int)OrderRecommendationType.ToMinSalesQuantityRoundDown, 4, Resources.GetString(Resource.String.order_recommended_ToMinSalesQuantityRoundDown));

                    menu.Add(3, 1, 0, Resources.GetString(Resource.String.sortBy));

                    cmnOrder = menu;
                }
                else if (TabHost.CurrentTab == (int)TabIDs.Basket)
                {
                    menu.Add(2, 1, 0, Resources.GetString(Resource.String.order_updateStock));
                }
            }
            else if (v.Id == Resource.Id.lvw_promotions)
            {
                menu.Add(1, 1, 0, Resource.String.enter);
                // Preview is shown but disabled, so Enter is the item that reaches
                // ApplySelectedPromo.
                menu.Add(1, 2, 1, Resource.String.preview).SetEnabled(false);
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The submenu header shares group 0, so HasSubMenu filters it out, and only a concrete
            // recommendation item goes on.
            if (item.GroupId == 0)
            {
                if (!item.HasSubMenu)
                {
                    OrderRecommendationTypeID = item.ItemId;

                    MobileLibrary.Utils.ConfirmShow(this, Resource.String.order_recommendations, delegate()
                    {
                        // Confirming first invalidates the sales lines created by the previous
                        // recommendation run, so a new run replaces those lines instead of adding
                        // to them.
                        if (RecommendedProductList.Any())
                        {
                            foreach (var product in RecommendedProductList)
                            {
                                var det = OrderHeader.OrderDetails.FirstOrDefault(k => k.Valid && k.IdOrderDetailType == ORD.OrderDetailTypes.Sales &&
                                  k.IdProduct == product.Key);

                                if (det != null)
                                {
                                    det.Valid = false;
                                }
                            }

                            RecommendedProductList.Clear();
                        }

                        // Filters are cleared so the recommendation search covers every category,
                        // brand and size. The queued full search then applies RecommendationType.
                        RecommendationType = (OrderRecommendationType)Enum.ToObject(typeof(OrderRecommendationType), OrderRecommendationTypeID);
                        ClearCriteria();
                        SearchWithThread(true);
                    }, delegate()
                    {
                        // Declining keeps the lines but forgets which products were recommended.
                        RecommendedProductList.Clear();
                    });
                }
            }
            else if (item.GroupId == 1)
            {
                if (item.ItemId == 1)
                {
                    ApplySelectedPromo();
                }
            }
            else if (item.GroupId == 2)
            {
                UpdateStock();
            }
            else if (item.GroupId == 3)
            {
                // The current SelectedSorting is passed as the preselected index, and None
                // converts to -1. The chosen index is cast back through the enum, so index 2
                // becomes Code.
                MobileLibrary.Utils.SingleSelectDialogShow(
                        this,
                        Resources.GetString(Resource.String.sortBy),
                        SortingByList,
                        Convert.ToInt32(SelectedSorting),
                        delegate(int value)
                        {
                            SelectedSorting = (SortingBy)Enum.ToObject(typeof(SortingBy), value);
                            OrderByProducts();
                        });
            }

            return true;
        }

        private void lvwPromotions_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        private void lvwPromotions_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // IdEntry of an offer row is a promotion reward id. ApplySelectedPromo and
            // CalculateOrderDetail read it later from SelectedRewardID.
            SelectedRewardID = PromotionList[e.Position].IdEntry;
            lvwPromotions.ShowContextMenu();
        }

        private void lvwProducts_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The dialog gets the list's own product object, not a copy, so values set by the
            // dialog show directly in the row.
            InputDialog.Product = ProductList[e.Position];
            InputDialog.IsFreeOfCharge = false;
            InputDialog.Show();
        }

        /// <summary>
        /// e.Id is the category id from CategoriesAdapter, and 0 restores all brands and sizes. For
        /// any other id, the brands and sizes of that category are kept, plus entries whose IdBrand
        /// or IdCategorySubDetail is 0, which stay available in every category.
        /// </summary>
        private void spnCategory_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (e.Id == 0)
            {
                Brands.ReplaceAllExistingItems(MobileLibrary.UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                Sizes.ReplaceAllExistingItems(MobileLibrary.UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
            }
            else
            {
                Brands.ReplaceAllExistingItems(
                    MobileLibrary.UIFacade.Brands.Where(k => k.IdCategory == e.Id || k.IdBrand == 0).Select(k => k.DsBrand).Distinct().ToList()
                    );

                Sizes.ReplaceAllExistingItems(
                    MobileLibrary.UIFacade.CategorySubDetails.Where(k => k.IdCategory == e.Id || k.IdCategorySubDetail == 0).Select(k => k.DsCategorySubDetail).Distinct().ToList()
                    );
            }

            // The brand is reset to position 0, and the size spinner gets a new adapter over the
            // refilled Sizes before the full search.
            BrandsAdapter.NotifyDataSetChanged();
            spnBrand.SetSelectedItem(0);
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
            SearchWithThread(true);
        }

        /// <summary>
        /// Narrows the size list to sub-details that have products matching the current category
        /// and brand, then reruns the search. With a category and a brand chosen, the brand row is
        /// the first one with that name in that category. With a category only, products of that
        /// category count. With no category, the categories in which the brand name appears are
        /// used.
        /// </summary>
        private void spnBrand_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            PRD.Brand selectedBrand = null;
            List<int> idCategories = null;

            if (spnCategory.SelectedItemPosition > 0)
            {
                if (spnBrand.SelectedItemPosition > 0)
                {
                    selectedBrand = MobileLibrary.UIFacade.Brands.First(k => k.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && k.IdCategory == spnCategory.SelectedItemId);
                }
            }
            else
            {
                idCategories = MobileLibrary.UIFacade.Brands.Where(k => k.DsBrand.Equals(spnBrand.SelectedItem.ToString())).Select(k => k.IdCategory).ToList();
            }

            // Joining the sub-details with the cached products keeps only sizes that occur on at
            // least one product. Distinct removes repeats of the same size text.
            Sizes.ReplaceAllExistingItems(MobileLibrary.UIFacade.CategorySubDetails.Join(
                MobileLibrary.Utils.SfaProductCache.Values,
                k => k.IdCategorySubDetail,
                l => l.IdCategorySubDetail,
                (k, l) => new
                {
                    SubDetail = k,
                    Product = l
                }
                ).Where(k =>
                    (spnCategory.SelectedItemPosition != 0
                    ? (
                        spnBrand.SelectedItemPosition != 0
                        ? (k.Product.IdBrand.Equals(selectedBrand.IdBrand) && k.Product.IdCategory.Equals(selectedBrand.IdCategory))
                        : (k.Product.IdCategory == spnCategory.SelectedItemId)
                        )
                    : (idCategories.Contains(k.Product.IdCategory))
                    )
                )
                .Select(k => k.SubDetail.DsCategorySubDetail).Distinct().ToList()
            );
            // The empty first entry stands for no size filter at position 0, which Search treats
            // as unfiltered.
            Sizes.Insert(0, string.Empty);
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
            SearchWithThread(true);
        }

        private void spnSize_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            SearchWithThread(true);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Resets the per-order state for a new order and binds the Info and Promotions tabs.
        /// OrderAttributeList must exist before BindAttributes fills it, and the adapters are
        /// assigned before the first NotifyDataSetChanged.
        /// </summary>
        private void StartUp()
        {
            StartingPoint = 0;
            ShipmentDate = MobileLibrary.Utils.GetNextWorkingDate();
            Comment = string.Empty;
            GroupCode = ORD.GroupCodeTitle.GetInstance();
            OrderAttributeList = new List<NavigationEntry>();
            BasketAdapter = new OrderBasketAdapter(this, OrderBasketEntryList);
            lvwBasket.Adapter = BasketAdapter;
            lvwCustomAttributes.Adapter = OrderCustomAttributesAdapter;
            BindAttributes();
            BindCustomerPromotions(CustomerPromotions);
        }

        /// <summary>
        /// Adds the Info row for one group title. A title with no current value gets an empty row
        /// and a null entry in Attributes, which Check later reports if the group is mandatory.
        /// </summary>
        private void AddAttributeList(int id, string key)
        {
            if (Attributes.ContainsKey(key))
            {
                OrderAttributeList.Add(new NavigationEntry() { IdEntry = id, DsEntry = key, DsEntryInfo = Attributes[key].DsValue, IdItemType = ItemType.Navigation });
            }
            else
            {
                OrderAttributeList.Add(new NavigationEntry() { IdEntry = id, DsEntry = key, DsEntryInfo = string.Empty, IdItemType = ItemType.Navigation });
                Attributes.Add(key, null);
            }
        }

        /// <summary>
        /// Works in two passes. The first fills Attributes from the header's stored group ids, and
        /// the second rebuilds the rows. First() throws when a stored id is not among that group's
        /// values. For example, with titles for groups 1 and 3, the rows are order, separator,
        /// date, separator, comment, separator, group 1 and group 3, eight in total.
        /// </summary>
        private void BindAttributes()
        {
            #region Attributes
            Attributes.Clear();

            if (GroupCode != null)
            {
                if (OrderHeader.IdGroupCode1 != null && !string.IsNullOrEmpty(GroupCode.DsTitle1) && GroupCode.Values(1).Any())
                {
                    Attributes.Add(GroupCode.DsTitle1, GroupCode.Values(1).Where(e => e.IdValue == OrderHeader.IdGroupCode1).First());
                }
                if (OrderHeader.IdGroupCode2 != null && !string.IsNullOrEmpty(GroupCode.DsTitle2) && GroupCode.Values(2).Any())
                {
                    Attributes.Add(GroupCode.DsTitle2, GroupCode.Values(2).Where(e => e.IdValue == OrderHeader.IdGroupCode2).First());
                }
                if (OrderHeader.IdGroupCode3 != null && !string.IsNullOrEmpty(GroupCode.DsTitle3) && GroupCode.Values(3).Any())
                {
                    Attributes.Add(GroupCode.DsTitle3, GroupCode.Values(3).Where(e => e.IdValue == OrderHeader.IdGroupCode3).First());
                }
                if (OrderHeader.IdGroupCode4 != null && !string.IsNullOrEmpty(GroupCode.DsTitle4) && GroupCode.Values(4).Any())
                {
                    Attributes.Add(GroupCode.DsTitle4, GroupCode.Values(4).Where(e => e.IdValue == OrderHeader.IdGroupCode4).First());
                }
                if (OrderHeader.IdGroupCode5 != null && !string.IsNullOrEmpty(GroupCode.DsTitle5) && GroupCode.Values(5).Any())
                {
                    Attributes.Add(GroupCode.DsTitle5, GroupCode.Values(5).Where(e => e.IdValue == OrderHeader.IdGroupCode5).First());
                }
            }

            OrderAttributeList.Clear();

            if (GroupCode != null)
            {
                if (!string.IsNullOrEmpty(GroupCode.DsTitle1) && GroupCode.Values(1).Any())
                {
                    AddAttributeList(1, GroupCode.DsTitle1);
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle2) && GroupCode.Values(2).Any())
                {
                    AddAttributeList(2, GroupCode.DsTitle2);
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle3) && GroupCode.Values(3).Any())
                {
                    AddAttributeList(3, GroupCode.DsTitle3);
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle4) && GroupCode.Values(4).Any())
                {
                    AddAttributeList(4, GroupCode.DsTitle4);
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle5) && GroupCode.Values(5).Any())
                {
                    AddAttributeList(5, GroupCode.DsTitle5);
                }

                // The separator before the group rows is added only when at least one group row
                // exists. It ends up at position 5.
                if (OrderAttributeList.Any())
                {
                    OrderAttributeList.Insert(0, new NavigationEntry() { IdItemType = ItemType.Seperator });
                }
            }

            // The fixed rows are inserted at the front after the group rows are built, which
            // pushes the group rows to position 5 and beyond. The order row shows the first
            // CustomerOrders entry.
            OrderAttributeList.Insert(0, new NavigationEntry() { DsEntry = Resources.GetString(Resource.String.order), DsEntryInfo = CustomerOrders.Values.ElementAt(0), IdItemType = ItemType.Navigation });//Order
            OrderAttributeList.Insert(1, new NavigationEntry() { IdItemType = ItemType.Seperator });
            OrderAttributeList.Insert(2, new NavigationEntry() { DsEntry = Resources.GetString(Resource.String.orderDate), DsEntryInfo = ShipmentDate.ToShortDateString(), IdItemType = ItemType.Navigation });//Order Date
            OrderAttributeList.Insert(3, new NavigationEntry() { IdItemType = ItemType.Seperator });
            OrderAttributeList.Insert(4, new NavigationEntry() { DsEntry = Resources.GetString(Resource.String.comment), DsEntryInfo = Comment, IdItemType = ItemType.Navigation });//Comments
            #endregion

            OrderCustomAttributesAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Loads the header for the chosen id. When the loaded header has an IdOrder, its total is
        /// kept as MtTotalAmountPrevious, and its date, note and valid line count become the screen
        /// state. Otherwise it is set up as a new order, billed to the main customer when there is
        /// one and delivered to the selected customer. Promotions are then recalculated for the
        /// loaded lines.
        /// </summary>
        private void RetrieveOrder(int idOrder)
        {
            OrderHeader = ORD.OrderHeader.GetInstance(idOrder);

            if (OrderHeader.IdOrder != null)
            {
                OrderHeader.MtTotalAmountPrevious = OrderHeader.MtTotalAmount;
                ShipmentDate = OrderHeader.DtShipment;
                Comment = OrderHeader.DsNote;
                StartingPoint = OrderHeader.OrderDetails.Count(k => k.Valid == true);
            }
            else
            {
                OrderHeader.IdCustomer = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer ?? MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer;
                OrderHeader.IdCustomerDelivery = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer;
                ShipmentDate = MobileLibrary.Utils.GetNextWorkingDate();
            }

            CallPromo();
        }

        /// <summary>
        /// Fills a line from its product's unit and price for the line's IdUnit and lets the line
        /// compute its amounts. For a free promotion line, it also turns the whole gross amount
        /// into a promotion discount and consumes the reward.
        /// </summary>
        private void CalculateOrderDetail(ORD.OrderDetail orderDetail, bool isNewDetail)
        {
            var _product = orderDetail.ProductCache;

            // Get detail specific data
            var unit = _product.Units.Where(e => e.IdUnit == orderDetail.IdUnit).First();
            // First() throws if the product has no unit or no price for the line's unit.
            var price = _product.Prices.Where(e => e.IdUnit == orderDetail.IdUnit).First();

            // Set initial data
            orderDetail.Valid = true;
            orderDetail.IdOrderDetailStatus = ORD.OrderStatuses.Saved;
            // orderDetail.Calculate works from the fields assigned here, so these assignments must
            // come before it. The free-product block after it overrides part of what it computes.
            orderDetail.IdProductType = _product.IdProductType;
            orderDetail.MtQuantityBilled = 0;
            orderDetail.MtQuantityShipped = 0;
            orderDetail.MtDiscountCustomerRate = 0;
            orderDetail.MtDiscountAgentRate = 0;
            orderDetail.MtPriceUnit = price.MtPrice;
            orderDetail.MtWeightNet = unit.MtWeightNet;
            orderDetail.MtWeightGross = unit.MtWeightGross;
            orderDetail.MtTaxRate = _product.MtTaxRate;
            orderDetail.DsProduct = _product.DsProduct;
            orderDetail.DsProductNo = _product.DsProductNo;

            // Do calculations
            orderDetail.Calculate();

            // Do promotional-specific calculations
            if (orderDetail.IdOrderDetailType == ORD.OrderDetailTypes.FreeProductFromPromotion)
            {
                // The reward comes from SelectedRewardID, set when the promotion row was
                // long-pressed. First() throws if that reward is no longer among
                // FreeProductOptions.
                PRM.PromoFreeProductOptions selectedFreeProduct = FreeProductOptions.First(k => k.IdPromotionReward == SelectedRewardID);
                orderDetail.IdUnit = selectedFreeProduct.IdUnit;
                orderDetail.MtPriceUnit = price.MtPrice;
                orderDetail.MtDiscountCustomerAmount = 0;
                orderDetail.MtDiscountCustomerRate = 0;
                orderDetail.DsDiscountCustomer = string.Empty;
                orderDetail.MtDiscountCustomerCoShare = 0;
                orderDetail.MtDiscountAgentRate = 0;
                orderDetail.MtDiscountAgentAmount = 0;
                // Free goods keep their price but are fully discounted. With a gross of 120,
                // MtDiscountTotal and MtDiscountPromotion become 120, and the net price and tax
                // become 0.
                orderDetail.MtDiscountTotal = orderDetail.MtPriceGross;
                orderDetail.MtDiscountPromotion = orderDetail.MtPriceGross;
                orderDetail.MtPriceNet = 0;
                orderDetail.MtTaxAmount = 0;
                var un = MobileLibrary.Utils.SfaProductCache[_product.IdProduct].Units.First(k => k.IdUnit == selectedFreeProduct.IdUnit);
                // Weights use the reward's unit. For example, 3 units of 0.5 net weight give 1.5.
                orderDetail.MtWeightNet = orderDetail.MtQuantity * un.MtWeightNet;
                orderDetail.MtWeightGross = orderDetail.MtQuantity * un.MtWeightGross;

                // The attached promotion record marks the line as 100% promotion, carrying the
                // reward's ids, its company share and the gross amount as the promotion amount.
                ORD.OrderDetailPromo promo = ORD.OrderDetailPromo.GetInstance();
                promo.IdPromotion = selectedFreeProduct.IdPromotion;
                promo.IdPromotionRule = selectedFreeProduct.IdPromotionRule;
                promo.IdPromotionReward = selectedFreeProduct.IdPromotionReward;
                promo.MtPromotionRate = 100;
                promo.MtMaxDiscountRate = 100;
                promo.MtCompanyShare = (decimal)selectedFreeProduct.MtCompanyShare;
                promo.MtPromotionAmount = orderDetail.MtPriceGross;
                promo.FlFree = true;
                promo.Valid = true;
                orderDetail.Promotions.Add(promo);

                bool isNewSelection = false;

                // Prepare selected free product promo details for further saving
                PRM.PromoSelectedOptions selectedOption = null;

                // Records the chosen reward in SelectedOptions only once, reusing an existing
                // entry for the same promotion, rule and reward, so that CallPromo keeps honouring
                // it.
                if (SelectedOptions.Any())
                {
                    selectedOption = SelectedOptions.FirstOrDefault(k => k.IdPromotion == promo.IdPromotion &&
                       k.IdPromotionRule == promo.IdPromotionRule && k.IdPromotionReward == promo.IdPromotionReward);
                }

                if (selectedOption == null)
                {
                    selectedOption = new PRM.PromoSelectedOptions();
                    isNewSelection = true;
                }

                selectedOption.IdPromotion = promo.IdPromotion.Value;
                selectedOption.IdPromotionRule = promo.IdPromotionRule.Value;
                selectedOption.IdPromotionReward = promo.IdPromotionReward.Value;

                if (isNewSelection)
                {
                    SelectedOptions.Add(selectedOption);
                }

                // Taking the whole offered quantity removes every option of this rule. Taking part
                // of it lowers the remaining quantity: with 5 offered and 2 taken, 3 remain.
                if (orderDetail.MtQuantity == selectedFreeProduct.MtQuantity)
                {
                    FreeProductOptions = FreeProductOptions.Where(k => k.IdPromotionRule != selectedOption.IdPromotionRule).ToList();
                }
                else
                {
                    selectedFreeProduct.MtQuantity -= orderDetail.MtQuantity.ToInt32();
                }

                var promotion = PRM.Promotion.GetInstance(promo.IdPromotion.Value);

                // For BothOr promotions, taking a free product removes this promotion's discount
                // options. Its free-product options also go once nothing is left, and otherwise
                // only valid options for this same reward stay.
                if (promotion.IdApplicationCondition == PRM.ApplicationConditions.BothOr)
                {
                    DiscountOptions = DiscountOptions.Where(k => k.Valid && k.IdPromotion != promo.IdPromotion).ToList();

                    if (selectedFreeProduct.MtQuantity == 0)
                    {                        
                        FreeProductOptions = FreeProductOptions.Where(k => k.Valid && k.IdPromotion != promo.IdPromotion).ToList();
                    }
                    else
                    {                        
                        FreeProductOptions = FreeProductOptions.Where(k => k.Valid && (k.IdPromotion != promo.IdPromotion || k.IdPromotionReward == promo.IdPromotionReward)).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Collects every error before showing them together. Outstanding AtTheBeginningWanted
        /// options block saving and switch to the Promotions tab. Mandatory group codes without a
        /// value, and a shipment date before today, are also errors. On any error, the loading view
        /// opened by the Save handler is hidden and the messages are shown joined by line breaks.
        /// </summary>
        private bool Check()
        {
            List<string> errorList = new List<string>();

            if (FreeProductOptions != null)
            {
                if (FreeProductOptions.Any(k=>k.ApplicationMode == PRM.ApplicationModes.AtTheBeginningWanted))
                {
                    errorList.Add(Resources.GetString(Resource.String.order_freeProductPromotionNotSatisfied));
                    TabHost.CurrentTab = (int)TabIDs.Promotions;
                }
            }

            if (DiscountOptions != null)
            {
                if (DiscountOptions.Any(k=>k.ApplicationMode == PRM.ApplicationModes.AtTheBeginningWanted))
                {
                    errorList.Add(Resources.GetString(Resource.String.order_discountPromotionNotSatisfied));
                    TabHost.CurrentTab = (int)TabIDs.Promotions;
                }
            }

            if (OrderAttributeList.Any() && OrderAttributeList.Count > 4)
            {
                ORD.GroupCodeTitle gct = ORD.GroupCodeTitle.GetInstance();

                // A title counts as mandatory through its matching FlGroupCodeNMandatory flag,
                // matched by title text. A null placeholder or an empty value fails the check.
                foreach (KeyValuePair<string, ORD.GroupCodeValue> kvp in Attributes)
                {
                    if (((kvp.Key == gct.DsTitle1 && gct.FlGroupCode1Mandatory) && (kvp.Value == null || string.IsNullOrEmpty(kvp.Value.DsValue)))
                        || (kvp.Key == gct.DsTitle2 && (gct.FlGroupCode2Mandatory) && (kvp.Value == null || string.IsNullOrEmpty(kvp.Value.DsValue)))
                        || (kvp.Key == gct.DsTitle3 && (gct.FlGroupCode3Mandatory) && (kvp.Value == null || string.IsNullOrEmpty(kvp.Value.DsValue)))
                        || (kvp.Key == gct.DsTitle4 && (gct.FlGroupCode4Mandatory) && (kvp.Value == null || string.IsNullOrEmpty(kvp.Value.DsValue)))
                        || (kvp.Key == gct.DsTitle5 && (gct.FlGroupCode5Mandatory) && (kvp.Value == null || string.IsNullOrEmpty(kvp.Value.DsValue))))
                    {
                        errorList.Add(String.Format(Resources.GetString(Resource.String.order_attribute), kvp.Key));
                    }
                }
            }

            // Only the date parts are compared, so today's date passes at any time of day.
            if (ShipmentDate.Date < DateTime.Today.Date)
            {
                errorList.Add(Resources.GetString(Resource.String.order_wrongShipmentDate));
            }

            if (errorList.Any())
            {
                this.LoadingHide();
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", errorList), Resource.String.error);
            }

            return !errorList.Any();
        }

        /// <summary>
        /// Fills the header from the visited customer and the screen state, saves it, reloads it
        /// and shows any follow-up warnings before the success notice closes the screen. On
        /// failure, the header's errors are shown and the screen stays open.
        /// </summary>
        private void Save()
        {
            List<string> confirmationList = new List<string>();

            if (MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer != null)
            {
                // The order is billed to the main customer only when that customer's account type
                // is MainAccount_FullDependent. Otherwise the selected customer is billed.
                if (CUS.Customer.GetInstance(MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer).IdAccountType == CUS.Customer.AccountTypes.MainAccount_FullDependent)
                {
                    OrderHeader.IdCustomer = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdMainCustomer;
                }
                else
                {
                    OrderHeader.IdCustomer = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer;
                }
            }
            else
            {
                OrderHeader.IdCustomer = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer;
            }

            // Delivery goes to the selected customer and address, whichever customer is billed.
            OrderHeader.IdCustomerDelivery = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomer;
            OrderHeader.IdAddressDelivery = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomerAddress;
            // FlDiscountNotSpread is set to the inverse of the customer's free-goods distribution
            // flag.
            OrderHeader.FlDiscountNotSpread = !MobileLibrary.UIFacade.Visit.SelectedCustomer.FlDistributeFreeGoods;
            OrderHeader.IdCustomerAgreement = MobileLibrary.UIFacade.Visit.SelectedCustomer.IdCustomerAgreement;
            OrderHeader.IdOrderStatus = ORD.OrderStatuses.Saved;
            OrderHeader.FlSent = false;
            OrderHeader.IdWarehouse = APP.Parameter.GetInstance("ID_DEALER_WAREHOUSE").MtValue.Value;
            OrderHeader.DsOrderType = "P";
            // The customer discount and the due reward are cleared on every save.
            OrderHeader.IdCustomerDiscount = null;
            OrderHeader.IdDuePromotionReward = null;

            // DtOrder is stamped only for a new order, so editing keeps the original order time.
            if (OrderHeader.IdOrder == null)
            {
                OrderHeader.DtOrder = DateTime.Now;
            }

            // Only groups with a chosen value overwrite the header's group ids. A group left empty
            // keeps whatever id the header already had.
            if (Attributes.Any())
            {
                if (!string.IsNullOrEmpty(GroupCode.DsTitle1) && Attributes.ContainsKey(GroupCode.DsTitle1) && Attributes[GroupCode.DsTitle1] != null)
                {
                    OrderHeader.IdGroupCode1 = Attributes[GroupCode.DsTitle1].IdValue;
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle2) && Attributes.ContainsKey(GroupCode.DsTitle2) && Attributes[GroupCode.DsTitle2] != null)
                {
                    OrderHeader.IdGroupCode2 = Attributes[GroupCode.DsTitle2].IdValue;
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle3) && Attributes.ContainsKey(GroupCode.DsTitle3) && Attributes[GroupCode.DsTitle3] != null)
                {
                    OrderHeader.IdGroupCode3 = Attributes[GroupCode.DsTitle3].IdValue;
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle4) && Attributes.ContainsKey(GroupCode.DsTitle4) && Attributes[GroupCode.DsTitle4] != null)
                {
                    OrderHeader.IdGroupCode4 = Attributes[GroupCode.DsTitle4].IdValue;
                }
                if (!string.IsNullOrEmpty(GroupCode.DsTitle5) && Attributes.ContainsKey(GroupCode.DsTitle5) && Attributes[GroupCode.DsTitle5] != null)
                {
                    OrderHeader.IdGroupCode5 = Attributes[GroupCode.DsTitle5].IdValue;
                }
            }

            OrderHeader.MtDueDays = MobileLibrary.UIFacade.Visit.SelectedCustomer.MtPaymentDue;
            OrderHeader.DtShipment = ShipmentDate;
            OrderHeader.DsNote = MobileLibrary.Utils.SafeText(Comment, 100);

            if (ORD.Functions.OrderSave(OrderHeader))
            {
                // The saved order is reloaded by its id before the checks below, so MtTotalAmount
                // and CustomerDelivered come from the stored order.
                OrderHeader = ORD.OrderHeader.GetInstance(OrderHeader.IdOrder);

                if (FreeProductOptions != null)
                {
                    // ToBeProvidedByCompany options still present at this point produce a warning,
                    // not an error.
                    if (FreeProductOptions.Any(k => k.ApplicationMode == PRM.ApplicationModes.ToBeProvidedByCompany))
                    {
                        confirmationList.Add(Resources.GetString(Resource.String.order_freeProductPromotionSatisfied));
                    }
                }

                if (DiscountOptions != null)
                {
                    if (DiscountOptions.Any(k=>k.ApplicationMode == PRM.ApplicationModes.ToBeProvidedByCompany))
                    {
                        confirmationList.Add(Resources.GetString(Resource.String.order_discountPromotionSatisfied));
                    }
                }

                // For example, a total of 80 against a minimum of 100 adds a warning that shows
                // the minimum with the home currency text.
                if (OrderHeader.MtTotalAmount < OrderHeader.CustomerDelivered.MtMinOrderAmount)
                {
                    confirmationList.Add(String.Format(Resources.GetString(Resource.String.order_minOrderAmount), OrderHeader.CustomerDelivered.MtMinOrderAmount + MobileLibrary.Utils.SfaDsHomeCurrency));
                }

                this.LoadingHide();

                if (confirmationList.Any())
                {
                    // Warnings are shown first. The success notice and Finish follow once the
                    // warning is dismissed.
                    MobileLibrary.Utils.NotificationShow(this, string.Join("\n", confirmationList), Resource.String.warning, delegate()
                    {
                        MobileLibrary.Utils.NotificationShow(this, Resource.String.records_saved, Resource.String.success, delegate()
                        {
                            Finish();
                        });
                    });
                }
                else
                {
                    MobileLibrary.Utils.NotificationShow(this, Resource.String.records_saved, Resource.String.success, delegate()
                    {
                        Finish();
                    });
                }
            }
            else
            {
                this.LoadingHide();
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", OrderHeader.Errors), Resource.String.error);
            }
        }

        /// <summary>
        /// Marks the header cancelled and saves it through the same OrderSave used by Save. After a
        /// success notice the screen closes. Otherwise the errors are listed comma-separated and
        /// the screen stays open. The loading view is hidden on both paths.
        /// </summary>
        private void CancelOrder()
        {
            OrderHeader.IdOrderStatus = ORD.OrderStatuses.Cancelled;

            if (ORD.Functions.OrderSave(OrderHeader))
            {

                MobileLibrary.Utils.NotificationShow(this, Resource.String.orderCancelled, Resource.String.records_saved, delegate()
                {
                    Finish();
                });
            }
            else
            {
                MobileLibrary.Utils.NotificationShow(this, string.Format(Resources.GetString(Resource.String.orderNotCancelled),
                    string.Join(",", OrderHeader.Errors)), Resource.String.error);
            }

            this.LoadingHide();
        }

        /// <summary>
        /// The badge over the Basket tab counts valid sales lines only. For example, 3 sales lines
        /// plus 1 free line show 3, and with no sales lines the badge is hidden. The badge is
        /// created on the first call.
        /// </summary>
        private void UpdateBadge()
        {
            if (BasketBadge == null)
            {
                BasketBadge = new BadgeView(this, FindViewById<TabWidget>(Android.Resource.Id.Tabs), (int)TabIDs.Basket);
            }

            if (OrderHeader.OrderDetails.Any(e => e.IdOrderDetailType == ORD.OrderDetailTypes.Sales && e.Valid == true))
            {
                BasketBadge.Text = OrderHeader.OrderDetails.Count(e => e.IdOrderDetailType == ORD.OrderDetailTypes.Sales && e.Valid == true).ToString();
                BasketBadge.Show(true);
            }
            else
            {
                BasketBadge.Hide(true);
            }
        }

        /// <summary>
        /// Marks one line invalid instead of removing it, which is why later lookups filter on
        /// Valid. For a sales row, the line is matched by product id. For a free row, the first
        /// valid free-product line is taken without comparing product id.
        /// </summary>
        private void DeleteProductInList(bool FlFree, int idProduct)
        {
            var det = OrderHeader.OrderDetails.FirstOrDefault(e => e.Valid &&
                (!FlFree
                    ? (e.IdOrderDetailType == ORD.OrderDetailTypes.Sales &&
                    e.IdProduct == idProduct)
                    : e.IdOrderDetailType == ORD.OrderDetailTypes.FreeProductFromPromotion));

            // Update
            if (det != null)
            {
                det.Valid = false;
            }

            // Perform the promotional calculations
            SearchWithThread(false);
            // After the line is invalidated, the product rows are resynced, the promotions
            // recalculated and the basket redrawn.
            CallPromo();
            BindBasket();
        }

        /// <summary>
        /// Recalculates the header first so the total labels show current amounts, then rebuilds
        /// the basket rows from the valid lines only.
        /// </summary>
        private void BindBasket()
        {
            OrderHeader.CalculateHeader();
            OrderBasketEntryList.Clear();

            var details = OrderHeader.OrderDetails.Where(e => e.Valid).ToList();
            lblGrossAmount.Text = OrderHeader.MtAmountGross.ToString();
            lblDiscountAmount.Text = OrderHeader.MtDiscountTotal.ToString();
            lblVatAmount.Text = OrderHeader.MtTaxAmount.ToString();
            lblTotalAmount.Text = OrderHeader.MtTotalAmount.ToString();

            decimal caseCount = 0;

            // Case lines add their quantity directly, and other units are converted with
            // MtMultiplierSales. For example, 2 cases plus 6 units with a multiplier of 0.25 give
            // 2 + 1.5 = 3.5.
            foreach (var det in details)
            {
                if(det.IdUnit.Value == PRD.Units.Case.ToInt16())
                {
                    caseCount = caseCount + det.MtQuantity;
                }
                else
                {
                    var unit = MobileLibrary.Utils.SfaProductCache[det.IdProduct.Value].Units.First(k => k.IdUnit == det.IdUnit);
                    caseCount = caseCount + (det.MtQuantity * unit.MtMultiplierSales);
                }
            }

            // The case total is shown rounded to one decimal place.
            lblCasesAmount.Text = Math.Round(caseCount, 1).ToString();
            // The SKU count counts distinct products, so a product with both a sales line and a
            // free line counts once.
            lblSkuAmount.Text = details.Select(e => e.IdProduct.Value).ToList().Distinct().Count().ToString();

            foreach (var det in details)
            {
                OrderBasketEntryList.Add(new OrderBasketEntry()
                {
                    IdProduct = det.IdProduct.Value,
                    IdUnit = det.IdUnit.Value,
                    DsProduct = det.DsProduct,
                    DsProductNo = det.DsProductNo,
                    MtDiscount = det.MtDiscountTotal,
                    MtUnitPrice = det.MtPriceUnit,
                    MtGross = det.MtPriceGross,
                    MtQuantity = det.MtQuantity,
                    MtStock = MobileLibrary.Utils.SfaProductCache[det.IdProduct.Value].MtStockDealer,
                    DsStockUnit = PRD.Unit.GetInstance(MobileLibrary.Utils.SfaProductCache[det.IdProduct.Value].IdUnitSmall).DsUnitShort,
                    DsUnit = PRD.Unit.GetInstance(det.IdUnit.Value).DsUnitShort,
                    FlFree = det.IdOrderDetailType == ORD.OrderDetailTypes.FreeProductFromPromotion
                });
            }

            BasketAdapter.NotifyDataSetChanged();

            // The save and cancel bar appears only when at least one line is valid, and Cancel
            // only for an order that already has an IdOrder.
            if (OrderHeader.OrderDetails.Any(e => e.Valid == true))
            {
                llControls.Visibility = ViewStates.Visible;

                if (OrderHeader.IdOrder != null)
                {
                    btnCancel.Visibility = ViewStates.Visible;
                }
                else
                {
                    btnCancel.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                llControls.Visibility = ViewStates.Gone;
            }

            BindPromoInfo();
        }

        private void OpenMenu()
        {
            ActionBar.ShowContextMenu();
        }

        /// <summary>
        /// Shows the loading view, runs Search on the queue and hides the view once the search
        /// returns.
        /// </summary>
        private void SearchWithThread(bool fullSearch)
        {
            this.LoadingShow(Resource.String.loading);
            this.InvoikeInQueue(t =>
                   {
                       Search(fullSearch);
                       this.LoadingHide();
                   });
        }

        /// <summary>
        /// Rebuilds or refreshes the product rows. A full search takes the matching products from
        /// the cache, and otherwise the current rows are reused. Each row then takes its quantity
        /// and unit from its valid sales line or its favorite entry. In a recommendation run,
        /// average sales set the quantity and also create the sales line. Favorites go before the
        /// other products, the chosen sort is applied, and the adapter is refreshed on the UI
        /// thread.
        /// </summary>
        private void Search(bool fullSearch)
        {
            try
            {
                List<int> priceList = MobileLibrary.UIFacade.PricedProducts;
                TempProductList = new List<PRD.ProductCache>();
                List<PRD.ProductCache> favoriteProducts = new List<PRD.ProductCache>();
                List<PRD.ProductCache> otherProducts = new List<PRD.ProductCache>();

                if (fullSearch)
                {
                    ProductList.Clear();

                    // Category id 0 means all categories, and position 0 of the brand or size
                    // spinner means no filter. The four branches cover brand only, size only,
                    // both, or neither.
                    if (spnCategory.SelectedItemId == 0)
                    {
                        if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                        {
                            TempProductList.AddRange((MobileLibrary.Utils.SfaProductCache.Values).ToList());
                        }
                        else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                        {
                            TempProductList.AddRange((MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.DsBrand.Equals(spnBrand.SelectedItem.ToString()))).ToList());
                        }
                        else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                        {
                            // The size is read as text from Sizes at the spinner position, with a
                            // negative position read as 0. It is turned into the ids of all
                            // sub-details with that text, since the same size text can belong to
                            // several categories.
                            var categorySubDetails = MobileLibrary.UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]);
                            var categorySubDetailIds = categorySubDetails.Select(k => k.IdCategorySubDetail).ToList();

                            TempProductList.AddRange(MobileLibrary.Utils.SfaProductCache.Values.Where(e => categorySubDetailIds.Contains((int)e.IdCategorySubDetail)).ToList());
                        }
                        else
                        {
                            var categorySubDetails = MobileLibrary.UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]);
                            var categorySubDetailIds = categorySubDetails.Select(k => k.IdCategorySubDetail).ToList();

                            TempProductList.AddRange(MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && categorySubDetailIds.Contains((int)e.IdCategorySubDetail)).ToList());
                        }
                    }
                    else
                    {
                        if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                        {
                            TempProductList.AddRange((MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.IdCategory == spnCategory.SelectedItemId)).ToList());
                        }
                        else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                        {
                            TempProductList.AddRange((MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.IdCategory == spnCategory.SelectedItemId && e.DsBrand.Equals(spnBrand.SelectedItem.ToString()))).ToList());
                        }
                        else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                        {
                            var categorySubDetails = MobileLibrary.UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]);
                            var categorySubDetailIds = categorySubDetails.Select(k => k.IdCategorySubDetail).ToList();

                            TempProductList.AddRange(MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.IdCategory == spnCategory.SelectedItemId && categorySubDetailIds.Contains((int)e.IdCategorySubDetail)).ToList());
                        }
                        else
                        {
                            var categorySubDetails = MobileLibrary.UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]);
                            var categorySubDetailIds = categorySubDetails.Select(k => k.IdCategorySubDetail).ToList();

                            TempProductList.AddRange(MobileLibrary.Utils.SfaProductCache.Values.Where(e => e.IdCategory == spnCategory.SelectedItemId && e.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && categorySubDetailIds.Contains((int)e.IdCategorySubDetail)).ToList());
                        }
                    }
                }
                else
                {
                    // A partial search keeps the same product objects and only re-derives their
                    // quantities from the order lines.
                    TempProductList.AddRange(ProductList);
                    ProductList.Clear();
                }


                // Give each priced product its quantity and favorite status
                foreach (var _product in TempProductList)
                {
                    // Quantity, unit and favorite flag are cleared first, so rows with no sales
                    // line and no favorite entry show empty.
                    _product.MtQuantity = null;
                    _product.IdUnit = null;
                    _product.FlFavorite = false;

                    // Only products with a price are listed. With the warehouse box ticked, only
                    // those with dealer stock above zero are listed.
                    if (priceList.Any(e => e == _product.IdProduct))
                    {
                        if (!chkWarehouse.Checked || _product.MtStockDealer > 0M)
                        {
                            PRD.ProductCache product = null;

                            // A full search works on clones, so quantities typed into rows do not
                            // change the shared product cache.
                            if (fullSearch)
                            {
                                product = (PRD.ProductCache)_product.Clone();
                            }
                            else
                            {
                                product = _product;
                            }

                            var det = OrderHeader.OrderDetails.FirstOrDefault(k => k.Valid &&
                                k.IdOrderDetailType == ORD.OrderDetailTypes.Sales && k.IdProduct == product.IdProduct);

                            if (det != null)
                            {
                                // Copy the quantity and unit from the order detail
                                product.MtQuantity = det.MtQuantity;
                                product.IdUnit = det.IdUnit;

                                // Products that already have a sales line are listed only in a
                                // normal search. A recommendation run leaves them out of the rows.
                                if (RecommendationType == OrderRecommendationType.Undefined)
                                {
                                    if (MobileLibrary.UIFacade.CustomerFavoriteProducts.Any(k => k.IdProduct.Equals(product.IdProduct)))
                                    {
                                        product.FlFavorite = true;
                                        favoriteProducts.Add(product);
                                    }
                                    else
                                    {
                                        otherProducts.Add(product);
                                    }
                                }
                            }
                            else
                            {
                                if (RecommendationType == OrderRecommendationType.Undefined)
                                {
                                    var favoriteProduct = MobileLibrary.UIFacade.CustomerFavoriteProducts.FirstOrDefault(k => k.IdProduct.Equals(product.IdProduct));

                                    if (favoriteProduct != null)
                                    {
                                        product.FlFavorite = true;

                                        // A favorite with a positive stored quantity is shown
                                        // prefilled with that quantity and unit. No order line is
                                        // created until the user confirms it in the dialog.
                                        if (favoriteProduct.MtQuantity > 0)
                                        {
                                            product.MtQuantity = favoriteProduct.MtQuantity;
                                            product.IdUnit = favoriteProduct.IdUnit;
                                        }

                                        favoriteProducts.Add(product);
                                    }
                                    else
                                    {
                                        otherProducts.Add(product);
                                    }
                                }
                                else if (RecommendedProducts.ContainsKey(product.IdProduct))
                                {
                                    // In a recommendation run, only products with positive average
                                    // sales-out reach this point. Products without a
                                    // recommendation are not listed.
                                    decimal? sales = RecommendedProducts[product.IdProduct].AverageSalesOut;
                                    short unit=0;

                                    if ( sales != 0 || sales == null)
                                    {
                                        // Turns average sales into a quantity. Exact rounds to a
                                        // whole number in the small unit, so 7.6 gives 8, and a
                                        // midpoint goes to the even neighbour, so 2.5 gives 2.
                                        // Case rounding multiplies by MtMultiplierRc: 30 × 0.05 =
                                        // 1.5 gives 2 cases rounding up or 1 rounding down.
                                        // Minimum-sales rounding divides by MtDivisible, with 0
                                        // read as 1: 30 / 4 = 7.5 gives 8 or 7 in the small unit.
                                        switch (RecommendationType)
                                        {
                                            case OrderRecommendationType.ExactlyAsRecommended:
                                                unit = product.IdUnitSmall;
                                                sales = Math.Round(sales.Value);
                                                break;
                                            case OrderRecommendationType.ToCaseRoundUp:
                                                sales = sales * product.MtMultiplierRc;
                                                sales = Math.Ceiling(sales.Value);
                                                unit = PRD.Units.Case.ToInt16();
                                                break;
                                            case OrderRecommendationType.ToCaseRoundDown:
                                                sales = sales * product.MtMultiplierRc;
                                                sales = Math.Floor(sales.Value);
                                                unit = PRD.Units.Case.ToInt16();
                                                break;
                                            case OrderRecommendationType.ToMinSalesQuantityRoundUp:
                                                sales = Math.Ceiling(sales.Value / (product.MtDivisible == 0 ? 1 : product.MtDivisible));
                                                unit = product.IdUnitSmall;
                                                break;
                                            case OrderRecommendationType.ToMinSalesQuantityRoundDown:
                                                sales = Math.Floor(sales.Value / (product.MtDivisible == 0 ? 1 : product.MtDivisible));
                                                unit = product.IdUnitSmall;
                                                break;
                                            default:
                                                break;
                                        }
                                        

                                        // A quantity that rounds down to 0, such as 0.4 rounded
                                        // down, adds no line and no row.
                                        if (sales != 0 || sales == null)
                                        {
                                            product.MtQuantity = sales;
                                            product.IdUnit = unit;

                                            // The recommended quantity becomes a sales line at
                                            // once. The product is also recorded, so the next
                                            // recommendation confirmation can invalidate that
                                            // line.
                                            AddOrderDetail(false, product, true);

                                            if (RecommendedProductList.ContainsKey(product.IdProduct))
                                            {
                                                RecommendedProductList[product.IdProduct] = product;
                                            }
                                            else
                                            {
                                                RecommendedProductList.Add(product.IdProduct, product);
                                            }

                                            if (MobileLibrary.UIFacade.CustomerFavoriteProducts.Any(k => k.IdProduct.Equals(product.IdProduct)))
                                            {
                                                product.FlFavorite = true;
                                                favoriteProducts.Add(product);
                                            }
                                            else
                                            {
                                                otherProducts.Add(product);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Favorites come first, and this order stays when no sort is chosen.
                ProductList.AddRange(favoriteProducts);
                ProductList.AddRange(otherProducts);

                // With SortingBy.None, no sort is applied. MHL orders by code and then re-sorts by
                // the favorite flag. LINQ's OrderBy is a stable sort, so favorites come first with
                // code order kept inside each group. MHLDesc puts non-favorites first, with codes
                // descending.
                TempProductList.Clear();

                // Sort
                if (SelectedSorting == SortingBy.Name)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProduct).ToList());
                }
                else if (SelectedSorting == SortingBy.NameDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProduct).ToList());
                }
                else if (SelectedSorting == SortingBy.Code)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProductNo).ToList());
                }
                else if (SelectedSorting == SortingBy.CodeDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProductNo).ToList());
                }
                else if (SelectedSorting == SortingBy.MHL)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProductNo).OrderByDescending(k => k.FlFavorite).ToList());
                }
                else if (SelectedSorting == SortingBy.MHLDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProductNo).OrderBy(k => k.FlFavorite).ToList());
                }
                else if (SelectedSorting == SortingBy.Volume)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsCategorySubDetail).ToList());
                }
                else if (SelectedSorting == SortingBy.VolumeDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsCategorySubDetail).ToList());
                }
                else if (SelectedSorting == SortingBy.Brand)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsBrand).ToList());
                }
                else if (SelectedSorting == SortingBy.BrandDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsBrand).ToList());
                }

                if (SelectedSorting != SortingBy.None)
                {
                    ProductList.ReplaceAllExistingItems(TempProductList);
                }

                TempProductList.Clear();
                TempProductList = null;

                // Resetting here makes a recommendation apply to a single search.
                RecommendationType = OrderRecommendationType.Undefined;

                // Search runs on the queue, so the badge and the adapter are updated on the UI
                // thread.
                this.InvokeWithinThread(() =>
                {
                    UpdateBadge();
                    ProductsAdapter.NotifyDataSetChanged();
                });
            }
            catch (Exception ex)
            {
                MobileLibrary.Utils.NotificationShow(this, ex.Message, Resource.String.error, delegate()
                {
                    Finish();
                });
            }
        }

        /// <summary>
        /// Returns all three filters to their first position before a recommendation search. The
        /// brand list is refilled only when a category was selected, because otherwise it already
        /// holds every brand.
        /// </summary>
        private void ClearCriteria()
        {
            if (spnCategory.SelectedItemId != 0)
            {
                spnCategory.SetSelectedItem(0);
                Brands.ReplaceAllExistingItems(MobileLibrary.UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                BrandsAdapter.NotifyDataSetChanged();
            }

            spnBrand.SetSelectedItem(0);
            Sizes.ReplaceAllExistingItems(MobileLibrary.UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
        }

        /// <summary>
        /// Appends one informational row per promotion without clearing the list first. Callers
        /// decide what PromotionList already holds.
        /// </summary>
        private void BindCustomerPromotions(List<PRM.Promotion> promotions)
        {
            foreach (PRM.Promotion promotion in promotions)
            {
                PromotionList.Add(new GenericListEntry()
                {
                    DsEntry = promotion.DsPromotion,
                    DsEntryInfo = promotion.DsNote,
                    IdItemType = ItemType.HeaderDetail,
                });
            }

            PromotionsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Rebuilds the Promotions tab from the latest options. Discount offers come first, shown
        /// as "%" plus the rate. Then come the customer's direct-discount promotions that have no
        /// discount offer, and then the free-product offers. A free-product offer with the same
        /// reward id as a discount offer is appended to that row's text instead of getting its own
        /// row, for example "%5 &amp; " followed by the free-product text.
        /// </summary>
        private void BindPromoInfo()
        {
            PromotionList.Clear();

            List<PRM.Promotion> promotions;

            if (DiscountOptions != null)
            {
                foreach (PRM.PromoDiscountOptions promo in DiscountOptions)
                {
                    PromotionList.Add(new GenericListEntry()
                    {
                        IdEntry = promo.IdPromotionReward,
                        DsEntry = promo.DsPromotion,
                        DsEntryInfo = "%" + promo.MtDiscount,
                        IdItemType = ItemType.HeaderDetail,
                        IsEnabled = true
                    });
                }

                var usedPromotionIds = DiscountOptions.Select(k => k.IdPromotion).ToList();
                promotions = CustomerPromotions.Where(k => k.IdPromotionType == PRM.PromotionTypes.DirectDiscount && (usedPromotionIds.Contains(k.IdPromotion) == false)).ToList();
                BindCustomerPromotions(promotions);
            }

            if (FreeProductOptions != null)
            {
                var freeProducts = FreeProductOptions.ToList();

                foreach (PRM.PromoFreeProductOptions option in freeProducts)
                {
                    bool isNew = true;

                    foreach (PRM.PromoDiscountOptions promo in DiscountOptions)
                    {
                        if (promo.IdPromotionReward == option.IdPromotionReward)
                        {
                            PromotionList.First(k => k.IdEntry == promo.IdPromotionReward).DsEntryInfo += " & " + option.DsInfo;
                            isNew = false;
                            break;
                        }
                    }

                    if (isNew)
                    {
                        PromotionList.Add(new GenericListEntry()
                        {
                            IdEntry = option.IdPromotionReward,
                            DsEntry = option.DsPromotion,
                            DsEntryInfo = option.DsInfo,
                            IdItemType = ItemType.HeaderDetail,
                            IsEnabled = true
                        });
                    }
                }
            }
            // The product rows are refreshed along with the offers.
            ProductsAdapter.NotifyDataSetChanged();
            PromotionsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Reward id of the last long-pressed promotion row. ApplySelectedPromo reads it, and
        /// CalculateOrderDetail reads it for free lines.
        /// </summary>
        private int SelectedRewardID { get; set; }

        /// <summary>
        /// Applies the reward behind SelectedRewardID. A discount offer is recorded in
        /// SelectedOptions and applied by recalculating the promotions. A free-product offer is
        /// refused with a warning when a valid line already carries a valid free reward from
        /// another promotion. Otherwise the user enters the quantity, in InputDialogPromo for a
        /// fixed product, or after first picking a product from the reward's product group in
        /// ProductSearch.
        /// </summary>
        private void ApplySelectedPromo()
        {
            PRM.PromoDiscountOptions promo = DiscountOptions.FirstOrDefault(k => k.IdPromotionReward == SelectedRewardID);

            if (promo != null)
            {
                SelectedOptions.Add(new PRM.PromoSelectedOptions()
                {
                    IdPromotion = promo.IdPromotion,
                    IdPromotionRule = promo.IdPromotionRule,
                    IdPromotionReward = promo.IdPromotionReward
                });
                CallPromo();
                isDirty = true;
            }

            PRM.PromoFreeProductOptions selectedFreeProduct = FreeProductOptions.FirstOrDefault(k => k.IdPromotionReward == SelectedRewardID);

            if (selectedFreeProduct != null)
            {
                bool hasAnyFreeProduct = OrderHeader.OrderDetails.Any(k => k.Valid && k.Promotions.Any(p => p.Valid && p.FlFree == true &&
                p.IdPromotion != null && p.IdPromotion.Value != selectedFreeProduct.IdPromotion));

                if (!hasAnyFreeProduct)
                {
                    if (selectedFreeProduct.IdProduct != null)
                    {
                        // Prepare and make user enter free product quantity
                        PRD.ProductCache product = (PRD.ProductCache)MobileLibrary.Utils.SfaProductCache[selectedFreeProduct.IdProduct.Value].Clone();
                        // The product is a clone with the full offered quantity and unit
                        // prefilled. The same quantity becomes the dialog's upper limit.
                        product.SelectedRewardId = SelectedRewardID;
                        product.MtQuantity = selectedFreeProduct.MtQuantity;
                        product.IdUnit = selectedFreeProduct.IdUnit;
                        MtSelectedPromoMaxAmount = selectedFreeProduct.MtQuantity;

                        InputDialogPromo.Product = product;
                        InputDialogPromo.Show();
                    }
                    else
                    {
                        PRD.ProductGroup freeGroup = PRD.ProductGroup.GetInstance(selectedFreeProduct.IdProductGroup.Value);
                        MobileLibrary.Utils.NotificationShow(this, String.Format(Resources.GetString(Resource.String.freeProductNotSpecified), freeGroup.DsProductGroup),
                            Resource.String.information, delegate()
                        {
                            // The limits are passed through ProductSearch's static properties. The
                            // picked product comes back in OnActivityResult under request code 1.
                            ProductSearch.ForcedProductGroup = freeGroup;
                            ProductSearch.MtMaxAmount = selectedFreeProduct.MtQuantity;
                            ProductSearch.IdUnit = selectedFreeProduct.IdUnit;
                            StartActivityForResult(new Intent(this, typeof(ProductSearch)), 1);
                        });
                    }
                }
                else
                {
                    // Shown when the order already has free goods from a different promotion.
                    MobileLibrary.Utils.NotificationShow(this, "Внимание! Действует ограничение: в 1 заказе можно применить лишь 1 промо", Resource.String.warning);
                }
            }
        }

        /// <summary>
        /// Replaces the three option lists with new empty ones and passes them, with the current
        /// lines and SelectedOptions, to ORD.Functions.CalculateOrders. BindPromoInfo then shows
        /// whatever the lists hold. Because the lists are new on each call, narrowing that
        /// CalculateOrderDetail did on the previous lists is discarded.
        /// </summary>
        private void CallPromo()
        {
            FreeProductOptions = new List<PRM.PromoFreeProductOptions>();
            DueOptions = new List<PRM.PromoDueOptions>();
            DiscountOptions = new List<PRM.PromoDiscountOptions>();

            // SelectedOptions is recreated only when it is null, which happens after switching
            // orders. Otherwise the chosen rewards carry over to the new calculation.
            if (SelectedOptions == null)
            {
                SelectedOptions = new List<PRM.PromoSelectedOptions>();
            }

            ORD.Functions.CalculateOrders(CustomerPromotions, true, OrderHeader.OrderDetails, FreeProductOptions,
                DueOptions, DiscountOptions, SelectedOptions);

            BindPromoInfo();
        }
        
        /// <summary>
        /// Downloads dealer stock from the sync service on the queue, writes it through
        /// PRD.ProductUnit.UpdateDealerStock, reloads the product cache and refreshes the basket
        /// stock columns. A failure or an empty reply ends as a message in errorMessage. The
        /// finally block hides the loading view and shows success only when errorMessage is still
        /// empty.
        /// </summary>
        private void UpdateStock()
        {
            this.LoadingShow(Resource.String.loading);
            string errorMessage = string.Empty;

            this.InvoikeInQueue(t =>
               {
                   try
                   {
                       MobileLibrary.AgentSyncService.ReceiverRequest request = new MobileLibrary.AgentSyncService.ReceiverRequest();
                       request.IdAgent = MobileLibrary.Utils.SfaAgentId;
                       request.DsPassword = MobileLibrary.Utils.SfaAgentPassword;
                       request.DsVersion = "1.0.15";
                       request.IdApplication = "3";
                       request.DsCulture = "tr-TR";
                       request.FlOnlyChanged = true;

                       MobileLibrary.AgentSyncService.Transfer service = new MobileLibrary.AgentSyncService.Transfer();
                       service.Url = MobileLibrary.Utils.SfaWebServiceUrl;
                       // The timeout is five minutes, given in milliseconds.
                       service.Timeout = 300000;
                       MobileLibrary.AgentSyncService.ReceiverResponse response = service.ReceiveDealerStock(request);
                        
                       if (string.IsNullOrEmpty(response.ErrorMessage))
                       {
                           if (!string.IsNullOrEmpty(response.TerminalData))
                           {
                               // Carriage returns are removed before splitting on line feeds, so a
                               // reply holding "a", CR, LF, "b" becomes the two lines "a" and "b".
                               var stockLines = response.TerminalData.Replace("\r", "").Split('\n').ToList();

                               if (PRD.ProductUnit.UpdateDealerStock(stockLines, false, ref errorMessage))
                               {
                                   // The whole cache is reloaded, so later searches and
                                   // UpdateBasketStocks see the new stock.
                                   MobileLibrary.Utils.SfaProductCache = PRD.ProductCache.RetrieveAll();
                                   UpdateBasketStocks();
                               }
                           }
                           else
                           {
                               // An empty reply is reported through the error notice with the info
                               // message.
                               errorMessage = Resources.GetString(Resource.String.infoMessage);
                           }
                       }
                       else if (errorMessage.Contains("NameResolutionFailure"))
                       {
                           errorMessage = Resources.GetString(Resource.String.connectionError);
                       }
                       else
                       {
                           errorMessage = string.Format(Resources.GetString(Resource.String.syncErrorMessage), response.ErrorMessage);
                       }
                   }
                   catch (Exception ex)
                   {
                       errorMessage = string.Format(Resources.GetString(Resource.String.syncErrorMessage), ex.Message);
                   }
                   finally
                   {
                       this.LoadingHide();

                       if (string.IsNullOrEmpty(errorMessage))
                       {
                           MobileLibrary.Utils.NotificationShow(this, Resource.String.orderUpdated, Resource.String.success);
                       }
                       else
                       {
                           MobileLibrary.Utils.NotificationShow(this, errorMessage, Resource.String.error);
                       }
                   }
               });
        }

        /// <summary>
        /// Copies the refreshed dealer stock and its small-unit text into the existing basket rows
        /// without rebuilding them. The cache indexer requires each row's product to be in the
        /// reloaded cache. The method runs on the queue, so the adapter is notified on the UI
        /// thread.
        /// </summary>
        private void UpdateBasketStocks()
        {
            if (OrderBasketEntryList.Any())
            {
                foreach (var det in OrderBasketEntryList)
                {
                    det.MtStock = MobileLibrary.Utils.SfaProductCache[det.IdProduct].MtStockDealer;
                    det.DsStockUnit = PRD.Unit.GetInstance(MobileLibrary.Utils.SfaProductCache[det.IdProduct].IdUnitSmall).DsUnitShort;
                }

                this.InvokeWithinThread(() =>
                    {
                        BasketAdapter.NotifyDataSetChanged();
                    });
            }
        }

        /// <summary>
        /// This function is used to update order details based on user input
        /// (1) by adding fresh details at the first time; or
        /// (2) by updating details (quantity and/or sales unit and/or price) in the following pages
        /// </summary>
        private void AddOrderDetail(bool isFreeOfCharge, PRD.ProductCache _product, bool addDetail)
        {
            // By default, the parameter detail is an empty one refreshed by "Add" functions
            ORD.OrderDetail orderDetail = null;

            // Try to select detail by different search depending on promotion
            if (!isFreeOfCharge)
            {
                // Only sales lines are looked up. A free-of-charge entry never reuses a line, so
                // each confirmed free entry adds its own FreeProductFromPromotion line.
                orderDetail = OrderHeader.OrderDetails.FirstOrDefault(k => k.IdOrderDetailType == ORD.OrderDetailTypes.Sales && k.IdProduct == _product.IdProduct && k.Valid);
            }

            // If there is no detail yet, add a new and update it ...
            bool isNewDetail = false;

            if (addDetail)
            {
                if (orderDetail == null)
                {
                    // A new line gets a fresh GUID in DsProcessNo and is attached to the header
                    // before its values are filled in.
                    orderDetail = ORD.OrderDetail.GetInstance();
                    orderDetail.IdOrderDetailType = (isFreeOfCharge) ? ORD.OrderDetailTypes.FreeProductFromPromotion : ORD.OrderDetailTypes.Sales;
                    orderDetail.IdProduct = _product.IdProduct;
                    orderDetail.Valid = true;
                    orderDetail.DsProcessNo = Guid.NewGuid().ToString();
                    OrderHeader.OrderDetails.Add(orderDetail);
                    isNewDetail = true;
                }

                orderDetail.IdUnit = _product.IdUnit;
                // A null quantity is stored as 0.
                orderDetail.MtQuantity = _product.MtQuantity.GetValueOrDefault();
                AtLeastOneProductAdded = true;
            }
            else if (orderDetail != null)
            {
                // With addDetail false, an existing sales line is marked invalid rather than
                // removed.
                orderDetail.Valid = false;
            }

            if (!isFreeOfCharge)
            {
                // Sales entries also copy quantity and unit into the matching row of ProductList,
                // so the Products tab reflects the change. Free entries leave the rows alone.
                var product = ProductList.FirstOrDefault(k => k.IdProduct == _product.IdProduct);

                if (product != null)
                {
                    product.MtQuantity = _product.MtQuantity;
                    product.IdUnit = _product.IdUnit;
                }
            }

            if (addDetail)
            {
                // Amounts are computed only for added or updated lines. An invalidated line keeps
                // its old values.
                CalculateOrderDetail(orderDetail, isNewDetail);
            }
        }

        /// <summary>
        /// Re-sorts the current rows on the queue with the same keys Search uses and puts the
        /// result back into ProductList through ReplaceAllExistingItems. The adapter is then
        /// refreshed on the UI thread. SelectedSorting comes from the sort dialog here, so it holds
        /// one of the ten real options.
        /// </summary>
        private void OrderByProducts()
        {
            this.LoadingShow(Resource.String.loading);
            this.InvoikeInQueue(t =>
            {
                TempProductList = new List<PRD.ProductCache>();

                if (SelectedSorting == SortingBy.Name)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProduct).ToList());
                }
                else if (SelectedSorting == SortingBy.NameDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProduct).ToList());
                }
                else if (SelectedSorting == SortingBy.Code)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProductNo).ToList());
                }
                else if (SelectedSorting == SortingBy.CodeDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProductNo).ToList());
                }
                else if (SelectedSorting == SortingBy.MHL)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsProductNo).OrderByDescending(k => k.FlFavorite).ToList());
                }
                else if (SelectedSorting == SortingBy.MHLDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsProductNo).OrderBy(k => k.FlFavorite).ToList());
                }
                else if (SelectedSorting == SortingBy.Volume)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsCategorySubDetail).ToList());
                }
                else if (SelectedSorting == SortingBy.VolumeDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsCategorySubDetail).ToList());
                }
                else if (SelectedSorting == SortingBy.Brand)
                {
                    TempProductList.AddRange(ProductList.OrderBy(k => k.DsBrand).ToList());
                }
                else if (SelectedSorting == SortingBy.BrandDesc)
                {
                    TempProductList.AddRange(ProductList.OrderByDescending(k => k.DsBrand).ToList());
                }

                ProductList.ReplaceAllExistingItems(TempProductList);
                TempProductList.Clear();

                this.InvokeWithinThread(() =>
                {
                    ProductsAdapter.NotifyDataSetChanged();
                });

                this.LoadingHide();
            });

        }

        #endregion
    }
}
