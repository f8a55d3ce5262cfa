/*
 * Lets the user count shelf stock of products for the current visit's customer and save the
 * counts. Three spinners (category, brand, size) narrow the cached product list, tapping a row
 * opens a quantity entry dialog, and Save stores the result. Every edit goes to the Details of one
 * CustomerBalance, fetched once from UIFacade.CurrentInventoryCounting through ObjectCopy. Search
 * rebuilds ProductList from Utils.SfaProductCache, overlays counted quantities and refreshes the
 * list, and each spinner handler first reshapes the Brands and Sizes choices so later spinners
 * offer only matching values. After a successful save the counting is reloaded from storage and
 * the activity finishes.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using MobileLibrary;

namespace iSalesDroid
{
    /// <summary>
    /// The listed ConfigurationChanges make Android keep this activity alive on rotation or
    /// keyboard changes instead of recreating it, so the lazily built lists, adapters and unsaved
    /// counts in the fields below survive those events.
    /// </summary>
    [Activity(
        Label = "Customer Inventory",
        WindowSoftInputMode = SoftInput.StateHidden,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation
    )]
    public class CustomerInventory : Activity
    {
        private STO.CustomerBalance _customerBalance;

        #region Properties
        private STO.CustomerBalance CustomerBalance
        {
            get
            {
                // Filled on first access only, so every later read and edit in this activity works
                // on the same object, which Save finally stores.
                if (this._customerBalance == null)
                    this._customerBalance = UIFacade.CurrentInventoryCounting.ObjectCopy<STO.CustomerBalance>();
                return this._customerBalance;
            }
        }
        #endregion

        #region Properties (UI)
        private OrderProductEntry _inputDialog;
        private OrderProductEntry InputDialog
        {
            get
            {
                if (this._inputDialog == null)
                {
                    this._inputDialog = new OrderProductEntry(this, this.WindowManager.DefaultDisplay, true, false);

                    // Runs when the user confirms a quantity in the dialog and keeps
                    // CustomerBalance.Details in step with the product currently shown in it.
                    this._inputDialog.ValueChanged += (sender, e) =>
                    {
                        // Only details still marked Valid are matched, so a detail flagged invalid
                        // earlier is never reused and a fresh one is added in its place.
                        STO.CustomerBalanceDetail detail = this.CustomerBalance.Details.FirstOrDefault(k => k.Valid && k.IdProduct.Equals(this._inputDialog.Product.IdProduct));
                        if (detail == null)
                        {
                            detail = STO.CustomerBalanceDetail.GetInstance();
                            detail.IdProduct = this._inputDialog.Product.IdProduct;
                            this.CustomerBalance.Details.Add(detail);
                        }
                        // Set before the quantity check so a reused or new detail counts as active
                        // unless the zero branch below clears it again.
                        detail.Valid = true;

                        // A missing quantity or a quantity of 0 means the product is not counted;
                        // for example, entering 0 on a product counted earlier takes the else
                        // branch.
                        if (this._inputDialog.Product.MtQuantity.HasValue && this._inputDialog.Product.MtQuantity.Value != 0)
                        {
                            detail.IdUnit = this._inputDialog.Product.IdUnit.GetValueOrDefault();
                            detail.MtShelfQuantity = this._inputDialog.Product.MtQuantity;
                        }
                        else
                        {
                            // A detail that already has an IdCustomerBalanceDetail is kept but
                            // flagged invalid, while a detail that only exists in memory is
                            // dropped from the list.
                            if (detail.IdCustomerBalanceDetail.HasValue)
                                detail.Valid = false;
                            else
                                this.CustomerBalance.Details.Remove(detail);
                        }

                        // The dialog edits only the balance, so the list is refreshed here to
                        // redraw the shown rows.
                        this.ProductsAdapter.NotifyDataSetChanged();
                    };
                }
                return this._inputDialog;
            }
        }
        private CustomSpinner spnCategory { get; set; }
        private CustomSpinner spnBrand { get; set; }
        private CustomSpinner spnSize { get; set; }
        private ListView lvwProducts { get; set; }
        private CheckBox chkDisplayCounted { get; set; }
        private Button btnSave { get; set; }
        #endregion

        #region Properties (Data)
        private List<PRD.ProductCache> _productList;
        /// <summary>
        /// The adapter receives this same instance when it is created, so Search must Clear and Add
        /// on it rather than assign a new list, or the ListView would keep showing the old one.
        /// </summary>
        private List<PRD.ProductCache> ProductList
        {
            get
            {
                if (this._productList == null)
                    this._productList = new List<PRD.ProductCache>();
                return this._productList;
            }
        }
        #endregion

        #region Properties (Adapter)
        private Adapters.CustomerInventoryAdapter _productsAdapter;
        private Adapters.CustomerInventoryAdapter ProductsAdapter
        {
            get
            {
                if (this._productsAdapter == null)
                    this._productsAdapter = new Adapters.CustomerInventoryAdapter(this, this.ProductList);
                return this._productsAdapter;
            }
        }
        private GenericSpinnerAdapter<PRD.Category> _categoriesAdapter;
        private GenericSpinnerAdapter<PRD.Category> CategoriesAdapter
        {
            get
            {
                if (this._categoriesAdapter == null)
                    this._categoriesAdapter = new GenericSpinnerAdapter<PRD.Category>(this, UIFacade.Categories, p => p.IdCategory, p => p.DsCategory);
                return this._categoriesAdapter;
            }
        }
        private List<string> _brands;
        private List<string> Brands
        {
            get
            {
                if (this._brands == null)
                {
                    this._brands = new List<string>();
                    // Brand names are de-duplicated because the same brand can appear once per
                    // category; the spinner works on names, and spnBrand_ItemSelected maps a name
                    // back to brand rows.
                    this._brands.AddRange(UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());
                }
                return this._brands;
            }
        }
        private GenericSpinnerAdapter<string> _brandsAdapter;
        private GenericSpinnerAdapter<string> BrandsAdapter
        {
            get
            {
                if (this._brandsAdapter == null)
                    this._brandsAdapter = new GenericSpinnerAdapter<string>(this, Brands, p => 0, p => p);
                return this._brandsAdapter;
            }
        }
        private List<string> _sizes;
        private List<string> Sizes
        {
            get
            {
                if (this._sizes == null)
                {
                    this._sizes = new List<string>();
                    // Sizes are likewise distinct descriptions, so one size entry can stand for
                    // several IdCategorySubDetail values, which Search collects again by
                    // description.
                    this._sizes.AddRange(UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
                }
                return this._sizes;
            }
        }
        #endregion
        #region Events
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.Title = this.Resources.GetString(Resource.String.VisitActivity_CustomerInventory);
            // Window features must be requested before SetContentView, otherwise Android throws;
            // the icon drawable is then set on the created window.
            this.RequestWindowFeature(WindowFeatures.LeftIcon);
            this.SetContentView(Resource.Layout.CustomerInventory);
            this.Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.Icon);

            this.btnSave = this.FindViewById<Button>(Resource.Id.CustomerInventory_Save);
            this.btnSave.Click += (sender, e) => this.Save();

            this.chkDisplayCounted = this.FindViewById<CheckBox>(Resource.Id.CustomerInventory_DisplayCounted);
            this.chkDisplayCounted.CheckedChange += (sender, e) => this.Search();

            // Drop-down lists
            this.spnCategory = this.FindViewById<CustomSpinner>(Resource.Id.CustomerInventory_Category);
            // Each spinner gets its adapter before its handler is attached, and the first Search
            // runs only at the end because it reads all three spinners and the checkbox.
            this.spnCategory.SetAdapter(this.CategoriesAdapter);
            this.spnCategory.ItemSelectedNew += this.spnCategory_ItemSelected;

            this.spnBrand = this.FindViewById<CustomSpinner>(Resource.Id.CustomerInventory_Brand);
            this.spnBrand.SetAdapter(this.BrandsAdapter);
            this.spnBrand.ItemSelectedNew += this.spnBrand_ItemSelected;

            this.spnSize = this.FindViewById<CustomSpinner>(Resource.Id.CustomerInventory_Size);
            // The size spinner gets a new GenericSpinnerAdapter over Sizes instead of a notified
            // one; the handlers below follow the same pattern whenever Sizes changes.
            this.spnSize.SetAdapter(new GenericSpinnerAdapter(this, this.Sizes));
            this.spnSize.ItemSelectedNew += this.spnSize_ItemSelected;

            // List of product
            this.lvwProducts = this.FindViewById<ListView>(Resource.Id.CustomerInventory_List);
            this.lvwProducts.Adapter = this.ProductsAdapter;
            this.lvwProducts.ItemClick += this.lvwProducts_ItemClick;

            this.Search();
        }

        protected override void OnDestroy()
        {
            this._inputDialog.DisposeDialog();
            base.OnDestroy();
        }
        
        private void spnCategory_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Id 0 on the category spinner acts as the no-category choice and restores the full
            // brand and size lists; any other id filters them by that IdCategory.
            if (e.Id == 0)
            {
                this.Brands.ReplaceAllExistingItems(UIFacade.Brands.Select(k => k.DsBrand).Distinct().ToList());

                this.Sizes.ReplaceAllExistingItems(UIFacade.CategorySubDetails.Select(k => k.DsCategorySubDetail).Distinct().ToList());
            }
            else
            {
                // Rows whose IdBrand or IdCategorySubDetail is 0 are kept whatever the category,
                // so those entries stay in the filtered lists.
                this.Brands.ReplaceAllExistingItems(UIFacade.Brands.Where(k => k.IdCategory == e.Id || k.IdBrand == 0).Select(k => k.DsBrand).Distinct().ToList());

                this.Sizes.ReplaceAllExistingItems(UIFacade.CategorySubDetails.Where(k => k.IdCategory == e.Id || k.IdCategorySubDetail == 0).Select(k => k.DsCategorySubDetail).Distinct().ToList());
            }

            this.BrandsAdapter.NotifyDataSetChanged();
            // The brand spinner is put back to its first position after its choices change, so a
            // brand picked for the previous category does not stay selected.
            this.spnBrand.SetSelectedItem(0);
            this.spnSize.SetAdapter(new GenericSpinnerAdapter(this, this.Sizes));
            this.Search();
        }
        private void spnBrand_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            PRD.Brand selectedBrand = null;
            List<int> idCategories = null;
            // With a category chosen, a chosen brand is resolved to the single brand row with that
            // name in that category; with no category, idCategories collects every category in
            // which a brand of the selected name exists.
            if (this.spnCategory.SelectedItemPosition > 0)
            {
                if (this.spnBrand.SelectedItemPosition > 0)
                    selectedBrand = UIFacade.Brands.First(k => k.DsBrand.Equals(this.spnBrand.SelectedItem.ToString()) && k.IdCategory == this.spnCategory.SelectedItemId);
            }
            else
            {
                idCategories = UIFacade.Brands.Where(k => k.DsBrand.Equals(this.spnBrand.SelectedItem.ToString())).Select(k => k.IdCategory).ToList();
            }
            
            // Sizes are rebuilt from sub-details that actually have products in the cache, joined
            // on IdCategorySubDetail and filtered by the case chosen above.
            this.Sizes.ReplaceAllExistingItems(
                UIFacade.CategorySubDetails
                    .Join(
                        Utils.SfaProductCache.Values,
                        k => k.IdCategorySubDetail, l => l.IdCategorySubDetail,
                        (k, l) => new { SubDetail = k, Product = l }
                    )
                .Where(k =>
                {
                    // With a category and brand, products must match both the resolved brand and
                    // its category; with only a category, just the category; with no category, any
                    // category that carries the selected brand name.
                    if (this.spnCategory.SelectedItemPosition != 0)
                    {
                        if (this.spnBrand.SelectedItemPosition != 0)
                            return k.Product.IdBrand.Equals(selectedBrand.IdBrand) && k.Product.IdCategory.Equals(selectedBrand.IdCategory);
                        return k.Product.IdCategory == this.spnCategory.SelectedItemId;
                    }
                    return idCategories.Contains(k.Product.IdCategory);
                })
                    .Select(k => k.SubDetail.DsCategorySubDetail)
                        .Distinct().ToList()
            );
            // An empty entry is placed at position 0, so position 0 on the size spinner stays the
            // no-size choice that Search tests for.
            this.Sizes.Insert(0, string.Empty);
            this.spnSize.SetAdapter(new GenericSpinnerAdapter(this, this.Sizes));
            this.Search();
        }
        private void spnSize_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            this.Search();
        }
        private void lvwProducts_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes ProductList directly, which holds because the adapter shows that
            // same list in order.
            this.InputDialog.Product = this.ProductList[e.Position];
            this.InputDialog.Show();
        }
        #endregion
        #region Methods (Search)
        /// <summary>
        /// Picks products from Utils.SfaProductCache by category (by id), brand (by name) and size
        /// (by description), where position or id 0 means that filter is off, giving four
        /// combinations per category case.
        /// </summary>
        private void Search()
        {
            this.ProductList.Clear();

            List<PRD.ProductCache> products = null;
            if (this.spnCategory.SelectedItemId == 0)
            {
                if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                    products = Utils.SfaProductCache.Values.ToList();
                else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                    products = Utils.SfaProductCache.Values.Where(e => e.DsBrand.Equals(this.spnBrand.SelectedItem.ToString())).ToList();
                else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                {
                    // A negative spinner position, as when nothing is selected, is read as index
                    // 0; the description is then matched against every sub-detail, because one
                    // size name can belong to several categories.
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail ==
                            this.Sizes[this.spnSize.SelectedItemPosition < 0
                                ? 0
                                : this.spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e =>
                        categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
                else
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail ==
                             this.Sizes[this.spnSize.SelectedItemPosition < 0
                                 ? 0
                                 : this.spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e =>
                        e.DsBrand.Equals(this.spnBrand.SelectedItem.ToString()) &&
                        categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
            }
            else
            {
                if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition == 0)
                    products = Utils.SfaProductCache.Values.Where(e => e.IdCategory == this.spnCategory.SelectedItemId).ToList();

                else if (spnBrand.SelectedItemPosition != 0 && spnSize.SelectedItemPosition == 0)
                    products = Utils.SfaProductCache.Values.Where(e =>
                        e.IdCategory == this.spnCategory.SelectedItemId && e.DsBrand.Equals(this.spnBrand.SelectedItem.ToString())).ToList();

                else if (spnBrand.SelectedItemPosition == 0 && spnSize.SelectedItemPosition != 0)
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail ==
                             this.Sizes[this.spnSize.SelectedItemPosition < 0
                                 ? 0
                                 : this.spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e =>
                        e.IdCategory == this.spnCategory.SelectedItemId &&
                        categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
                else
                {
                    var categorySubDetailIds = UIFacade.CategorySubDetails.Where(k => k.DsCategorySubDetail ==
                             this.Sizes[this.spnSize.SelectedItemPosition < 0
                                 ? 0
                                 : this.spnSize.SelectedItemPosition]).Select(k => k.IdCategorySubDetail).ToList();
                    products = Utils.SfaProductCache.Values.Where(e =>
                        e.IdCategory == this.spnCategory.SelectedItemId &&
                        e.DsBrand.Equals(this.spnBrand.SelectedItem.ToString()) &&
                        categorySubDetailIds.Contains(e.IdCategorySubDetail)).ToList();
                }
            }

            // Each cache entry is passed through Clone and the quantity and unit are set on the
            // result, so the values shown in the list come from the balance details.
            foreach (PRD.ProductCache item in products)
            {
                PRD.ProductCache product = (PRD.ProductCache)item.Clone();
                STO.CustomerBalanceDetail detail = this.CustomerBalance.Details.FirstOrDefault(k => k.Valid && k.IdProduct == product.IdProduct);
                if (detail != null)
                {
                    product.MtQuantity = detail.MtShelfQuantity;
                    product.IdUnit = detail.IdUnit;
                }
                // With the checkbox off every matching product is listed; with it on, only
                // products that have a valid detail in the balance are shown.
                if (!this.chkDisplayCounted.Checked || (this.chkDisplayCounted.Checked && detail != null))
                    ProductList.Add(product);
            }

            // Needed because ProductList was changed in place, and the ListView redraws only when
            // notified.
            this.ProductsAdapter.NotifyDataSetChanged();
        }
        private void Save()
        {
            if (this.CustomerBalance.IdCustomerBalance != null)
            {
                this.CustomerBalance.IdCustomer = -1;
                this.CustomerBalance.DtCounting = null;
                this.CustomerBalance.FlSent = true;
            }

            // The balance is stamped with the current visit's customer and the local time;
            // IdCustomer is a nullable value, so .Value throws InvalidOperationException if the
            // visit has no customer id.
            this.CustomerBalance.IdCustomer = UIFacade.Visit.IdCustomer.Value;
            this.CustomerBalance.DtCounting = DateTime.Now;
            this.CustomerBalance.FlSent = false;

            // On failure the messages in CustomerBalance.Errors are shown one per line and the
            // activity stays open with all edits kept, so the user can correct them and save
            // again.
            if (!STO.Functions.CustomerBalanceSave(this.CustomerBalance))
            {
                Utils.NotificationShow(this, string.Join("\n", this.CustomerBalance.Errors), Resource.Drawable.Error);
                return;
            }

            // After saving, the shared counting is reloaded by its IdCustomerBalance, so the next
            // open of this screen starts from the stored state rather than from this activity's
            // object.
            UIFacade.CurrentInventoryCounting = STO.CustomerBalance.GetInstance(this.CustomerBalance.IdCustomerBalance);

            // The activity is finished from the notification's callback, so it closes only after
            // the success message has been handled.
            Utils.NotificationShow(this, Resource.String.CustomerInventoryActivity_SaveSucceed, Resource.Drawable.Information, () => this.Finish());
        }
        #endregion
    }
}
