/*
 * Represents a receipt header kept in the CyrivexDbObject indexer, with loaders for unsent
 * receipts and for one open draft. ReceiptDetails lazily asks ReceiptDetail.RetrieveAll for this
 * receipt's lines and caches the list. Instances come from reader rows via Initialize(reader),
 * from a stored id via GetIt, or blank via Initialize().
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;
using MobileLibrary;
namespace MEM
{
	/// <summary>
	/// Receipt header stored through the CyrivexDbObject indexer. The Id getters use ToInt32, so
	/// these ids are not nullable, unlike IdReceipt.
	/// </summary>
	[Serializable]
	public class Receipt : CyrivexDbObject
	{

		public int? IdReceipt
		{
			get { return this["IdReceipt"].ToNullable<int>(); }
			set { this["IdReceipt"] = value; }
		}
		public int IdSupplier
		{
			get { return this["IdSupplier"].ToInt32(); }
			set { this["IdSupplier"] = value; }
		}
		public int IdDealer
		{
			get { return this["IdDealer"].ToInt32(); }
			set { this["IdDealer"] = value; }
		}
		public int IdAgent
		{
			get { return this["IdAgent"].ToInt32(); }
			set { this["IdAgent"] = value; }
		}
		public int IdWarehouse
		{
			get { return this["IdWarehouse"].ToInt32(); }
			set { this["IdWarehouse"] = value; }
		}
        public int IdUser
        {
            get { return this["IdUser"].ToInt32(); }
            set { this["IdUser"] = value; }
        }
		public string DsDocumentNo
		{
			get { return this["DsDocumentNo"].ToString(); }
			set { this["DsDocumentNo"] = value; }
		}
		public DateTime? DtDocument
		{
			get { return this["DtDocument"].ToNullable<DateTime>(); }
			set { this["DtDocument"] = value; }
		}
		public DateTime? DtReceipt
		{
			get { return this["DtReceipt"].ToNullable<DateTime>(); }
			set { this["DtReceipt"] = value; }
		}
		public int IdStatus
		{
			get { return this["IdStatus"].ToInt32(); }
			set { this["IdStatus"] = value; }
		}
		public bool FlSent
		{
			get { return this["VrFlSent"].ToBoolean(); }
			// Stored as 1 or 0 under VrFlSent. Both loaders here skip rows whose VR_FL_SENT is not
			// 0.
			set { this["VrFlSent"] = value ? 1 : 0; }
		}

        /// <summary>
        /// Returns every unsent receipt of any status.
        /// </summary>
        public static List<Receipt> RetrieveAll()
		{
			List<Receipt> list = new List<Receipt>();
			using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select * from MEM_RECEIPT" + " WHERE VR_FL_SENT = 0"))
			{
				using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
				{
					while (dr.Read())
					{
						list.Add(new Receipt(dr));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Retrieve a specific MEM_RECEIPT object
		/// </summary>
		/// <param name="idReceipt">Id receipt </param>
		/// <returns>Receipt object, a new one if idReceipt is null</returns>
		public static Receipt GetInstance(int? idReceipt)
		{
			return new Receipt(idReceipt);
		}

		private Receipt(SqliteDataReader reader)
		{
			Initialize(reader);
		}
		
		private Receipt(int? idReceipt)
		{
			if (idReceipt != null)
				GetIt(idReceipt);
			else
				Initialize();
		}
		
        /// <summary>
        /// Returns a receipt still editable by the user, created in the current device
        /// </summary>
        public static Receipt RetrieveExistingReceipt()
        {
            // Unlike RetrieveExistingOrder, this takes no customer or other parameter. The draft
            // status is appended as its integer value, and the first unsent draft in the table is
            // taken.
            string sql = "select * from MEM_RECEIPT" +
            " where VR_FL_SENT = 0" +
            " and ID_STATUS = " + (int)ReceiptStatuses.Draft;

            // A blank receipt is built first and replaced only when a row is read, so callers
            // always get an object.
            Receipt receipt = Receipt.GetInstance(null);
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(sql))
            {
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    if (dr.Read())
                    {
                        receipt = new Receipt(dr);
                    }
                }
            }
            return receipt;
        }

		private List<ReceiptDetail> _ReceiptDetails;
		public List<ReceiptDetail> ReceiptDetails
		{
			get
			{
				// Loads once and caches the list. Without IdReceipt an empty list is used, because
				// RetrieveAll(null) applies no receipt filter and would return the lines of all
				// receipts. Setting IdReceipt later does not reload; use the setter to replace the
				// list.
				if (_ReceiptDetails == null)
				{
					if (IdReceipt != null)
						_ReceiptDetails = ReceiptDetail.RetrieveAll(IdReceipt);
					else
						_ReceiptDetails = new List<ReceiptDetail>();
				}
				
				return _ReceiptDetails;
			}
			set
			{
				_ReceiptDetails = value;
			}
		}

	}
}
