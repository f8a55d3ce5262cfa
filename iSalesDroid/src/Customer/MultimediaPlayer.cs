/*
 * Plays one video from the list that Multimedia keeps in its static MultimediaList. The entry is
 * chosen by the IdMultimedia extra and its file is looked up under the DCIM Camera folder.
 * Playback then starts with a media controller attached. If the list is missing, no entry matches
 * or the file is absent, the activity simply finishes. The controller is created in StartUp and
 * released in OnDestroy.
 */
using System;
using System.Linq;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;

using MobileLibrary;
using iSalesDroid.Adapters;

namespace iSalesDroid.Customer
{
	[Activity(Label = "Media Player", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan)]			
	public class MultimediaPlayer : Activity
	{
		private MediaController		mediaController;
		private VideoView			videoView;
	
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Window.SetFormat(Android.Graphics.Format.Translucent);
			SetContentView(Resource.Layout.MultimediaView);
			
			StartUp();
		}
		
		protected override void OnDestroy()
		{
			// Disposed and set to null so the controller is released with the activity and not
			// used again.
			if( mediaController != null) 
			{
				mediaController.Dispose();
				mediaController = null;
			}
			
			base.OnDestroy();
		}		
		#region Service Methods
		
		private void StartUp()
		{
			mediaController					= new MediaController(this);			
			videoView						= FindViewById<VideoView>(Resource.Id.multimedia_view_video);
			// Falls back to 0 when the extra is absent; the entries Multimedia creates use ids 1
			// to 3, so 0 matches nothing and the activity finishes.
			long idMultimedia				= Intent.GetLongExtra("IdMultimedia", 0);

			if (Multimedia.MultimediaList != null && Multimedia.MultimediaList.Where(m => m.IdMultimedia == idMultimedia).Any() )
			{		
				MultimediaEntry entry				= Multimedia.MultimediaList.Where(m => m.IdMultimedia == idMultimedia).First();						
				string file							= (Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/Camera/" + entry.DsPath);
				if(File.Exists(file))
				{
					videoView.SetVideoURI(Android.Net.Uri.Parse(file));
					videoView.SetMediaController(mediaController);
					
					videoView.RequestFocus();
					videoView.Start();
				}
				else
				{
					Finish();
				}
			}
			else
			{
				Finish();
			}
		}
		
		#endregion
	}
}
