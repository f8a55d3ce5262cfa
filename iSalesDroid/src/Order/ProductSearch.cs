/*
 * Lets the user pick one product from a fixed product group, with a quantity capped at a maximum,
 * and hands the choice back to the caller through static properties. The caller sets
 * ForcedProductGroup, MtMaxAmount and IdUnit before starting the activity, and reads
 * SelectedProduct and IsCanceledByUser after it ends. The category, brand and size spinners narrow
 * each other's choices. Those spinners and the stock check box rerun Search, which rebuilds the
 * shared ProductList behind the list view. Tapping a product asks for confirmation and opens an
 * entry dialog, whose ValueChanged handler sets the result and finishes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using MobileLibrary;
using PRD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iSalesDroid.Order
{
    /// <summary>
    /// Handling keyboard and orientation changes in the activity keeps Android from recreating it
    /// on rotation, so the spinner selections and the built list stay in place.
    /// </summary>
    [Activity(Label = "Product Search",
             ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation,
             WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class ProductSearch : Activity
    {
        private CustomSpinner spnCategory { get; set; }
        private CustomSpinner spnBrand { get; set; }
        private CustomSpinner spnSize { get; set; }
        private ListView lvwProducts { get; set; }
        private CheckBox chkWarehouse { get; set; }
        /// <summary>
        /// Backing list for ProductsAdapter. Search clears and refills this same instance, so the
        /// adapter shows new rows after NotifyDataSetChanged and list positions match indexes here.
        /// </summary>
        private List<ProductCache> _productList;

        private List<ProductCache> ProductList
        {
            get
            {
                if (_productList == null)
                {
                    _productList = new List<ProductCache>();
                }
                return _productList;
            }
        }

        private iSalesDroid.Adapters.OrderProductAdapter _productsAdapter;
        private iSalesDroid.Adapters.OrderProductAdapter ProductsAdapter
        {
            get
            {
                if (_productsAdapter == null)
                    _productsAdapter = new Adapters.OrderProductAdapter(this, ProductList);
                return _productsAdapter;
            }
        }

        private GenericSpinnerAdapter<Category> _categoriesAdapter;
        /// <summary>
        /// Uses IdCategory as the item id, which is why the handlers read the category through
        /// SelectedItemId and treat id 0 as no category filter.
        /// </summary>
        private GenericSpinnerAdapter<Category> CategoriesAdapter
        {
            get
            {
                if (_categoriesAdapter == null)
                    _categoriesAdapter = new GenericSpinnerAdapter<Category>(this, UIFacade.Categories,
                        p => p.IdCategory, p => p.DsCategory);
                return _categoriesAdapter;
            }
        }

        private List<string> _brands;
        /// <summary>
        /// Holds one entry per distinct brand name, so a name shared by brands in several
        /// categories appears once; spnBrand_ItemSelected maps the name back to brands or
        /// categories.
        /// </summary>
        private List<string> Brands
        {
            get
            {
                if (_brands == null)
                {
                    _brands = new List<string>();
                    _brands.AddRange(UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                }
                return _brands;
            }
        }

        private GenericSpinnerAdapter<string> _brandsAdapter;
        /// <summary>
        /// Every item id is 0, so the chosen brand can only be read by position and by its text,
        /// never by SelectedItemId. The adapter keeps the Brands list, which
        /// spnCategory_ItemSelected refills in place before notifying.
        /// </summary>
        private GenericSpinnerAdapter<string> BrandsAdapter
        {
            get
            {
                if (_brandsAdapter == null)
                {
                    _brandsAdapter = new GenericSpinnerAdapter<string>(this, Brands, p => 0, p => p);
                }
                return _brandsAdapter;
            }
        }

        private List<string> _sizes;
        /// <summary>
        /// Holds distinct size descriptions; Search turns the chosen text back into every
        /// sub-detail id that carries it.
        /// </summary>
        private List<string> Sizes
        {
            get
            {
                if (_sizes == null)
                {
                    _sizes = new List<string>();
                    _sizes.ReplaceAllExistingItems(UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
                }
                return _sizes;
            }
        }

        /// <summary>
        /// Required
        /// </summary>
        public static ProductGroup ForcedProductGroup { get; set; }
        /// <summary>
        /// Output flag: true after the back button, false once a product has been returned with
        /// Result.Ok.
        /// </summary>
        public static bool IsCanceledByUser { get; set; }
        /// <summary>
        /// Upper limit for the entered quantity; it is also preset as the default quantity when a
        /// product is chosen.
        /// </summary>
        public static decimal? MtMaxAmount { get; set; }
        public static short? IdUnit { get; set; }
        public static ProductCache SelectedProduct { get; set; }
        private OrderProductEntry _inputDialog;
        /// <summary>
        /// Created on first use and then reused; units are disabled so the unit preset from IdUnit
        /// in lvwProducts_ItemClick stays fixed.
        /// </summary>
        private OrderProductEntry InputDialog
        {
            get
            {
                if (_inputDialog == null)
                {
                    _inputDialog = new OrderProductEntry(this, WindowManager.DefaultDisplay, true, false);
                    _inputDialog.Activity = this;
                    _inputDialog.IsEnabledUnits = false;
                    _inputDialog.ValueChanged += (sender, e) =>
                    {
                        // Nothing happens while the quantity is empty, and the dialog stays open.
                        if (_inputDialog.Product.MtQuantity.HasValue)
                        {
                            // This is a lifted comparison, so if either side is null the test is
                            // false and the else branch runs. Example with MtMaxAmount 5: entering
                            // 3 returns 3 at once, while entering 7 goes to the else branch.
                            if (_inputDialog.Product.MtQuantity <= MtMaxAmount)
                            {
                                SelectedProduct = this._inputDialog.Product;
                                ProductSearch.IsCanceledByUser = false;
                                SetResult(Result.Ok);
                                Finish();
                            }
                            else
                            {
                                // Over the limit, the quantity is cut down to MtMaxAmount (for
                                // example, 7 becomes 5). The result is only returned after the
                                // user dismisses the warning, whose text names the limit and the
                                // unit looked up from IdUnit.
                                SelectedProduct = this._inputDialog.Product;
                                SelectedProduct.MtQuantity = MtMaxAmount;
                                Utils.NotificationShow(this, "You can enter maximum {0} free products for this promotion"
                                    .With(MtMaxAmount.GetValueOrDefault() + " " + Unit.GetInstance(IdUnit.GetValueOrDefault()).DsUnit),
                                    Localization.Common.Warning(),
                                    () =>
                                    {
                                        IsCanceledByUser = false;
                                        SetResult(Result.Ok);
                                        Finish();
                                    });
                            }
                        }
                    };
                }
                return _inputDialog;
            }
        }

        /// <summary>
        /// Each spinner gets its adapter before its handler is attached. All views are looked up
        /// before the final Search, which reads every spinner and the check box.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // Startup..
            this.Title = Resources.GetString(Resource.String.page_search_products);
            SetContentView(Resource.Layout.product_search);

            // Category
            spnCategory = FindViewById<CustomSpinner>(Resource.Id.spnCategory);
            spnCategory.SetAdapter(CategoriesAdapter);
            spnCategory.ItemSelectedNew += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnCategory_ItemSelected);

            // Brand
            spnBrand = FindViewById<CustomSpinner>(Resource.Id.spnBrand);
            spnBrand.SetAdapter(BrandsAdapter);
            spnBrand.ItemSelectedNew += new EventHandler<AdapterView.ItemSelectedEventArgs>(spnBrand_ItemSelected);

            // Size
            spnSize = FindViewById<CustomSpinner>(Resource.Id.spnSize);
            // The size spinner gets a fresh adapter over Sizes each time that list changes, here
            // and in both selection handlers.
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
            spnSize.ItemSelectedNew += spnSize_ItemSelected;

            // Products..
            lvwProducts = FindViewById<ListView>(Resource.Id.lvwProducts);
            lvwProducts.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwProducts_ItemClick);
            lvwProducts.Adapter = ProductsAdapter;

            chkWarehouse = FindViewById<CheckBox>(Resource.Id.chkWarehouse);
            // Toggling the check box reruns Search, which then keeps or drops products without
            // dealer stock.
            chkWarehouse.CheckedChange += (sender, e) => { Search(); };

            Search();
        }

        /// <summary>
        /// Clears the caller's inputs and the selection and marks the run as cancelled; no result
        /// is set, so Android reports the default cancelled result code.
        /// </summary>
        public override void OnBackPressed()
        {
            ForcedProductGroup = null;
            SelectedProduct = null;
            IdUnit = null;
            MtMaxAmount = null;
            IsCanceledByUser = true;
            Finish();
        }

        void lvwProducts_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Indexing by position works because the adapter is built over ProductList itself.
            SelectedProduct = ProductList[e.Position];
            Utils.ConfirmShow(this, string.Format(Resources.GetString(Resource.String.product_question), SelectedProduct.DsProduct),
                () =>
                {
                    // Presets the caller's unit and the maximum quantity so the dialog opens with
                    // them already filled in.
                    SelectedProduct.IdUnit = IdUnit;
                    SelectedProduct.MtQuantity = MtMaxAmount;
                    this.InputDialog.Product = SelectedProduct;
                    this.InputDialog.Show();
                });
        }

        void spnCategory_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Id 0 means no category filter, so brands and sizes are reset to every distinct name.
            if (e.Id == 0)
            {
                Extension.ReplaceAllExistingItems(Brands, UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                Extension.ReplaceAllExistingItems(Sizes, UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
            }
            else
            {
                // Keeps the names belonging to the chosen category plus any row with id 0, which
                // stays in every filtered list.
                Extension.ReplaceAllExistingItems(Brands, UIFacade.Brands.Where(k => k.IdCategory == e.Id || k.IdBrand == 0).Select(k => k.DsBrand).Distinct().ToList());
                Extension.ReplaceAllExistingItems(Sizes, UIFacade.CategorySubDetails.Where(k => k.IdCategory == e.Id || k.IdCategorySubDetail == 0).Select(k => k.DsCategorySubDetail).Distinct().ToList());
            }
            // Brands was refilled in place, so notifying the existing adapter is enough. Jumping
            // to position 0 clears the old brand choice, which may no longer be listed.
            BrandsAdapter.NotifyDataSetChanged();
            spnBrand.SetSelectedItem(0);
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
            Search();
        }
        void spnBrand_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Brand selectedBrand = null;
            List<int> idCategories = null;
            // With a category chosen, a chosen brand is resolved to the single Brand row of that
            // name in that category, and First throws if there is none. Without a category, the
            // name may belong to several categories, so all their ids are collected.
            if (spnCategory.SelectedItemPosition > 0)
            {
                if (spnBrand.SelectedItemPosition > 0)
                {
                    selectedBrand = UIFacade.Brands.First(k => k.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && k.IdCategory == this.spnCategory.SelectedItemId);
                }
            }
            else
            {
                idCategories = UIFacade.Brands.Where(k => k.DsBrand.Equals(spnBrand.SelectedItem.ToString())).Select(k => k.IdCategory).ToList();
            }
            // Sizes come from products actually in the cache. When both category and brand are
            // chosen, they match both; when the brand is at position 0, they match only the
            // category; otherwise they match any of the collected categories. The ternary keeps
            // selectedBrand from being read while it is null.
            Extension.ReplaceAllExistingItems(Sizes, (from k in UIFacade.CategorySubDetails
                                                      join l in Utils.SfaProductCache.Values on k.IdCategorySubDetail equals l.IdCategorySubDetail
                                                      where spnCategory.SelectedItemPosition != 0 ? (spnBrand.SelectedItemPosition != 0 ? l.IdBrand == selectedBrand.IdBrand && l.IdCategory == selectedBrand.IdCategory : l.IdCategory == spnCategory.SelectedItemId) : idCategories.Contains(l.IdCategory)
                                                      select k.DsCategorySubDetail).Distinct().ToList());
            // Puts a blank entry at position 0 so the size spinner keeps a no-filter choice,
            // matching the position 0 tests in Search.
            Sizes.Insert(0, string.Empty);
            spnSize.SetAdapter(new GenericSpinnerAdapter(this, Sizes));
            Search();
        }
        void spnSize_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        { Search(); }


        /// <summary>
        /// Rebuilds ProductList from the product cache. Every branch keeps only members of
        /// ForcedProductGroup, then adds whichever category, brand and size filters are set.
        /// Category is tested by SelectedItemId, and brand and size by position, with position 0
        /// meaning no filter.
        /// </summary>
        void Search()
        {
            ProductList.Clear();
            
            var pricedProductIds = UIFacade.PricedProducts;
            List<ProductCache> products = null;
            // Read without a null check, so ForcedProductGroup must be set before the activity
            // starts and before any later filter change.
            List<int> forcedIDs = ForcedProductGroup.MemberProductIDs;
            if (spnCategory.SelectedItemId == 0)
            {
                if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                {
                    products = Utils.SfaProductCache.Values.Where(k => forcedIDs.Contains(k.IdProduct)).ToList();
                }
                else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                {
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.DsBrand.Equals(spnBrand.SelectedItem.ToString())).ToList();
                }
                else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                {
                    // A size name can stand for several sub-detail ids, so all ids sharing the
                    // selected text are collected; a position of -1 (no selection) is read as
                    // index 0.
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
                else
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
            }
            else
            {
                if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                {
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.IdCategory == this.spnCategory.SelectedItemId).ToList();
                }
                else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                {
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.IdCategory == this.spnCategory.SelectedItemId && e.DsBrand.Equals(spnBrand.SelectedItem.ToString())).ToList();
                }
                else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.IdCategory == this.spnCategory.SelectedItemId && categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
                else
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail == Sizes[spnSize.SelectedItemPosition < 0 ? 0 : spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e => forcedIDs.Contains(e.IdProduct) && e.IdCategory == this.spnCategory.SelectedItemId && e.DsBrand.Equals(spnBrand.SelectedItem.ToString()) && categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
            }
            // Only products whose id appears in UIFacade.PricedProducts are listed; with the check
            // box ticked, they also need MtStockDealer above 0.
            foreach (var _product in products)
            {
                if (pricedProductIds.Any(e => e == _product.IdProduct))
                {
                    if (chkWarehouse.Checked ? _product.MtStockDealer > 0 : true)
                    {
                        // The list holds Clone results of the cache entries, and
                        // lvwProducts_ItemClick later sets unit and quantity on these list
                        // entries.
                        ProductList.Add((ProductCache)_product.Clone());
                    }
                }
            }
            // Refreshes the list view after ProductList has been cleared and refilled.
            ProductsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Resets the caller's inputs and the returned product between uses; IsCanceledByUser is
        /// left as it was.
        /// </summary>
        public static void Clear()
        {
            ProductSearch.ForcedProductGroup = null;
            ProductSearch.MtMaxAmount = null;
            ProductSearch.IdUnit = null;
            ProductSearch.SelectedProduct = null;
        }
    }
}
