/*
 * Shows a select-turn-taker choice on the mage views. Each choice that is a mage with a view is
 * activated with a callback that reports that mage as the intended selection, and Deactivate
 * clears the same views. Choices that aren't mages are not shown by this view.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class SelectTurnTakerActivationView : SelectionActivationView<TurnTakerController>
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			SelectTurnTakerActivation selectTurnTakerActivation = activation as SelectTurnTakerActivation;
			foreach (TurnTakerController turnTakerController in selectTurnTakerActivation.TurnTakerChoices)
			{
				if (turnTakerController is MageController)
				{
					MageView mageView = base.GameViewController.FindMageView(turnTakerController as MageController);
					if (mageView != null)
					{
						// The callback captures this iteration's turnTakerController, so each mage
						// view reports its own mage.
						mageView.ActivateForSelectTurnTaker(selectTurnTakerActivation, delegate()
						{
							base.IntendActivation(activation, allowProceed, turnTakerController);
						});
					}
				}
			}
		}

		public override bool Deactivate(Activation activation)
		{
			// The base result is returned after the mage views are cleared.
			bool result = base.Deactivate(activation);
			SelectTurnTakerActivation selectTurnTakerActivation = activation as SelectTurnTakerActivation;
			foreach (TurnTakerController turnTakerController in selectTurnTakerActivation.TurnTakerChoices)
			{
				if (turnTakerController is MageController)
				{
					MageView mageView = base.GameViewController.FindMageView(turnTakerController as MageController);
					if (mageView != null)
					{
						mageView.DeactivateForSelectTurnTaker(selectTurnTakerActivation);
					}
				}
			}
			return result;
		}
	}
}
