/*
 * Holds one line of a counting: a product, a location, a quantity and flags, stored in
 * POS_COUNTING_DETAIL. RetrieveAll builds the list that Counting.Details caches.
 * Functions.CountingSave copies the parent's IdCounting onto each line before saving it. An
 * instance comes either from a reader row or, through GetInstance, from GetIt or Initialize,
 * depending on whether an id is given.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace POS
{
    public class CountingDetail : CyrivexDbObject
    {
        public int? IdCountingDetail
        {
            get { return this["IdCountingDetail"].ToNullable<int>(); }
            set { this["IdCountingDetail"] = value; }
        }
        public int? IdCounting
        {
            get { return this["IdCounting"].ToNullable<int>(); }
            set { this["IdCounting"] = value; }
        }
        public int IdProduct
        {
            get { return this["IdProduct"].ToInt32(); }
            set { this["IdProduct"] = value; }
        }
        public bool FlInternal
        {
            get { return this["FlInternal"].ToBoolean(); }
            set { this["FlInternal"] = value ? 1 : 0; }
        }
        public short IdLocation
        {
            get { return this["IdLocation"].ToInt16(); }
            set { this["IdLocation"] = value; }
        }
        /// <summary>
        /// Typed as short, so the setter only accepts quantities from -32768 to 32767.
        /// </summary>
        public short MtQuantity
        {
            get { return this["MtQuantity"].ToInt16(); }
            set { this["MtQuantity"] = value; }
        }
        public bool Valid
        {
            get { return this["Valid"].ToBoolean(); }
            set { this["Valid"] = value ? 1 : 0; }
        }
        public object DsProduct
        {
            get
            {
                // Calls PRD.Product.GetInstance on every read. Nothing is cached here, so binding
                // many lines costs one product lookup per line per read.
                return PRD.Product.GetInstance(this.IdProduct).DsProduct;
            }
        }

        #region Static

        /// <summary>
        /// Returns only valid lines. With a null id the ID_COUNTING filter is left off, and valid
        /// lines from every counting are returned together.
        /// </summary>
        public static List<CountingDetail> RetrieveAll(int? idCounting)
        {
            List<CountingDetail> details = new List<CountingDetail>();
            using (SqliteCommand dbCommand = MobileLibrary.SfaDb.GetSqlStringCommand(
                @"SELECT * FROM POS_COUNTING_DETAIL WHERE VALID = 1 "))
            {
                if (idCounting.HasValue)
                {
                    // The base query ends with a space, so the appended clause stays separate from
                    // VALID = 1.
                    dbCommand.CommandText = dbCommand.CommandText + " AND ID_COUNTING = @ID_COUNTING";
                    MobileLibrary.SfaDb.AddInParameter(dbCommand, "ID_COUNTING", System.Data.DbType.Int32, idCounting);
                }
                using (SqliteDataReader reader = MobileLibrary.SfaDb.ExecuteReader(dbCommand))
                {
                    while (reader.Read())
                    {
                        details.Add(new CountingDetail(reader));
                    }
                }
            }
            return details;
        }

        public static CountingDetail GetInstance(int? idCountingDetail)
        {
            return new CountingDetail(idCountingDetail);
        }

        #endregion

        private CountingDetail(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        private CountingDetail(int? idCountingDetail)
        {
            if (idCountingDetail != null)
            {
                GetIt(idCountingDetail);
            }
            else
            {
                Initialize();
            }
        }
    }
}
