/*
 * Links a prep-spell activation to the view of the spell card being prepped. Activate, deactivate,
 * display and tutorial calls go to the PlayerCardView found for SpellToPrep. The view's callback
 * supplies the chosen breach, which IntendActivation receives together with the activation;
 * CardEndDrag is then called for the same card view. Every breach controller in the game is
 * offered as a drop location.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class PrepSpellActivationView : ActivationView
    {
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var prepSpellActivation = activation as PrepSpellActivation;
            var playCardView = GameViewController.FindCardView(prepSpellActivation.SpellToPrep) as PlayerCardView;
            if (playCardView != null)
            {
                // The breach argument comes from the card view. The activation is intended with
                // that breach before CardEndDrag runs for the view, in that order.
                playCardView.ActivateForPrepSpell(this, prepSpellActivation, (breach) =>
                {
                    IntendActivation(activation, allowProceed, breach);
                    CardEndDrag(activation, playCardView);
                });
            }
            else
            {
                // Without a card view nothing is armed and only a warning is logged.
                Debug.LogWarning("Could not find card view for " + prepSpellActivation.SpellToPrep);
            }
        }

        /// <summary>
        /// Returns true whether or not the card view was found; here a missing view is not logged.
        /// </summary>
        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);

            var prepSpellActivation = activation as PrepSpellActivation;
            var playCardView = GameViewController.FindCardView(prepSpellActivation.SpellToPrep) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.DeactivateForPrepSpell(prepSpellActivation);
            }
            return true;
        }

        /// <summary>
        /// Calls UpdateDisplayForPrepSpell on the card view after the base update, and only when
        /// the view exists.
        /// </summary>
        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);

            var prepSpellActivation = activation as PrepSpellActivation;
            var playCardView = GameViewController.FindCardView(prepSpellActivation.SpellToPrep) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.UpdateDisplayForPrepSpell(prepSpellActivation);
            }
        }

        /// <summary>
        /// The drop targets are not narrowed by the spell: the whole BreachControllers collection
        /// is returned.
        /// </summary>
        protected override IEnumerable<LocationController> GetPossibleDropLocations(Activation activation)
        {
            return activation.GameController.BreachControllers;
        }

        public override void ShowTutorialEffect(Activation activation, bool show)
        {
            base.ShowTutorialEffect(activation, show);

            var prepSpellActivation = activation as PrepSpellActivation;
            var playCardView = GameViewController.FindCardView(prepSpellActivation.SpellToPrep) as PlayerCardView;
            if (playCardView != null)
            {
                playCardView.ShowTutorialEffects(show);
            }
        }
    }
}
