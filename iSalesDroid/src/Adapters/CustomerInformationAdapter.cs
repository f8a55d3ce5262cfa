/*
 * Backs a navigation-style list of customer information rows and picks a cell layout for each
 * entry from its IdItemType: separators, plain cells for None, Button and Action, and navigation
 * cells that can show a task status icon. Each GetView call inflates a new cell. IsEnabled reports
 * only Navigation and Action rows as enabled, so only those rows respond to taps.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using STO;
using CUS;

namespace iSalesDroid.Adapters
{
    /// <summary>
    /// FlShowImage and IdTaskStatus are read only for Navigation rows.
    /// </summary>
    public class CustomerInfoEntry : Java.Lang.Object
    {
        public int IdEntry { get; set; }

        public string DsEntry { get; set; }

        public string DsEntryInfo { get; set; }

        public CustomerInfoTaskStatus IdTaskStatus { get; set; }

        public ItemType IdItemType { get; set; }

        public bool FlShowImage { get; set; }
    }

    public class CustomerInfoAdapter : BaseAdapter<CustomerInfoEntry>
    {
        #region Properties
        private List<CustomerInfoEntry> DataList { get; set; }
        private Context AdapterContext { get; set; }
        private LayoutInflater Inflater { get; set; }
        /// <summary>
        /// Holds only the entry being rendered by the current GetView call.
        /// </summary>
        private CustomerInfoEntry SelectedItem { get; set; }        
        #endregion

        #region Constructors
        /// <summary>
        /// The parameterless constructor leaves DataList and Inflater null, so Count or GetView
        /// would throw on such an instance.
        /// </summary>
        public CustomerInfoAdapter() { }
        public CustomerInfoAdapter(Context _adapterContext, List<CustomerInfoEntry> _dataList)
        {
            AdapterContext = _adapterContext;
            DataList = _dataList;
            Inflater = LayoutInflater.FromContext(AdapterContext);
        }
        #endregion

        #region Methods
        public override CustomerInfoEntry this[int position]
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
            SelectedItem = this[position];

            // An IdItemType that none of the branches below handles leaves convertView as it was
            // passed in, which is then returned unchanged.
            if (SelectedItem.IdItemType == ItemType.Seperator)
            {
                // Inflating with a null root means the cell is created without a parent and gets
                // no layout params from one.
                convertView = Inflater.Inflate(Resource.Layout.NavigationListSeperatorCell, null);
            }
            else if (SelectedItem.IdItemType == ItemType.None || SelectedItem.IdItemType == ItemType.Button || SelectedItem.IdItemType == ItemType.Action)
            {
                convertView = Inflater.Inflate(Resource.Layout.NavigationListButtonCell, null);
                convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = SelectedItem.DsEntry;
                convertView.FindViewById<TextView>(Resource.Id.cellInfo).Text = SelectedItem.DsEntryInfo;
            }
            else if (SelectedItem.IdItemType == ItemType.Navigation)
            {
                convertView = Inflater.Inflate(Resource.Layout.NavigationListNavigateCell, null);
                convertView.FindViewById<TextView>(Resource.Id.cellTitle).Text = SelectedItem.DsEntry;
                convertView.FindViewById<TextView>(Resource.Id.cellInfo).Text = SelectedItem.DsEntryInfo;

                // Required shows the minus icon and Finished shows the check icon; any other
                // status still makes the image visible but keeps the image defined in the layout,
                // since the cell is freshly inflated.
                if (SelectedItem.FlShowImage)
                {
                    if (SelectedItem.IdTaskStatus == CustomerInfoTaskStatus.Required)
                    {
                        convertView.FindViewById<ImageView>(Resource.Id.cellImage).SetImageResource(Resource.Drawable.minus);
                    }
                    else if (SelectedItem.IdTaskStatus == CustomerInfoTaskStatus.Finished)
                    {
                        convertView.FindViewById<ImageView>(Resource.Id.cellImage).SetImageResource(Resource.Drawable.check);
                    }

                    convertView.FindViewById<ImageView>(Resource.Id.cellImage).Visibility = ViewStates.Visible;
                }
                else
                {
                    convertView.FindViewById<ImageView>(Resource.Id.cellImage).Visibility = ViewStates.Gone;
                }
            }

            return convertView;
        }

        public override bool IsEnabled(int position)
        {
            // Navigation and Action rows are enabled; Button, None and Seperator rows are not,
            // even though Button rows use the same cell as Action rows.
            if (this[position].IdItemType == ItemType.Navigation || this[position].IdItemType == ItemType.Action)
                return true;

            return false;
        }
        #endregion
    }
}
