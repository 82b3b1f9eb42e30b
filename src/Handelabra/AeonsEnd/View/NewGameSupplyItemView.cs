/*
 * Shows one slot of a new-game supply: a type label, a background sprite picked by card type, an
 * optional small card front, a cost restriction label and a purchase indicator. Configure stores
 * the click handler that HandleClick later calls, so it must run before any click. On mobile a tap
 * is held back for the double-click interval, and a second tap inside it cancels the pending
 * click. A press held a second or longer is dropped, using the time OnPointerDown records.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class NewGameSupplyItemView : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Seconds during which a second mobile tap cancels the pending click instead of firing it.
        /// </summary>
        private const float DOUBLE_CLICK_INTERVAL = 0.35f;
        /// <summary>
        /// Seconds from OnPointerDown to the delayed HandleClick at or past which a mobile press is
        /// treated as a long press and ignored.
        /// </summary>
        private const float LONGPRESS_DURATION = 1f;

        public TextMeshProUGUI UnselectedLabel;
        public ShowFullCard ShowFullCard;
        public Transform CardParent;
        public Image BackgroundImage;
        public SpriteAtlas BackgroundSpriteAtlas;
        public Image CurrentSlotImage;
        public PlayerCardType PlayerCardType { get; private set; }
        public CardController Card { get; private set; }

        // restrictions
        public TextMeshProUGUI RestrictionLabel;

        // dlc store
        public GameObject RequiresPurchaseIndicator;
        public Image RequiresPurchaseImage;

        private Action<NewGameSupplyItemView> _clickHandler;

        // longpress fields:
        private float? _lastClickTime;
        private CardView _cardView;
        /// <summary>
        /// Null when no press was recorded; elapsed is then null and the long-press test is false.
        /// </summary>
        private float? _touchDownTime;

        public void Configure(PlayerCardType type, CardController card, int? minCost, int? maxCost, 
            Action<NewGameSupplyItemView> clickHandler, Func<CardController, IEnumerable<CardController>> context)
        {
            PlayerCardType = type;
            UnselectedLabel.text = type.ToString();
            _clickHandler = clickHandler;
            // The sprite name is "Supply" plus the type name, e.g. "SupplyGem" for a type named
            // Gem.
            BackgroundImage.sprite = BackgroundSpriteAtlas.GetSprite("Supply" + type.ToString());
            SetCard(card, context);

            string restrictionText = null;
            if (minCost.HasValue && maxCost.HasValue)
            {
                // Equal bounds show one cost, e.g. 4 and 4 give "4".
                if (minCost == maxCost)
                {
                    restrictionText = minCost.ToString();
                }
                else
                {
                    // Adjacent bounds give "3/4"; a spread of two or more sets nothing and falls
                    // through to "any".
                    if (maxCost - minCost == 1)
                    {
                        restrictionText = string.Format("{0}/{1}", minCost, maxCost);
                    }
                }
            }
            else if (minCost.HasValue)
            {
                // Only a minimum of 5 shows "> 4".
                restrictionText = string.Format("> {0}", minCost - 1);
            }
            else if (maxCost.HasValue)
            {
                // Only a maximum of 4 shows "< 5".
                restrictionText = string.Format("< {0}", maxCost + 1);
            }
            if (restrictionText == null)
            {
                restrictionText = "any";
            }
            else
            {
                // A TextMeshPro sprite tag appends the Aether icon to any numeric restriction.
                restrictionText += " <sprite name=\"Aether\">";
            }

            RestrictionLabel.gameObject.SetActive(restrictionText != null);
            if (restrictionText != null)
            {
                RestrictionLabel.text = restrictionText;
            }

            // Reads Card.Identifier, so it depends on SetCard having run above.
            UpdatePurchaseIndicator();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _touchDownTime = Time.time;
        }

        public void Clicked()
        {
            if (Application.isMobilePlatform)
            {
                // A second tap inside the window cancels the queued HandleClick and clears both
                // times, so neither tap reaches the handler.
                if (_lastClickTime.HasValue && (Time.time - _lastClickTime) <= DOUBLE_CLICK_INTERVAL)
                {
                    CancelInvoke(nameof(HandleClick));
                    _lastClickTime = null;
                    _touchDownTime = null;
                    return;
                }

                _lastClickTime = Time.time;
                // HandleClick runs by name after the window unless a second tap cancels it.
                Invoke(nameof(HandleClick), DOUBLE_CLICK_INTERVAL);
                return;
            }
            HandleClick();
        }

        private void HandleClick()
        {
            // Time.time minus a null touch-down time gives null, which never counts as a long
            // press.
            var elapsed = (Time.time - _touchDownTime);
            _touchDownTime = null;
            if (Application.isMobilePlatform && elapsed >= LONGPRESS_DURATION)
            {
                Debug.Log("NewGameSupplyItemView.HandleClick canceling click from long press");
                return;
            }

            // An empty slot plays the heavy effect, a filled one the light effect.
            EffectsHelper.PlayEffect(
                Card == null ? GameConstants.EffectClickHeavy : GameConstants.EffectClickLight);

            Debug.Log("NewGameSupplyItemView.Clicked");

            _clickHandler.Invoke(this);
        }

        public void SetCurrentSlot(bool current)
        {
            CurrentSlotImage.gameObject.SetActive(current);
        }

        public void RemoveCard()
        {
            CardParent.DestroyAllChildren();
            Card = null;
            _cardView = null;

            // Clears the full-card preview so it no longer points at the destroyed view.
            ShowFullCard.MainView = null;
            ShowFullCard.Thing = null;
        }

        public void SetCard(CardController card, Func<CardController, IEnumerable<CardController>> context)
        {
            Card = card;
            CardParent.DestroyAllChildren();
            _cardView = null;

            if (card != null)
            {
                // The small card's own button and component are turned off so its clicks don't act
                // on their own.
                _cardView = CardViewFactory.CreateCardView(card, CardViewFactory.CardViewType.SmallCardFront, CardParent);
                _cardView.Button.enabled = false;
                _cardView.enabled = false;

                ShowFullCard.MainView = _cardView;
                ShowFullCard.Thing = card;
                // Context is set only with a card; RemoveCard leaves it as it was.
                ShowFullCard.Context = context;
            }
        }

        public void UpdatePurchaseIndicator()
        {
            if (RequiresPurchaseIndicator != null)
            {
                RequiresPurchaseIndicator.SetActive(!DLCHelper.IsSupplyPlayable(Card.Identifier));
            }
        }
    }
}
