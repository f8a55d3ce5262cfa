/*
 * Lists the messages of the customer held in Info.Customer, so Info must have loaded a customer
 * first. StartUp queries them once on creation and maps each one to a simple list row keyed by its
 * message id. When there are none, it shows a notice whose callback closes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using iSalesDroid.Adapters;
using MobileLibrary;
using System;
using System.Linq;

namespace iSalesDroid.Customer
{
	[Activity (Label = "Messages",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]			
	public class Messages : Activity
	{
		#region Controls
		ListView lvwMain { get; set; }
		#endregion

		#region Overrides
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Create your application here
			Title = Resources.GetString(Resource.String.custMessages);

			SetContentView(Resource.Layout.MessagesLayout);
			// The list uses the lvwInfos id inside MessagesLayout.
			lvwMain = FindViewById<ListView>(Resource.Id.lvwInfos);
		    
			StartUp();
		}
        #endregion

        #region Privates
		private void StartUp()
		{
			var messages = HHT.Message.RetrieveByCustomer(Info.Customer);
			if (messages.Any())
			{
				lvwMain.Adapter = new SimpleListViewAdapter(this, messages.Select(k => new SimpleListViewItem { IdItem = k.IdMessage.Value, DsItem = k.DsMessage }).ToList());
			}
			else
			{
			    Utils.NotificationShow(this, Resource.String.msgNoMessage, Resource.Drawable.notification_information, () => Finish());
			}
		}
		#endregion
	}
}
