/*
 * Shows a customer's account history as a two-group expandable list. It loads payments and
 * invoices (debits) for the current customer, turns them into group and child items, and hands
 * them to AccountingHistoryAdapter. OnCreate sets the title and layout, then StartUp does the
 * loading. When both lists are empty, a notification is shown and the activity closes from its
 * callback instead of showing an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;

using MobileLibrary;
using iSalesDroid.Adapters;

namespace iSalesDroid.Customer
{
	/// <summary>
	/// Because keyboard and orientation changes are declared here, Android does not recreate the
	/// activity on rotation, so OnCreate and the data load in StartUp run once per launch.
	/// </summary>
	[Activity(Label = "Accounting History", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]			
	public class AccountingHistory : ExpandableListActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Title					= Resources.GetString(Resource.String.customer_option_account_title);			
			SetContentView(Resource.Layout.Generic);
			
			StartUp();
		}
		
		#region Service Methods
		
		void StartUp()
		{
			List<ACC.TransactionHistory>					payments	= ACC.TransactionHistory.RetrieveCustomerPayments(Info.Customer.IdCustomer);
			List<ACC.TransactionHistory.CustomerDebits>		debits		= ACC.TransactionHistory.RetrieveByCustomer(Info.Customer.IdCustomer);
			
			// Only stops when both lists are empty; if just one is empty, its group is still shown
			// with no children.
			if(!payments.Any() && !debits.Any())
			{
				// Finish runs in the notification's callback, so the message stays up until it is
				// dismissed; the return keeps the adapter from being built.
				Utils.NotificationShow(this, Resource.String.error, Resource.String.customer_option_account_nodata_message, () => {Finish();});
				return;
			}			
			
			ExpandableGroupItem							egiPayments		= new ExpandableGroupItem();
			egiPayments.Childs						= new List<ExpandableChildItem>();
			egiPayments.DsEntry						= Resources.GetString(Resource.String.customer_option_account_header_payments);
			foreach(ACC.TransactionHistory payment in payments)			
			{
				// DtTransaction is read through .Value, so each payment is expected to carry a
				// date; the amount column shows MtCredit.
				egiPayments.Childs.Add(new ExpandableChildItem(){ DsEntry = payment.DtTransaction.Value.ToShortDateString(), DsEntry2 = payment.DsDocNumber, DsEntry3 = payment.MtCredit.ToString() });
			}

			ExpandableGroupItem							egiInvoices		= new ExpandableGroupItem();
			egiInvoices.Childs						= new List<ExpandableChildItem>();
			egiInvoices.DsEntry						= Resources.GetString(Resource.String.customer_option_account_header_invoices);
			foreach(ACC.TransactionHistory.CustomerDebits invoice in debits)			
			{
				egiInvoices.Childs.Add(new ExpandableChildItem(){ DsEntry = invoice.DtTransaction, DsEntry2 = invoice.DsDocNumber, DsEntry3 = invoice.MtUnclosed.ToString(), DsEntry4 = invoice.MtDebit.ToString() });
			}
			
			// Payments are added first and invoices second; ExpandGroup(0) and ExpandGroup(1)
			// below rely on that order and on both groups always being in the list.
			ExpandableListView.SetAdapter(new AccountingHistoryAdapter(this, new List<ExpandableGroupItem>() {egiPayments, egiInvoices}));
			ExpandableListView.ExpandGroup(0);
			ExpandableListView.ExpandGroup(1);
		}
		
		#endregion
	}
}
