/*
 * Shows one engine card controller in Unity UI. Configure fills the labels, art, flavor text and
 * tooltip, and the Activate/Deactivate pairs register engine activations that decide whether the
 * card can be clicked or dragged. UpdateInteractions turns those registrations into button state
 * and a highlight slot after each change. Clicked, deferred on mobile so double taps and long
 * presses can be filtered, reaches HandleClick, which fires the completion handler of each usable
 * activation. A static field shared by all card views tracks the one card being dragged, and a
 * discard drag reports its start and end to its activation view. AnimateDestroyCard dissolves or
 * fades the card's graphics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Coffee.UIExtensions;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public partial class CardView : BaseView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        #region Variables

        /// <summary>
        /// Set by Configure. ShowOwnerIndicator, GetBodyText and GetGainHighlightIndex read it, so
        /// Configure must run before them.
        /// </summary>
        [NonSerialized]
        private CardController _card;
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;

        public Image CardImage;
        public SpriteAtlas CardImageAtlas;
        public TextMeshProUGUI CardTypeLabel;
        public TextMeshProUGUI FlavorTextLabel;
        public Image BodyBackgroundImage;

        public SpriteAtlas SupportAtlas;
        public bool UseShortBody;
        public Button Button;
        public Transform SelectEffectButtonParent;
        public SelectEffectButton SelectEffectButtonPrefab;
        public ShowFullCard ShowFullCard;
        public CardViewTooltip Tooltip;
        /// <summary>
        /// Toggled by EnableMask, indexed with DevouredFirstMaskIndex and DevouredSecondMaskIndex.
        /// </summary>
        public Graphic[] Masks;
        public RectTransform TopTooltipLocation, BottomTooltipLocation;
        /// <summary>
        /// Images that AnimateDestroyCard dissolves instead of fading; each one needs a first child
        /// that carries an Image and a UIDissolve.
        /// </summary>
        public Image[] DestroyDissolveImages;

        public GameObject OwnerIndicator;
        public Image OwnerIndicatorImage;
        public SpriteAtlas OwnerIndicatorImageAtlas;
        public Graphic[] PreventClickThrough;
        public Mask MainMask;
        /// <summary>
        /// Loses raycasting on every card except the dragged one while a drag is in progress.
        /// </summary>
        public Graphic RaycasterToDisableOnDrag;
        #endregion

        #region Update
        /// <summary>
        /// Runs every frame to repair the shared drag state and to set raycasting for the current
        /// drag.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            // This card is marked as dragged but the left button is no longer held, so the
            // end-drag event was missed. The drag is finished here and the shared state cleared.
            if (_draggingCardView == this && !Input.GetMouseButton(0))
            {
                Debug.LogWarning("CardView.Update forcing end drag: " + name, this);
                PerformEndDrag();
                _draggingCardView = null;
                _draggingActualCard = false;
            }

            // While another card is dragged, this card stops taking raycasts so the pointer passes
            // through it. Raycasting comes back once no drag is active or this card is the one
            // being dragged.
            if (RaycasterToDisableOnDrag != null)
            {
                if (_draggingCardView != null && _draggingCardView != this)
                {
                    RaycasterToDisableOnDrag.raycastTarget = false;
                }
                else
                {
                    RaycasterToDisableOnDrag.raycastTarget = true;
                }
            }
        }
        #endregion

        #region Configure
        /// <summary>
        /// Stores the controller first, because GetBodyText and UpdateToolTipLocation read it
        /// through _card and Card. Any UI part left unassigned is skipped.
        /// </summary>
        public virtual void Configure(CardController card, bool frontSide)
        {
            _card = card;

            if (TitleLabel != null)
                TitleLabel.text = card.Title;
            if (BodyLabel != null)
                BodyLabel.text = GetBodyText(UseShortBody);

            if (FlavorTextLabel != null)
            {
                string flavorText = "";

                // A quote takes precedence over plain flavor body. With neither, the label gets
                // the templated empty string.
                if (!string.IsNullOrEmpty(card.FlavorQuoteBody))
                {
                    flavorText = "<i>\"" + card.FlavorQuoteBody + "\"</i> <smallcaps>" + card.FlavorQuoteSpeaker + "</smallcaps>";
                    FlavorTextLabel.fontStyle = FontStyles.Normal;
                }
                else if (!string.IsNullOrEmpty(card.FlavorBody))
                {
                    flavorText = card.FlavorBody;
                    FlavorTextLabel.fontStyle = FontStyles.SmallCaps;
                }

                FlavorTextLabel.text = TextHelper.ReplaceTemplates(flavorText, null, false, true);
            }

            if (CardImage != null && CardImageAtlas != null)
            {
                // Finds the art in the atlas by the card's identifier.
                CardImage.sprite = CardImageAtlas.GetSprite(card.Identifier);
            }

            if (Tooltip != null)
            {
                // Gives the tooltip the full body text whatever UseShortBody says. The tooltip
                // starts hidden and is placed according to the card's owner location.
                Tooltip.Configure(card, GetBodyText(false));
                Tooltip.gameObject.SetActive(false);
                UpdateToolTipLocation(card.OwnerLocationController);
            }
        }

        /// <summary>
        /// Refreshes the body and tooltip text from the current controller and leaves title, art
        /// and flavor as they are.
        /// </summary>
        public void UpdateText()
        {
            if (BodyLabel != null)
                BodyLabel.text = GetBodyText(UseShortBody);
            if(Tooltip != null)
                Tooltip.Configure(_card, GetBodyText(false));
        }

        /// <summary>
        /// Does nothing unless the indicator, its image and its atlas are all assigned. The sprite
        /// is replaced only when showing a card that has an owner turn taker; otherwise the
        /// previous sprite stays.
        /// </summary>
        public void ShowOwnerIndicator(bool show)
        {
            if (OwnerIndicator != null && OwnerIndicatorImage != null && OwnerIndicatorImageAtlas != null)
            {
                OwnerIndicator.SetActive(show);
                if (show && _card.OwnerTurnTakerController is not null)
                    OwnerIndicatorImage.sprite = OwnerIndicatorImageAtlas.GetSprite(_card.OwnerTurnTakerController.Identifier);
            }
        }

        /// <summary>
        /// Copies anchors, pivot, position and size from one of two template RectTransforms onto
        /// the tooltip. Villain locations put it at the bottom; play area, hand and player uses put
        /// it at the top. Hero character cards go to the bottom only when they are nemesis cards.
        /// Any other location type leaves the tooltip unchanged.
        /// </summary>
        public void UpdateToolTipLocation(LocationController location)
        {
            if (Tooltip != null && location != null)
            {
                RectTransform rt = Tooltip.GetComponent<RectTransform>();
                RectTransform template = null;
                switch (location.LocationType)
                {
                    case LocationType.Villain:
                        template = BottomTooltipLocation;
                        break;
                    case LocationType.PlayArea:
                    case LocationType.Hand:
                    case LocationType.PlayerUses:
                        template = TopTooltipLocation;
                        break;
                    case LocationType.HeroCharacterCard:
                        template = Card.IsNemesisCard ? BottomTooltipLocation : TopTooltipLocation;
                        break;
                }

                if (template != null)
                {
                    rt.anchorMax = template.anchorMax;
                    rt.anchorMin = template.anchorMin;
                    rt.pivot = template.pivot;
                    rt.anchoredPosition = template.anchoredPosition;
                    rt.sizeDelta = template.sizeDelta;
                }
            }
        }

        public void ShowTooltip(bool show)
        {
            if (Tooltip != null)
            {
                Tooltip.gameObject.SetActive(show);
                // Hiding also hides any tooltip shown through a TooltipHelper on this card.
                if (!show)
                {
                    TooltipHelper th = GetComponent<TooltipHelper>();
                    if (th != null)
                        th.HideTooltip();
                }
            }
        }

        /// <summary>
        /// Picks the short or full effect lines, joins them with Environment.NewLine as separator,
        /// then runs template replacement. A null line list passes null on to ReplaceTemplates.
        /// </summary>
        protected virtual string GetBodyText(bool shortText)
        {
            IEnumerable<string> lines;
            if (shortText)
                lines = _card.ShortEffectBody;
            else
                lines = _card.EffectBody;
            return TextHelper.ReplaceTemplates(lines?.ToRecursiveString(Environment.NewLine), null, shortText, false);
        }
        #endregion

        #region SelectCard
        /// <summary>
        /// Holds only one select-card activation at a time. A second ActivateForSelectCard
        /// overwrites this field and its handler, while both activations stay in the click set.
        /// </summary>
        [NonSerialized]
        private SelectCardActivation _selectCardActivation;
        [NonSerialized]
        private Action _selectCardCompletionHandler;

        public void ActivateForSelectCard(SelectCardActivation activation, Action completionHandler)
        {
            _selectCardActivation = activation;
            _selectCardCompletionHandler = completionHandler;

            _clickActivations.Add(activation);

            UpdateInteractions();
        }

        /// <summary>
        /// Clears the stored activation and handler whichever activation is passed, but removes
        /// only the passed one from the click set.
        /// </summary>
        public void DeactivateForSelectCard(SelectCardActivation activation)
        {
            _selectCardActivation = null;
            _selectCardCompletionHandler = null;

            _clickActivations.Remove(activation);

            UpdateInteractions();
        }
        #endregion

        #region Highlights and interactions
        /// <summary>
        /// Highlight slots passed to SetHighlighted; UpdateInteractions picks one of them.
        /// </summary>
        public const int MainHighlightIndex = 0;
        public const int ActingHighlightIndex = 1;
        public const int DestroyHighlightIndex = 2;
        public const int DiscardHighlightIndex = 3;
        public const int GainGemHighlightIndex = 4;
        public const int GainRelicHighlightIndex = 5;
        public const int GainSpellHighlightIndex = 6;

        /// <summary>
        /// Recomputes button interactability and highlight from the registered activations and
        /// returns whether the card is highlighted. The slot follows a fixed priority: destroy
        /// first, then discard, then a select-card gain, then the main slot. For example, a card
        /// with a usable discard activation and a usable select-card activation whose reason is
        /// Gain shows DiscardHighlightIndex.
        /// </summary>
        public virtual bool UpdateInteractions()
        {
            bool clickable = _clickActivations.Any(a => a.CanBeUsedByView);
            if (Button != null)
            {
                Button.interactable = clickable;
            }

            bool draggable = _dragCardActivations.Any(a => a.CanBeUsedByView);

            bool highlight = clickable || draggable;

            int? highlightIndex = highlight ? MainHighlightIndex : null;

            if (_destroyCardActivation?.CanBeUsedByView == true
                || (_selectCardActivation?.CanBeUsedByView == true
                && _selectCardActivation.SelectCardReason == SelectCardReason.Destroy))
            {
                highlightIndex = DestroyHighlightIndex;
            }
            else if (_discardPlayerCardActivation?.CanBeUsedByView == true
                || (_selectCardActivation?.CanBeUsedByView == true
                && _selectCardActivation.SelectCardReason == SelectCardReason.Discard))
            {
                highlightIndex = DiscardHighlightIndex;
            }
            else if (_selectCardActivation?.CanBeUsedByView == true
                && _selectCardActivation.SelectCardReason == SelectCardReason.Gain)
            {
                highlightIndex = GetGainHighlightIndex();
            }

            SetHighlighted(highlight, highlightIndex);

            // A card with nothing to click stays clickable when its location sends clicks to the
            // inspector panel, so HandleClick can pass them on.
            if (Button != null && !clickable)
            {
                LocationView lv = FindLocationView();
                if (lv?.ClickCardsForInspectorPanel == true)
                {
                    Button.interactable = true;
                }
            }

            return highlight;
        }
        #endregion

        #region Clicked (select, destroy, discard)
        /// <summary>
        /// Set on pointer down; HandleClick reads it to measure how long the press lasted.
        /// </summary>
        private float? _touchDownTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            _touchDownTime = Time.time;
        }

        /// <summary>
        /// Time of the last mobile tap. It is null before the first tap and after a double tap.
        /// </summary>
        private float? _lastClickTime;

        public void Clicked()
        {
            Debug.Log("CardView.Clicked");

            //This forces the update loop to refresh in case anything has changed for this card.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            // With no earlier tap, _lastClickTime is null, so the lifted subtraction gives null
            // and the comparison is false. The tap is then scheduled after the double-tap delay.
            if (Application.isMobilePlatform)
            {
                //A second click within 0.35 seconds is a double click and cancels the pending single click.
                if (Time.time - _lastClickTime <= GameConstants.MobileDoubleTapDelay)
                {
                    // A double tap runs no click handling and resets both timestamps.
                    CancelInvoke(nameof(HandleClick));

                    _lastClickTime = null;
                    _touchDownTime = null;

                    return;
                }
                _lastClickTime = Time.time;
                Invoke(nameof(HandleClick), GameConstants.MobileDoubleTapDelay);
                return;
            }

            HandleClick();
        }

        /// <summary>
        /// Returns true only when a mobile long press swallowed the click; otherwise it returns
        /// false after dispatching. If no pointer down was recorded, pressTime is null and the
        /// long-press test is false.
        /// </summary>
        protected virtual bool HandleClick()
        {
            float? pressTime = Time.time - _touchDownTime;
            _touchDownTime = null;

            if (Application.isMobilePlatform && pressTime >= GameConstants.MobileLongPressDelay)
            {
                Debug.Log("CardView.Click canceling click from long press");
                //Cancel the click because it was actually a long press
                return true;
            }

            // With no usable activation, the click goes to the inspector panel if the location
            // allows it.
            if (!_clickActivations.Any() || _clickActivations.All(a => !a.CanBeUsedByView))
            {
                Debug.Log("CardView.Clicked without an activation!");
                LocationView location = FindLocationView();
                if (location?.ClickCardsForInspectorPanel == true)
                {
                    location.CardViewClickedWithoutActivation(this);
                }
            }

            // Each activation is checked separately, so one click can fire the select, destroy and
            // discard handlers together.
            if (_selectCardActivation?.CanBeUsedByView == true)
            {
                _selectCardCompletionHandler?.Invoke();
            }

            if (_destroyCardActivation?.CanBeUsedByView == true)
            {
                ProceedWithDestroyCard();
            }

            if (_discardPlayerCardActivation?.CanBeUsedByView == true)
            {
                ProceedWithDiscardPlayerCard();
            }
            return false;
        }

        /// <summary>
        /// Maps the card's player card type to a gain highlight slot; any other type falls back to
        /// MainHighlightIndex.
        /// </summary>
        protected int GetGainHighlightIndex()
        {
            int index = MainHighlightIndex;
            switch (Card.ToPlayerCard().PlayerCardType)
            {
                case PlayerCardType.Gem:
                    index = GainGemHighlightIndex;
                    break;
                case PlayerCardType.Relic:
                    index = GainRelicHighlightIndex;
                    break;
                case PlayerCardType.Spell:
                    index = GainSpellHighlightIndex;
                    break;
            }

            return index;
        }

        /// <summary>
        /// Returns the nearest LocationView on this object or its parents, or null if there is
        /// none.
        /// </summary>
        public LocationView FindLocationView()
        {
            return GetComponentInParent<LocationView>();
        }
        #endregion

        #region SelectEffect
        /// <summary>
        /// Creates one button per effect choice under SelectEffectButtonParent and links each
        /// button's ShowFullCard to this card's. The foreach variable is new on each pass, so each
        /// callback passes its own choice to the completion handler.
        /// </summary>
        public void ActivateForSelectEffect(SelectEffectActivation activation, Action<Effect> completionHandler)
        {
            if (SelectEffectButtonParent != null && SelectEffectButtonPrefab != null)
            {
                foreach (Effect choice in activation.EffectChoices)
                {
                    SelectEffectButton button = Instantiate(SelectEffectButtonPrefab, SelectEffectButtonParent);
                    button.gameObject.SetActive(true);
                    button.Configure(activation, choice, () =>
                    {
                        completionHandler(choice);
                    });
                    button.ShowFullCard.Configure(ShowFullCard);
                }
            }
            else
            {
                // A missing parent or prefab logs an error and pauses the editor through
                // Debug.Break.
                Debug.LogError("Card view cannot activate for select effect!", this);
                Debug.Break();
            }
        }

        public void DeactivateForSelectEffect(SelectEffectActivation activation)
        {
            if (SelectEffectButtonParent != null)
            {
                // Removes every child of the parent, not just the buttons ActivateForSelectEffect
                // created.
                SelectEffectButtonParent.DestroyAllChildren();
            }
            else
            {
                Debug.LogError("Card view cannot deactivate for select effect!", this);
                Debug.Break();
            }
        }
        #endregion

        #region ShowFullCard
        /// <summary>
        /// Adds a ShowFullCard component when none is assigned, then points it at the panel, this
        /// view and the context function that supplies the related cards.
        /// </summary>
        public void SetupShowFull(FullCardPanel fullCardPanel, Func<CardController, IEnumerable<CardController>> context)
        {
            if (ShowFullCard == null)
            {
                ShowFullCard = gameObject.AddComponent<ShowFullCard>();
            }

            ShowFullCard.FullCardPanel = fullCardPanel;
            ShowFullCard.MainView = this;
            ShowFullCard.Context = context;
        }
        #endregion

        #region DestroyCard
        private DestroyCardActivationView _destroyCardActivationView;
        [NonSerialized]
        private DestroyCardActivation _destroyCardActivation;
        [NonSerialized]
        private Action _destroyCardCompletionHandler;

        /// <summary>
        /// Destroy activations are registered for clicks only, not for drags.
        /// </summary>
        public void ActivateForDestroyCard(DestroyCardActivationView view, DestroyCardActivation activation, Action completionHandler)
        {
            _destroyCardActivationView = view;
            _destroyCardActivation = activation;
            _destroyCardCompletionHandler = completionHandler;

            _clickActivations.Add(activation);

            UpdateInteractions();
        }

        /// <summary>
        /// Clears all three stored fields whichever activation is passed.
        /// </summary>
        public void DeactivateForDestroyCard(DestroyCardActivation activation)
        {
            _destroyCardActivationView = null;
            _destroyCardActivation = null;
            _destroyCardCompletionHandler = null;

            _clickActivations.Remove(activation);

            UpdateInteractions();
        }

        /// <summary>
        /// Ignores the activation argument and only recomputes the interaction state.
        /// </summary>
        public void UpdateDisplayForDestroyCard(DestroyCardActivation activation)
        {
            UpdateInteractions();
        }

        /// <summary>
        /// Runs the handler from ActivateForDestroyCard; after deactivation it does nothing.
        /// </summary>
        public void ProceedWithDestroyCard()
        {
            _destroyCardCompletionHandler?.Invoke();
        }
        #endregion

        #region DiscardPlayerCard
        private DiscardPlayerCardActivationView _discardPlayerCardActivationView;
        [NonSerialized]
        private DiscardPlayerCardActivation _discardPlayerCardActivation;
        [NonSerialized]
        private Action _discardPlayerCardCompletionHandler;

        /// <summary>
        /// Discard activations are registered for both clicks and drags, so either can complete
        /// them. The view is kept so drag start and end can be reported to it.
        /// </summary>
        public void ActivateForDiscardPlayerCard(DiscardPlayerCardActivationView view, DiscardPlayerCardActivation activation, Action completionHandler)
        {
            _discardPlayerCardActivationView = view;
            _discardPlayerCardActivation = activation;
            _discardPlayerCardCompletionHandler = completionHandler;

            _dragCardActivations.Add(activation);
            _clickActivations.Add(activation);

            UpdateInteractions();
        }

        public void DeactivateForDiscardPlayerCard(DiscardPlayerCardActivation activation)
        {
            _discardPlayerCardActivationView = null;
            _discardPlayerCardActivation = null;
            _discardPlayerCardCompletionHandler = null;

            _dragCardActivations.Remove(activation);
            _clickActivations.Remove(activation);

            UpdateInteractions();
        }

        public void UpdateDisplayForDiscardPlayerCard(DiscardPlayerCardActivation activation)
        {
            UpdateInteractions();
        }

        public void ProceedWithDiscardPlayerCard()
        {
            _discardPlayerCardCompletionHandler?.Invoke();
        }
        #endregion

        #region Dragging
        /// <summary>
        /// Static, so every card view shares it: at most one card is dragged at a time, and each
        /// card's Update reads it.
        /// </summary>
        protected static CardView _draggingCardView;
        /// <summary>
        /// Per instance; true only on the card whose OnBeginDrag started the drag.
        /// </summary>
        protected bool _draggingActualCard;

        public static CardView DraggingCardView
        {
            get { return _draggingCardView; }
        }

        /// <summary>
        /// Set true when a drag starts. If it is cleared before the drag ends, PerformEndDrag
        /// leaves the card where it was dropped.
        /// </summary>
        public bool ShouldResetOnEndDrag;

        /// <summary>
        /// Starts a drag only when no card is already being dragged and this card has a usable drag
        /// activation. The card is brought in front, taken out of layout, unrotated and moved under
        /// the pointer before the shared drag state is set.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (_draggingCardView == null)
            {
                if (_dragCardActivations.Any(a => a.CanBeUsedByView))
                {
                    Debug.Log("CardView.OnBeginDrag: " + name, this);
                    ShouldResetOnEndDrag = true;
                    SetInFront(true, 2, false);
                    IgnoreLayout(true);
                    transform.localRotation = Quaternion.identity;
                    SetDraggedPosition(eventData, RectTransform);

                    _draggingCardView = this;
                    _draggingActualCard = true;
                    // Only discard activations get drag notifications.
                    if (_discardPlayerCardActivation?.CanBeUsedByView == true)
                    {
                        _discardPlayerCardActivationView.CardBeginDrag(_discardPlayerCardActivation, this);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores drag events unless this card started the current drag.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (_draggingCardView == this && _draggingActualCard)
            {
                SetDraggedPosition(eventData, RectTransform);
                RectTransform.MoveOnScreen(Camera.main);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            // Only the dragged card ends the drag; other cards only toggle their active state.
            if (_draggingCardView == this)
            {
                Debug.Log("CardView.OnEndDrag is dragging card view: " + name, this);
                PerformEndDrag();
                _draggingCardView = null;
                _draggingActualCard = false;
            }
        }

        /// <summary>
        /// On reset, the card goes back behind, back into layout and to local position zero before
        /// the discard view is told the drag ended.
        /// </summary>
        protected virtual void PerformEndDrag()
        {
            if (_draggingActualCard)
            {
                if (ShouldResetOnEndDrag)
                {
                    SetInFront(false, 2, false);
                    IgnoreLayout(false);
                    transform.localPosition = Vector3.zero;
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                }

                if (_discardPlayerCardActivation?.CanBeUsedByView == true)
                {
                    _discardPlayerCardActivationView.CardEndDrag(_discardPlayerCardActivation, this);
                }
            }
        }

        /// <summary>
        /// Projects the pointer onto the RectTransform's plane using the press camera. If the
        /// projection fails, the position is left unchanged.
        /// </summary>
        protected Vector3 SetDraggedPosition(PointerEventData eventData, RectTransform rt)
        {
            Vector3 worldPosition;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out worldPosition))
            {
                rt.position = worldPosition;
            }
            return worldPosition;
        }

        public bool IsBeingDragged()
        {
            return this == _draggingCardView;
        }
        #endregion

        #region Masks
        /// <summary>
        /// Mask indices used with EnableMask.
        /// </summary>
        public const int DevouredFirstMaskIndex = 0;
        public const int DevouredSecondMaskIndex = 1;

        public void EnableMask(int index, bool isEnabled)
        {
            // An index outside Masks gives null from ElementAtOrDefault, so nothing changes.
            Graphic g = Masks.ElementAtOrDefault(index);
            if (g != null)
            {
                g.enabled = isEnabled;
            }
        }
        #endregion

        #region Animations
        /// <summary>
        /// Coroutine that runs for the full destroy duration. Images in DestroyDissolveImages are
        /// hidden and replaced by their first child, which gets the same sprite and an enabled
        /// UIDissolve set to the full duration from factor 0. Images that carry their own
        /// UIDissolve are left alone.
        /// </summary>
        public IEnumerator AnimateDestroyCard()
        {
            SetHighlighted(false);

            float duration = GameConstants.DestroyCardDuration;

            foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
            {
                bool fade = true;

                if (graphic is Image image)
                {
                    if (DestroyDissolveImages.Contains(image))
                    {
                        fade = false;
                        Transform destroyTransform = image.transform.GetChild(0);
                        Image destroyImage = destroyTransform.GetComponent<Image>();
                        destroyImage.sprite = image.sprite;
                        UIDissolve dissolve = destroyTransform.GetComponent<UIDissolve>();
                        dissolve.duration = duration;
                        dissolve.effectFactor = 0;

                        image.enabled = false;
                        destroyImage.enabled = true;
                        dissolve.enabled = true;
                    }
                    else if (image.GetComponent<UIDissolve>() != null)
                    {
                        fade = false;
                    }
                }

                if (fade)
                {
                    // Every other graphic fades to zero over half the duration after a
                    // quarter-duration delay. With a 2-second duration, the fade runs from 0.5 to
                    // 1.5 seconds.
                    graphic.DOFade(0, duration / 2).SetDelay(duration / 4);
                }
            }

            // The main mask is turned off at the halfway point, then the coroutine waits out the
            // second half.
            yield return new WaitForSeconds(duration / 2);

            if (MainMask != null)
            {
                MainMask.enabled = false;
            }

            yield return new WaitForSeconds(duration / 2);
        }
        #endregion
    }
}
