// Stand-in for the maker's Steam store module (Handelabra.Sentinels.Engine): Steam owns no products here, so the store module offers the packs unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace Handelabra.Sentinels.Engine
{
    /// <summary>The maker's key store: nothing is kept here, so there is nothing to set up.</summary>
    public static class KeyChain
    {
        public static void Initialize() { }
    }

    /// <summary>The purchasing module over the Steam DLC ids: product id (key) to Steam DLC id (value).</summary>
    public class SteamPurchasingModule : IPurchasingModule, IProductIdSource
    {
        private readonly Dictionary<string, string> _steamProductIDs;

        public SteamPurchasingModule(Dictionary<string, string> steamProductIDs)
        {
            _steamProductIDs = steamProductIDs != null
                ? new Dictionary<string, string>(steamProductIDs)
                : new Dictionary<string, string>();
        }

        IEnumerable<string> IProductIdSource.ProductIds => _steamProductIDs.Keys.ToList();
    }

    /// <summary>
    /// The Steam store. Nothing here opens it (purchases go through the store module above, which finds nothing paid):
    /// Instance stays null (its callers check for that) and a check for purchases finds nothing owned.
    /// </summary>
    public class SteamStore
    {
        public virtual void CheckForPurchase() { }
        public static SteamStore Instance { get; set; }
    }
}
