/*
 * Lets the player discard one of their cards. Activate hooks the card's view with a callback to
 * IntendActivation, Deactivate and UpdateDisplay pass the activation on to the same card view, and
 * ShowTutorialEffect highlights it. GetPossibleDropLocations gives the discard pile of the card
 * owner's turn taker as the only drop target. UpdateHint tells the player which discard to click
 * or drag to, naming another mage when all the cards are theirs. A missing card view only logs a
 * warning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class DiscardPlayerCardActivationView : ActivationView
    {
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var dcpa = activation as DiscardPlayerCardActivation;

            var cardView = GameViewController.FindCardView(dcpa.PlayerCardToDiscard);

            if (cardView != null)
            {
                cardView.ActivateForDiscardPlayerCard(this, dcpa, () =>
                {
                    IntendActivation(activation, allowProceed);
                });
            }
            else
            {
                // Unlike the destroy view, nothing is recorded as unhandled when the view is
                // missing.
                Debug.LogWarning("Could not find card view for " + dcpa.PlayerCardToDiscard);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);
            var dcpa = activation as DiscardPlayerCardActivation;

            var cardView = GameViewController.FindCardView(dcpa.PlayerCardToDiscard);

            if (cardView != null)
            {
                cardView.DeactivateForDiscardPlayerCard(dcpa);
            }

            return true;
        }

        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);
            var dcpa = activation as DiscardPlayerCardActivation;

            var cardView = GameViewController.FindCardView(dcpa.PlayerCardToDiscard);

            if (cardView != null)
            {
                cardView.UpdateDisplayForDiscardPlayerCard(dcpa);
            }
        }

        protected override IEnumerable<LocationController> GetPossibleDropLocations(Activation activation)
        {
            var dcpa = activation as DiscardPlayerCardActivation;
            // The single target is the Discard of the turn taker owning the card's current
            // location, so dragging another mage's card goes to that mage's discard.
            return new LocationController[]{
                dcpa.PlayerCardToDiscard.OwnerLocationController.OwnerTurnTakerController.Discard
            };
        }

        public override void UpdateHint(Activation activation, bool? shouldShow = null)
        {
            base.UpdateHint(activation, shouldShow);
            if (HintLabel != null)
            {
                // An optional discard reads "a card" and a required one reads "cards".
                var word = (activation as DiscardPlayerCardActivation).IsOptional ? "a card" : "cards";
                var location = "your discard below";

                // Grab all the "OwnerMageController" properties from the first layer of "PlayerCardToDiscard.OwnerLocationController.OwnerMageController" for all the actions
                var mageControllers = activation.ActivationGroup.Activations
                                          .Where(a => a is DiscardPlayerCardActivation)
                                          .Cast<DiscardPlayerCardActivation>()
                                          .Select(a => a.PlayerCardToDiscard.OwnerLocationController.OwnerMageController)
                                          .Distinct();

                // Check to see if all the discardable cards belong to mages other than the active one
                if (mageControllers.Any() && mageControllers.All(o => o != GameViewController.ActiveMageView.MageController))
                {
                    // Use their discard instead
                    var mage = mageControllers.First();
                    location = mage.Title + "'s discard on the right";
                }

                HintLabel.text = ("Click or drag " + word + " to " + location + ".").ReplaceTemplates();
            }
        }

        public override void ShowTutorialEffect(Activation activation, bool show)
        {
            base.ShowTutorialEffect(activation, show);
            var dcpa = activation as DiscardPlayerCardActivation;
            var cardView = GameViewController.FindCardView(dcpa.PlayerCardToDiscard);
            if (cardView != null)
            {
                cardView.ShowTutorialEffects(show);
            }
        }
    }
}
