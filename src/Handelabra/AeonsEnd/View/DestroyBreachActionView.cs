/*
 * Plays a destruction sound and waits for the breach view's destruction animation when a
 * BreachView is found for the destroyed breach, otherwise logs a warning; the final null yield
 * adds one more frame.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
	public class DestroyBreachActionView : GameActionView
	{
		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			DestroyBreachAction destroy = action as DestroyBreachAction;

			Debug.Log("DestroyBreachAction DidPerform: " + destroy);

			BreachView breachView = GameViewController.FindLocationView(destroy.BreachToDestroy) as BreachView;

			if (breachView != null)
			{
				EffectsHelper.PlayEffect("DestroyBreach", true);
				yield return StartCoroutine(breachView.AnimateDestruction(destroy));
			}
			else
			{
				Debug.LogWarning("Could not find breach view for breach: " + destroy.BreachToDestroy);
			}

			yield return null;
		}
	}
}
