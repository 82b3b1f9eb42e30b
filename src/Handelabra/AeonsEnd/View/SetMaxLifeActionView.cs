/*
 * After max life is set, refreshes the target's life label when the action also changed current
 * life.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class SetMaxLifeActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as SetMaxLifeAction;
            var targetView = this.GameViewController.FindDamageTargetView(a.Target);
            // When current life is not adjusted, the label is left as it was, even if max life
            // changed.
            if (targetView != null && a.AdjustCurrentLife)
            {
                if (targetView.LifeLabel != null)
                {
                    // The label shows the action's LifeValue.
                    targetView.LifeLabel.text = a.LifeValue.ToString();
                }
            }
            yield return null;
        }
    }
}
