/*
 * Lets the player choose an effect by arming the views the effect can be picked from. If
 * AssociatedCards is non-empty, each of those cards is armed. Otherwise the source card is armed,
 * or failing that a source turn taker: the nemesis view for a nemesis and the matching mage view
 * for anything else. Each armed view reports the chosen effect, which goes to IntendActivation.
 * Deactivate follows the same priority order, so it disarms the views Activate armed. The board is
 * not dimmed when the choice is among cards from the temptation deck.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Linq;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SelectEffectActivationView : SelectionActivationView<Effect>
    {

        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var selectEffectActivation = activation as SelectEffectActivation;
            // Associated cards take precedence. The source card and the turn taker are considered
            // only when the list is null or empty.
            if (selectEffectActivation.AssociatedCards != null && selectEffectActivation.AssociatedCards.Any())
            {
                foreach (var card in selectEffectActivation.AssociatedCards)
                {
                    ActivateForCard(selectEffectActivation, card, allowProceed);
                }
            }
            else
            {
                // SourceCardController is checked before SourceController, so a source card wins
                // over a source turn taker.
                if(selectEffectActivation.SourceCardController != null)
                {
                    ActivateForCard(selectEffectActivation, selectEffectActivation.SourceCardController, allowProceed);
                }
                else if(selectEffectActivation.SourceController as TurnTakerController != null)
                {
                    ActivateForTurnTaker(selectEffectActivation, selectEffectActivation.SourceController as TurnTakerController, allowProceed);
                }
                else
                {
                    // When none of the three is available, nothing is armed and no effect can be
                    // chosen from this view.
                    Debug.LogWarning("SelectEffectActivation has no source or associated cards!");
                }
            }

        }

        /// <summary>
        /// Arms one card view. Its callback hides that view's tooltip before intending the chosen
        /// effect.
        /// </summary>
        private void ActivateForCard(SelectEffectActivation selectEffect, CardController card, bool allowProceed)
        {
            CardView cardView = GameViewController.FindCardView(card);
            if (cardView != null)
            {
                cardView.ActivateForSelectEffect(selectEffect, (effect) =>
                {
                    cardView.ShowTooltip(false);
                    IntendActivation(selectEffect, allowProceed, effect);
                });
            }
            else
            {
                Debug.LogWarning("Could not find card view for select effect: " + card);
            }
        }

        private void ActivateForTurnTaker(SelectEffectActivation selectEffect, TurnTakerController ttc, bool allowProceed)
        {
            TurnTakerView ttView;
            // A nemesis owner uses the single NemesisView; any other turn taker is looked up
            // through FindMageView.
            if(ttc as NemesisController != null)
            {
                ttView = GameViewController.NemesisView;
            }
            else
            {
                ttView = GameViewController.FindMageView(ttc as MageController);
            }

            if (ttView != null)
            {
                ttView.ActivateForSelectEffect(selectEffect, (effect) =>
                {
                    IntendActivation(selectEffect, allowProceed, effect);
                });
            }
            else
            {
                Debug.LogWarning("Could not find turn taker view for select effect: " + ttc);
            }
        }

        /// <summary>
        /// Returns true even if no view matched. The branch order has to stay in step with
        /// Activate, or views armed there would never be disarmed.
        /// </summary>
        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);

            var selectEffectActivation = activation as SelectEffectActivation;
            if (selectEffectActivation.AssociatedCards != null && selectEffectActivation.AssociatedCards.Any())
            {
                foreach (var card in selectEffectActivation.AssociatedCards)
                {
                    DeactivateForCard(selectEffectActivation, card);
                }
            }
            else if(selectEffectActivation.SourceCardController != null)
            {
                DeactivateForCard(selectEffectActivation, selectEffectActivation.SourceCardController);
            }
            else if (selectEffectActivation.SourceController as TurnTakerController != null)
            {
                DeactivateForTurnTaker(selectEffectActivation, selectEffectActivation.SourceController as TurnTakerController);
            }

            return true;
        }

        /// <summary>
        /// Disarms one card view; a missing view is skipped without a warning.
        /// </summary>
        private void DeactivateForCard(SelectEffectActivation selectEffect, CardController card)
        {
            CardView cardView = GameViewController.FindCardView(card);
            if (cardView != null)
            {
                cardView.DeactivateForSelectEffect(selectEffect);
            }
        }

        /// <summary>
        /// Picks the view the same way as ActivateForTurnTaker; a missing view is skipped without a
        /// warning.
        /// </summary>
        private void DeactivateForTurnTaker(SelectEffectActivation selectEffect, TurnTakerController ttc)
        {
            TurnTakerView ttView;
            if (ttc as NemesisController != null)
            {
                ttView = GameViewController.NemesisView;
            }
            else
            {
                ttView = GameViewController.FindMageView(ttc as MageController);
            }

            if (ttView != null)
            {
                ttView.DeactivateForSelectEffect(selectEffect);
            }
        }

        protected override bool UseDimmingPanel(Activation activation)
        {
            // Only the first associated card's location is checked. If that card is in the
            // temptation deck the board stays undimmed; otherwise the base class decides.
            var selectEffectActivation = activation as SelectEffectActivation;
            if(selectEffectActivation.AssociatedCards != null &&
                selectEffectActivation.AssociatedCards.Any()){
                if(selectEffectActivation.AssociatedCards.First().OwnerLocationController.LocationType ==
                    LocationType.TemptationDeck)
                {
                    // in this case we're choosing between two corruptions - don't dim the board
                    return false;
                }
            }
            return base.UseDimmingPanel(activation);
        }
    }
}
