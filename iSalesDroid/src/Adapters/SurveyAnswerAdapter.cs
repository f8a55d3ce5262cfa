/*
 * Lists survey answer choices with a checkbox row layout in Multiple choice mode or a radio row
 * layout in Single mode. The first and last rows get their own backgrounds to round the ends of
 * the group. A new row is inflated on each call.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters {
  public class SurveyAnswerAdapter : BaseAdapter<GenericListEntry> {
    #region Class Members Declaration
    Context AdapterContext { get; set; }
    List<GenericListEntry> DataList { get; set; }
    LayoutInflater Inflater { get; set; }
    /// <summary>
    /// Fixed at construction; it decides which row layout GetView inflates.
    /// </summary>
    ChoiceMode Mode { get; set; }
    
    TextView Entry { get; set; }
    ImageView Image { get; set; }
    
    GenericListEntry DataItem { get; set; }
    #endregion

    public SurveyAnswerAdapter(Context context, ChoiceMode mode, List<GenericListEntry> dataList) : base() {
      AdapterContext = context;
      DataList = dataList;
      Mode = mode;
      Inflater = LayoutInflater.FromContext(AdapterContext);
    }

    public override GenericListEntry this[int position] {
      get { return DataList[position]; }
    }

    public override int Count {
      get { return this.DataList.Count; }
    }

    public override long GetItemId(int position) {
      return DataList[position].IdEntry;
    }

    public override View GetView(int position, View convertView, ViewGroup parent) {
      if(Mode == ChoiceMode.Multiple)
        convertView = Inflater.Inflate(Resource.Layout.Row_SurveyAnswerCheck, null);
      else if(Mode == ChoiceMode.Single)
        convertView = Inflater.Inflate(Resource.Layout.Row_SurveyAnswerRadio, null);
      
      DataItem = this[position];
      Entry = convertView.FindViewById<TextView>(Resource.Id.txtItem);
      Entry.Text = DataItem.DsEntry;
      
      // Count == 1 is checked first because a lone row is both first and last and needs the fully
      // rounded background; middle rows keep the layout's own background.
      if(Count == 1)
        convertView.SetBackgroundResource(Resource.Drawable.mainlist_item_background);
      else if(position == 0)
        convertView.SetBackgroundResource(Resource.Drawable.topmainlist_item_background);
      else if(position == Count - 1)
        convertView.SetBackgroundResource(Resource.Drawable.bottommainlist_item_background);
      
      return convertView;
    }

    /// <summary>
    /// Defers to BaseAdapter, which treats every row as enabled.
    /// </summary>
    public override bool IsEnabled(int position) {
      return base.IsEnabled(position);
    }
  }
}
