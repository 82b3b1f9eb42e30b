/*
 * Deactivates its GameObject on wake unless the store product named by ProductID counts as
 * purchased.
 */
using UnityEngine;
namespace Handelabra.AeonsEnd.View
{
    public class HideIfProductNotPurchased : MonoBehaviour
    {
        public string ProductID;

        private void Awake()
        {
            if (!DLCHelper.IsProductPurchased(this.ProductID))
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
