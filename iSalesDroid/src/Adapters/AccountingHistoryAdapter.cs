/*
 * Feeds an Android expandable list whose groups each hold a list of child rows, reading both
 * straight from the list passed to the constructor. GetGroupView and GetChildView inflate a fresh
 * row on every call and fill its labels from the DsEntry fields. Group and child ids come from
 * IdEntry, and HasStableIds reports true, so those values should stay fixed for the same row while
 * the adapter is in use. Children are display-only and cannot be selected.
 */
using System;
using System.Collections.Generic;
using STO;
using MobileLibrary;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace iSalesDroid.Adapters
{
    #region Class ExpandableGroupItem
    /// <summary>
    /// Derives from Java.Lang.Object so GetGroup can return it to the Android list as is; the same
    /// holds for ExpandableChildItem and GetChild.
    /// </summary>
    public class ExpandableGroupItem : Java.Lang.Object
    {
        public int IdEntry { get; set; }

        public string DsEntry { get; set; }

        //List de ExpandableChildItem
        public List<ExpandableChildItem> Childs { get; set; }
    }
    #endregion

    #region Class ExpandableChildItem
    public class ExpandableChildItem : Java.Lang.Object
    {
        public int IdEntry { get; set; }

        public string DsEntry { get; set; }

        public string DsEntry2 { get; set; }

        public string DsEntry3 { get; set; }

        public string DsEntry4 { get; set; }
    }
    #endregion
	
    public class AccountingHistoryAdapter : BaseExpandableListAdapter
    {
        #region Properties
        private List<ExpandableGroupItem> DataList { get; set; }
        private Context AdapterContext { get; set; }
        private LayoutInflater Inflater { get; set; }
        private ExpandableGroupItem GroupItem { get; set; }
        private ExpandableChildItem ChildItem { get; set; }        
        #endregion
		
        #region Constructor
        /// <summary>
        /// The private parameterless constructor leaves DataList and Inflater unset, so only the
        /// two-argument constructor gives a working adapter.
        /// </summary>
        private AccountingHistoryAdapter() { }
        public AccountingHistoryAdapter(Context _adapterContext, List<ExpandableGroupItem> _dataList)
        {
            AdapterContext = _adapterContext;
            DataList = _dataList;
            // The inflater is built once from the context and reused for every group and child
            // row.
            Inflater = LayoutInflater.From(AdapterContext);
        }
        #endregion

        #region Methods
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Out-of-range positions throw, and a group whose Childs is null makes this method,
            // GetChildId, GetChildView and GetChildrenCount throw NullReferenceException.
            return DataList[groupPosition].Childs[childPosition];
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return DataList[groupPosition].Childs[childPosition].IdEntry;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // ChildItem is overwritten on each call and only holds the child being rendered right
            // now.
            ChildItem = DataList[groupPosition].Childs[childPosition];
            // A new view is inflated every time and any recycled convertView is discarded;
            // attachToRoot false leaves it to the list to add the row to the parent.
            convertView = Inflater.Inflate(Resource.Layout.AccountingHistoryChildLayout, parent, false);
            // DsEntry to DsEntry4 fill the date, invoice, amount and balance labels in that order.
            convertView.FindViewById<TextView>(Resource.Id.tvLabelDate).Text = ChildItem.DsEntry;
            convertView.FindViewById<TextView>(Resource.Id.tvLabelInvoice).Text = ChildItem.DsEntry2;
            convertView.FindViewById<TextView>(Resource.Id.tvLabelAmount).Text = ChildItem.DsEntry3;
            convertView.FindViewById<TextView>(Resource.Id.tvLabelBalance).Text = ChildItem.DsEntry4;
            return convertView;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return DataList[groupPosition].Childs.Count;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return DataList[groupPosition];
        }

        public override long GetGroupId(int groupPosition)
        {
            return DataList[groupPosition].IdEntry;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            GroupItem = DataList[groupPosition];
            convertView = Inflater.Inflate(Resource.Layout.AccountingHistoryGroupLayout, parent, false);
            // The group header shows only DsEntry in the currency label, on a slate gray
            // background with 10 pixels of padding above and below.
            convertView.FindViewById<TextView>(Resource.Id.tvLabelCurrency).Text = GroupItem.DsEntry;
            convertView.SetBackgroundColor(Android.Graphics.Color.SlateGray);
            convertView.SetPadding(0, 10, 0, 10);
            return convertView;
        }

        public override int GroupCount
        {
            get
            {
                return DataList.Count;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                // True tells the list that the ids from GetGroupId and GetChildId stay with the
                // same data across data changes.
                return true;
            }
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Returning false for every child means taps on child rows are not treated as
            // selections.
            return false;
        }
        #endregion
    }
}
