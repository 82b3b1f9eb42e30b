/*
 * Shows a while-prepped activation on the card view of the prepped spell that gives the effect.
 * Activate hands it a callback that hides the card's tooltip and then reports the intent with no
 * info. UpdateDisplay refreshes the card and Deactivate clears it. Each method looks up the card
 * view again, passing true to FindCardView.
 */
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class WhilePreppedActivationView : ActivationView
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			WhilePreppedActivation preppedActivation = activation as WhilePreppedActivation;
			PlayerCardView playerCardView = base.GameViewController.FindCardView(preppedActivation.SpellWithEffect, true) as PlayerCardView;
			if (playerCardView != null)
			{
				playerCardView.ActivateForWhilePrepped(this, preppedActivation, delegate()
				{
					// The tooltip is hidden first, before the intent is reported.
					playerCardView.ShowTooltip(false);
					base.IntendActivation(activation, allowProceed, null);
				});
			}
		}

		public override bool Deactivate(Activation activation)
		{
			base.Deactivate(activation);
			WhilePreppedActivation preppedActivation = activation as WhilePreppedActivation;
			PlayerCardView playerCardView = base.GameViewController.FindCardView(preppedActivation.SpellWithEffect, true) as PlayerCardView;
			if (playerCardView != null)
			{
				playerCardView.DeactivateForWhilePrepped(preppedActivation);
			}
			// Returns true whatever the base Deactivate returned.
			return true;
		}

		public override void UpdateDisplay(Activation activation)
		{
			base.UpdateDisplay(activation);
			WhilePreppedActivation preppedActivation = activation as WhilePreppedActivation;
			PlayerCardView playerCardView = base.GameViewController.FindCardView(preppedActivation.SpellWithEffect, true) as PlayerCardView;
			if (playerCardView != null)
			{
				playerCardView.UpdateDisplayForWhilePrepped(preppedActivation);
			}
		}
	}
}
