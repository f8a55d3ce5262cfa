/*
 * Shows an end-of-visit summary for the current Visit's selected customer and finalizes the visit
 * when the button is tapped. OnCreate loads the layout and wires the list click and the button,
 * then StartUp builds DataList and binds it through FinalizeAdapter. DataList holds customer
 * details, time worked, the SKU line count and customer statistics, plus a no-sales-reason row for
 * started visits with zero order and invoice amounts. Tapping that row opens a single-select
 * dialog whose choice is written into the row and into SelectedReasonID, which Save passes to
 * CUS.Functions.VisitFinalize. The POS/survey check can disable the button, and the GPS prompt
 * runs only if it stays enabled.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MobileLibrary;
using static MobileLibrary.UIFacade;

using iSalesDroid.Adapters;

namespace iSalesDroid
{
    [Activity(Label = "Visit Finalize", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class VisitFinalize : Activity
    {
        #region Fields
        private ListView _lvwMain;
        private Button _btnVisit;

        private NavigationEntry _noSalesReasonItem;
        private List<CUS.NosalesReason> _noSalesReasons;
        #endregion

        #region Properties
        /// <summary>
        /// Looked up on first use and cached; this is only valid after SetContentView has loaded
        /// the layout, so OnCreate sets the content before touching it.
        /// </summary>
        private ListView lvwMain
        {
            get
            {
                if (_lvwMain == null){_lvwMain = FindViewById<ListView>(Resource.Id.lvwMain);}

                return _lvwMain;
            }
        }
        private Button btnVisit
        {
            get
            {
                if (_btnVisit == null){_btnVisit = FindViewById<Button>(Resource.Id.btnVisit);}

                return _btnVisit;
            }
        }

        private List<NavigationEntry> DataList { get; set; }
        private NavigationAdapter FinalizeAdapter { get; set; }

        /// <summary>
        /// Finds the row with IdEntry 1 on first use; First throws if no such row exists, but it is
        /// only read from the click handler, which returns unless the tapped row has IdEntry 1.
        /// </summary>
        private NavigationEntry NoSalesReasonItem
        {
            get
            {
                if (_noSalesReasonItem == null)
                {
                    _noSalesReasonItem = DataList.Where(e => e.IdEntry == 1).First();
                }

                return _noSalesReasonItem;
            }
        }
        /// <summary>
        /// Fetched once per activity instance and reused for both the dialog labels and the
        /// index-to-ID lookup, so both see the same order.
        /// </summary>
        private List<CUS.NosalesReason> NoSalesReasons
        {
            get
            {
                if (_noSalesReasons == null) { _noSalesReasons = CUS.NosalesReason.RetrieveAll(true); }

                return _noSalesReasons;
            }
        }
        /// <summary>
        /// Null means no reason is chosen; Save passes it unchanged to VisitFinalize.
        /// </summary>
        public int? SelectedReasonID { get; set; }
        #endregion

        #region Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = Resources.GetString(Resource.String.finalize_action);

            SetContentView(Resource.Layout.VisitFinalize);

            lvwMain.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(lvwMain_ItemClick);
            btnVisit.Text = Resources.GetString(Resource.String.visit_finalize);
            btnVisit.Click += (sender, e) => { Save(); };

            // StartUp runs after the layout and handlers are in place because it reads lvwMain and
            // may disable btnVisit.
            StartUp();
        }
        
        private void lvwMain_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Ignores taps outside the list and on every row except the no-sales-reason row
            // (IdEntry 1), including separators and detail rows.
            if (e.Position < 0 || e.Position >= DataList.Count || DataList[e.Position].IdEntry != 1) { return; }

            Utils.SingleSelectDialogShow(this, 
                Resources.GetString(Resource.String.sel_no_sales_reason), 
                NoSalesReasons.Select(k => k.DsNosalesReason).ToList(), 
                SelectedReasonID.GetValueOrDefault(), 
                (index)=> 
                { 
                    // Entry 0 clears the selection: its text is still shown in the row, but
                    // SelectedReasonID becomes null; choosing index 2 instead stores
                    // NoSalesReasons[2].IdNoSalesReason.
                    NoSalesReasonItem.DsEntryInfo = NoSalesReasons[index].DsNosalesReason;
                    if (index == 0) 
                        SelectedReasonID = null; 
                    else
                        SelectedReasonID = NoSalesReasons[index].IdNoSalesReason;

                    // The row object was changed in place, so the adapter must be told to redraw
                    // it.
                    FinalizeAdapter.NotifyDataSetChanged();
                });
        }

        private void StartUp()
        {
            // Days are dropped, so a visit from 09:15:30 to 11:02:07 shows "01:46:37", and 26h05m
            // shows "02:05:00". A visit without a start time shows "00:00:00".
            var now = DateTime.Now; var tsDiff = now - Visit.DtVisitStart.GetValueOrDefault(now); var timeDiff = tsDiff.Hours.ToString().PadLeft(2,'0') + ":" + tsDiff.Minutes.ToString().PadLeft(2,'0') + ":" + tsDiff.Seconds.ToString().PadLeft(2,'0');
            // Stays "0" when the order amount is zero; otherwise it is the distinct SKU count in
            // order details for the visit's customer.
            var skuLines = "0"; if (Visit.MtOrder != 0m) { skuLines = ORD.OrderDetail.RetrieveDistinctSKUs(Visit.IdCustomer.Value).ToString(); }

            // Fixed rows come first: four customer details, a separator, then time worked and SKU
            // lines.
            DataList = new List<NavigationEntry>
            {
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.id), DsEntryInfo = Visit.SelectedCustomer.IdCustomer.Value.ToString()},
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.title), DsEntryInfo = Visit.SelectedCustomer.DsTitle},
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.signboard), DsEntryInfo = Visit.SelectedCustomer.DsSignboard},
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.channel), DsEntryInfo = Visit.SelectedCustomer.DsChannel},

                new NavigationEntry{IdItemType = ItemType.Seperator},
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.total_time_worked), DsEntryInfo = timeDiff},
                new NavigationEntry{DsEntry = Resources.GetString(Resource.String.number_of_sku_lines), DsEntryInfo = skuLines},
            };

            // Each statistics key/value pair becomes a row under its own separator; with no
            // statistics, neither the separator nor any rows are added.
            var cStats = CUS.Customer.RetrieveStatistics();
            if (cStats.Any())
            {
                DataList.Add(new NavigationEntry{ IdItemType = ItemType.Seperator });                
                foreach (var s in cStats)
                {
                    DataList.Add(new NavigationEntry { DsEntry = s.Key, DsEntryInfo = s.Value });
                }
            }

            #region DO WE NEED TO SPECIFY A REASON?
            // The reason row is offered only when nothing was ordered or invoiced and the visit
            // has a start time; its IdEntry 1 is what the click handler and NoSalesReasonItem look
            // for.
            if (Visit.MtOrder == 0m && Visit.MtSalesInvoice == 0m)
            {
                if (Visit.DtVisitStart.HasValue)
                {
                    DataList.Add(new NavigationEntry{IdItemType = ItemType.Seperator});                
                    DataList.Add(new NavigationEntry{IdEntry = 1, DsEntry = Resources.GetString(Resource.String.sel_no_sales_reason), DsEntryInfo = string.Empty, IdItemType = ItemType.Navigation});
                }
            }
            #endregion

            // The adapter is kept in a property so the dialog callback can refresh it.
            FinalizeAdapter = new NavigationAdapter(this, DataList);
            lvwMain.Adapter = FinalizeAdapter;

            CheckPosAndSurvey();
            // CheckPosAndSurvey sets btnVisit.Enabled, so the GPS prompt appears only when
            // finalizing is still allowed.
            if (btnVisit.Enabled) { CheckGpsCoordinates(); }
        }
        
        private void Save()
        {
            // Shows a loading indicator, then runs the finalize call through InvoikeInQueue; the
            // indicator is hidden before the result is handled in both outcomes.
            this.LoadingShow(Resource.String.loading);
            
            this.InvoikeInQueue((t) =>
            {
                var saveResult = CUS.Functions.VisitFinalize(SelectedReasonID);
                
                this.LoadingHide();

                // A true Value closes the screen; otherwise the error text is shown and the user
                // stays here.
                if (saveResult.Value) { Finish(); }
                else
                {
                    Utils.NotificationShow(this, saveResult.GetErrorText(), Resource.String.app_name);
                }
            });    
        }

        private void CheckPosAndSurvey()
        {
            //	================================================================================	
            //	CHECK FOR POS / SURVEY
            //	================================================================================
            //	Control os POS and Survey to check if it is required to ask the user if he
            //	still wants to finalize the visit
            //	================================================================================

            var reason = new List<string>();

            // Any survey attached to the customer adds the survey message.
            if (Visit.SelectedCustomer.Surveys.Any()) { reason.Add(Resources.GetString(Resource.String.visit_no_survey)); }
            // The POS message needs three things: POS is mandatory, no audit was found, and at
            // least one inventory record has an IdRoute other than 9.
            if (Visit.SelectedCustomer.FlPosMandatory && !Visit.SelectedCustomer.FlMemAuditFound)
            {
                var msr = MEM.CustomerInventory.RetrieveAll(Visit.IdCustomer.GetValueOrDefault());
                if (msr.Any(k => k.IdRoute != 9)) { reason.Add(Resources.GetString(Resource.String.visit_no_pos)); }
            }

            // With both problems the user sees two lines joined by a newline, and the finalize
            // button is disabled below.
            if (reason.Any()) { Utils.NotificationShow(this, string.Join("\n", reason), Resource.String.app_name); }

            btnVisit.Enabled = !reason.Any();
        }

        private void CheckGpsCoordinates()
        {
            //	================================================================================	
            //	WARN IF NO GPS COORDS WERE FOUND
            //	================================================================================
            //	Control if GPS is enabled and if THE SELECTED CUSTOMER HAS coords
            //	================================================================================
            var flgGPSEnabled = APP.Parameter.GetInstance("FL_GPS_ENABLED");
            // The check runs only when the FL_GPS_ENABLED parameter has a value that converts to
            // true.
            if (flgGPSEnabled.MtValue.HasValue && flgGPSEnabled.MtValue.ToBoolean())
            {
                // A missing latitude or longitude triggers a confirmation, and confirming opens
                // the CustomerGPS activity.
                if (Visit.SelectedCustomer.MtLatitude == null || Visit.SelectedCustomer.MtLongitude == null)
                {
                    Utils.ConfirmShow(this, Resource.String.finalize_without_gps, Resource.String.app_title, () =>
                        {
                            StartActivity(new Intent(this, typeof(CustomerGPS)));
                        });
                }
            }
        }
        #endregion
    }
}
