/*
 * After a breach is focused, plays a sound chosen from the breach's rotation and waits for the
 * breach view's focus animation; nothing happens if no BreachView is found.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Handelabra.AeonsEnd.View
{
	public class FocusBreachActionView : GameActionView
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
			FocusBreachAction focus = action as FocusBreachAction;

			BreachView breachView = GameViewController.FindLocationView(focus.BreachBeingFocused) as BreachView;

			if (breachView != null)
			{
                // Rotation 2 plays FocusBreach1 and rotation 1 plays FocusBreach2, so the sound
                // numbers run opposite to the rotation; any other rotation value falls to
                // FocusBreach3.
                if (focus.BreachBeingFocused.Rotation.HasValueEqualTo(2))
                {
                    EffectsHelper.PlayEffect("FocusBreach1", true);
                }
                else if (focus.BreachBeingFocused.Rotation.HasValueEqualTo(1))
                {
                    EffectsHelper.PlayEffect("FocusBreach2", true);
                }
                else
                {
                    EffectsHelper.PlayEffect("FocusBreach3", true);
                }

                yield return StartCoroutine(breachView.AnimateFocus(focus));
			}
		}
	}
}
