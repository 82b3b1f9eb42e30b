using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class SpendChargesActivationView : ActivationView
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			SpendChargesActivation activation2 = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(activation2.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.ActivateForSpendCharges(activation2, delegate()
				{
					base.IntendActivation(activation, allowProceed, null);
				});
			}
		}

		public override bool Deactivate(Activation activation)
		{
			base.Deactivate(activation);
			SpendChargesActivation activation2 = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(activation2.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.DeactivateForSpendCharges(activation2);
			}
			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			base.UpdateDisplay(activation);
			SpendChargesActivation activation2 = activation as SpendChargesActivation;
			MageView mageView = base.GameViewController.FindMageView(activation2.MageToCharge);
			if (mageView != null)
			{
				mageView.ChargePanel.UpdateButton();
			}
		}
	}
}
