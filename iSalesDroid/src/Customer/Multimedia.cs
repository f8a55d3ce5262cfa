/*
 * Lists training and commercial videos and opens the player for the one the user picks. StartUp
 * fills the static MultimediaList with three fixed entries and binds it to the list view.
 * MultimediaPlayer later reads that same static list to find the entry by id, so this activity
 * must have run first in the process. A click starts the player only if the video file exists
 * under the DCIM Camera folder; otherwise a not-found message names the missing file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;

using MobileLibrary;
using iSalesDroid.Adapters;

namespace iSalesDroid.Customer
{
	[Activity(Label = "Multimedia", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]			
	public class Multimedia : Activity
	{
		private	ListView	lvwMain						{ get; set; }
		
		/// <summary>
		/// Static so MultimediaPlayer can look entries up by id; it is rebuilt on every StartUp.
		/// </summary>
		public static List<iSalesDroid.Adapters.MultimediaEntry>	MultimediaList { get; set;}
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Title					= Resources.GetString(Resource.String.menu_option_multimedia);			
			SetContentView(Resource.Layout.Multimedia);
			
			lvwMain					= FindViewById<ListView>(Resource.Id.multimedia_lvw_main);
			
			StartUp();
		}
		
		#region Service Methods
		
		private void StartUp()
		{
			MultimediaList = new List<iSalesDroid.Adapters.MultimediaEntry>();
			MultimediaList.Add( new iSalesDroid.Adapters.MultimediaEntry(1, "Large Store Planogram Training", "Planogram.mp4")); 
			MultimediaList.Add( new iSalesDroid.Adapters.MultimediaEntry(2, "New Product Commercial", "Commercial.mp4")); 
			MultimediaList.Add( new iSalesDroid.Adapters.MultimediaEntry(3, "Instore Execution Standards", "InStoreExecution.mp4")); 
			lvwMain.Adapter = new MultimediaAdapter(this, MultimediaList);
			lvwMain.ItemClick += new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(lvwMultimedia_ItemClick);
		}
		
		#endregion
		private void lvwMultimedia_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			// Built as the public DCIM directory plus "/Camera/" plus DsPath; for the second entry
			// the path ends in /Camera/Commercial.mp4. The player builds the same path.
			string file = (Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/Camera/" + MultimediaList[e.Position].DsPath);
			if (File.Exists(file))
			{					
				// Passes the row id, not the position, and the player matches it against
				// IdMultimedia.
				var	intent				= new Intent(this, typeof(MultimediaPlayer)).PutExtra("IdMultimedia", e.Id);
				StartActivity(intent);
			}
			else
			{
				Utils.NotificationShow(this, string.Format(Resources.GetString(Resource.String.multimedia_msg_notfound), MultimediaList[e.Position].DsPath), Resource.String.multimedia_msg_notfound_title);
			}
		}
	}
}
