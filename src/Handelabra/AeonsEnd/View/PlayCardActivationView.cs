/*
 * Links a play-card activation to the on-screen view of the card being played. Activation,
 * deactivation, display refresh and tutorial effects each look up the card's PlayerCardView
 * through GameViewController.FindCardView and forward the call to that view. When the card view
 * reports the card played, its callback passes the original activation and allowProceed flag to
 * IntendActivation. The only drop location offered is the play area of the card's owner. The hint
 * shows only while the mage's play area is still empty.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class PlayCardActivationView : ActivationView
    {

        /// <summary>
        /// The base activation runs first, then the card view is armed. The activation reaches
        /// IntendActivation only when the view invokes the callback, which logs the card identifier
        /// and then passes the same activation and allowProceed flag.
        /// </summary>
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var playCardActivation = activation as PlayCardActivation;
            PlayerCardView playCardView = GameViewController.FindCardView(playCardActivation.PlayerCardToPlay) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.ActivateForPlayCard(this, playCardActivation, (card) =>
                {
                    Debug.Log("PlayCardActivationView playing " + card.Identifier);
                    IntendActivation(activation, allowProceed);
                });
            }
            else
            {
                // Without a card view nothing is armed and only a warning is logged, so no play
                // can start from this view.
                Debug.LogWarning("Could not find card view for " + playCardActivation.PlayerCardToPlay);
            }
        }

        /// <summary>
        /// Undoes ActivateForPlayCard on the same card view and returns true whether or not the
        /// view was found.
        /// </summary>
        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);

            var playCardActivation = activation as PlayCardActivation;
            PlayerCardView playCardView = GameViewController.FindCardView(playCardActivation.PlayerCardToPlay) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.DeactivateForPlayCard(playCardActivation);
            }
            else
            {
                Debug.LogWarning("Could not find card view for " + playCardActivation.PlayerCardToPlay);
            }
            return true;
        }

        /// <summary>
        /// Refreshes the card view after the base update; unlike Activate and Deactivate, a missing
        /// view is skipped without a warning.
        /// </summary>
        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);

            var playCardActivation = activation as PlayCardActivation;
            PlayerCardView playCardView = GameViewController.FindCardView(playCardActivation.PlayerCardToPlay) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.UpdateDisplayForPlayCard(playCardActivation);
            }
        }

        /// <summary>
        /// Returns a one-element array holding the PlayArea of the turn taker controller that owns
        /// the card to play.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<LocationController> GetPossibleDropLocations(Activation activation)
        {
            var playCardActivation = activation as PlayCardActivation;
            return new LocationController[] { playCardActivation.PlayerCardToPlay.OwnerTurnTakerController.PlayArea };
        }

        public override void UpdateHint(Activation activation, bool? shouldShow = null)
        {
            // An explicit shouldShow overrides CanBeUsedByView, but the hint still needs the play
            // area of MageController to hold zero cards. For example, a usable activation with one
            // card already in play gives false.
            bool show = shouldShow ?? activation.CanBeUsedByView;
            ShowHint(show && activation.GameController.MageController.PlayArea.NumberOfCards == 0);
        }

        public override void ShowTutorialEffect(Activation activation, bool show)
        {
            // The tutorial effect is applied to the base view first, then mirrored on the card
            // view if one exists.
            base.ShowTutorialEffect(activation, show);

            var playCardActivation = activation as PlayCardActivation;
            PlayerCardView playCardView = GameViewController.FindCardView(playCardActivation.PlayerCardToPlay) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.ShowTutorialEffects(show);
            }
        }
    }
}
