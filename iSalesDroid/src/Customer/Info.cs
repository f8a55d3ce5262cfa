/*
 * Shows one customer's details, looked up by the "IdCustomer" intent extra, as a list of labelled
 * rows, and offers a button that starts a visit. OnCreate wires the controls, then StartUp loads
 * the customer into the static Customer property, which the Messages and SalesHistory screens read
 * after they are opened from here. GetCoordinate then captures the device position once. Item
 * clicks dispatch on the row ids set in StartUp: the phone row dials, the address row opens map
 * directions, and navigation rows open history screens. StartVisit records the visit in queued
 * work and closes the screen when it succeeds.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using iSalesDroid.Adapters;
using MobileLibrary;
using System;
using System.Collections.Generic;
using ZXing.Mobile;

namespace iSalesDroid.Customer
{
	[Activity (Label = "Customer Info",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]			
	public class Info : Activity
	{
		#region Controls
		ListView lvwInfos { get; set; }
		Button btnVisit { get; set; }
		LinearLayout llVisit { get; set; }
		#endregion

		#region Static Properties
		/// <summary>
		/// Static so that activities opened from this screen can read the selected customer.
		/// StartUp replaces it each time it runs.
		/// </summary>
		public static CUS.Customer Customer { get; set; }
		#endregion

		GPSTracker Tracker { get; set; }
		/// <summary>
		/// Position captured once by GetCoordinate in OnCreate. It is null when no location was
		/// available then.
		/// </summary>
		decimal? MtLatitude { get; set; }
		decimal? MtLongitude { get; set; }

		#region Overrides
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Create your application here
			Title = Resources.GetString(Resource.String.custInfo);

			RequestWindowFeature (WindowFeatures.LeftIcon);
			SetContentView(Resource.Layout.CustomerInfoLayout);	            
			// The tracker must exist before GetCoordinate runs at the end of OnCreate.
			Tracker = new GPSTracker(this);
            
			Window.SetFeatureDrawableResource (WindowFeatures.LeftIcon, Resource.Drawable.nav_customers);

			lvwInfos = FindViewById<ListView>(Resource.Id.lvwInfos);
			lvwInfos.ItemClick += lvwInfos_ItemClick;

			btnVisit = FindViewById<Button>(Resource.Id.btnVisit);
			btnVisit.Click += (sender, e) => StartVisit();

			llVisit = FindViewById<LinearLayout>(Resource.Id.llVisit);
			// The visit panel is hidden while a visit is already continuing, so a second start
			// cannot be requested.
			llVisit.Visibility = UIFacade.VisitDetail.Continues ? ViewStates.Gone : ViewStates.Visible;
			
			// StartUp must come after lvwInfos is found, because it assigns the list's adapter.
			StartUp();
			GetCoordinate();
		}
			
		protected override void OnResume ()
		{
			base.OnResume ();
			// Each resume replaces the tracker, so address clicks query a fresh one. The visit
			// coordinates stay as captured in OnCreate.
			Tracker = new GPSTracker(this);
		}
		#endregion

		#region Events
		void lvwInfos_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The cast relies on the clicked row's id matching the IdEntry values given in
			// StartUp. Ids with no case here do nothing.
			switch ((CustomerInfoItems)e.Id)
			{
				case CustomerInfoItems.Phone:
					// Dashes are removed before the blank check and the dial, so "555-12-34" calls
					// tel:5551234, while "--" counts as empty and nothing happens.
					if (!string.IsNullOrWhiteSpace(Customer.DsTelephone.Replace("-", string.Empty)))
					{
						StartActivity(new Intent(Intent.ActionCall, Android.Net.Uri.Parse("tel:" + Customer.DsTelephone.Replace("-", string.Empty))));
					}
					break;
				case CustomerInfoItems.Address:
					// Directions need both customer coordinates. If either is missing, the click
					// is ignored.
					if (Customer.MtLatitude.HasValue && Customer.MtLongitude.HasValue)
					{
						if (Tracker.CanGetLocation)
						{
							MobileLibrary.Utils.Maps.ShowDirectionsOnMap(this, Tracker.Latitude, Tracker.Longitude, Customer.MtLatitude.Value, Customer.MtLongitude.Value);
						}
						else
						{
							// With no current location, the location settings prompt is shown
							// instead of the map.
							Tracker.ShowSettingAlert();
						}
					}
					break;
				case CustomerInfoItems.AccountingHistory:
					StartActivity(new Intent(this, typeof(AccountingHistory)));
					break;
				case CustomerInfoItems.SalesHistory:
					StartActivity(new Intent(this, typeof(SalesHistory)));
					break;
				case CustomerInfoItems.Messages:
					StartActivity(new Intent(this, typeof(Messages)));
					break;
                case CustomerInfoItems.Multimedia:
                    StartActivity(new Intent(this, typeof(Multimedia)));
                    break;
			}
		}
		#endregion

		#region Privates
		private void StartUp()
		{
			MobileLibrary.UIFacade.SelectedCustomerTimeStamp = DateTime.Now;
			// A missing extra yields id 0, which is passed to GetInstance as is.
			var id = Intent.GetIntExtra("IdCustomer", 0);
			Customer = CUS.Customer.GetInstance(id);
			
			// Rows in display order. Phone and address are Action rows, and a separator divides
			// the facts from the Navigation rows below.
			var actions = new List<CustomerInfoEntry>();
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsIdentification), DsEntryInfo = Customer.IdCustomer.ToString() });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsTitle), DsEntryInfo = Customer.DsTitle });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsSignboard), DsEntryInfo = Customer.DsSignboard });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsChannel), DsEntryInfo = Customer.DsChannel });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsPhone), 
				DsEntryInfo = Customer.DsTelephone, IdEntry = CustomerInfoItems.Phone.ToInt32(), IdItemType = ItemType.Action });
			// The address text is "address region/town", plus " - description" when one is
			// present, e.g. "Main St 5 North/Town - rear door".
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custDsAddress),
				DsEntryInfo = "{0} {1}/{2}".With(Customer.DsAddress, Customer.DsRegion, Customer.DsTown) + ((string.IsNullOrEmpty(Customer.DsAddressDescription)) ? string.Empty : " - " + Customer.DsAddressDescription),
				IdEntry = CustomerInfoItems.Address.ToInt32(), IdItemType = ItemType.Action });

			actions.Add(new CustomerInfoEntry() {  IdItemType = ItemType.Seperator});
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custAccountingHistory), 
				IdEntry = CustomerInfoItems.AccountingHistory.ToInt32(), IdItemType = ItemType.Navigation });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custSalesHistory),               
				IdEntry = CustomerInfoItems.SalesHistory.ToInt32(), IdItemType = ItemType.Navigation });
			actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custMessages),                    
				IdEntry = CustomerInfoItems.Messages.ToInt32(), IdItemType = ItemType.Navigation });
            actions.Add(new CustomerInfoEntry() { DsEntry = Resources.GetString(Resource.String.custMultimedia),                        
                IdEntry = CustomerInfoItems.Multimedia.ToInt32(), IdItemType = ItemType.Navigation });
		    lvwInfos.Adapter = new CustomerInfoAdapter(this, actions);
		}

		private void StartVisit()
		{
			// The loading indicator is shown before queuing, and the queued work hides it once
			// VisitStart returns.
			this.LoadingShow(Resource.String.msgRegisteringVisit);
			this.InvoikeInQueue(t =>
			    {
					var parameter = APP.Parameter.GetInstance("FL_GPS_ENABLED");
					// Only when FL_GPS_ENABLED holds a value that converts to true are the
					// captured coordinates copied into the visit. Otherwise the visit's existing
					// values are passed on.
					if(parameter.MtValue.HasValue && parameter.MtValue.ToBoolean())
					{
						UIFacade.Visit.DsLatitude = MtLatitude;
						UIFacade.Visit.DsLongitude = MtLongitude;
					}
					var result = CUS.Functions.VisitStart(Customer, UIFacade.Visit.DsLatitude, UIFacade.Visit.DsLongitude);					
					this.LoadingHide();
					// A null result counts as failure, and the screen stays open.
					if (result.Value.GetValueOrDefault())
					{
						Finish();
					}
				});
		}

		private void GetCoordinate()
		{
				// Both values are reset first, so an unavailable location leaves them null rather
				// than keeping earlier values.
				MtLatitude = MtLongitude = null;
				if (Tracker.CanGetLocation)
				{
					MtLatitude = Tracker.Latitude;
					MtLongitude = Tracker.Longitude;
				}
		}
        #endregion
	}
}
