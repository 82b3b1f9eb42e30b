/*
 * Connects a power-card discard activation to the nemesis card view of that power card. Activate
 * hooks the view with a callback to IntendActivation, Deactivate unhooks it and UpdateDisplay
 * refreshes it. Each method looks the view up again and casts it, so a missing view or one of
 * another type is skipped. Only Activate logs a warning when that happens.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class DiscardPowerCardActivationView : ActivationView
    {
        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var dpca = activation as DiscardPowerCardActivation;

            // The as-cast gives null for a view that isn't a NemesisCardView, which lands in the
            // warning branch like a missing view.
            var cardView = GameViewController.FindCardView(dpca.PowerCardWithEffect) as NemesisCardView;

            if (cardView != null)
            {
                cardView.ActivateForDiscardPowerCard(dpca, () =>
                {
                    IntendActivation(activation, allowProceed);
                });
            }
            else
            {
                Debug.LogWarning("Could not find card view for " + dpca.PowerCardWithEffect);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);
            var dpca = activation as DiscardPowerCardActivation;

            var cardView = GameViewController.FindCardView(dpca.PowerCardWithEffect) as NemesisCardView;

            if (cardView != null)
            {
                cardView.DeactivateForDiscardPowerCard(dpca);
            }

            return true;
        }

        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);
            var dpca = activation as DiscardPowerCardActivation;

            var cardView = GameViewController.FindCardView(dpca.PowerCardWithEffect) as NemesisCardView;

            if (cardView != null)
            {
                cardView.UpdateDisplayForDiscardPowerCard(dpca);
            }
        }
    }
}
