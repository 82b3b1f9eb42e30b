/*
 * Renders a player card's cost, durability, type background and cast text, and turns the engine's
 * activations into click and drag input for that card. Play-card, supply-pile and cast-spell
 * activations are each kept in a dictionary keyed by activation, together with the view that shows
 * them and a completion callback; prep-spell keeps a single activation. Each
 * Activate/Deactivate/UpdateDisplay call edits the inherited click and drag lists and then calls
 * UpdateInteractions to refresh highlights. Clicks and drags later look up the first activation
 * whose CanBeUsedByView is true and either notify its view or invoke its callback with the chosen
 * controller (card, breach, location or damage target). Immediate-target spells get a custom arrow
 * drag drawn with a line renderer instead of moving the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Handelabra.AeonsEnd.View
{
    public class PlayerCardView : CardView
    {
        /// <summary>
        /// Groups an activation, the view that displays it and the callback that finishes it; V is
        /// the controller type handed to that callback when the player commits.
        /// </summary>
        private struct ActivationHandler<T, U, V> where T : Activation where U : ActivationView where V : BaseController
        {
            public readonly T Activation;
            public readonly U ActivationView;
            public readonly Action<V> CompletionHandler;

            public ActivationHandler(T activation, U view, Action<V> completion)
            {
                Activation = activation;
                ActivationView = view;
                CompletionHandler = completion;
            }
        }

        /// <summary>
        /// Play-card activations keyed by activation, so re-activating the same activation replaces
        /// its handler rather than adding a second one.
        /// </summary>
        [NonSerialized]
        private Dictionary<PlayCardActivation, ActivationHandler<PlayCardActivation, PlayCardActivationView, PlayerCardController>> _playCardActivationHandlers = new Dictionary<PlayCardActivation, ActivationHandler<PlayCardActivation, PlayCardActivationView, PlayerCardController>>();

        [NonSerialized]
        private Dictionary<SupplyPileActivation, ActivationHandler<SupplyPileActivation, SupplyPileActivationView, LocationController>> _supplyPileActivationHandlers = new Dictionary<SupplyPileActivation, ActivationHandler<SupplyPileActivation, SupplyPileActivationView, LocationController>>();

        /// <summary>
        /// Cast-spell handlers; only delayed-targeting entries are added to the click list, and
        /// none go in the drag list because the targeting arrow drag is handled in OnBeginDrag and
        /// PerformEndDrag.
        /// </summary>
        [NonSerialized]
        private Dictionary<CastSpellActivation, ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController>> _castSpellActivationHandlers = new Dictionary<CastSpellActivation, ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController>>();

        public Image CostIndicator;

        public TextMeshProUGUI CostLabel;

        public Image DurabilityIndicator;

        public TextMeshProUGUI DurabilityLabel;

        public UILineRenderer LineRenderer;

        public Image TargetingImage;

        public Image TargetingGlowImage;

        /// <summary>
        /// Distance trimmed off the arrow line's far end so the line stops short of the targeting
        /// image instead of running under it.
        /// </summary>
        public float LineOffset;

        public Image VortexDeckIndicator;

        /// <summary>
        /// Unlike the other activation kinds, only one prep-spell activation is held at a time; a
        /// new ActivateForPrepSpell overwrites the previous one.
        /// </summary>
        [NonSerialized]
        private PrepSpellActivation _prepSpellActivation;

        private PrepSpellActivationView _prepSpellActivationView;

        [NonSerialized]
        private Action<BreachController> _prepSpellCompletionHandler;

        public PrepSpellActivation PrepSpellActivation => _prepSpellActivation;

        public override void Configure(CardController card, bool frontSide)
        {
            base.Configure(card, frontSide);
            PlayerCardController playerCard = card as PlayerCardController;
            if (CostLabel != null)
            {
                CostLabel.text = playerCard.Cost.ToString();
            }
            if (DurabilityIndicator != null && DurabilityLabel != null)
            {
                DurabilityIndicator.gameObject.SetActive(playerCard.Durability.HasValue);
                // Nullable ToString yields an empty string when there is no durability, and the
                // indicator is hidden in that case anyway.
                DurabilityLabel.text = playerCard.Durability.ToString();
            }
            if (CardTypeLabel != null)
            {
                CardTypeLabel.text = playerCard.PlayerCardType.ToString();
            }
            if (BodyBackgroundImage != null && SupportAtlas != null)
            {
                // Background sprite name is "Background-" plus the card type, e.g.
                // "Background-Spell"; a vortex card becomes "Background-Vortex" and wins over the
                // TaintedJade check.
                string spriteName = playerCard.PlayerCardType.ToString();
                if (playerCard.IsVortexCard)
                {
                    spriteName = "Vortex";
                }
                else if (playerCard.Identifier == "TaintedJade")
                {
                    spriteName = "TaintedJade";
                }
                BodyBackgroundImage.sprite = SupportAtlas.GetSprite("Background-" + spriteName);
            }
            if (VortexDeckIndicator != null)
            {
                VortexDeckIndicator.gameObject.SetActive(playerCard.IsVortexCard);
            }
            // The TaintedJade card hides its cost indicator, but its cost label is still filled in
            // above.
            if (CostIndicator != null && playerCard.Identifier == "TaintedJade")
            {
                CostIndicator.gameObject.SetActive(value: false);
            }
        }

        /// <summary>
        /// Appends the cast effect lines to the base body text, e.g. base "Gain 1 Aether" with cast
        /// ["Deal 2 damage"] gives "Gain 1 Aether", a newline, then "&lt;b&gt;Cast:&lt;/b&gt; Deal
        /// 2 damage", with templates replaced only in the cast part.
        /// </summary>
        protected override string GetBodyText(bool shortText)
        {
            string bodyText = base.GetBodyText(shortText);
            PlayerCardController playerCard = Card as PlayerCardController;
            // The shortText argument picks which cast body to use, while the bold "Cast:" prefix
            // below depends on the UseShortBody property instead.
            IEnumerable<string> castEffectBody = (shortText ? playerCard.ShortCastEffectBody : playerCard.CastEffectBody);
            if (castEffectBody != null)
            {
                string castText = castEffectBody.ToRecursiveString(Environment.NewLine);
                if (!UseShortBody)
                {
                    castText = "<b>Cast:</b> " + castText;
                }
                // A separating newline is only needed when the base produced text, so a card with
                // only a cast effect does not start with a blank line.
                if (!string.IsNullOrEmpty(bodyText))
                {
                    bodyText += Environment.NewLine;
                }
                bodyText += TextHelper.ReplaceTemplates(castText, null, shortText, false);
            }
            return bodyText;
        }

        /// <summary>
        /// Registers the activation for both clicking and dragging, so either input can play the
        /// card once the activation becomes usable.
        /// </summary>
        public void ActivateForPlayCard(PlayCardActivationView view, PlayCardActivation activation, Action<PlayerCardController> completionHandler)
        {
            _playCardActivationHandlers[activation] = new ActivationHandler<PlayCardActivation, PlayCardActivationView, PlayerCardController>(activation, view, completionHandler);
            _dragCardActivations.Add(activation);
            _clickActivations.Add(activation);
            UpdateInteractions();
        }

        public void DeactivateForPlayCard(PlayCardActivation activation)
        {
            if (_playCardActivationHandlers.ContainsKey(activation))
            {
                _playCardActivationHandlers.Remove(activation);
            }
            _dragCardActivations.Remove(activation);
            _clickActivations.Remove(activation);
            UpdateInteractions();
        }

        public void UpdateDisplayForPlayCard(PlayCardActivation activation)
        {
            UpdateInteractions();
        }

        /// <summary>
        /// Uses the first usable play-card activation and passes it the card to play; does nothing
        /// when none is usable.
        /// </summary>
        public void ProceedWithPlayCard()
        {
            PlayCardActivation playCardActivation = _playCardActivationHandlers.Keys.FirstOrDefault((PlayCardActivation p) => p.CanBeUsedByView);
            if (playCardActivation != null)
            {
                _playCardActivationHandlers[playCardActivation].CompletionHandler(playCardActivation.PlayerCardToPlay);
            }
        }

        public bool CanPlayCard()
        {
            return _playCardActivationHandlers.Keys.Any((PlayCardActivation p) => p.CanBeUsedByView);
        }

        /// <summary>
        /// Stores the view, activation and callback in single fields, replacing any earlier
        /// prep-spell activation on this card.
        /// </summary>
        public void ActivateForPrepSpell(PrepSpellActivationView view, PrepSpellActivation activation, Action<BreachController> completionHandler)
        {
            _prepSpellActivationView = view;
            _prepSpellActivation = activation;
            _prepSpellCompletionHandler = completionHandler;
            _dragCardActivations.Add(activation);
            _clickActivations.Add(activation);
            UpdateInteractions();
        }

        public void DeactivateForPrepSpell(PrepSpellActivation activation)
        {
            _prepSpellActivation = null;
            _prepSpellCompletionHandler = null;
            _dragCardActivations.Remove(activation);
            _clickActivations.Remove(activation);
            UpdateInteractions();
        }

        public void UpdateDisplayForPrepSpell(PrepSpellActivation activation)
        {
            UpdateInteractions();
        }

        /// <summary>
        /// Called with a breach when the card is dropped on one, or with null from a click; nothing
        /// happens once DeactivateForPrepSpell has cleared the callback.
        /// </summary>
        public void ProceedWithPrepSpell(BreachController breach)
        {
            _prepSpellCompletionHandler?.Invoke(breach);
        }

        public void ActivateForSupplyPile(SupplyPileActivationView view, SupplyPileActivation activation, Action<LocationController> completionHandler)
        {
            _supplyPileActivationHandlers[activation] = new ActivationHandler<SupplyPileActivation, SupplyPileActivationView, LocationController>(activation, view, completionHandler);
            _dragCardActivations.Add(activation);
            _clickActivations.Add(activation);
            UpdateInteractions();
        }

        public void DeactivateForSupplyPile(SupplyPileActivation activation)
        {
            if (_supplyPileActivationHandlers.ContainsKey(activation))
            {
                _supplyPileActivationHandlers.Remove(activation);
            }
            _dragCardActivations.Remove(activation);
            _clickActivations.Remove(activation);
            UpdateInteractions();
        }

        public void UpdateDisplayForSupplyPile(SupplyPileActivation activation)
        {
            UpdateInteractions();
        }

        /// <summary>
        /// A null location matches every usable activation; otherwise the activation must list that
        /// location among its destination choices. Highlights are cleared before the callback so
        /// the board is reset before the gain goes ahead.
        /// </summary>
        public void ProceedWithSupplyPile(LocationController location)
        {
            SupplyPileActivation supplyPileActivation = _supplyPileActivationHandlers.Keys.FirstOrDefault((SupplyPileActivation a) => a.CanBeUsedByView && ((location == null) ? true : a.DestinationChoices.Contains(location)));
            if (supplyPileActivation != null)
            {
                ActivationHandler<SupplyPileActivation, SupplyPileActivationView, LocationController> activationHandler = _supplyPileActivationHandlers[supplyPileActivation];
                activationHandler.ActivationView.ClearHighlights(supplyPileActivation);
                activationHandler.CompletionHandler(location);
            }
        }

        /// <summary>
        /// Same matching rule as ProceedWithSupplyPile: null location means any usable supply
        /// activation counts.
        /// </summary>
        public bool CanGainCard(LocationController location = null)
        {
            return _supplyPileActivationHandlers.Keys.Any((SupplyPileActivation p) => p.CanBeUsedByView && ((location == null) ? true : p.DestinationChoices.Contains(location)));
        }

        /// <summary>
        /// Only delayed-targeting spells take a click; immediate-targeting spells are started by
        /// dragging the targeting arrow.
        /// </summary>
        public void ActivateForCastSpell(CastSpellActivationView view, CastSpellActivation activation, Action<DamageTargetController> completionHandler)
        {
            _castSpellActivationHandlers[activation] = new ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController>(activation, view, completionHandler);
            if (activation.DelayedTargeting)
            {
                _clickActivations.Add(activation);
            }
            UpdateInteractions();
        }

        public void DeactivateForCastSpell(CastSpellActivation activation)
        {
            if (_castSpellActivationHandlers.ContainsKey(activation))
            {
                _castSpellActivationHandlers.Remove(activation);
            }
            _clickActivations.Remove(activation);
            UpdateInteractions();
        }

        /// <summary>
        /// DelayedTargeting can change while the activation is live, so click-list membership is
        /// resynced here, adding or removing the activation to match.
        /// </summary>
        public void UpdateDisplayForCastSpell(CastSpellActivation activation)
        {
            if (activation.DelayedTargeting && !_clickActivations.Contains(activation))
            {
                _clickActivations.Add(activation);
            }
            else if (!activation.DelayedTargeting && _clickActivations.Contains(activation))
            {
                _clickActivations.Remove(activation);
            }
            UpdateInteractions();
        }

        /// <summary>
        /// A null delayedTargeting accepts either targeting mode, and a null targetView skips the
        /// target check; UpdateInteractions uses (null) to ask whether any spell at all is
        /// castable.
        /// </summary>
        public bool CanCastSpell(bool? delayedTargeting, DamageTargetView targetView = null)
        {
            return _castSpellActivationHandlers.Keys.Any((CastSpellActivation p) => p.CanBeUsedByView && (!delayedTargeting.HasValue || p.DelayedTargeting == delayedTargeting) && ((targetView == null) ? true : p.IsTargetAllowed(targetView.Target)));
        }

        /// <summary>
        /// If no handler matches, the default struct comes back with a null callback, so the
        /// conditional invoke does nothing.
        /// </summary>
        public void ProceedWithCastSpell(DamageTargetController target, bool delayedTargeting)
        {
            GetUsableCastSpellActivationHandler(delayedTargeting).CompletionHandler?.Invoke(target);
        }

        /// <summary>
        /// Returns the first handler whose activation is usable and has the requested targeting
        /// mode, or a default struct with null members when none fits.
        /// </summary>
        private ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController> GetUsableCastSpellActivationHandler(bool delayedTargeting)
        {
            return _castSpellActivationHandlers.Values.FirstOrDefault((ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController> p) => p.Activation.CanBeUsedByView && p.Activation.DelayedTargeting == delayedTargeting);
        }

        /// <summary>
        /// Returns null when no usable activation of that targeting mode exists.
        /// </summary>
        public CastSpellActivation GetUsableCastSpellActivation(bool delayedTargeting)
        {
            return GetUsableCastSpellActivationHandler(delayedTargeting).Activation;
        }

        /// <summary>
        /// Creates one effect button under the parent, shown only while the activation is usable;
        /// without the parent or prefab it logs an error and pauses the editor.
        /// </summary>
        public void ActivateForWhilePrepped(WhilePreppedActivationView view, WhilePreppedActivation activation, Action completionHandler)
        {
            if (SelectEffectButtonParent != null && SelectEffectButtonPrefab != null)
            {
                SelectEffectButton selectEffectButton = UnityEngine.Object.Instantiate(SelectEffectButtonPrefab, SelectEffectButtonParent);
                selectEffectButton.gameObject.SetActive(activation.CanBeUsedByView);
                selectEffectButton.Configure(activation, completionHandler);
                selectEffectButton.ShowFullCard.Configure(ShowFullCard);
            }
            else
            {
                Debug.LogError("Card view cannot activate for while prepped!", this);
                Debug.Break();
            }
        }

        /// <summary>
        /// Destroys every child under the button parent, not only the button for this activation.
        /// </summary>
        public void DeactivateForWhilePrepped(WhilePreppedActivation activation)
        {
            if (SelectEffectButtonParent != null)
            {
                SelectEffectButtonParent.DestroyAllChildren();
                return;
            }
            Debug.LogError("Card view cannot deactivate for while prepped!", this);
            Debug.Break();
        }

        /// <summary>
        /// Toggles the first SelectEffectButton found under the parent, including inactive ones, to
        /// match the activation's current usability.
        /// </summary>
        public void UpdateDisplayForWhilePrepped(WhilePreppedActivation activation)
        {
            if (SelectEffectButtonParent != null)
            {
                SelectEffectButton selectEffectButton = SelectEffectButtonParent.GetComponentInChildren<SelectEffectButton>(includeInactive: true);
                if (selectEffectButton != null)
                {
                    selectEffectButton.gameObject.SetActive(activation.CanBeUsedByView);
                }
            }
            UpdateInteractions();
        }

        /// <summary>
        /// When the base finds nothing to highlight, a castable spell still lights the main
        /// highlight; when the base highlights and a card can be gained, the main highlight is
        /// swapped for the gain highlight. Tutorial effects are hidden whenever the card ends up
        /// unhighlighted.
        /// </summary>
        public override bool UpdateInteractions()
        {
            bool highlighted = base.UpdateInteractions();
            if (!highlighted)
            {
                if (CanCastSpell(null))
                {
                    SetHighlighted(highlighted: true, MainHighlightIndex);
                    highlighted = true;
                }
            }
            else if (CanGainCard())
            {
                SetHighlighted(highlighted: false, MainHighlightIndex);
                SetHighlighted(highlighted: true, GetGainHighlightIndex());
            }
            if (!highlighted)
            {
                ShowTutorialEffects(show: false);
            }
            return highlighted;
        }

        /// <summary>
        /// Only runs when the base did not handle the click. The checks are independent, so one
        /// click can advance several kinds of activation in this order: play, prep, gain, delayed
        /// cast. The base's result is returned even when one of them ran.
        /// </summary>
        protected override bool HandleClick()
        {
            bool handled = base.HandleClick();
            if (!handled)
            {
                Debug.Log("PlayerCardView.Clicked: " + Card.Identifier, this);
                if (CanPlayCard())
                {
                    ProceedWithPlayCard();
                }
                if (_prepSpellActivation?.CanBeUsedByView == true)
                {
                    // A null breach is passed because a click has no drop target.
                    ProceedWithPrepSpell(null);
                }
                if (CanGainCard())
                {
                    ProceedWithSupplyPile(null);
                }
                if (CanCastSpell(true))
                {
                    ProceedWithCastSpell(null, delayedTargeting: true);
                }
            }
            return handled;
        }

        /// <summary>
        /// Three cases: the base started dragging the card itself, so the play, prep and supply
        /// views are told; otherwise, with nothing else dragging, an immediate-target spell starts
        /// an arrow drag that leaves the card in place; or a delayed-target spell is cast at once
        /// instead of dragging.
        /// </summary>
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (_draggingCardView == this)
            {
                PlayCardActivation playCardActivation = _playCardActivationHandlers.Keys.FirstOrDefault((PlayCardActivation p) => p.CanBeUsedByView);
                if (playCardActivation != null)
                {
                    _playCardActivationHandlers[playCardActivation].ActivationView.CardBeginDrag(playCardActivation, this);
                }
                if (_prepSpellActivation?.CanBeUsedByView == true)
                {
                    _prepSpellActivationView.CardBeginDrag(_prepSpellActivation, this);
                }
                SupplyPileActivation supplyPileActivation = _supplyPileActivationHandlers.Keys.FirstOrDefault((SupplyPileActivation p) => p.CanBeUsedByView);
                if (supplyPileActivation != null)
                {
                    _supplyPileActivationHandlers[supplyPileActivation].ActivationView.CardBeginDrag(supplyPileActivation, this);
                }
            }
            else if (_draggingCardView == null && CanCastSpell(false))
            {
                Debug.Log("PlayerCardView.OnBeginDrag cast spell: " + base.name, this);
                _draggingCardView = this;
                // Marks the drag as an arrow drag, which OnDrag and PerformEndDrag use to draw and
                // tear down the line instead of moving the card.
                _draggingActualCard = false;
                SetInFront(inFront: true);
                if (LineRenderer != null)
                {
                    LineRenderer.gameObject.SetActive(value: true);
                    TargetingImage.gameObject.SetActive(value: true);
                    SetDraggedPosition(eventData, TargetingImage.rectTransform);
                    // The system cursor is hidden while the targeting image follows the pointer,
                    // and restored in PerformEndDrag.
                    Cursor.visible = false;
                    TargetingGlowImage.color = new Color(1f, 1f, 1f, 0.1f);
                    // The glow starts at alpha 0.1 and fades to 0.5 over 0.7 seconds, back and
                    // forth without end, until PerformEndDrag kills the tween.
                    TargetingGlowImage.DOFade(0.5f, 0.7f).SetLoops(-1, LoopType.Yoyo);
                }
                ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController> usableCastSpellActivationHandler = GetUsableCastSpellActivationHandler(delayedTargeting: false);
                usableCastSpellActivationHandler.ActivationView.CardBeginDrag(usableCastSpellActivationHandler.Activation, this);
            }
            else if (_draggingCardView == null && CanCastSpell(true))
            {
                // Clearing pointerDrag cancels the drag, so no OnDrag or end-drag events follow
                // for this gesture.
                eventData.pointerDrag = null;
                ProceedWithCastSpell(null, delayedTargeting: true);
            }
        }

        /// <summary>
        /// For arrow drags only: places the targeting image at the pointer, keeps it on screen,
        /// turns it to face along the line and redraws the line from the line renderer's origin.
        /// </summary>
        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
            if (!_draggingActualCard && LineRenderer != null)
            {
                SetDraggedPosition(eventData, TargetingImage.rectTransform);
                TargetingImage.rectTransform.MoveOnScreen(Camera.main);
                // Converts the image position into the line renderer's local space so the line
                // runs from its local origin to the pointer.
                Vector2 vector = LineRenderer.transform.InverseTransformPoint(TargetingImage.transform.position);
                float angle = GetAngle(vector);
                // Negated because GetAngle measures clockwise from up while a positive z rotation
                // turns counter-clockwise.
                TargetingImage.transform.localRotation = Quaternion.Euler(0f, 0f, 0f - angle);
                // Pulls the end point LineOffset units back toward the origin, e.g. an end 100
                // units away with offset 20 ends at 80.
                vector = Vector2.MoveTowards(vector, Vector2.zero, LineOffset);
                LineRenderer.Points = new Vector2[2]
                {
                    Vector2.zero,
                    vector
                };
            }
        }

        /// <summary>
        /// Card drags notify the same views OnBeginDrag did; arrow drags undo the arrow setup, then
        /// tell the first usable immediate-target spell's view that the drag ended.
        /// </summary>
        protected override void PerformEndDrag()
        {
            Debug.Log("PlayerCardView.PerformEndDrag: " + Card.Identifier, this);
            base.PerformEndDrag();
            if (_draggingActualCard)
            {
                PlayCardActivation playCardActivation = _playCardActivationHandlers.Keys.FirstOrDefault((PlayCardActivation p) => p.CanBeUsedByView);
                if (playCardActivation != null)
                {
                    _playCardActivationHandlers[playCardActivation].ActivationView.CardEndDrag(playCardActivation, this);
                }
                if (_prepSpellActivation?.CanBeUsedByView == true)
                {
                    _prepSpellActivationView.CardEndDrag(_prepSpellActivation, this);
                }
                SupplyPileActivation supplyPileActivation = _supplyPileActivationHandlers.Keys.FirstOrDefault((SupplyPileActivation p) => p.CanBeUsedByView);
                if (supplyPileActivation != null)
                {
                    _supplyPileActivationHandlers[supplyPileActivation].ActivationView.CardEndDrag(supplyPileActivation, this);
                }
            }
            else
            {
                SetInFront(inFront: false);
                if (LineRenderer != null)
                {
                    LineRenderer.Points = null;
                    LineRenderer.gameObject.SetActive(value: false);
                    TargetingImage.gameObject.SetActive(value: false);
                    // Stops the endless glow fade started in OnBeginDrag.
                    TargetingGlowImage.DOKill();
                    Cursor.visible = true;
                }
                if (CanCastSpell(false))
                {
                    ActivationHandler<CastSpellActivation, CastSpellActivationView, DamageTargetController> usableCastSpellActivationHandler = GetUsableCastSpellActivationHandler(delayedTargeting: false);
                    usableCastSpellActivationHandler.ActivationView.CardEndDrag(usableCastSpellActivationHandler.Activation, this);
                }
            }
        }

        /// <summary>
        /// Returns the angle in degrees clockwise from the positive y axis, in the range 0 to 360.
        /// Atan2(x, y) gives a negative value for x &lt; 0, so those cases add 360: (-1, 0) gives
        /// -90 and then 360 - 90 = 270, while (1, 0) gives 90.
        /// </summary>
        private float GetAngle(Vector2 p_vector2)
        {
            if (p_vector2.x < 0f)
            {
                // 57.29578 converts radians to degrees.
                return 360f - Mathf.Atan2(p_vector2.x, p_vector2.y) * 57.29578f * -1f;
            }
            return Mathf.Atan2(p_vector2.x, p_vector2.y) * 57.29578f;
        }
    }
}
