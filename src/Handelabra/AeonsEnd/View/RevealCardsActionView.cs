/*
 * Shows revealed cards in the reveal area and keeps them visible long enough to be read. Before
 * the action, it resets the area and creates small card views when every card is in the reveal
 * area. After it, the area stays up two seconds when no follow-up action exists; otherwise
 * resizing is turned off.
 */
using System.Collections;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class RevealCardsActionView : GameActionView
    {
        public RevealAreaView RevealAreaView;

        public override bool ImplementsWillPerformAction
        {
            get
            {
                return true;
            }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var a = action as RevealCardsAction;


            Debug.Log("Revealing: " + a.CardsBeingRevealed.ToRecursiveString());
            // The area's minimized state is reset on every reveal, even when no card views are
            // created.
            RevealAreaView.ResetMinimized();

            // If any card is outside the reveal area, no views are created at all. An empty list
            // passes All, so the area is activated with no cards.
            if (a.CardsBeingRevealed.All(c => c.OwnerLocationController.IsRevealArea)) // All or nothing
            {
                RevealAreaView.gameObject.SetActive(true);
                foreach (CardController cardController in a.CardsBeingRevealed)
                {
                    RevealAreaView.CreateCardView(cardController, CardViewFactory.CardViewType.SmallCardFront);
                }
            }
            yield return null;
        }

        public override bool ImplementsDidPerformAction
        {
            get
            {
                return true;
            }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as RevealCardsAction;
            if (!a.HasFollowUpAction)
            {
                // With no follow-up, the two-second wait is the only time the player has to see
                // the reveal.
                yield return new WaitForSeconds(2);
            }
            else
            {
                // With a follow-up action, the area stays open but can no longer be resized.
                RevealAreaView.EnableResizing(false);
            }
        }
    }
}
