/*
 * Before a card is played, plays the strike effect for nemesis strikes or the generic play effect
 * for anything else. Nemesis events also get the nemesis view's play animation.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class PlayCardActionView : GameActionView
    {
        public NemesisView NemesisView;
        public DimmingPanel DimmingPanel;

        public override bool ImplementsWillPerformAction
        {
            get { return true; }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var a = action as PlayCardAction;

            var card = a.CardBeingPlayed;
            Debug.Log("Play card: " + card);
            // ToNemesisCard is only reached for nemesis cards, so the strike check never converts
            // a player card.
            if (card.IsNemesisCard && card.ToNemesisCard().IsStrike)
            {
                EffectsHelper.PlayEffect("RageborneStrikes");
            }
            else
            {
                EffectsHelper.PlayEffect("PlayCard");
            }

            // Only nemesis events are animated and may be highlighted; other cards get only the
            // sound.
            if (card.CardType == CardType.NemesisEvent)
            {
                yield return StartCoroutine(NemesisView.AnimatePlayCard(a.CardBeingPlayed, DimmingPanel));

                yield return null;

                // Minions are not highlighted as the acting card; other nemesis events are.
                if (!card.ToNemesisCard().IsMinion)
                {
                    this.GameViewController.HighlightActingCard(card);
                }
            }
        }
    }
}
