/*
 * Plays sounds for durability loss and refreshes the card's durability label. Before the action,
 * the destroy effect plays when the new value is zero or below. After it, the plain effect plays
 * when the value stays positive, so exactly one of the two plays.
 */
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class ReduceDurabilityActionView : GameActionView
    {
        public override bool ImplementsWillPerformAction
        {
            get { return true; }
        }

        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator WillPerformAction(GameAction action)
        {
            var a = action as ReduceDurabilityAction;
            if (a.NewDurabilityValue <= 0)
            {
                EffectsHelper.PlayEffect("ReduceDurability-Destroy");
            }
            yield return null;
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            var a = action as ReduceDurabilityAction;

            Debug.Log("ReduceDurabilityActionView: " + a);

            if (a.NewDurabilityValue > 0)
            {
                EffectsHelper.PlayEffect("ReduceDurability");
            }

            // Only a PlayerCardView that has a durability label is updated; other views are
            // skipped.
            var cardView = this.GameViewController.FindCardView(a.CardToReduce, true) as PlayerCardView;
            if (cardView != null && cardView.DurabilityLabel != null)
            {
                // The label shows the card's Durability after the action, not NewDurabilityValue.
                cardView.DurabilityLabel.text = a.CardToReduce.Durability.ToString();
            }

            yield return null;
        }
    }
}
