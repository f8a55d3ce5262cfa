/*
 * Drives a navigation list of NavigationEntry items in which IdItemType picks one of three row
 * layouts. Child rows show two texts, navigation and action rows add an optional icon, and
 * separators show only the separator layout. Rows are inflated anew on each GetView call, and only
 * navigation and action entries accept clicks.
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
  /// Tag carries caller-defined data along with the entry; the adapter itself never reads it.
  /// </summary>
  public class NavigationEntry {
    public int IdEntry { get; set; }
    public string DsEntry { get; set; }
    public string DsEntryInfo { get; set; }
    public Bitmap Image { get; set; }
    public ItemType IdItemType { get; set; }
    public object Tag { get; set; }
  }
  
  public class NavigationAdapter: BaseAdapter<NavigationEntry> {
    #region Class Members Declaration
  	Context AdapterContext { get; set; }
    List<NavigationEntry> DataList { get; set; }
    LayoutInflater Inflater {get;set;}
    /// <summary>
    /// Set by each GetView call to the entry being drawn, so it is only a per-call working value.
    /// </summary>
    NavigationEntry SelectedItem { get; set; }
    #endregion

    NavigationAdapter():base() {}

    public NavigationAdapter(Context _adapterContext, List<NavigationEntry> _dataList) : base() {
      AdapterContext = _adapterContext;
      DataList = _dataList;
      Inflater = LayoutInflater.FromContext(AdapterContext);
    }

    /// <summary>
    /// Returns the stored entry object itself, so changes made to it show up the next time its row
    /// is drawn.
    /// </summary>
    public override NavigationEntry this[int position] {
    	get { return DataList[position]; }
    }

    public override int Count {
    	get { return this.DataList.Count; }
    }

    /// <summary>
    /// IdEntry becomes the row id, so duplicate IdEntry values give duplicate row ids.
    /// </summary>
    public override long GetItemId(int position) {
    	return DataList[position].IdEntry;
    }

    /// <summary>
    /// Child, Navigation (also used for Action) and Seperator each get their own layout; any other type returns
    /// convertView unchanged, which may be null or a row of a different type.
    /// </summary>
    public override View GetView(int position, View convertView, ViewGroup parent) {
      SelectedItem = this[position];
      
    	if(SelectedItem.IdItemType == ItemType.Child) {
        convertView = Inflater.Inflate(Resource.Layout.Row_Child, null);
        convertView.FindViewById<TextView>(Resource.Id.txtItem).Text = SelectedItem.DsEntry;
        convertView.FindViewById<TextView>(Resource.Id.navigationItemInformation).Text = SelectedItem.DsEntryInfo;
    	}
    	else if(SelectedItem.IdItemType == ItemType.Navigation || SelectedItem.IdItemType == ItemType.Action) {
        convertView = Inflater.Inflate(Resource.Layout.Row_Navigation, null);
        convertView.FindViewById<TextView>(Resource.Id.txtItem).Text = SelectedItem.DsEntry;
        convertView.FindViewById<TextView>(Resource.Id.navigationItemInformation).Text = SelectedItem.DsEntryInfo;
        
        ImageView dataImage = convertView.FindViewById<ImageView>(Resource.Id.mainItemImage);
        // Hiding the image with Gone rather than Invisible frees its space for the texts when an
        // entry has no icon.
        if(SelectedItem.Image != null) {
          dataImage.SetImageBitmap(SelectedItem.Image);
          dataImage.Visibility = ViewStates.Visible;
        }
        else
          dataImage.Visibility = ViewStates.Gone;
    	}
    	else if(SelectedItem.IdItemType == ItemType.Seperator) {
        convertView = Inflater.Inflate(Resource.Layout.Row_Seperator, null);
    	}
    	
    	return convertView;
    }

    /// <summary>
    /// Child and separator rows, and any other type, return false and so cannot be clicked.
    /// </summary>
    public override bool IsEnabled(int position) {
      ItemType itemType = this[position].IdItemType;
      if(itemType == ItemType.Navigation || itemType == ItemType.Action)
        return true;
      else
        return false;
    }
  }
}
