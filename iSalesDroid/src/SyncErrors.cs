/*
 * Shows a list of error strings passed in the starting Intent under the "ErrorList" extra.
 * OnCreate loads the shared list layout, then StartUp wraps each string in a GenericListEntry
 * tagged with an ItemOrder position and binds the entries to lvwMain through a GenericListAdapter.
 */
using Android.App;
using Android.Widget;

using System.Collections.Generic;

using iSalesDroid.Adapters;

namespace iSalesDroid
{
    [Activity(Label = "Sync Errors", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class SyncErrors : Activity
    {
        #region Methods
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ListView);
            
            StartUp();
        }

        private void StartUp()
        {
            var errs = new List<GenericListEntry>();
            // i counts entries so the first and last positions can be tagged; for three errors the
            // tags are First, unset, then Last.
            var i = 0;
            foreach(var e in Intent.GetStringArrayListExtra("ErrorList"))
            {
                if (i == 0)
                {
                    errs.Add(new GenericListEntry { DsEntry = e, IdItemOrder = ItemOrder.First });
                }
                else if (i == Intent.GetStringArrayListExtra("ErrorList").Count - 1)
                {
                    errs.Add(new GenericListEntry { DsEntry = e, IdItemOrder = ItemOrder.Last });
                }
                else
                {
                    errs.Add(new GenericListEntry { DsEntry = e });
                }

                i++;
            }            

            // A single error was tagged First (i was 0) and is retagged One here; an empty list
            // adds no rows and skips this.
            if (i == 1) { errs[0].IdItemOrder = ItemOrder.One; }

            var lvwMain = FindViewById<ListView>(Resource.Id.lvwMain);            
            lvwMain.Adapter = new GenericListAdapter(this, errs);
        }
        #endregion
    }
}
