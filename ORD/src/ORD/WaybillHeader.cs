/*
 * Represents one waybill header row of ORD_WAYBILL_HEADER. Its fields live in the indexer
 * inherited from CyrivexDbObject, and its customers and detail lines are loaded lazily on first
 * access. Static methods read unsent headers, find the Waybilled header of an order, and list a
 * customer's unsent, non-cancelled waybills of one type. Another builds a new unsaved header with
 * lines copied from an order. That new header has no IdWaybill, which is why WaybillDetails starts
 * as an empty list that the conversion then fills.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MobileLibrary;

namespace ORD
{
    [Serializable]
    public class WaybillHeader : CyrivexDbObject
    {
        #region Properties

        /// <summary>
        /// Page count is kept in this field rather than in the indexed field set; the
        /// DocumentSequence numbering methods assign it.
        /// </summary>
        private long _PageCount;
        /// <summary>
        /// Lazy caches for the two customers and the detail lines; each stays null until its
        /// property is first read or set.
        /// </summary>
        private CUS.Customer _customer;
        private CUS.Customer _deliveryCustomer;
        private List<WaybillDetail> _WaybillDetails;

        #region IdWaybill

        /// <summary>
        /// Null for a header not yet saved, and WaybillDetails uses this to choose between querying
        /// and starting an empty list.
        /// </summary>
        public Int32? IdWaybill
        {
            get { return this["IdWaybill"].ToNullable<Int32>(); }
            set { this["IdWaybill"] = value; }
        } 

        #endregion

        #region IdWaybillType

        /// <summary>
        /// The stored value is turned into WaybillTypes by ObjectToEnum; RetrieveByCustomer filters
        /// on its Int16 value.
        /// </summary>
        public WaybillTypes IdWaybillType
        {
            get { return this["IdWaybillType"].ObjectToEnum<WaybillTypes>(); }
            set { this["IdWaybillType"] = value; }
        } 

        #endregion

        #region IdOrder

        public Int32? IdOrder
        {
            get { return this["IdOrder"].ToNullable<Int32>(); }
            set { this["IdOrder"] = value; }
        } 

        #endregion

        #region IdCustomer

        public Int32? IdCustomer
        {
            get { return this["IdCustomer"].ToNullable<Int32>(); }
            set { this["IdCustomer"] = value; }
        }

        #endregion

        #region IdCustomerDelivery

        public Int32? IdCustomerDelivery
        {
            get { return this["IdCustomerDelivery"].ToNullable<Int32>(); }
            set { this["IdCustomerDelivery"] = value; }
        }

        #endregion

        #region IdRoute

        public Int32? IdRoute
        {
            get { return this["IdRoute"].ToNullable<Int32>(); }
            set { this["IdRoute"] = value; }
        }

        #endregion

        #region IdWarehouse

        public Int32? IdWarehouse 
        {
            get { return this["IdWarehouse"].ToNullable<Int32>(); }
            set { this["IdWarehouse"] = value; }
        }

        #endregion

        #region IdPaymentType

        public Int32? IdPaymentType
        {
            get { return this["IdPaymentType"].ToNullable<Int32>(); }
            set { this["IdPaymentType"] = value; }
        }

        #endregion

        #region IdAddressDelivery

        public Int32? IdAddressDelivery
        {
            get { return this["IdAddressDelivery"].ToNullable<Int32>(); }
            set { this["IdAddressDelivery"] = value; }
        }

        #endregion

        #region IdCustomerAgreement

        public Int32? IdCustomerAgreement
        {
            get { return this["IdCustomerAgreement"].ToNullable<Int32>(); }
            set { this["IdCustomerAgreement"] = value; }
        } 

        #endregion

        #region MtAmountGross

        public Decimal? MtAmountGross
        {
            get { return this["MtAmountGross"].ToNullable<Decimal>(); }
            set { this["MtAmountGross"] = value; }
        } 

        #endregion

        #region IdCustomerDiscount

        public Int32? IdCustomerDiscount
        {
            get { return this["IdCustomerDiscount"].ToNullable<Int32>(); }
            set { this["IdCustomerDiscount"] = value; }
        }

        #endregion

        #region DsWaybillSerial

        public string DsWaybillSerial
        {
            get { return this["DsWaybillSerial"].ToString(); }
            set { this["DsWaybillSerial"] = value; }
        }

        #endregion

        #region DsWaybillSequence

        public string DsWaybillSequence
        {
            get { return this["DsWaybillSequence"].ToString(); }
            set { this["DsWaybillSequence"] = value; }
        }

        #endregion

        #region MtDueDays

        public short? MtDueDays
        {
            get { return this["MtDueDays"].ToNullable<short>(); }
            set { this["MtDueDays"] = value; }
        }

        #endregion

        #region IdWaybillStatus

        /// <summary>
        /// The queries depend on this status: RetrieveByOrder keeps only Waybilled headers, and
        /// RetrieveByCustomer drops Cancelled ones.
        /// </summary>
        public WaybillStatuses IdWaybillStatus
        {
            get { return this["IdWaybillStatus"].ObjectToEnum<WaybillStatuses>(); }
            set { this["IdWaybillStatus"] = value; }
        }

        #endregion

        #region DtWaybill

        public DateTime DtWaybill
        {
            get { return this["DtWaybill"].ToDateTime(); }
            set { this["DtWaybill"] = value; }
        }

        #endregion

        #region DtLastModified

        public DateTime? DtLastModified
        {
            get { return this["DtLastModified"].ToNullable<DateTime>(); }
            set { this["DtLastModified"] = value; }
        }

        #endregion

        #region DsWaybillNo

        public string DsWaybillNo
        {
            // Built on each read from serial and sequence joined by a dash: serial "A" and
            // sequence "0012" give "A-0012". It has no setter and no field of its own.
            get { return string.Format("{0}-{1}", DsWaybillSerial, DsWaybillSequence); }
        }

        #endregion

        #region IdVehicle

        public Int32? IdVehicle
        {
            get { return this["IdVehicle"].ToNullable<Int32>(); }
            set { this["IdVehicle"] = value; }
        }

        #endregion

        #region FlSent

        /// <summary>
        /// Backed by the field "VrFlSent", not "FlSent", and stored as 1 or 0. RetrieveAll and
        /// RetrieveByCustomer select only rows whose VR_FL_SENT is 0.
        /// </summary>
        public bool FlSent
        {
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }

        #endregion

        #region PageCount
        public long PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; }
        }

        #endregion

        #region Customer

        /// <summary>
        /// Loaded once from IdCustomer on first read and then cached, so a later change of
        /// IdCustomer does not refresh it; the setter can replace it.
        /// </summary>
        public CUS.Customer Customer
        {
            get
            {
                if (_customer == null)
                {
                    _customer = CUS.Customer.GetInstance(IdCustomer);
                }
                return _customer;
            }
            set
            {
                _customer = value;
            }
        }

        /// <summary>
        /// Same lazy load from IdCustomerDelivery, but with no setter, so the cached value can't be
        /// replaced from outside.
        /// </summary>
        public CUS.Customer CustomerDelivered
        {
            get
            {
                if (_deliveryCustomer == null)
                {
                    _deliveryCustomer = CUS.Customer.GetInstance(IdCustomerDelivery);
                }
                return _deliveryCustomer;
            }
        }
        #endregion

        #region WaybillDetails
        /// <summary>
        /// A saved header reads its lines from the database once. A new header gets an empty list,
        /// and later reads return that same cached list, so additions made through the property
        /// stay on the header.
        /// </summary>
        public List<WaybillDetail> WaybillDetails 
        {
            get
            {
                if (_WaybillDetails == null)
                {
                    if (IdWaybill.HasValue)
                    {
                        _WaybillDetails = WaybillDetail.RetrieveAll(IdWaybill);
                    }
                    else
                    {
                        _WaybillDetails = new List<WaybillDetail>();
                    }
                }
                return _WaybillDetails;
            }
            set
            {
                _WaybillDetails = value;
            }
        }
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Wraps the reader's current row for the query methods below.
        /// </summary>
        private WaybillHeader(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// With an id, GetIt loads that waybill; with null a blank header is initialized, as
        /// CreateInstanceFromOrderHeader needs.
        /// </summary>
        private WaybillHeader(Int32? idWaybill)
        {
            if (idWaybill.HasValue)
            {
                GetIt(idWaybill);
            }
            else
            {
                Initialize(null);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns only unsent headers (VR_FL_SENT = 0), of every type and status; no matching row
        /// gives an empty list.
        /// </summary>
        public static List<WaybillHeader> RetrieveAll()
        {
            List<WaybillHeader> waybillHeaders = new List<WaybillHeader>();
            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand("SELECT * FROM ORD_WAYBILL_HEADER WHERE VR_FL_SENT = 0"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        waybillHeaders.Add(new WaybillHeader(reader));
                    }
                }
            }
            return waybillHeaders;
        }

        public static WaybillHeader GetInstance(Int32? idWaybill)
        {
            return new WaybillHeader(idWaybill);
        }

        /// <summary>
        /// Siparişe istinaden teslimat oluşturulduktan sonra, teslimen irsaliyesi dönüştürülmüş siparişin irsaliyesini döndürür.
        /// Böyle bir irsaliye yoksa null döndürür.
        /// </summary>
        public static WaybillHeader RetrieveByOrder(int idOrder)
        {
            WaybillHeader waybillHeader = null;

            // The order id is bound as a parameter, while the Waybilled status goes into the SQL
            // as its Int16 number.
            string queryWaybillHeaderWithNumbers = "select way.* from ORD_WAYBILL_HEADER way where way.ID_ORDER=@id_order and way.ID_WAYBILL_STATUS = " + WaybillStatuses.Waybilled.ToInt16();

            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(queryWaybillHeaderWithNumbers))
            {
                SfaDb.AddInParameter(sqlCommand, "ID_ORDER", DbType.Int32, idOrder);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    // Only the first row read is used; if an order had several Waybilled headers,
                    // there is no ORDER BY to fix which one is returned.
                    if (reader.Read())
                    {
                        waybillHeader = new WaybillHeader(reader);
                    }
                }
            }

            return waybillHeader;
        }

        /// <summary>
        /// Siparişten irsaliye header'i oluşturur.
        /// Siparişten irsaliye dönüşümü hangi senaryolarda yapılırsa yapılsın bu method kullanılmak zorundadır.
        /// </summary>
        public static WaybillHeader CreateInstanceFromOrderHeader(OrderHeader orderHeader)
        {
            // GetInstance(null) gives a header with no IdWaybill, so the first WaybillDetails read
            // below creates an empty list instead of querying.
            WaybillHeader waybillHeader = WaybillHeader.GetInstance(null);
            waybillHeader.IdAddressDelivery = orderHeader.IdAddressDelivery;
            waybillHeader.IdCustomer = orderHeader.IdCustomer;
            waybillHeader.IdCustomerDelivery = orderHeader.IdCustomerDelivery;
            waybillHeader.IdCustomerAgreement = orderHeader.IdCustomerAgreement;
            // Starting in Waybilled status makes the header one that RetrieveByOrder can find once
            // it is saved.
            waybillHeader.IdWaybillStatus = WaybillStatuses.Waybilled;
            waybillHeader.IdOrder = orderHeader.IdOrder;
            waybillHeader.IdWarehouse = orderHeader.IdWarehouse;
            waybillHeader.DtLastModified = DateTime.Now;
            waybillHeader.MtAmountGross = orderHeader.MtAmountGross;

            WaybillDetail waybillDetail = null;
            // Only order lines marked Valid are copied, so the waybill can have fewer lines than
            // the order.
            List<OrderDetail> orderDetails = orderHeader.OrderDetails.Where(e => e.Valid).ToList();
            foreach (OrderDetail o in orderDetails)
            {
                waybillDetail = WaybillDetail.GetInstance(null);
                waybillDetail.IdCurrency = o.IdCurrency;
                waybillDetail.IdOrderDetail = o.IdOrderDetail;
                waybillDetail.IdProduct = o.IdProduct;
                waybillDetail.IdRecipeProduction = o.IdRecipeProduction;
                waybillDetail.DsProduct = o.DsProduct;
                waybillDetail.DsProductNo = o.DsProductNo;
                waybillDetail.IdUnit = o.IdUnit;
                waybillDetail.MtQuantity = o.MtQuantity;
                waybillDetail.MtQuantitySmall = o.MtQuantitySmall;
                waybillDetail.MtPriceUnit = o.MtPriceUnit;
                waybillDetail.MtWeightNet = o.MtWeightNet;
                waybillDetail.MtWeightGross = o.MtWeightGross;
                // Calculate runs after the quantity, price and weight values are copied, so it
                // works from the order line's values; MtSequence and Valid are set after it.
                waybillDetail.Calculate();
                waybillDetail.MtSequence = o.MtSequence;
                waybillDetail.Valid = true;

                // Each line goes into the cached list that the getter created for this unsaved
                // header.
                waybillHeader.WaybillDetails.Add(waybillDetail);

                waybillDetail = null;
            }

            return waybillHeader;
        }

        /// <summary>
        /// Belirtilen müşteri için gönderilmemiş iade irsaliyelerini döndürür.
        /// </summary>
        public static List<CustomerReturnDocuments> RetrieveByCustomer(int idCustomer, WaybillTypes waybillType)
        {
            List<CustomerReturnDocuments> result = new List<CustomerReturnDocuments>();
            // Joins each waybill to its customer row, so a waybill without a matching CUS_CUSTOMER
            // row is left out. Sent and Cancelled waybills are excluded, and the waybill type goes
            // into the SQL as its Int16 value.
            string query =
                "select way.ID_WAYBILL, cus.DS_TITLE, way.DS_WAYBILL_SERIAL, way.DS_WAYBILL_SEQUENCE, way.VR_FL_SENT from " +
                "CUS_CUSTOMER cus, " +
                "ORD_WAYBILL_HEADER way " +
                "where way.VR_FL_SENT=0 and way.ID_CUSTOMER=@id_customer and cus.ID_CUSTOMER=way.ID_CUSTOMER " +
                "and way.ID_WAYBILL_STATUS <> " + WaybillStatuses.Cancelled.ToInt16() + " and way.ID_WAYBILL_TYPE=" + waybillType.ToInt16();

            using (SqliteCommand sqlCommand = SfaDb.GetSqlStringCommand(query))
            {
                SfaDb.AddInParameter(sqlCommand, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader reader = SfaDb.ExecuteReader(sqlCommand))
                {
                    while (reader.Read())
                    {
                        // The document text joins serial and sequence with no separator, unlike
                        // DsWaybillNo: "A" and "0012" give "A0012".
                        result.Add(new CustomerReturnDocuments(Convert.ToInt32(reader["ID_WAYBILL"]),
                            reader["DS_WAYBILL_SERIAL"].ToString() + reader["DS_WAYBILL_SEQUENCE"].ToString(),
                            null,
                            reader["VR_FL_SENT"].ToBoolean()
                            ));
                    }
                }
            }

            // Default nesne olup olmadığı iade ekranının girişte kontrolünden önce işlendiği için hepsinin başına default nesne ekleniyor
            result.Insert(0, new CustomerReturnDocuments(null, "Yeni İade", 0, false));
            // The list always holds at least the "Yeni İade" entry, even when no waybill matches.
            return result;
        }
        #endregion
    }
}
