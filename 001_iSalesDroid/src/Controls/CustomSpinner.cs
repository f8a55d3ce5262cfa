using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace iSalesDroid
{
	/// <summary>
	/// Spinner for the filter screens: ItemSelectedNew reports every change of the selected entry,
	/// whether the user picked it or the code set it through SetAdapter or SetSelectedItem.
	/// </summary>
	public class CustomSpinner : Spinner
	{
		public event EventHandler<AdapterView.ItemSelectedEventArgs> ItemSelectedNew;

		public CustomSpinner(Context context) : base(context)
		{
			this.ItemSelected += this.OnItemSelected;
		}

		public CustomSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.ItemSelected += this.OnItemSelected;
		}

		/// <summary>
		/// A new adapter selects its first entry, so the handlers hear of position 0.
		/// </summary>
		public void SetAdapter(ISpinnerAdapter adapter)
		{
			this.Adapter = adapter;
		}

		/// <summary>
		/// -1 (from a FindIndex that found nothing) leaves no entry selected.
		/// </summary>
		public void SetSelectedItem(int position)
		{
			this.SetSelection(position);
		}

		private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (this.ItemSelectedNew != null)
				this.ItemSelectedNew(this, e);
		}
	}
}
