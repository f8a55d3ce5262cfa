/*
 * Renders a generic navigation list of GenericListEntry rows. It picks a cell layout from
 * IdItemType, and for rows other than Button and Seperator it also sets a border background from
 * IdItemOrder, so consecutive rows appear as one grouped box. Each GetView call inflates a new
 * cell. The entry's IsEnabled flag greys out HeaderDetail text and, together with the Button and
 * Navigation types, decides which rows the list treats as clickable.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace iSalesDroid.Adapters
{
    #region Class GenericListEntry
    /// <summary>
    /// Unlike the other entry types, this one is a plain C# class and the adapter hands it out only
    /// through the typed indexer.
    /// </summary>
    public class GenericListEntry
    {
        public int IdEntry { get; set; }

        public string DsEntry { get; set; }

        public string DsEntryInfo { get; set; }

        public ItemOrder IdItemOrder { get; set; }

        public ItemType IdItemType { get; set; }

        public bool IsEnabled { get; set;}

        public Dictionary<int, string> DataSource { get; set; }
    }
    #endregion
	
	public class GenericListAdapter : BaseAdapter<GenericListEntry>
    {
        #region Properties
		private Context AdapterContext { get; set; }
        private List<GenericListEntry> DataList { get; set; }
        private LayoutInflater Inflater { get; set; }
        /// <summary>
        /// DataItem is overwritten on each call and only holds the entry being rendered.
        /// </summary>
        private GenericListEntry DataItem { get; set; }
        #endregion 
		
        #region Constructor
        public GenericListAdapter(Context context, List<GenericListEntry> dataList)
        {
            AdapterContext = context;
            DataList = dataList;
			Inflater = LayoutInflater.FromContext(AdapterContext);
        }
        #endregion

        #region Methods
        public override GenericListEntry this[int position]
        {
            get { return DataList[position]; }
        }

        public override int Count
        {
            get { return DataList.Count; }
        }

        public override long GetItemId(int position)
        {
            return DataList[position].IdEntry;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataItem = DataList[position];

            //Linha button de acao.
            if (DataItem.IdItemType == ItemType.Button)
            {
                // Button rows set only the title and keep the layout's own background, because the
                // IdItemOrder step below runs only in the final else branch.
                convertView = Inflater.Inflate(Resource.Layout.NavigationListButtonCell, null);
                convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = DataItem.DsEntry;
            }
            else if (DataItem.IdItemType == ItemType.Seperator)
            {
                // Separator rows likewise skip the border background.
                convertView = Inflater.Inflate(Resource.Layout.NavigationListSeperatorCell, null);
            }
            else
            {
                if (DataItem.IdItemType == ItemType.Navigation)
                {
                    // The image is always hidden. The info label is made visible and filled only
                    // when DsEntryInfo has text; otherwise it keeps the layout's default.
                    convertView = Inflater.Inflate(Resource.Layout.NavigationListNavigateCell, null);
                    convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = DataItem.DsEntry;
                    convertView.FindViewById<ImageView>(Resource.Id.cellImage).Visibility = ViewStates.Gone;

                    if (!string.IsNullOrEmpty(DataItem.DsEntryInfo))
                    {
                        TextView info = convertView.FindViewById<TextView>(Resource.Id.cellInfo);
                        info.Visibility = ViewStates.Visible;
                        info.Text = DataItem.DsEntryInfo;
                    }
                }
                else if (DataItem.IdItemType == ItemType.HeaderDetail)
                {
                    // HeaderDetail rows use their own cell layout, and a disabled entry has its
                    // title, and its info if present, drawn in gray.
                    convertView = Inflater.Inflate(Resource.Layout.NavigationListDetailHeaderCell, null);
                    convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = DataItem.DsEntry;
                    convertView.FindViewById<ImageView>(Resource.Id.cellImage).Visibility = ViewStates.Gone;

                    if (!DataItem.IsEnabled)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.cellTitle).SetTextColor(Android.Graphics.Color.Gray);
                    }

                    if (!string.IsNullOrEmpty(DataItem.DsEntryInfo))
                    {
                        TextView info = convertView.FindViewById<TextView>(Resource.Id.cellInfo);
                        info.Visibility = ViewStates.Visible;
                        info.Text = DataItem.DsEntryInfo;

                        if (!DataItem.IsEnabled)
                        {
                            info.SetTextColor(Android.Graphics.Color.Gray);
                        }
                    }
                }
                else
                {
                    // Any other type, such as None or Action, falls back to the button cell and
                    // shows both title and info.
                    convertView = Inflater.Inflate(Resource.Layout.NavigationListButtonCell, null);
                    convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = DataItem.DsEntry;
                    convertView.FindViewById<TextView>(Resource.Id.cellInfo).Text = DataItem.DsEntryInfo;
                }

                //Set do background including border.
                if (DataItem.IdItemOrder == ItemOrder.First)
                {
                    convertView.SetBackgroundResource(Resource.Drawable.selector_navigationlist_cell_topborder);
                }
                else if (DataItem.IdItemOrder == ItemOrder.Last)
                {
                    convertView.SetBackgroundResource(Resource.Drawable.selector_navigationlist_cell_bottomborder);             
                }
                else if (DataItem.IdItemOrder == ItemOrder.One)
                {
                    convertView.SetBackgroundResource(Resource.Drawable.selector_navigationlist_cell_allborder);       
                }
                else
                {
                    convertView.SetBackgroundResource(Resource.Drawable.selector_navigationlist_cell_noborder);
                }
            }

            return convertView;
        }

        public override bool IsEnabled(int position)
        {
            // Button and Navigation rows are always enabled; every other type depends on the
            // entry's IsEnabled flag, so a HeaderDetail row with IsEnabled false cannot be
            // clicked.
            if(DataList[position].IdItemType == ItemType.Button || DataList[position].IdItemType == ItemType.Navigation || DataList[position].IsEnabled==true)
                return true;

            return false;
        }
        #endregion
    }
}
