/*
 * Before an unleash, plays the unleash effect, waits for the nemesis view's unleash animation to
 * finish, then waits one more frame.
 */
using System.Collections;

namespace Handelabra.AeonsEnd.View
{
    public class UnleashActionView : GameActionView
    {
        public override bool ImplementsWillPerformAction
        {
            get
            {
                return true;
            }
        }

        public override IEnumerator WillPerformAction(Engine.Controller.GameAction action)
        {
            EffectsHelper.PlayEffect("NemesisUnleashes");
            yield return StartCoroutine(this.GameViewController.NemesisView.AnimateUnleash());
            yield return null;
        }
    }
}
