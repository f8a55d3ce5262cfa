/*
 * Represents one order line whose values live in the CyrivexDbObject indexer, and the typed
 * properties convert them on each read. Instances come from RetrieveAll or GetInstance. A reader
 * row goes to Initialize(reader), a stored id to GetIt, and a null id to a blank Initialize().
 * MtLineNumber is a plain auto-property, so it is not among the indexed values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace MEM
{
	/// <summary>
	/// Order line stored through the CyrivexDbObject indexer. Vr-prefixed keys hold display text
	/// for the chosen lookups.
	/// </summary>
	[Serializable]
	public class OrderDetail : CyrivexDbObject
	{
		public int? IdOrderDetail
		{
			get { return this["IdOrderDetail"].ToNullable<int>(); }
			set { this["IdOrderDetail"] = value; }
		}
		public int? IdOrder
		{
			get { return this["IdOrder"].ToNullable<int>(); }
			set { this["IdOrder"] = value; }
		}
		public short? IdModelCategory
		{
			get { return this["IdModelCategory"].ToNullable<short>(); }
			set { this["IdModelCategory"] = value; }
		}
		public short? IdModelType
		{
			get { return this["IdModelType"].ToNullable<short>(); }
			set { this["IdModelType"] = value; }
		}
		public short? IdBusinessCategory
		{
			get { return this["IdBusinessCategory"].ToNullable<short>(); }
			set { this["IdBusinessCategory"] = value; }
		}
		public string DsComment
		{
			get { return this["DsComment"].ToString(); }
			set { this["DsComment"] = value; }
		}
		public string DsBusinessCategory
		{
			get { return this["VrDsBusinessCategory"].ToString(); }
			set { this["VrDsBusinessCategory"] = value; }
		}
		public string DsModelCategory
		{
			get { return this["VrDsModelCategory"].ToString(); }
			set { this["VrDsModelCategory"] = value; }
		}
		public string DsModelType
		{
			get { return this["VrDsModelType"].ToString(); }
			set { this["VrDsModelType"] = value; }
		}
		public bool Valid
		{
			get { return this["Valid"].ToBoolean(); }
			// Valid is written as 1 or 0, which matches the VALID = 1 filter in RetrieveAll. Once
			// stored, a line set to false is left out by RetrieveAll.
			set { this["Valid"] = value ? 1 : 0; }
		}

        /// <summary>
        /// With a null idOrder no order filter is added, so the result holds the valid lines of
        /// every order. With a value, only that order's valid lines are returned.
        /// </summary>
        public static List<OrderDetail> RetrieveAll(int? idOrder)
        {
            List<OrderDetail> list = new List<OrderDetail>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select * from MEM_ORDER_DETAIL WHERE VALID = 1"))
            {
                if (idOrder != null)
                {
                    cmd.CommandText += " AND ID_ORDER = @ID_ORDER";
                    SfaDb.AddInParameter(cmd, "ID_ORDER", DbType.Int32, (int)idOrder);
                }
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    // Numbers the lines in reader order starting from zero, so three rows get 0, 1
                    // and 2. The numbers are recomputed on each load and are not read from the
                    // table.
                    int lineNumber = 0;
                    while (dr.Read())
                    {
                        list.Add(new OrderDetail(dr) { MtLineNumber = lineNumber++ });
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Retrieve a specific MEM_ORDER_DETAIL object
        /// </summary>
        /// <param name="idOrderDetail">Id order detail</param>
        /// <returns>OrderDetail object, a new one if idOrderDetail is null</returns>
        public static OrderDetail GetInstance(long? idOrderDetail = null)
        {
            // The parameter defaults to null, so GetInstance() returns a blank line. It takes a
            // long? even though IdOrderDetail is an int?.
            return new OrderDetail(idOrderDetail);
        }

		private OrderDetail(SqliteDataReader reader)
		{
			Initialize(reader);
		}

		private OrderDetail(long? idOrderDetail)
		{
			if (idOrderDetail != null)
				GetIt(idOrderDetail);
			else
				Initialize();
		}

		public int MtLineNumber { get; set; }

	}
}
