/*
 * Represents one received equipment line kept in the CyrivexDbObject indexer: barcode, serial, and
 * the model, logo type, wear rate and equipment status ids, plus Vr-keyed display texts for those
 * lookups. RetrieveAll loads the valid lines, either all of them or one receipt's. GetInstance
 * loads a stored line by id or starts a blank one. Each id getter converts to a non-nullable
 * number.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace MEM
{
	[Serializable]
	public class ReceiptDetail : CyrivexDbObject
	{
		public int IdReceiptDetail
		{
            get { return this["IdReceiptDetail"].ToInt32(); }
			set { this["IdReceiptDetail"] = value; }
		}
		public int IdReceipt
		{
            get { return this["IdReceipt"].ToInt32(); }
			set { this["IdReceipt"] = value; }
		}
		public string DsBarcode
		{
			get { return this["DsBarcode"].ToString(); }
			set { this["DsBarcode"] = value; }
		}
		public string DsSerial
		{
			get { return this["DsSerial"].ToString(); }
			set { this["DsSerial"] = value; }
		}
		public short IdModel
		{
            get { return ((object)this["IdModel"]).ToInt16(); }
			set { this["IdModel"] = value; }
		}
		public short IdLogoType
		{
            get { return this["IdLogoType"].ToInt16(); }
			set { this["IdLogoType"] = value; }
		}
		public short IdWearRate
		{
            get { return this["IdWearRate"].ToInt16(); }
			set { this["IdWearRate"] = value; }
		}
		public short IdEquipmentStatus
		{
            get { return this["IdEquipmentStatus"].ToInt16(); }
			set { this["IdEquipmentStatus"] = value; }
		}
		public string DsModel
		{
			get { return this["VrDsModel"].ToString(); }
			set { this["VrDsModel"] = value; }
		}
		public string DsEquipmentStatus
		{
			get { return this["VrDsEquipmentStatus"].ToString(); }
			set { this["VrDsEquipmentStatus"] = value; }
		}
		public string DsWearRate
		{
			get { return this["VrDsWearRate"].ToString(); }
			set { this["VrDsWearRate"] = value; }
		}
		public string DsLogoType
		{
			get { return this["VrDsLogoType"].ToString(); }
			set { this["VrDsLogoType"] = value; }
		}
		public bool Valid
		{
			get { return this["Valid"].ToBoolean(); }
			// Written as 1 or 0 under Valid. RetrieveAll reads only rows with VALID = 1, so a
			// stored line set to false no longer loads.
			set { this["Valid"] = value ? 1 : 0; }
		}

        /// <summary>
        /// A null idReceipt leaves the query unfiltered by receipt, so it returns the valid lines
        /// of all receipts. Receipt.ReceiptDetails avoids this call for a receipt without an id.
        /// </summary>
        public static List<ReceiptDetail> RetrieveAll(int? idReceipt)
        {
            List<ReceiptDetail> list = new List<ReceiptDetail>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM MEM_RECEIPT_DETAIL" + " WHERE VALID = 1 "))
            {
                if (idReceipt != null)
                {
                    // Appended after the trailing space of the base query, giving WHERE VALID = 1
                    // AND ID_RECEIPT = @ID_RECEIPT. The value goes in as a parameter.
                    cmd.CommandText += " AND ID_RECEIPT = @ID_RECEIPT";
                    SfaDb.AddInParameter(cmd, "ID_RECEIPT", DbType.Int32, (int)idReceipt);
                }
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    while (dr.Read())
                    {
                        list.Add(new ReceiptDetail(dr));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Retrieve a specific MEM_RECEIPT_DETAIL object
        /// </summary>
        /// <param name="idReceiptDetail">Id receipt detail</param>
        /// <returns>ReceiptDetail object, a new one if idReceiptDetail is null</returns>
        public static ReceiptDetail GetInstance(long? idReceiptDetail)
        {
            // Takes a long? id even though IdReceiptDetail is an int. A value goes to GetIt, and
            // null starts a blank line through Initialize().
            return new ReceiptDetail(idReceiptDetail);
        }

		private ReceiptDetail(SqliteDataReader reader)
		{
			Initialize(reader);
		}

		private ReceiptDetail(long? idReceiptDetail)
		{
			if (idReceiptDetail != null)
				GetIt(idReceiptDetail);
			else
				Initialize();
		}

	}
}
