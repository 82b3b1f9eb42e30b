/*
 * Lets the player pick a card from CardChoices. Each choice's CardView is armed so that clicking
 * it passes that card to IntendActivation, and Deactivate disarms them and clears any unhandled
 * record. Choices with no view, or whose view sits in a LocationInspectorView, are recorded
 * through RecordUnhandledActivation. If no choice has a view and every choice is in a discard,
 * that pile's inspector panel opens. UpdateHint builds its text from SelectCardReason and from the
 * location and owner of each choice, writes it to HintLabel and copies it to the reveal area while
 * that area is active.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SelectCardActivationView : SelectionActivationView<CardController>
    {
        /// <summary>
        /// The reveal area also receives the hint text in UpdateHint, but only while it is active
        /// and enabled.
        /// </summary>
        public RevealAreaView RevealAreaView;

        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var selectCardActivation = activation as SelectCardActivation;
            var cardChoices = selectCardActivation.CardChoices;
            // Becomes true as soon as any choice has a view; after the loop it decides whether to
            // fall back to the discard inspector.
            bool foundChoice = false;
            foreach (var choice in cardChoices)
            {
                CardView cardView = GameViewController.FindCardView(choice);
                if (cardView != null)
                {
                    foundChoice = true;
                    cardView.ActivateForSelectCard(selectCardActivation, () =>
                    {
                        IntendActivation(activation, allowProceed, choice);
                    });
                    // A card shown inside an inspector is still armed but is also recorded as
                    // unhandled, the same as a card with no view.
                    if(cardView.FindLocationView() is LocationInspectorView)
                    {
                        RecordUnhandledActivation(activation, allowProceed);
                    }
                }
                else
                {
                    Debug.LogWarning("Could not find card view for " + choice);
                    RecordUnhandledActivation(activation, allowProceed);
                }
            }

            if (!foundChoice)
            {
                // The fallback runs only when all choices lie in discard piles, and it uses the
                // first choice's location. For example, three cards from one discard open that
                // discard's inspector, while a mix of discard and hand cards opens nothing.
                if(cardChoices.All((c) => c.OwnerLocationController.IsDiscard))
                {
                    // open inspector for the discard pile
                    LocationController discardController = cardChoices.First().OwnerLocationController;
                    LocationView discardView = GameViewController.FindLocationView(discardController);
                    // The panel is not reopened if its inspector panel is already active and
                    // enabled.
                    if(discardView != null && !discardView.InspectorPanel.isActiveAndEnabled)
                    {
                        discardView.ShowInspectorPanel();
                    }
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            bool result = base.Deactivate(activation);

            var selectCardActivation = activation as SelectCardActivation;
            foreach (var choice in selectCardActivation.CardChoices)
            {
                CardView cardView = GameViewController.FindCardView(choice);
                if (cardView != null)
                {
                    cardView.DeactivateForSelectCard(selectCardActivation);
                }
            }

            // Runs after the card views are disarmed and pairs with the records made in Activate.
            ClearUnhandledActivation(activation);

            return result;
        }

        public override void UpdateHint(Activation activation, bool? shouldShow = null)
        {
            base.UpdateHint(activation, shouldShow);

            // The hint is built only when a HintLabel exists; otherwise the reveal area is not
            // updated either.
            if (HintLabel != null)
            {
                var selectCardActivation = activation as SelectCardActivation;

                string hintText;
                switch (selectCardActivation.SelectCardReason)
                {
                    case SelectCardReason.Cast:
                        hintText = "Click a prepped spell to cast it.";
                        break;
                    case SelectCardReason.Destroy:
                        hintText = "Click a card to destroy it.";
                        break;
                    case SelectCardReason.Discard:
                        // When every choice is a prepped spell in a breach, the wording depends on
                        // whose breaches they are compared with the active mage view.
                        if (selectCardActivation.CardChoices.All((c) => c.OwnerLocationController.IsBreach))
                        {
                            var ttcs = selectCardActivation.CardChoices
                                .Select((c) => c.OwnerTurnTakerController)
                                .Distinct();
                            // Counts the distinct owners that equal the active mage's controller,
                            // so the result is 0 or 1. Owners {active} give 1 of 1 and the "above"
                            // text; owners {other} give 0 and "on the right"; owners {active,
                            // other} give 1 of 2 and the mixed text.
                            int localMages = ttcs.Count((tt) => tt == GameViewController.ActiveMageView.TurnTakerController);

                            if(localMages == ttcs.Count())
                            {
                                hintText = "Click a prepped spell above to discard it.";
                            }
                            else if (localMages == 0)
                            {
                                hintText = "Click a prepped spell on the right to discard it.";
                            }
                            else
                            {
                                hintText = "Click a prepped spell above or on the right to discard it.";
                            }
                        }
                        else
                        {
                            // For cards in hand, a name prefix is added only when all choices
                            // belong to one mage who is not the StateController's owner turn
                            // taker. For example, another mage titled X yields "Click a card in
                            // X's hand to discard it."; otherwise no prefix is used.
                            var mages = selectCardActivation.CardChoices.Select((c) => c.OwnerLocationController.OwnerMageController);
                            string mageName = "";
                            if (mages.Distinct().Count() == 1)
                            {
                                var mage = mages.FirstOrDefault();
                                if(mage != null && mage != activation.GameController.StateController.OwnerTurnTakerController)
                                {
                                    mageName = mage.Title + "'s ";
                                }
                            }
                            hintText = "Click a card in " + mageName + "hand to discard it.";
                        }
                        break;
                    case SelectCardReason.ReturnToHand:

                        // When every choice is in a discard, the text tells the player to open the
                        // discard first, which matches the inspector fallback in Activate.
                        if (selectCardActivation.CardChoices.All((c) => c.OwnerLocationController.IsDiscard))
                        {
                            hintText = "Click the discard, then click a card to return it to your hand.";
                        }
                        else
                        {
                            hintText = "Click a card to return it to your hand.";
                        }

                        break;
                    case SelectCardReason.Choice:
                        // The wording for the Choice reason depends on the nemesis identifier.
                        // Identifiers other than the two checked get generic text, a warning and
                        // Debug.Break, which pauses the Unity editor.
                        if(activation.GameController.NemesisController.Identifier == "CrookedMask")
                        {
                            hintText = "Click a corruption to resolve it.";
                        }
                        else if (activation.GameController.NemesisController.Identifier == "PrinceOfGluttons")
                        {
                            // An Amount above one puts the count in the text; for example, Amount
                            // 3 gives "Click a card in the supply to Devour 3 copies of it."
                            if (selectCardActivation.Amount > 1)
                            {
                                hintText = string.Format("Click a card in the supply to Devour {0} copies of it.", selectCardActivation.Amount);
                            }
                            else
                            {
                                hintText = "Click a card in the supply to Devour it.";
                            }
                        }
                        else
                        {
                            hintText = "Click a card to select it.";
                            Debug.LogWarning("Unhandled SelectCardReason: " + selectCardActivation.SelectCardReason);
                            Debug.Break();
                        }
                        break;
                    case SelectCardReason.DeckPeek:
                        hintText = "Click a card to return it to the deck (top to bottom).";
                        break;
                    case SelectCardReason.Shuffle:
                        // The turn-order wording is used only when every choice is a turn order
                        // card.
                        if(selectCardActivation.CardChoices.All((c) => c.IsTurnOrderCard))
                        {
                            hintText = "Click a turn order card to shuffle it into the deck.";
                        }
                        else
                        {
                            hintText = "Click a card to shuffle it into the deck.";
                        }
                        break;
                    default:
                        hintText = "Click a card to select it.";
                        Debug.LogWarning("Unhandled SelectCardReason: " + selectCardActivation.SelectCardReason);
                        Debug.Break();
                        break;
                }
                // Templates are replaced for the label only; the reveal area receives the raw
                // hintText.
                HintLabel.text = TextHelper.ReplaceTemplates(hintText);

                if (RevealAreaView.isActiveAndEnabled)
                {
                    RevealAreaView.SetHintText(hintText);
                }
            }
        }
    }
}
