/*
 * Before a nemesis-specific target is removed, plays the Carapace Queen husk effect when that
 * target is a Husk.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class RemoveNemesisSpecificTargetActionView : GameActionView
    {
        public override bool ImplementsWillPerformAction
        {
            get { return true; }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var a = action as RemoveNemesisSpecificTargetAction;
            // The match is on the exact identifier text "Husk".
            if (a.NemesisSpecificTarget.Identifier == "Husk")
            {
                EffectsHelper.PlayEffect("CarapaceQueen-DestroyHusk");
            }

            yield return null;
        }
    }
}
