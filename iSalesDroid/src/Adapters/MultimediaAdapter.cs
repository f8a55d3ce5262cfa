/*
 * Lists multimedia entries as rows with a caption and, when the referenced video exists in the
 * device's public DCIM/Camera folder, a small video thumbnail. A new Row_Multimedia view is
 * inflated for each position. Entries are reachable both through the typed indexer and through
 * GetItemAtPosition, which return the same object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Android.Media;

namespace iSalesDroid.Adapters {
	/// <summary>
	/// Data record holding an id, a caption and a file name that is resolved relative to the
	/// DCIM/Camera folder.
	/// </summary>
	public class MultimediaEntry {
		public long IdMultimedia { get; set; }
		public string DsMultimedia { get; set; }
		public string DsPath { get; set; }

		public MultimediaEntry(long _idMultimedia, string _dsMultimedia, string _dsPath) {
			this.IdMultimedia = _idMultimedia;
			this.DsMultimedia = _dsMultimedia;
			this.DsPath = _dsPath;
		}
	}


	public class MultimediaAdapter : BaseAdapter<MultimediaEntry> {
		#region Class Members Declaration
		Context AdapterContext { get; set; }
		List<MultimediaEntry> DataList { get; set; }
		MultimediaEntry DataItem { get; set; }
		LayoutInflater Inflater {get;set;}
		#endregion

		public MultimediaAdapter(Context _context, List<MultimediaEntry> _dataList) : base() {
			AdapterContext = _context;
			DataList = _dataList;
			Inflater = LayoutInflater.From(AdapterContext);
		}

		public override int Count {
			get {
				return DataList.Count;
			}
		}

		public override long GetItemId(int position) {
			return DataList[position].IdMultimedia;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			DataItem = DataList[position];
			
			convertView = Inflater.Inflate(Resource.Layout.Row_Multimedia, null);
			
			// DsPath is appended to the public DCIM directory plus "/Camera/"; for example, a
			// DsPath of "clip.mp4" resolves to the DCIM directory followed by /Camera/clip.mp4.
			string PathToVideo = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim) + "/Camera/" + DataItem.DsPath;
			
			// A missing file leaves the layout's default image, since the row was just inflated.
			if (File.Exists(PathToVideo)) {
				 // The thumbnail is decoded from the video file at MicroKind, the smallest
				 // thumbnail size, each time the row is drawn.
				 Bitmap bmp = ThumbnailUtils.CreateVideoThumbnail(PathToVideo,
                             ThumbnailKind.MicroKind);
				 convertView.FindViewById<ImageView>(Resource.Id.mainItemImage).SetImageBitmap(bmp);
			}
			
			
			TextView txtMultimedia = convertView.FindViewById<TextView>(Resource.Id.txtItem);
			txtMultimedia.Text = DataItem.DsMultimedia;

			return convertView;
		}

		public MultimediaEntry GetItemAtPosition(int position) {
			return DataList[position];
		}

		public override MultimediaEntry this[int position] {
			get { return DataList[position]; }
		}
	}
}
