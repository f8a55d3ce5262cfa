/*
 * Reads the equipment recorded at one customer from MEM_CUSTOMER_INVENTORY and copies each
 * matching row into a public-field object. ToString shows the serial, so a list of these displays
 * serial numbers.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
namespace MEM
{
	public class CustomerInventory
	{
		public int IdRoute;
		public int IdCustomer;
		public short IdMem;
		public string DsBarcode;
		public string DsSerial;
		public short IdModel;
		public short IdLogoType;

		/// <summary>
		/// Returns null for an object built with new and never filled, since DsSerial starts null.
		/// Objects from RetrieveAll always hold at least an empty string.
		/// </summary>
		public override string ToString()
		{
			return DsSerial;
		}

        /// <summary>
        /// Retrieve All by Id_Customer
        /// </summary>
        /// <param name="idCustomer">idCustomer</param>
        public static List<CustomerInventory> RetrieveAll(int idCustomer)
        {
            List<CustomerInventory> list = new List<CustomerInventory>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("select * from MEM_CUSTOMER_INVENTORY where ID_CUSTOMER = @id_customer"))
            {
                SfaDb.AddInParameter(cmd, "ID_CUSTOMER", DbType.Int32, idCustomer);
                using (SqliteDataReader dr = SfaDb.ExecuteReader(cmd))
                {
                    while (dr.Read())
                    {
                        CustomerInventory obj = new CustomerInventory();
                        // Convert throws InvalidCastException on a NULL column. The short
                        // conversions throw OverflowException when a value is outside the short
                        // range, e.g. an ID_MEM of 40000.
                        obj.IdRoute = Convert.ToInt32(dr["ID_ROUTE"]);
                        obj.IdCustomer = Convert.ToInt32(dr["ID_CUSTOMER"]);
                        obj.IdMem = Convert.ToInt16(dr["ID_MEM"]);
                        obj.IdModel = Convert.ToInt16(dr["ID_MODEL"]);
                        obj.IdLogoType = Convert.ToInt16(dr["ID_LOGO_TYPE"]);
                        obj.DsSerial = dr["DS_SERIAL"] + string.Empty;
                        obj.DsBarcode = dr["DS_BARCODE"] + string.Empty;
                        list.Add(obj);
                    }
                }
            }
            return list;
        }
	}
}
