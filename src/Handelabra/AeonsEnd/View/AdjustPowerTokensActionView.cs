/*
 * After power tokens on a card change, looks up that card's view and applies the adjustment value
 * only when the view is a NemesisCardView; other views or a missing view are ignored.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class AdjustPowerTokensActionView : GameActionView
    {
        public override bool ImplementsDidPerformAction => true;

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var powerAdjustmentAction = action as AdjustPowerTokensAction;

            var cardWithPowerView = GameViewController.FindCardView(powerAdjustmentAction.CardWithPower, true) as NemesisCardView;
            if (cardWithPowerView != null)
            {
                cardWithPowerView.AdjustPowerTokens(powerAdjustmentAction.AdjustmentValue);
            }
            yield return null;
        }
    }
}
