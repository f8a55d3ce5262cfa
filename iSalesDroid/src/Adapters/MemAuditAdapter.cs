/*
 * Binds a list of AuditDetail records to Row_InventoryDetail rows. Each row shows the problem
 * text, the barcode read, the expected and recorded model, logo and serial, and a comment. GetView
 * reuses recycled rows through a HolderItem kept in the view's Tag and paints every text in one
 * status colour. GetItem always returns null, so typed access goes through GetItemAtPosition.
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
	public class MemAuditAdapter : BaseAdapter {
		#region Auxiliar Classes
		/// <summary>
		/// Caches the nine TextViews of one row so a recycled row skips its FindViewById lookups;
		/// it derives from Java.Lang.Object because View.Tag holds only Java objects.
		/// </summary>
		class HolderItem : Java.Lang.Object {
			public TextView txtStatus { get; set; }
			public TextView txtBarcodeRead { get; set; }
			public TextView txtModel { get; set; }
			public TextView txtRecordedModel { get; set; }
			public TextView txtLogo { get; set; }
			public TextView txtRecordedLogo { get; set; }
			public TextView txtSerial { get; set; }
			public TextView txtRecordedSerial { get; set; }
			public TextView txtComment { get; set; }
		}
		#endregion
		
		#region Class Members Declaration
		Context AdapterContext { get; set; }
		List<AuditDetail> DataList { get; set; }
		AuditDetail SelectedItem { get; set; }
		LayoutInflater Inflater{get;set;}
		/// <summary>
		/// Shared across calls: each GetView overwrites SelectedItem and holder before using them,
		/// so their values only mean something during that call.
		/// </summary>
		HolderItem holder{get;set;}
		#endregion
		
		MemAuditAdapter():base() { }

		public MemAuditAdapter(Context _adapterContenxt, List<AuditDetail> _dataList): base() {
			this.AdapterContext = _adapterContenxt;
			this.DataList = _dataList;
			this.Inflater = LayoutInflater.FromContext(AdapterContext);
		}

		public override int Count {
			get { return this.DataList.Count; }
		}

		/// <summary>
		/// Position -1 is handled as "no selection" and gives null; any other out-of-range position
		/// throws from the list indexer.
		/// </summary>
		public AuditDetail GetItemAtPosition(int position) {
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
		/// An audit line without IdAuditDetail gets id 0, so several such lines share that id.
		/// </summary>
		public override long GetItemId(int position) {
			if(DataList[position].IdAuditDetail.HasValue)
				return DataList[position].IdAuditDetail.Value;
			else
				return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			SelectedItem = DataList[position];

			// A null convertView means there is no row to recycle, so the layout is inflated
			// against parent without attaching it, and its views are looked up once.
			if(convertView == null) {
				convertView = Inflater.Inflate(Resource.Layout.Row_InventoryDetail, parent, false);
				holder = new HolderItem();
				holder.txtStatus = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailCondition);
				holder.txtBarcodeRead = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailBarcodeRead);
				holder.txtModel = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailModel);
				holder.txtRecordedModel = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailRecordedModel);
				holder.txtLogo = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailLogo);
				holder.txtRecordedLogo = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailRecordedLogo);
				holder.txtSerial = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailSerial);
				holder.txtRecordedSerial = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailRecordedSerial);
				holder.txtComment = convertView.FindViewById<TextView>(Resource.Id.rowInventoryDetailComment);
				convertView.Tag = holder;
			}
			else
			{
				holder = convertView.Tag as HolderItem;
			}

			// Green wins whenever IdResult is set. Otherwise a line that is off route or not Valid
			// turns gray, and everything else stays white; for example, IdResult null, FlOffRoute
			// false and Valid false gives gray.
			Color selectedColor = Color.White;
			if(SelectedItem.IdResult.HasValue)
				selectedColor = Color.Green;
			else
				selectedColor = (SelectedItem.FlOffRoute || !SelectedItem.Valid) ? Color.Gray : Color.White;

			// Every text and colour is set on each call because a recycled row still carries the
			// previous item's values.
			holder.txtStatus.Text = SelectedItem.DsProblem;
			holder.txtStatus.SetTextColor(selectedColor);

			holder.txtBarcodeRead.Text = SelectedItem.DsBarcodeActual;
			holder.txtBarcodeRead.SetTextColor(selectedColor);

			holder.txtModel.Text = SelectedItem.DsModel;
			holder.txtModel.SetTextColor(selectedColor);
			holder.txtRecordedModel.Text = SelectedItem.DsModelActual;
			holder.txtRecordedModel.SetTextColor(selectedColor);
			
			holder.txtLogo.Text = SelectedItem.DsLogoType;
			holder.txtLogo.SetTextColor(selectedColor);
			holder.txtRecordedLogo.Text = SelectedItem.DsLogoTypeActual;
			holder.txtRecordedLogo.SetTextColor(selectedColor);

			holder.txtSerial.Text = SelectedItem.DsSerial;
			holder.txtSerial.SetTextColor(selectedColor);
			holder.txtRecordedSerial.Text = SelectedItem.DsSerialActual;
			holder.txtRecordedSerial.SetTextColor(selectedColor);

			holder.txtComment.Text = SelectedItem.DsComment;
			holder.txtComment.SetTextColor(selectedColor);

			return convertView;
		}
		#endregion
	}
}
