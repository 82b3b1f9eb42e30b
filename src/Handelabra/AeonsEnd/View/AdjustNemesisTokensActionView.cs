/*
 * After nemesis tokens change, logs the action and plays NemesisUnleashes only when the nemesis is
 * Rageborne and the actual change is positive. It then passes that actual change to the assigned
 * NemesisView field.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class AdjustNemesisTokensActionView : GameActionView
    {
        public NemesisView NemesisView;
        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var adjustNemesisTokens = action as AdjustNemesisTokensAction;
            Debug.Log("AdjustNemesisTokensActionView.DidPerformAction: " + adjustNemesisTokens);
            if (adjustNemesisTokens.NemesisAdjustingTokens.Identifier == "Rageborne" && adjustNemesisTokens.AdjustmentActual > 0)
            {
                EffectsHelper.PlayEffect("NemesisUnleashes");
            }
            // The signed actual change is passed on, so losses also update the shown count.
            this.NemesisView.AdjustTokenCount(adjustNemesisTokens.AdjustmentActual);
            yield return null;
        }
    }
}
