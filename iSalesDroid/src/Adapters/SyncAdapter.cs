/*
 * Shows sync progress as a list of SyncEntry rows. Entries of type Group are headers with a
 * progress bar, and all other entries are plain item rows. GetView inflates a new layout on every
 * call, chosen by IdItemType, and IsEnabled keeps the headers from being selected.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace iSalesDroid.Adapters
{
    /// <summary>
    /// Object resolves to Java.Lang.Object through the using directive, since System is not
    /// imported here.
    /// </summary>
    public class SyncEntry : Object
    {
        public int IdEntry { get; set; }
        public string DsEntry { get; set; }
        public string DsEntryInfo { get; set; }
        /// <summary>
        /// MtProcess and MtMaxProcess feed the header's progress bar only when Indeterminate is
        /// false.
        /// </summary>
        public int MtProcess { get; set; }
        public int MtMaxProcess { get; set; }
        public bool Indeterminate { get; set; }
        public SyncItemType IdItemType { get; set; }
        public SyncProcessType IdProcessType { get; set; }
    }

    public class SyncAdapter : BaseAdapter<SyncEntry>
    {
        Context AdapterContext { get; set; }
        private List<SyncEntry> DataList { get; set; }
        private LayoutInflater Inflater { get; set; }
        private SyncEntry RowItem { get; set; }
        /// <summary>
        /// Refers to the progress bar of the group row bound most recently and is reassigned for
        /// each group row.
        /// </summary>
        private ProgressBar ProcessBar { get; set; }

        public SyncAdapter(Context context, List<SyncEntry> dataList)

            : base()
        {
            this.AdapterContext = context;
            this.DataList = dataList;
            this.Inflater = LayoutInflater.FromContext(this.AdapterContext);
        }

        public override int Count
        {
            get { return this.DataList.Count; }
        }

        public override SyncEntry this[int position]
        {
            get { return this.DataList[position]; }
        }

        public override long GetItemId(int position)
        {
            // List ids come from IdEntry, not from the position.
            return this.DataList[position].IdEntry;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RowItem = this.DataList[position];

            // The layout is picked per entry on every call and convertView is replaced, not
            // reused, so a header and an item never share one view.
            if (RowItem.IdItemType == SyncItemType.Group)
            {
                convertView = Inflater.Inflate(Resource.Layout.ListRowSync, null);

                convertView.FindViewById<TextView>(Resource.Id.ListRowSync_TextView_Description).Text = RowItem.DsEntry;

                ProcessBar = convertView.FindViewById<ProgressBar>(Resource.Id.ListRowSync_ProgressBar);
                // An indeterminate bar ignores Max and Progress. Otherwise Max is set before
                // Progress, because the bar clamps progress to the current max. With Max 10 and
                // Progress 4 the bar shows 40%.
                if (RowItem.Indeterminate)
                {
                    ProcessBar.Indeterminate = true;
                }
                else
                {
                    ProcessBar.Indeterminate = false;
                    ProcessBar.Max = RowItem.MtMaxProcess;
                    ProcessBar.Progress = RowItem.MtProcess;
                }
            }
            else
            {
                // Item rows hide the type icon and use the gray selector background with blue
                // text.
                convertView = Inflater.Inflate(Resource.Layout.ListRowSyncItem, null);
                convertView.FindViewById<TextView>(Resource.Id.ListRowSync_TextView_Description).Text = RowItem.DsEntry;
                convertView.FindViewById<ImageView>(Resource.Id.ListRowSync_ImageView_Type).Visibility = ViewStates.Gone;
                convertView.SetBackgroundResource(Resource.Drawable.row_gray_selector);
                convertView.FindViewById<TextView>(Resource.Id.ListRowSync_TextView_Description).SetTextColor(AdapterContext.Resources.GetColor(Resource.Color.pelnonex_blue));
            }

            return convertView;
        }

        public override bool IsEnabled(int position)
        {
            if (this[position].IdItemType == SyncItemType.Group)
            {
                //Item groups were not there to be used, they are just headers.
                return false;
            }
            // Every entry that is not a Group is enabled.
            return true;
        }

    }
}
