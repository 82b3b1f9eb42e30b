/*
 * Adds a sound before destruction for a single card identifier, and after destruction animates
 * removal only for cards that were actually destroyed and whose owner location is of type Play.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using System.Collections;
using Handelabra.AeonsEnd.Engine;

namespace Handelabra.AeonsEnd.View
{
	public class DestroyCardActionView : GameActionView
	{
		public override bool ImplementsWillPerformAction
		{
			get
			{
				return true;
			}
		}

		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator WillPerformAction(GameAction action)
		{
			DestroyCardAction destroy = action as DestroyCardAction;

			// Only this identifier gets a pre-destroy sound, keyed as "DestroyCard-" followed by
			// the identifier.
			if (destroy.CardBeingDestroyed.Identifier == "TaintedJade")
			{
				EffectsHelper.PlayEffect("DestroyCard-" + destroy.CardBeingDestroyed.Identifier, true);
			}

			yield return null;
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			DestroyCardAction destroy = action as DestroyCardAction;
			Debug.Log("DestroyCardActionView: " + destroy);

			// Check that the card was actually destroyed.
			if (destroy.WasCardDestroyed)
			{
				if (destroy.CardBeingDestroyed.OwnerLocationController.LocationType == LocationType.Play)
				{
					CardView cardView = GameViewController.FindCardView(destroy.CardBeingDestroyed);
					
					// A found card view animates through its location view, and nothing is shown
					// if that location view is null; a missing card view falls back to the generic
					// sound alone.
					if (cardView != null)
					{
						LocationView locationView = cardView.FindLocationView();

						if (locationView != null)
						{
							yield return StartCoroutine(locationView.AnimateDestroyCard(cardView));
						}
					}
					else
					{
						EffectsHelper.PlayEffect("DestroyPlayerCard", true);
					}
				}
			}
		}
	}
}
