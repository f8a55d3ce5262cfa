/*
 * Binds a list of ProductCache entries to order-product rows and recycles each row's child views
 * through a RowHolder stored under Resource.Id.tag. GetView fills the name, the package-unit
 * stock, the last and proposed order, the quantity and the favorite styling. It then calls
 * DisplayStockInformation, which fills the three visit columns, the average and the currently
 * counted quantity. Both methods read shared state from UIFacade.CustomerStockInformation and
 * UIFacade.CurrentInventoryCounting, so that state must be loaded before the list is drawn.
 * DisplayStockInformation also writes the counted quantity back into the product's
 * CustomerBalanceDisplayDetail, so drawing a row changes that shared detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;
using Android.Widget;
using MobileLibrary;
using PRD;
using STO;

namespace iSalesDroid.Adapters
{
    public class OrderProductAdapter: BaseAdapter<ProductCache>
    {
        // Fields...
        Context AdapterContext { get; set; }
        /// <summary>
        /// The list passed to the constructor is kept as is, not copied, so Count and the indexer
        /// see later changes the caller makes to it.
        /// </summary>
        private List<ProductCache> DataList { get; set; }
        /// <summary>
        /// Holds the product of the row most recently bound by GetView and is overwritten on every
        /// call.
        /// </summary>
        private ProductCache RowItem { get; set; }
        private LayoutInflater Inflater { get; set; }

        /// <summary>
        /// Because the parameterless constructor is private, outside code has to supply a context
        /// and a list.
        /// </summary>
        private OrderProductAdapter()
            : base()
        { }

        public OrderProductAdapter(Context _context, List<ProductCache> _dataList)
            : base()
        {
            this.AdapterContext = _context;
            this.DataList = _dataList;
            // The inflater is created once here and reused for every new row.
            this.Inflater = LayoutInflater.FromContext(this.AdapterContext);
        }

        // Overridden accessors...
        public override ProductCache this[int position]
        {
            get { return this.DataList[position]; }
        }

        /// <summary>
        /// Public wrapper around the indexer. GetView reads the row's product through it.
        /// </summary>
        public ProductCache GetItemAtPosition(int position)
        {
            return this[position];
        }

        public override int Count
        {
            get { return this.DataList.Count; }
        }

        /// <returns>The row (product id) identifier.</returns>
        public override long GetItemId(int position)
        {
            // The row id is the product id, not the position, so list click handlers receive
            // IdProduct as their id argument.
            return this.DataList[position].IdProduct;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RowItem = GetItemAtPosition(position);

            RowHolder rowHolder;

            // Only a fresh row is inflated and has its child views looked up. A recycled row takes
            // its cached holder from the tag. Passing false lets the ListView attach the row
            // itself.
            if (convertView == null)
            {
                convertView = Inflater.Inflate(Resource.Layout.ListRowOrderProduct, parent, false);
                rowHolder = new RowHolder();
                rowHolder.imgFavorite = convertView.FindViewById<ImageView>(Resource.Id.ListRowOrderProduct_ImageView_IsFavorite);
                rowHolder.lblProductName = convertView.FindViewById<TextView>(Resource.Id.ListRowOrderProduct_TextView_ProductName);
                rowHolder.lblStock = convertView.FindViewById<TextView>(Resource.Id.ListRowOrderProduct_TextView_Stock);
                rowHolder.lblLast = convertView.FindViewById<TextView>(Resource.Id.ListRowOrderProduct_TextView_LastOrder);
                rowHolder.lblProposed = convertView.FindViewById<TextView>(Resource.Id.ListRowOrderProduct_TextView_ProposedOrder);
                rowHolder.lblQuantity = convertView.FindViewById<TextView>(Resource.Id.ListRowOrderProduct_TextView_Quantity);

                rowHolder.txtVisit1 = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit1);
                rowHolder.txtVisit2 = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit2);
                rowHolder.txtVisit3 = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit3);

                rowHolder.txtVisit1Order = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit1Order);
                rowHolder.txtVisit2Order = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit2Order);
                rowHolder.txtVisit3Order = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit3Order);
                rowHolder.txtVisit1Stock = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit1Stock);
                rowHolder.txtVisit2Stock = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit2Stock);
                rowHolder.txtVisit3Stock = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_Visit3Stock);

                rowHolder.txtVisitAverage = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_VisitAverage);
                rowHolder.txtCurrentlyCounted = convertView.FindViewById<TextView>(Resource.Id.AdapterOrderProduct_CurrentlyCounted);

                // The key must match the one read in the else branch. RowHolder derives from
                // Java.Lang.Object so that it can be stored as a view tag.
                convertView.SetTag(Resource.Id.tag, rowHolder);
            }
            else
            {
                // A recycled view is expected to carry a RowHolder under this key, because every
                // row this adapter inflates gets one.
                rowHolder = convertView.GetTag(Resource.Id.tag) as RowHolder;
            }

            rowHolder.lblProductName.Text = RowItem.DsProductLong;

            // Stock is taken only from the package unit. Units.Package is converted with
            // Extension.ToInt16 so it can be compared with IdUnit. Without a package unit the
            // label shows 0.
            ProductUnit packageUnit = RowItem.Units.FirstOrDefault(k => k.IdUnit.Equals(Extension.ToInt16(Units.Package)));

            if (packageUnit != null)
            {
                // "N0" gives a whole number with no decimals, padded left to five characters, so a
                // stock of 42 becomes "   42". That text is passed to With on the label resource
                // string.
                rowHolder.lblStock.Text = AdapterContext.GetString(Resource.String.order_product_list_stock_label).With(packageUnit.MtStockDealer.ToString("N0").PadLeft(5, ' '));
            }
            else
            {
                rowHolder.lblStock.Text = AdapterContext.GetString(Resource.String.order_product_list_stock_label).With(0.ToString("N0").PadLeft(5, ' '));
            }

            // Only the first detail matching the product is used. The last-order label shows
            // Visit1Order and the proposed label shows AverageSalesOut, each getting an empty
            // value when the nullable is null.
            if (UIFacade.CustomerStockInformation.Details.Where(e => e.IdProduct == RowItem.IdProduct).Any())
            {
                CustomerBalanceDisplayDetail Detail = UIFacade.CustomerStockInformation.Details.Where(e => e.IdProduct == RowItem.IdProduct).First();

                // Last order ...
                if (Detail.Visit1Order != null)
                    rowHolder.lblLast.Text = AdapterContext.GetString(Resource.String.order_product_list_last_order_label).With(Detail.Visit1Order.Value.ToString("N0").PadLeft(5, ' '));
                else
                    rowHolder.lblLast.Text = AdapterContext.GetString(Resource.String.order_product_list_last_order_label).With(string.Empty);

                // Proposed...
                if (Detail.AverageSalesOut != null)
                    rowHolder.lblProposed.Text = AdapterContext.GetString(Resource.String.order_product_list_proposed_label).With(Detail.AverageSalesOut.Value.ToString("N0").PadLeft(5, ' '));
                else
                    rowHolder.lblProposed.Text = AdapterContext.GetString(Resource.String.order_product_list_proposed_label).With(string.Empty);
            }
            else
            {
                 // Both labels are set explicitly so that a recycled row does not keep the
                 // previous product's values.
                 rowHolder.lblLast.Text = AdapterContext.GetString(Resource.String.order_product_list_last_order_label).With(string.Empty);
                 rowHolder.lblProposed.Text = AdapterContext.GetString(Resource.String.order_product_list_proposed_label).With(string.Empty);
            }

            // Fills the visit columns for the same product. This call also updates the shared
            // detail's CurrentInventoryCounting.
            this.DisplayStockInformation(rowHolder, RowItem);

            rowHolder.lblQuantity.Text = RowItem.DsQuantity;

            // Both branches set the visibility and the text colour, so a recycled row is always
            // restyled. Gone hides the favorite image without keeping its space.
            if (RowItem.FlFavorite)
            {
                rowHolder.imgFavorite.Visibility = ViewStates.Visible;
                rowHolder.lblProductName.SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.pelnonex_gold_text));
            }
            else
            {
                rowHolder.imgFavorite.Visibility = ViewStates.Gone;
                rowHolder.lblProductName.SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.pelnonex_blue));
            }

            return convertView;
        }

        /// <summary>
        /// Fills the per-visit date, order and stock columns, the average and the counted quantity
        /// for one product. When a detail exists, it stores the counted quantity on it.
        /// </summary>
        private void DisplayStockInformation(RowHolder rowHolder, ProductCache Product)
        {
            decimal? CurrentlyCountedQuantity;

            // Each visit date is shown as day/month, so 5 March becomes "05/03". A missing date
            // shows "-".
            if (UIFacade.CustomerStockInformation.Visit1Date != null)
                rowHolder.txtVisit1.Text = MobileLibrary.UIFacade.CustomerStockInformation.Visit1Date.Value.ToString("dd/MM");
            else
                rowHolder.txtVisit1.Text = "-";

            if (UIFacade.CustomerStockInformation.Visit2Date != null)
                rowHolder.txtVisit2.Text = MobileLibrary.UIFacade.CustomerStockInformation.Visit2Date.Value.ToString("dd/MM");
            else
                rowHolder.txtVisit2.Text = "-";

            if (UIFacade.CustomerStockInformation.Visit3Date != null)
                rowHolder.txtVisit3.Text = MobileLibrary.UIFacade.CustomerStockInformation.Visit3Date.Value.ToString("dd/MM");
            else
                rowHolder.txtVisit3.Text = "-";

            // Starts as null so that a product with no counting row shows "-".
            CurrentlyCountedQuantity = null;

            // Looks up the product's row in the current inventory counting. Only the first match
            // is used.
            CustomerBalanceDetail _detail = MobileLibrary.UIFacade.CurrentInventoryCounting.Details.FirstOrDefault(e => e.IdProduct == Product.IdProduct);

            if (_detail != null)
            {
                // Converts the count into base units by multiplying the shelf quantity by the
                // multiplier of the unit it was counted in, so 3 counted in a unit with multiplier
                // 12 gives 36. First throws InvalidOperationException if the product has no unit
                // with that IdUnit.
                CurrentlyCountedQuantity = _detail.MtShelfQuantity * Product.Units.First(e => e.IdUnit == _detail.IdUnit).MtMultiplier;
            }

            // Saldo atual...
            rowHolder.txtCurrentlyCounted.Text = CurrentlyCountedQuantity != null ? CurrentlyCountedQuantity.Value.ToString("N0") : "-";

            // This detail comes from CustomerStockInformation.Detail(IdProduct), a separate lookup
            // from the Details query used in GetView.
            CustomerBalanceDisplayDetail Detail = UIFacade.CustomerStockInformation.Detail(Product.IdProduct);

            // Without a detail, every visit, stock and average column shows "-".
            if (Detail == null)
            {
                // Visit1Order
                rowHolder.txtVisit1Order.Text = "-";
                rowHolder.txtVisit2Order.Text = "-";
                rowHolder.txtVisit3Order.Text = "-";

                rowHolder.txtVisit1Stock.Text = "-";
                rowHolder.txtVisit2Stock.Text = "-";
                rowHolder.txtVisit3Stock.Text = "-";

                rowHolder.txtVisitAverage.Text = "-";
            }
            else
            {
                // Writes the counted quantity, null included, into the shared detail. The detail
                // therefore reflects whichever count was current when the row was last drawn.
                Detail.CurrentInventoryCounting = CurrentlyCountedQuantity;

                // With a detail present, a null visit value shows as 0 rather than "-". Orders and
                // stocks use the default ToString, while the average uses "N0".
                rowHolder.txtVisit1Order.Text = Detail.Visit1Order.GetValueOrDefault().ToString();
                rowHolder.txtVisit2Order.Text = Detail.Visit2Order.GetValueOrDefault().ToString();
                rowHolder.txtVisit3Order.Text = Detail.Visit3Order.GetValueOrDefault().ToString();

                rowHolder.txtVisit1Stock.Text = Detail.Visit1Stock.GetValueOrDefault().ToString();
                rowHolder.txtVisit2Stock.Text = Detail.Visit2Stock.GetValueOrDefault().ToString();
                rowHolder.txtVisit3Stock.Text = Detail.Visit3Stock.GetValueOrDefault().ToString();

                rowHolder.txtVisitAverage.Text = Detail.AverageSalesOut.GetValueOrDefault().ToString("N0");
            }

        }
        // Types...
        internal class RowHolder : Java.Lang.Object
        {
            /// <summary>
            /// Caches the child views of one inflated row so that rebinding skips FindViewById.
            /// </summary>
            public ImageView imgFavorite { get; set; }
            public TextView lblProductName { get; set; }
            public TextView lblStock { get; set; }
            public TextView lblLast { get; set; }
            public TextView lblProposed { get; set; }
            public TextView lblQuantity { get; set; }
            public TextView txtVisit1 { get; set; }
            public TextView txtVisit2 { get; set; }
            public TextView txtVisit3 { get; set; }
            public TextView txtVisit1Order { get; set; }
            public TextView txtVisit2Order { get; set; }
            public TextView txtVisit3Order { get; set; }
            public TextView txtVisit1Stock { get; set; }
            public TextView txtVisit2Stock { get; set; }
            public TextView txtVisit3Stock { get; set; }
            public TextView txtVisitAverage { get; set; }
            public TextView txtCurrentlyCounted { get; set; }

        }

    }

}
