/*
 * Plays the "CarapaceQueen-AddHusk" effect just before an AddNemesisSpecificTargetAction runs, but
 * only when its target identifier is "Husk"; any other target gets no effect, and the coroutine
 * ends after yielding once.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class AddNemesisSpecificTargetActionView: GameActionView
    {
        public override bool ImplementsWillPerformAction => true;

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var addNemesisSpecificTargetAction = action as AddNemesisSpecificTargetAction;
            if (addNemesisSpecificTargetAction.TargetIdentifier == "Husk")
            {
                EffectsHelper.PlayEffect("CarapaceQueen-AddHusk");
            }
            yield return null;
        }
    }
}
