/*
 * Routes a charge-gain activation to the charge panel of the mage that would gain the charge.
 * Activate hooks the panel with a callback to IntendActivation, Deactivate unhooks it,
 * UpdateDisplay refreshes the panel's button, and ShowTutorialEffect highlights the panel. Each
 * method finds the mage view again and does nothing when there is none.
 */
using UnityEngine;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class GainChargeActivationView : ActivationView
    {
        /// <summary>
        /// Unlike the other activation views here, Activate, Deactivate and UpdateDisplay don't
        /// call the base class; only ShowTutorialEffect does.
        /// </summary>
        public override void Activate(Activation activation, bool allowProceed)
        {
            var gca = activation as GainChargeActivation;

            var mageView = GameViewController.FindMageView(gca.MageToCharge);

            if (mageView != null)
            {
                mageView.ChargePanel.ActivateForGainCharge(gca,() =>
                {
                    IntendActivation(activation, allowProceed);
                });
            }
        }

        public override bool Deactivate(Activation activation)
        {
            var gca = activation as GainChargeActivation;

            var mageView = GameViewController.FindMageView(gca.MageToCharge);

            if (mageView != null)
            {
                mageView.ChargePanel.DeactivateForGainCharge(gca);
            }

            return true;
        }

        public override void UpdateDisplay(Activation activation)
        {
            var gca = activation as GainChargeActivation;

            var mageView = GameViewController.FindMageView(gca.MageToCharge);

            if (mageView != null)
            {
                // The activation isn't passed on; only the panel's button is refreshed.
                mageView.ChargePanel.UpdateButton();
            }
        }

        public override void ShowTutorialEffect(Activation activation, bool show)
        {
            base.ShowTutorialEffect(activation, show);
            var gca = activation as GainChargeActivation;

            var mageView = GameViewController.FindMageView(gca.MageToCharge);

            if (mageView != null)
            {
                mageView.ChargePanel.ShowTutorialEffects(show);
            }
        }
    }
}
