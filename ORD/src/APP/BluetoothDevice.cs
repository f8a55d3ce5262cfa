/*
 * Represents rows of APP_BLUETOOTH_DEVICE as objects whose properties read and write named fields
 * through the base class indexer. LoadCache must run first. It reads the table, keeps only rows
 * with VALID = 1 and stores the list in Utils.SfaCache. Every lookup then scans that cached list
 * through ListAll rather than querying the database. Lookups given no key hand back a new blank
 * device instead of searching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MobileLibrary;


namespace APP
{
    public class  BluetoothDevice : CyrivexDbObject
    {

        #region Properties

        public Int64 IdDevice { get { return Convert.ToInt64(this["IdDevice"]); } set { this["IdDevice"] = value; } }
        public string DsDevice { get { return this["DsDevice"].ToString(); } set { this["DsDevice"] = value; } }
        public string DsAddress { get { return this["DsAddress"].ToString(); } set { this["DsAddress"] = value; } }
        /// <summary>
        /// Only the text "1" counts as true; the setter stores 1 or 0, so a value written here
        /// reads back the same way.
        /// </summary>
        public bool Valid { get { if (this["Valid"].ToString() == "1") return true; else return false; } set { this["Valid"] = value ? 1 : 0; } }

        #endregion

        #region Find methods

        public static List<BluetoothDevice> RetrieveAll()
        {
            return ListAll();
        }

        /// <summary>
        /// With no id this returns a new unsaved device; with an id it returns the cached match, or
        /// null when no cached device has that id.
        /// </summary>
        public static BluetoothDevice GetInstance(Int64? idDevice)
        {
            BluetoothDevice result = null;

            if(idDevice.HasValue)
                result = ListAll().FirstOrDefault(e => e.IdDevice.Equals(idDevice));
            else
                result = new  BluetoothDevice();
             return result;

        }


        public static BluetoothDevice RetrieveByDeviceAddress(string dsAddress)
        {
            if (dsAddress == null) return new BluetoothDevice();
            // The Valid test repeats the filter of LoadCache; an address with no match gives null,
            // while a null address gives a blank device.
            return ListAll().FirstOrDefault(e => e.DsAddress.Equals(dsAddress) && e.Valid == true);
        }




        #endregion

        

        private BluetoothDevice(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private BluetoothDevice()
        {
            Initialize(null);
        }


        #region Cache


        public static void LoadCache()
        {
            List<BluetoothDevice> list = new List< BluetoothDevice>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM APP_BLUETOOTH_DEVICE"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                while (reader.Read())
                    if (reader["VALID"].ToString() == "1")
                        list.Add(new BluetoothDevice(reader));


            // The first load adds the cache entry and later loads replace the list, so reloading
            // discards the previously cached objects.
            if (Utils.SfaCache["AppBluetoothDevice"] == null)
                Utils.SfaCache.Add("AppBluetoothDevice", list);
            else
                Utils.SfaCache["AppBluetoothDevice"] = list;

        }


        private static List<BluetoothDevice> ListAll()
        {
            // Before LoadCache has run, lookups see an empty list instead of failing.
            if (Utils.SfaCache.ContainsKey("AppBluetoothDevice"))
                return (List<BluetoothDevice >)Utils.SfaCache["AppBluetoothDevice"];
            else
                return new List<BluetoothDevice>();
        }

        #endregion


        /// <summary>
        /// Does no work and reports success; DeInitializeLibrary below behaves the same way.
        /// </summary>
        public static bool InitializeLibrary()
        {
           
            return true;
        }

        public static bool DeInitializeLibrary()
        {
           
            return true;
        }

        /// <summary>
        /// The device description is the string form, so a null-free DsDevice text is what shows
        /// wherever the object is converted to text.
        /// </summary>
        public override string ToString()
        {
            return this.DsDevice;
        }
    }
}
