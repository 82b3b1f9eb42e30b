/*
 * Animates a card moving between locations after the engine has moved it. It finds the view for
 * each location, then takes the first branch that matches the card kind, the source action and the
 * location types. Turn-order cards go to the turn tracker, and moves from hand or breach fly the
 * old card view onto a hidden new view. Destroyed cards sent to discard only change pile counts.
 * Discard, deck and grid moves go to helper coroutines, and anything unmatched logs warnings and
 * pauses the editor. Branch order matters: earlier conditions overlap later ones, as the
 * DestroyCardAction discard case does with the general discard case.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class MoveCardActionView : GameActionView
    {
        public TurnTrackerView TurnTrackerView;
        public NemesisView NemesisView;
        public DimmingPanel DimmingPanel;

        public override bool ImplementsDidPerformAction
        {
            get { return true; }
        }

        public override IEnumerator DidPerformAction(GameAction action)
        {
            // The cast assumes the action is a MoveCardAction; any other type gives null and the
            // next line fails.
            var a = action as MoveCardAction;

            var card = a.CardBeingMoved;
            var fromLocation = a.FromLocationController;
            LocationView fromView = GameViewController.FindLocationView(fromLocation);
            var toLocation = a.ToLocationController;
            LocationView toView = GameViewController.FindLocationView(toLocation);

            Debug.Log(string.Format("MoveCardActionView: {0} from {1} to {2}, source={3}", a.CardBeingMoved.Identifier, fromLocation.Identifier, toLocation.Identifier, a.SourceController));
            if (a.AdditionalDestinations != null && a.AdditionalDestinations.Any())
            {
                Debug.Log("Additional destinations: " + a.AdditionalDestinations.Select(c => c.Identifier).ToRecursiveString());
            }

            if (card.IsTurnOrderCard)
            {
                // Turn-order cards are handled entirely by the turn tracker, which blocks until
                // its animation ends.
                yield return StartCoroutine(TurnTrackerView.AnimateMoveCardAction(a, fromView));
            }
            else if (a.SourceController is PlayCardAction && fromLocation.LocationType == LocationType.HeroDeck && toLocation.LocationType == LocationType.PlayArea)
            {
                // Nothing necessary
            }
            else if (a.SourceController is PlayCardAction && fromLocation.LocationType == LocationType.HeroHand && toLocation.LocationType == LocationType.PlayArea
                || a.SourceController is PrepSpellAction && fromLocation.LocationType == LocationType.HeroHand && toLocation.LocationType == LocationType.PrepArea
                || fromLocation.LocationType == LocationType.PlayArea && toLocation.LocationType == LocationType.HeroHand
                || fromLocation.LocationType == LocationType.Breach && toLocation.LocationType == LocationType.PrepArea)
            {
                // fromView can be null, and then the null-conditional also gives null, so the
                // fallbacks below run.
                CardView cardViewInFromLocation = fromView?.FindCardView(card);
                if (cardViewInFromLocation != null)
                {
                    Debug.Log("MoveCardActionView animating card view");
                    // The destination view is created invisible so the real card can fly onto its
                    // spot before it appears.
                    var newView = toView.CreateCardView(cardViewInFromLocation.Card, toView.CardViewType);
                    newView.Fade(0, 0);
                    // Waiting one frame lets layout place the new view before its position is read
                    // as the tween target.
                    yield return null;

                    // Taking the old view out of layout and drawing it in front keeps layout from
                    // moving it mid-tween and keeps it from being hidden.
                    cardViewInFromLocation.IgnoreLayout(true);
                    cardViewInFromLocation.SetInFront(true, 2);
                    var duration = GameConstants.CardMoveDuration;
                    cardViewInFromLocation.transform.DOMove(newView.transform.position, duration);
                    // The move and rotate tweens share one duration, so destroying the old view
                    // and showing the new one on rotate completion happens when both are done.
                    cardViewInFromLocation.transform.DOLocalRotate(Vector3.zero, duration).OnComplete(() =>
                    {
                        Destroy(cardViewInFromLocation.gameObject);
                        newView.Fade(1, 0);
                    });
                }
                else if (a.AdditionalDestinations != null && a.AdditionalDestinations.Any())
                {
                    Debug.Log("MoveCardActionView drag and drop handling additional destinations");
                    // This path assumes the card is a spell; it removes its current view and
                    // creates a fresh one in its owner's breach, with no animation.
                    var spellCard = a.CardBeingMoved as SpellPlayerCardController;
                    var breachController = spellCard.OwnerBreachController;
                    cardViewInFromLocation = this.GameViewController.FindCardView(spellCard, true);
                    cardViewInFromLocation.FindLocationView().RemoveCardView(cardViewInFromLocation);
                    Destroy(cardViewInFromLocation.gameObject);
                    var breachView = this.GameViewController.FindLocationView(breachController);
                    breachView.CreateCardView(spellCard, breachView.CardViewType);
                }
                else
                {
                    Debug.Log("MoveCardActionView doing nothing for drag-and-dropped card view");
                }
            }
            else if (a.SourceController is DestroyCardAction && toLocation.LocationType == LocationType.Discard)
            {
                Debug.Log("MoveCardActionView leaving destroyed card alone.");
                if (fromView != null)
                {
                    // Only counts change here; no card view is animated, and nemesis cards are not
                    // added to the destination count.
                    fromView.AdjustCardCount(-1);
                }

                if (toView != null && !card.IsNemesisCard)
                {
                    toView.AdjustCardCount(1);
                }
            }
            else if (toLocation.IsDiscard)
            {
                yield return StartCoroutine(AnimateMovingCardToDiscard(card, fromLocation, toLocation, fromView, toView, false));
            }
            else if (toLocation.LocationType == LocationType.HeroDeck)
            {
                Debug.Log($"MoveCardActionView: Moving {card.Identifier} to deck: {toLocation.Identifier}");
                yield return StartCoroutine(AnimateMovingCardToDeck(card, fromLocation, toLocation, fromView, toView));
            }
            else if (fromLocation.IsDiscard && toLocation.IsPlayArea && card.IsNemesisCard)
            {
                // Nothing necessary
            }
            else if (fromLocation.IsDiscard && (toLocation.IsHand || toLocation.IsBreach))
            {
                // If the discard inspector already shows this card, that view is moved into the
                // destination instead of making a new one.
                var cardView = fromView.InspectorPanel.FindCardView(card);
                if (cardView != null)
                {
                    toView.AddCardView(cardView);
                    cardView.transform.localScale = Vector3.one;
                }
                else
                {
                    var newView = toView.CreateCardView(card, toView.CardViewType);
                    newView.Fade(0, 0);
                    yield return null;

                    // A temporary view starts at the discard pile at 1% scale and grows to the
                    // destination scale while moving to the hidden new view.
                    var tempView = fromView.CreateCardView(card, toView.CardViewType);
                    tempView.transform.position = fromView.CardParent.transform.position;
                    tempView.transform.localScale = Vector3.one * 0.01f;
                    tempView.IgnoreLayout(true);
                    var duration = GameConstants.CardMoveDuration;
                    tempView.transform.DOMove(newView.transform.position, duration);
                    tempView.transform.DORotateQuaternion(newView.transform.rotation, duration);
                    tempView.transform.DOScale(toView.CardScale, duration).OnComplete(() =>
                    {
                        Destroy(tempView.gameObject);
                        newView.Fade(1, 0);
                    });
                }
                // The discard pile's count drops by one in both the reuse and the animated case.
                fromView.AdjustCardCount(-1);
            }
            else if (fromLocation.IsDeck && toLocation.IsHand)
            {
                EffectsHelper.PlayEffect("DrawCard");
                yield return StartCoroutine(AnimateMovingCardToGrid(card, fromView, toView));
            }
            else if (fromLocation.IsSupplyPile && toLocation.IsHand)
            {
                yield return StartCoroutine(AnimateMovingCardToGrid(card, fromView, toView));
            }
            else if (toLocation.IsSupplyPile)
            {
                yield return StartCoroutine(AnimateMovingCardToGrid(card, fromView, toView));
            }
            else if (toView?.FindCardView(card) == null)
            {
                Debug.LogWarning(string.Format("Unhandled MoveCardAction: {0}", a));
                Debug.LogWarning(string.Format("From view: {0}", fromView), fromView);
                Debug.LogWarning(string.Format("To view: {0}", toView), toView);
                Debug.Break();
            }
        }
    }
}
