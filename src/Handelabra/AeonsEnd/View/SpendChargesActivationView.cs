/*
 * Routes a spend-charges activation to the charge panel of the mage being charged. Activate hands
 * the panel the activation and a callback that reports the intent with no info. UpdateDisplay
 * refreshes the panel's button, and Deactivate clears the panel. If no view exists for that mage,
 * nothing is shown.
 */
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class SpendChargesActivationView : ActivationView
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			SpendChargesActivation spendChargesActivation = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(spendChargesActivation.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.ActivateForSpendCharges(spendChargesActivation, delegate()
				{
					base.IntendActivation(activation, allowProceed, null);
				});
			}
		}

		public override bool Deactivate(Activation activation)
		{
			base.Deactivate(activation);
			SpendChargesActivation spendChargesActivation = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(spendChargesActivation.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.DeactivateForSpendCharges(spendChargesActivation);
			}
			// Returns true whatever the base Deactivate returned.
			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			base.UpdateDisplay(activation);
			SpendChargesActivation spendChargesActivation = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(spendChargesActivation.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.UpdateButton();
			}
		}
	}
}
