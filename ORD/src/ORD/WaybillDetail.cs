/*
 * Represents one line of a waybill: a product, quantity, unit and prices. Its column values are
 * kept through the inherited indexer under string keys. RetrieveAll loads the valid lines,
 * optionally those of one waybill, and GetInstance loads one line by id or starts an empty one.
 * Product, DsProductBarcode and DsQuantity look up product and unit data lazily and reload it
 * whenever IdProduct or IdUnit has changed since the last lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System.Data;
using System.Data.Common;
using MobileLibrary;

namespace ORD
{
  public class WaybillDetail : CyrivexDbObject
  {
    //variables
    private PRD.Product _Product;
    /// <summary>
    /// Cached unit for DsQuantity, replaced when IdUnit changes; _Product is cached the same way
    /// and shared by Product and DsProductBarcode.
    /// </summary>
    private PRD.Unit _Unit;

    //properties
    #region "Properties"

    public Int32? IdWaybillDetail
    {
      get { return this["IdWaybillDetail"].ToNullable<Int32>(); }
      set { this["IdWaybillDetail"] = value; }
    }
    public Int32? IdWaybill
    {
      get { return this["IdWaybill"].ToNullable<Int32>(); }
      set { this["IdWaybill"] = value; }
    }
    public Int32? IdOrderDetail
    {
      get { return this["IdOrderDetail"].ToNullable<Int32>(); }
      set { this["IdOrderDetail"] = value; }
    }
    public Int32? IdProduct
    {
      get { return this["IdProduct"].ToNullable<Int32>(); }
      set { this["IdProduct"] = value; }
    }
    public Int32? IdRecipeProduction
    {
      get { return this["IdRecipeProduction"].ToNullable<Int32>(); }
      set { this["IdRecipeProduction"] = value; }
    }
    public Int16? IdUnit
    {
      get { return this["IdUnit"].ToNullable<Int16>(); }
      set { this["IdUnit"] = value; }
    }
    public DetailCancelReasons IdDetailCancelReason
    {
      get { return this["IdDetailCancelReason"].ObjectToEnum<DetailCancelReasons>(); }
      set { this["IdDetailCancelReason"] = value; }
    }
    public ReturnReasons IdReturnReason
    {
      get { return this["IdReturnReason"].ObjectToEnum<ReturnReasons>(); }
      set { this["IdReturnReason"] = value; }
    }
    public Decimal MtQuantity
    {
      get { return this["MtQuantity"].ToDecimal(); }
      set { this["MtQuantity"] = value; }
    }
    public Decimal? MtQuantitySmall
    {
      // Keys starting with Vr differ from the property names, so code reading the indexer directly
      // must use the key, not the property name.
      get { return this["VrMtQuantitySmall"].ToNullable<Decimal>(); }
      set { this["VrMtQuantitySmall"] = value; }
    }
    public String DsProductNo
    {
      get { return this["VrDsProductNo"].ToString(); }
      set { this["VrDsProductNo"] = value; }
    }
    public String DsProduct
    {
      get { return this["VrDsProduct"].ToString(); }
      set { this["VrDsProduct"] = value; }
    }
    public String DsReturnReason
    {
      get { return this["VrDsReturnReason"].ToString(); }
      set { this["VrDsReturnReason"] = value; }
    }

    public Int16? MtSequence
    {
      get { return this["MtSequence"].ToNullable<Int16>(); }
      set { this["MtSequence"] = value; }
    }
    public String DsNote
    {
      get { return this["DsNote"].ToString(); }
      set { this["DsNote"] = value; }
    }
    public Decimal? MtPriceUnit
    {
      get { return this["MtPriceUnit"].ToNullable<Decimal>(); }
      set { this["MtPriceUnit"] = value; }
    }
    public Decimal? MtPriceGross
    {
      get { return this["MtPriceGross"].ToNullable<Decimal>(); }
      set { this["MtPriceGross"] = value; }
    }
    public Decimal? MtWeightNet
    {
      get { return this["MtWeightNet"].ToNullable<Decimal>(); }
      set { this["MtWeightNet"] = value; }
    }
    public Decimal? MtWeightGross
    {
      get { return this["MtWeightGross"].ToNullable<Decimal>(); }
      set { this["MtWeightGross"] = value; }
    }
    public Int16? IdCurrency
    {
      get { return this["IdCurrency"].ToNullable<Int16>(); }
      set { this["IdCurrency"] = value; }
    }
    public Boolean Valid
    {
      get { return this["Valid"].ToBoolean(); }
      // Valid is stored as 1 or 0 and read back through ToBoolean.
      set { this["Valid"] = value == true ? 1 : 0; }
    }
    #endregion

    //public methods
    #region "ReadMethods"
    public static Boolean ProductAlreadyExists(List<WaybillDetail> _waybillDetails, long idProduct)
    {
      // The count includes the line being checked, so one valid match returns false and two or
      // more return true; invalid lines are ignored.
      return _waybillDetails.Count(e => e.IdProduct == idProduct && e.Valid) > 1;
    }

    /// <summary>
    /// Only rows with VALID = 1 are read; a null idWaybill returns the valid lines of every
    /// waybill.
    /// </summary>
    public static List<WaybillDetail> RetrieveAll(Int64? idWaybill)
    {
      List<WaybillDetail> waybillDetails = new List<WaybillDetail>();
      using (SqliteCommand command = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_WAYBILL_DETAIL WHERE VALID = 1"))
      {
        if (idWaybill.HasValue)
        {
          command.CommandText += " AND ID_WAYBILL = @ID_WAYBILL";
          SfaDb.AddInParameter(command, "ID_WAYBILL", DbType.Int32, idWaybill);
        }

        using (SqliteDataReader reader = SfaDb.ExecuteReader(command))
        {
          while (reader.Read())
          {
            waybillDetails.Add(new WaybillDetail(reader));
          }
        }
      }
      return waybillDetails;
    }

    #endregion

    //instance
    #region "Instances"

    public static WaybillDetail GetInstance(Int64? idWaybillDetail)
    {
      return new WaybillDetail(idWaybillDetail);
    }
    private WaybillDetail(SqliteDataReader reader)
    {
      Initialize(reader);
    }
    /// <summary>
    /// An id goes to the base GetIt; a null id goes to Initialize(null) instead.
    /// </summary>
    private WaybillDetail(Int64? idWaybillDetail)
    {
      if (idWaybillDetail.HasValue)
      {
        GetIt(idWaybillDetail);
      }
      else
      {
        Initialize(null);
      }
    }
    #endregion

    //business methods
    #region "Business methods"

    public void Calculate()
    {
      // Gross price is unit price times quantity, so 2.5 × 4 = 10; a null unit price gives a null
      // gross price.
      MtPriceGross = MtPriceUnit * MtQuantity;
    }

    public PRD.Product Product
    {
      get
      {
        // The product is fetched again only when none is cached or IdProduct no longer matches the
        // cached one.
        if (_Product == null || !_Product.IdProduct.Equals(IdProduct))
        {
          _Product = PRD.Product.GetInstance(IdProduct);
        }
        return _Product;
      }
    }
    public String DsProductBarcode
    {
      get
      {
        if (_Product == null || !_Product.IdProduct.Equals(IdProduct))
        {
          _Product = PRD.Product.GetInstance(IdProduct);
        }
        // First throws if the product has no unit whose IdUnit matches this line's IdUnit.
        return _Product.Units.First(e => e.IdUnit == IdUnit).DsBarcode;
      }
    }
    public String DsQuantity
    {
      get
      {
        if (_Unit == null || !_Unit.IdUnit.Equals(IdUnit))
        {
          // IdUnit must have a value here, or .Value throws.
          _Unit = PRD.Unit.GetInstance(IdUnit.Value);
        }
        // Convert.ToInt32 rounds the quantity to the nearest whole number, with halves going to
        // the even number. So 3.6 shows as 4 and 2.5 as 2, followed by the unit's short name.
        return Convert.ToInt32(MtQuantity) + " " + _Unit.DsUnitShort;
      }
    }


    #endregion
  }
}
