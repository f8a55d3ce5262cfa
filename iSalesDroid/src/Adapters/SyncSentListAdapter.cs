/*
 * Lists the per-entry results of a sync send, with each row showing a name and its success and
 * failure counts. Rows are recycled by caching their text views in a RowHolder under
 * Resource.Id.tag. Only entries with failures are enabled. DsError is kept on the entry but is not
 * shown by GetView.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace iSalesDroid.Adapters
{
    public class SyncSentListEntry : Object
    {
        public int IdEntry { get; set; }
        public string DsEntry { get; set; }
        /// <summary>
        /// The counts are shown in their plain ToString form.
        /// </summary>
        public int MtSuccess { get; set; }
        public int MtFail { get; set; }
        public string DsError { get; set; }
    }

    public class SyncSentListAdapter : BaseAdapter<SyncSentListEntry>
    {
        Context AdapterContext { get; set; }
        private List<SyncSentListEntry> DataList { get; set; }
        private LayoutInflater Inflater { get; set; }
        private SyncSentListEntry RowItem { get; set; }

        public SyncSentListAdapter(Context context, List<SyncSentListEntry> dataList)

            : base()
        {
            this.AdapterContext = context;
            this.DataList = dataList;
            this.Inflater = LayoutInflater.FromContext(this.AdapterContext);
        }

        public override SyncSentListEntry this[int position]
        {
            get { return this.DataList[position]; }
        }

        public override int Count
        {
            get { return this.DataList.Count; }
        }

        public override long GetItemId(int position)
        {
            return this.DataList[position].IdEntry;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RowItem = DataList[position];
            RowHolder rowHolder = null;

            // Only a new row is inflated and has its views looked up. A recycled row reuses the
            // holder stored under the same tag key.
            if (convertView == null)
            {
                convertView = Inflater.Inflate(Resource.Layout.ListRowSyncSentList, parent, false);
                rowHolder = new RowHolder();

                rowHolder.lblName = convertView.FindViewById<TextView>(Resource.Id.ListRowSyncSentList_TableName);
                rowHolder.lblSuccess = convertView.FindViewById<TextView>(Resource.Id.ListRowSyncSentList_Success);
                rowHolder.lblFail = convertView.FindViewById<TextView>(Resource.Id.ListRowSyncSentList_Fail);

                convertView.SetTag(Resource.Id.tag, rowHolder);
            }
            else
            {
                rowHolder = convertView.GetTag(Resource.Id.tag) as RowHolder;
            }

            // All three fields are set on every bind, so recycled rows never show stale text.
            rowHolder.lblName.Text = RowItem.DsEntry;
            rowHolder.lblSuccess.Text = RowItem.MtSuccess.ToString();
            rowHolder.lblFail.Text = RowItem.MtFail.ToString();

            return convertView;
        }

        public override bool IsEnabled(int position)
        {
            // Any nonzero MtFail enables the row. With MtFail 0 the row cannot be selected,
            // whatever MtSuccess holds.
            if (this[position].MtFail != 0)
            {
                return true;
            }
            return false;
        }

        // Types...
        private class RowHolder : Java.Lang.Object
        {
            /// <summary>
            /// RowHolder derives from Java.Lang.Object so that it can be stored as a view tag.
            /// </summary>
            public TextView lblName { get; set; }
            public TextView lblSuccess { get; set; }
            public TextView lblFail { get; set; }
        }
    }
}
