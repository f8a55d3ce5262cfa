/*
 * Runs the audit screen for the equipment items recorded at the currently selected customer. On
 * start it loads the model, logo and problem lookup lists, then loads that customer's audit or,
 * when none has been saved, builds one unaudited detail row per inventory item. A barcode that is
 * scanned or typed is checked against the rows and the inventory before the MemAuditDetail
 * activity opens with request code 1. When that activity returns, its result is merged into a row.
 * The two activities pass data through MemAuditDetail's static members, which are cleared before
 * each use, and through SelectedDetailIndex, which a long press on a row sets for the context menu
 * actions. Save validates every valid row and then hands the audit to Functions.AuditSave.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;

using MobileLibrary;

using MEM;

using iSalesDroid.Adapters;

using ZXing.Mobile;

namespace iSalesDroid
{
    [Activity(Label = "Mem Audit", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Keyboard)]
    public class MemAudit : Android.App.Activity
    {
        #region Variables

        List<Model> allModels;
        List<LogoType> allLogos;
        List<AuditProblem> allProblems;

        TextView _txtComment;
        TextView _txtBarcode;
        Button _btnBarcode;
        Button _btnCheck;
        Button _btnSave;
        Button _btnCancel;
        Button _btnAddNew;

        ListView _lvwAudits;

        MemAuditAdapter _auditDetailAdapter;

        MobileBarcodeScanner _barcodeScanner;

        /// <summary>
        /// Creates the scanner on first use and reuses it for the rest of the activity's life, with
        /// the same prompt texts set once.
        /// </summary>
        private MobileBarcodeScanner BarcodeScanner
        {
            get
            {
                if (_barcodeScanner == null)
                {
                    _barcodeScanner = new MobileBarcodeScanner(this);
                    _barcodeScanner.TopText = "Hold the barcode close to the camera";
                    _barcodeScanner.BottomText = "Barcode will scan automatically";
                }
                return _barcodeScanner;
            }
        }

        /// <summary>
        /// Stays null until OnCreateContextMenu first runs, so the disabling block in StartUp does
        /// nothing unless a menu has already been built.
        /// </summary>
        IContextMenu cmnAuditDetails { get; set; }

        /// <summary>
        /// Set by AddAuditDetail and ClearAuditDetail and reset after a successful save;
        /// OnBackPressed asks for confirmation while it is true.
        /// </summary>
        bool IsDirty { get; set; }

        Audit CurrentAudit { get; set; }

        List<MEM.CustomerInventory> CustomerInventory { get; set; }

        /// <summary>
        /// An index into CurrentAudit.AuditDetails, not a list view position. Null means the next
        /// detail result creates a new row rather than editing a chosen one.
        /// </summary>
        int? SelectedDetailIndex { get; set; }

        #endregion

        #region Controls

        /// <summary>
        /// Each control property looks up its view once and caches it, so it must not be read
        /// before SetContentView has run in OnCreate.
        /// </summary>
        TextView txtComment { get { if (_txtComment == null) _txtComment = FindViewById<TextView>(Resource.Id.txtComment); return _txtComment; } }
        TextView txtBarcode { get { if (_txtBarcode == null) _txtBarcode = FindViewById<TextView>(Resource.Id.txtBarcode); return _txtBarcode; } }

        public Button btnBarcode { get { if (_btnBarcode == null) _btnBarcode = FindViewById<Button>(Resource.Id.btnBarcode); return _btnBarcode; } }
        public Button btnCheck { get { if (_btnCheck == null) _btnCheck = FindViewById<Button>(Resource.Id.btnCheck); return _btnCheck; } }
        public Button btnSave { get { if (_btnSave == null) _btnSave = FindViewById<Button>(Resource.Id.btnSave); return _btnSave; } }
        public Button btnCancel { get { if (_btnCancel == null) _btnCancel = FindViewById<Button>(Resource.Id.btnCancel); return _btnCancel; } }
        public Button btnAddNew { get { if (_btnAddNew == null) _btnAddNew = FindViewById<Button>(Resource.Id.btnAddNew); return _btnAddNew; } }

        ListView lvwAudits
        {
            get
            {
                if (_lvwAudits == null)
                {
                    _lvwAudits = FindViewById<ListView>(Resource.Id.lvwAudits);
                    // The header takes list position 0, which shifts every detail row down by one
                    // position.
                    _lvwAudits.AddHeaderView(LayoutInflater.Inflate(Resource.Layout.MemAuditControlLabels, null));
                    _lvwAudits.ItemLongClick += delegate(object sender, Android.Widget.AdapterView.ItemLongClickEventArgs e)
                    {
                        // A long press on the header is ignored. A press at position 3, for
                        // example, selects AuditDetails[2] and then opens the context menu
                        // registered in StartUp.
                        if (e.Position > 0)
                        {
                            SelectedDetailIndex = e.Position - 1;
                            _lvwAudits.ShowContextMenu();
                        }
                    };
                }
                return _lvwAudits;
            }
        }

        MemAuditAdapter AuditDetailAdapter
        {
            get
            {
                // The adapter is bound to the AuditDetails list instance present at first access,
                // so CurrentAudit must already be loaded by RetrieveCustomerInventory.
                if (_auditDetailAdapter == null)
                    _auditDetailAdapter = new MemAuditAdapter(this, CurrentAudit.AuditDetails);
                return _auditDetailAdapter;
            }
        }

        #endregion

        #region EventHandlers

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = Resources.GetString(Resource.String.AUDIT_MEMTITLE);

            // Android requires window features to be requested before the content view is set, so
            // these two calls cannot swap places.
            RequestWindowFeature(WindowFeatures.CustomTitle);
            SetContentView(Resource.Layout.MemAudit);
            Window.SetFeatureDrawableResource(WindowFeatures.CustomTitle, Resource.Drawable.sales);
           
            StartUp();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            if (resultCode == Result.Ok)
            {
                // Code 0 takes the barcode from the SCAN_RESULT extra and validates it right away.
                if (requestCode == 0)
                {
                    string strScanResult = data.GetStringExtra("SCAN_RESULT");
                    txtBarcode.Text = strScanResult;
                    CheckBarcode();
                }
                else if (requestCode == 1)
                {
                    // Code 1 comes back from MemAuditDetail. The result is merged only when the
                    // user did not cancel, and the static exchange data is then reset for the next
                    // call.
                    if (!MemAuditDetail.IsCanceledByUser)
                    {
                        AddAuditDetail();
                        MemAuditDetail.Clear();
                    }
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            // Unsaved changes need confirmation, and confirming finishes the activity without
            // saving.
            if (IsDirty)
            {
                MobileLibrary.Utils.ConfirmShow(this, Resource.String.DIALOG_CONFIRMATION_INFO_EXITWITHOUTSAVE, Resource.String.DIALOG_CONFIRMATION_TITLE1, delegate()
                {
                    Finish();
                });
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            // The item ids 0, 1 and 2 added here are the ids that OnContextItemSelected dispatches
            // on, so the two methods must stay in step.
            if (v.Id == Resource.Id.lvwAudits)
            {
                menu.SetHeaderTitle(Resource.String.AUDIT_CONTEXTTITLE);
                menu.Add(0, 0, 0, Resources.GetString(Resource.String.AUDIT_LOST));
                menu.Add(0, 1, 1, Resources.GetString(Resource.String.AUDIT_AUDIT));
                menu.Add(0, 2, 2, Resources.GetString(Resource.String.CLEAR));

                // Kept so that StartUp can disable the items when an audit already exists for the
                // customer.
                cmnAuditDetails = menu;
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == 0)
            {
                MarkAsLost();
            }
            else if (item.ItemId == 1)
            {
                RetrieveAuditDetail();
            }
            else if (item.ItemId == 2)
            {
                ClearAuditDetail();
            }

            // Returns true for every item, which marks the selection as handled.
            return true;
        }

        #endregion

        #region Actions

        void StartUp()
        {
            // The list view property adds the header and the long press handler the first time it
            // is read here.
            RegisterForContextMenu(lvwAudits);

            MemAuditDetail.Clear();

            btnBarcode.Click += delegate
            {
                // The scan continuation runs off the UI thread, so every view update is posted
                // back with InvokeWithinThread. A faulted or canceled scan leaves the text box
                // unchanged.
                BarcodeScanner.Scan().ContinueWith(t =>
                {
                    if (t.Status == TaskStatus.RanToCompletion)
                    {
                        if (t.Result != null && !string.IsNullOrEmpty(t.Result.Text))
                        this.InvokeWithinThread(delegate
                        {
                            string barcode = t.Result.Text.Trim();
                            // A 10-character result loses its first two characters, for example
                            // "0112345678" becomes "12345678", so that it meets the 8-character
                            // rule in CheckBarcode.
                            if (!string.IsNullOrEmpty(barcode) && barcode.Length == 10)
                            {
                                barcode = barcode.Substring(2);
                            }
                            txtBarcode.Text = barcode;
                            CheckBarcode();
                        });
                        else
                            this.InvokeWithinThread(delegate
                            {
                                txtBarcode.Text = string.Empty;
                            });
                    }
                });


            };

            btnCheck.Click += delegate
            {
                this.HideKeyboard();
                CheckBarcode();
            };

            btnSave.Click += delegate
            {
                this.LoadingShow(Resource.String.LOADING_SAVING);

                this.HideKeyboard();

                // The work is queued and then run on the UI thread, so the loading indicator can
                // appear before validation and saving block it. Save also hides the indicator.
                this.InvoikeInQueue(delegate 
                {
                    this.InvokeWithinThread(delegate
                    {
                        if (Check())
                        {
                            Save();
                        }
                        this.LoadingHide();
                    });
                });
            };

            btnCancel.Click += delegate
            {
                this.HideKeyboard();

                // Cancelling does not discard the saved audit. It marks the audit as sent, stores
                // it through CurrentAudit.Save, and closes the screen once the notice is
                // dismissed.
                MobileLibrary.Utils.ConfirmShow(this, Resource.String.AUDIT_CANCELCONFIRMATION, Resource.String.DIALOG_CONFIRMATION_INFO, delegate
                {
                    this.LoadingShow(Resource.String.LOADING_SAVING);

                    this.InvoikeInQueue(delegate
                    {
                        CurrentAudit.FlSent = true;
                        CurrentAudit.Save();

                        MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_CANCELBODY, Resource.String.DIALOG_CONFIRMATION_TITLE, delegate
                        {
                            Finish();
                        });

                        this.LoadingHide();
                    });
                });
            };

            btnAddNew.Click += delegate
            {
                this.HideKeyboard();

                MobileLibrary.Utils.ConfirmShow(this, Resource.String.AUDIT_ADDNEW, Resource.String.DIALOG_CONFIRMATION_INFO, delegate
                {
                    this.LoadingShow(Resource.String.LOADING_SAVING);

                    this.InvoikeInQueue(delegate 
                    {
                        this.InvokeWithinThread(delegate
                        {
                            // A null index, empty static data and an empty barcode make
                            // AddAuditDetail take its new-row branch when the detail activity
                            // returns.
                            SelectedDetailIndex = null;
                            MemAuditDetail.Clear();
                            MemAuditDetail.DsBarcode = string.Empty;
                            StartActivityForResult(new Android.Content.Intent(this, typeof(MemAuditDetail)), 1);
                        });

                        this.LoadingHide();
                    });
                });
            };

            // The lookup lists must be loaded before RetrieveCustomerInventory, because
            // BindAuditDetails resolves display names from them.
            allModels = Model.RetrieveAll();
            allLogos = LogoType.RetrieveAll();
            allProblems = MEM.AuditProblem.RetrieveAll();

            // Stays disabled until RetrieveCustomerInventory finds an audit that has already been
            // saved.
            btnCancel.Enabled = false;

            RetrieveCustomerInventory();

            // When an audit for this customer already exists, saving, adding and checking are all
            // turned off.
            if (UIFacade.Visit.SelectedCustomer.FlMemAuditFound)
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_AUDITEXISTS, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                btnSave.Enabled = false;
                btnAddNew.Enabled = false;
                btnCheck.Enabled = false;
                if (cmnAuditDetails != null)
                {
                    cmnAuditDetails.GetItem(0).SetEnabled(false);
                    cmnAuditDetails.GetItem(1).SetEnabled(false);
                    cmnAuditDetails.GetItem(2).SetEnabled(false);
                }
            }

            // The adapter already exists at this point, because BindAuditDetails created it when
            // it called NotifyDataSetChanged.
            lvwAudits.Adapter = AuditDetailAdapter;
        }

        void RetrieveCustomerInventory()
        {
            // IdCustomer.Value throws if the selected customer has no id.
            CurrentAudit = Audit.RetrieveExistingAudit(UIFacade.Visit.SelectedCustomer.IdCustomer.Value);
            
            CurrentAudit.IdCustomer = UIFacade.Visit.SelectedCustomer.IdCustomer;

            CustomerInventory = MEM.CustomerInventory.RetrieveAll(UIFacade.Visit.SelectedCustomer.IdCustomer.Value);

            // The detail activity receives the same inventory list through its static member.
            MemAuditDetail.CustomerInventory = CustomerInventory;

            // A null IdAudit means no audit was loaded, so one row is seeded from each inventory
            // item. The (int) casts throw if an inventory id is null.
            if (CurrentAudit.IdAudit == null)
            {
                foreach (MEM.CustomerInventory customerInventory in CustomerInventory)
                {
                    AuditDetail detail = AuditDetail.GetInstance();
                    detail.IdMem = (int)customerInventory.IdMem;
                    detail.DsBarcode = customerInventory.DsBarcode;
                    detail.DsSerial = customerInventory.DsSerial;
                    detail.IdLogoType = (int)customerInventory.IdLogoType;
                    detail.IdModel = (int)customerInventory.IdModel;
                    // An item with IdRoute 0 counts as off route. It is marked not Valid, so Check
                    // ignores it and the context menu actions skip it.
                    detail.FlOffRoute = customerInventory.IdRoute == 0;
                    detail.Valid = customerInventory.IdRoute != 0;

                    CurrentAudit.AuditDetails.Add(detail);
                }
            }

            btnCancel.Enabled = CurrentAudit.IdAudit != null;

            BindAuditDetails();
        }

        /// <summary>
        /// Fills the display text of every row from the lookup lists. First throws
        /// InvalidOperationException when an id is missing from its list.
        /// </summary>
        void BindAuditDetails()
        {
            foreach (AuditDetail detail in CurrentAudit.AuditDetails)
            {
                // A problem takes priority over the result. An IdProblem of 2, for example, shows
                // that problem's text even when the result is Lost or Ok.
                if (detail.IdProblem != null)
                {
                    detail.DsProblem = allProblems.First(e => e.IdProblem == detail.IdProblem).DsProblem;
                }
                else if (detail.IdResult != null && Extension.ObjectToEnum<AuditResults>(detail.IdResult.Value) == AuditResults.Lost)
                {
                    detail.DsProblem = Resources.GetString(Resource.String.AUDIT_LOST);
                }
				else if (detail.IdResult != null && Extension.ObjectToEnum<AuditResults>(detail.IdResult.Value) == AuditResults.Ok)
                {
                    detail.DsProblem = Resources.GetString(Resource.String.AUDIT_AUDITED);
                }
                else
                {
                    detail.DsProblem = string.Empty;
                }

				if (detail.IdModel != null)
                {
                    detail.DsModel = allModels.First(e => e.IdModel == detail.IdModel.Value).DsModel;
                }
                else
                {
                    detail.DsModel = string.Empty;
                }

                if (detail.IdModelActual != null)
                {
                    detail.DsModelActual = allModels.First(e => e.IdModel == detail.IdModelActual.Value).DsModel;
                }
                else
                {
                    detail.DsModelActual = string.Empty;
                }

				if (detail.IdLogoType != null)
                {
                    detail.DsLogoType = allLogos.First(e => e.IdLogoType == detail.IdLogoType.Value).DsLogoType;
                }
                else
                {
                    detail.DsLogoType = string.Empty;
                }
                
                if (detail.IdLogoTypeActual != null)
                {
                    detail.DsLogoTypeActual = allLogos.First(e => e.IdLogoType == detail.IdLogoTypeActual.Value).DsLogoType;
                }
                else
                {
                    detail.DsLogoTypeActual = string.Empty;
                }
            }

            AuditDetailAdapter.NotifyDataSetChanged();
        }

        void CheckBarcode()
        {
            MemAuditDetail.Clear();

            // Reads the trimmed text box, which both the scanner path and manual entry fill.
            string barcodeText = txtBarcode.Text.Trim();

            if (barcodeText.Length != 8)
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_8DIGITSBARCODE, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                return;
            }

            // A barcode counts as already audited when a valid row that has a result matches it,
            // either as its original or as its actual barcode.
            if (CurrentAudit.AuditDetails.Any(e => (e.Valid && (e.IdResult != null) && (e.DsBarcode == barcodeText || e.DsBarcodeActual == barcodeText))))
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_WASAUDITED, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                return;
            }

            MEM.CustomerInventory memExisting = CustomerInventory.FirstOrDefault(e => e.DsBarcode == barcodeText);

            // An off-route inventory item is rejected outright. An on-route match skips the
            // near-match test below.
            if (memExisting != null && memExisting.IdRoute == 0)
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_NOTADDED, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                return;
            }
            else
            {
                bool flConfirm = false;

                // Collects every barcode the audit already holds, original and actual, as
                // candidates for the near-match test.
                List<string> existingBarcode = CurrentAudit.AuditDetails.Where(e => !string.IsNullOrEmpty(e.DsBarcode)).Select(e => e.DsBarcode).ToList();
                existingBarcode.AddRange(CurrentAudit.AuditDetails.Where(e => !string.IsNullOrEmpty(e.DsBarcodeActual)).Select(e => e.DsBarcodeActual).ToList());

                if (memExisting == null)
                {
                   // Compares only the first seven characters of each candidate, so every
                   // candidate must be at least seven characters long or Substring throws.
                   // Counting stops at three differences. For example, "12345678" against
                   // "12345699" differs only at index 6, so that single difference asks for
                   // confirmation.
                   foreach (string val in existingBarcode)
                    {
                        int misMatch = 0;
                        for (int i = 0; i<7; i++)
                        {
                            if (barcodeText.Substring(i, 1) != val.Substring(i,1))
                            {
                                misMatch++;
                                if (misMatch == 3)
                                    break;
                            }
                        }
                        if (misMatch < 3)
                        {
                            flConfirm = true;
                            break;
                        }
                    }
                }

                // A known inventory barcode, or an unknown one with no near match, opens the
                // detail screen directly.
                if (memExisting != null || !flConfirm)
                {
                    MemAuditDetail.DsBarcode = barcodeText;
                    StartActivityForResult(new Android.Content.Intent(this, typeof(MemAuditDetail)), 1);
                }
                else
                {
                    // A near match opens the detail screen only through the callback given after
                    // null.
                    MobileLibrary.Utils.ConfirmShow(this, Resource.String.AUDIT_INFO_CHECK_BC_EXISTS, Resource.String.DIALOG_CONFIRMATION_TITLE1, null, delegate
                    {
                        MemAuditDetail.DsBarcode = barcodeText;
                        StartActivityForResult(new Android.Content.Intent(this, typeof(MemAuditDetail)), 1);
                    });

                   
                }
            }
        }

        void AddAuditDetail()
        {
            IsDirty = true;

            bool flAdd = false;

            // A null list is replaced before use. The adapter still holds the list it was created
            // with.
            if (CurrentAudit.AuditDetails == null)
            {
                CurrentAudit.AuditDetails = new List<AuditDetail>();
            }

            AuditDetail detail;
            // Chooses the target row. An IdMem set by RetrieveAuditDetail finds the inventory row,
            // a selected index edits that row, and otherwise a new row is created and added later.
            if (MemAuditDetail.IdMem != null)
            {
                detail = CurrentAudit.AuditDetails.FirstOrDefault(e => e.IdMem.Equals(MemAuditDetail.IdMem));
            }
            else if (SelectedDetailIndex != null)
            {
                detail = CurrentAudit.AuditDetails[SelectedDetailIndex.Value];
            }
            else
            {
                detail = AuditDetail.GetInstance();
                flAdd = true;
            }

            // A row that already has a result can be overwritten only when it was reached through
            // a selected index, which is the edit path.
            if ((detail.IdResult != null) && (SelectedDetailIndex == null))
            {
                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_WASAUDITED, Resource.String.DIALOG_CONFIRMATION_TITLE1);
            }
            else
            {
                if (MemAuditDetail.IdProblem != null)
                {
                    detail.IdProblem = Extension.ToInt16(MemAuditDetail.IdProblem);
                }
                // The Swap and Converted problems clear all actual values. Every other case copies
                // the model, logo, barcode, serial and remark the user entered.
                if (detail.IdProblem == null || (detail.IdProblem.Value != Extension.ToInt16(AuditProblems.Swap) && detail.IdProblem.Value != Extension.ToInt16(AuditProblems.Converted)))
                {
                    detail.IdLogoTypeActual = MemAuditDetail.IdLogoType;
                    detail.IdModelActual = MemAuditDetail.IdModel;
                    detail.MtRemark = MemAuditDetail.MtRemark;
                    detail.DsBarcodeActual = MemAuditDetail.DsBarcode;
                    detail.DsSerialActual = MemAuditDetail.DsSerial;
                }
                else
                {
                    detail.IdLogoTypeActual = null;
                    detail.IdModelActual = null;
                    detail.MtRemark = null;
                    detail.DsBarcodeActual = null;
                    detail.DsSerialActual = null;
                }

                // Both problem branches give NotOk, so any problem yields NotOk and no problem
                // yields Ok.
                if (detail.IdProblem != null)
                {
                    if (detail.IdProblem == Extension.ToInt16(AuditProblems.NotMerch))
                    {
                        detail.IdResult = Extension.ToInt16(AuditResults.NotOk);
                    }
                    else
                    {
                        detail.IdResult = Extension.ToInt16(AuditResults.NotOk);
                    }
                }
                else
                {
                    detail.IdResult = Extension.ToInt16(AuditResults.Ok);
                }

                detail.DsComment = MemAuditDetail.DsComment;
                // Rows that were seeded as not Valid become valid once audited, so Check then
                // counts them.
                detail.Valid = true;

                if (flAdd)
                {
                    CurrentAudit.AuditDetails.Add(detail);
                }

                BindAuditDetails();
            }

            // Runs on every path, including the rejected one, so the next scan starts from an
            // empty box and no selection.
            txtBarcode.Text = string.Empty;
            SelectedDetailIndex = null;
        }

        /// <summary>
        /// Opens the detail screen for the selected row. Rows with a final status cannot be
        /// reopened, and off-route rows are skipped without a message.
        /// </summary>
        void RetrieveAuditDetail()
        {
            MemAuditDetail.Clear();

            if (SelectedDetailIndex != null)
            {
                AuditDetail detail = CurrentAudit.AuditDetails[SelectedDetailIndex.Value];

                // These problems, like the Lost result, are treated as final for a row.
                List<short> problems =  new List<short> {Extension.ToInt16(AuditProblems.Swap), Extension.ToInt16(AuditProblems.Converted),
                                                        Extension.ToInt16(AuditProblems.Found), Extension.ToInt16(AuditProblems.NotMerch)};

                if (((detail.IdResult != null) && (detail.IdResult.Value == Extension.ToInt16(AuditResults.Lost))) || 
                    ((detail.IdProblem != null) && (problems.Contains(detail.IdProblem.Value))))
                {
                    MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_WASAUDITED, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                    return;
                }

                if (!detail.FlOffRoute)
                {
                    // An audited row is passed whole for editing, while an unaudited row passes
                    // only its IdMem. SelectedDetailIndex stays set in both cases for
                    // AddAuditDetail.
                    if (detail.IdResult != null)
                    {
                        MemAuditDetail.IsRetrieveAudit = true;
                        MemAuditDetail.RetrievedAuditDetail = detail;
                    }
                    else
                    {
                        MemAuditDetail.IdMem = detail.IdMem;
                    }
                    StartActivityForResult(new Android.Content.Intent(this, typeof(MemAuditDetail)), 1);
                } 
            }
        }

        void ClearAuditDetail()
        {
            MemAuditDetail.Clear();
            if  (SelectedDetailIndex != null)
            {
                IsDirty = true;

                AuditDetail detail = CurrentAudit.AuditDetails[SelectedDetailIndex.Value];
                // The selection is consumed before the branches, so it is cleared even for an
                // off-route row, which is otherwise left untouched.
                SelectedDetailIndex = null;
                if (!detail.FlOffRoute)
                {
                    // Rows without an IdMem were added by hand and are removed. Inventory rows are
                    // only reset to unaudited.
                    if (detail.IdMem == null)
                    {
                        detail.Valid = false;
                        CurrentAudit.AuditDetails.Remove(detail);
                    }
                    else
                    {
                        detail.IdResult = null;
                        detail.IdProblem = null;
                        detail.MtRemark = null;
                        detail.DsBarcodeActual = string.Empty;
                        detail.DsSerialActual = string.Empty;
                        detail.IdLogoTypeActual = null;
                        detail.IdModelActual = null;
                    }
                    BindAuditDetails();
                }                
            }
        }

        void MarkAsLost()
        {
            MemAuditDetail.Clear();

            // Relies on a long press having set SelectedDetailIndex before the menu opened, since
            // .Value throws on null.
            AuditDetail detail = CurrentAudit.AuditDetails[SelectedDetailIndex.Value];

            if (!detail.FlOffRoute)
            {
                // Only a valid, unaudited row becomes Lost. An audited row gets a notice, and an
                // invalid row is left unchanged.
                if (detail.Valid)
                {
                    if (detail.IdResult != null)
                    {
                        MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_WASAUDITED, Resource.String.DIALOG_CONFIRMATION_TITLE1);
                    } else
                    {
                        detail.IdResult = Extension.ToInt16(AuditResults.Lost);
                    }
                } 
                   
                BindAuditDetails();

                // For an off-route row the index stays set until the next action resets it.
                SelectedDetailIndex = null;
            }
        }

        bool Check()
        {
            List<string> info = new List<string>();

            // Both rules apply only to valid rows. An unaudited valid row blocks saving, and so
            // does having no valid rows at all.
            if (CurrentAudit.AuditDetails.Any(e => e.Valid && e.IdResult == null))
            {
                info.Add(Resources.GetString(Resource.String.AUDIT_INFO_MEMNOTFULLYAUDITED));
            }

            if (!CurrentAudit.AuditDetails.Any(e => e.Valid))
            {
                info.Add(Resources.GetString(Resource.String.AUDIT_INFO_NODETAILS));
            }

            // All failed rules are shown in one notice, one message per line.
            if (info.Any())
            {
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", info), Resource.String.DIALOG_CONFIRMATION_TITLE1);
                return false;
            }
            else
            {
                return true;
            }
        }

        void Save()
        {
            
            // The trimmed comment goes through SafeText with a limit of 100. The audit time uses
            // the device's local clock.
            CurrentAudit.DsComment = MobileLibrary.Utils.SafeText(txtComment.Text.Trim(), 100);

            CurrentAudit.DtAudit = DateTime.Now;

            // FlSent is set to false on every save, which undoes a previous cancel that set it to
            // true.
            CurrentAudit.FlSent = false;

            if (Functions.AuditSave(CurrentAudit))
            {
                IsDirty = false;

                MobileLibrary.Utils.NotificationShow(this, Resource.String.AUDIT_INFO_SAVED, Resource.String.DIALOG_CONFIRMATION_TITLE, delegate
                {
                    Finish();
                });
            }
            else
            {
                // On failure the screen stays open and every message in CurrentAudit.Errors is
                // shown, one per line.
                MobileLibrary.Utils.NotificationShow(this, string.Join("\n", CurrentAudit.Errors), Resource.String.DIALOG_ERROR_RECONNECT);
            }
            
            this.LoadingHide();
        }

        #endregion

    }
}
