/*
 * Holds one counting record for a customer in the string-keyed columns of the base object, and
 * loads its detail lines only when they are first asked for. The static methods either read every
 * unsent counting or return the last valid unsent counting for one customer. GetInstance and the
 * private constructors either fetch a record by id or start a blank one. Details is filled through
 * CountingDetail.RetrieveAll.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace POS
{
    public class Counting : CyrivexDbObject
    {
        /// <summary>
        /// Cache behind Details. Null means the lines have not been loaded yet.
        /// </summary>
        private List<CountingDetail> _Details;
        public int? IdCounting
        {
            get { return this["IdCounting"].ToNullable<int>(); }
            set { this["IdCounting"] = value; }
        }
        public int IdCustomer
        {
            get { return this["IdCustomer"].ToInt32(); }
            set { this["IdCustomer"] = value; }
        }
        public DateTime DtCounting
        {
            get { return this["DtCounting"].ToDateTime(); }
            set { this["DtCounting"] = value; }
        }
        public bool Valid
        {
            get { return this["Valid"].ToBoolean(); }
            // Stored in the column as 1 or 0 and read back through ToBoolean.
            set { this["Valid"] = value ? 1 : 0; }
        }
        public bool FlSent
        {
            get { return this["VrFlSent"].ToBoolean(); }
            set { this["VrFlSent"] = value ? 1 : 0; }
        }
        public List<CountingDetail> Details
        {
            get
            {
                // Loads the lines only once. A counting with an id gets its valid detail rows, and
                // a new counting gets an empty list. The result is kept, so setting IdCounting
                // later does not reload it.
                if (_Details == null)
                {
                    if (this.IdCounting != null)
                    {
                        _Details = CountingDetail.RetrieveAll(this.IdCounting);
                    }
                    else
                    {
                        _Details = new List<CountingDetail>();
                    }
                }
                return _Details;
            }
            set
            {
                _Details = value;
            }
        }

        #region Static

        /// <summary>
        /// Returns every counting with VR_FL_SENT = 0, whether or not it is valid, as one object
        /// per row.
        /// </summary>
        public static List<Counting> RetrieveAll()
        {
            List<Counting> countings = new List<Counting>();
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand(
                @"SELECT * FROM POS_COUNTING WHERE VR_FL_SENT = 0"))
            {
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        countings.Add(new Counting(reader));
                    }
                }
            }
            return countings;
        }

        public static Counting GetInstance(int? idCounting)
        {
            return new Counting(idCounting);
        }

        #endregion

        private Counting(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        /// <summary>
        /// With an id, the record is filled by GetIt. With null, it starts through Initialize and
        /// has no row behind it.
        /// </summary>
        private Counting(int? idCounting)
        {
            if (idCounting != null)
            {
                GetIt(idCounting);
            }
            else
            {
                Initialize();
            }
        }

        public static Counting RetrieveExistingCounting(int idCustomer)
        {
            // Starts as a blank record, so a customer with no matching row still gets a new,
            // unsaved counting back.
            Counting counting = GetInstance(null);
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand(
                @"SELECT * FROM POS_COUNTING WHERE VALID = 1 AND VR_FL_SENT = 0 AND ID_CUSTOMER = @ID_CUSTOMER "))
            {
                MobileLibrary.SfaDb.AddInParameter(dbCommand, "ID_CUSTOMER", System.Data.DbType.Int32, idCustomer);
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    // Each row replaces the previous one, so when several rows match, the last row
                    // the reader returns wins.
                    while (reader.Read())
                    {
                        counting = new Counting(reader);
                    }
                }
            }
            return counting;
        }
    }
}
