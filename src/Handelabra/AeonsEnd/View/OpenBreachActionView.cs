/*
 * After a breach opens, plays the open effect and waits for that breach's open animation.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class OpenBreachActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as OpenBreachAction;

            var breachController = a.BreachBeingOpened;
            var breachView = GameViewController.FindLocationView(breachController) as BreachView;

            // If the location view is missing or is not a BreachView, neither the sound nor the
            // animation plays.
            if (breachView != null)
            {
                EffectsHelper.PlayEffect("OpenBreach");
                yield return StartCoroutine(breachView.AnimateOpen(a));
            }
        }
    }
}
