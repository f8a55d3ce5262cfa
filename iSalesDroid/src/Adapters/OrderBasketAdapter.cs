/*
 * Shows the order basket: each OrderBasketEntry becomes a Row_OrderBasket row with a product
 * label, gross, unit price and discount lines, quantity and stock. Recycled rows keep a RowHolder
 * under the keyed tag Resource.String.AppTag. The row background marks free and discounted lines,
 * and the quantity colour marks the unit kind. Every row is clickable.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters {
  /// <summary>
  /// One basket line; the gross, price and discount amounts may be missing, while quantity and
  /// stock always hold a value.
  /// </summary>
  public class OrderBasketEntry: Java.Lang.Object {
    public int IdProduct { get; set; }
    public int IdUnit { get; set; }
    public string DsProduct { get; set; }
    public string DsProductNo { get; set; }
    public decimal? MtGross { get; set; }
    public decimal? MtUnitPrice { get; set; }
    public decimal? MtDiscount { get; set; }
    public decimal MtQuantity { get; set; }
    public decimal MtStock { get; set; }
    public string DsUnit { get; set; }
    public string DsStockUnit { get; set; }
    public bool FlFree { get; set; }
  }

  public class OrderBasketAdapter: BaseAdapter<OrderBasketEntry> {
    #region Auxiliar Classes
    /// <summary>
    /// Caches the six row TextViews; it is stored under a keyed tag, which leaves the view's plain
    /// Tag free.
    /// </summary>
    class RowHolder: Java.Lang.Object {
      public TextView lblProduct { get; set; }
      public TextView lblText1 { get; set; }
      public TextView lblText2 { get; set; }
      public TextView lblText3 { get; set; }
      public TextView lblQuantity { get; set; }
      public TextView lblStock { get; set; }
    }
    #endregion
    #region Class Members Declaration
    Context AdapterContext { get; set; }
    List<OrderBasketEntry> DataList { get; set; }
    OrderBasketEntry RowItem { get; set; }
    LayoutInflater Inflater {get;set;}
    #endregion

    OrderBasketAdapter() : base() {}

    public OrderBasketAdapter(Context _adapterContext, List<OrderBasketEntry> _dataList) : base() {
      AdapterContext = _adapterContext;
      DataList = _dataList;
      Inflater = LayoutInflater.FromContext(AdapterContext);
    }

    public override OrderBasketEntry this[int position] {
    	get { return DataList[position]; }
    }

    public override int Count {
    	get { return this.DataList.Count; }
    }

    /// <summary>
    /// IdProduct is the row id, so two basket lines for the same product share an id.
    /// </summary>
    public override long GetItemId(int position) {
    	return DataList[position].IdProduct;
    }

    public override View GetView(int position, View convertView, ViewGroup parent) {
      RowItem = this[position];
      RowHolder holder = null;
    	
    	if(convertView == null)
    	{
    		convertView = Inflater.Inflate(Resource.Layout.Row_OrderBasket, parent, false);
    		holder = new RowHolder();
    		holder.lblProduct = convertView.FindViewById<TextView>(Resource.Id.orderBasketProduct);
        holder.lblText1 = convertView.FindViewById<TextView>(Resource.Id.orderBasketText1);
        holder.lblText2 = convertView.FindViewById<TextView>(Resource.Id.orderBasketText2);
        holder.lblText3 = convertView.FindViewById<TextView>(Resource.Id.orderBasketText3);
        holder.lblQuantity = convertView.FindViewById<TextView>(Resource.Id.orderBasketQuantity);
        holder.lblStock = convertView.FindViewById<TextView>(Resource.Id.orderBasketStock);
        
        // The key must match the one GetTag uses below, or the holder lookup on a recycled row
        // returns null.
        convertView.SetTag(Resource.String.AppTag, holder);
    	}
    	else
    	{
    		holder = convertView.GetTag(Resource.String.AppTag) as RowHolder;
    	}
    	
    	// For example, DsProductNo "A12" and DsProduct "Cola" give "A12 - Cola".
    	holder.lblProduct.Text = RowItem.DsProductNo + " - " + RowItem.DsProduct;
      // Missing gross, price or discount values are shown as 0 through GetValueOrDefault; each
      // label text comes from a string resource and is combined with the amount by With.
      holder.lblText1.Text = AdapterContext.GetString(Resource.String.OrderBasketGrossStr).With(RowItem.MtGross.GetValueOrDefault(0));
      holder.lblText2.Text = AdapterContext.GetString(Resource.String.OrderBasketPriceStr).With(RowItem.MtUnitPrice.GetValueOrDefault(0));
      holder.lblText3.Text = AdapterContext.GetString(Resource.String.OrderBasketDiscountStr).With(RowItem.MtDiscount.GetValueOrDefault(0));
      holder.lblQuantity.Text = RowItem.MtQuantity + " " + RowItem.DsUnit;
      holder.lblStock.Text = RowItem.MtStock + " " + RowItem.DsStockUnit;
    	
    	// Free takes precedence over discount, so a free line keeps the free background even if it
    	// carries a discount. A discount must be set and above 0 to count. The background is set
    	// on every call so a recycled row loses the previous line's background.
    	if(RowItem.FlFree)
        convertView.SetBackgroundResource(Resource.Drawable.cart_freeitem_background);
      else {
        if(RowItem.MtDiscount.HasValue && RowItem.MtDiscount > 0)
          convertView.SetBackgroundResource(Resource.Drawable.discount_cart_background);
        else
          convertView.SetBackgroundResource(Resource.Drawable.cart_background);
      }
      
    	// IdUnit is mapped to PRD.Units through ObjectToEnum. Units and Boxes each get their own
    	// colour, and any other unit falls back to darkgreen.
    	if(RowItem.IdUnit.ObjectToEnum<PRD.Units>().Equals(PRD.Units.Units))
          holder.lblQuantity.SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.units));
        else if(RowItem.IdUnit.ObjectToEnum<PRD.Units>().Equals(PRD.Units.Boxes))
          holder.lblQuantity.SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.boxes));
        else
          holder.lblQuantity.SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.darkgreen));
      
    	return convertView;
    }

    public override bool IsEnabled(int position) {
    	return true;
    }
  }
}
