/*
 * Lists products for the customer stock screen. Each row shows the product name, four visit dates,
 * the order quantity for that product at each visit, and the product's quantity string. Visit
 * dates and per-product orders come from the shared UIFacade.CustomerStockInformation, so that
 * data must be loaded before the list draws. Rows are recycled through a RowHolder kept under a
 * keyed tag, so the ten label lookups run only once per view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using STO;
using MobileLibrary;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters
{
	public class CustomerInventoryAdapter : BaseAdapter
	{
		private Context AdapterContext { get; set; }
		private List<PRD.ProductCache> DataList { get; set; }
		private LayoutInflater Inflater { get; set; }
        private PRD.ProductCache CellItem { get; set; }
		
		public CustomerInventoryAdapter(Context _context, List<PRD.ProductCache> _dataList)
		{
			AdapterContext = _context;
			DataList = _dataList;
			Inflater = LayoutInflater.FromContext(AdapterContext);
		}

		public override int Count
		{
			get
			{
				return DataList.Count;
			}
		}

		/// <summary>
		/// Every position yields null here, so callers get no item object from the list and must
		/// look rows up by GetItemId or in their own copy of the list.
		/// </summary>
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		public override long GetItemId (int position)
		{
            // The row id is the product's IdProduct, which is also the key used below to find that
            // product's order details.
            return DataList[position].IdProduct;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			RowHolder holder;

			// CellItem is overwritten on each call and only holds the product for the row being
			// filled.
			CellItem = DataList [position];
			
			// A null convertView means no recycled row is available, so a new one is inflated and
			// its labels are looked up and cached once.
			if (convertView == null)
			{
				convertView = Inflater.Inflate (Resource.Layout.CustomerInformationStockDetailRow, parent, false);

				holder = new RowHolder ();
				holder.lblProductName = convertView.FindViewById<TextView> (Resource.Id.tvLabelProductName);
				holder.lblWeek1 		= convertView.FindViewById<TextView> (Resource.Id.lblWoche1);
				holder.lblWeek2 		= convertView.FindViewById<TextView> (Resource.Id.lblWoche2);
				holder.lblWeek3 		= convertView.FindViewById<TextView> (Resource.Id.lblWoche3);
				holder.lblWeek4 		= convertView.FindViewById<TextView> (Resource.Id.lblWoche4);
				holder.lblQuantity1		= convertView.FindViewById<TextView> (Resource.Id.lblMenge1);
				holder.lblQuantity2	= convertView.FindViewById<TextView> (Resource.Id.lblMenge2);
				holder.lblQuantity3	= convertView.FindViewById<TextView> (Resource.Id.lblMenge3);
				holder.lblQuantity4	= convertView.FindViewById<TextView> (Resource.Id.lblMenge4);
                holder.lblQuantity		= convertView.FindViewById<TextView> (Resource.Id.lblNetumsatz);

				// The holder is stored under the Resource.Id.tag_first key and read back with that
				// same key below, which leaves the view's plain Tag free.
				convertView.SetTag (Resource.Id.tag_first, holder);
			}
			else
			{
				holder = convertView.GetTag (Resource.Id.tag_first) as RowHolder;
			}

			holder.lblProductName.Text = CellItem.DsProductLong;
			// Dates are formatted as day.month, so 7 March becomes "07.03", and a missing date
			// shows "-". All rows show the same four dates because they come from the shared stock
			// information, not from the product.
			holder.lblWeek1.Text 	   = MobileLibrary.UIFacade.CustomerStockInformation.Visit1Date.HasValue ? MobileLibrary.UIFacade.CustomerStockInformation.Visit1Date.Value.ToString("dd.MM") : "-";
			holder.lblWeek2.Text 	   = MobileLibrary.UIFacade.CustomerStockInformation.Visit2Date.HasValue ? MobileLibrary.UIFacade.CustomerStockInformation.Visit2Date.Value.ToString("dd.MM") : "-";
			holder.lblWeek3.Text 	   = MobileLibrary.UIFacade.CustomerStockInformation.Visit3Date.HasValue ? MobileLibrary.UIFacade.CustomerStockInformation.Visit3Date.Value.ToString("dd.MM") : "-";
			holder.lblWeek4.Text 	   = MobileLibrary.UIFacade.CustomerStockInformation.Visit4Date.HasValue ? MobileLibrary.UIFacade.CustomerStockInformation.Visit4Date.Value.ToString("dd.MM") : "-";

            // Takes the first detail whose IdProduct is set and equals this product's id; details
            // without a product id are skipped. Every label is set in both branches so that a
            // recycled row never shows values left over from another product.
            var detailForArticle = MobileLibrary.UIFacade.CustomerStockInformation.Details.FirstOrDefault(e => e.IdProduct != null && e.IdProduct.Value.Equals(CellItem.IdProduct));

            if (detailForArticle != null)
            {
                holder.lblQuantity1.Text = detailForArticle.Visit1Order.HasValue ? detailForArticle.Visit1Order.Value.ToString() : "-";
                holder.lblQuantity2.Text = detailForArticle.Visit2Order.HasValue ? detailForArticle.Visit2Order.Value.ToString() : "-";
                holder.lblQuantity3.Text = detailForArticle.Visit3Order.HasValue ? detailForArticle.Visit3Order.Value.ToString() : "-";
                holder.lblQuantity4.Text = detailForArticle.Visit4Order.HasValue ? detailForArticle.Visit4Order.Value.ToString() : "-";
            }
            else
            {
                holder.lblQuantity1.Text = "-";
                holder.lblQuantity2.Text = "-";
                holder.lblQuantity3.Text = "-";
                holder.lblQuantity4.Text = "-";
            }
            // The last label takes the product's DsQuantity string exactly as stored.
            holder.lblQuantity.Text = CellItem.DsQuantity;

			return convertView;
		}

		/// <summary>
		/// Derives from Java.Lang.Object because SetTag only stores Java objects.
		/// </summary>
		class RowHolder : Java.Lang.Object
		{
			public TextView lblProductName { get; set; }
			public TextView lblWeek1 { get; set; }
			public TextView lblWeek2 { get; set; }
			public TextView lblWeek3 { get; set; }
			public TextView lblWeek4 { get; set; }
			public TextView lblQuantity1 { get; set; }
			public TextView lblQuantity2 { get; set; }
			public TextView lblQuantity3 { get; set; }
			public TextView lblQuantity4 { get; set; }
			public TextView lblQuantity { get; set; }
		}
	}
}
