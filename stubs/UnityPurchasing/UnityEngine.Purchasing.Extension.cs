// Stand-in for Unity IAP's store module interface (UnityEngine.Purchasing.Extension).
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
