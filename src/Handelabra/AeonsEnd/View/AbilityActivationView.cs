/*
 * Drives a mage's charge panel while the engine offers an ability activation: the base class
 * handles the hint and dimming panel, then the mage's view is looked up and its charge panel is
 * armed with a callback. When the player uses the ability there, the callback plays an effect and
 * records the intent. Deactivate disarms the panel and UpdateDisplay refreshes its button.
 */
namespace Handelabra.AeonsEnd.View
{
	using Engine.Controller;

	public class AbilityActivationView : ActivationView
	{
		public override void Activate( Activation activation, bool allowProceed )
		{
			base.Activate( activation, allowProceed );

			// The activation is expected to be an AbilityActivation; the factory routes only that
			// type here.
			AbilityActivation abilityActivation = activation as AbilityActivation;
			MageView mageView = GameViewController.FindMageView( abilityActivation.MageToUseAbility );
			if (mageView != null)
			{
				// The callback runs later, when the player uses the ability on the panel, and
				// passes the same allowProceed through to the intent.
				mageView.ChargePanel.ActivateForAbility( abilityActivation, () => {
					EffectsHelper.PlayEffect("UseAbility");

					IntendActivation(activation, allowProceed);
				});

				// The charge panel is raised with its own sorting order only when dimming is in
				// use, so it is not covered by the dimming panel.
				if (UseDimmingPanel(activation))
					mageView.ChargePanel.SetInFront(true, GameConstants.ChargePanelSortingOrder);
			}
		}

		public override bool Deactivate (Activation activation)
		{
			base.Deactivate (activation);

			AbilityActivation abilityActivation = activation as AbilityActivation;
			MageView mageView = GameViewController.FindMageView( abilityActivation.MageToUseAbility );
			if (mageView != null)
			{
				mageView.ChargePanel.DeactivateForAbility(abilityActivation);

				// Lowered again under the same condition that raised it in Activate.
				if (UseDimmingPanel(activation))
					mageView.ChargePanel.SetInFront(false, GameConstants.ChargePanelSortingOrder, false);
			}

			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			base.UpdateDisplay(activation);

			AbilityActivation abilityActivation = activation as AbilityActivation;
			MageView mageView = GameViewController.FindMageView( abilityActivation.MageToUseAbility );
			if (mageView != null)
			{
				mageView.ChargePanel.UpdateButton();
			}
		}

		/// <summary>
		/// Dimming is used only when the state controller has no OwnerMageController.
		/// </summary>
		protected override bool UseDimmingPanel(Activation activation) {
			return activation.GameController.StateController.OwnerMageController == null;
		}
	}
}
