/*
 * Shows one card or one turn taker enlarged inside CardParent, lets the user flip it between front
 * and back with a two-phase rotate animation, and steps to the neighbouring item of an optional
 * context sequence. ShowCard and ShowTurnTaker both start with Clear, build the view through
 * CardViewFactory, store the side and the context function, then refresh the Next/Previous and
 * Flip buttons. Only one view and one context kind are live at a time. NextCard and PreviousCard
 * re-enter ShowCard or ShowTurnTaker with the saved context, and disabling the component clears
 * everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class FullCardPanel : MonoBehaviour
    {
        // references to Unity objects, well this means Unity Editor object/component references
        public RectTransform CardParent;

        /// <summary>
        /// Hidden by UpdateFlipButton for cards the viewer may not see, and made non-interactable
        /// while AnimateFlipCard runs.
        /// </summary>
        public Button FlipButton;

        /// <summary>
        /// Next and Previous are only toggled when both references are assigned; otherwise they are
        /// left as they are.
        /// </summary>
        public Button NextButton;

        public Button PreviousButton;

        /// <summary>
        /// Passed straight to CardViewFactory when a turn taker view is built.
        /// </summary>
        public bool HideCardLocations;

        // non-serialized properties
        public CardView FullCardView { get; private set; }

        public TurnTakerView FullTurnTakerView { get; private set; }

        // private stuff/state
        private bool _showingFront;

        /// <summary>
        /// Given the shown card, returns the sequence that Next and Previous walk through; null
        /// means no browsing. Clear sets it to null, so ShowAdjacentCard must copy it first.
        /// </summary>
        [NonSerialized]
        private Func<CardController, IEnumerable<CardController>> _contextCards;

        /// <summary>
        /// Turn-taker counterpart of _contextCards; because every show starts with Clear, at most
        /// one of the two is set.
        /// </summary>
        [NonSerialized]
        private Func<TurnTakerController, IEnumerable<TurnTakerController>> _contextTurnTakers;

        private void OnDisable()
        {
            // Destroys the shown view and drops the context functions whenever the panel is
            // deactivated, so the next show starts from an empty panel.
            Clear();
        }

        public void ShowCard(CardController card, bool showFront, Func<CardController, IEnumerable<CardController>> contextCards = null)
        {
            // Clear runs first so any previous card or turn taker view is destroyed and both
            // context functions are reset.
            Clear();
            CardViewFactory.CardViewType type = showFront ? CardViewFactory.CardViewType.FullCardFront : CardViewFactory.CardViewType.FullCardBack;
            // A front is downgraded to the back when the card's owner location does not allow
            // viewing all cards and either its existence or its ordering is not known. With no
            // owner location controller the null-conditional yields null, which is not false, so
            // the card shows as requested.
            if (showFront && card != null && card.OwnerLocationController?.AllowViewingAllCards == false && (!card.KnownExistence || !card.KnownOrdering))
            {
                Debug.Log(string.Format("Not showing unknown card: {0} {1}", card.KnownExistence, card.KnownOrdering));
                type = CardViewFactory.CardViewType.FullCardBack;
            }
            FullCardView = CreateCardView(card, type);
            _showingFront = showFront;
            _contextCards = contextCards;
            // Every graphic of the new view except those in PreventClickThrough stops being a
            // raycast target, so it no longer catches pointer events.
            foreach (var graphic in FullCardView.GetComponentsInChildren<Graphic>().Except(FullCardView.PreventClickThrough))
            {
                graphic.raycastTarget = false;
            }

            // Both refreshes read FullCardView and the context just stored, so they must come
            // after those assignments.
            UpdateNextPrevious();
            UpdateFlipButton();
        }

        public void ShowTurnTaker(TurnTakerController tt, bool showFront, Func<TurnTakerController, IEnumerable<TurnTakerController>> contextTurnTakers = null)
        {
            Clear();
            var type = showFront ? CardViewFactory.CardViewType.FullCardFront : CardViewFactory.CardViewType.FullCardBack;
            FullTurnTakerView = CreateTurnTakerView(tt, type);
            _showingFront = showFront;
            _contextTurnTakers = contextTurnTakers;
            foreach (var graphic in FullTurnTakerView.GetComponentsInChildren<Graphic>().Except(FullTurnTakerView.PreventClickThrough))
            {
                // Unlike the card case, graphics that are CardViews themselves, or whose parent
                // holds a BreachView, keep receiving raycasts.
                if (graphic.GetComponent<CardView>() == null && graphic.transform.parent.GetComponent<BreachView>() == null)
                {
                    graphic.raycastTarget = false;
                }
            }

            UpdateNextPrevious();
            UpdateFlipButton();
        }

        private void UpdateNextPrevious()
        {
            if (NextButton != null && PreviousButton != null)
            {
                var canActivateNext = false;
                var canActivatePrevious = false;
                if (_contextCards != null)
                {
                    var card = FullCardView.Card;
                    // Duplicates are removed before indexing, so the count and position match what
                    // ShowAdjacentCard walks with the same Distinct call.
                    var contextCards = _contextCards(card).Distinct();
                    var cardIndex = contextCards.IndexOf(card);
                    // IndexOf yields a nullable index; when the card is not in its context, both
                    // buttons stay hidden. Example: with context A, B, C, showing B enables both
                    // buttons, showing A enables only Next, and showing C only Previous.
                    if (cardIndex != null)
                    {
                        canActivateNext = cardIndex < (contextCards.Count() - 1);
                        canActivatePrevious = cardIndex > 0;
                    }
                }
                else if (_contextTurnTakers != null)
                {
                    var tt = FullTurnTakerView.TurnTakerController;
                    var contextTt = _contextTurnTakers(tt);
                    // The turn-taker list is used without Distinct, the same way ShowAdjacentCard
                    // uses it.
                    if (contextTt.Contains(tt))
                    {
                        canActivateNext = contextTt.IndexOf(tt) < (contextTt.Count() - 1);
                        canActivatePrevious = contextTt.IndexOf(tt) > 0;
                    }
                }

                NextButton.gameObject.SetActive(canActivateNext);
                PreviousButton.gameObject.SetActive(canActivatePrevious);
            }
        }

        private void UpdateFlipButton()
        {
            if (FlipButton != null)
            {
                // Turn takers, or an empty panel, always leave the button visible.
                var flippable = true;
                if (FullCardView != null)
                {
                    var card = FullCardView.Card;
                    if (card != null)
                    {
                        // Uses the same unknown-card test as ShowCard, so a card whose back was
                        // forced cannot be flipped to reveal its front.
                        if (card.OwnerLocationController?.AllowViewingAllCards == false
                            && (!card.KnownOrdering || !card.KnownExistence))
                        {
                            flippable = false;
                        }
                    }
                }
                FlipButton.gameObject.SetActive(flippable);
            }
        }

        private CardView CreateCardView(CardController card, CardViewFactory.CardViewType type)
        {
            return CardViewFactory.CreateCardView(card, type, CardParent);
        }

        private TurnTakerView CreateTurnTakerView(TurnTakerController tt, CardViewFactory.CardViewType type)
        {
            return CardViewFactory.CreateTurnTakerView(tt, type, CardParent, HideCardLocations);
        }

        #region buttons

        public void Clear()
        {
            if (FullCardView != null)
            {
                // Unity's Destroy takes effect later in the frame, so the view is first detached
                // from CardParent to remove it from the hierarchy immediately.
                FullCardView.transform.SetParent(null);
                Destroy(FullCardView.gameObject);
                FullCardView = null;
            }

            if (FullTurnTakerView != null)
            {
                FullTurnTakerView.transform.SetParent(null);
                Destroy(FullTurnTakerView.gameObject);
                FullTurnTakerView = null;
            }

            // Both context functions are dropped, so a caller that wants to keep browsing must
            // save its function before calling Clear.
            _contextCards = null;
            _contextTurnTakers = null;
        }

        public void FlipCard()
        {
            // There is nothing to flip when no view is shown; otherwise the flip runs as a
            // coroutine on this component.
            if (FullCardView != null || FullTurnTakerView != null)
            {
                StartCoroutine(AnimateFlipCard());
            }
        }

        private IEnumerator AnimateFlipCard()
        {
            // disable interactivity
            FlipButton.interactable = false;

            // The flip has two equal halves: for a duration D each phase lasts D/2, with the old
            // view turning away during the first half and the new view turning in during the
            // second.
            var duration = GameConstants.CardFlipDuration;
            var halfDuration = duration / 2f;
            var dimmerMaxAlpha = 0.5f;
            var outPaneScale = 0.9f;

            // create new card display, hide it, saving the old one for later
            var newCardType = _showingFront ? CardViewFactory.CardViewType.FullCardBack : CardViewFactory.CardViewType.FullCardFront;
            BaseView oldView;
            BaseView newView;
            // The new view is built for the opposite side right away and replaces the reference in
            // FullCardView or FullTurnTakerView, while oldView keeps the outgoing one until it is
            // destroyed halfway.
            if (FullCardView != null)
            {
                oldView = FullCardView;
                FullCardView = CreateCardView(FullCardView.Card, newCardType);
                newView = FullCardView;
            }
            else
            {
                oldView = FullTurnTakerView;
                FullTurnTakerView = CreateTurnTakerView(FullTurnTakerView.TurnTakerController, newCardType);
                newView = FullTurnTakerView;
            }
            // Toggled before the animation starts, so it already names the side of the view just
            // built.
            _showingFront = !_showingFront;

            // Kept inactive during the first half so only the old view is seen.
            newView.gameObject.SetActive(false);

            // save some values for later
            var outPaneRotation = new Vector3(0f, 180f, 0f);
            // Both views are rotated by this same -90 degrees about Y in the first half: the old
            // one goes from 0 to -90 and the new one from 180 to 90, so both are edge-on when they
            // are swapped.
            var inPaneRotation = new Vector3(0f, -90f, 0f);
            var startScale = 1f;

            // set initial state
            newView.transform.rotation = Quaternion.Euler(outPaneRotation);
            // The new view starts half-dimmed (alpha 0.5) and the old one undimmed, so brightness
            // falls as the old face turns away and rises as the new one turns in.
            newView.DimmerImage.color = new Color(0f, 0f, 0f, dimmerMaxAlpha);

            oldView.DimmerImage.color = new Color(0f, 0f, 0f, 0f);

            // animate pull out pane
            oldView.BeforeFlip();
            newView.BeforeFlip();
            var easeMode = Ease.Linear;
            oldView.transform.DOBlendableRotateBy(inPaneRotation, halfDuration).SetEase(easeMode);
            oldView.transform.DOScale(startScale * outPaneScale, halfDuration).SetEase(easeMode);

            // animate push in pane
            newView.transform.DOBlendableRotateBy(inPaneRotation, halfDuration).SetEase(easeMode);
            // Both views shrink to 0.9 of full size over the first half; the second half grows the
            // new one back to 1.
            newView.transform.DOScale(outPaneScale, halfDuration).SetEase(easeMode);

            // animate add/remove dimmer
            oldView.DimmerImage.DOFade(dimmerMaxAlpha, halfDuration).SetEase(easeMode);

            // wait half flip time, remove old card and show new card
            yield return new WaitForSeconds(halfDuration);

            // At the midpoint the new view is shown and the old one is hidden and destroyed, while
            // both are edge-on so the swap is not seen.
            newView.gameObject.SetActive(true);

            oldView.gameObject.SetActive(false);
            Destroy(oldView.gameObject);

            // animate push in pane
            easeMode = Ease.Linear;
            var endScale = 1f;
            // The new view turns from 90 back to zero rotation while its dimmer fades out and it
            // regains full scale.
            newView.transform.DORotate(Vector3.zero, halfDuration).SetEase(easeMode);
            newView.DimmerImage.DOFade(0, halfDuration).SetEase(easeMode);
            newView.transform.DOScale(endScale, halfDuration).SetEase(easeMode);

            // final half flip
            yield return new WaitForSeconds(halfDuration);

            // AfterFlip runs once the second half has elapsed, after which the flip button becomes
            // interactive again.
            newView.AfterFlip();

            // reenable interactivity
            FlipButton.interactable = true;
        }

        public void NextCard()
        {
            ShowAdjacentCard(1);
        }

        public void PreviousCard()
        {
            ShowAdjacentCard(-1);
        }

        private void ShowAdjacentCard(int offset)
        {
            if (_contextCards != null)
            {
                var card = FullCardView.Card;
                var contextCards = _contextCards(card).Distinct();
                if (contextCards.Contains(card))
                {
                    // The index is not bounds-checked here; UpdateNextPrevious hides whichever
                    // button would step past the first or last item. Example: with context A, B, C
                    // showing B, an offset of -1 shows A.
                    var contextCardIndex = contextCards.IndexOf(card) + offset;
                    var nextCard = contextCards.ElementAt(contextCardIndex.Value);
                    // The context function is copied because Clear nulls it, and ShowCard then
                    // stores it again for the new card on the same side.
                    var saveContextCards = _contextCards;
                    Clear();
                    ShowCard(nextCard, _showingFront, saveContextCards);
                }
            }
            else if (_contextTurnTakers != null)
            {
                var tt = FullTurnTakerView.TurnTakerController;
                var contextTt = _contextTurnTakers(tt);
                if (contextTt.Contains(tt))
                {
                    var contextTtIndex = contextTt.IndexOf(tt) + offset;
                    // Same stepping for turn takers, without Distinct.
                    var nextTt = contextTt.ElementAt(contextTtIndex.Value);
                    var saveContextTt = _contextTurnTakers;
                    Clear();
                    ShowTurnTaker(nextTt, _showingFront, saveContextTt);
                }
            }
        }

        #endregion
    }
}
