/*
 * Runs data synchronisation with the agent web service: download replaces local data with the
 * server's, upload sends local transactions and shows how many of each kind succeeded or failed.
 * The start button checks connectivity and disables the controls. It then queues DownloadThread or
 * UploadThread through InvoikeInQueue. Each of these ends by re-enabling the controls and clearing
 * DataProcessing, which blocks the back button while set. Progress is a stack of log rows in
 * ListData, newest first, added only through AddInformationLog. Processor events advance the top
 * row. After an upload, the server's result lines are counted per record tag into SentListData and
 * shown in a second list instead of the log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using TRN;
using CUS;
using MobileLibrary;
using iSalesDroid.Adapters;
using MobileLibrary.AgentSyncService;
using APP;

namespace iSalesDroid
{
	[Android.App.Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode=SoftInput.StateHidden | SoftInput.AdjustPan)]
	public class Sync : Android.App.Activity
	{
		private Button btnStartProcess { get; set;}
		private TextView txtServerUrl { get; set;}
		private RadioButton rbDownload { get; set;}
		private RadioButton rbUpload { get; set;}
		private LinearLayout llContainer { get; set;}
		private RelativeLayout rlServerUrl { get; set;}
		private ListView lvwMain { get; set;}
		private ListView lvwSyncResult { get; set;}
		
		private Parameter _webServiceUrl;
		/// <summary>
		/// Loaded once from the WEB_SERVICE_URL parameter; the server-address dialog edits and
		/// saves this same instance.
		/// </summary>
		private Parameter WebServiceUrl {
			get {
				_webServiceUrl = _webServiceUrl ?? Parameter.GetInstance("WEB_SERVICE_URL");
				return _webServiceUrl;
			}
			set {
				_webServiceUrl = value;
			}
		}

		private DataProcessor _downloadProcessor;
		private DataProcessor DownloadProcessor {
			get {
				_downloadProcessor = _downloadProcessor ?? new DataProcessor();
				return _downloadProcessor;
			}
		}

		private DataProcessor _uploadProcessor;			
		/// <summary>
		/// Created on first upload with this activity as BaseContext; both processors live as long
		/// as the activity, so handlers added to them remain attached.
		/// </summary>
		private DataProcessor UploadProcessor {
			get {
				_uploadProcessor = _uploadProcessor ?? new DataProcessor {
					BaseContext = this
				};
				return _uploadProcessor;
			}
		}

		private bool DataSentWithErrors { get; set; }
		/// <summary>
		/// True from the button click until the end of a download or upload run; OnBackPressed
		/// reads it.
		/// </summary>
		private bool DataProcessing { get; set; }
		/// <summary>
		/// Starts true on each download run and is cleared by any receive, processing or exception
		/// error; refreshing the cache and finishing depend on it.
		/// </summary>
		private bool TransactionOk { get; set; }
		private List<string> ErrorList { get; set; }
		private MobileLibrary.AgentSyncService.SenderResponse SendResult { get; set; }
		private SyncAdapter ListAdapter { get; set; }
		private SyncSentListAdapter SentListAdapter { get; set; }
		private List<SyncEntry> ListData { get; set; }
		private List<SyncSentListEntry> SentListData { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			
			RequestWindowFeature(WindowFeatures.LeftIcon);
			SetContentView(Resource.Layout.Sync);
			Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.EltatiaLogo);
			StartUp();
		}

		public override void OnBackPressed()
		{
			// Leaving the screen is refused while a transfer is running.
			if(DataProcessing) {
				Utils.NotificationShow(this, Resource.String.Sync_OngoingProcess, Resource.String.Warning);
			} else {
				base.OnBackPressed();
			}
		}

		private void StartUp()
		{
			Title = this.Resources.GetString(Resource.String.DataTransaction);
			DataProcessing = false;
			llContainer = FindViewById<LinearLayout>(Resource.Id.llContainer);
			rlServerUrl = FindViewById<RelativeLayout>(Resource.Id.rlServerUrl);
			
			rlServerUrl.Click += (sender, e) => {
				Utils.TextViewDialogShow(this, Resources.GetString(Resource.String.ServerAddressInDetail), txtServerUrl.Text, Android.Text.InputTypes.TextVariationUri, 
					(text) => {
						WebServiceUrl.DsValue = text;
						if(!WebServiceUrl.Save()) {
							Utils.NotificationShow(this, String.Join("\n", WebServiceUrl.Errors), Resource.String.Common_Error);
						} else {
							txtServerUrl.Text = WebServiceUrl.DsValue;
						}
					});
			};
			
			lvwMain = FindViewById<ListView>(Resource.Id.lvwMain);
			lvwSyncResult = FindViewById<ListView>(Resource.Id.lvwSyncResult);
			
			lvwSyncResult.ItemClick += (s, e) => {
				// Only rows with failures react, showing the joined error text stored for that
				// row.
				if(SentListData[e.Position].MtFail != 0) {
					Utils.NotificationShow(this, Resource.String.Common_Error, SentListData[e.Position].DsError);
				}
			};
			
			rbDownload = FindViewById<RadioButton>(Resource.Id.rbDownload);
			rbUpload = FindViewById<RadioButton>(Resource.Id.rbUpload);
			
			btnStartProcess = FindViewById<Button>(Resource.Id.btnStartProcess);
			
			// Synchronization starts when button clicked
			btnStartProcess.Click += (sender, e) => {
				// Without a connection nothing is changed and the controls stay enabled.
				if(!Utils.CheckInternetConnection(this)) {
					Utils.NotificationShow(this, Resource.String.Common_NoInternetConnection, Resource.String.Common_Error);
					return;
				}
				
				lvwMain.Visibility = ViewStates.Visible;
				lvwSyncResult.Visibility = ViewStates.Gone;
				// The flags are reset before the work is queued, so a new run never sees the
				// previous run's results.
				DataProcessing = true;
				TransactionOk = true;
				EnabledControls(false);
				DataSentWithErrors = false;
				
				// ListData is created further down in StartUp; the handler reads it only when
				// clicked, after StartUp has finished.
				ListData.Clear();
				
				if(rbDownload.Checked) {
					this.InvoikeInQueue(t => {
						DownloadThread();
					});
				} else {
					this.InvoikeInQueue(t => {
						UploadThread();
					});
				}
			};			

			txtServerUrl = FindViewById<TextView>(Resource.Id.txtServerUrl);

			txtServerUrl.Text = WebServiceUrl.DsValue;
			
			ListData = new List<SyncEntry>();
			
			ListAdapter = new SyncAdapter(this, ListData);
			lvwMain.Adapter = ListAdapter;
			
			SentListData = new List<SyncSentListEntry>();
			SentListAdapter = new SyncSentListAdapter(this, SentListData);
			lvwSyncResult.Adapter = SentListAdapter;
		}

		private void DownloadThread()
		{
			// A download is refused during an ongoing visit or while unsent data exists, because
			// it deletes local data first.
			if(UIFacade.VisitDetail.Continues) {
				Utils.NotificationShow(this, Resource.String.Sync_OngoingVisit, Resource.String.Common_Error);
			} else if(DataBlock.DatabaseContainsUnsentData()) {
				Utils.NotificationShow(this, Resource.String.Sync_UnsentDataExists, Resource.String.Common_Error);
			} else {
				// The log rows differ for a freshly created database, which has no downloaded data
				// to register.
				if(!Parameter.IsDbJustCreated) {
					AddInformationLog(this.Resources.GetString(Resource.String.RegisiteringDownloadingData), 1, 1, true);
				} else {
					AddInformationLog(this.Resources.GetString(Resource.String.DeletingDataToDownload), 0, 1, true);
				}
				
				DataBlock.DeleteSentData();
				
				if(!Parameter.IsDbJustCreated) {
					AddInformationLog(this.Resources.GetString(Resource.String.DeletingDataToDownload), 0, 1, true);
				}
				
				var transferRequest = new ReceiverRequest {
					IdAgent = Utils.SfaAgentId,
					DsPassword = Utils.SfaAgentPassword,
					DsVersion = "1.0.15",
					IdApplication = "3",
					DsCulture = CultureInfo.CurrentCulture.Name,
					FlOnlyChanged = false
				};

				using(var service = new MobileLibrary.AgentSyncService.Transfer()) {
					service.Url = Utils.SfaWebServiceUrl;
					// Five minutes, in milliseconds: 5 * 60 * 1000 = 300000.
					service.Timeout = 5*60*1000; // 5 min
					AddInformationLog(this.Resources.GetString(Resource.String.UpdateProcess), 1, 1, true);
					try {
						var receiverResult = service.Receive(transferRequest);
						// This row starts at 0 of 100; DataProcessStarted later sets its maximum
						// to the real process count, and each DataProcessed adds one.
						AddInformationLog(this.Resources.GetString(Resource.String.Sync_ReceivingData), 0, 100);
						if(String.IsNullOrEmpty(receiverResult.ErrorMessage)) {
							DownloadProcessor.DataProcessed += (sender, e) => {
								// ListData.First() is the newest log row, the receiving row above,
								// as long as no other row is inserted during processing.
								ListData.First().MtProcess += 1;
								this.InvokeWithinThread(() => { ListAdapter.NotifyDataSetChanged(); });
							};
							DownloadProcessor.DataProcessingError += (sender, e) => {
								AddInformationLog(e.ErrorMessage, 1, 1);
								// A processing error is logged and reported, and the cache refresh
								// and finish below are skipped.
								Utils.NotificationShow(this, e.ErrorMessage, Resource.String.Common_Error);
								TransactionOk = false;
							};
							DownloadProcessor.DataProcessStarted += (sender, e) => {
								ListData.First().MtMaxProcess = e.ProcessCount;
							};
							DownloadProcessor.ProcessData(receiverResult.TerminalData);
							if(UIFacade.DbJustCreated) {
								UIFacade.DbJustCreated = false;
							}
						} else {
							AddInformationLog(receiverResult.ErrorMessage, 1, 1);
							Utils.NotificationShow(this, receiverResult.ErrorMessage, Resource.String.Common_Error);
							TransactionOk = false;
						}
					} catch(Exception ex) {
						AddInformationLog(ex.Message, 1, 1);
						Utils.NotificationShow(this, ex.Message, Resource.String.Common_Error);
						TransactionOk = false;
					}
				}
				
				// On success, global properties are cleared and the cache is rebuilt from the new
				// data; the screen closes only after the user confirms the success notice.
				if(TransactionOk) {
					AddInformationLog(this.Resources.GetString(Resource.String.Sync_RefreshingCache), 0, 10, true);
					try {
						UIFacade.ClearGlobalProperties();
						Utils.ProActiveCache();
						AddInformationLog(this.Resources.GetString(Resource.String.Sync_Done), 1, 1);
						Utils.NotificationShow(this, Resource.String.Sync_TransferFinishedSuccessfully, Resource.String.Info, () => {
							this.InvokeWithinThread(() => {
								this.Finish();
							});
						});
					} catch(Exception ex) {
						AddInformationLog(ex.Message, 1, 1);
					}
				}
			}
			
			// Reached after every path, including refusals and failures, so the controls always
			// come back on.
			this.InvokeWithinThread(() => {
				EnabledControls(true);
			});
			
			DataProcessing = false;
		}

		private void UploadThread()
		{
			// A new handler is added on every upload run.
			UploadProcessor.DataProcessed += (sender, e) => {
				ListData.First().MtProcess += 1;
			};
			
			ErrorList = new List<string>();
			
			// Upload is refused on a freshly created database or during an ongoing visit.
			if(Parameter.IsDbJustCreated) {
				Utils.NotificationShow(this, Resource.String.UploadError, Resource.String.Common_Error);
			} else if(UIFacade.VisitDetail.Continues) {
				Utils.NotificationShow(this, Resource.String.Sync_OngoingVisit, Resource.String.Common_Error);
			} else {
				AddInformationLog(this.Resources.GetString(Resource.String.Sync_PreparingData), 0, 9);
				var sendRequest = new SenderRequest();
				sendRequest.IdAgent = Utils.SfaAgentId;
				sendRequest.IdReconciliation = Parameter.GetInstance("ID_RECONCILIATION").MtValue.Value;
				sendRequest.DsPassword = Utils.SfaAgentPassword;
				sendRequest.DsVersion = "1.0.15";
				sendRequest.IdApplication = "3";
				sendRequest.DsCulture = CultureInfo.CurrentCulture.Name;
				// An empty prepared payload is treated as a failure below and nothing is sent.
				sendRequest.TerminalData = UploadProcessor.PrepareData();
				
				AddInformationLog(this.Resources.GetString(Resource.String.DeletingDataToDownload), 0, 1);
				
				if(!String.IsNullOrEmpty(sendRequest.TerminalData)) {
					using(var service = new MobileLibrary.AgentSyncService.Transfer()) {
						service.Url = Utils.SfaWebServiceUrl;
						try {
							AddInformationLog(this.Resources.GetString(Resource.String.Sync_SendingData), 0, 1, true);
							SendResult = service.Send(sendRequest);
							if(String.IsNullOrEmpty(SendResult.ErrorMessage)) {
								if(SendResult.ResultData != null) {
									AddInformationLog(this.Resources.GetString(Resource.String.RefreshingData), 0, 1);
									// The server's result lines are applied back to local data
									// before they are displayed.
									UploadProcessor.UpdateData(SendResult.ResultData);
									
									// Show Sending result
									var dataArray = SendResult.ResultData.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
									// Each result line is split on '~'; field 1 is the status, and
									// lines with "0" there are the failed records.
									ErrorList = dataArray.Where(k => k.Split(new char[] { '~' })[1] == "0").ToList();
									
									// FL_DATA_UPLOADED is set to 1 only when no record failed,
									// SfaApplicationImpulse is on and the route type is not
									// AccountPlan.
									if(ErrorList.Any() == false && 
									   Utils.SfaApplicationImpulse &&
									   Utils.SfaRouteType != RouteTypes.AccountPlan) {
										var FlProcessUploaded = Parameter.GetInstance("FL_DATA_UPLOADED");
										FlProcessUploaded.MtValue = 1;
										FlProcessUploaded.Save();
									}
									
									// The per-tag summary replaces the log view; the failed lines
									// also go to the SyncErrors screen.
									ShowSentList();
									
									// The failed records are listed on a screen of their own.
									if(ErrorList.Any()) {
										this.InvokeWithinThread(() => {
											StartActivity(new Android.Content.Intent(this, typeof(SyncErrors)).PutStringArrayListExtra("ErrorList", ErrorList));
										});
									}
								}
							} else {
								AddInformationLog(SendResult.ErrorMessage, 1, 1);
								Utils.NotificationShow(this, SendResult.ErrorMessage, Resource.String.Common_Error);
							}
						} catch(Exception e) {
							AddInformationLog(e.Message, 1, 1);
							Utils.NotificationShow(this, e.Message, Resource.String.Common_Error);
						}
					}
				} else {
					AddInformationLog(this.Resources.GetString(Resource.String.UploadError), 1, 1);
					Utils.NotificationShow(this, Resource.String.UploadError, Resource.String.Common_Error);
				}
			}
			
			this.InvokeWithinThread(() => {	
				EnabledControls(true);
			});
			
			DataProcessing = false;
		}

		private void EnabledControls(bool enable)
		{
			// Every child of llContainer is toggled, plus the direction radio buttons and the
			// start button, so no second run or direction change can begin mid-transfer.
			for(int i = 0; i < llContainer.ChildCount; i++) {
				llContainer.GetChildAt(i).Enabled = enable;
			}
			rbDownload.Enabled = enable;
			rbUpload.Enabled = enable;
			btnStartProcess.Enabled = enable;
		}

		/// <summary>
		/// Marks the current top row as complete (100 of 100, determinate), then inserts the new
		/// row at the top with the given progress.
		/// </summary>
		private void AddInformationLog(string information, int mtProcess, int mtMaxProcess, bool indeterminate = false)
		{
			Action update = () => {
				if(ListData.Any()) {
					ListData.First().MtProcess = 100;
					ListData.First().MtMaxProcess = 100;
					ListData.First().Indeterminate = false;
				}
				
				ListData.Insert(0, new SyncEntry { DsEntry = information, MtProcess = mtProcess, MtMaxProcess = mtMaxProcess, Indeterminate = indeterminate });
				ListAdapter.NotifyDataSetChanged();
			};
			// On the main looper the update runs directly; from another thread it is posted, and
			// the caller blocks until it has run.
			if(Looper.MyLooper() == Looper.MainLooper) {
				update();
				return;
			}
			// Waiting keeps ListData from changing while the adapter reads it and keeps rows in
			// call order; the wait handle is disposed once the update has run.
			using(var done = new ManualResetEventSlim(false)) {
				this.InvokeWithinThread(() => {
					update();
					done.Set();
				});
				done.Wait();
			}
		}

		private void ShowSentList()
		{
			// Nothing is shown when the server returned no result text.
			if(!String.IsNullOrEmpty(SendResult.ResultData)) {
				SentListData.Clear();
				
				var dataArray = SendResult.ResultData.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

				// Each tag becomes one summary row, in this fixed order, if it has any result
				// lines.
				AddItemToSentList(dataArray, "ORH", Resource.String.Sync_TransferNodeOrder);
				AddItemToSentList(dataArray, "INH", Resource.String.InventoryHeaders);
				AddItemToSentList(dataArray, "ACC", Resource.String.AccountingHeaders);
				AddItemToSentList(dataArray, "SCH", Resource.String.Sync_TransferNodeCollection);
				AddItemToSentList(dataArray, "VIS", Resource.String.Sync_TransferNodeVisit);
				AddItemToSentList(dataArray, "SUR", Resource.String.Sync_TransferNodeSurvey);
				AddItemToSentList(dataArray, "SCB", Resource.String.CustomerSignature);
				
				this.InvokeWithinThread(() => {
					lvwSyncResult.Visibility = ViewStates.Visible;
					lvwMain.Visibility = ViewStates.Gone;
					SentListAdapter.NotifyDataSetChanged();
				});
				
				if(DataSentWithErrors) {
					Utils.NotificationShow(this, Resource.String.Sync_TransferUploadFail, Resource.String.Common_Error);
				} else {
					Utils.NotificationShow(this, Resource.String.Sync_TransferFinishedSuccessfully, Resource.String.Info);	
				}
			}
		}

		private void AddItemToSentList(string[] dataArray, string tag, int name)
		{					
			// A line counts for a tag when it starts with the tag, '~' and the status; e.g.
			// "ORH~1~…" is a success and "ORH~0~…" a failure.
			var transSucceed = dataArray.Count(k => k.StartsWith(tag + "~1", StringComparison.Ordinal));
			var transFailed = dataArray.Count(k => k.StartsWith(tag + "~0", StringComparison.Ordinal));
			// Field 3 of every line is joined with newlines to make the error text.
			var errorMessage = String.Join("\n", dataArray.Select(k => k.Split(new char[] { '~' })[3]).ToList());
			
			// Tags with no lines add no row, but still take part in the error check below.
			if(transSucceed + transFailed > 0) {
				SentListData.Add(new SyncSentListEntry {
					DsEntry = this.Resources.GetString(name), 
					MtSuccess = transSucceed, 
					MtFail = transFailed,
					DsError = errorMessage
				});
			}
			
			// Once any tag has a failure the flag stays true, so ShowSentList reports the upload
			// as failed.
			if(!DataSentWithErrors) {
				DataSentWithErrors = transFailed > 0;
			}
		}
	}
}
