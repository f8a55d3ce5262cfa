/*
 * Presents a menu of report types and renders a chosen report as HTML. Reports fills a ListView
 * with a lazily built list of navigation entries. When a row is tapped, it starts ReportParameters
 * with that row's id as the "ReportId" extra. ReportViewer is started with "ReportString" (HTML)
 * and "ReportName" extras and shows the HTML in a WebView whose relative references resolve
 * against the app's bundled assets. The two activities share no state, and data passes between
 * screens only through intent extras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Data;
using System.Web.Services.Protocols;

 using Android.App;
 using Android.Content;
 using Android.Content.PM;
 using Android.Graphics;
 using Android.Graphics.Drawables;
 using Android.OS;
 using Android.Runtime;
 using Android.Views;
 using Android.Webkit;
using Android.Widget;
using iSalesDroid.Adapters;

namespace iSalesDroid
{
    /// <summary>
    /// Listing keyboard and orientation changes here makes Android keep this instance on rotation
    /// or keyboard changes instead of recreating it, so OnCreate does not run again and the cached
    /// list is not rebuilt.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation,
              WindowSoftInputMode   = SoftInput.StateHidden)]
    public class Reports : Activity
    {
        ListView _lvwReports;
        ListView LvwReports
        {
            // Looks the view up on first use and caches it. The lookup only succeeds after
            // SetContentView has run, and a null result is not kept, so a later access simply
            // retries the lookup.
            get { return _lvwReports ?? (_lvwReports = FindViewById<ListView>(Resource.Id.lvwReports)); }
        }

        List<NavigationEntry> _reportList;
        List<NavigationEntry> ReportList
        {
            get
            {
                // Built once per activity instance on first read. The order of the entries below
                // is the order of the rows on screen, and each entry decodes its bitmap from
                // resources, so all eight images are loaded together the first time the list is
                // needed.
                if (_reportList == null)
                {
                    _reportList = new List<NavigationEntry>()
                        {
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.RouteKpi, 
                                    DsEntry = Resources.GetString(Resource.String.reports_RouteKpi),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.RouteKpi),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.Penetration, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Penetration),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Penetration),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.Stock, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Stock),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Stock),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.Order, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Order),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Order),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.Product, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Product),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Product),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.Document, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Document),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Document),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.DailySales, 
                                    DsEntry = Resources.GetString(Resource.String.reports_DailySales),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.DailySales),
                                    IdItemType = ItemType.Navigation
                                }, 
                            new NavigationEntry()
                                {
                                    IdEntry = (int)ReportId.BrandCategory, 
                                    DsEntry = Resources.GetString(Resource.String.reports_Category),
                                    Image   = BitmapFactory.DecodeResource (Resources, Resource.Drawable.Category),
                                    IdItemType = ItemType.Navigation
                                } 
                        };
                }
                return _reportList;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = Resources.GetString(Resource.String.mnuACReports);

            // Window features must be requested before SetContentView or Android throws, while the
            // left icon drawable can only be set afterwards, once the feature exists.
            RequestWindowFeature(WindowFeatures.LeftIcon);
            SetContentView(Resource.Layout.Reports);
            Window.SetFeatureDrawableResource(WindowFeatures.LeftIcon, Resource.Drawable.Banner);

            // The adapter receives the lazily built list, so this line is what triggers the bitmap
            // decoding above.
            LvwReports.Adapter = new NavigationAdapter(this, ReportList);

            LvwReports.ItemClick += (sender, e) => {
                // e.Id is the row id that NavigationAdapter reports for the tapped item. It is
                // narrowed from long to int and sent as the "ReportId" extra.
                StartActivity(new Intent(this, typeof(ReportParameters)).PutExtra("ReportId", (int)e.Id));
            };
        }
    }

    #region Report Viewer

    [Activity(Label = "Report Viewer", Icon = "@drawable/iSales", 
              ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation,
              WindowSoftInputMode = SoftInput.StateHidden)]
    public class ReportViewer : Activity
    {
        /// <summary>
        /// Assigned in OnCreate after SetContentView, so StartUp relies on OnCreate having run
        /// first.
        /// </summary>
        WebView wvReport { get; set; }

        string ReportString { get; set; }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ReportViewer);

            wvReport = FindViewById<WebView>(Resource.Id.wvReport);

            // Both values come from the starting intent. A missing extra yields null, which is
            // then handed on unchanged to the WebView and the title.
            ReportString = Intent.GetStringExtra("ReportString");
            Title = Intent.GetStringExtra("ReportName");

            StartUp();
        }

        void StartUp()
        {
            // JavaScript is switched on so scripts embedded in the report HTML can run.
            wvReport.Settings.JavaScriptEnabled = true;
            // InsideOverlay draws the scrollbars over the content inside the padding, so they take
            // no layout width from the report.
            wvReport.ScrollBarStyle = ScrollbarStyles.InsideOverlay; 

            // The asset base URL lets relative links, scripts and stylesheets in the HTML resolve
            // to files under the app's assets folder, while the string itself is the page content,
            // declared as UTF-8 HTML.
            wvReport.LoadDataWithBaseURL("file:///android_asset/", ReportString, "text/html", "UTF-8", null);
        }
    }
    #endregion
}
