/*
 * After any shuffle, plays the shuffle effect. When the shuffled location is the turn order deck,
 * it animates the turn tracker.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class ShuffleCardsActionView : GameActionView
    {
        public TurnTrackerView TurnTrackerView;

        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as ShuffleCardsAction;
            EffectsHelper.PlayEffect("ShuffleCards");

            if (a.LocationWithCardsBeingShuffled == a.GameController.TurnOrderDeck)
            {
                if (this.GameViewController.IsTutorialEnabled)
                {
                    // In the tutorial, at turn index 7, the second-round turn order is stacked
                    // before the shuffle animation runs.
                    if (action.GameController.TurnIndex == 7)
                    {
                        this.GameViewController.StackTurnOrder(action.GameController.Game, GameConstants.TutorialRoundTwoTurnOrder);
                    }
                }

                yield return StartCoroutine(TurnTrackerView.AnimateShuffleCardsAction(a));
            }
            yield return null;
        }
    }
}
