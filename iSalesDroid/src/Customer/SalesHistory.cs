/*
 * Shows the sales statistics of Info.Customer in an expandable list, optionally grouped by date,
 * with a radio group choosing which measure each detail row displays. Statistics are fetched in
 * OnCreate and again whenever the grouping check box changes. A radio change only reruns ShowData
 * on the list already held. ShowData copies the chosen measure into each detail's MtShow, rebuilds
 * the adapter and expands the groups.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using iSalesDroid.Adapters;
using MobileLibrary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iSalesDroid.Customer
{
	[Activity (Label = "Sales History",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.StateHidden)]			
	public class SalesHistory : Activity
	{
		#region Controls
		ExpandableListView elvwMain { get; set; }
        RadioGroup rgMain { get; set; }
        RadioButton radio1 { get; set; }
        RadioButton radio2 { get; set; }
        RadioButton radio3 { get; set; }
        RadioButton radio4 { get; set; }
        CheckBox chkGroupByDate { get; set; }
		#endregion

		#region Privates
		/// <summary>
		/// The last fetched result. ShowData reads it, so it must be set before the first ShowData
		/// call.
		/// </summary>
		List<HHT.CustomerStatistics> statistics { get; set; }
		#endregion

		#region Overrides
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Create your application here
			Title = Resources.GetString(Resource.String.custSalesHistory);
			SetContentView(Resource.Layout.SalesHistoryLayout);
			elvwMain = FindViewById<ExpandableListView>(Resource.Id.elvwMain);
            chkGroupByDate = FindViewById<CheckBox>(Resource.Id.chkGroupByDate);
            // Toggling the grouping refetches from the data source, because grouping by date
            // changes the group structure and not just the shown measure.
            chkGroupByDate.CheckedChange += (sender, e) =>
            {
                    statistics = HHT.CustomerStatistics.RetrieveStatistics(Info.Customer, chkGroupByDate.Checked);
                    ShowData();
            };
            radio1 = FindViewById<RadioButton>(Resource.Id.radio1);
            radio2 = FindViewById<RadioButton>(Resource.Id.radio2);
            radio3 = FindViewById<RadioButton>(Resource.Id.radio3);
            radio4 = FindViewById<RadioButton>(Resource.Id.radio4);
            rgMain = FindViewById<RadioGroup>(Resource.Id.rgMain);
            rgMain.CheckedChange += rgMain_CheckedChange;

            // The first load uses the check box's state from the layout.
            statistics = HHT.CustomerStatistics.RetrieveStatistics(Info.Customer, chkGroupByDate.Checked);
            ShowData();
		}

        void rgMain_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ShowData();
        }

        private void ShowData()
        {
            if (statistics.Any())
            {
                foreach (var statistic in statistics)
                {
                    foreach (var item in statistic.Details)
                    {
                        // radio1 selects the smallest-unit amount, radio2 MtRc and radio3 weight.
                        // Any other state, including no radio checked, falls through to MtRuble.
                        if (radio1.Checked)
                        {
                            item.MtShow = item.MtSmallest;
                        }
                        else if (radio2.Checked)
                        {
                            item.MtShow = item.MtRc;
                        }
                        else if (radio3.Checked)
                        {
                            item.MtShow = item.MtWeight;
                        }
                        else
                        {
                            item.MtShow = item.MtRuble;
                        }
                    }
                }
				// A new adapter is built on every call so the updated MtShow values are shown. The
				// loop then expands each group, e.g. indices 0, 1 and 2 for three groups.
				elvwMain.SetAdapter(new GenericExpandableListViewAdapter<HHT.CustomerStatistics>(this, statistics, DataSourceTypes.SalesHistory));
				for (int index = 0; index < statistics.Count; index++)
				{
					elvwMain.ExpandGroup(index);
				}			
			}
			else
			{
				// This runs on any empty result, including one after toggling the grouping. The
				// notice's callback then closes the screen.
				Utils.NotificationShow(this, Resource.String.msgNoSalesHistory, Resource.Drawable.notification_information, () => Finish());
			}            
		}
		#endregion
	}
}
