/*
 * Shows a breach activation on the breach's own view instead of the shared hint and dimming panel,
 * since none of its overrides call the base class except ShowTutorialEffect. The breach view is
 * armed with a callback that records the intent together with the player's open choice.
 */
namespace Handelabra.AeonsEnd.View
{
	using Engine.Controller;
	using UnityEngine.UI;

	public class BreachActivationView : ActivationView
	{
		public override void Activate( Activation activation, bool allowProceed )
		{
			BreachActivation breachActivation = activation as BreachActivation;
			BreachView breachView = FindBreachView(activation);
			if (breachView != null)
			{
				// The callback's bool says whether the breach should open and is passed on as the
				// intent's info.
				breachView.ActivateForBreach(breachActivation, (shouldOpen)=> {
					IntendActivation(activation, allowProceed, shouldOpen);
				});
			}
		}

		public override bool Deactivate (Activation activation)
		{
			BreachView breachView = FindBreachView(activation);
			if (breachView != null)
			{
				breachView.DeactivateForBreach( activation as BreachActivation );
			}

			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			BreachView breachView = FindBreachView(activation);
			if (breachView != null)
			{
				breachView.UpdateDisplay(false);
			}
		}

		/// <summary>
		/// Returns null if the breach's location view is missing or is not a BreachView, and every
		/// caller checks for that.
		/// </summary>
		private BreachView FindBreachView(Activation activation) {
			BreachActivation breachActivation = activation as BreachActivation;
			return GameViewController.FindLocationView(breachActivation.BreachToActivate) as BreachView;
		}

		public override void ShowTutorialEffect(Activation activation, bool show)
		{
			base.ShowTutorialEffect(activation, show);

			BreachView breachView = FindBreachView(activation);
			if (breachView != null)
			{
				// Tutorial effects are shown only while the breach's focus button can be pressed.
				if (breachView.FocusButton.interactable)
				{
					breachView.ShowTutorialEffects(show);
				}
			}
		}
	}
}
