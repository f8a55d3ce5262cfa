using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

namespace iSalesDroid
{
	/// <summary>
	/// Dialog for a product's quantity: a numeric keypad, the product's units to choose from and,
	/// on the order screen, the unit price and gross amount. OK writes the quantity and unit into
	/// Product, closes the dialog and raises ValueChanged; an empty quantity is written as null.
	/// </summary>
	public class OrderProductEntry : Dialog
	{
		public event EventHandler ValueChanged;

		public Activity Activity { get; set; }
		/// <summary>
		/// Set before Show; its MtQuantity and IdUnit are shown and then overwritten on OK.
		/// </summary>
		public PRD.ProductCache Product { get; set; }
		/// <summary>
		/// With false the unit stays the one the product came with (or its first unit).
		/// </summary>
		public bool IsEnabledUnits { get; set; }
		/// <summary>
		/// Only the order screen shows the unit price and gross amount.
		/// </summary>
		public bool IsOrderScreen { get; set; }
		/// <summary>
		/// The caller marks free lines with this and reads it back in ValueChanged.
		/// </summary>
		public bool IsFreeOfCharge { get; set; }

		private TextView txtTitle { get; set; }
		private TextView txtQuantity { get; set; }
		private TextView txtUnitPrice { get; set; }
		private TextView txtGross { get; set; }
		private RadioGroup rgUnit { get; set; }
		private View trPrice { get; set; }
		private short? SelectedUnit { get; set; }

		public OrderProductEntry(Activity activity, Display display) : this(activity, display, true, false)
		{
		}

		public OrderProductEntry(Activity activity, Display display, bool isEnabledUnits, bool isOrderScreen) : base(activity)
		{
			this.Activity = activity;
			this.IsEnabledUnits = isEnabledUnits;
			this.IsOrderScreen = isOrderScreen;

			this.SetContentView(Resource.Layout.InputDialog);

			this.txtTitle = this.FindViewById<TextView>(Resource.Id.txtTitle);
			this.txtQuantity = this.FindViewById<TextView>(Resource.Id.txtQuantity);
			this.txtQuantity.TextChanged += (sender, e) => this.ShowPrice();
			this.txtUnitPrice = this.FindViewById<TextView>(Resource.Id.txtUnitPrice);
			this.txtGross = this.FindViewById<TextView>(Resource.Id.txtGross);
			this.rgUnit = this.FindViewById<RadioGroup>(Resource.Id.rgUnit);
			this.trPrice = this.FindViewById<View>(Resource.Id.trPrice);

			// Keypad: digits and one decimal point are appended, Back removes the last character
			// and the clear image empties the quantity.
			var digits = new[] { Resource.Id.btn0, Resource.Id.btn1, Resource.Id.btn2, Resource.Id.btn3, Resource.Id.btn4, Resource.Id.btn5, Resource.Id.btn6, Resource.Id.btn7, Resource.Id.btn8, Resource.Id.btn9 };
			for (int i = 0; i < digits.Length; i++)
			{
				var digit = i.ToString();
				this.FindViewById<Button>(digits[i]).Click += (sender, e) => this.txtQuantity.Text += digit;
			}
			this.FindViewById<Button>(Resource.Id.btnDot).Click += (sender, e) =>
			{
				if (!this.txtQuantity.Text.Contains("."))
					this.txtQuantity.Text += ".";
			};
			this.FindViewById<View>(Resource.Id.btnBack).Click += (sender, e) =>
			{
				if (this.txtQuantity.Text.Length > 0)
					this.txtQuantity.Text = this.txtQuantity.Text.Substring(0, this.txtQuantity.Text.Length - 1);
			};
			this.FindViewById<View>(Resource.Id.imgClear).Click += (sender, e) => this.txtQuantity.Text = string.Empty;

			this.FindViewById<Button>(Resource.Id.btnCancel).Click += (sender, e) => this.Dismiss();
			this.FindViewById<Button>(Resource.Id.btnOK).Click += (sender, e) => this.Accept();
		}

		/// <summary>
		/// Fills the dialog from Product each time, because one dialog serves many products.
		/// </summary>
		public override void Show()
		{
			this.txtTitle.Text = this.Product.DsProductLong;

			// Without a unit on the product the first unit is taken; sales units come first.
			this.SelectedUnit = this.Product.IdUnit ?? (this.Product.Units.Any() ? this.Product.Units.First().IdUnit : this.Product.IdUnitSmall);
			this.rgUnit.RemoveAllViews();
			foreach (var unit in this.Product.Units)
			{
				var idUnit = unit.IdUnit;
				var rbUnit = new RadioButton(this.Activity);
				rbUnit.Text = unit.DsUnit;
				rbUnit.Enabled = this.IsEnabledUnits;
				rbUnit.Checked = idUnit == this.SelectedUnit;
				rbUnit.CheckedChange += (sender, e) =>
				{
					if (rbUnit.Checked)
					{
						this.SelectedUnit = idUnit;
						this.ShowPrice();
					}
				};
				this.rgUnit.AddView(rbUnit);
			}

			this.trPrice.Visibility = this.IsOrderScreen ? ViewStates.Visible : ViewStates.Gone;
			this.txtQuantity.Text = this.Product.MtQuantity.HasValue ? this.Product.MtQuantity.Value.ToString("0.####", CultureInfo.InvariantCulture) : string.Empty;
			this.ShowPrice();

			base.Show();
		}

		/// <summary>
		/// Null when nothing (or only a point) is typed.
		/// </summary>
		private decimal? Quantity
		{
			get
			{
				decimal quantity;
				if (decimal.TryParse(this.txtQuantity.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out quantity))
					return quantity;
				return null;
			}
		}

		/// <summary>
		/// The price of the chosen unit comes from the selected customer's price list; the gross
		/// amount is that price times the quantity.
		/// </summary>
		private void ShowPrice()
		{
			if (!this.IsOrderScreen || this.Product == null)
				return;

			var unit = this.Product.Units.FirstOrDefault(k => k.IdUnit == this.SelectedUnit);
			var price = unit == null ? null : unit.MtPrice;
			this.txtUnitPrice.Text = price.HasValue ? price.Value.ToString("N2") : string.Empty;
			this.txtGross.Text = price.HasValue && this.Quantity.HasValue ? (price.Value * this.Quantity.Value).ToString("N2") : string.Empty;
		}

		private void Accept()
		{
			this.Product.MtQuantity = this.Quantity;
			this.Product.IdUnit = this.SelectedUnit;
			this.Dismiss();

			if (this.ValueChanged != null)
				this.ValueChanged(this, EventArgs.Empty);
		}
	}
}
