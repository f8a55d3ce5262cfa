/*
 * Shows the app's main menu as a grid of eleven process tiles and opens the screen for whichever
 * tile is tapped. OnCreate sets up the window and layout. StartUp then hooks the grid's click
 * handler and runs StartUpTask, which, for an agent id above zero, restores an unfinished visit
 * into the shared UIFacade state in the background. OnResume and the task's callback both call
 * CreateAndBindGridItems, which turns tiles on or off from UIFacade.DbJustCreated and
 * UIFacade.VisitDetail and tells the adapter to redraw. A tap shows a loading indicator, maps the
 * tile's id to a ProcessTypes member and starts the matching activity, and the StartNewActivity
 * helpers hide the indicator again.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MobileLibrary;
using CUS;
using iSalesDroid.Adapters;

namespace iSalesDroid
{
    /// <summary>
    /// Activity Main
    /// </summary>
    [Activity(Label = "iSalesDroid", WindowSoftInputMode = SoftInput.StateAlwaysHidden, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class Main : Activity
    {
        /// <summary>
        /// Created on the first read of GridAdapter over ItemList and kept bound to the grid, so
        /// CreateAndBindGridItems edits the items in place and then calls NotifyDataSetChanged
        /// rather than rebinding.
        /// </summary>
        private MainAdapter _gridAdapter;

        /// <summary>
        /// Built once by ItemList with every tile active; later changes only flip FlActive and
        /// DsItem on these same objects.
        /// </summary>
        private List<GenericDataItem> _itemList;

        private GridView _gridMain;

        private MainAdapter GridAdapter
        {
            get
            {
                if (_gridAdapter == null)
                {
                    _gridAdapter = new MainAdapter(this, ItemList);
                }

                return _gridAdapter;
            }
        }

        /// <summary>
        /// Holds one tile per ProcessTypes member, in the enum's declaration order, each carrying
        /// the member's ToInt32 value as its id, a label string, a decoded icon and an active flag
        /// of true. CreateAndBindGridItems indexes this list with ProcessTypes.X.ToInt32(), the
        /// same value each tile gets as its id, so tiles must stay in enum order for that index to
        /// reach the intended tile.
        /// </summary>
        private List<GenericDataItem> ItemList
        {
            get
            {
                if (_itemList == null)
                {
                    _itemList = new List<GenericDataItem>()
                    {
                        new GenericDataItem(ProcessTypes.Visit.ToInt32(),
                            Resources.GetString(Resource.String.Visit),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Visit),
                            true),
                        new GenericDataItem(ProcessTypes.CustomerInventory.ToInt32(),
                            Resources.GetString(Resource.String.CustomerInventory),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_CustomerInventory),
                            true),
                        new GenericDataItem(ProcessTypes.Order.ToInt32(),
                            Resources.GetString(Resource.String.Order),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Order),
                            true),
                        new GenericDataItem(ProcessTypes.Survey.ToInt32(),
                            Resources.GetString(Resource.String.Survey),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Survey),
                            true),
                        new GenericDataItem(ProcessTypes.CustomerInfo.ToInt32(),
                            Resources.GetString(Resource.String.CustomerInfo),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_CustomerInfo),
                            true),
                        new GenericDataItem(ProcessTypes.MemOrder.ToInt32(),
                            Resources.GetString(Resource.String.MemOrder),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_MemOrder),
                            true),
                        new GenericDataItem(ProcessTypes.MemAudit.ToInt32(),
                            Resources.GetString(Resource.String.MemAudit),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_MemAudit),
                            true),
                        new GenericDataItem(ProcessTypes.Reports.ToInt32(),
                            Resources.GetString(Resource.String.Reports),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Reports),
                            true),
                        new GenericDataItem(ProcessTypes.Messages.ToInt32(),
                            Resources.GetString(Resource.String.Messages),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Message),
                            true),
                        new GenericDataItem(ProcessTypes.Sync.ToInt32(),
                            Resources.GetString(Resource.String.Sync),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Sync),
                            true),
                        new GenericDataItem(ProcessTypes.Settings.ToInt32(),
                            Resources.GetString(Resource.String.Settings),
                            BitmapFactory.DecodeResource(Resources, Resource.Drawable.ISales_Settings),
                            true),
                    };
                }

                return _itemList;
            }
        }

        /// <summary>
        /// Finds the grid in the current layout and attaches GridAdapter on first read, so it must
        /// not be read before SetContentView has run in OnCreate; StartUp is its first reader.
        /// </summary>
        private GridView GridMain
        {
            get
            {
                if (_gridMain == null)
                {
                    _gridMain = FindViewById<GridView>(Resource.Id.GrdMain);
                    _gridMain.Adapter = GridAdapter;
                }

                return _gridMain;
            }
        }

        /// <summary>
        /// Process types
        /// </summary>
        public enum ProcessTypes
        {
            /// <summary>
            /// Visit
            /// </summary>
            Visit,
            /// <summary>
            /// CustomerInventory
            /// </summary>
            CustomerInventory,
            /// <summary>
            /// Order
            /// </summary>
            Order,
            /// <summary>
            /// Survey
            /// </summary>
            Survey,
            /// <summary>
            /// CustomerInfo
            /// </summary>
            CustomerInfo,
            /// <summary>
            /// MemOrder
            /// </summary>
            MemOrder,
            /// <summary>
            /// MemAudit
            /// </summary>
            MemAudit,
            /// <summary>
            /// Reports
            /// </summary>
            Reports,
            /// <summary>
            /// Messages
            /// </summary>
            Messages,
            /// <summary>
            /// Sync
            /// </summary>
            Sync,
            /// <summary>
            /// Settings
            /// </summary>
            Settings
        }

        /// <summary>
        /// StartUpTask
        /// </summary>
        class StartUpTask : AsyncTask<Context, int, bool>
        {
            /// <summary>
            /// Activity over which the loading indicator is shown in OnPreExecute.
            /// </summary>
            private Activity Context { get; set; }

            /// <summary>
            /// Run on the UI thread in OnPostExecute after the indicator is hidden; may be null.
            /// </summary>
            private System.Action callBack { get; set; }

            public StartUpTask(Activity _context, System.Action _callBack)
            {
                Context = _context;
                callBack = _callBack;
            }

            #region RunInBackground

            /// <summary>
            /// RunInBackground
            /// </summary>
            protected override bool RunInBackground(params Context[] @params)
            {
                // Runs on a background thread between OnPreExecute and OnPostExecute. With an
                // agent id of zero or less nothing is read and the UIFacade visit fields keep
                // whatever they held. The result is true on every path.
                if (Utils.SfaAgentId > 0)
                {
                    UIFacade.VisitDetail = HHT.VisitDetail.RetrieveUnfinishedVisit();

                    // A visit is restored only when the unfinished detail has both its own id and
                    // a visit id. Otherwise UIFacade.Visit and UIFacade.VisitDetail are both
                    // replaced with instances from GetInstance(null).
                    if (UIFacade.VisitDetail.IdVisitDetail.HasValue && UIFacade.VisitDetail.IdVisit.HasValue)
                    {
                        // Reopens the visit by clearing its end time and saving. It then reads the
                        // visit again, so UIFacade.Visit holds the instance loaded after the save,
                        // not the one just edited.
                        UIFacade.Visit = Visit.GetInstance(UIFacade.VisitDetail.IdVisit);
                        UIFacade.Visit.DtVisitEnd = null;
                        UIFacade.Visit.Save();
                        UIFacade.Visit = Visit.GetInstance(UIFacade.VisitDetail.IdVisit);

                        // Caches the selected customer's surveys, restricted products, chain
                        // codes, last stock data, inventory count and favorites on UIFacade, where
                        // code outside this task reads them.
                        UIFacade.CustomerSurveys = UIFacade.Visit.SelectedCustomer.Surveys;

                        UIFacade.CustomerRestrictedProductIDs = UIFacade.Visit.SelectedCustomer.RestrictedProductIDs;

                        UIFacade.CustomerChainStoreCodes = UIFacade.Visit.SelectedCustomer.ChainStoreCodes;

                        UIFacade.CustomerStockInformation = HHT.CustomerVisitStatistics.LastStockInformation(UIFacade.Visit.IdCustomer.Value);

                        UIFacade.CurrentInventoryCounting = STO.CustomerBalance.RetrieveByCustomer(UIFacade.Visit.IdCustomer.GetValueOrDefault());

                        UIFacade.CustomerFavoriteProducts = UIFacade.Visit.SelectedCustomer.FavoriteProducts;
                    }
                    else
                    {
                        UIFacade.Visit = Visit.GetInstance(null);
                        UIFacade.VisitDetail = HHT.VisitDetail.GetInstance(null);
                    }
                }

                return true;
            }
            #endregion

            #region OnPreExecute & OnPostExecute
            /// <summary>
            /// Runs on the UI thread before RunInBackground, so the loading indicator stays up for
            /// the whole restore.
            /// </summary>
            protected override void OnPreExecute()
            {
                base.OnPreExecute();
                Utils.LoadingShow(Context, Resource.String.Loading);
            }

            /// <summary>
            /// Runs on the UI thread after RunInBackground. The indicator is hidden before the
            /// callback, which is where StartUp updates the grid.
            /// </summary>
            protected override void OnPostExecute(bool result)
            {
                base.OnPostExecute(result);
                Utils.LoadingHide();

                if (callBack != null)
                {
                    callBack();
                }
            }
            #endregion
        }

        /// <summary>
        /// OnCreate
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Window features must be requested before SetContentView, because Android rejects the
            // request once content is set. The left icon set below depends on this feature.
            RequestWindowFeature(WindowFeatures.LeftIcon);

            OverridePendingTransition(Resource.Drawable.slide_in_top, Resource.Drawable.slide_out_top);

            SetContentView(Resource.Layout.Main);

            //Set title
            Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.isales_icon_color);

            // Comes after SetContentView because StartUp reads GridMain, which looks the grid up
            // in the layout just set.
            StartUp();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Also runs on first start, possibly before StartUpTask has finished, so the grid
            // first shows whatever UIFacade holds at that moment. It also refreshes the tiles on
            // return from any screen opened from the grid.
            CreateAndBindGridItems();
        }

        #region OnBackPressed
        /// <summary>
        /// OnBackPressed
        /// </summary>
        public override void OnBackPressed()
        {
            // Nothing happens unless the user confirms. On confirm the base handler finishes the
            // activity and then ExitApplication is called.
            this.ConfirmShow(Resource.String.Exit, () =>
            {
                base.OnBackPressed();
                this.ExitApplication();
            });
        }
        #endregion

        #region GrdMain ItemClick
        /// <summary>
        /// Grid menu principal
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdMain_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The indicator is hidden by whichever StartNewActivity helper runs, or by the cancel
            // branch of the Order prompt.
            this.LoadingShow(Resource.String.Loading);

            // Converts the adapter-supplied item id back to the ProcessTypes member, matching the
            // id each tile was given in ItemList.
            ProcessTypes processType = e.Id.ObjectToEnum<ProcessTypes>();

            switch (processType)
            {
                #region Visitas
                case ProcessTypes.Visit:
                    // A visit in progress leads to the finalize screen, started for a result with
                    // request code 5; otherwise the customer search screen opens so a visit can be
                    // started.
                    if (UIFacade.VisitDetail.Continues)
                    {
                        StartNewActivityForResult<VisitFinalize>(5);
                    }
                    else
                    {
                        StartNewActivity<CustomerSearch>();
                    }
                    break;
                #endregion   

                #region Estoque do cliente
                case ProcessTypes.CustomerInventory:
                    StartNewActivity<CustomerInventory>();
                    break;
                #endregion

                #region Pedido
                case ProcessTypes.Order:
                    int customerId = UIFacade.Visit.IdCustomer.Value;

                    // If the customer's inventory has not been counted, the user is asked first.
                    // Declining only hides the loading indicator, and accepting opens the order
                    // screen anyway.
                    if (STO.CustomerBalance.IsCustomerInventoryCounted(customerId))
                    {
                        StartNewActivity<Order.Order>();
                    }
                    else
                    {
                        this.ConfirmShow(Resource.String.NecessaryCountInventory, () =>
                        {
                            StartNewActivity<Order.Order>();
                        },
                        () =>
                        {
                            this.LoadingHide();
                        });

                    }
                    break;
                #endregion

                #region Promoções
                case ProcessTypes.Survey:
                    StartNewActivity<Survey.SurveyList>();
                    break;
                #endregion

                #region Informações do cliente

                case ProcessTypes.CustomerInfo:
                    // Passes the customer id as the int extra "IdCustomer"; when the visit has no
                    // customer, the value passed is 0.
                    StartNewActivity<Customer.Info>("IdCustomer", UIFacade.Visit.IdCustomer.GetValueOrDefault());
                    break;
                #endregion

                #region Ordem de memorização

                case ProcessTypes.MemOrder:
                    StartNewActivity<MemOrder>();
                    break;
                #endregion

                #region Auditoria de memorização

                case ProcessTypes.MemAudit:
                    StartNewActivity<MemAudit>();
                    break;
                #endregion

                #region Relatórios
                case ProcessTypes.Reports:
                    StartNewActivity<Reports>();
                    break;
                #endregion

                #region Mensagens
                case ProcessTypes.Messages:
                    StartNewActivity<Messages>();
                    break;
                #endregion

                #region Sincronismo
                case ProcessTypes.Sync:
                    StartNewActivity<Sync>();
                    break;
                #endregion

                #region Ajustes
                case ProcessTypes.Settings:
                    StartNewActivity<Settings>();
                    break;
                #endregion
            }
        }
        #endregion

        #region StartUp
        /// <summary>
        /// StartUp
        /// </summary>
        private void StartUp()
        {
            GridMain.ItemClick += new System.EventHandler<AdapterView.ItemClickEventArgs>(GrdMain_ItemClick);

            // The callback runs on the UI thread after the background restore. Execute passes this
            // activity as the task parameter, which RunInBackground does not read.
            new StartUpTask(this, () =>
            {
                // Rebinds and notifies only when a visit was restored. Otherwise the state set in
                // OnResume stays. With no agent id the task leaves VisitDetail unset, as in
                // CreateAndBindGridItems.
                if (UIFacade.VisitDetail != null && UIFacade.VisitDetail.IdVisitDetail.HasValue && UIFacade.VisitDetail.IdVisit.HasValue)
                {
                    CreateAndBindGridItems();

                    this.NotificationShow(string.Format(Resources.GetString(Resource.String.NotificationVisitLoaded), UIFacade.Visit.SelectedCustomer.DsTitle), Resource.String.Info);
                }
            }).Execute(this);
        }
        #endregion

        #region CreateAndBindGridItems
        /// <summary>
        /// Prepara a lista para ser apresentada no GridView
        /// </summary>
        private void CreateAndBindGridItems()
        {
            // A freshly created database disables nine tiles, so only Sync and Settings stay
            // usable. Those two are never changed here and keep the active flag they were built
            // with.
            if (UIFacade.DbJustCreated)
            {
                ItemList[ProcessTypes.Visit.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.CustomerInventory.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.Order.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.Survey.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.CustomerInfo.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.MemOrder.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.MemAudit.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.Reports.ToInt32()].FlActive = false;
                ItemList[ProcessTypes.Messages.ToInt32()].FlActive = false;
            }
            else
            {
                // A null VisitDetail counts as no visit in progress. Example: when Continues is
                // true, all eleven tiles are active and Visit is relabelled ContinueVisit. When it
                // is false, only Visit, Reports, Sync and Settings are active and the Visit label
                // is restored.
                if (UIFacade.VisitDetail != null && UIFacade.VisitDetail.Continues)
                {
                    ItemList[ProcessTypes.Visit.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.Visit.ToInt32()].DsItem = Resources.GetString(Resource.String.ContinueVisit);
                    ItemList[ProcessTypes.CustomerInventory.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.Order.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.Survey.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.CustomerInfo.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.MemOrder.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.MemAudit.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.Messages.ToInt32()].FlActive = true;
                }
                else
                {
                    ItemList[ProcessTypes.Visit.ToInt32()].FlActive = true;
                    ItemList[ProcessTypes.Visit.ToInt32()].DsItem = Resources.GetString(Resource.String.Visit);
                    ItemList[ProcessTypes.CustomerInventory.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.Order.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.Survey.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.CustomerInfo.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.MemOrder.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.MemAudit.ToInt32()].FlActive = false;
                    ItemList[ProcessTypes.Messages.ToInt32()].FlActive = false;
                }

                // Reports is enabled whenever the database is not new, with or without a visit.
                ItemList[ProcessTypes.Reports.ToInt32()].FlActive = true;
            }

            // Redraws the grid from the edited items. The adapter still holds the same list, so no
            // new adapter is needed.
            GridAdapter.NotifyDataSetChanged();
        }
        #endregion

        #region StartNewActivity
        /// <summary>
        /// StartNewActivity
        /// </summary>
        private void StartNewActivity<T>() where T : class
        {
            // The loading indicator shown by GrdMain_ItemClick is hidden inside the queued action,
            // right after the activity is started.
            this.InvoikeInQueue((t) =>
            {
                StartActivity(new Intent(this, typeof(T)));
                this.LoadingHide();
            });
        }

        /// <summary>
        /// Same as the overload above, plus one int extra under the given name; CustomerInfo uses
        /// it for the customer id.
        /// </summary>
        private void StartNewActivity<T>(string name, int value) where T : class
        {
            this.InvoikeInQueue((t) =>
            {
                StartActivity(new Intent(this, typeof(T)).PutExtra(name, value));
                this.LoadingHide();
            });
        }

        /// <summary>
        /// Starts T with requestCode so its result comes back to this activity; GrdMain_ItemClick
        /// uses it with 5 for VisitFinalize.
        /// </summary>
        private void StartNewActivityForResult<T>(int requestCode) where T : class
        {
            this.InvoikeInQueue((t) =>
            {
                StartActivityForResult(new Intent(this, typeof(T)), requestCode);
                this.LoadingHide();
            });
        }
        #endregion StartNewActivity
    }
}
