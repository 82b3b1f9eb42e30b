/*
 * Builds card and mat views by picking a prefab from a shared CardViewPrefabs asset, cloning it
 * under a given parent, activating the clone and configuring it from an engine controller. Both
 * factory methods load that asset lazily into one static field, so whichever method runs first
 * pays for the Resources lookup. The prefab is chosen by the requested view type, the card type
 * and, for nemesis cards, the nemesis card type. When no prefab matches, a warning is logged and
 * null is returned.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public static class CardViewFactory
    {
        /// <summary>
        /// Selects the prefab family: full or small face and back for ordinary cards, or one of two
        /// prepped-spell layouts. For turn takers, only FullCardFront versus any other value
        /// matters.
        /// </summary>
        public enum CardViewType
        {
            FullCardFront, FullCardBack,
            SmallCardFront, SmallCardBack,
            PreppedSpellCard, DoublePreppedSpellCard,
        }

        /// <summary>
        /// Public so it can be assigned ahead of time; while it is still null, the factory methods
        /// fill it from the Resources asset named CardViewPrefabs.
        /// </summary>
        public static CardViewPrefabs CardViewPrefabs;

        public static CardView CreateCardView(
            CardController cardController, CardViewType type, Transform parent)
        {
            if (CardViewPrefabs == null)
                CardViewPrefabs = Resources.Load<CardViewPrefabs>("CardViewPrefabs");

            CardView cardView = null;
            // By default we want to use the front of a card view.
            var frontSide = true;
            // Card types that an inner switch does not handle leave cardView null, which falls
            // through to the warning at the end.
            switch (type)
            {
                case CardViewType.FullCardFront:
                    frontSide = true;
                    switch (cardController.CardType)
                    {
                        case Engine.CardType.Nemesis:
                            var nemesisCard = (cardController as NemesisCardController);
                            if (nemesisCard.NemesisCardType == Engine.NemesisCardType.Minion)
                                cardView = CardViewPrefabs.MinionCardFrontPrefab;
                            else if (nemesisCard.NemesisCardType == Engine.NemesisCardType.Strike)
                                cardView = CardViewPrefabs.StrikeCardFrontPrefab;
                            else
                                cardView = CardViewPrefabs.NemesisCardFrontPrefab;
                            break;
                        case Engine.CardType.Player:
                            // Only the full front has a dedicated TaintedJade prefab; the small
                            // front below uses the ordinary player prefab for that card.
                            if (cardController.Identifier == "TaintedJade")
                                cardView = CardViewPrefabs.TaintedJadeCardFrontPrefab;
                            else
                                cardView = CardViewPrefabs.PlayerCardFrontPrefab;
                            break;
                        case Engine.CardType.TurnOrder:
                            cardView = CardViewPrefabs.TurnOrderCardFrontPrefab;
                            break;
                    }
                    break;
                case CardViewType.FullCardBack:
                    frontSide = false;
                    cardView = CardViewPrefabs.FullCardBackPrefab;
                    break;
                case CardViewType.SmallCardFront:
                    frontSide = true;
                    switch (cardController.CardType)
                    {
                        case Engine.CardType.Nemesis:
                            var nemesisCard = (cardController as NemesisCardController);
                            if (nemesisCard.NemesisCardType == Engine.NemesisCardType.Minion)
                                cardView = CardViewPrefabs.MinionSmallCardFrontPrefab;
                            else if (nemesisCard.NemesisCardType == Engine.NemesisCardType.Strike)
                                cardView = CardViewPrefabs.StrikeSmallCardFrontPrefab;
                            else
                                cardView = CardViewPrefabs.NemesisSmallCardFrontPrefab;
                            break;
                        case Engine.CardType.Player:
                            cardView = CardViewPrefabs.PlayerSmallCardFrontPrefab;
                            break;
                        case Engine.CardType.TurnOrder:
                            cardView = CardViewPrefabs.TurnOrderSmallCardFrontPrefab;
                            break;
                    }
                    break;
                case CardViewType.SmallCardBack:
                    frontSide = false;
                    cardView = CardViewPrefabs.SmallCardBackPrefab;
                    // Turn order cards replace the generic small back with their own.
                    if (cardController.CardType == Engine.CardType.TurnOrder)
                        cardView = CardViewPrefabs.TurnOrderSmallCardBackPrefab;
                    break;
                case CardViewType.PreppedSpellCard:
                    // Prepped spell layouts are configured with frontSide false, the same as the
                    // card backs.
                    frontSide = false;
                    cardView = CardViewPrefabs.PreppedSpellCardPrefab;
                    break;
                case CardViewType.DoublePreppedSpellCard:
                    frontSide = false;
                    cardView = CardViewPrefabs.DoublePreppedSpellCardPrefab;
                    break;
            }

            if (cardView != null)
            {
                // Clones the prefab under parent and activates the clone, whatever active state
                // the prefab itself has.
                var view = Object.Instantiate(cardView, parent);
                view.gameObject.SetActive(true);
                // With a null controller, the clone is returned unconfigured and keeps the
                // prefab's name.
                if (cardController != null)
                {
                    view.Configure(cardController, frontSide);
                    // Names the object for the scene hierarchy; for example, a FullCardFront view
                    // of card X becomes "CardView X FullCardFront".
                    view.name = $"CardView {cardController.Identifier} {type}";
                }

                return view;
            }

            Debug.LogWarning("Prefab for card view is null!");
            return null;
        }

        public static TurnTakerView CreateTurnTakerView(
            TurnTakerController ttc, CardViewType type, Transform parent, bool hideCardLocations = false)
        {
            if (CardViewPrefabs == null)
                CardViewPrefabs = Resources.Load<CardViewPrefabs>("CardViewPrefabs");

            TurnTakerView ttv = null;
            // Nemesis and mage controllers each have a front mat and a back mat. Any type other
            // than FullCardFront selects the back, so SmallCardFront also yields a back mat. Any
            // other controller leaves ttv null.
            if (ttc is NemesisController)
                ttv = type == CardViewType.FullCardFront
                    ? CardViewPrefabs.NemesisMatFrontPrefab
                    : CardViewPrefabs.NemesisMatBackPrefab;
            else if (ttc is MageController)
                ttv = type == CardViewType.FullCardFront
                    ? CardViewPrefabs.MageMatFrontPrefab
                    : CardViewPrefabs.MageMatBackPrefab;

            if (ttv != null)
            {
                var view = Object.Instantiate(ttv, parent);
                view.gameObject.SetActive(true);
                if (ttc != null)
                {
                    // hideCardLocations is passed straight through to the mat view's Configure.
                    view.Configure(ttc, hideCardLocations);
                    view.name = $"TurnTakerView {ttc.Identifier}";
                }

                return view;
            }

            Debug.LogWarning("Prefab for turn taker view is null!");
            return null;
        }
    }
}
