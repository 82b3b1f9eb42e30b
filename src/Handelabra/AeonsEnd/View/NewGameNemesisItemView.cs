/*
 * Draws a nemesis entry in the new-game list. After the base NemesisView configuration, it shows a
 * purchase-required marker whenever DLCHelper reports the nemesis as not playable.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class NewGameNemesisItemView : NemesisView
    {
        public ShowFullCard ShowFullCard;

        public DoubleClickToggle Toggle;

        public GameObject RequiresPurchaseIndicator;
        public Image RequiresPurchaseImage;

        public override void Configure(TurnTakerController ttc, bool hideCardLocations = false)
        {
            base.Configure(ttc, hideCardLocations);

            UpdatePurchaseIndicator();
        }

        /// <summary>
        /// Public so the marker can be refreshed without reconfiguring. Does nothing when the
        /// prefab has no indicator assigned.
        /// </summary>
        public void UpdatePurchaseIndicator()
        {
            if (RequiresPurchaseIndicator != null)
            {
                RequiresPurchaseIndicator.SetActive(!DLCHelper.IsNemesisPlayable(NemesisController.Identifier));
            }
        }
    }
}
