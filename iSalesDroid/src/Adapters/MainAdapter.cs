/*
 * Presents a list of GenericDataItem entries as icon-and-text rows, inflating a new Row_MainItem
 * view for every position instead of reusing convertView. Items whose FlActive is false are drawn
 * dimmed and are also reported as disabled, so the list neither highlights nor clicks them.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters {
	public class MainAdapter : BaseAdapter {

		#region Class Members Declaration
		Context AdapterContext;
		List<GenericDataItem> DataList;
		LayoutInflater Inflater;
		#endregion
		
		public MainAdapter(Context _context, List<GenericDataItem> _dataList): base() {
			AdapterContext = _context;
			DataList = _dataList;
			Inflater = LayoutInflater.From(AdapterContext);
		}

		public override int Count {
			get {
				return DataList.Count;
			}
		}

		public override Java.Lang.Object GetItem(int position) {
			return DataList[position];
		}

		public override long GetItemId(int position) {
			// The row id comes from the item's own IdItem, not from its position.
			return DataList[position].IdItem;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			GenericDataItem dataItem = DataList[position];
			
			convertView = Inflater.Inflate(Resource.Layout.Row_MainItem, null);
			
			ImageView dataImage = convertView.FindViewById<ImageView>(Resource.Id.mainItemImage);
			dataImage.SetImageBitmap(dataItem.Image);
			// SetAlpha takes 0 to 255, so 100 leaves an inactive icon at about 40% opacity.
			if (!dataItem.FlActive)
				dataImage.SetAlpha(100);
			
			TextView txtItem = convertView.FindViewById<TextView>(Resource.Id.txtItem);
			txtItem.Text = dataItem.DsItem;
			if (!dataItem.FlActive)
				txtItem.SetTextColor(Color.Gray);

			return convertView;
		}

		/// <summary>
		/// Keeps clickability in step with the dimmed look that GetView gives inactive items.
		/// </summary>
		public override bool IsEnabled(int position) {
			return DataList[position].FlActive;
		}
	}
}
