/*
 * Holds plain data records for promotion matching and the reward choices on an order. These
 * records are matched rules, matched order details, the selected option, and free product, due and
 * discount options. Beyond property access, only DsInfo builds text, and only MtCompanyShare
 * converts between types, storing a decimal but exposing an int. The four option types are marked
 * Serializable. The two matched types are not, and they expose public fields instead of
 * properties.
 */
using System;
using MobileLibrary;

namespace PRM
{
	/// <summary>
	/// Record for one matched promotion rule with its application mode, condition and
	/// free-of-charge multiplier; all members are public fields set by callers.
	/// </summary>
	public class PromoRulesMatched
	{
		public int IdPromotion;
		public string DsPromotion;
		public string DsNote;
		public int IdPromotionRule;
		public int MtFreeOfChargeMultiplier;
		public ApplicationModes ApplicationMode;
		public ApplicationConditions ApplicationCondition;
		public Boolean Valid;

		public PromoRulesMatched()
		{ }
	}

	/// <summary>
	/// Like PromoRulesMatched but carries a process number and names the mode IdApplicationMode,
	/// with no condition or multiplier.
	/// </summary>
	public class PromoOrderDetailsMatched
	{
		public int IdPromotion;
		public string DsPromotion;
		public string DsNote;
		public int IdPromotionRule;
		public string DsProcessNo;
		public ApplicationModes IdApplicationMode;
		public Boolean Valid;

		public PromoOrderDetailsMatched()
		{ }
	}

	[Serializable]
	public class PromoSelectedOptions
	{
		public int IdPromotion;
		public int IdPromotionRule;
		public int IdPromotionReward;

		public PromoSelectedOptions()
		{ }
	}

	[Serializable]
	public class PromoFreeProductOptions
	{
		private int _PK;
		private int _IdPromotion;
		private int _IdPromotionRule;
		private int _IdPromotionReward;
		private string _DsPromotion;
		private string _DsNote;
		private ApplicationModes _ApplicationMode;
		private int? _IdProduct;
		private int? _IdProductGroup;
		private string _DsProduct;
		private short _IdUnit;
		private int _MtQuantity;
		private decimal _MtCompanyShare;
		private bool _FlOptional;
		private bool _Valid;

		public int PK { get { return this._PK; } set { this._PK = value; } }
		public int IdPromotion { get { return this._IdPromotion; } set { this._IdPromotion = value; } }
		public int IdPromotionRule { get { return this._IdPromotionRule; } set { this._IdPromotionRule = value; } }
		public int IdPromotionReward { get { return this._IdPromotionReward; } set { this._IdPromotionReward = value; } }
		public string DsPromotion { get { return this._DsPromotion; } set { this._DsPromotion = value; } }
		public string DsNote { get { return this._DsNote; } set { this._DsNote = value; } }
		public ApplicationModes ApplicationMode { get { return this._ApplicationMode; } set { this._ApplicationMode = value; } }
		public int? IdProduct { get { return this._IdProduct; } set { this._IdProduct = value; } }
		public int? IdProductGroup { get { return this._IdProductGroup; } set { this._IdProductGroup = value; } }
		public string DsProduct { get { return this._DsProduct; } set { this._DsProduct = value; } }
		/// <summary>
		/// Built on every read, e.g. quantity 3 and product "Cola" give "3", a space, the unit
		/// short name, a space, then "Cola".
		/// </summary>
		public string DsInfo { get { return MtQuantity + " " + PRD.Unit.GetInstance(this._IdUnit).DsUnitShort + " " + this._DsProduct; } }
		public short IdUnit { get { return this._IdUnit; } set { this._IdUnit = value; } }
		public int MtQuantity { get { return this._MtQuantity; } set { this._MtQuantity = value; } }
		/// <summary>
		/// Read through ToInt32, written by widening the int to decimal; this setter is the field's
		/// only writer, so the stored decimal is always a whole number.
		/// </summary>
		public int MtCompanyShare { get { return (this._MtCompanyShare).ToInt32(); } set { this._MtCompanyShare = (decimal)value; } }
		public bool FlOptional { get { return this._FlOptional; } set { this._FlOptional = value; } }
		public bool Valid { get { return this._Valid; } set { this._Valid = value; } }
	}




	[Serializable]
	public class PromoDueOptions
	{
		private int _IdPromotion;
		private int _IdPromotionRule;
		private int _IdPromotionReward;
		private string _DsPromotion;
		private ApplicationModes _ApplicationMode;
		private bool _FlOptional;
		private int? _MtDueDays;
		private int? _MtAdditionalDueDays;
		private DateTime? _MtDueDate;
		private string _DsDue;
		private bool _Valid;

		public int IdPromotion { get { return this._IdPromotion; } set { this._IdPromotion = value; } }
		public int IdPromotionRule { get { return this._IdPromotionRule; } set { this._IdPromotionRule = value; } }
		public int IdPromotionReward { get { return this._IdPromotionReward; } set { this._IdPromotionReward = value; } }
		public string DsPromotion { get { return this._DsPromotion; } set { this._DsPromotion = value; } }
		public ApplicationModes ApplicationMode { get { return this._ApplicationMode; } set { this._ApplicationMode = value; } }
		public bool FlOptional { get { return this._FlOptional; } set { this._FlOptional = value; } }
		public int? MtDueDays { get { return this._MtDueDays; } set { this._MtDueDays = value; } }
		public int? MtAdditionalDueDays { get { return this._MtAdditionalDueDays; } set { this._MtAdditionalDueDays = value; } }
		public DateTime ? MtDueDate { get { return this._MtDueDate; } set { this._MtDueDate = value; } }
		public string DsDue { get { return this._DsDue; } set { this._DsDue = value; } }
		public bool Valid { get { return this._Valid; } set { this._Valid = value; } }

	}

	[Serializable]
	public class PromoDiscountOptions
	{
		private int _IdPromotion;
		private int _IdPromotionRule;
		private int _IdPromotionReward;
		private string _DsPromotion;
		private string _DsNote;
		private ApplicationModes _ApplicationMode;
		private decimal _MtDiscount;
		private bool _FlOptional;
		private bool _Valid;

		public int IdPromotion { get { return this._IdPromotion; } set { this._IdPromotion = value; } }
		public int IdPromotionRule { get { return this._IdPromotionRule; } set { this._IdPromotionRule = value; } }
		public int IdPromotionReward { get { return this._IdPromotionReward; } set { this._IdPromotionReward = value; } }
		public string DsPromotion { get { return this._DsPromotion; } set { this._DsPromotion = value; } }
		public string DsNote { get { return this._DsNote; } set { this._DsNote = value; } }
		public ApplicationModes ApplicationMode { get { return this._ApplicationMode; } set { this._ApplicationMode = value; } }
		public decimal MtDiscount { get { return this._MtDiscount; } set { this._MtDiscount = value; } }
		public bool FlOptional { get { return this._FlOptional; } set { this._FlOptional = value; } }
		public bool Valid { get { return this._Valid; } set { this._Valid = value; } }

	}
}
