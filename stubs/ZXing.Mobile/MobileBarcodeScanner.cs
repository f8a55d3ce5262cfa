// Stands in for ZXing.Net.Mobile's camera scanner: the code read is the one given to the device's `scan TEXT`.
using System.Threading.Tasks;
using Android.Content;
using Android.Host;

namespace ZXing
{
	public class Result
	{
		public Result(string text) { Text = text; }
		public string Text { get; }
	}
}

namespace ZXing.Mobile
{
	public class MobileBarcodeScanner
	{
		public MobileBarcodeScanner(Context context) { }

		public string TopText { get; set; }
		public string BottomText { get; set; }

		// Opens the scanner until a code is scanned (null when the scan is backed out of).
		public Task<Result> Scan() => Device.Scanner(TopText, BottomText).ContinueWith(t => t.Result == null ? null : new Result(t.Result));
	}
}
