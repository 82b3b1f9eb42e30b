/*
 * Reacts to each state change by updating the HUD phase label and clearing the acting-card
 * highlight. When a mage other than the one in ActiveMageView now owns the state, it plays a
 * slide-out, swap, slide-back animation between that mage's panel and the active panel. When the
 * owning turn taker differs from the previous one, every breach of every mage has its focused
 * display reset. Either state may be null, and its owner is then null too.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
	public class ChangeStateActionView : GameActionView
	{
		public HUDView HUDView;
		public MageView ActiveMageView;

		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			ChangeStateAction changeState = action as ChangeStateAction;
			StateController lastState = changeState.FromStateController;
            TurnTakerController lastTurnTaker = lastState?.OwnerTurnTakerController;

			StateController newState = changeState.ToStateController;
            TurnTakerController newTurnTaker = newState?.OwnerTurnTakerController;

            Debug.Log("ChangeState from " + (lastState?.ToShortString() ?? "null") + " to " + (newState?.ToShortString() ?? "null"));

			HUDView.UpdatePhaseLabel(newState);

			GameViewController.HighlightActingCard(null);

			// A non-mage owner, a null owner or the mage already in the active panel skips the
			// swap.
			if (newTurnTaker != null && newTurnTaker.IsMage && newTurnTaker != ActiveMageView.TurnTakerController)
			{
				MageView inactiveView = GameViewController.FindMageView(newTurnTaker as MageController);

				// Temporarily ignore layout to allow movement of the cards without them getting counteracted by the group layout.
				inactiveView.IgnoreLayout(true);
				ActiveMageView.IgnoreLayout(true);

				float moveDuration = GameConstants.MagePanelMoveDuration;

				float activeViewWidth = ActiveMageView.RectTransform.rect.width;
				// Moves are relative: a 300-unit-wide active panel slides 300 left here and 300
				// right after the swap, ending where it began while SwapMageViews has changed the
				// sibling order.
				Tweener activeMove = ActiveMageView.transform.DOBlendableLocalMoveBy(Vector3.left * activeViewWidth, moveDuration).SetEase(Ease.InCubic);

				float inactiveViewWidth = inactiveView.RectTransform.rect.width;
				Tweener inactiveMove = inactiveView.transform.DOBlendableLocalMoveBy(Vector3.right * inactiveViewWidth, moveDuration).SetEase(Ease.InCubic);
				
				yield return new WaitForSeconds(moveDuration);

				// Reset siblings
				GameViewController.SwapMageViews(inactiveView, ActiveMageView);

				// Pause at the now centered position before moving back
				yield return new WaitForSeconds(GameConstants.MagePanelSwapPauseDuration);

				activeMove = ActiveMageView.transform.DOBlendableLocalMoveBy(Vector3.right * activeViewWidth, moveDuration).SetEase(Ease.OutCubic);
				inactiveMove = inactiveView.transform.DOBlendableLocalMoveBy(Vector3.left * inactiveViewWidth, moveDuration).SetEase(Ease.OutCubic);

				yield return new WaitForSeconds(moveDuration);

				// Layout is restored only after both return moves have had their full duration.
				inactiveView.IgnoreLayout(false);
				ActiveMageView.IgnoreLayout(false);
			}

			// The owner of the state change has changed.
			if (newTurnTaker != lastTurnTaker)
			{
				// Clear the focused display for all mages and all their breaches.
				foreach (MageController mc in action.GameController.MageControllers)
				{
					MageView mageView = GameViewController.FindMageView(mc);

					foreach (BreachController breach in mc.BreachControllers)
					{
						(mageView.FindLocationView(breach) as BreachView).ResetFocusedDisplay(true);
					}
				}
			}
			
			AESocialHelper.CheckChangeStateAction(changeState);

			yield return null;
		}
	}
}
