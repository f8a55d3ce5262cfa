/*
 * Represents an order header held in the CyrivexDbObject indexer, with static loaders for unsent
 * orders and for a customer's open draft. OrderDetails loads the lines lazily: it passes IdOrder
 * to OrderDetail.RetrieveAll to get this order's valid lines, then caches the list. Headers come
 * from reader rows through Initialize(reader), from a stored id through GetIt, or blank through
 * Initialize().
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
namespace MEM
{
	/// <summary>
	/// Order header stored through the CyrivexDbObject indexer. Property names map to columns, and
	/// Vr-prefixed keys hold the values that the VR_ columns carry.
	/// </summary>
	public class OrderHeader : CyrivexDbObject
	{
		public int? IdOrder
		{
			get { return this["IdOrder"].ToNullable<int>(); }
			set { this["IdOrder"] = value; }
		}
		public DateTime? DtOrder
		{
			get { return this["DtOrder"].ToNullable<DateTime>(); }
			set { this["DtOrder"] = value; }
		}
		public DateTime? DtShipment
		{
			get { return this["DtShipment"].ToDateTime(); }
			set { this["DtShipment"] = value; }
		}
		public OrderStatuses IdStatus
		{
			get { return this["IdStatus"].ObjectToEnum<OrderStatuses>(); }
			set { this["IdStatus"] = value; }
		}
		public int? IdCustomer
		{
			get { return this["IdCustomer"].ToNullable<int>(); }
			set { this["IdCustomer"] = value; }
		}
		public int? IdAgent
		{
			get { return this["IdAgent"].ToNullable<int>(); }
			set { this["IdAgent"] = value; }
		}
		public int? IdDealer
		{
			get { return this["IdDealer"].ToNullable<int>(); }
			set { this["IdDealer"] = value; }
		}
		public int? IdWarehouse
		{
			get { return this["IdWarehouse"].ToNullable<int>(); }
			set { this["IdWarehouse"] = value; }
		}
		public string DsComment
		{
			get { return this["DsComment"].ToString(); }
			set { this["DsComment"] = value; }
		}
		public bool FlSent
		{
			get { return this["VrFlSent"].ToBoolean(); }
			// Stores 1 or 0 under VrFlSent. The loaders here return only rows whose VR_FL_SENT is
			// 0.
			set { this["VrFlSent"] = value ? 1 : 0; }
		}

        /// <summary>
        /// Returns every header not yet marked as sent, whatever its status or customer.
        /// </summary>
        public static List<OrderHeader> RetrieveAll()
		{
			List<OrderHeader> list = new List<OrderHeader>();
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_ORDER_HEADER" + " WHERE VR_FL_SENT = 0"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new OrderHeader(dr));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Retrieve a specific MEM_ORDER_HEADER object
		/// </summary>
		/// <param name="idOrder">Id order </param>
		/// <returns>OrderHeader object, a new one if idOrder is null</returns>
		public static OrderHeader GetInstance(int? idOrder)
		{
            return new OrderHeader(idOrder);			
		}

		private OrderHeader(SqliteDataReader reader)
		{
			Initialize(reader);
		}
		
		private OrderHeader(int? idOrder)
		{
			if (idOrder != null)
				GetIt(idOrder);
			else
				Initialize();
		}

        /// <summary>
        /// Returns an order still editable by the user, created in the current device
        /// </summary>
        public static OrderHeader RetrieveExistingOrder(int idCustomer)
        {
            // The d format writes OrderStatuses.Draft as its integer value, so the SQL compares
            // ID_STATUS with a number, e.g. ID_STATUS = 1 if Draft were 1. The customer id goes in
            // as a parameter.
            string sql = String.Format(
                "select * from MEM_ORDER_HEADER" +
                " where ID_CUSTOMER = @id_customer" +
                " and ID_STATUS = {0:d}" +
                " and VR_FL_SENT = 0",
                OrderStatuses.Draft
                );
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    // Only the first matching row is used. When the customer has no unsent draft,
                    // a new blank header is returned, so the result is never null.
                    if (dr.Read())
                    {
                        return new OrderHeader(dr);
                    }
                    else
                    {
                        return OrderHeader.GetInstance(null);
                    }
                }
            }
        }

		private List<OrderDetail> _OrderDetails;
		public List<OrderDetail> OrderDetails
		{
			get
			{
				// Loads once and caches the list. A header without IdOrder gets an empty list,
				// because RetrieveAll(null) would return the lines of every order. The cache is
				// not refreshed when IdOrder is set later; use the setter to replace it.
				if (_OrderDetails == null)
				{
					if (IdOrder != null)
						_OrderDetails = OrderDetail.RetrieveAll(IdOrder);
					else
						_OrderDetails = new List<OrderDetail>();
				}
				
				return _OrderDetails;
			}
			set
			{
				_OrderDetails = value;
			}
		}
	}
}
