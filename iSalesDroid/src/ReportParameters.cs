using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using MobileLibrary;
using REP;
using MobileLibrary.AgentSyncService;
using Android.Views;
using Android.OS;
using Android.Widget;
using CUS;
using iSalesDroid.Adapters;
using STO;
using static REP.Structures;
using ORD;

namespace iSalesDroid
{
    /// <summary>
    /// Declaring keyboard and orientation changes here means Android does not recreate the activity
    /// for them, so the selection indexes, the downloaded lists and the parameter rows survive a
    /// rotation without being rebuilt. StateHidden keeps the soft keyboard closed when the screen
    /// opens, since every parameter is picked through a dialog rather than typed.
    /// </summary>
    [Activity(Label = "Report Filters", Icon = "@drawable/iSales",
        WindowSoftInputMode = global::Android.Views.SoftInput.StateHidden, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation)]
    public class ReportParameters : Activity
    {
        #region CONSTANT FIELDS

        /// <summary>
        /// Format pattern for one stock row: the product number and name are quoted JavaScript
        /// strings that must be escaped first, and the quantity is written as a raw number literal.
        /// </summary>
        private string DataPatternStock = "data.push({{ProductNo: '{0}', Product: '{1}', Quantity: {2} }});";

        #endregion

        #region AUXILIARY PROPERTIES

        /// <summary>
        /// Maps the current report id to its localized title. Any id outside the eight cases,
        /// including the -1 used when the intent carries no id, yields an empty string. The same
        /// text becomes the activity title and is passed to ReportViewer as the "ReportName" extra.
        /// </summary>
        private string ReportName
        {
            get
            {
                var name = string.Empty;

                switch (SelectedReportId)
                {
                    case ReportId.RouteKpi:
                        name = Resources.GetString(Resource.String.routeKpi);
                        break;
                    case ReportId.Penetration:
                        name = Resources.GetString(Resource.String.penetration);
                        break;
                    case ReportId.Stock:
                        name = Resources.GetString(Resource.String.stock);
                        break;
                    case ReportId.Order:
                        name = Resources.GetString(Resource.String.order);
                        break;
                    case ReportId.Product:
                        name = Resources.GetString(Resource.String.product);
                        break;
                    case ReportId.Document:
                        name = Resources.GetString(Resource.String.document);
                        break;
                    case ReportId.DailySales:
                        name = Resources.GetString(Resource.String.dailySales);
                        break;
                    case ReportId.BrandCategory:
                        name = Resources.GetString(Resource.String.brandCategory);
                        break;
                }
                return name;
            }
        }

        /// <summary>
        /// Rows shown in the parameter list. Code finds a row with First on IdEntry, so each
        /// ParameterTypes value is expected on at most one row of a report. StartUp creates this
        /// list and the adapter wraps that same instance, so changing an entry's fields and calling
        /// NotifyDataSetChanged is enough to redraw the screen.
        /// </summary>
        private List<NavigationEntry> ParameterItems { get; set; }
        /// <summary>
        /// Created once in StartUp over ParameterItems; every picker callback and every successful
        /// refresh calls NotifyDataSetChanged on it after editing a row.
        /// </summary>
        private NavigationAdapter ParameterAdapter { get; set; }

        /// <summary>
        /// The list view whose item clicks reach lvwParameter_ItemClick; its adapter is set at the
        /// end of StartUp.
        /// </summary>
        private ListView lvwParameter { get; set; }

        //Selected report id
        private ReportId SelectedReportId { get; set; }

        //First date controls
        private DateTime DateFrom { get; set; }
        //Second date controls
        private DateTime DateTo { get; set; }

        //Controls for Multiselect Category List
        private List<MobileLibrary.MultiSelectItem> _multiSelectCategoryList;
        /// <summary>
        /// Built once, on first use, from every category with all items checked, so a report
        /// includes all categories until the user unchecks some. Setting the property replaces the
        /// selection.
        /// </summary>
        private List<MobileLibrary.MultiSelectItem> MultiSelectCategoryList
        {
            get
            {
                if (_multiSelectCategoryList == null)
                {
                    _multiSelectCategoryList = new List<MobileLibrary.MultiSelectItem>();

                    foreach (PRD.Category item in PRD.Category.RetrieveAll(false))
                    {
                        _multiSelectCategoryList.Add(new MobileLibrary.MultiSelectItem()
                        {
                            IdValue = item.IdCategory,
                            DsValue = item.DsCategory,
                            Checked = true
                        });
                    }
                }
                return _multiSelectCategoryList;
            }
            set
            {
                _multiSelectCategoryList = value;
            }
        }
        /// <summary>
        /// Recomputed on each read from the current multi-select state, so it reflects the latest
        /// dialog result. When the user unchecks every category it is empty, and the
        /// category-filtered reports then produce only their closing or total rows.
        /// </summary>
        private List<int> CheckedCategoryIdList
        {
            get
            {
                return this.MultiSelectCategoryList.Where(k => k.Checked).Select(k => k.IdValue).ToList();
            }
        }

        //Controls for Multiselect Brand List
        private List<MobileLibrary.MultiSelectItem> _multiSelectBrandList;
        /// <summary>
        /// Same lazy pattern as the category list, built from every brand with all items checked.
        /// Used only when FilterBy is set to brand, where the linked multi-select row carries the
        /// Brands id.
        /// </summary>
        private List<MobileLibrary.MultiSelectItem> MultiSelectBrandList
        {
            get
            {
                if (_multiSelectBrandList == null)
                {
                    _multiSelectBrandList = new List<MobileLibrary.MultiSelectItem>();

                    foreach (PRD.Brand item in PRD.Brand.RetrieveAll(false))
                    {
                        _multiSelectBrandList.Add(new MobileLibrary.MultiSelectItem()
                        {
                            IdValue = item.IdBrand,
                            DsValue = item.DsBrand,
                            Checked = true
                        });
                    }
                }
                return _multiSelectBrandList;
            }
            set
            {
                _multiSelectBrandList = value;
            }
        }
        /// <summary>
        /// Ids of the checked brands, read fresh from MultiSelectBrandList on each access; empty
        /// when nothing is checked.
        /// </summary>
        private List<int> CheckedBrandIdList
        {
            get
            {
                return this.MultiSelectBrandList.Where(k => k.Checked).Select(k => k.IdValue).ToList();
            }
        }

        //Controls for Category Spinner reports
        private List<PRD.Category> _categoryList;
        /// <summary>
        /// The argument true differs from the multi-select list; index 0 of this list is treated as
        /// 'no category' by IdCategory.
        /// </summary>
        private List<PRD.Category> CategoryList
        {
            // Loaded from storage only on first read and kept afterwards. The Category picker
            // shows the names of this list and CategoryIndex points into it, so the list must not
            // change between the dialog and the later IdCategory read.
            get
            {
                if (_categoryList == null)
                {
                    _categoryList = PRD.Category.RetrieveAll(true);
                }
                return _categoryList;
            }
        }

        //Controls for Brand Spinner reports
        private List<PRD.Brand> BrandList { get; set; }

        //Controls for Size Spinner reports
        private List<string> SizeList { get; set; }

        //Controls for StockType Spinner reports
        private List<STO.StockType> StockTypeList
        {
            // Read from storage on every access; the stored index assumes the order stays the same
            // between reads.
            get
            {
                return STO.StockType.RetrieveAll(false);
            }
        }

        //Controls for Unit Spinner reports
        private List<PRD.Unit> StockUnitList
        {
            get
            {
                // The stock report offers only the Cs and Rc units. PrepareStockParameters expects
                // Cs to be present, because First throws otherwise.
                return PRD.Unit.RetrieveAll().Where(k => k.IdUnit == PRD.Units.Cs.ToInt32() | k.IdUnit == PRD.Units.Rc.ToInt32()).ToList();
            }
        }

        //Controls for Order Status Spinner reports
        private List<ORD.OrderStatus> OrderStatusList
        {
            // Read from storage on each access. IdStatus treats index 0 as no filter, so the first
            // stored status is never used as a filter value.
            get
            {
                return ORD.OrderStatus.RetrieveAll();
            }
        }

        //Controls for Unit Spinner reports
        private List<PRD.Unit> ProductUnitList
        {
            // Every stored unit, read fresh on each access. The Product, Order and BrandCategory
            // reports pick their quantity column from the unit at ProductUnitIndex.
            get
            {
                return PRD.Unit.RetrieveAll();
            }
        }

        //Selected index of the FilterBy Spinner
        private int FilterByIndex { get; set; }
        //Selected index of the Category Spinner
        private int CategoryIndex { get; set; }
        //Selected index of the Brand Spinner
        private int BrandIndex { get; set; }
        //Selected index of the Size Spinner
        private int SizeIndex { get; set; }
        //Selected index of the StockType Spinner
        private int StockTypeIndex { get; set; }
        //Selected index of the StockUnit Spinner
        private int StockUnitIndex { get; set; }
        //Selected index of the OrderStatus Spinner
        private int OrderStatusIndex { get; set; }
        //Selected index of the ProductUnit Spinner
        private int ProductUnitIndex { get; set; }

        //FilterBy Spinner entries
        private Dictionary<int, string> categoryBrandFilter;
        /// <summary>
        /// Keys 0 and 1 are the values FilterByIndex can hold: 0 filters the Penetration,
        /// DailySales and BrandCategory reports by category and 1 by brand. The picker shows the
        /// dictionary values in insertion order and the chosen position is used directly as the
        /// key, so the two must stay in step.
        /// </summary>
        private Dictionary<int, string> CategoryBrandFilter
        {
            get
            {
                if (categoryBrandFilter == null)
                {
                    categoryBrandFilter = new Dictionary<int, string>()
                    {
                        {0, Resources.GetString(Resource.String.byCategory)}, 
                        {1, Resources.GetString(Resource.String.byBrand)}
                    };
                }
                return categoryBrandFilter;
            }
        }

        //RouteKpi reports data
        private List<REP.OnlineRouteKpi> RouteKpiList { get; set; }

        //Penetration reports data
        private List<REP.OnlinePenetration> PenetrationList { get; set; }

        //Order reports data
        private List<REP.OnlineOrderStatus> OrderList { get; set; }

        //Product reports data
        private List<REP.OnlineProduct> ProductList { get; set; }

        //Document reports data
        private List<REP.OnlineDocument> DocumentList { get; set; }

        //DailySales reports data
        private List<REP.OnlineDailySales> DailySalesList { get; set; }

        //Category / Brand reports data
        private List<REP.OnlineBrand> CategoryBrandList { get; set; }

        //Customer selected for the reports
        private CUS.CustomerSearch SelectedCustomer { get; set; }

        //Selected stock type
        private STO.StockTypes IdStockType
        {
            // Resolved through a fresh StockTypeList read each time, using the index the picker
            // last stored; it starts at 0, the first stored stock type.
            get
            {
                return this.StockTypeList[this.StockTypeIndex].IdStockType;
            }
        }

        //Selected stock unit
        private short IdStockUnit
        {
            // Unit id for the stock query, taken from the Cs or Rc list at StockUnitIndex, which
            // PrepareStockParameters sets to the Cs position.
            get
            {
                return this.StockUnitList[this.StockUnitIndex].IdUnit;
            }
        }

        //Selected brand, none when the first entry is selected
        private int? IdBrand
        {
            // BrandList is filled only by PrepareStockParameters and the Category picker, each
            // time with the RetrieveAll or RetrieveByCategory overload given true, and index 0 of
            // that list is treated as no brand filter.
            get
            {
                if (this.BrandIndex != 0)
                    return this.BrandList[this.BrandIndex].IdBrand;
                return null;
            }
        }

        //Selected category, none when the first entry is selected
        private int? IdCategory
        {
            // Index 0 of CategoryList stands for no category, so the stock query receives null and
            // does not narrow by category.
            get
            {
                if (this.CategoryIndex != 0)
                    return this.CategoryList[this.CategoryIndex].IdCategory;
                return null;
            }
        }

        //Selected size
        private string DsSize
        {
            // Unlike IdBrand and IdCategory, no index is mapped to null here: the string at
            // SizeIndex, starting at 0, is passed to the stock query even if the user never opened
            // the Size picker. An empty SizeList makes the indexer throw.
            get
            {
                return this.SizeList[this.SizeIndex];
            }
        }

        //Selected product unit
        private PRD.Units IdUnit
        {
            get
            {
                // The stored unit id is converted to the PRD.Units enum so PrepareHtmlWithData can
                // compare it with Pi, Cs, Rc and TRY.
                return this.ProductUnitList[this.ProductUnitIndex].IdUnit.ObjectToEnum<PRD.Units>();
            }
        }

        //Selected order status, none when the first entry is selected
        private int? IdStatus
        {
            get
            {
                // Returns null while the first order status is selected, so the Order and Document
                // reports then keep rows of every status.
                if (this.OrderStatusIndex != 0)
                    return this.OrderStatusList[this.OrderStatusIndex].IdOrderStatus;
                return null;
            }
        }

        #endregion

        #region PARAMETER TYPE ENUM

        /// <summary>
        /// Each value doubles as a row's IdEntry and as the list item id that
        /// lvwParameter_ItemClick casts back, so the numbers follow the declaration order.
        /// Categories and Brands are two states of one row: the FilterBy picker switches the row
        /// between them.
        /// </summary>
        private enum ParameterTypes
        {
            RefreshButton,
            DateFrom,
            DateTo,
            FilterBy,
            Category,
            Brand,
            Size,
            Categories,
            Brands,
            StockType,
            OrderStatus,
            StockUnit,
            ProductUnit,
            Customer
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Wires the list and the show button, resolves the report id and title, and only then
        /// calls StartUp, because StartUp reads SelectedReportId and binds the adapter to
        /// lvwParameter.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ReportParameters);

            this.lvwParameter = FindViewById<ListView>(Resource.Id.lvwReportParameter);
            // All parameter clicks go through one handler that switches on the row id.
            this.lvwParameter.ItemClick += new EventHandler<ListView.ItemClickEventArgs>(lvwParameter_ItemClick);

            // A missing extra gives -1, which matches no case, leaving an empty title and no
            // parameters.
            SelectedReportId = Intent.GetIntExtra("ReportId", -1).ObjectToEnum<ReportId>();

            // Must follow the report id assignment, since ReportName is derived from
            // SelectedReportId.
            Title = ReportName;

            // A fresh search object carries no IdCustomer, which the Order, Product and Document
            // reports read as no customer filter until OnActivityResult replaces it.
            this.SelectedCustomer = new CUS.CustomerSearch();

            // The handler opens the viewer once a refresh started from the show button completes;
            // raising happens only through OnReportRefreshed.
            ReportRefreshed += new EventHandler(ReportParameters_ReportRefreshed);

            Button buttonShowReport = FindViewById<Button>(Resource.Id.ButtonShowReportParameters);
            // If the refresh entry has no timestamp, no data has been downloaded yet. In that case
            // the report is fetched first and the viewer opens from ReportRefreshed once the
            // download finishes; otherwise the cached data is shown straight away. The Stock
            // report has no refresh entry, so it always goes straight to the viewer using local
            // data.
            buttonShowReport.Click += (s, e) =>
            {
                // FirstOrDefault rather than First because the stock report builds no refresh row,
                // and a null row sends it to the viewer branch.
                NavigationEntry refreshButton = ParameterItems.FirstOrDefault(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32());
                if (refreshButton != null && string.IsNullOrEmpty(refreshButton.DsEntryInfo.Trim()))
                {
                    // Set before the download so that the finished refresh knows to open the
                    // viewer; a refresh from the list item leaves it false and only updates the
                    // timestamp.
                    RefreshWithPrepareButton = true;

                    // Stock has no case here, and its missing refresh row keeps it out of this
                    // branch anyway.
                    switch (SelectedReportId)
                    {
                        case ReportId.RouteKpi:
                            RefreshRouteKpiDataFromService();
                            break;
                        case ReportId.Penetration:
                            RefreshPenetrationDataFromService();
                            break;
                        case ReportId.Order:
                            RefreshOrderDataFromService();
                            break;
                        case ReportId.Product:
                            RefreshProductDataFromService();
                            break;
                        case ReportId.Document:
                            RefreshDocumentDataFromService();
                            break;
                        case ReportId.DailySales:
                            RefreshDailySalesDataFromService();
                            break;
                        case ReportId.BrandCategory:
                            RefreshCategoryBrandDataFromService();
                            break;
                    }

                }
                else
                {
                    // The whole report page travels as the "ReportString" extra, built from
                    // whatever is currently in memory.
                    Intent reportIntent = new Intent(this, typeof(ReportViewer));
                    reportIntent.PutExtra("ReportString", PrepareHtmlWithData());
                    reportIntent.PutExtra("ReportName", ReportName);
                    StartActivity(reportIntent);
                }
            };

            // Runs after the handlers are attached; it builds the rows for the selected report and
            // binds them to the list.
            StartUp();
        }

        /// <summary>
        /// The request code is not examined; in this class the only activity started for a result
        /// is the customer search, launched with code 1. Once a customer is chosen, a returned id
        /// of 0 keeps it, so this path offers no way back to no customer.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                // A customer id of 0 means the search screen returned without a choice, and the
                // current selection is kept.
                int IdCustomer = data.GetIntExtra("IdCustomer", 0);
                if (IdCustomer != 0)
                {
                    // First throws if the returned id is no longer in the shared customer search
                    // list.
                    this.SelectedCustomer = MobileLibrary.Utils.SfaCustomerSearch.First(e => e.IdCustomer == IdCustomer);
                    // The row text joins id and title, so customer 1024 titled Market shows as
                    // "1024 - Market".
                    this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Customer.ToInt32()).DsEntryInfo = SelectedCustomer.IdCustomer + " - " + SelectedCustomer.DsTitle;
                    this.ParameterAdapter.NotifyDataSetChanged();
                }
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
        #endregion

        #region FUNCTION LIST PARAMETER CLICK

        /// <summary>
        /// Each case edits selection state and the matching row text; none of them rebuilds the
        /// HTML, which happens only when a report is shown.
        /// </summary>
        private void lvwParameter_ItemClick(object sender, ListView.ItemClickEventArgs e)
        {
            // Item ids are the ParameterTypes values stored in IdEntry, so an entry's IdEntry
            // decides which dialog opens.
            switch ((ParameterTypes)e.Id)
            {
                // A refresh from the row leaves RefreshWithPrepareButton as it is, so on success
                // it normally just updates the timestamp on the row without opening the viewer.
                case ParameterTypes.RefreshButton:
                    if (SelectedReportId == ReportId.RouteKpi)
                    {
                        RefreshRouteKpiDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.Penetration)
                    {
                        RefreshPenetrationDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.Order)
                    {
                        RefreshOrderDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.Product)
                    {
                        RefreshProductDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.Document)
                    {
                        RefreshDocumentDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.DailySales)
                    {
                        RefreshDailySalesDataFromService();
                        break;
                    }
                    else if (SelectedReportId == ReportId.BrandCategory)
                    {
                        RefreshCategoryBrandDataFromService();
                        break;
                    }
                    // Reached for the stock report, which has no download method.
                    break;
                case ParameterTypes.DateFrom:
                    // The dates are sent only in the Order, Product, Document and BrandCategory
                    // download requests, and PrepareHtmlWithData does not filter by date, so a new
                    // range shows up in a report only after the next refresh.
                    MobileLibrary.Utils.DateTimeDialogShow(this, this.DateFrom, (value) =>
                    {
                        this.DateFrom = value;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.DateFrom.ToInt32()).DsEntryInfo = this.DateFrom.ToShortDateString();
                        this.ParameterAdapter.NotifyDataSetChanged();
                    }, Resources.GetString(Resource.String.dateFrom));
                    break;
                case ParameterTypes.DateTo:
                    MobileLibrary.Utils.DateTimeDialogShow(this, this.DateTo, (value) =>
                    {
                        this.DateTo = value;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.DateTo.ToInt32()).DsEntryInfo = this.DateTo.ToShortDateString();
                        this.ParameterAdapter.NotifyDataSetChanged();
                    }, Resources.GetString(Resource.String.dateTo));
                    break;
                case ParameterTypes.FilterBy:
                    // The selected position is passed back as the index, and the dictionary key
                    // lookup that follows depends on keys 0 and 1 matching those positions.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.filterBy), CategoryBrandFilter.Values.ToList(), this.FilterByIndex, index =>
                    {
                        // Looked up before FilterByIndex changes, and its text is set from the new
                        // key right after.
                        NavigationEntry parameter = this.ParameterItems.First(k => k.IdEntry == ParameterTypes.FilterBy.ToInt32());

                        this.FilterByIndex = index;
                        parameter.DsEntryInfo = this.CategoryBrandFilter[FilterByIndex];

                        // The FilterBy row and the multi-select row are linked: switching to brand
                        // relabels the Categories entry as Brands by changing its IdEntry, and
                        // switching back reverses that. Exactly one of the two entries must exist,
                        // or First throws.
                        if (this.FilterByIndex == 1)
                        {
                            NavigationEntry parameterCategory = this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Categories.ToInt32());
                            parameterCategory.IdEntry = ParameterTypes.Brands.ToInt32();
                            parameterCategory.DsEntry = Resources.GetString(Resource.String.brands);
                        }
                        else
                        {
                            NavigationEntry parameterBrand = this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Brands.ToInt32());
                            parameterBrand.IdEntry = ParameterTypes.Categories.ToInt32();
                            parameterBrand.DsEntry = Resources.GetString(Resource.String.categories);
                        }

                        // One redraw covers both the FilterBy text and the relabelled multi-select
                        // row.
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.Category:
                    // Only the stock report has a Category row. Choosing a category cascades:
                    // brand and size selections reset to index 0 and their lists are reloaded for
                    // the new category.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.categories), this.CategoryList.Select(k => k.DsCategory).ToList(), this.CategoryIndex, index =>
                    {
                        this.CategoryIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Category.ToInt32()).DsEntryInfo = this.CategoryList[this.CategoryIndex].DsCategory;

                        //Reset Brand
                        this.BrandIndex = 0;
                        // The Brand row text is cleared to match BrandIndex 0, which IdBrand
                        // treats as no brand.
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Brand.ToInt32()).DsEntryInfo = string.Empty;

                        if (this.CategoryIndex == 0)
                        {
                            // ReplaceAllExistingItems keeps the same list instance, which the
                            // later index-based lookups rely on.
                            this.BrandList.ReplaceAllExistingItems(PRD.Brand.RetrieveAll(true));
                        }
                        else
                        {
                            this.BrandList.ReplaceAllExistingItems(PRD.Brand.RetrieveByCategory(this.CategoryList[this.CategoryIndex].IdCategory, true));
                        }

                        //Reset Size
                        this.SizeIndex = 0;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Size.ToInt32()).DsEntryInfo = string.Empty;

                        if (this.CategoryIndex == 0)
                        {
                            // With no category chosen, the sizes list falls back to every stored
                            // size name.
                            this.SizeList.ReplaceAllExistingItems(PRD.CategorySubDetail.RetrieveAll().Select(k => k.DsCategorySubDetail).ToList());
                        }
                        else
                        {
                            this.SizeList.ReplaceAllExistingItems(PRD.CategorySubDetail.RetrieveByCategory(this.CategoryList[this.CategoryIndex].IdCategory));
                        }

                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.Brand:
                    // Picking a brand resets only the size selection; the category selection stays
                    // and still feeds IdCategory.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.categories), this.BrandList.Select(k => k.DsBrand).ToList(), this.BrandIndex, index =>
                    {
                        this.BrandIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Brand.ToInt32()).DsEntryInfo = this.BrandList[this.BrandIndex].DsBrand;

                        //Reset Size
                        this.SizeIndex = 0;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Size.ToInt32()).DsEntryInfo = string.Empty;

                        // Size list source depends on what is selected: all sizes, sizes of the
                        // chosen category, or sizes of the chosen brand. A chosen brand takes
                        // priority over the category.
                        if (this.BrandIndex == 0 && this.CategoryIndex == 0)
                        {
                            this.SizeList.ReplaceAllExistingItems(PRD.CategorySubDetail.RetrieveAll().Select(k => k.DsCategorySubDetail).ToList());
                        }
                        else if (this.BrandIndex == 0 && this.CategoryIndex != 0)
                        {
                            this.SizeList.ReplaceAllExistingItems(PRD.CategorySubDetail.RetrieveByCategory(this.CategoryList[this.CategoryIndex].IdCategory));
                        }
                        else
                        {
                            this.SizeList.ReplaceAllExistingItems(PRD.CategorySubDetail.RetrieveByBrand(this.BrandList[this.BrandIndex].IdBrand));
                        }

                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.Size:
                    // ToList hands the dialog a copy of the names, while SizeIndex keeps pointing
                    // into SizeList itself.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.size), this.SizeList.ToList(), this.SizeIndex, index =>
                    {
                        this.SizeIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.Size.ToInt32()).DsEntryInfo = this.SizeList[this.SizeIndex];
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.Categories:
                    // The dialog result replaces the whole list, and the checked ids used by the
                    // reports are read from it when the report is built.
                    MobileLibrary.Utils.MultiSelectDialogShow(this, Resources.GetString(Resource.String.categories), MultiSelectCategoryList, result =>
                    {
                        // The selection is kept in memory only; nothing is rebuilt until the
                        // report is shown.
                        MultiSelectCategoryList = result;
                    });
                    break;
                case ParameterTypes.Brands:
                    // Reached only after FilterBy switched the multi-select row to the Brands id.
                    MobileLibrary.Utils.MultiSelectDialogShow(this, Resources.GetString(Resource.String.brands), MultiSelectBrandList, result =>
                    {
                        MultiSelectBrandList = result;
                    });
                    break;
                case ParameterTypes.StockType:
                    // StockTypeList is read twice here, once for the names and once in the
                    // callback; both reads have to return the same order for the index to match.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.stockType), this.StockTypeList.Select(k => k.DsStockType).ToList(), this.StockTypeIndex, index =>
                    {
                        this.StockTypeIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.StockType.ToInt32()).DsEntryInfo = this.StockTypeList[this.StockTypeIndex].DsStockType;
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.OrderStatus:
                    // Shared by the Order and Document reports, and the chosen index feeds
                    // IdStatus.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.orderStatus), this.OrderStatusList.Select(k => k.DsOrderStatus).ToList(), this.OrderStatusIndex, index =>
                    {
                        this.OrderStatusIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.OrderStatus.ToInt32()).DsEntryInfo = this.OrderStatusList[this.OrderStatusIndex].DsOrderStatus;
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.StockUnit:
                    // The choice is limited to the Cs and Rc units that StockUnitList offers.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.unit), this.StockUnitList.Select(k => k.DsUnit).ToList(), this.StockUnitIndex, index =>
                    {
                        this.StockUnitIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.StockUnit.ToInt32()).DsEntryInfo = this.StockUnitList[this.StockUnitIndex].DsUnit;
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.ProductUnit:
                    // Used by the Order, Product and BrandCategory reports to choose which
                    // quantity column is displayed; it does not change the download.
                    MobileLibrary.Utils.SingleSelectDialogShow(this, Resources.GetString(Resource.String.unit), this.ProductUnitList.Select(k => k.DsUnit).ToList(), this.ProductUnitIndex, index =>
                    {
                        this.ProductUnitIndex = index;
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.ProductUnit.ToInt32()).DsEntryInfo = this.ProductUnitList[this.ProductUnitIndex].DsUnit;
                        this.ParameterAdapter.NotifyDataSetChanged();
                    });
                    break;
                case ParameterTypes.Customer:
                    // The "IsReportParameter" extra is set for the search screen; its chosen
                    // customer id comes back through OnActivityResult.
                    Intent intentCustomerSearch = new Intent(this, typeof(CustomerSearch));
                    intentCustomerSearch.PutExtra("IsReportParameter", true);
                    StartActivityForResult(intentCustomerSearch, 1);
                    break;
            }
        }
        #endregion 

        #region EVENT REPORT REFRESHED

        /// <summary>
        /// True only between a show-button click that had to download first and the end of that
        /// download's handler.
        /// </summary>
        private bool RefreshWithPrepareButton;
        //Fires after we retrieve the request objects from webservice
        private event EventHandler ReportRefreshed;

        /// <summary>
        /// Checking for null avoids a NullReferenceException when no handler is attached; OnCreate
        /// attaches one, so in practice the event has a subscriber.
        /// </summary>
        protected virtual void OnReportRefreshed(EventArgs e)
        {
            //Boş değilse tetikleyebilirsin
            if (ReportRefreshed != null)
                ReportRefreshed(this, e);
        }

        /// <summary>
        /// Clears the flag first so a later refresh started from the list doesn't open the viewer
        /// again.
        /// </summary>
        private void ReportParameters_ReportRefreshed(object sender, EventArgs e)
        {
            RefreshWithPrepareButton = false;

            // Runs after the refresh has refilled the in-memory list, so the page reflects the
            // data just downloaded.
            Intent reportIntent = new Intent(this, typeof(ReportViewer));
            reportIntent.PutExtra("ReportString", PrepareHtmlWithData());
            reportIntent.PutExtra("ReportName", ReportName);
            StartActivity(reportIntent);
        }
        #endregion

        #region FUNCTION LIST STARTUP

        /// <summary>
        /// Rebuilds the row list from scratch for the selected report. An unknown report id leaves
        /// it empty, so the screen shows no rows.
        /// </summary>
        private void StartUp()
        {
            ParameterItems = new List<NavigationEntry>();

            switch (SelectedReportId)
            {
                case ReportId.RouteKpi:
                    PrepareRouteKpiParameters();
                    break;

                case ReportId.Penetration:
                    PreparePenetrationAndDailySalesParameters();
                    break;

                case ReportId.Stock:
                    PrepareStockParameters();
                    break;

                case ReportId.Order:
                    PrepareOrderParameters();
                    break;

                case ReportId.Product:
                    PrepareProductParameters();
                    break;

                case ReportId.Document:
                    PrepareDocumentParameters();
                    break;

                case ReportId.DailySales:
                    PreparePenetrationAndDailySalesParameters();
                    break;
                case ReportId.BrandCategory:
                    PrepareCategoryBrandParameters();
                    break;
            }

            // The adapter is created after the Prepare method has finished adding rows, so every
            // initial row is present on first display.
            this.ParameterAdapter = new NavigationAdapter(this, ParameterItems);
            this.lvwParameter.Adapter = this.ParameterAdapter;
        }

        #endregion

        #region FUNCTION LIST PARAMETER LOAD

        /// <summary>
        /// The RouteKpi report has only the refresh row; its DsEntryInfo is the first cached row's
        /// DsTransfer, or empty when the cache is empty, and an empty value makes the show button
        /// download before opening the viewer.
        /// </summary>
        private void PrepareRouteKpiParameters()
        {
            this.RouteKpiList = REP.OnlineRouteKpi.RetrieveAll();

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.refreshData),
                DsEntryInfo = this.RouteKpiList.Any() ? this.RouteKpiList.First().DsTransfer : string.Empty,
                IdItemType = ItemType.Navigation
            });
        }

        /// <summary>
        /// Builds the FilterBy, Categories and refresh rows shared by Penetration and DailySales,
        /// then loads whichever cached list belongs to the selected report.
        /// </summary>
        private void PreparePenetrationAndDailySalesParameters()
        {
            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.FilterBy.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.filterBy),
                DsEntryInfo = CategoryBrandFilter[0],
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Categories.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.categories),
                IdItemType = ItemType.Navigation
            });

            if (SelectedReportId == ReportId.Penetration)
            {
                this.PenetrationList = REP.OnlinePenetration.RetrieveAll();

                ParameterItems.Add(new NavigationEntry()
                {
                    IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                    DsEntry = Resources.GetString(Resource.String.refreshData),
                    DsEntryInfo = this.PenetrationList.Any() ? this.PenetrationList[0].DsTransfer : string.Empty,
                    IdItemType = ItemType.Navigation
                });
            }
            else
            {
                this.DailySalesList = REP.OnlineDailySales.RetrieveAll();

                ParameterItems.Add(new NavigationEntry()
                {
                    IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                    DsEntry = Resources.GetString(Resource.String.refreshData),
                    DsEntryInfo = this.DailySalesList.Any() ? this.DailySalesList[0].DsTransfer : string.Empty,
                    IdItemType = ItemType.Navigation
                });
            }
        }

        /// <summary>
        /// The only place BrandList and SizeList are created; the Category and Brand pickers later
        /// refill these same instances. Category, Brand and Size rows start with no text, matching
        /// their indexes of 0.
        /// </summary>
        private void PrepareStockParameters()
        {
            this.BrandList = PRD.Brand.RetrieveAll(true);
            this.SizeList = PRD.CategorySubDetail.RetrieveAll().Select(e => e.DsCategorySubDetail).ToList();
            // The stock report starts with the Cs unit selected rather than the first list entry.
            this.StockUnitIndex = this.StockUnitList.IndexOf(this.StockUnitList.First(k => k.IdUnit == PRD.Units.Cs.ToInt32()));

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Category.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.byCategory),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Brand.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.byBrand),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Size.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.size),
                IdItemType = ItemType.Navigation
            });

            // StockTypeIndex is 0 here, so the row starts on the first stored stock type.
            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.StockType.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.stockType),
                DsEntryInfo = this.StockTypeList[this.StockTypeIndex].DsStockType,
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.StockUnit.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.unit),
                DsEntryInfo = this.StockUnitList[this.StockUnitIndex].DsUnit,
                IdItemType = ItemType.Navigation
            });
        }

        /// <summary>
        /// Both dates start at the current date and time; only the yyyyMMdd part is sent, so the
        /// first download covers today.
        /// </summary>
        private void PrepareOrderParameters()
        {
            this.DateFrom = DateTime.Now;
            this.DateTo = DateTime.Now;
            // Defaults the unit to Pi; if Pi is not stored, Find returns null and IndexOf gives
            // -1, which breaks the unit row that follows.
            this.ProductUnitIndex = ProductUnitList.IndexOf(this.ProductUnitList.Find(k => k.IdUnit == PRD.Units.Pi.ToInt32()));
            this.OrderList = REP.OnlineOrderStatus.RetrieveAll();

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateFrom.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateFrom),
                DsEntryInfo = this.DateFrom.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateTo.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateTo),
                DsEntryInfo = this.DateTo.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            // OrderStatusIndex starts at 0, so the row shows the first status name while IdStatus
            // applies no status filter.
            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.OrderStatus.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.orderStatus),
                DsEntryInfo = this.OrderStatusList[this.OrderStatusIndex].DsOrderStatus,
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.ProductUnit.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.unit),
                DsEntryInfo = this.ProductUnitList[this.ProductUnitIndex].DsUnit,
                IdItemType = ItemType.Navigation
            });

            // The customer row starts with no text, which matches the unset IdCustomer on
            // SelectedCustomer.
            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Customer.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.customer),
                IdItemType = ItemType.Navigation
            });

            // The refresh row goes last; its text being empty or not decides whether the show
            // button downloads first.
            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.refreshData),
                DsEntryInfo = this.OrderList.Any() ? this.OrderList[0].DsTransfer : string.Empty,
                IdItemType = ItemType.Navigation
            });
        }

        /// <summary>
        /// Same date, unit and customer rows as the Order report, without the order status row.
        /// </summary>
        private void PrepareProductParameters()
        {
            this.DateFrom = DateTime.Now;
            this.DateTo = DateTime.Now;
            this.ProductUnitIndex = ProductUnitList.IndexOf(this.ProductUnitList.Find(k => k.IdUnit == PRD.Units.Pi.ToInt32()));
            this.ProductList = REP.OnlineProduct.RetrieveAll();

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateFrom.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateFrom),
                DsEntryInfo = this.DateFrom.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateTo.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateTo),
                DsEntryInfo = this.DateTo.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.ProductUnit.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.unit),
                DsEntryInfo = this.ProductUnitList[this.ProductUnitIndex].DsUnit,
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Customer.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.customer),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.refreshData),
                DsEntryInfo = this.ProductList.Any() ? this.ProductList[0].DsTransfer : string.Empty,
                IdItemType = ItemType.Navigation
            });
        }

        /// <summary>
        /// The Document report has dates, order status and customer but no unit, because its rows
        /// show amounts rather than unit quantities.
        /// </summary>
        private void PrepareDocumentParameters()
        {
            this.DateFrom = DateTime.Now;
            this.DateTo = DateTime.Now;
            this.DocumentList = REP.OnlineDocument.RetrieveAll();

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateFrom.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateFrom),
                DsEntryInfo = this.DateFrom.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateTo.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateTo),
                DsEntryInfo = this.DateTo.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.OrderStatus.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.orderStatus),
                DsEntryInfo = this.OrderStatusList[this.OrderStatusIndex].DsOrderStatus,
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Customer.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.customer),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.refreshData),
                DsEntryInfo = this.DocumentList.Any() ? this.DocumentList[0].DsTransfer : string.Empty,
                IdItemType = ItemType.Navigation
            });
        }
        /// <summary>
        /// Combines date and unit rows with the FilterBy and multi-select pair, so the FilterBy
        /// picker's row switching applies here as well.
        /// </summary>
        private void PrepareCategoryBrandParameters()
        {
            this.DateFrom = DateTime.Now;
            this.DateTo = DateTime.Now;
            this.ProductUnitIndex = ProductUnitList.IndexOf(this.ProductUnitList.Find(k => k.IdUnit == PRD.Units.Pi.ToInt32()));
            this.CategoryBrandList = REP.OnlineBrand.RetrieveAll();

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateFrom.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateFrom),
                DsEntryInfo = this.DateFrom.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.DateTo.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.dateTo),
                DsEntryInfo = this.DateTo.ToShortDateString(),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.ProductUnit.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.unit),
                DsEntryInfo = this.ProductUnitList[this.ProductUnitIndex].DsUnit,
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.FilterBy.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.filterBy),
                DsEntryInfo = CategoryBrandFilter[0],
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.Categories.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.categories),
                IdItemType = ItemType.Navigation
            });

            ParameterItems.Add(new NavigationEntry()
            {
                IdEntry = ParameterTypes.RefreshButton.ToInt32(),
                DsEntry = Resources.GetString(Resource.String.refreshData),
                DsEntryInfo = this.CategoryBrandList.Any() ? this.CategoryBrandList[0].DsTransfer : string.Empty,
                IdItemType = ItemType.Navigation
            });
        }
        #endregion

        #region FUNCTION LIST REFRESH DATAS FROM SERVICE

        /// <summary>
        /// Replaces the cached route KPI rows and RouteKpiList with a fresh download; it is started
        /// from the refresh row and from the show button when nothing was downloaded yet.
        /// </summary>
        private void RefreshRouteKpiDataFromService()
        {
            // Each refresh shows a loading indicator and runs the download through the queue
            // helper; the indicator is hidden at the end of the queued work whether it succeeded
            // or failed.
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    // Collects the Save errors of every row so they are shown together in one
                    // notification.
                    List<string> resultErrors = new List<string>();
                    // Holds the last row built, so after the loop a non-null value means at least
                    // one row arrived.
                    REP.OnlineRouteKpi entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        // Every refresh method points a new Transfer client at the configured
                        // service URL before calling it.
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        // Report code 6 is requested for today only, whatever dates the filters
                        // hold. The parameter string is semicolon-separated key:value pairs with
                        // dates as yyyyMMdd.
                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("6", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + DateTime.Today.ToString("yyyyMMdd") + ";DtTo:" + DateTime.Today.ToString("yyyyMMdd")))
                        {
                            // Cached rows are deleted only after the service call has returned a
                            // table, so a failed download keeps the previous data. A failure while
                            // saving rows, however, leaves a partly filled cache.
                            REP.OnlineRouteKpi.DeleteAll();
                            // The in-memory list is cleared in step with the storage table,
                            // keeping what PrepareHtmlWithData reads equal to what was saved.
                            this.RouteKpiList.Clear();

                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                // Row values are read by column name, so a missing column throws
                                // and ends in the catch block.
                                entry = REP.OnlineRouteKpi.GetInstance();
                                entry.MtVisitScheduled = Extension.ToInt32(dr["MT_VISIT_SCHEDULED"]);
                                entry.MtAllVisitDone = Extension.ToInt32(dr["MT_ALL_VISIT_DONE"]);
                                entry.MtAllEffectiveVisit = Extension.ToInt32(dr["MT_ALL_EFFECTIVE_VISIT"]);
                                entry.MtEffVisitScheduled = Extension.ToInt32(dr["MT_EFF_VISIT_SCHEDULED"]);
                                entry.MtEffVisitUnscheduled = Extension.ToInt32(dr["MT_EFF_VISIT_UNSCHEDULED"]);
                                // Every row gets the same download time, later shown through
                                // DsTransfer on the refresh row the next time the screen opens.
                                entry.DtTransfer = DateTime.Now;
                                this.RouteKpiList.Add(entry);

                                // Rows that fail to save stay in the in-memory list, so the
                                // current screen can still show them.
                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    // The timestamp and the automatic viewer launch happen only when every row
                    // saved and at least one row arrived. An empty result clears the cache but
                    // leaves the old timestamp in place.
                    if (resultErrors.Any())
                    {
                        // Errors are joined with newlines; neither the timestamp nor the viewer
                        // launch happens on this path.
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        // Writing a non-empty timestamp means later show clicks use the cached
                        // data instead of downloading again.
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();

                        // List updates are posted back to the UI thread because this block runs
                        // inside the queued work.
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    // Any exception in the try block, whether from the call, a column read or a
                    // save, ends here with the same no-response message.
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                // Hides the indicator on both the success and the failure path, since it sits
                // after the try and catch.
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 5 for today, one row per category, brand and customer, which the
        /// Penetration page later counts by distinct customer.
        /// </summary>
        private void RefreshPenetrationDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlinePenetration entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        // Like the route KPI request, the range is fixed to today and ignores
                        // DateFrom and DateTo.
                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("5", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + DateTime.Today.ToString("yyyyMMdd") + ";DtTo:" + DateTime.Today.ToString("yyyyMMdd")))
                        {
                            REP.OnlinePenetration.DeleteAll();
                            this.PenetrationList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlinePenetration.GetInstance();
                                entry.IdCategory = Extension.ToInt32(dr["ID_CATEGORY"]);
                                entry.IdBrand = Extension.ToInt32(dr["ID_BRAND"]);
                                entry.DsCategory = dr["DS_CATEGORY"].ToString();
                                entry.DsBrand = dr["DS_BRAND"].ToString();
                                entry.IdCustomer = Extension.ToInt32(dr["ID_CUSTOMER"]);
                                entry.DtTransfer = DateTime.Now;
                                this.PenetrationList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 0 for the chosen date range into the order cache; filtering by
        /// customer and status happens later, only when the report is built.
        /// </summary>
        private void RefreshOrderDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlineOrderStatus entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        // Order and document style reports use the dates chosen on screen; route,
                        // penetration and daily-sales reports always ask for today.
                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("0", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + this.DateFrom.ToString("yyyyMMdd") + ";DtTo:" + this.DateTo.ToString("yyyyMMdd")))
                        {
                            REP.OnlineOrderStatus.DeleteAll();
                            this.OrderList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlineOrderStatus.GetInstance();
                                entry.IdOrder = Extension.ToInt32(dr["ID_ORDER"]);
                                entry.DtOrder = Extension.ToDateTime(dr["DT_ORDER"]);
                                entry.IdCustomer = Extension.ToInt32(dr["ID_CUSTOMER"]);
                                entry.DsTitle = dr["DS_TITLE"].ToString();
                                entry.DsSignboard = dr["DS_SIGNBOARD"].ToString();
                                // Amounts and the four unit quantities stay decimal here, and the
                                // Order page rounds them to 2 places.
                                entry.MtAmountTotal = Extension.ToDecimal(dr["MT_TOTAL_AMOUNT"]);
                                entry.IdOrderStatus = Extension.ToInt32(dr["ID_ORDER_STATUS"]);
                                entry.DsProcessedByLegacy = dr["DS_PROCESSED_BY_LEGACY"].ToString();
                                entry.MtQuantityRc = Extension.ToDecimal(dr["MT_QUANTITY_RC"]);
                                entry.MtQuantityCs = Extension.ToDecimal(dr["MT_QUANTITY_CS"]);
                                entry.MtQuantityPi = Extension.ToDecimal(dr["MT_QUANTITY_PI"]);
                                entry.MtQuantityKg = Extension.ToDecimal(dr["MT_QUANTITY_KG"]);
                                entry.DsCreditControlStatus = dr["DS_CREDIT_CONTROL_STATUS"].ToString();
                                entry.DtTransfer = DateTime.Now;
                                entry.DsOrderStatus = dr["DS_ORDER_STATUS"].ToString();
                                entry.DsTransferStatus = dr["DS_TRANSFER_STATUS"].ToString();
                                this.OrderList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 1 for the chosen date range; rows carry a customer and a category
        /// with four unit quantities.
        /// </summary>
        private void RefreshProductDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlineProduct entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("1", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + this.DateFrom.ToString("yyyyMMdd") + ";DtTo:" + this.DateTo.ToString("yyyyMMdd")))
                        {
                            REP.OnlineProduct.DeleteAll();
                            this.ProductList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlineProduct.GetInstance();
                                entry.IdCustomer = Extension.ToInt32(dr["ID_CUSTOMER"]);
                                entry.DsCategory = dr["DS_CATEGORY"].ToString();
                                entry.IdCategory = Extension.ToInt32(dr["ID_CATEGORY"]);
                                // Product quantities are stored as integers, so any fractional
                                // part from the server is lost.
                                entry.MtQuantityRc = Extension.ToInt32(dr["MT_QUANTITY_RC"]);
                                entry.MtQuantityCs = Extension.ToInt32(dr["MT_QUANTITY_CS"]);
                                entry.MtQuantityPi = Extension.ToInt32(dr["MT_QUANTITY_PI"]);
                                entry.MtQuantityKg = Extension.ToInt32(dr["MT_QUANTITY_KG"]);
                                entry.DtTransfer = DateTime.Now;
                                this.ProductList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 2 for the chosen date range, one row per order document with
        /// invoice and amount details.
        /// </summary>
        private void RefreshDocumentDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlineDocument entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("2", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + this.DateFrom.ToString("yyyyMMdd") + ";DtTo:" + this.DateTo.ToString("yyyyMMdd")))
                        {
                            REP.OnlineDocument.DeleteAll();
                            this.DocumentList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlineDocument.GetInstance();
                                entry.IdCustomer = Extension.ToInt32(dr["ID_CUSTOMER"]);
                                entry.DsTitle = dr["DS_TITLE"].ToString();
                                entry.IdOrder = Extension.ToInt32(dr["ID_ORDER"]);
                                entry.DtOrder = Extension.ToDateTime(dr["DT_ORDER"]);
                                entry.DsOrderStatus = dr["DS_ORDER_STATUS"].ToString();
                                entry.DsInvoiceNo = dr["DS_INVOICE_NO"].ToString();
                                // Invoice date and unclosed amount may come back as DBNull; they
                                // are left unset so the report shows empty cells for them.
                                if (dr["DT_INVOICE"] != DBNull.Value)
                                {
                                    entry.DtInvoice = Extension.ToDateTime(dr["DT_INVOICE"]);
                                }
                                // Total amount is truncated to an integer here, while the order
                                // report keeps it as a decimal.
                                entry.MtTotalAmount = Extension.ToInt32(dr["MT_TOTAL_AMOUNT"]);
                                if (dr["MT_UNCLOSED"] != DBNull.Value)
                                {
                                    entry.MtDebit = Extension.ToDecimal(dr["MT_UNCLOSED"]);
                                }
                                entry.DsCreditControlStatus = dr["DS_CREDIT_CONTROL_STATUS"].ToString();
                                entry.DsProcessedByLegacy = dr["DS_PROCESSED_BY_LEGACY"].ToString();
                                entry.IdOrderStatus = Extension.ToInt32(dr["ID_ORDER_STATUS"]);
                                entry.IdCreditControlStatus = Extension.ToInt32(dr["ID_CREDIT_CONTROL_STATUS"]);
                                entry.DtTransfer = DateTime.Now;
                                this.DocumentList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 3 for today, one row per brand with sales, plan and target
        /// figures.
        /// </summary>
        private void RefreshDailySalesDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlineDailySales entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("3", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + DateTime.Today.ToString("yyyyMMdd") + ";DtTo:" + DateTime.Today.ToString("yyyyMMdd")))
                        {
                            REP.OnlineDailySales.DeleteAll();
                            this.DailySalesList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlineDailySales.GetInstance();
                                entry.IdBrand = Extension.ToInt32(dr["ID_BRAND"]);
                                entry.DsBrand = dr["DS_BRAND"].ToString();
                                // Called once IdBrand and DsBrand are set; the downloaded rows
                                // have no category columns, and the category grouping in
                                // PrepareHtmlWithData later reads IdCategory and DsCategory from
                                // these entries.
                                entry.FillCategory();
                                entry.MtSalesRc = Extension.ToDecimal(dr["MT_SALES_RC"]);
                                entry.MtDropSize = Extension.ToDecimal(dr["MT_DROP_SIZE"]);
                                entry.MtMtdSalesPlan = Extension.ToDecimal(dr["MT_MTD_SALES_PLAN"]);
                                entry.MtMtdSalesPlanKg = Extension.ToDecimal(dr["MT_MTD_SALES_PLAN_KG"]);
                                entry.MtTotalMtd = Extension.ToDecimal(dr["MT_TOTAL_MTD"]);
                                entry.MtTotalMtdKg = Extension.ToDecimal(dr["MT_TOTAL_MTD_KG"]);
                                entry.MtRcVsDailyTarget = Extension.ToDecimal(dr["MT_RC_VS_DAILY_TARGET"]);
                                entry.MtKgVsDailyTarget = Extension.ToDecimal(dr["MT_KG_VS_DAILY_TARGET"]);
                                entry.MtSalesCs = Extension.ToDecimal(dr["MT_SALES_CS"]);
                                entry.MtSalesKg = Extension.ToDecimal(dr["MT_SALES_KG"]);
                                entry.DtTransfer = DateTime.Now;
                                this.DailySalesList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }

                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }

        /// <summary>
        /// Downloads report code 4 for the chosen date range, rows keyed by customer, category and
        /// brand with four unit quantities.
        /// </summary>
        private void RefreshCategoryBrandDataFromService()
        {
            Extension.LoadingShow(this, Resource.String.loadingData);
            Extension.InvoikeInQueue(this, (System.Object t) =>
            {
                try
                {
                    List<string> resultErrors = new List<string>();
                    REP.OnlineBrand entry = null;

                    using (Transfer transfers = new Transfer())
                    {
                        transfers.Url = MobileLibrary.Utils.SfaWebServiceUrl;

                        using (DataTable dtDpsData = transfers.OnlinePDAReportData("4", "IdRoute:" + MobileLibrary.Utils.SfaRouteId + ";DtFrom:" + this.DateFrom.ToString("yyyyMMdd") + ";DtTo:" + this.DateTo.ToString("yyyyMMdd")))
                        {
                            REP.OnlineBrand.DeleteAll();
                            this.CategoryBrandList.Clear();
                            foreach (DataRow dr in dtDpsData.Rows)
                            {
                                entry = REP.OnlineBrand.GetInstance();
                                entry.IdCustomer = Extension.ToInt32(dr["ID_CUSTOMER"]);
                                entry.DsSignboard = dr["DS_SIGNBOARD"].ToString();
                                entry.DsTitle = dr["DS_TITLE"].ToString();
                                entry.IdCategory = Extension.ToInt32(dr["ID_CATEGORY"]);
                                entry.IdBrand = Extension.ToInt32(dr["ID_BRAND"]);
                                entry.DsCategory = dr["DS_CATEGORY"].ToString();
                                entry.DsBrand = dr["DS_BRAND"].ToString();
                                entry.MtQuantityPi = Extension.ToDecimal(dr["MT_QUANTITY_PI"]);
                                entry.MtQuantityCs = Extension.ToDecimal(dr["MT_QUANTITY_CS"]);
                                entry.MtQuantityRc = Extension.ToDecimal(dr["MT_QUANTITY_RC"]);
                                entry.MtQuantityKg = Extension.ToDecimal(dr["MT_QUANTITY_KG"]);
                                entry.DtTransfer = DateTime.Now;
                                this.CategoryBrandList.Add(entry);

                                if (!entry.Save())
                                    resultErrors.AddRange(entry.Errors);
                            }
                        }
                    }
                    if (resultErrors.Any())
                    {
                        Utils.NotificationShow(this, string.Join("\n", resultErrors), Resource.String.generalError);
                    }
                    else if (entry != null)
                    {
                        this.ParameterItems.First(k => k.IdEntry == ParameterTypes.RefreshButton.ToInt32()).DsEntryInfo =
                            DateTime.Now.ToShortDateString() + ' ' + DateTime.Now.ToShortTimeString();
                        this.InvokeWithinThread(new Action(() => this.ParameterAdapter.NotifyDataSetChanged()));

                        if (RefreshWithPrepareButton)
                            OnReportRefreshed(EventArgs.Empty);
                    }
                }
                catch
                {
                    Utils.NotificationShow(this, Resource.String.noResponseFromWebService, Resource.String.generalError);
                }
                Extension.LoadingHide(this);
            });
        }
        #endregion

        #region FUNCTION LIST HTML 

        /// <summary>
        /// The three field names must match the keys written by DataPatternStock. Column titles
        /// come from resources and are placed inside single quotes without escaping.
        /// </summary>
        private string ColumnsStock()
        {
            return "{ field: 'ProductNo', width: 100, title: '" + Resources.GetString(Resource.String.productNo) + "' }, " +
                   "{ field: 'Product', width: 200, title: '" + Resources.GetString(Resource.String.productName) + "' }, " +
                   "{ field: 'Quantity', width: 100, title: '" + Resources.GetString(Resource.String.quantity) + "' } ";
        }

        private static string EncodeJsString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '\\')
                    sb.Append("\\\\");
                else if (c < 0x20 || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a standalone page that renders a Kendo grid. The columns text is inserted as-is
        /// into the columns array, and datas must be JavaScript statements that push rows into the
        /// local data array. The script and stylesheet names are relative, so the viewer has to
        /// load the page with a base path where these files exist.
        /// </summary>
        private string GetReportHtml(string columns, string datas, int fontSizeDetail = 8, int fontSizeHeader = 10, bool sortable = true)
        {
            // Only fontSizeHeader, fontSizeDetail and sortable change the page chrome; every
            // report shares the same scripts, styles and grid options.
            StringBuilder html = new StringBuilder();
            html.AppendLine("<html><head> ");
            html.AppendLine("    <title>Stock Report</title> ");
            html.AppendLine("    <script src='jquery.min.js'></script> ");
            html.AppendLine("    <script src='kendo.web.min.js'></script> ");
            html.AppendLine("    <link href='kendo.common.min.css' rel='stylesheet' /> ");
            html.AppendLine("    <link href='kendo.default.min.css' rel='stylesheet' /> ");
            html.AppendLine("    <style type='text/css'> .k-grid-header .k-header { ");
            // AppendFormat adds no line break, which does not matter inside the CSS rule.
            html.AppendFormat("          font-weight: bold !important;font-size: {0}pt !important; ", fontSizeHeader.ToString());
            html.AppendLine("          } .k-grid td { ");
            html.AppendFormat("            font-size: {0}pt !important; ", fontSizeDetail.ToString());
            html.AppendLine("          } </style> ");
            html.AppendLine("</head><body><div><div id='grid'></div><script> ");
            html.AppendLine("\t$(document).ready(function() { ");
            html.AppendLine("\t\t$('#grid').kendoGrid({ ");
            // GetReportData is a function declaration later in the same script, so it is hoisted
            // and can be called when the ready callback runs.
            html.AppendLine("\t\t\tdataSource: { data: GetReportData() }, ");
            // The flag is written as a JavaScript literal, true or false.
            html.AppendFormat("           groupable: false, scrollable: false, sortable: {0}, pageable: false, ", sortable ? "true" : "false");
            html.AppendLine("\t\t\tcolumns: [ ");
            // columns is passed as a format argument rather than as the format string, so the
            // braces inside the column objects are copied as they are.
            html.AppendFormat("                    {0} ", columns);
            html.AppendLine("                    ] ");
            html.AppendLine("\t\t}); ");
            html.AppendLine("\t}); ");
            html.AppendLine("\tfunction GetReportData() { ");
            html.AppendLine("\t\tvar data = []; ");
            // The row statements are inserted raw, so every text value in them must already be
            // escaped with EncodeJsString.
            html.AppendFormat("\t    {0}\t", datas);
            html.AppendLine("\t\treturn data; ");
            html.AppendLine("\t} ");
            html.AppendLine("</script></div></body></html> ");

            // The result is one string that goes through the intent to ReportViewer.
            return html.ToString();
        }

        #endregion

        #region FUNCTION LIST DATA PREPARE

        /// <summary>
        /// Builds the page for the selected report from the in-memory lists and the current picker
        /// selections. Numbers are written with ToString and every comma is replaced by a dot, so a
        /// device culture with a decimal comma still produces a valid JavaScript number; decimal
        /// ToString adds no group separators, so 12,5 becomes 12.5. Math.Round on a decimal rounds
        /// half to even, so 2.345 shows as 2.34.
        /// </summary>
        private string PrepareHtmlWithData()
        {
            StringBuilder datas = new StringBuilder();
            // Fallback page returned whenever the selected report has no cached rows, so the
            // viewer always gets HTML even before any refresh.
            string result = "<html></head></head><body><h3 style=\"color:red;\">There is no data to display.</h1></body></html>";

            // Only the first cached row is read, and each .Value here throws if that row lacks the
            // field.
            if (SelectedReportId == ReportId.RouteKpi)
            {
                if (this.RouteKpiList.Any())
                {
                    // Each KPI becomes one label and value row in a two-column grid, using the
                    // pattern and columns defined by OnlineRouteKpi.
                    datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.planlanan), this.RouteKpiList[0].MtVisitScheduled.Value.ToString()));
                    datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.yapilan), this.RouteKpiList[0].MtAllVisitDone.Value.ToString()));
                    datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.efektif_toplam), this.RouteKpiList[0].MtAllEffectiveVisit.Value.ToString()));
                    datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.efektif_planlanan), this.RouteKpiList[0].MtEffVisitScheduled.Value.ToString()));
                    datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.efektif_planlanan_disi), this.RouteKpiList[0].MtEffVisitUnscheduled.Value.ToString()));

                    // Effectiveness is scheduled effective visits divided by scheduled visits, as
                    // a percentage rounded to 2 places. For example, 7 of 20 gives 35.00. When
                    // nothing was scheduled the cell is left empty to avoid dividing by zero.
                    if (this.RouteKpiList[0].MtVisitScheduled.Value != 0)
                    {
                        datas.AppendLine(
                            string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.efektiflik),
                            Math.Round(((this.RouteKpiList[0].MtEffVisitScheduled.Value.ToDecimal() / this.RouteKpiList[0].MtVisitScheduled.Value.ToDecimal()) * 100.ToDecimal()), 2).ToString().Replace(",", "."))
                        );
                    }
                    else
                    {
                        datas.AppendLine(string.Format(REP.OnlineRouteKpi.DataPattern, Resources.GetString(Resource.String.efektiflik), string.Empty));
                    }

                    // Larger fonts than the other reports, and sorting is off so the rows stay in
                    // this order.
                    result = GetReportHtml(REP.OnlineRouteKpi.Columns, datas.ToString(), fontSizeDetail: 11, fontSizeHeader: 13, sortable: false);
                }
            }
            else if (SelectedReportId == ReportId.Penetration)
            {
                // Stays 0 when the cache is empty, but the division below runs only inside the
                // non-empty branch, where at least one customer exists.
                int totalEffectiveVisit = 0;
                if (this.PenetrationList.Any())
                {
                    // The denominator is the number of distinct customers in the whole downloaded
                    // set, not just the checked categories or brands. For example, 3 of 12
                    // customers buying a category shows 25.00. A customer who bought several
                    // categories counts once here but once per category in the rows.
                    totalEffectiveVisit = this.PenetrationList.Select(k => k.IdCustomer).Distinct().Count();

                    // FilterByIndex 0 groups by category; the else branch does the same by brand
                    // using the checked brand ids.
                    if (FilterByIndex == 0)
                    {
                        // IdCategory.Value throws if a downloaded row has no category; the refresh
                        // always fills it through Extension.ToInt32.
                        var list = this.PenetrationList.Where(k => this.CheckedCategoryIdList.Contains(k.IdCategory.Value)).GroupBy(k => new { k.IdCategory, k.DsCategory }).Select(k => new
                        {
                            _DsCategory = k.Key.DsCategory,
                            _TotalEffectiveVisit = k.Select(e => e.IdCustomer).Distinct().Count()
                        }).ToList();

                        foreach (var item in list)
                        {
                            datas.AppendLine(
                                string.Format(REP.OnlinePenetration.DataPattern, EncodeJsString(item._DsCategory), item._TotalEffectiveVisit.ToString(),
                                Math.Round(item._TotalEffectiveVisit.ToDecimal() / totalEffectiveVisit.ToDecimal() * 100.ToDecimal(), 2).ToString().Replace(",", "."))
                            );
                        }
                    }

                    else
                    {
                        // Brand rows from categories the user unchecked are still counted here,
                        // because this branch filters only by the checked brands.
                        var list = this.PenetrationList.Where(k => this.CheckedBrandIdList.Contains(k.IdBrand.Value)).GroupBy(k => new { k.IdBrand, k.DsBrand }).Select(k => new
                        {
                            _DsBrand = k.Key.DsBrand,
                            _TotalEffectiveVisit = k.Select(e => e.IdCustomer).Distinct().Count()
                        }).ToList();

                        foreach (var item in list)
                        {
                            datas.AppendLine(
                                string.Format(REP.OnlinePenetration.DataPattern, EncodeJsString(item._DsBrand), item._TotalEffectiveVisit.ToString(),
                                Math.Round(item._TotalEffectiveVisit.ToDecimal() / totalEffectiveVisit.ToDecimal() * 100.ToDecimal(), 2).ToString().Replace(",", "."))
                            );
                        }
                    }

                    // The closing row puts the label in the first column and the overall customer
                    // count in the percentage column, passing a literal '' as the middle value.
                    datas.AppendLine(string.Format(REP.OnlinePenetration.DataPattern, "Эф. визитов ", "''", totalEffectiveVisit.ToString()));

                    // The column set takes the first column header as a format argument: the
                    // category header when filtering by category, otherwise the brand header.
                    result = GetReportHtml(string.Format(REP.OnlinePenetration.Columns, FilterByIndex == 0 ? Resources.GetString(Resource.String.category) : Resources.GetString(Resource.String.brandColumn)),
                        datas.ToString(), fontSizeDetail: 10, fontSizeHeader: 12);
                }
            }
            else if (SelectedReportId == ReportId.Stock)
            {
                // The stock report is built from local data using the current filters; there is no
                // web service download for it.
                List<REP.Structures.Stock> list = REP.Reports.Stock(IdStockType, IdStockUnit, IdBrand, IdCategory, DsSize);
                // Unlike the other reports there is no empty-data fallback here: an empty stock
                // result still produces a grid page, with headers and no rows.
                foreach (var item in list)
                {
                    // MtAmount.Value throws if a stock row has no amount.
                    datas.AppendLine(string.Format(DataPatternStock, EncodeJsString(item.DsProductNo), EncodeJsString(item.DsProduct), item.MtAmount.Value.ToString().Replace(",", ".")));
                }

                // Built from ColumnsStock in this class instead of a column set from REP, matching
                // DataPatternStock.
                result = GetReportHtml(ColumnsStock(), datas.ToString(), fontSizeDetail: 8, fontSizeHeader: 10);
            }
            else if (SelectedReportId == ReportId.Order)
            {
                // Both accumulators live outside the non-empty check but are used only inside it.
                decimal total = 0.ToDecimal();
                decimal quantity = 0.ToDecimal();

                if (this.OrderList.Any())
                {
                    // Works on a copy, so the customer and status filters never shrink OrderList
                    // itself.
                    List<REP.OnlineOrderStatus> list = new List<REP.OnlineOrderStatus>();
                    list.AddRange(this.OrderList);

                    // Customer filter first, then the status filter; the two commute, so the order
                    // does not change the result.
                    if (SelectedCustomer.IdCustomer.HasValue)
                    {
                        list = list.Where(k => k.IdCustomer == SelectedCustomer.IdCustomer.Value).ToList();
                    }

                    if (IdStatus.HasValue)
                    {
                        list = list.Where(k => k.IdOrderStatus == IdStatus.Value).ToList();
                    }
                    foreach (REP.OnlineOrderStatus entry in list)
                    {
                        // Same unit-to-column mapping as the Product and BrandCategory reports,
                        // plus TRY, which shows the order's total amount instead of a quantity.
                        // Any unit not listed falls through to kilograms.
                        if (IdUnit == PRD.Units.Pi)
                            quantity = entry.MtQuantityPi.Value;
                        else if (IdUnit == PRD.Units.Cs)
                            quantity = entry.MtQuantityCs.Value;
                        else if (IdUnit == PRD.Units.Rc)
                            quantity = entry.MtQuantityRc.Value;
                        else if (IdUnit == PRD.Units.TRY)
                            quantity = entry.MtAmountTotal.Value;
                        else
                            quantity = entry.MtQuantityKg.Value;

                        // Pattern arguments are date, customer title, rounded quantity, order
                        // status and transfer status; the date uses the device's short date
                        // format.
                        datas.AppendLine(string.Format(REP.OnlineOrderStatus.DataPattern, entry.DtOrder.ToShortDateString(), EncodeJsString(entry.DsTitle),
                            Math.Round(quantity, 2).ToString().Replace(",", "."), EncodeJsString(entry.DsOrderStatus), EncodeJsString(entry.DsTransferStatus)));

                        // The total sums the unrounded quantities and is rounded once at the end,
                        // so it can differ from the sum of the displayed rounded rows.
                        total += quantity;
                    }

                    // The total row reuses the data pattern, with the total label in the date
                    // column and empty title and status columns.
                    datas.AppendLine(string.Format(REP.OnlineOrderStatus.DataPattern, Resources.GetString(Resource.String.total), string.Empty,
                            Math.Round(total, 2).ToString().Replace(",", "."), string.Empty, string.Empty)
                    );

                    result = GetReportHtml(REP.OnlineOrderStatus.Columns, datas.ToString(), fontSizeDetail: 9, fontSizeHeader: 11, sortable: false);
                }
            }
            else if (SelectedReportId == ReportId.Product)
            {
                // Product rows are either filtered to one customer or merged per category; the
                // totals then add the quantity of the chosen unit.
                decimal total = 0.ToDecimal();
                decimal quantity = 0.ToDecimal();

                if (this.ProductList.Any())
                {
                    List<REP.OnlineProduct> list = new List<REP.OnlineProduct>();
                    list.AddRange(this.ProductList);

                    if (SelectedCustomer.IdCustomer.HasValue)
                    {
                        list = list.Where(k => k.IdCustomer == SelectedCustomer.IdCustomer.Value).ToList();
                    }
                    else
                    {
                        // With no customer chosen, rows are merged per category and their
                        // quantities summed. IdCustomer is left unset on the merged rows, which is
                        // why they are only ever used for display.
                        list = list.GroupBy(k => new { k.IdCategory, k.DsCategory }).Select(k => new REP.OnlineProduct()
                        {
                            IdCategory = k.Key.IdCategory,
                            DsCategory = k.Key.DsCategory,
                            MtQuantityCs = k.Sum(f => f.MtQuantityCs),
                            MtQuantityKg = k.Sum(f => f.MtQuantityKg),
                            MtQuantityPi = k.Sum(f => f.MtQuantityPi),
                            MtQuantityRc = k.Sum(f => f.MtQuantityRc)
                        }).ToList();
                    }

                    foreach (REP.OnlineProduct entry in list)
                    {
                        // Unlike the Order report there is no TRY branch here, so choosing TRY
                        // shows kilograms.
                        if (IdUnit == PRD.Units.Pi)
                            quantity = entry.MtQuantityPi.Value;
                        else if (IdUnit == PRD.Units.Cs)
                            quantity = entry.MtQuantityCs.Value;
                        else if (IdUnit == PRD.Units.Rc)
                            quantity = entry.MtQuantityRc.Value;
                        else
                            quantity = entry.MtQuantityKg.Value;

                        // Each row shows the category name and the quantity in the unit chosen on
                        // screen.
                        datas.AppendLine(string.Format(REP.OnlineProduct.DataPattern, EncodeJsString(entry.DsCategory), Math.Round(quantity, 2).ToString().Replace(",", ".")));

                        total += quantity;
                    }

                    // Total label plus the summed quantity, rounded to 2 places.
                    datas.AppendLine(string.Format(REP.OnlineProduct.DataPattern, Resources.GetString(Resource.String.total), Math.Round(total, 2).ToString().Replace(",", ".")));

                    result = GetReportHtml(REP.OnlineProduct.Columns, datas.ToString(), fontSizeDetail: 9, fontSizeHeader: 11, sortable: false);
                }
            }
            else if (SelectedReportId == ReportId.Document)
            {
                // Document totals add the amount and the open debit separately, and neither
                // depends on the unit picker.
                decimal totalAmount = 0.ToDecimal();
                decimal totalDebt = 0.ToDecimal();

                if (this.DocumentList.Any())
                {
                    List<REP.OnlineDocument> list = new List<REP.OnlineDocument>();
                    list.AddRange(this.DocumentList);

                    // Status is filtered before customer here, the reverse of the Order report;
                    // the result is the same either way.
                    if (IdStatus.HasValue)
                    {
                        list = list.Where(k => k.IdOrderStatus == IdStatus.Value).ToList();
                    }

                    if (SelectedCustomer.IdCustomer.HasValue)
                    {
                        list = list.Where(k => k.IdCustomer == SelectedCustomer.IdCustomer.Value).ToList();
                    }

                    foreach (REP.OnlineDocument entry in list)
                    {
                        // DsProcessedByLegacy is shown as a fixed yes or no text: "0" maps to the
                        // negative and any other value, including empty, maps to the affirmative.
                        datas.AppendLine(string.Format(REP.OnlineDocument.DataPattern, entry.IdOrder, entry.DtOrder.ToShortDateString(), EncodeJsString(entry.DsInvoiceNo),
                            entry.DtInvoice.HasValue ? entry.DtInvoice.Value.ToShortDateString() : string.Empty, entry.IdCustomer, EncodeJsString(entry.DsTitle), entry.MtTotalAmount.Value.ToString().Replace(",", "."),
                            entry.MtDebit.HasValue ? entry.MtDebit.Value.ToString().Replace(",", ".") : string.Empty, EncodeJsString(entry.DsOrderStatus),
                            entry.DsProcessedByLegacy == "0" ? "Нет" : "Да"
                        ));

                        // Debit is summed only where the server sent MT_UNCLOSED; documents
                        // without it add nothing to the debt total.
                        if (entry.MtDebit.HasValue)
                            totalDebt += entry.MtDebit.Value;
                        // MtTotalAmount.Value throws if a row has no amount; the refresh sets it
                        // on every downloaded row.
                        totalAmount += entry.MtTotalAmount.Value;
                    }

                    // Eleven arguments to match the document pattern: label, five empty cells, the
                    // two totals and three empty trailing cells.
                    datas.AppendLine(string.Format(REP.OnlineDocument.DataPattern, Resources.GetString(Resource.String.total), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                        totalAmount.ToString().Replace(",", "."), totalDebt.ToString().Replace(",", "."), string.Empty, string.Empty, string.Empty)
                    );

                    result = GetReportHtml(REP.OnlineDocument.Columns, datas.ToString(), fontSizeDetail: 9, fontSizeHeader: 11, sortable: false);
                }
            }
            else if (SelectedReportId == ReportId.DailySales)
            {
                // Sales sums are plain decimals, while the plan and target figures are nullable
                // because they come from Enumerable.Average over nullable values.
                decimal totalRc = 0.ToDecimal();
                decimal totalMtd = 0.ToDecimal();
                decimal totalKg = 0.ToDecimal();
                decimal totalSalesKg = 0.ToDecimal();
                decimal? dropSizeAvg = 0.ToDecimal();
                decimal? mtdSalesPlanAvg = 0.ToDecimal();
                decimal? rcVsDailyTargetAvg = 0.ToDecimal();
                decimal? kgVsDailyTargetAvg = 0.ToDecimal();
                decimal? mtdSalesPlanKgAvg = 0.ToDecimal();

                if (this.DailySalesList.Any())
                {
                    // Averages are taken over every downloaded row, before the checked category or
                    // brand filter, and feed only the total row.
                    dropSizeAvg = this.DailySalesList.Average(k => k.MtDropSize);
                    mtdSalesPlanAvg = this.DailySalesList.Average(k => k.MtMtdSalesPlan);
                    rcVsDailyTargetAvg = this.DailySalesList.Average(k => k.MtRcVsDailyTarget);
                    kgVsDailyTargetAvg = this.DailySalesList.Average(k => k.MtKgVsDailyTarget);
                    mtdSalesPlanKgAvg = this.DailySalesList.Average(k => k.MtMtdSalesPlanKg);
                    // Replaced in both branches below.
                    List<REP.OnlineDailySales> list = new List<REP.OnlineDailySales>();

                    if (FilterByIndex == 0)
                    {
                        // Grouping by category uses IdCategory and DsCategory, the category of
                        // each row's brand.
                        list = this.DailySalesList.Where(k => this.CheckedCategoryIdList.Contains(k.IdCategory)).GroupBy(k => new { k.IdCategory, k.DsCategory }).Select(k => new REP.OnlineDailySales()
                        {
                            MtSalesRc = k.Sum(f => f.MtSalesRc),
                            MtDropSize = k.Sum(f => f.MtDropSize),
                            MtMtdSalesPlan = k.Sum(f => f.MtMtdSalesPlan),
                            MtMtdSalesPlanKg = k.Sum(f => f.MtMtdSalesPlanKg),
                            MtTotalMtd = k.Sum(f => f.MtTotalMtd),
                            MtTotalMtdKg = k.Sum(f => f.MtTotalMtdKg),
                            MtRcVsDailyTarget = k.Sum(f => f.MtRcVsDailyTarget),
                            MtKgVsDailyTarget = k.Sum(f => f.MtKgVsDailyTarget),
                            MtSalesCs = k.Sum(f => f.MtSalesCs),
                            MtSalesKg = k.Sum(f => f.MtSalesKg),
                            IdCategory = k.Key.IdCategory,
                            DsCategory = k.Key.DsCategory,
                        }).ToList();
                    }

                    else
                    {
                        // When filtering by brand, rows are used ungrouped, one per downloaded
                        // row, each labelled with its brand.
                        list = this.DailySalesList.Where(k => this.CheckedBrandIdList.Contains(k.IdBrand)).ToList();
                    }

                    // In category mode the grouped Sum over nullable decimals never returns null,
                    // so these .Value reads cannot throw; in brand mode they read the raw rows and
                    // throw if a field is null.
                    foreach (REP.OnlineDailySales entry in list)
                    {

                        // These four sums are recomputed from the filtered list, while the
                        // averages above cover every row.
                        totalRc += entry.MtSalesRc.Value;
                        totalMtd += entry.MtTotalMtd.Value;
                        totalKg += entry.MtTotalMtdKg.Value;
                        totalSalesKg += entry.MtSalesKg.Value;

                        // Only sales in RC, sales in KG and drop size are rounded; the
                        // month-to-date, plan and target values are printed with full precision.
                        datas.AppendLine(string.Format(REP.OnlineDailySales.DataPattern, EncodeJsString(FilterByIndex == 0 ? entry.DsCategory : entry.DsBrand), Math.Round(entry.MtSalesRc.Value, 2).ToString().Replace(",", "."),
                         entry.MtTotalMtd.Value.ToString().Replace(",", "."), entry.MtTotalMtdKg.Value.ToString().Replace(",", "."),
                         entry.MtMtdSalesPlan.Value.ToString().Replace(",", "."), entry.MtMtdSalesPlanKg.Value.ToString().Replace(",", "."), entry.MtRcVsDailyTarget.Value.ToString().Replace(",", "."), entry.MtKgVsDailyTarget.Value.ToString().Replace(",", "."),
                         Math.Round(entry.MtSalesKg.Value, 2).ToString().Replace(",", "."), Math.Round(entry.MtDropSize.Value, 2).ToString().Replace(",", ".")
                     ));
                    }

                    // The plan and target columns in the total row show averages, while sales
                    // columns show sums. A nullable average prints as an empty string when every
                    // value is null.
                    datas.AppendLine(string.Format(REP.OnlineDailySales.DataPattern, Resources.GetString(Resource.String.total),
                        Math.Round(totalRc, 2).ToString().Replace(",", "."), totalMtd.ToString().Replace(",", "."), totalKg.ToString().Replace(",", "."),
                        mtdSalesPlanAvg.ToString().Replace(",", "."), mtdSalesPlanKgAvg.ToString().Replace(",", "."), rcVsDailyTargetAvg.ToString().Replace(",", "."), kgVsDailyTargetAvg.ToString().Replace(",", "."),
                        totalSalesKg.ToString().Replace(",", "."), dropSizeAvg.ToString().Replace(",", ".")
                     ));

                    // The first header switches between category and brand, just as in the
                    // Penetration report.
                    result = GetReportHtml(string.Format(REP.OnlineDailySales.Columns, FilterByIndex == 0 ? Resources.GetString(Resource.String.category) : Resources.GetString(Resource.String.brandColumn)),
                        datas.ToString(), fontSizeDetail: 9, fontSizeHeader: 11, sortable: false);
                }
            }
            else if (SelectedReportId == ReportId.BrandCategory)
            {
                // total runs over all rows for the final line; totalNeeded is the running sum for
                // the current customer and is reset after each subtotal.
                decimal total = 0.ToDecimal();
                decimal totalNeeded = 0.ToDecimal();
                decimal quantity = 0.ToDecimal();

                if (this.CategoryBrandList.Any())
                {
                    List<REP.OnlineBrand> list = new List<REP.OnlineBrand>();

                    if (FilterByIndex == 0)
                    {
                        // Grouping by category and customer gives one row per customer and
                        // category with summed quantities, then sorting by customer keeps each
                        // customer's rows together for the subtotal logic.
                        list = this.CategoryBrandList.Where(k => this.CheckedCategoryIdList.Contains(k.IdCategory.Value)).GroupBy(k => new { k.IdCategory, k.DsCategory, k.IdCustomer, k.DsTitle, k.DsSignboard }).Select(k => new REP.OnlineBrand()
                        {
                            IdCategory = k.Key.IdCategory,
                            DsCategory = k.Key.DsCategory,
                            IdCustomer = k.Key.IdCustomer,
                            DsTitle = k.Key.DsTitle,
                            DsSignboard = k.Key.DsSignboard,
                            MtQuantityCs = k.Sum(f => f.MtQuantityCs),
                            MtQuantityKg = k.Sum(f => f.MtQuantityKg),
                            MtQuantityPi = k.Sum(f => f.MtQuantityPi),
                            MtQuantityRc = k.Sum(f => f.MtQuantityRc)
                        }).OrderBy(k => k.IdCustomer).ThenBy(k => k.DsCategory).ToList();
                    }
                    else
                    {
                        // Same as the category branch but keyed and sorted by brand name within
                        // each customer.
                        list = this.CategoryBrandList.Where(k => this.CheckedBrandIdList.Contains(k.IdBrand.Value)).GroupBy(k => new { k.IdBrand, k.DsBrand, k.IdCustomer, k.DsTitle, k.DsSignboard }).Select(k => new REP.OnlineBrand()
                        {
                            IdBrand = k.Key.IdBrand,
                            DsBrand = k.Key.DsBrand,
                            IdCustomer = k.Key.IdCustomer,
                            DsTitle = k.Key.DsTitle,
                            DsSignboard = k.Key.DsSignboard,
                            MtQuantityCs = k.Sum(f => f.MtQuantityCs),
                            MtQuantityKg = k.Sum(f => f.MtQuantityKg),
                            MtQuantityPi = k.Sum(f => f.MtQuantityPi),
                            MtQuantityRc = k.Sum(f => f.MtQuantityRc)
                        }).OrderBy(k => k.IdCustomer).ThenBy(k => k.DsBrand).ToList();
                    }

                    // Holds the customer of the row before, so the title cell can be blanked on
                    // repeated rows.
                    int previousIdCustomer = 0;

                    // An indexed loop is used because the subtotal test looks ahead to list[i +
                    // 1].
                    for (int i = 0; i < list.Count; i++)
                    {
                        REP.OnlineBrand item = list[i];
                        // Each unit reads its own quantity column, and every other unit falls
                        // through to kilograms, as in the Order and Product reports.
                        if (IdUnit == PRD.Units.Rc)
                        {
                            quantity = item.MtQuantityRc.Value;
                            total += item.MtQuantityRc.Value;
                            totalNeeded += item.MtQuantityRc.Value;
                        }
                        else if (IdUnit == PRD.Units.Cs)
                        {
                            quantity = item.MtQuantityCs.Value;
                            total += item.MtQuantityCs.Value;
                            totalNeeded += item.MtQuantityCs.Value;
                        }
                        else if (IdUnit == PRD.Units.Pi)
                        {
                            quantity = item.MtQuantityPi.Value;
                            total += item.MtQuantityPi.Value;
                            totalNeeded += item.MtQuantityPi.Value;
                        }
                        else
                        {
                            quantity = item.MtQuantityKg.Value;
                            total += item.MtQuantityKg.Value;
                            totalNeeded += item.MtQuantityKg.Value;
                        }

                        // The customer title is printed only on the first row of each customer,
                        // so later rows of the same customer get an empty title. A first customer
                        // whose IdCustomer is 0 would also get no title, since previousIdCustomer
                        // starts at 0.
                        datas.AppendLine(string.Format(REP.OnlineBrand.DataPattern,
                            previousIdCustomer == item.IdCustomer ? string.Empty : EncodeJsString(item.DsTitle),
                            EncodeJsString(FilterByIndex == 0 ? item.DsCategory : item.DsBrand),
                            quantity.ToString("F2").Replace(",", ".")
                        ));

                        // A subtotal row is written when the next row belongs to a different
                        // customer or this is the last row. This relies on the list being ordered
                        // by IdCustomer first; without that ordering one customer's rows would be
                        // split across several subtotals.
                        if ((i < list.Count - 1 && item.IdCustomer != list[i + 1].IdCustomer) || i == list.Count - 1)
                        {
                            // For example, rows of 4.00 and 6.00 for one customer followed by a
                            // row for another customer give a subtotal of 10.00 between them.
                            datas.AppendLine(string.Format(REP.OnlineBrand.DataPattern, Resources.GetString(Resource.String.subtotal), string.Empty,
                                totalNeeded.ToString("F2").Replace(",", ".")
                            ));
                            // Resets the per-customer running sum after its subtotal row; total
                            // keeps accumulating across all customers for the final row.
                            totalNeeded = 0;
                        }
                        // Updated after the subtotal test, so the next row compares against this
                        // row's customer.
                        previousIdCustomer = item.IdCustomer;
                    }

                    // The grand total sums every row's quantity across all customers, formatted
                    // with two decimals.
                    datas.AppendLine(string.Format(REP.OnlineBrand.DataPattern, Resources.GetString(Resource.String.total), string.Empty,
                                total.ToString("F2").Replace(",", ".")
                    ));

                    // Sorting is disabled here because reordering the rows would separate them
                    // from their subtotal lines.
                    result = GetReportHtml(string.Format(REP.OnlineBrand.Columns, FilterByIndex == 0 ? Resources.GetString(Resource.String.category) : Resources.GetString(Resource.String.brandColumn)),
                        datas.ToString(), fontSizeDetail: 9, fontSizeHeader: 11, sortable: false);
                }
            }

            // Either a built grid page or the no-data page; an unknown report id also returns the
            // no-data page.
            return result;
        }
        #endregion
    }
}
