// Stand-in for UnityPurchasing (UnityEngine.Purchasing.Extension): a plain replacement written from its callers in src/.
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    /// <summary>A module that knows product ids of its own (the Steam module): the builder takes them as products.</summary>
    internal interface IProductIdSource
    {
        IEnumerable<string> ProductIds { get; }
    }
}
