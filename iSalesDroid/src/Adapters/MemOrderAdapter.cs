/*
 * Binds OrderDetail records to Row_OrderMEMAction rows showing business category, model category
 * and model type. Recycled rows are reused through a HolderItem stored in the view's Tag. GetItem
 * always returns null, and GetItemAtPosition gives the typed record.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MEM;

namespace iSalesDroid.Adapters {
	public class MemOrderAdapter : BaseAdapter {
		#region Auxiliar Classes
		/// <summary>
		/// Holds the row's three TextViews; Java.Lang.Object is the base so an instance can sit in
		/// View.Tag.
		/// </summary>
		class HolderItem : Java.Lang.Object {
			public TextView txtBusiness { get; set; }
			public TextView txtCategory { get; set; }
			public TextView txtType { get; set; }
		}
		#endregion
		
		#region Class Members Declaration
		Context AdapterContext { get; set; }
		List<OrderDetail> DataList { get; set; }
		OrderDetail SelectedItem { get; set; }
		LayoutInflater Inflater{get;set;}
		HolderItem holder{get;set;}
		#endregion
		
		MemOrderAdapter():base() { }

		public MemOrderAdapter(Context _adapterContenxt, List<OrderDetail> _dataList): base() {
			this.AdapterContext = _adapterContenxt;
			this.DataList = _dataList;
			this.Inflater = LayoutInflater.FromContext(AdapterContext);
		}

		public override int Count {
			get { return this.DataList.Count; }
		}

		/// <summary>
		/// -1 yields null for "nothing selected"; other invalid positions throw from the list
		/// indexer.
		/// </summary>
		public OrderDetail GetItemAtPosition(int position) {
			if(position == -1)
				return null;
			else
				return DataList[position];
		}

		#region Base Overrides
		public override Java.Lang.Object GetItem(int position) {
			return null;
		}

		/// <summary>
		/// Records without IdOrderDetail report id 0, so unsaved records share that id.
		/// </summary>
		public override long GetItemId(int position) {
			if(DataList[position].IdOrderDetail.HasValue)
				return DataList[position].IdOrderDetail.Value;
			else
				return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			SelectedItem = DataList[position];

			// Only a brand-new row is inflated and searched for its views; a recycled one supplies
			// its cached holder instead.
			if(convertView == null) {
				convertView = Inflater.Inflate(Resource.Layout.Row_OrderMEMAction, parent, false);
				holder = new HolderItem();
				holder.txtBusiness = convertView.FindViewById<TextView>(Resource.Id.rowMEMOrderActionBusiness);
				holder.txtCategory = convertView.FindViewById<TextView>(Resource.Id.rowMEMOrderActionCategory);
				holder.txtType = convertView.FindViewById<TextView>(Resource.Id.rowMEMOrderActionType);
				convertView.Tag = holder;
			}
			else
			{
				holder = convertView.Tag as HolderItem;
			}

			// All three texts are overwritten on each call so a recycled row drops the previous
			// order line's values.
			holder.txtBusiness.Text = SelectedItem.DsBusinessCategory;
			holder.txtCategory.Text = SelectedItem.DsModelCategory;
			holder.txtType.Text = SelectedItem.DsModelType;

			return convertView;
		}
		#endregion
	}
}
