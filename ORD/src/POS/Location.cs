/*
 * Reads the POS_LOCATION table into pairs of id and description. The Location class itself wraps a
 * single row and shows its description through ToString.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace POS
{
    public class Location : CyrivexDbObject
    {
        public short IdLocation
        {
            get { return this["IdLocation"].ToInt16(); }
        }
        public string DsLocation
        {
            get { return this["DsLocation"].ToString(); }
        }

        public override string ToString()
        {
            return DsLocation;
        }

        private Location(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        public static List<KeyValuePair<short, string>> RetrieveAll()
        {
            // An extra pair with key 0 and empty text is placed ahead of the table rows. The
            // returned list therefore always has at least one entry, and the table rows follow it
            // in reader order.
            KeyValuePair<short, string> default_location = new KeyValuePair<short, string>(0, "");
            List<KeyValuePair<short, string>> locations = new List<KeyValuePair<short, string>>();
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand("SELECT * FROM POS_LOCATION"))
            {
                locations.Add(default_location);
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        // Columns are read by name straight from the reader, without building a
                        // Location object.
                        locations.Add(new KeyValuePair<short, string>(Convert.ToInt16(reader["ID_LOCATION"]), reader["DS_LOCATION"].ToString()));
                    }
                }
            }
            return locations;
        }
    }
}
