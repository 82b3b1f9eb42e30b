using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public partial class TurnTrackerView : LocationView
    {
        /// <summary>
        /// Builds children as all discard fronts followed by the deck backs. Sibling-index logic
        /// and the shuffle reorder both assume this layout.
        /// </summary>
        public void ConfigureTurnTracker(LocationController deck, LocationController discard)
        {
            Configure(deck, null);

            // remove all displayed card views
            CardParent.DestroyAllChildren();

            // add the discarded card fronts
            foreach (CardController cardController in discard.CardControllers)
            {
                CreateCardView(cardController, CardViewFactory.CardViewType.SmallCardFront);
            }

            // add the card backs
            foreach (CardController cardController in deck.CardControllers.Reverse())
            {
                // The deck is reversed so its cards come after the discards in the opposite order
                // to the deck's own list.
                CreateCardView(cardController, CardViewFactory.CardViewType.SmallCardBack);
            }
        }

        /// <summary>
        /// Move card animation.
        /// </summary>
        public IEnumerator AnimateMoveCardAction(MoveCardAction move, LocationView fromView)
        {
            Debug.Log($"TurnTrackerView.AnimateMoveCardAction: {move}");
            
            float flipDuration = GameConstants.CardFlipDuration;
            float halfDuration = flipDuration / 2;

            CardView view = fromView.FindCardView(move.CardBeingMoved);
            if (view != null)
            {
                // is this a move within our view?
                if (fromView == this)
                {
                    // flip over and put back or remove
                    if (move.ToLocationController.LocationType == LocationType.TurnOrderDiscard)
                    {
                        EffectsHelper.PlayEffect("FlipTurnOrderCard", true);

                        // Rotating to 90 degrees hides the card edge-on, so the view can be
                        // swapped without a visible pop.
                        yield return (view.transform.DOLocalRotate(new Vector3(0, 90, 0), halfDuration).SetEase(Ease.InCubic)).WaitForCompletion();

                        // remove the card back and add front
                        CardView newView = CreateCardView(move.CardBeingMoved, CardViewFactory.CardViewType.SmallCardFront);
                        // Takes the old card's slot before the old view is destroyed, while its
                        // index is still valid.
                        newView.transform.SetSiblingIndex(view.transform.GetSiblingIndex());

                        RemoveCardView(view);
                        Destroy(view.gameObject);

                        // normalize the angle of the card
                        newView.transform.localRotation = Quaternion.Euler(0, -90, 0);

                        // The new view starts at -90 degrees and turns to zero, continuing the
                        // same flip direction.
                        yield return (newView.transform.DOLocalRotate(Vector3.zero, halfDuration).SetEase(Ease.OutCubic)).WaitForCompletion();
                    }
                    else if (move.ToLocationController.LocationType == LocationType.TurnOrderDeck)
                    {
                        yield return (view.transform.DOLocalRotate(new Vector3(0, 90, 0), halfDuration).SetEase(Ease.InCubic)).WaitForCompletion();

                        // remove the card front and add back
                        CardView newView = CreateCardView(move.CardBeingMoved, CardViewFactory.CardViewType.SmallCardBack);

                        // always remove the old view
                        RemoveCardView(view);
                        Destroy(view.gameObject);

                        // Runs after the old view is destroyed so it is not counted when finding
                        // the slot.
                        SetSiblingIndexForMove(move, newView.transform);

                        // normalize the angle of the card
                        newView.transform.localRotation = Quaternion.Euler(0, -90, 0);
                        
                        yield return (newView.transform.DOLocalRotate(Vector3.zero, halfDuration).SetEase(Ease.OutCubic)).WaitForCompletion();
                    }
                }
                // otherwise, we need to move between collections of views
                else
                {
                    float moveDuration = GameConstants.CardMoveDuration;

                    // create a new game object that is invisible and will control the size of the
                    // layout
                    GameObject tempObj = new GameObject("Temp " + move.CardBeingMoved.Identifier, typeof(RectTransform));
                    tempObj.transform.SetParent(CardParent);
                    // An empty RectTransform holds the card's final slot in the layout, giving a
                    // target position before the real view exists.
                    SetSiblingIndexForMove(move, tempObj.transform);
                    // Waits a frame so the layout places the temp object before its position is
                    // read.
                    yield return new WaitForEndOfFrame();
                    Vector3 targetPosition = tempObj.transform.position;

                    // determine position halfway b/t current position and where new card will end up
                    Vector3 halfwayPoint = Vector3.Lerp(view.transform.position, targetPosition, 0.5f);
                    
                    // first stage of animation, we show the front of the card moving and rotating
                    view.IgnoreLayout(true);
                    view.SetInFront(true, 2, false);
                    fromView.RemoveCardView(view);
                    view.transform.DOMove(halfwayPoint, moveDuration / 2f).SetEase(Ease.InCubic);
                    view.transform.DORotate(new Vector3(0, -90, 0), moveDuration / 2f).SetEase(Ease.InCubic);

                    // update the card count so the layout is already positioned
                    fromView.AdjustCardCount(-1);

                    // The first half only moves to the midpoint and turns edge-on at -90 degrees.
                    yield return new WaitForSeconds(moveDuration / 2f);

                    // swap the front of the card with the back
                    CardView newView = CreateCardView(move.CardBeingMoved, CardViewFactory.CardViewType.SmallCardBack);
                    SetSiblingIndexForMove(move, newView.transform);
                    newView.IgnoreLayout(true);
                    newView.SetInFront(true, 2, false);
                    // Starts at 90 degrees, edge-on from the other side, so the card back
                    // completes the flip.
                    newView.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    newView.transform.position = view.transform.position;
                    Destroy(view.gameObject);
                    newView.transform.DOMove(targetPosition, moveDuration / 2f).SetEase(Ease.OutCubic);
                    newView.transform.DORotate(Vector3.zero, moveDuration / 2f).SetEase(Ease.OutCubic);

                    yield return new WaitForSeconds(moveDuration / 2f);

                    // momentarily set the layout back to normal so the card renderers are rebuilt
                    newView.IgnoreLayout(false); // triggers rebuild of the card view
                    newView.SetInFront(false, 2, false); // triggers another rebuild

                    // remove the temp object
                    Destroy(tempObj);
                }
            }
        }

        private void SetSiblingIndexForMove(MoveCardAction move, Transform t)
        {
            // Index 0 puts the card at the end of the children, matching the reversed deck order.
            if (move.Index == 0)
            {
                t.SetAsLastSibling();
            }
            else
            {
                // set the new view at the right spot (will correspond to the spot in the deck)
                int index = 0;

                // advance through the children until we find a card that is not in the discard
                for (int idx = 0; idx < CardParent.childCount; ++idx)
                {
                    // Children that are not card views, such as the temp object, still advance the
                    // index. The result is the first slot after the leading discard cards.
                    CardView childView = CardParent.GetChild(idx).GetComponent<CardView>();
                    if (childView != null)
                        if (!childView.Card.OwnerLocationController.IsDiscard)
                            break;
                    ++index;
                }

                t.SetSiblingIndex(index);
            }
        }

        /// <summary>
        /// Bulk move cards animation.
        /// </summary>
        public IEnumerator AnimateBulkMoveCardsAction(BulkMoveCardsAction move)
        {
            // Each flip uses a quarter of CardFlipDuration: one quarter to turn edge-on, one
            // quarter back.
            float duration = GameConstants.CardFlipDuration / 2f;

            foreach (CardController card in move.CardsBeingMoved)
            {
                CardView view = FindCardView(card);
                if (view != null)
                {

                    // Only the first half of each flip is awaited, so the cards start flipping one
                    // after another.
                    yield return (view.transform.DOLocalRotate(new Vector3(0, 90, 0), duration / 2f).SetEase(Ease.InCubic)).WaitForCompletion();

                    // remove the card front and add back
                    var newView = CreateCardView(card, CardViewFactory.CardViewType.SmallCardBack);
                    newView.transform.SetSiblingIndex(view.transform.GetSiblingIndex());

                    Destroy(view.gameObject);

                    // normalize the angle of the card
                    newView.transform.localRotation = Quaternion.Euler(0, -90, 0);

                    // Not awaited; the final wait lets the last card's flip finish.
                    newView.transform.DOLocalRotate(Vector3.zero, duration / 2f).SetEase(Ease.OutCubic);
                }
            }

            // Covers the second half of the last card's flip.
            yield return new WaitForSeconds(duration / 2f);
        }

        /// <summary>
        /// Shuffle cards animation
        /// </summary>
        public IEnumerator AnimateShuffleCardsAction(ShuffleCardsAction shuffle)
        {
            float duration = GameConstants.CardMoveDuration;
            LocationController deck = shuffle.LocationWithCardsBeingShuffled;

            var views = CardParent.GetComponentsInChildren<CardView>().ToList();
            foreach (var view in views)
            {
                view.IgnoreLayout(true);
                // Only deck cards gather at the parent's centre and yoyo back out. Discard cards
                // just leave the layout.
                if (view.Card.OwnerLocationController == deck)
                    view.transform.DOLocalMove(Vector3.zero, duration).SetLoops(2, LoopType.Yoyo);

            }

            // Two yoyo loops take twice the duration.
            yield return new WaitForSeconds(duration * 2);

            // Reorders children to the same discard-then-reversed-deck layout that
            // ConfigureTurnTracker builds.
            var allCards = shuffle.GameController.TurnOrderDiscard.CardControllers.Concat(deck.CardControllers.Reverse());
            foreach (var card in allCards)
            {
                var view = FindCardView(card);
                view.IgnoreLayout(false); //triggers rebuild of the card view
                view.transform.SetAsLastSibling();
            }

        }

    }
}
