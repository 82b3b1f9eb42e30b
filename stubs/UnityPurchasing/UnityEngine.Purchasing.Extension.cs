// Stand-in for UnityPurchasing (UnityEngine.Purchasing.Extension): a plain replacement written from its callers in src/.
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
