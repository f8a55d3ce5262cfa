/*
 * Stores vehicle odometer readings in CUS_VEHICLE_KM through the base class, with each property
 * read and written by name in its value store. RetrieveAll lists only readings not yet sent.
 * IsEnteredToday tells whether a reading exists for today. RetrieveLast returns the reading with
 * the highest kilometre value, or a new empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace CUS
{
    [Serializable]
    public class VehicleKm : CyrivexDbObject
    {
        public int? IdVehicleKm
        {
            get { return this["IdVehicleKm"].ToNullable<int>(); }
            set { this["IdVehicleKm"] = value; }
        }

        public int? IdVehicle
        {
            get { return this["IdVehicle"].ToNullable<int>(); }
            set { this["IdVehicle"] = value; }
        }

        public DateTime? DtKm
        {
            get { return this["DtKm"].ToNullable<DateTime>(); }
            set { this["DtKm"] = value; }
        }

        public int? MtKm
        {
            get { return this["MtKm"].ToNullable<int>()  ; }
            set { this["MtKm"] = value; }
        }

        /// <summary>
        /// Stored as 1 or 0 under VrFlSent. RetrieveAll selects the rows where VR_FL_SENT is 0.
        /// </summary>
        public bool FlSent
        {
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }

        public static List<VehicleKm> RetrieveAll()
        {
            List<VehicleKm> retVal = new List<VehicleKm>();
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM CUS_VEHICLE_KM WHERE VR_FL_SENT = 0"))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                while (reader.Read()) retVal.Add(new VehicleKm(reader));
            }
            return retVal;
        }

        public static VehicleKm GetInstance(int? idVehicleKm)
        {
            return new VehicleKm(idVehicleKm);
        }

        private VehicleKm(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// With an id, the record is loaded by GetIt. With null, an empty object is initialized for
        /// a new reading.
        /// </summary>
        private VehicleKm(int? idVehicleKm)
        {
            if (idVehicleKm.HasValue)
                GetIt(idVehicleKm);
            else
                Initialize(null);
        }

        /// <summary>
        /// Bugünün tarihi kullanılarak bu günün daha önceden araç km'sinin girilip girilmediği sorgulanır
        /// </summary>
        /// <returns></returns>
        public static bool IsEnteredToday()
        {
            bool retVal = false;
            // Counts only rows whose DT_KM equals DateTime.Today, which is the current date at
            // midnight. The check therefore depends on readings being stored with exactly that
            // value.
            string q = "select count(*) from CUS_VEHICLE_KM where DT_KM = @DT_KM";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            {
                SfaDb.AddInParameter(cmd, "DT_KM", DbType.DateTime, DateTime.Today);
                retVal = SfaDb.ExecuteScalar(cmd).ToInt32() > 0;
            }
            return retVal;
        }

        /// <summary>
        /// MT_KM 'ye göre sıraladığında tablonun son halini döndürür
        /// </summary>
        /// <returns></returns>
        public static VehicleKm RetrieveLast()
        {
            VehicleKm retVal;
            // Ordering by MT_KM rather than by date returns the largest reading, whether sent or
            // not. With no rows, an empty object from GetInstance(null) is returned instead.
            string q = "select * from CUS_VEHICLE_KM order by MT_KM desc";
            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand(q))
            using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
            {
                if (reader.Read())
                    retVal = new VehicleKm(reader);
                else
                    retVal = GetInstance(null);
            }
            return retVal;
        }
    }
}
