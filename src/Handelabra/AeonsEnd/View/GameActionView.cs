/*
 * Base behaviour for the per-action views: each subclass reports whether it handles the before and
 * after hooks and yields coroutines that run around a game action, while the defaults report false
 * and only yield one frame. It also holds three card-movement coroutines shared by subclasses.
 * Each one hides the swap between source and destination card views behind a tween, and keeps the
 * locations' displayed counts in step by lowering the source's and raising the destination's. They
 * read GameViewController, which must be assigned before any of them run.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class GameActionView : MonoBehaviour
    {
        /// <summary>
        /// NonSerialized keeps Unity from saving this or showing it in the inspector; the factory
        /// assigns it each time it hands out this view, and the card lookups below depend on it.
        /// </summary>
        [System.NonSerialized]
        public GameViewController GameViewController;
        /// <summary>
        /// Flag and coroutine are paired: a subclass that overrides WillPerformAction also
        /// overrides this to return true.
        /// </summary>
        public virtual bool ImplementsWillPerformAction => false;
        public virtual IEnumerator WillPerformAction(GameAction action)
        {
            yield return null;
        }

        public virtual bool ImplementsDidPerformAction => false;
        public virtual IEnumerator DidPerformAction(GameAction action)
        {
            yield return null;
        }

        /// <summary>
        /// Moves a card into a grid location in two halves of CardMoveDuration. The existing view
        /// travels to the midpoint, then a fresh small front view in the destination replaces it
        /// and finishes the trip. When the source is a deck, the card also turns edge-on in the
        /// first half and back in the second, so the swap happens while the card is side-on.
        /// </summary>
        protected IEnumerator AnimateMovingCardToGrid(CardController card, LocationView fromView, LocationView toView)
        {
            float moveDuration = GameConstants.CardMoveDuration;
            Debug.Log("Moving card: " + card.Identifier);

            // If the source has no view for the card, one is created in the source so there is
            // something to fly from; this requires fromView to be non-null.
            CardView view = GameViewController.FindCardView(card);
            if(view == null)
            {
                Debug.Log("Could not find card view, creating it: " + card.Identifier);
                view = fromView.CreateCardView(card, fromView.CardViewType);
            }
            // Only a deck source flips, and a null Location counts as not a deck.
            bool flip = fromView.Location?.IsDeck ?? false;

            // An empty RectTransform is dropped into the destination's card parent, and the
            // coroutine waits for the end of the frame so the layout has placed it. Its position
            // becomes the landing spot, and it is destroyed once the card lands.
            GameObject tempObj = new GameObject("Temp " + card.Identifier);
            tempObj.AddComponent<RectTransform>();
            tempObj.transform.SetParent(toView.CardParent);
            yield return new WaitForEndOfFrame();

            Vector3 targetPosition = tempObj.transform.position;
            // Midpoint between the current and landing positions: for example, (0,0,0) and
            // (100,40,0) give (50,20,0).
            Vector3 halfwayPosition = Vector3.Lerp(view.transform.position, targetPosition, 0.5f);

            // Layout and front ordering are overridden for the flight and restored on the new view
            // once it lands.
            view.IgnoreLayout(true);
            view.SetInFront(true);

            view.transform.DOMove(halfwayPosition, moveDuration/2).SetEase(Ease.InQuad);
            if(flip)
                view.transform.DORotate(new Vector3(0, -90, 0), moveDuration/2, RotateMode.Fast).SetEase(Ease.InQuad);

            // The source count drops as the card leaves, while the destination count rises only
            // after landing.
            fromView.AdjustCardCount(-1);

            yield return new WaitForSeconds(moveDuration/2);

            CardView newView = toView.CreateCardView(card, CardViewFactory.CardViewType.SmallCardFront);
            newView.IgnoreLayout(true);
            newView.SetInFront(true);

            // The old view ends at -90 degrees and the new one starts at +90, so both are edge-on
            // at the swap, and rotating to zero brings the new view face-on.
            if (flip)
                newView.transform.localRotation = Quaternion.Euler(0, 90, 0);

            // The new view takes over at the old view's current spot, which is the halfway point
            // if its tween finished on time.
            newView.transform.position = view.transform.position;

            GameObject.Destroy(view.gameObject);

            newView.transform.DOMove(targetPosition, moveDuration / 2).SetEase(Ease.OutQuad);

            if(flip)
                newView.transform.DORotate(Vector3.zero, moveDuration / 2, RotateMode.Fast).SetEase(Ease.OutQuad);

            yield return new WaitForSeconds(moveDuration/2);

            newView.IgnoreLayout(false);
            newView.SetInFront(false);

            GameObject.Destroy(tempObj);
            toView.AdjustCardCount(1);
        }

        /// <summary>
        /// Moves a card onto a deck-like location. If a view is found in either location, it flies
        /// there in two halves like the grid move, scaling toward the destination's CardScale and
        /// flipping unless the source is a deck. If there is no view and the source is a creature,
        /// a view is created directly at the bottom of the destination; otherwise only a warning is
        /// logged. from and to are read without null checks, so both must be given.
        /// </summary>
        protected IEnumerator AnimateMovingCardToDeck(CardController card, LocationController from, LocationController to, LocationView fromView, LocationView toView)
        {
            CardView view = fromView?.FindCardView(card) ?? toView?.FindCardView(card);
            if (view != null)
            {
                // In cases where the card has been destroyed to the devoured pile, play a special animation
                bool isDevoured = to.Identifier == "DevouredPile";
                // Don't play the effect in this case because we'll play it later
                if(!isDevoured)
                    EffectsHelper.PlayEffect("DiscardCard", true, 1, 0, 1);

                float duration = GameConstants.CardMoveDuration;
                view.IgnoreLayout(true);
                view.SetInFront(true);

                // If we're getting devoured, take the extra time to do the effect
                if (isDevoured)
                {
                    // A devoured card first grows to 1.3x, and the coroutine waits for that tween
                    // to finish.
                    yield return view.transform.DOScale(1.3f, GameConstants.CardZoomDuration).WaitForCompletion();

                    AudioController.Play("PrinceOfGluttonsBite");

                    // The card takes two bites, each a punch lasting a quarter of chompDuration
                    // followed by a wait of half of it, with mask 0 and then mask 1 enabled. For
                    // example, a chompDuration of 1 second adds 1 second before the move begins.
                    float chompDuration = GameConstants.GetAnimationDuration(1);
                    view.transform.DOPunchPosition((Vector3.up * 10) + (Vector3.left * 10), chompDuration/4, 10, 1);
                    view.EnableMask(0, true);

                    yield return new WaitForSeconds(chompDuration / 2);
                    AudioController.Play("PrinceOfGluttonsBite");

                    view.transform.DOPunchPosition((Vector3.down * 10) + (Vector3.right * 10), chompDuration/4, 10, 1);
                    view.EnableMask(1, true);

                    yield return new WaitForSeconds(chompDuration / 2);
                }


                // fromView may be null, so the source count is only adjusted when it exists.
                fromView?.AdjustCardCount(-1);

                // Unlike the grid move, the card flips here unless it already comes from a deck.
                bool flip = from.Location.LocationType != LocationType.Deck;

                // The card aims at the destination's card parent when it has one, otherwise at the
                // view itself.
                Transform target = toView.transform;

                if(toView.CardParent != null)
                {
                    target = toView.CardParent.transform;
                }

                Vector3 halfwayPosition = Vector3.Lerp(view.transform.position, target.position, 0.5f);
                // Scale midpoint toward the destination's CardScale: for example, a current scale
                // of 1 and a CardScale of 0.5 give 0.75.
                Vector3 halfwayScale = Vector3.Lerp(view.transform.localScale, toView.CardScale * Vector3.one, 0.5f);
                view.transform.DOMove(halfwayPosition, duration/2).SetEase(Ease.InQuad);
                if (flip)
                    view.transform.DORotate(new Vector3(0, -90, 0), duration / 2, RotateMode.Fast).SetEase(Ease.InQuad);
                view.transform.DOScale(halfwayScale, duration/2).SetEase(Ease.InQuad);

                yield return new WaitForSeconds(duration / 2);

                CardView newView = toView.CreateCardView(card, toView.CardViewType);
                // Enabling both masks keeps a devoured card looking bitten after the swap.
                if(isDevoured)
                {
                    newView.EnableMask(0, true);
                    newView.EnableMask(1, true);
                }

                if(flip)
                    newView.transform.localRotation = Quaternion.Euler(0, 90, 0);

                // The new view gets the halfway position and scale only after the frame ends, and
                // then carries the card through the second half.
                yield return new WaitForEndOfFrame();
                newView.IgnoreLayout(true);
                newView.SetInFront(true);

                newView.transform.position = halfwayPosition;
                newView.transform.localScale = halfwayScale;

                // The old view is removed from the source's records before its object is
                // destroyed.
                fromView?.RemoveCardView(view);
                GameObject.Destroy(view.gameObject);

                newView.transform.DOMove(target.position, duration/2).SetEase(Ease.OutQuad);
                if (flip)
                    newView.transform.DORotate(Vector3.zero, duration / 2, RotateMode.Fast).SetEase(Ease.OutQuad);
                newView.transform.DOScale(toView.CardScale * Vector3.one, duration / 2).SetEase(Ease.OutQuad);

                yield return new WaitForSeconds(duration / 2);
                toView.AdjustCardCount(1);
                newView.IgnoreLayout(false);
                newView.SetInFront(false);

                // In the event that we're destroying deck cards, clean up the view so we only have the top card
                if (toView.ShowTopCard
                    && toView.CardParent.childCount > 1)
                {
                    CardController topCard = to.TopCard;
                    // Destroy takes effect after the current frame, so childCount and the child
                    // indices stay stable during the loop; every child whose card is not the
                    // location's top card is removed.
                    for (int i = 0; i < toView.CardParent.childCount; i++)
                    {
                        var cv = toView.CardParent.GetChild(i).GetComponent<CardView>();
                        if (cv.Card != topCard)
                        {
                            Debug.Log("Removing view for non-top card: " + cv.name, cv);
                            GameObject.Destroy(cv.gameObject);
                        }
                    }
                }
            }
            else if (from.Location.LocationType == LocationType.Creature)
            {
                // A creature source has no view to animate, so the card appears directly at
                // sibling index 0 and the count rises without animation.
                view = toView.CreateCardView(card, toView.CardViewType);
                view.transform.SetSiblingIndex(0);
                toView.AdjustCardCount(1);
            }
            else
            {
                Debug.LogWarning("AnimateMovingCardToDeck could not find card view for " + card.Identifier + "!", fromView);
            }
        }

        /// <summary>
        /// Shrinks a card's view toward the discard location while moving it there, and destroys
        /// the view when the tween completes. With waitForAnimation false the coroutine does not
        /// wait, so the destination count rises before the card arrives. With no destination view,
        /// the card view is destroyed at once; with no card view, only a warning is logged.
        /// </summary>
        protected IEnumerator AnimateMovingCardToDiscard(CardController card, LocationController from, LocationController to, LocationView fromView, LocationView toView, bool waitForAnimation)
        {
            Debug.Log("AnimateMovingCardToDiscard: Discarding " + card.Identifier);
            CardView view = fromView?.FindCardView(card) ?? toView?.FindCardView(card);
            if (view != null)
            {
                // This stays true only when there is no destination to fly to, in which case the
                // view is destroyed at the end.
                bool destroyAfter = true;

                if (toView != null)
                {
                    Debug.Log("Moving card to trash!", view);
                    float animationDuration = GameConstants.CardMoveDuration;
                    view.IgnoreLayout(true);
                    view.SetInFront(true);

                    Transform target = toView.transform;
                    if(toView.CardParent != null)
                    {
                        target = toView.CardParent.transform;
                    }

                    // A card leaving a breach plays an extra effect before the discard effect.
                    if (from.IsBreach)
                    {
                        EffectsHelper.PlayEffect("UnprepSpell");
                    }

                    EffectsHelper.PlayEffect("DiscardCard");
                    // A nemesis minion leaving the play area plays a third effect; the
                    // IsNemesisCard check guards the cast.
                    if (card.IsNemesisCard && (card as NemesisCardController).IsMinion && from.IsPlayArea)
                    {
                        EffectsHelper.PlayEffect("DiscardMinion");
                    }

                    // If we're taking the top card off of a deck, make a temp view for the next card under it
                    if (from.IsDeck && fromView?.ShowTopCard == true)
                    {
                        // TopCard is now the card beneath the one leaving; it is shown back-side
                        // up so the deck keeps a visible top while the discarded card flies away.
                        CardController next = from.TopCard;
                        if (next != null)
                        {
                            fromView.CreateCardView(next, CardViewFactory.CardViewType.SmallCardBack);
                        }
                    }

                    // Remove this view from the location view's stuff
                    fromView?.AdjustCardCount(-1);
                    // The tween's completion callback removes and destroys the view, so the
                    // cleanup at the end of the method must skip it.
                    destroyAfter = false;
                    // Scale and move run together over the same duration, so the card shrinks to
                    // almost nothing as it reaches the target.
                    view.transform.DOScale(0.01f, animationDuration);
                    view.transform.DOMove(target.position, animationDuration).OnComplete(() =>
                    {
                        fromView?.RemoveCardView(view);
                        GameObject.Destroy(view.gameObject);
                    });

                    if(waitForAnimation)
                        yield return new WaitForSeconds(animationDuration);
                    toView.AdjustCardCount(1);
                }
                else
                {
                    Debug.LogWarning("AnimateMovingCardToDiscard could not find discard location view!");
                }

                if(destroyAfter && view != null && view.gameObject != null)
                {
                    fromView?.RemoveCardView(view);
                    GameObject.Destroy(view.gameObject);
                }
            }
            else
            {
                Debug.LogWarning("AnimateMovingCardToDiscard could not find card view!");
            }
        }
    }
}
