/*
 * Represents one action recorded against a customer on a route for a visit date, with its fields
 * stored through the base indexer under the column names listed above the properties. The
 * KamAction property resolves IdAction to an entry of the fixed action catalogue and caches it.
 */
using System;

namespace DSD
{
    [Serializable]
    public class VisitAction : CyrivexDbObject
    {
        private KamAction kamAction;
        public VisitAction()
            : base()
        {
            Initialize(null);
        }
        //"IdVisitAction","IdRoute","DtVisit","IdCustomer","IdAction","Valid","FlAction"
        public int IdVisitAction { get { return this["IdVisitAction"].ToInt32(); } set { this["IdVisitAction"] = value; } }
        public int IdRoute { get { return this["IdRoute"].ToInt32(); } set { this["IdRoute"] = value; } }
        public DateTime DtVisit { get { return this["DtVisit"].ToDateTime(); } set { this["DtVisit"] = value; } }
        public int IdCustomer { get { return this["IdCustomer"].ToInt32(); } set { this["IdCustomer"] = value; } }
        public int IdAction { get { return this["IdAction"].ToInt32(); } set { this["IdAction"] = value; } }
        public bool Valid { get { return this["Valid"].ToBoolean(); } set { this["Valid"] = value; } }
        public int FlAction { get { return this["FlAction"].ToInt32(); } set { this["FlAction"] = value; } }

        public KamAction KamAction
        {
            get
            {
                // The cached action is looked up again whenever IdAction has changed since the
                // last read. If IdAction has no catalogue entry, the result is null and the lookup
                // repeats on every read.
                if (kamAction == null || !kamAction.IdAction.Equals(IdAction))
                {
                    kamAction = DSD.KamAction.GetInstance(IdAction);
                }
                return kamAction;
            }
        }

    }
}
