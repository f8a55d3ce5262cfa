/*
 * Activity for editing the one order kept for the current visit's customer: a header with shipment
 * date and notes, plus detail lines that each hold a business category, model category, model type
 * and comment. The three spinners feed both the line being edited and a live stock total filtered
 * from the inventory loaded at start-up. Lines live in OrderHeader.OrderDetails and are never
 * removed here; deleting sets Valid to false, and the list view shows only valid lines. A long
 * click stores SelectedLineNumber and a context-menu choice sets IsMenuItemSelected, and together
 * they decide whether Add overwrites a line or appends one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using MobileLibrary;
using iSalesDroid.Adapters;
using MEM;

namespace iSalesDroid
{
    /// <summary>
    /// The activity handles keyboard and orientation changes itself, so Android does not recreate
    /// it on rotation and the cached views and in-memory order survive.
    /// </summary>
    [Activity(Label = "Mem Order", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class MemOrder : Activity
    {
        #region UI Controls

        private IContextMenu cmnOrderDetails { get; set; }
        private Button _btnShipment;
        /// <summary>
        /// The Click handler is attached only on the first read, when the field is still null, so
        /// it is wired exactly once. The dialog opens at the current ShipmentDate, and
        /// SetShipmentDate updates both the field and the button text.
        /// </summary>
        public Button btnShipment
        {
            get
            {
                if (this._btnShipment == null)
                {
                    this._btnShipment = this.FindViewById<Button>(Resource.Id.memOrderButtonShipment);
                    this._btnShipment.Click += (s, e) =>
                    {
                        MobileLibrary.Utils.DateTimeDialogShow(this, this.ShipmentDate, (value) => { this.SetShipmentDate(value); });
                    };
                }

                return this._btnShipment;
            }
        }

        private EditText _txtNotes;
        /// <summary>
        /// Like every view property here, this looks up its control once on first read and caches
        /// it, so it must only be read after SetContentView has run in OnCreate.
        /// </summary>
        private EditText txtNotes
        {
            get
            {
                if (this._txtNotes == null)
                    this._txtNotes = this.FindViewById<EditText>(Resource.Id.memOrderEditTextNotes);

                return this._txtNotes;
            }
        }

        private CustomSpinner _spnBusiness;
        private CustomSpinner spnBusiness
        {
            get
            {
                if (this._spnBusiness == null)
                    this._spnBusiness = this.FindViewById<CustomSpinner>(Resource.Id.memOrderSpinnerBusiness);

                return this._spnBusiness;
            }
        }

        private GenericSpinnerAdapter<BusinessCategory> _businessAdapter;
        /// <summary>
        /// Items come from BusinessCategory.RetrieveAll once. IdBusinessCategory becomes the
        /// spinner's SelectedItemId and DsBusinessCategory its label; RetrieveOrderDetail searches
        /// DataList for a line's id to find the position to select.
        /// </summary>
        private GenericSpinnerAdapter<BusinessCategory> BusinessAdapter
        {
            get
            {
                if (this._businessAdapter == null)
                    this._businessAdapter = new GenericSpinnerAdapter<BusinessCategory>(this, BusinessCategory.RetrieveAll(), p => p.IdBusinessCategory, p => p.DsBusinessCategory);

                return this._businessAdapter;
            }
        }

        private CustomSpinner _spnCategory;
        private CustomSpinner spnCategory
        {
            get
            {
                if (this._spnCategory == null)
                    this._spnCategory = this.FindViewById<CustomSpinner>(Resource.Id.memOrderSpinnerCategory);

                return this._spnCategory;
            }
        }

        private GenericSpinnerAdapter<ModelCategory> _categoryAdapter;
        /// <summary>
        /// Shows the long description, which AddOrderDetail also copies into the line's
        /// DsModelCategory.
        /// </summary>
        private GenericSpinnerAdapter<ModelCategory> CategoryAdapter
        {
            get
            {
                if (this._categoryAdapter == null)
                    this._categoryAdapter = new GenericSpinnerAdapter<ModelCategory>(this, ModelCategory.RetrieveAll(), p => p.IdModelCategory, p => p.DsModelCategoryLong);

                return this._categoryAdapter;
            }
        }

        private CustomSpinner _spnType;
        private CustomSpinner spnType
        {
            get
            {
                if (this._spnType == null)
                    this._spnType = this.FindViewById<CustomSpinner>(Resource.Id.memOrderSpinnerType);

                return this._spnType;
            }
        }

        private GenericSpinnerAdapter<ModelType> _typeAdapter;
        private GenericSpinnerAdapter<ModelType> TypeAdapter
        {
            get
            {
                if (this._typeAdapter == null)
                    this._typeAdapter = new GenericSpinnerAdapter<ModelType>(this, ModelType.RetrieveAll(), p => p.IdModelType, p => p.DsModelType);

                return this._typeAdapter;
            }
        }

        private TextView _txtInventory;
        /// <summary>
        /// Displays the stock total that DisplayQuantity computes for the current spinner filters.
        /// </summary>
        private TextView txtInventory
        {
            get
            {
                if (this._txtInventory == null)
                        this._txtInventory = this.FindViewById<TextView>(Resource.Id.memOrderTextInventory);

                return this._txtInventory;
            }
        }

        private EditText _txtComment;
        private EditText txtComment
        {
            get
            {
                if (this._txtComment == null)
                        this._txtComment = this.FindViewById<EditText>(Resource.Id.memOrderEditTextComment);

                return this._txtComment;
            }
        }

        private Button _btnSave;
        public Button btnSave
        {
            get
            {
                if (this._btnSave == null)
                    this._btnSave = this.FindViewById<Button>(Resource.Id.memOrderButtonSave);

                return this._btnSave;
            }
        }

        private Button _btnCancel;
        public Button btnCancel
        {
            get
            {
                if (this._btnCancel == null)
                    this._btnCancel = this.FindViewById<Button>(Resource.Id.memOrderButtonCancel);

                return this._btnCancel;
            }
        }

        private Button _btnAddNew;
        public Button btnAddNew
        {
            get
            {
                if (this._btnAddNew == null)
                    this._btnAddNew = this.FindViewById<Button>(Resource.Id.memOrderButtonAddNew);

                return this._btnAddNew;
            }
        }

        private ListView _lvwDetails;
        private ListView lvwDetails
        {
            get
            {
                if (this._lvwDetails == null)
                {
                    this._lvwDetails = this.FindViewById<ListView>(Resource.Id.memOrderListViewDetails);
                    // The header row takes position 0, so list positions run one ahead of adapter
                    // positions. This header must be added before the adapter is assigned in
                    // StartUp.
                    this._lvwDetails.AddHeaderView((LinearLayout)this.LayoutInflater.Inflate(Resource.Layout.MemOrderGridHeader, null));
                    this._lvwDetails.ItemLongClick += (object sender, AdapterView.ItemLongClickEventArgs e) =>
                    {
                        // Long clicks on the header are ignored. For a data row, the first row
                        // gives Position 1, which maps to adapter item 0. The line's MtLineNumber
                        // is stored instead of its index, because the shown list skips invalid
                        // lines and its indexes differ from OrderDetails.
                        if (e.Position > 0)
                        {
                            // Clears any earlier menu choice so that a stale flag cannot make Add
                            // edit a line the user has not picked from this menu.
                            this.IsMenuItemSelected = false;
                            this.SelectedLineNumber = this.OrderDetailAdapter.GetItemAtPosition(e.Position - 1).MtLineNumber;
                            this._lvwDetails.ShowContextMenu();
                        }

                    };
                }
                    
                return this._lvwDetails;
            }
        }

        #endregion

        #region Variables

        private OrderHeader _orderHeader;
        /// <summary>
        /// Loaded on first read for the visit's customer. UIFacade.Visit.IdCustomer must have a
        /// value, because .Value on an empty nullable throws. RetrieveOrder treats a header without
        /// IdOrder as a new order.
        /// </summary>
        private OrderHeader OrderHeader
        {
            get
            {
                if (this._orderHeader == null)
                    this._orderHeader = OrderHeader.RetrieveExistingOrder(UIFacade.Visit.IdCustomer.Value);

                return this._orderHeader;
            }
        }

        /// <summary>
        /// Loaded once in StartUp; DisplayQuantity filters this list without reloading it.
        /// </summary>
        private List<Inventory> MemInventory { get; set; }
        private DateTime ShipmentDate { get; set; }
        /// <summary>
        /// Set by adding or deleting a line; OnBackPressed asks for confirmation while it is true.
        /// </summary>
        private bool IsDirty { get; set; }
        /// <summary>
        /// MtLineNumber of the long-clicked row, or null when no row is selected.
        /// </summary>
        private int? SelectedLineNumber { get; set; }
        /// <summary>
        /// Set when a context-menu item is chosen so that Add edits the selected line instead of
        /// appending a new one; cleared on a new long click, after delete and in ClearOrderDetail.
        /// </summary>
        private bool IsMenuItemSelected { get; set; }

        #endregion

        #region Methods

        #region Activity Control

        /// <summary>
        /// RequestWindowFeature has to come before SetContentView, and setting the feature drawable
        /// has to come after it. StartUp runs last because the views are looked up lazily from the
        /// inflated layout.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.Title = this.Resources.GetString(Resource.String.memOrderTitle);
            this.RequestWindowFeature(WindowFeatures.LeftIcon);
            this.SetContentView(Resource.Layout.MemOrder);
            Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.ActivityHeaderOtherFunctions);

            StartUp();
        }

        /// <summary>
        /// Confirming exits without saving; no changes are written.
        /// </summary>
        public override void OnBackPressed()
        {
            if (this.IsDirty)
                MobileLibrary.Utils.ConfirmShow(this, Resource.String.alertDialogExitTitle, Resource.String.alertDialogExitMessage, () => this.Finish());
            else
                base.OnBackPressed();
        }

        #endregion

        #region Context Menu

        /// <summary>
        /// Item id 0 is Delete and id 1 is Edit; OnContextItemSelected matches on these ids.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            if (v.Id == Resource.Id.memOrderListViewDetails)
            {
                AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;

                menu.SetHeaderTitle(Resource.String.memOrderTitle);
                menu.Add(0, 0, 0, this.Resources.GetString(Resource.String.contextMenuOptionDelete));
                menu.Add(0, 1, 1, this.Resources.GetString(Resource.String.contextMenuOptionEdit));
                this.cmnOrderDetails = menu;
            }
        }

        /// <summary>
        /// The flag is set before dispatching because both Delete and Edit act only when it and
        /// SelectedLineNumber are set. After Edit the flag stays true, so the next Add overwrites
        /// that line. Returning true marks the selection as handled.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            this.IsMenuItemSelected = true;

            if (item.ItemId == 0)
            {
                this.DeleteOrderDetail();
            }
            else if (item.ItemId == 1)
            {
                this.RetrieveOrderDetail();
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Reading lvwDetails here first adds the header and the long-click handler, which must
        /// happen before the adapter is assigned below. Inventory is loaded before the first
        /// DisplayQuantity. RetrieveOrder runs last so the loaded order fills views that are
        /// already wired. Every spinner change hides the keyboard and recomputes the stock total.
        /// </summary>
        private void StartUp()
        {
            this.RegisterForContextMenu(lvwDetails);
            this.MemInventory = Inventory.RetrieveAll();

            this.spnBusiness.SetAdapter(this.BusinessAdapter);
            this.spnCategory.SetAdapter(this.CategoryAdapter);
            this.spnType.SetAdapter(this.TypeAdapter);

            this.spnBusiness.ItemSelectedNew += (s, e) => 
            {
                this.HideKeyboard();
                this.DisplayQuantity();
            };
            this.spnCategory.ItemSelectedNew += (s, e) => 
            {
                this.HideKeyboard();
                this.DisplayQuantity();
            };
            this.spnType.ItemSelectedNew += (s, e) => 
            {
                this.HideKeyboard();
                this.DisplayQuantity();
            };

            this.btnSave.Click += (s, e) => 
            { 
                this.HideKeyboard();
                if (this.CheckOrder())
                    this.Save(); 
            };
            this.btnCancel.Click += (s, e) => 
            { 
                this.HideKeyboard();
                this.Cancel(); 
            };
            this.btnAddNew.Click += (s, e) => 
            { 
                this.HideKeyboard();
                if (this.CheckOrderDetail())
                    this.AddOrderDetail(); 
            };

            this.DisplayQuantity();
            this.lvwDetails.Adapter = this.OrderDetailAdapter;

            this.RetrieveOrder();
        }

        /// <summary>
        /// Lines that were deleted (Valid false) do not count. For example, an order whose two
        /// lines were both deleted shows the warning and returns false.
        /// </summary>
        private bool CheckOrder()
        {
            if (!this.OrderHeader.OrderDetails.Any(k => k.Valid))
            {
                Utils.NotificationShow(this, Resource.String.memOrderNoItems, Resource.String.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A saved order (IdOrder set) enables Cancel and shows its stored shipment date and lines;
        /// this relies on DtShipment having a value for such orders. A new order keeps Cancel
        /// disabled, since there is nothing to cancel, and defaults shipment to now.
        /// </summary>
        private void RetrieveOrder()
        {
            this.txtNotes.Text = this.OrderHeader.DsComment;

            if (this.OrderHeader.IdOrder.HasValue)
            {
                this.btnCancel.Enabled = true;
                this.SetShipmentDate(OrderHeader.DtShipment.Value);
                this.RefreshListData();
            }
            else
            { 
                this.btnCancel.Enabled = false;
                this.SetShipmentDate(DateTime.Now);
            }
        }

        /// <summary>
        /// Stamps the header with the current time, the chosen shipment date, the trimmed notes
        /// with '~' removed, and the customer, agent, warehouse and dealer ids. It also marks the
        /// order unsent with Local status. On success the notification closes the activity; on
        /// failure the header's Errors are shown one per line.
        /// </summary>
        private void Save()
        {
            OrderHeader.DtOrder = DateTime.Now;
            OrderHeader.DtShipment = this.ShipmentDate;
            OrderHeader.DsComment = this.txtNotes.Text.Trim().Replace("~", string.Empty);
            OrderHeader.IdCustomer = UIFacade.Visit.IdCustomer;
            OrderHeader.IdAgent = MobileLibrary.Utils.SfaAgentId;
            OrderHeader.IdWarehouse = MobileLibrary.Utils.SfaDealerWarehouseId;
            OrderHeader.IdDealer = MobileLibrary.Utils.SfaDealerId;
            OrderHeader.FlSent = false;
            OrderHeader.IdStatus = OrderStatuses.Local;

            if (Functions.OrderSave(OrderHeader))
                MobileLibrary.Utils.NotificationShow(this, Resource.String.memOrderSaved, Resource.String.Information, () => this.Finish());
            else
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", OrderHeader.Errors), Resource.String.Warning);
        }

        /// <summary>
        /// Changes only the status and saves the header through OrderHeader.Save instead of
        /// Functions.OrderSave.
        /// </summary>
        private void Cancel()
        {
            OrderHeader.IdStatus = OrderStatuses.Canceled;

            if (OrderHeader.Save())
                MobileLibrary.Utils.NotificationShow(this, Resource.String.memOrderCanceled, Resource.String.Information, () => this.Finish());
            else
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", OrderHeader.Errors), Resource.String.Warning);
        }

        private void AddOrderDetail()
        {
            this.IsDirty = true;

            OrderDetail orderDetail = null;

            // The edit branch needs both a stored line and a menu choice. A long click alone,
            // without choosing Edit, still appends a new line.
            if (this.SelectedLineNumber != null && this.IsMenuItemSelected)
            {
                orderDetail = OrderHeader.OrderDetails.First(k => k.MtLineNumber.Equals(SelectedLineNumber.Value));
            }
            else
            {
                orderDetail = OrderDetail.GetInstance();
                // The count includes deleted lines, which stay in the list, so new numbers do not
                // collide. For example, three lines with one deleted give the new line
                // MtLineNumber 3.
                orderDetail.MtLineNumber = OrderHeader.OrderDetails.Count;
            }
                
            // The ids come from the adapters' id selectors, narrowed with ToInt16. The
            // descriptions are copied from the selected items so the line can be shown without
            // another lookup.
            orderDetail.IdBusinessCategory = this.spnBusiness.SelectedItemId.ToInt16();
			orderDetail.IdModelCategory = this.spnCategory.SelectedItemId.ToInt16();
			orderDetail.IdModelType = this.spnType.SelectedItemId.ToInt16();
            orderDetail.DsBusinessCategory = (this.spnBusiness.SelectedItem as BusinessCategory).DsBusinessCategory;
			orderDetail.DsModelCategory = (this.spnCategory.SelectedItem as ModelCategory).DsModelCategoryLong;
			orderDetail.DsModelType = (this.spnType.SelectedItem as ModelType).DsModelType;
			orderDetail.DsComment = this.txtComment.Text.Trim().Replace("~", string.Empty);
			orderDetail.Valid = true;
				
            // Only a new object is appended; an edited line is already in OrderDetails and was
            // changed in place.
            if (!(this.SelectedLineNumber != null && this.IsMenuItemSelected))
                this.OrderHeader.OrderDetails.Add(orderDetail);

            this.RefreshListData();
            // Clearing resets the selection flags, so the next Add appends unless Edit is chosen
            // again.
            this.ClearOrderDetail();
        }

        /// <summary>
        /// A SelectedItemId of 0 counts as nothing chosen. All missing fields are gathered into one
        /// notification; for example, choosing only a business shows two messages and returns
        /// false.
        /// </summary>
        private bool CheckOrderDetail()
        {
            List<string> errors = new List<string>();

            if (this.spnBusiness.SelectedItemId == 0)
                errors.Add(this.Resources.GetString(Resource.String.memOrderErrorBusiness));

            if (this.spnCategory.SelectedItemId == 0)
                errors.Add(this.Resources.GetString(Resource.String.memOrderErrorCategory));

            if (this.spnType.SelectedItemId == 0)
                errors.Add(this.Resources.GetString(Resource.String.memOrderErrorType));

            if (errors.Any())
                Utils.NotificationShow(this, string.Join("\n", errors), Resource.String.Warning);

            return !errors.Any();
        }

        /// <summary>
        /// Loads the chosen line into the editor by finding each stored id's position in the
        /// adapter's DataList; a null id is looked up as 0. The flags stay set, so pressing Add
        /// afterwards updates this line.
        /// </summary>
        private void RetrieveOrderDetail()
        {
            if (this.SelectedLineNumber != null && this.IsMenuItemSelected)
            {
                var selectedDetail = this.OrderHeader.OrderDetails.First(k => k.MtLineNumber.Equals(SelectedLineNumber.Value));

                this.spnBusiness.SetSelectedItem(this.BusinessAdapter.DataList.ToList().FindIndex(k => k.IdBusinessCategory.Equals(selectedDetail.IdBusinessCategory.GetValueOrDefault())));
                this.spnCategory.SetSelectedItem(this.CategoryAdapter.DataList.ToList().FindIndex(k => k.IdModelCategory.Equals(selectedDetail.IdModelCategory.GetValueOrDefault())));
                this.spnType.SetSelectedItem(this.TypeAdapter.DataList.ToList().FindIndex(k => k.IdModelType.Equals(selectedDetail.IdModelType.GetValueOrDefault())));
                this.txtComment.Text = selectedDetail.DsComment;
            }
        }

        private void DeleteOrderDetail()
        {
            if (this.SelectedLineNumber != null && this.IsMenuItemSelected)
            {
                // Confirming soft-deletes the line: it keeps its MtLineNumber and stays in
                // OrderDetails but disappears from the list. Declining only forgets the selected
                // line.
                Utils.ConfirmShow(this, Resource.String.memOrderDetailEraze, () => 
                {
                    var selectedDetail = this.OrderHeader.OrderDetails.First(k => k.MtLineNumber.Equals(SelectedLineNumber.Value));
                    selectedDetail.Valid = false;
                    this.IsDirty = true;

                    this.RefreshListData();
                    this.ClearOrderDetail();
                }, () => { this.SelectedLineNumber = null; });
            }

            // Reset when this method returns, whatever the answer. The confirm callback reads only
            // SelectedLineNumber.
            this.IsMenuItemSelected = false;
        }

        /// <summary>
        /// Returns the editor to its starting state: every spinner at position 0, empty comment, no
        /// selected line, and the stock total recomputed for the cleared filters.
        /// </summary>
        private void ClearOrderDetail()
        {
            this.spnBusiness.SetSelectedItem(0);
            this.spnCategory.SetSelectedItem(0);
            this.spnType.SetSelectedItem(0);
            this.txtComment.Text = string.Empty;
            this.SelectedLineNumber = null;
            this.IsMenuItemSelected = false;
            this.DisplayQuantity();
        }

        /// <summary>
        /// Each spinner with an id above 0 narrows the list, and an unset spinner does not filter.
        /// For example, with business 2 chosen and the other two at 0, the total is the sum of
        /// MtQuantity over inventory rows whose IdBusinessCategory is 2. No matches gives "0".
        /// </summary>
        private void DisplayQuantity()
        {
            List<Inventory> filteredInventory = this.MemInventory;

            if (this.spnBusiness.SelectedItemId > 0)
                filteredInventory = filteredInventory.Where(k => k.IdBusinessCategory.Equals(this.spnBusiness.SelectedItemId.ToInt16())).ToList();

            if (this.spnCategory.SelectedItemId > 0)
                filteredInventory = filteredInventory.Where(k => k.IdModelCategory.Equals(this.spnCategory.SelectedItemId.ToInt16())).ToList();

            if (this.spnType.SelectedItemId > 0)
                filteredInventory = filteredInventory.Where(k => k.IdModelType.Equals(this.spnType.SelectedItemId.ToInt16())).ToList();

            this.txtInventory.Text = filteredInventory.Sum(k => k.MtQuantity).ToString();
        }

        /// <summary>
        /// Keeps the field and the button label in step; ToLongDateString formats with the current
        /// culture.
        /// </summary>
        private void SetShipmentDate(DateTime date)
        {
            this.ShipmentDate = date;
            this.btnShipment.Text = this.ShipmentDate.ToLongDateString();
        }

        private List<OrderDetail> _orderDetailAdapterItems;
        /// <summary>
        /// This list object is handed to the adapter once. RefreshListData passes the valid lines
        /// to ReplaceAllExistingItems on this same object instead of assigning a new list.
        /// </summary>
        private List<OrderDetail> OrderDetailAdapterItems
        {
            get
            {
                if (this._orderDetailAdapterItems == null)
                    this._orderDetailAdapterItems = new List<OrderDetail>();

                return this._orderDetailAdapterItems;
            }
        }

        private MemOrderAdapter _orderDetailAdapter;
        private MemOrderAdapter OrderDetailAdapter
        {
            get
            {
                if (this._orderDetailAdapter == null)
                    this._orderDetailAdapter = new MemOrderAdapter(this, this.OrderDetailAdapterItems);

                return this._orderDetailAdapter;
            }
        }

        /// <summary>
        /// Must run after any change to OrderDetails. It shows only lines with Valid true, then
        /// NotifyDataSetChanged redraws the list.
        /// </summary>
        private void RefreshListData()
        {
            this.OrderDetailAdapterItems.ReplaceAllExistingItems(this.OrderHeader.OrderDetails.Where(k => k.Valid).ToList());
            this.OrderDetailAdapter.NotifyDataSetChanged();
        }

        #endregion
    }
}
