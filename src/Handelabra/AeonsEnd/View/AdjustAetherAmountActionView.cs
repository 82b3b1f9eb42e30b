/*
 * Reacts after aether is adjusted. On a gain it plays a gain sound, with a card-specific one for
 * TaintedJade, and raises the pitch as the mage's new total grows. On any adjustment it then
 * refreshes the active mage's aether display and reports the action to the social helper.
 */
using System.Collections;
using ClockStone;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class AdjustAetherAmountActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction => true;
        public MageView ActiveMageView;
        public float PitchMultiplier = 0.05f;
        public float PitchMaximum = 1.5f;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var adjustAetherAction = action as AdjustAetherAmountAction;
            if (adjustAetherAction.AdjustmentValue > 0)
            {
                AudioObject audioObject = null;
                // Only TaintedJade gets its own effect name, built as "GainAether-TaintedJade";
                // every other source, including no source card at all, uses the plain sound.
                if (adjustAetherAction.SourceCardController?.Identifier == "TaintedJade")
                {
                    audioObject = EffectsHelper.PlayEffect("GainAether-" + (adjustAetherAction.SourceCardController?.Identifier));
                }
                else
                {
                    audioObject = EffectsHelper.PlayEffect("GainAether");
                }

                if (audioObject != null && adjustAetherAction.MageToAdjust != null)
                {
                    // Pitch rises by PitchMultiplier for each aether above 1 and is capped. With
                    // the defaults, a total of 5 gives 1 + 0.05 * 4 = 1.2, a total of 11 gives
                    // 1.5, and 20 would give 1.95 but is clamped to 1.5.
                    audioObject.pitch = Mathf.Min(PitchMaximum, 1 + PitchMultiplier * (adjustAetherAction.MageToAdjust.AetherTotal - 1f));
                }
            }
            if (ActiveMageView != null)
            {
                ActiveMageView.UpdateAether();
            }

            AESocialHelper.CheckAdjustAetherAmountAction(adjustAetherAction);

            yield return null;
        }
    }
}
