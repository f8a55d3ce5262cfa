/*
 * Describes which deposit product is attached to a product and unit, and in what ratio, with field
 * values read by name through the base class indexer. LoadCache reads all PRD_DEPOSIT rows into
 * the shared Utils.SfaCache under "PrdDeposit". Per-product lookups then filter that cached list
 * instead of querying the database. A single record can also be built by key through the base
 * class, and the deposit product itself is fetched lazily.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;

namespace PRD
{
    [Serializable()]
    public class Deposit : CyrivexDbObject
    {
        private Product _DepositProduct;
        
        public int? IdPkDeposit
        {
            get
            {
                return this["IdPkDeposit"].ToNullable<int>();
            }
        }

        public int IdProduct
        {
            get
            {
                return this["IdProduct"].ToInt32();
            }
        }

        public short IdUnit
        {
            get
            {
                return this["IdUnit"].ToInt16();
            }
        }

        public int IdDepositProduct
        {
            get
            {
                return this["IdDepositProduct"].ToInt32();
            }
        }

        public short MtRatio
        {
            get
            {
                return this["MtRatio"].ToInt16();
            }
        }

        /// <summary>
        /// Filters in memory, so it sees only the rows present when LoadCache last ran, and
        /// LoadCache must have run first. Returns an empty list when no deposit belongs to the
        /// product.
        /// </summary>
        public static List<Deposit> RetrieveAll(int idProduct)
        {
            return ListAll().Where(e => e.IdProduct.Equals(idProduct)).ToList();
        }

        public static Deposit GetInstance(long? idPkDeposit)
        {
            return new Deposit(idPkDeposit);
        }

        private Deposit(SqliteDataReader reader)
        {
            Initialize(reader);
        }

        #region INTERNAL METHODS
        /// <summary>
        /// Rereading the table replaces the whole cached list, so calling this again picks up rows
        /// written since the last load.
        /// </summary>
        public static void LoadCache()
        {
            List<Deposit> list = new List<Deposit>();

            using (SqliteCommand cmd = SfaDb.GetSqlStringCommand("SELECT * FROM PRD_DEPOSIT"))
            {
                using (SqliteDataReader reader = SfaDb.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        list.Add(new Deposit(reader));
                    }
                }
            }

            // Adds the key on the first load and overwrites the entry on later loads.
            if (Utils.SfaCache["PrdDeposit"] == null)
                Utils.SfaCache.Add("PrdDeposit", list);
            else
                Utils.SfaCache["PrdDeposit"] = list;
        }

        private static List<Deposit> ListAll()
        {
            return (List<Deposit>)Utils.SfaCache["PrdDeposit"];
        }
        #endregion

        /// <summary>
        /// A null key gives an object initialised without a reader. A key value goes to the base
        /// class lookup, and the early return keeps Initialize(null) from running afterwards.
        /// </summary>
        private Deposit(long? idPkDeposit)
        {
            if (idPkDeposit != null)
            {
                GetIt(idPkDeposit);
                return;
            }

            Initialize(null);
        }

        /// <summary>
        /// Cached per instance and fetched again whenever the cached product's ID differs from
        /// IdDepositProduct, so a changed IdDepositProduct yields a newly fetched product.
        /// </summary>
        public Product DepositProduct
        {
            get
            {
                if (_DepositProduct == null || !_DepositProduct.IdProduct.Equals(IdDepositProduct))
                {
                    _DepositProduct = Product.GetInstance(IdDepositProduct);
                }

                return _DepositProduct;
            }
        }
    }
}
