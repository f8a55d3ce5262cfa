/*
 * Lists the customers held in Utils.SfaCustomerSearch, narrowed first by visit day and then by
 * typed text. The day spinner fills TemporaryAdapterData with the customers for the chosen day, in
 * that day's sequence order. The search box filters that list again. ShowCustomers copies either
 * result into AdapterData, the list the adapter displays. Tapping a row either returns the
 * customer id to the caller (report-parameter mode) or opens the customer's info screen. This
 * screen also closes itself after that screen returns if a visit is still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.OS;
using CUS;
using MobileLibrary;
using iSalesDroid.Adapters;

namespace iSalesDroid
{
	[Android.App.Activity(Label = "Customer Search", ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode=SoftInput.StateHidden)]
	public class CustomerSearch : Android.App.Activity
	{
		/// <summary>
		/// The view lookups below are lazy: each control is found once, on first use, and cached.
		/// </summary>
		private Spinner _spnDays;
		private Spinner spnDays {
            get {
                if(_spnDays == null) {
                    _spnDays = FindViewById<Spinner>(Resource.Id.spnDays);
                }
                return _spnDays;
            }
        }

        private ListView _lvwCustomers;
        private ListView lvwCustomers {
            get {
                if(_lvwCustomers == null) {
                    _lvwCustomers = FindViewById<ListView>(Resource.Id.lvwCustomers);
                    // The adapter is attached the first time the list view is read, which StartUp
                    // does when it wires ItemClick.
                    _lvwCustomers.Adapter = CustomerListAdapter;
                }
                return _lvwCustomers;
            }
        }
		
		private EditText _txtSearch;
        private EditText txtSearch {
            get {
                if(_txtSearch == null) {
                    _txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
                }
                return _txtSearch;
            }
        }
		
        private CustomerSearchAdapter _customerListAdapter;
        /// <summary>
        /// The adapter is built over AdapterData, so the rows on screen come from whatever that
        /// list holds when NotifyDataSetChanged runs.
        /// </summary>
        private CustomerSearchAdapter CustomerListAdapter {
            get {
                if(_customerListAdapter == null)
                    _customerListAdapter = new CustomerSearchAdapter(this, AdapterData);
                
                return _customerListAdapter;
            }
        }
		
		private List<CUS.CustomerSearch> _adapterData;
        /// <summary>
        /// Only its contents are replaced (see ShowCustomers), never the instance, because the
        /// adapter keeps a reference to this list.
        /// </summary>
        private List<CUS.CustomerSearch> AdapterData {
            get {
                if(_adapterData == null)
                    _adapterData = new List<CUS.CustomerSearch>();
                return _adapterData;
            }
        }
        
        private List<CUS.CustomerSearch> _temporaryAdapterData;
        /// <summary>
        /// Holds the day-filtered customers; the text search filters from here, not from the full
        /// customer set.
        /// </summary>
        private List<CUS.CustomerSearch> TemporaryAdapterData {
            get {
                if(_temporaryAdapterData == null)
                    _temporaryAdapterData = new List<CUS.CustomerSearch>();
                return _temporaryAdapterData;
            }
        }
		
		/// <summary>
		/// Set in StartUp from the intent extra; when true, a row tap returns the id instead of
		/// opening details.
		/// </summary>
		private bool IsReportParameter {
			get;
			set;
		}
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Title = this.Resources.GetString(Resource.String.Title_CustomerSearch);
			RequestWindowFeature(WindowFeatures.LeftIcon);
			SetContentView(Resource.Layout.CustomerSearch);

			Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.customers_icon);
			StartUp();
		}
		
		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Customer.Info is started for a result, so this runs when it closes; an ongoing visit
            // closes this search screen too.
            if(UIFacade.VisitDetail.Continues) {
                Finish();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
		
		void spnDays_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {	
            this.InvoikeInQueue((t) => {
                // Index 0 is the all-days entry added in StartUp; indexes 1 to 7 follow
                // Utils.Days.
                if(spnDays.SelectedItemPosition == 0) {
                    TemporaryAdapterData.ReplaceAllExistingItems(Utils.SfaCustomerSearch);
                } else {
                    // For position p, a customer qualifies when character p-1 of DsDays is '1',
                    // and is ordered by MtSeq p; e.g. p = 3 checks DsDays[2] and sorts by MtSeq3.
                    TemporaryAdapterData.ReplaceAllExistingItems(
                        Utils.SfaCustomerSearch
                            .Where(k => k.DsDays.ToCharArray()[spnDays.SelectedItemPosition - 1] == '1')
                            .OrderBy(k => (spnDays.SelectedItemPosition == 1 ? k.MtSeq1 : spnDays.SelectedItemPosition == 2 ? k.MtSeq2 : spnDays.SelectedItemPosition == 3 ? k.MtSeq3 : spnDays.SelectedItemPosition == 4 ? k.MtSeq4 : spnDays.SelectedItemPosition == 5 ? k.MtSeq5 : spnDays.SelectedItemPosition == 6 ? k.MtSeq6 : k.MtSeq7))
                            .ToList()
                    );
                }
                // A copy is shown, so AdapterData and TemporaryAdapterData never share one list;
                // any text in the search box is not reapplied here.
                ShowCustomers(TemporaryAdapterData.ToList());
		    });
        }
        
		void lvwCustomers_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
			// Report mode: the adapter's row id goes back to the caller as IdCustomer and the
			// screen closes.
			if(IsReportParameter) {
				SetResult(Android.App.Result.Ok, new Intent().PutExtra("IdCustomer", e.Id.ToInt32()));
				Finish();
				return;
			}
			
            var intent = new Intent(this, typeof(iSalesDroid.Customer.Info))
                .PutExtra("IdCustomer", e.Id.ToInt32());
            // Request code 1 brings control back to OnActivityResult.
            StartActivityForResult(intent, 1);
        }
        
        void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.InvoikeInQueue((t) => {
                // Only title, signboard and address are upper-cased before matching; the id is
                // matched as text.
                var searchKey = txtSearch.Text.Trim().ToUpper();
                var filtered = TemporaryAdapterData
                        .Where(k => k.DsTitle.ToUpper().Contains(searchKey) || k.DsSignboard.ToUpper().Contains(searchKey) || k.DsAddress.ToUpper().Contains(searchKey) || k.IdCustomer.ToString().Contains(searchKey) || k.DsRegion.Contains(searchKey) || k.DsTown.Contains(searchKey) || k.DsCity.Contains(searchKey))
						.ToList();
                ShowCustomers(filtered);
            });
        }

        /// <summary>
        /// The list's rows are replaced on the UI thread, where the list view reads them.
        /// </summary>
        void ShowCustomers(List<CUS.CustomerSearch> customers)
        {
            this.InvokeWithinThread(() => {
                AdapterData.ReplaceAllExistingItems(customers);
                CustomerListAdapter.NotifyDataSetChanged();
            });
        }
		
		private void StartUp()
		{
		    // Handlers are attached before the spinner selection is set below, so that selection
		    // runs spnDays_ItemSelected and fills the list.
		    spnDays.ItemSelected += spnDays_ItemSelected;
		    lvwCustomers.ItemClick += lvwCustomers_ItemClick;
		    txtSearch.TextChanged += txtSearch_TextChanged;
			
			IsReportParameter = Intent.GetBooleanExtra("IsReportParameter", false);
		    var items = new List<string>();
		    // The all-days entry goes first so spinner index minus one lines up with the DsDays
		    // characters.
		    items.Add(this.Resources.GetString(Resource.String.Common_AllDays));
            items.AddRange(Utils.Days.Values.ToList());
            spnDays.Adapter = new GenericSpinnerAdapter(this, items);
            // The day-of-week number picks the starting spinner index, so the list opens on
            // today's entry.
            spnDays.SetSelection(DateTime.Today.DayOfWeek.ToInt32());
		}
	}
}
