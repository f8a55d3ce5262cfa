/*
 * Shows customer search results in recycled rows holding title, channel and address. Visited
 * customers get a highlighted background, with a different one when a stored order exists for
 * them. The set of customers with stored orders is read once in the constructor from
 * ORD.OrderHeader.RetrieveAll, so an order saved later only shows up in a newly created adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CUS;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters
{
	public class CustomerSearchAdapter : BaseAdapter<CUS.CustomerSearch>
	{
		#region Properties

		private List<CUS.CustomerSearch> DataList { get; set; }
		private Context AdapterContext { get; set; }
		private LayoutInflater Inflater { get; set; }
		private CUS.CustomerSearch SelectedItem { get; set; }
        private List<int> CustomerIDsHasUnsentOrder { get; set; }

		#endregion

		#region Constructors

		public CustomerSearchAdapter () { }

		public CustomerSearchAdapter (Context _adapterContext, List<CUS.CustomerSearch> _dataList)
		{
			AdapterContext = _adapterContext;
			DataList = _dataList;
			Inflater = LayoutInflater.FromContext (AdapterContext);

            // Each stored order header yields its delivery customer id, and a missing id becomes
            // 0. For orders delivered to 12, 12 and none, the list is [12, 12, 0]; duplicates do
            // no harm because the list is only checked with Contains.
            CustomerIDsHasUnsentOrder = ORD.OrderHeader.RetrieveAll().Select(k => k.IdCustomerDelivery.GetValueOrDefault()).ToList();
		}

		#endregion

		#region Methods

		public override CUS.CustomerSearch this [int position]
		{
			get { return DataList[position]; }
		}

		public override int Count
		{
			get { return DataList.Count; }
		}

		public override long GetItemId (int position)
		{
			// IdCustomer is nullable, and .Value throws InvalidOperationException for a result
			// without an id.
			return DataList [position].IdCustomer.Value;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			SelectedItem = this [position];
			ItemHolder holder = null;

			if (convertView == null)
			{
				convertView = Inflater.Inflate (Resource.Layout.CustomerSearchCell, null);

				holder = new ItemHolder ();
				holder.lblTitle = convertView.FindViewById<TextView> (Resource.Id.tvSearchTitle);
                holder.lblChannel = convertView.FindViewById<TextView>(Resource.Id.tvSearchChannel);
				holder.lblAddress = convertView.FindViewById<TextView> (Resource.Id.tvSearchAddress);

				// The holder is kept in the view's Tag so a recycled row reuses its three label
				// lookups.
				convertView.Tag = holder;
			}
			else
			{
				holder = convertView.Tag as ItemHolder;
			}

			// The signboard is added in parentheses unless it is null, empty or ".". For example,
			// id 1001, title "Name" and signboard "Shop" give "1001 Name (Shop)", while "." gives
			// "1001 Name".
			var sign = string.IsNullOrEmpty(SelectedItem.DsSignboard) ? "" : SelectedItem.DsSignboard.Equals(".") ? "" : " (" + SelectedItem.DsSignboard + ")";
			holder.lblTitle.Text = SelectedItem.IdCustomer + " " + SelectedItem.DsTitle + sign;
            holder.lblChannel.Text = SelectedItem.DsChannel;
            // The address line is built as "address region/town", for example "Main St 5
            // North/Town".
            holder.lblAddress.Text = string.Format("{0} {1}/{2}", SelectedItem.DsAddress, SelectedItem.DsRegion, SelectedItem.DsTown);

			// Both branches set the background and the title and address colours, which a recycled
			// row needs so no styling from a previous customer remains.
			if (SelectedItem.FlVisited)
			{
                // A customer without an id maps to 0 here, so it would match an order whose
                // delivery customer id was missing.
                if (CustomerIDsHasUnsentOrder.Contains(SelectedItem.IdCustomer.GetValueOrDefault()))
                {
                    convertView.SetBackgroundResource(Resource.Drawable.search_row_ordersent);
                }
                else
                {
                    convertView.SetBackgroundResource(Resource.Drawable.search_row_visited);
                }
				holder.lblTitle.SetTextColor (Android.Graphics.Color.White);
				holder.lblAddress.SetTextColor (Android.Graphics.Color.White);
			}
			else
			{
				convertView.SetBackgroundResource (Resource.Drawable.search_row);
				holder.lblTitle.SetTextColor (AdapterContext.Resources.GetColor(Resource.Color.darkdarkblue));
				holder.lblAddress.SetTextColor (AdapterContext.Resources.GetColor(Resource.Color.darkdarkblue));
			}

			return convertView;
		}

		private class ItemHolder : Java.Lang.Object
		{
			public TextView lblTitle { get; set; }
			public TextView lblChannel { get; set; }
            public TextView lblAddress { get; set; }
		}
	}
		#endregion
}
