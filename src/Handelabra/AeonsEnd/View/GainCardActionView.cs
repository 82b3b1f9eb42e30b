/*
 * Reacts once a card has been gained: plays a gain effect keyed by the card's identifier, but only
 * for the one identifier tested here. It then hands the action to the social helper and finishes
 * after a single frame.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class GainCardActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            GainCardAction gain = action as GainCardAction;

            if(gain.CardToGain.Identifier == "TaintedJade")
            {
                EffectsHelper.PlayEffect("GainCard-" + gain.CardToGain.Identifier, true, 1, 0, 1);

            }

            AESocialHelper.CheckGainCardAction(gain);
            yield return null;
        }
    }
}
