/*
 * Shows the cards of one game location as card views under CardParent, and handles dragging cards
 * onto it. Configure binds a LocationController and rebuilds the views. It also sets a context
 * function that card views use to browse neighbouring cards in the full card panel. Pointer enter
 * and exit swap between two highlight indices while an acceptable card is dragged, and OnDrop
 * reparents the card view before the drop outcome runs. Subclasses change the drop rule, the drop
 * outcome, the view type per card and an extra highlighted view through the virtual hooks.
 * AnimateDestroyCard picks a removal animation according to the kind of location.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Handelabra.AeonsEnd.View
{
    public class LocationView : BaseView, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public TextMeshProUGUI CardCountLabel;
        public bool ShowTopCard;
        /// <summary>
        /// Configure checks ShowTopCard before ShowAllCards. When both are false it still clears
        /// CardParent but creates no card views.
        /// </summary>
        public bool ShowAllCards;
        public Transform CardParent;
        public CardViewFactory.CardViewType CardViewType;
        public FullCardPanel FullCardPanel;
        public LocationInspectorView InspectorPanel;

        /// <summary>
        /// These two flags shape both the shown cards and the default context function. Sorting by
        /// Title runs before reversing, so setting both gives reverse alphabetical order.
        /// </summary>
        public bool OrderAlphabetically;
        public bool ReverseOrder;
        public InspectorAnchor InspectorAlignment;
        public bool InspectorReverseOrder;

        public bool ClickCardsForInspectorPanel;

        public bool ShowOwner;

        /// <summary>
        /// Uniform local scale given to each card view as it is created; 1 keeps the prefab size.
        /// </summary>
        public float CardScale = 1f;

        [NonSerialized]
        private LocationController _location;
        [NonSerialized]
        private Func<CardController, IEnumerable<CardController>> _contextCards;

        /// <summary>
        /// Highlight indices passed to SetHighlighted. CanDrop marks a valid target and DragOver
        /// marks the target under the pointer; OnPointerEnter and OnPointerExit turn one on and the
        /// other off.
        /// </summary>
        public const int CanDropHighlightIndex = 0;
        public const int DragOverHighlightIndex = 1;

        public LocationController Location
        {
            get
            {
                return _location;
            }
        }

        /// <summary>
        /// The label shows the count as it stands now, and later changes go through
        /// AdjustCardCount. If CardParent is unset, only _location and the label change, and
        /// _contextCards keeps its earlier value.
        /// </summary>
        public virtual void Configure(LocationController location, Func<CardController, IEnumerable<CardController>> contextCards = null)
        {
            _location = location;

            if (CardCountLabel != null)
            {
                CardCountLabel.text = location.NumberOfCards.ToString();
            }

            if (CardParent != null)
            {
                // Clean out existing card views
                CardParent.DestroyAllChildren();

                // Figure out what context we're in
                if (contextCards == null)
                {
                    // The default context is the card's own owner location's cards under this
                    // view's ordering flags, or null when the card or its owner location is null.
                    // It is evaluated each time it is called, so it reflects the location's
                    // contents at that moment.
                    contextCards = delegate (CardController card)
                    {
                        IEnumerable<CardController> context = card?.OwnerLocationController?.CardControllers;

                        if (context != null)
                        {
                            if (OrderAlphabetically)
                            {
                                context = context.OrderBy(c => c.Title);
                            }
                            if (ReverseOrder)
                            {
                                context = context.Reverse();
                            }
                        }
                        return context;
                    };
                }
                _contextCards = contextCards;

                // Add new CardViews based on flags provided
                if (ShowTopCard)
                {
                    // TopCard can be null for an empty location; CreateCardView then returns null
                    // and nothing is added.
                    CreateCardView(location.TopCard, CardViewType, contextCards);
                }
                else if (ShowAllCards)
                {
                    IEnumerable<CardController> cards = location.CardControllers;
                    if (OrderAlphabetically)
                    {
                        cards = cards.OrderBy(c => c.Title);
                    }
                    if (ReverseOrder)
                    {
                        cards = cards.Reverse();
                    }

                    foreach (CardController card in cards)
                    {
                        // A spell card owned by a different breach is skipped here. A spell with
                        // no owner breach, or one owned by this location, still gets a view.
                        if (card is SpellPlayerCardController spellCard && spellCard.OwnerBreachController != null && spellCard.OwnerBreachController != _location)
                        {
                            UnityEngine.Debug.Log("Not adding spell card view here! " + _location.Identifier);
                        }
                        else
                        {
                            CreateCardView(card, CardViewType, contextCards);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks CardViewFactory for a view of the type chosen by GetActualCardViewType and moves it
        /// under CardParent through AddCardView. It returns null for a null card. Passing a context
        /// also makes it the default for later calls on this view.
        /// </summary>
        public virtual CardView CreateCardView(CardController card, CardViewFactory.CardViewType viewType, Func<CardController, IEnumerable<CardController>> contextCards = null)
        {
            CardView cardView = null;

            if (card != null)
            {
                var actualViewType = GetActualCardViewType(card, viewType);
                cardView = CardViewFactory.CreateCardView(card, actualViewType, null);
                cardView.ShowOwnerIndicator(ShowOwner);

                // If no context is provided, inherit from parent
                if (contextCards == null)
                {
                    contextCards = _contextCards;
                }
                else
                {
                    _contextCards = contextCards;
                }

                // If we have a FullCardPanel, setup the view to show the full card panel
                if (FullCardPanel != null)
                {
                    // Without a FullCardPanel the card view gets no full-card setup, and the
                    // context is not handed to it.
                    cardView.SetupShowFull(FullCardPanel, contextCards);
                }
                AddCardView(cardView);
                // Scale is set after reparenting because SetParent keeps world scale by default;
                // this makes the final size CardScale relative to CardParent.
                cardView.transform.localScale = Vector3.one * CardScale;

                // Only a location whose Identifier is exactly "DevouredPile" turns on masks 0 and
                // 1 for its card views.
                if (Location?.Identifier == "DevouredPile")
                {
                    cardView.EnableMask(0, true);
                    cardView.EnableMask(1, true);
                }
            }
            return cardView;
        }

        /// <summary>
        /// The card view is first removed from whichever LocationView holds it, so that view's
        /// RemoveCardView (including subclass cleanup) runs there. Only then is it parented here
        /// and its interactions and tooltip refreshed for this location.
        /// </summary>
        public virtual void AddCardView(CardView cardView)
        {
            LocationView otherView = cardView.FindLocationView();
            if (otherView != null)
            {
                otherView.RemoveCardView(cardView);
            }

            cardView.transform.SetParent(CardParent);
            cardView.UpdateInteractions();
            cardView.UpdateToolTipLocation(Location);
        }

        /// <summary>
        /// This only unparents the view; it never destroys it, so callers such as
        /// AnimateDestroyCard destroy the GameObject themselves. A null view is ignored.
        /// </summary>
        public virtual void RemoveCardView(CardView cardView)
        {
            if (cardView != null)
            {
                cardView.transform.SetParent(null);
            }
        }

        public CardView FindCardView(CardController card)
        {
            CardView view = null;
            if (CardParent != null)
            {
                // GetComponentsInChildren searches all active descendants, not only direct
                // children. The first view whose Card matches is returned, or null.
                view = CardParent.GetComponentsInChildren<CardView>().Where(v => v.Card == card).FirstOrDefault();
            }
            return view;
        }

        /// <summary>
        /// The shown count changes relative to the label's current text rather than by re-reading
        /// the location. Nothing happens when there is no label.
        /// </summary>
        public void AdjustCardCount(int adjustment)
        {
            if (CardCountLabel != null)
            {
                CardCountLabel.AdjustNumber(adjustment);
            }
        }

        //Handles the play card - only triggers when a card is dropped in area
        public void OnDrop(PointerEventData data)
        {
            // The drop counts only while the dragged object is a CardView still reporting
            // IsBeingDragged and this view accepts it. Reparenting comes before
            // HandleDroppedCardView, so the handler sees the view already here; without CardParent
            // the handler still runs.
            UnityEngine.Debug.Log("LocationView.OnDrop: " + name, this);

            CardView droppedCardView = GetDroppedCardView(data);
            if (droppedCardView?.IsBeingDragged() == true && AcceptsDroppedCardView(droppedCardView))
            {
                UnityEngine.Debug.Log("Card view dropped: " + droppedCardView.Card.Identifier, droppedCardView);
                if (CardParent != null)
                {
                    UnityEngine.Debug.Log("Reparenting it to " + CardParent.name, CardParent);
                    AddCardView(droppedCardView);
                }
                else
                {
                    UnityEngine.Debug.Log("No card parent available.");
                }
                HandleDroppedCardView(droppedCardView);
                SetHighlighted(false);
            }
        }

        /// <summary>
        /// Any alternate view returned by the subclass hook gets the same highlight swap as this
        /// one.
        /// </summary>
        public void OnPointerEnter(PointerEventData data)
        {
            CardView droppedCardView = GetDroppedCardView(data);
            if (droppedCardView?.IsBeingDragged() == true && AcceptsDroppedCardView(droppedCardView))
            {
                SetHighlighted(true, DragOverHighlightIndex);
                SetHighlighted(false, CanDropHighlightIndex);

                LocationView alternateView = GetAlternateHighlightedLocationView(droppedCardView);
                if (alternateView != null)
                {
                    alternateView.SetHighlighted(true, DragOverHighlightIndex);
                    alternateView.SetHighlighted(false, CanDropHighlightIndex);
                }
            }
        }

        public void OnPointerExit(PointerEventData data)
        {
            CardView droppedCardView = GetDroppedCardView(data);
            if (droppedCardView?.IsBeingDragged() == true && AcceptsDroppedCardView(droppedCardView))
            {
                SetHighlighted(false, DragOverHighlightIndex);
                SetHighlighted(true, CanDropHighlightIndex);

                LocationView alternateView = GetAlternateHighlightedLocationView(droppedCardView);
                if (alternateView != null)
                {
                    alternateView.SetHighlighted(false, DragOverHighlightIndex);
                    alternateView.SetHighlighted(true, CanDropHighlightIndex);
                }
            }
        }

        /// <summary>
        /// Returns the CardView on the dragged object, or null when nothing is dragged or the
        /// dragged object carries no card view.
        /// </summary>
        private CardView GetDroppedCardView(PointerEventData data)
        {
            CardView view = null;
            if (data != null && data.pointerDrag != null)
            {
                view = data.pointerDrag.GetComponent<CardView>();
            }
            return view;
        }

        /// <summary>
        /// Only a PlayerCardView whose CanGainCard for this location is true is accepted; other
        /// card views and null are refused.
        /// </summary>
        public virtual bool AcceptsDroppedCardView(CardView cardView)
        {
            return (cardView as PlayerCardView)?.CanGainCard(Location) == true;
        }

        /// <summary>
        /// This base view names no second view to highlight.
        /// </summary>
        public virtual LocationView GetAlternateHighlightedLocationView(CardView cardView)
        {
            return null;
        }

        /// <summary>
        /// This location is passed to the player card view's ProceedWithSupplyPile; other card
        /// views are ignored.
        /// </summary>
        protected virtual void HandleDroppedCardView(CardView cardView)
        {
            if (cardView is PlayerCardView playerView)
            {
                playerView.ProceedWithSupplyPile(Location);
            }
        }

        /// <summary>
        /// The panel is activated before Configure(this) runs. Nothing happens without an
        /// InspectorPanel.
        /// </summary>
        public void ShowInspectorPanel()
        {
            UnityEngine.Debug.Log("ShowInspectorPanel");
            if (InspectorPanel != null)
            {
                InspectorPanel.gameObject.SetActive(true);
                InspectorPanel.Configure(this);
            }
        }

        /// <summary>
        /// The requested type is returned unchanged; subclasses can pick a different type for each
        /// card.
        /// </summary>
        protected virtual CardViewFactory.CardViewType GetActualCardViewType(CardController card, CardViewFactory.CardViewType viewType)
        {
            return viewType;
        }

        /// <summary>
        /// The branch depends on where the card is. Reveal area, hand, play area and breach views
        /// play the effect and the view's own destroy animation, then unparent and destroy it. Deck
        /// views use AnimateDestroyFullCard. Every other location removes the view at once without
        /// animation. The view is checked again after yielding because a destroyed Unity object
        /// compares equal to null.
        /// </summary>
        public IEnumerator AnimateDestroyCard(CardView view)
        {
            // Some locations are just to be discarded immediately
            if (this is RevealAreaView || Location?.IsHand == true || Location?.IsPlayArea == true || Location?.IsBreach == true)
            {
                EffectsHelper.PlayEffect("DestroyPlayerCard");
                yield return StartCoroutine(view.AnimateDestroyCard());
                if (view != null)
                {
                    RemoveCardView(view);
                    Destroy(view.gameObject);
                }
            }
            else if (view != null && Location?.IsDeck == true)
            {
                yield return StartCoroutine(AnimateDestroyFullCard(view));
            }
            else if (view != null)
            {
                RemoveCardView(view);
                Destroy(view.gameObject);
            }
        }

        /// <summary>
        /// With duration D, the small card moves toward (0,0,-200) over D/2 and turns edge-on (-90°
        /// about Y) in D/4. At D/4 a full-front view replaces it at 90° and turns to face front
        /// over D/2 while growing from 0.18 to 0.8. For D = 1 s, the swap happens at 0.25 s and the
        /// full card faces front at 0.75 s, followed by the pause and the destroy animation.
        /// </summary>
        public IEnumerator AnimateDestroyFullCard(CardView view)
        {
            float duration = GameConstants.ShowFullCardDuration;
            float halfDuration = duration / 2f;
            float quarterDuration = halfDuration / 2f;
            Vector3 targetPosition = new Vector3(0f, 0f, -200f);

            // Enhance visibility during animation
            view.TargetZValue = targetPosition.z;
            view.SetInFront(true, GameConstants.FullCardAnimationSortingOrder);

            // Start the first half of the card animation: Show front of card
            view.transform.DOMove(targetPosition, halfDuration).SetEase(Ease.InCubic);
            view.transform.DOLocalRotate(new Vector3(0f, -90f, 0f), quarterDuration).SetEase(Ease.InCubic);
            yield return new WaitForSeconds(quarterDuration);

            // Spawn full card view
            CardView fullView = CreateCardView(view.Card, CardViewFactory.CardViewType.FullCardFront);
            fullView.TargetZValue = targetPosition.z;
            fullView.IgnoreLayout(true);

            fullView.transform.position = view.transform.position * 1.05f; // Push it forward to get its shadow a better position
            fullView.transform.localScale = Vector3.one * 0.18f;
            fullView.transform.localRotation = Quaternion.Euler(0, 90f, 0);
            fullView.SetInFront(true, GameConstants.FullCardAnimationSortingOrder);
            Destroy(view.gameObject); // Destroy the other card at half time so the transition is smoother

            // Show front of full card
            fullView.transform.DOScale(0.8f, halfDuration);
            fullView.transform.DOMove(targetPosition, halfDuration).SetEase(Ease.OutCubic);
            // Waiting on the rotation ends this phase; the move and the scale run for the same
            // length, so all three finish together.
            yield return fullView.transform.DOLocalRotate(new Vector3(0, 0, 0f), halfDuration).SetEase(Ease.OutCubic).WaitForCompletion();

            // Pause to show full card
            yield return new WaitForSeconds(GameConstants.DestroyFullCardPauseDuration);

            // Destroy fullView
            EffectsHelper.PlayEffect("DestroyPlayerCard");
            yield return StartCoroutine(fullView.AnimateDestroyCard());

            yield return null;

            Destroy(fullView.gameObject);
        }

        /// <summary>
        /// A click that activates nothing opens the inspector panel when one is assigned, and does
        /// nothing otherwise.
        /// </summary>
        public void CardViewClickedWithoutActivation(CardView cardView)
        {
            if (InspectorPanel != null)
            {
                ShowInspectorPanel();
            }
        }

        public enum InspectorAnchor { None, Left, Middle, Right, Center }
    }
}
