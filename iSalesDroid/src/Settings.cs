using System;
using System.Linq;
using System.Timers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Android.OS;
using Android.Util;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Content.PM;
using Android.Content.Res;

using MobileLibrary;

using iSalesDroid.Adapters;


namespace iSalesDroid
{
	/// <summary>
	/// Settings class, class which represents Settings Screen view of the application
	/// </summary>
    [Activity (Label = "Settings", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
	public class Settings : ListActivity
	{
		/// <summary>
		/// Dashboard launch item identifiers enumerated type which contains the list items from Main Menu
		/// </summary>
		private enum ListItems  : int
		{
            /// <summary>
            /// Printer Settings Item
            /// </summary>
			PrinterSettings
		}

		/// <summary>
		/// On screen record creation method
		/// </summary>
		/// <param name="bundle">Last View State</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            var Items = new List<NavigationEntry>();

            //Add compliant items
            Items.Add(new NavigationEntry
            {
                IdEntry     = (int)ListItems.PrinterSettings,
                DsEntry     = "Printer Settings",
				Image       = BitmapFactory.DecodeResource(Resources, Resource.Drawable.Printer),
                IdItemType  = ItemType.Navigation
            });

            // The adapter is built from the local list, so each entry's IdEntry is the row id that
            // ListView_ItemClick switches on.
            this.ListView.Adapter = new NavigationAdapter(this, Items);
			this.ListView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(ListView_ItemClick);
        }

        /// <summary>
        /// Go to selected view after click over an item
        /// </summary>
        /// <param name="sender">Object driven of Event</param>
        /// <param name="e">Event Handler Throwed</param>
		private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// e.Id is the IdEntry of the clicked NavigationEntry cast back to ListItems; an id
			// with no matching case does nothing.
			switch ((ListItems)e.Id)	
			{
                case ListItems.PrinterSettings:
                    StartActivity(new Intent(this, typeof(PrinterSettings)));
                    break;
			}
		}
	}
}
