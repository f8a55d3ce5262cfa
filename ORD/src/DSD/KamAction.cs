/*
 * Holds a fixed, in-memory catalogue of actions, each stored through the base class's string-keyed
 * indexer. The static constructor builds six actions with ids 0 to 5, all under IdKam 1, and
 * GetInstance looks one up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DSD
{
    [Serializable]
    public class KamAction : CyrivexDbObject
    {
         private static IEnumerable<KamAction> AllActions;
        public KamAction()
            : base()
        {
            Initialize(null);
        }
        //"IdAction","IdKam","DsAction"
        public int IdAction { get { return this["IdAction"].ToInt32(); } set { this["IdAction"] = value; } }
        public int IdKam { get { return this["IdKam"].ToInt32(); } set { this["IdKam"] = value; } }
        public string DsAction { get { return this["DsAction"].ToString(); } set { this["DsAction"] = value; } }
        
        /// <summary>
        /// Searches the catalogue linearly and returns null, not an exception, for an id outside 0
        /// to 5.
        /// </summary>
        public static KamAction GetInstance(int idAction)
        {
            return AllActions.Where(a => a.IdAction == idAction).FirstOrDefault();
        }

        static KamAction()
        {
            // Ids here are unique, so GetInstance finds at most one match.
            List<KamAction> actions = new List<KamAction>() { new KamAction { IdAction = 0, IdKam = 1, DsAction = (@"Check that new plannogram has arrived in-store and managers are ready to implement in 2 weeks time") }, new KamAction{IdAction = 1,IdKam = 1,DsAction=(@"Pre-sell new christmas range of juices")},new KamAction{IdAction= 2,IdKam=1,DsAction=(@"Check new hots plannogram has been implemented")},new KamAction{IdAction=3,IdKam=1,DsAction=(@"Action 3")},new KamAction{IdAction=4,IdKam=1,DsAction=(@"Action 4")},new KamAction{IdAction=5,IdKam=1,DsAction=(@"Action 5")} };
            AllActions = actions;
        }
    }
}
