/*
 * Loads each product with its small-unit stock, weights, category, brand and sub-detail from local
 * SQLite tables into ProductCache objects keyed by product id. RetrieveAll builds the query and
 * passes each row to the reader constructor, which maps columns to properties. Quantity, chosen
 * unit, listed and favorite flags and the selected reward keep their defaults until callers set
 * them. Prices and units are loaded lazily on first read and then kept. The static Clone copies
 * properties and deep-copies units, while the ICloneable Clone makes a shallow copy that shares
 * the cached lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MobileLibrary;
using static MobileLibrary.UIFacade;
using Mono.Data.Sqlite;

namespace PRD
{
	[Serializable]
	public class ProductCache : ICloneable
	{
		#region properties

		public int IdProduct { get; set; }
		public string DsProduct { get; set; }
		public string DsProductNo { get; set; }
		/// <summary>
		/// Joins number and name, e.g. number "A1" and name "Cola" give "A1 - Cola".
		/// </summary>
		public string DsProductLong { get { return DsProductNo + " - " + DsProduct; } }
		public int IdCategory { get; set; }
		public string DsCategory { get; set; }
		public int IdBrand { get; set; }
		public string DsBrand { get; set; }

		public decimal MtMultiplierRc { get; set; }
		public decimal MtSmallest { get; set; }
		public decimal MtWeightNet { get; set; }
		public decimal MtWeightGross { get; set; }
		public short IdCategorySubDetail { get; set; }
		public string DsCategorySubDetail { get; set; }
		public decimal MtStockVehicle { get; set; }
		public decimal MtStockDealer { get; set; }
		public Decimal? MtQuantity { get; set; }
		public int MtDivisible { get; set; }
		public ProductTypes IdProductType { get; set; }
		public short IdUnitSmall { get; set; }
		public short? IdUnit { get; set; }
		/// <summary>
		/// Empty when no unit is chosen; otherwise the short name for IdUnit is looked up again on
		/// every read.
		/// </summary>
		public string DsUnit { get { return (IdUnit == null) ? string.Empty : Unit.GetInstance(IdUnit.Value).DsUnitShort; } }
		/// <summary>
		/// Quantity, a space, then the unit short name; empty while MtQuantity is null. With a
		/// quantity of 2.5 and a null IdUnit the result is "2.5 " with a trailing space.
		/// </summary>
		public string DsQuantity { get { return (MtQuantity != null) ? MtQuantity + " " + DsUnit : string.Empty; } }
		public decimal MtTaxRate { get; set; }
		public bool FlListed { get; set; }
		public bool FlFavorite { get; set; }

		public int? SelectedRewardId { get; set; }

		List<PriceList> _prices;
		/// <summary>
		/// Filtered from the selected customer's price list on first read and kept afterwards, so a
		/// later change of selected customer does not change this list.
		/// </summary>
		public List<PriceList> Prices 
		{ 
			get 
			{
				if (this._prices == null)
				{
					this._prices = Visit.SelectedCustomer.PriceList
						.Where(e => e.IdProduct == this.IdProduct).ToList();
				}

				return this._prices;
			} 
		}

		List<ProductUnit> _units;
		/// <summary>
		/// Loaded by product id on first read and cached; the static Clone also triggers this load
		/// on its source.
		/// </summary>
		public List<ProductUnit> Units 
		{ 
			get 
			{
				if (this._units == null)
				{
					this._units = ProductUnit.RetrieveAll(this.IdProduct);
				}

				return this._units;
			}
		}

		#endregion

		#region constructors

		/// <summary>
		/// Used only by the static Clone, which fills the empty object property by property.
		/// </summary>
		private ProductCache()
		{

		}

		/// <summary>
		/// Maps one row of the RetrieveAll query, so column names must match its aliases; MT_STOCK
		/// becomes the vehicle stock. MtSmallest, MtQuantity, IdUnit, FlListed, FlFavorite and
		/// SelectedRewardId are not read here.
		/// </summary>
		public ProductCache(SqliteDataReader reader)
		{
			this.IdProduct = reader["ID_PRODUCT"].ToInt32();
			this.DsProduct = reader["DS_PRODUCT"].ToString();
			this.DsProductNo = reader["DS_PRODUCT_NO"].ToString();
			this.IdCategory = reader["ID_CATEGORY"].ToInt32();
			this.DsCategory = reader["DS_CATEGORY"].ToString();
			this.IdBrand = reader["ID_BRAND"].ToInt32();
			this.DsBrand = reader["DS_BRAND"].ToString();
			this.MtMultiplierRc = reader["MT_MULTIPLIER_RC"].ToDecimal();
			this.MtWeightNet = reader["MT_WEIGHT_NET"].ToDecimal();
			this.MtWeightGross = reader["MT_WEIGHT_GROSS"].ToDecimal();
			this.IdCategorySubDetail = reader["ID_CATEGORY_SUB_DETAIL"].ToInt16();
			this.DsCategorySubDetail = reader["DS_CATEGORY_SUB_DETAIL"].ToString();

			this.MtStockVehicle = reader["MT_STOCK"].ToDecimal();
			this.MtStockDealer = reader["MT_STOCK_DEALER"].ToDecimal();

			this.IdUnitSmall = reader["ID_UNIT_SMALL"].ToInt16();
			this.IdProductType = reader["ID_PRODUCT_TYPE"].ObjectToEnum<ProductTypes>();
			this.MtTaxRate = reader["MT_VAT_RATE"].ToDecimal();
			this.MtDivisible = reader["MT_DIVISIBLE"].ToInt32();
		}
		#endregion

		/// <summary>
		/// Inner joins drop any product lacking a small-unit row, category, brand or sub-detail.
		/// The subquery keeps only units with FL_SMALL_UNIT = 1, and that unit's id must also equal
		/// the product's ID_UNIT_SMALL. Dictionary.Add throws if two rows share a product id.
		/// </summary>
		public static Dictionary<int, ProductCache> RetrieveAll()
		{
			Dictionary<int, ProductCache> result = new Dictionary<int, ProductCache>();

			StringBuilder commandText = new StringBuilder();
			commandText.Append(" SELECT PRD.ID_PRODUCT ID_PRODUCT, ");
			commandText.Append("          PRD.DS_PRODUCT DS_PRODUCT, ");
			commandText.Append("          PRD.DS_PRODUCT_NO DS_PRODUCT_NO, ");
			commandText.Append("          PRD.ID_CATEGORY ID_CATEGORY, ");
			commandText.Append("          PRD.ID_UNIT_SMALL ID_UNIT_SMALL, ");
			commandText.Append("          PRD.ID_PRODUCT_TYPE ID_PRODUCT_TYPE, ");
			commandText.Append("          PRD.MT_VAT_RATE MT_VAT_RATE, ");
			commandText.Append("          UNT.MT_MULTIPLIER_RC MT_MULTIPLIER_RC, ");
			commandText.Append("          UNT.MT_WEIGHT_NET MT_WEIGHT_NET, ");
			commandText.Append("          UNT.MT_WEIGHT_GROSS MT_WEIGHT_GROSS, ");
			commandText.Append("          CAT.DS_CATEGORY DS_CATEGORY, ");
			commandText.Append("          BR.ID_BRAND ID_BRAND, ");
			commandText.Append("          BR.DS_BRAND DS_BRAND, ");
			commandText.Append("          SD.ID_CATEGORY_SUB_DETAIL ID_CATEGORY_SUB_DETAIL, ");
			commandText.Append("          SD.DS_CATEGORY_SUB_DETAIL DS_CATEGORY_SUB_DETAIL, ");
			commandText.Append("          UNT.MT_STOCK MT_STOCK, ");
			commandText.Append("          UNT.MT_STOCK_DEALER MT_STOCK_DEALER, ");
			commandText.Append("          PRD.MT_DIVISIBLE MT_DIVISIBLE ");
			commandText.Append("     FROM PRD_PRODUCT PRD, ");
			commandText.Append("          (SELECT ID_PRODUCT, ");
			commandText.Append("                  ID_UNIT, ");
			commandText.Append("                  MT_STOCK, ");
			commandText.Append("                  MT_STOCK_DEALER, ");
			commandText.Append("                  MT_MULTIPLIER_RC, ");
			commandText.Append("                  MT_WEIGHT_NET, ");
			commandText.Append("                  MT_WEIGHT_GROSS ");
			commandText.Append("             FROM PRD_PRODUCT_UNIT ");
			commandText.Append("            WHERE FL_SMALL_UNIT = 1) UNT, ");
			commandText.Append("          PRD_CATEGORY CAT, ");
			commandText.Append("          PRD_BRAND BR, ");
			commandText.Append("          PRD_CATEGORY_SUB_DETAIL SD ");
			commandText.Append("    WHERE     PRD.ID_PRODUCT = UNT.ID_PRODUCT ");
			commandText.Append("          AND PRD.ID_UNIT_SMALL = UNT.ID_UNIT ");
			commandText.Append("          AND PRD.ID_CATEGORY = CAT.ID_CATEGORY ");
			commandText.Append("          AND PRD.ID_BRAND = BR.ID_BRAND ");
			commandText.Append("          AND PRD.ID_CATEGORY_SUB_DETAIL = SD.ID_CATEGORY_SUB_DETAIL ");
			commandText.Append(" ORDER BY CAT.DS_CATEGORY, ");
			commandText.Append("          BR.DS_BRAND, ");
			commandText.Append("          SD.DS_CATEGORY_SUB_DETAIL, ");
			commandText.Append("          PRD.DS_PRODUCT_NO ");

			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(commandText.ToString()))
			{
				using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						result.Add(reader["ID_PRODUCT"].ToInt32(),
							new ProductCache(reader));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Copies each settable property but not _prices, so the clone rebuilds its prices from
		/// whichever customer is selected when it is first read.
		/// </summary>
		public static ProductCache Clone(ProductCache data)
		{
			ProductCache result = new ProductCache();

			result.IdProduct = data.IdProduct;
			result.DsProduct = data.DsProduct;
			result.DsProductNo = data.DsProductNo;
			result.IdCategory = data.IdCategory;
			result.DsCategory = data.DsCategory;
			result.IdBrand = data.IdBrand;
			result.DsBrand = data.DsBrand;
			result.MtMultiplierRc = data.MtMultiplierRc;
			result.MtSmallest = data.MtSmallest;
			result.MtWeightNet = data.MtWeightNet;
			result.MtWeightGross = data.MtWeightGross;
			result.IdCategorySubDetail = data.IdCategorySubDetail;
			result.DsCategorySubDetail = data.DsCategorySubDetail;
			result.MtStockVehicle = data.MtStockVehicle;
			result.MtStockDealer = data.MtStockDealer;
			result.MtQuantity = data.MtQuantity;
			result.IdUnitSmall = data.IdUnitSmall;
			result.IdUnit = data.IdUnit;
			result.IdProductType = data.IdProductType;
			result.MtTaxRate = data.MtTaxRate;
			result.FlListed = data.FlListed;
			result.FlFavorite = data.FlFavorite;
			result.MtDivisible = data.MtDivisible;

			result.SelectedRewardId = data.SelectedRewardId;

			// When the source has no units, the clone's _units stays null and is loaded again on
			// its own first read.
			if (data.Units.Any())
			{
				result._units = new List<ProductUnit>();

				foreach (ProductUnit e in data.Units)
				{
					result._units.Add(ProductUnit.Clone(e));
				}
			}

			return result;
		}

		#region ICloneable Members

		/// <summary>
		/// Shallow copy: both objects share the same _prices and _units list instances, so changing
		/// a unit through one is seen through the other.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion
	}



}
