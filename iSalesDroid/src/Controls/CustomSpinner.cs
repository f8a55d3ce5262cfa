using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace iSalesDroid
{
	/// <summary>
	/// Spinner for the filter screens: ItemSelectedNew reports an entry the user picks. A selection
	/// the code makes through SetAdapter or SetSelectedItem is not reported, so the callers run
	/// their own search after it.
	/// </summary>
	public class CustomSpinner : Spinner
	{
		public event EventHandler<AdapterView.ItemSelectedEventArgs> ItemSelectedNew;

		/// <summary>
		/// The position the code selected last, until its selection is heard of.
		/// </summary>
		private int? CodeSelection { get; set; }

		public CustomSpinner(Context context) : base(context)
		{
			this.ItemSelected += this.OnItemSelected;
		}

		public CustomSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.ItemSelected += this.OnItemSelected;
		}

		/// <summary>
		/// A new adapter selects its first entry.
		/// </summary>
		public void SetAdapter(ISpinnerAdapter adapter)
		{
			this.Adapter = adapter;
			this.CodeSelection = this.SelectedItemPosition;
		}

		/// <summary>
		/// -1 (from a FindIndex that found nothing) leaves no entry selected.
		/// </summary>
		public void SetSelectedItem(int position)
		{
			this.SetSelection(position);
			this.CodeSelection = this.SelectedItemPosition;
		}

		private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			var byCode = this.CodeSelection == e.Position;
			this.CodeSelection = null;
			if (!byCode && this.ItemSelectedNew != null)
				this.ItemSelectedNew(this, e);
		}
	}
}
