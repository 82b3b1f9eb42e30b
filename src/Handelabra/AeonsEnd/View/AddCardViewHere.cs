/*
 * Shows a single card in the scene by its identifier. On Start it builds a throwaway
 * GameController over a Game made from the configured Nemesis and every available mage, supply and
 * basic nemesis card identifier. It then looks up that card's controller and spawns a scaled view
 * under this transform.
 */
using UnityEngine;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class AddCardViewHere : MonoBehaviour
    {
        public float Scale = 1f;
        private void Start()
        {
            string[] mageIdentifiers = Handelabra.AeonsEnd.Engine.Constants.AvailableMageIdentifiers;
            string[] supplyIdentifiers = Handelabra.AeonsEnd.Engine.Constants.AvailableSupplyIdentifiers;
            string[] basicNemesisCardIdentifiers = Handelabra.AeonsEnd.Engine.Constants.AvailableBasicNemesisCardIdentifiers;
            CardController cardController = new GameController(new Handelabra.AeonsEnd.Engine.Model.Game(Nemesis, mageIdentifiers, supplyIdentifiers, null, basicNemesisCardIdentifiers, null, null, null, null)).FindCardController(CardIdentifier);
            if (cardController != null)
            {
                CardView cardView = CardViewFactory.CreateCardView(cardController, CardViewType, base.transform);
                cardView.transform.localScale = Vector3.one * this.Scale;
                if (ShowHighlight)
                    cardView.SetHighlighted(ShowHighlight, HighlightIndex);

                // Turning off raycastTarget on every Graphic in the view keeps the card from
                // catching pointer input.
                foreach (Graphic graphic in cardView.GetComponentsInChildren<Graphic>())
                {
                    graphic.raycastTarget = false;
                }
            }
            else
            {
                Debug.LogError("AddCardViewHere could not find card: " + this.CardIdentifier + ". If it's a nemesis-specific card, make sure to set the Nemesis field!");
            }
        }

        public string CardIdentifier;

        public CardViewFactory.CardViewType CardViewType;

        /// <summary>
        /// Nemesis-specific cards are found only when this field names their nemesis, as the error
        /// message above says.
        /// </summary>
        public string Nemesis = "Rageborne";

        public bool ShowHighlight;
        public int HighlightIndex;
    }
}
