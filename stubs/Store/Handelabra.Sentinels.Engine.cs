// Stand-in for Store (Handelabra.Sentinels.Engine): a plain replacement written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace Handelabra.Sentinels.Engine
{
    public static class KeyChain
    {
        public static void Initialize() { throw new NotImplementedException(); }
    }

    public class SteamPurchasingModule : IPurchasingModule
    {
        public SteamPurchasingModule(Dictionary<string, string> steamProductIDs) { }
    }

    public class SteamStore
    {
        public virtual void CheckForPurchase() { throw new NotImplementedException(); }
        public static SteamStore Instance { get; set; }
    }
}
