/*
 * Shows a damageable target that can be chosen by tapping while a select-target activation is
 * pending, or by dropping a dragged spell card onto it. Configure must supply the target first,
 * because each drag-and-drop handler checks Target before doing anything. While a castable card is
 * dragged over it or a selection is pending, pointer enter swaps the can-target highlight for a
 * drag-over highlight and previews normal and critical damage, and pointer exit swaps them back.
 * It also holds one intermediate spell effect at a time and can toggle its life label between
 * current and maximum life.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class DamageTargetView : BaseView, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public TextMeshProUGUI LifeLabel;
        public Button SelectButton;
        public Image PreviewImage;
        public TextMeshProUGUI PreviewLabel;
        /// <summary>
        /// When false, activating for selection leaves the view's front placement unchanged.
        /// </summary>
        public bool SetInFrontOnActivate = true;

        public DamageTargetController Target
        {
            get
            {
                return _target;
            }
        }

        [NonSerialized]
        private DamageTargetController _target;

        [NonSerialized]
        private SelectTargetActivation _selectTargetActivation;
        [NonSerialized]
        private Action _selectTargetCompletionHandler;

        /// <summary>
        /// At most one intermediate effect is held; setting a new one schedules the old one for
        /// destruction.
        /// </summary>
        private SpellIntermediateView _spellIntermediateView;

        /// <summary>
        /// Highlight slots: one shown while the target can be selected, the other while a valid
        /// drag or selection hovers over it.
        /// </summary>
        public const int CanTargetHighlightIndex = 0;
        public const int DragOverHighlightIndex = 1;

        public void Configure(DamageTargetController target)
        {
            _target = target;
        }

        public void ActivateForSelectTarget(SelectTargetActivation activation, Action completionHandler)
        {
            _selectTargetActivation = activation;
            _selectTargetCompletionHandler = completionHandler;
            // The button is enabled only if the activation is usable, but the can-target highlight
            // is turned on either way.
            SelectButton.interactable = activation.CanBeUsedByView;

            if (SetInFrontOnActivate)
            {
                SetInFront(true);
            }

            SetHighlighted(true, CanTargetHighlightIndex);
        }

        public void DeactivateForSelectTarget(SelectTargetActivation activation)
        {
            _selectTargetActivation = null;
            _selectTargetCompletionHandler = null;
            SelectButton.interactable = false;
            SetInFront(false, 2, false);
            SetHighlighted(false);

            // Deactivation also hides any damage preview left over from hovering.
            if (PreviewImage != null)
            {
                PreviewImage.gameObject.SetActive(false);
            }
        }

        public void SelectButtonClicked()
        {
            SelectIfPossible();
        }

        /// <summary>
        /// Returns true and runs the completion handler only when a pending select-target
        /// activation is usable; otherwise it does nothing and returns false.
        /// </summary>
        public bool SelectIfPossible() {
            bool selected = false;

            // normal target select
            if (_selectTargetActivation?.CanBeUsedByView == true)
            {
                selected = true;
                _selectTargetCompletionHandler?.Invoke();
            }

            return selected;
        }

        public void OnDrop(PointerEventData data)
        {
            if (Target != null)
            {
                Debug.Log("DamageTargetView.OnDrop: " + name, this);
                PlayerCardView playerCardView = GetDroppedCardView(data);
                // CanCastSpell is checked against this view before the cast proceeds; the preview
                // is hidden whether or not a cast happened.
                if (playerCardView != null && playerCardView.CanCastSpell(false, this))
                {
                    playerCardView.ProceedWithCastSpell(_target, false);
                    SetHighlighted(false);
                }

                if (PreviewImage != null)
                {
                    PreviewImage.gameObject.SetActive(false);
                }
            }
        }

        public void OnPointerEnter(PointerEventData data)
        {
            if (Target != null)
            {
                PlayerCardView playerCardView = GetDroppedCardView(data);
                int? normalDamage = null;
                int? critialDamage = null;

                // A dragged castable card takes precedence over a pending selection when the
                // preview is worked out.
                if (playerCardView != null && playerCardView.CanCastSpell(false, this))
                {
                    CastSpellActivation activation = playerCardView.GetUsableCastSpellActivation(false);
                    normalDamage = activation.GetDamageAmountPreview(_target, false);
                    critialDamage = activation.GetDamageAmountPreview(_target, true);
                    if (normalDamage == null || critialDamage == null)
                    {
                        Debug.LogWarning("GetDamageAmountPreview returned null for CastSpellActivation!");
                    }
                }
                else if (_selectTargetActivation?.CanBeUsedByView == true)
                {
                    normalDamage = _selectTargetActivation.GetDamageAmountPreview(_target, false);
                    critialDamage = _selectTargetActivation.GetDamageAmountPreview(_target, true);
                    if (normalDamage == null || critialDamage == null)
                    {
                        Debug.LogWarning("GetDamageAmountPreview returned null for SelectTargetActivation!");
                    }
                }

                // Both amounts are needed; if either is null, no highlight changes and no preview
                // is shown.
                if (normalDamage.HasValue && critialDamage.HasValue)
                {
                    SetHighlighted(true, DragOverHighlightIndex);
                    SetHighlighted(false, CanTargetHighlightIndex);

                    if (PreviewImage != null && PreviewLabel != null)
                    {
                        PreviewImage.gameObject.SetActive(true);

                        // Different amounts show as a range, so 3 normal and 5 critical give 3-5;
                        // equal amounts show one number, such as 4.
                        if (normalDamage != critialDamage)
                        {
                            PreviewLabel.text = String.Format("{0}-{1}", normalDamage, critialDamage);
                        }
                        else
                        {
                            PreviewLabel.text = critialDamage.ToString();
                        }
                    }
                }
            }
        }

        public void OnPointerExit(PointerEventData data)
        {
            if (Target != null)
            {
                PlayerCardView playerCardView = GetDroppedCardView(data);
                bool validDrag = false;

                if (playerCardView != null && playerCardView.CanCastSpell(false, this))
                {
                    validDrag = true;
                }
                else if (_selectTargetActivation?.CanBeUsedByView == true)
                {
                    validDrag = true;
                }

                // Highlights are swapped back only under the same conditions that let pointer
                // enter set them.
                if (validDrag)
                {
                    SetHighlighted(false, DragOverHighlightIndex);
                    SetHighlighted(true, CanTargetHighlightIndex);

                    if (PreviewImage != null)
                    {
                        PreviewImage.gameObject.SetActive(false);
                    }
                }
            }
        }

        private PlayerCardView GetDroppedCardView(PointerEventData data)
        {
            // A card in pointerDrag that is not currently being dragged counts as no card.
            PlayerCardView playerCardView = data.pointerDrag?.GetComponent<PlayerCardView>();
            if (playerCardView != null && !playerCardView.IsBeingDragged())
            {
                playerCardView = null;
            }
            return playerCardView;
        }

        public void SetIntermediateEffect(SpellIntermediateView view)
        {
            // The previous effect is released before the new one is stored.
            ClearIntermediateEffect();
            _spellIntermediateView = view;
        }

        public void ClearIntermediateEffect()
        {
            if (_spellIntermediateView != null)
            {
                _spellIntermediateView.DestroyAfterDelay();
                _spellIntermediateView = null;
            }
        }

        private bool _showingMaxLife;

        public void ToggleDisplayMaxLife()
        {
            if (LifeLabel != null)
            {
                // The flag flips only when a label exists; each call alternates, so the first call
                // shows MaxLife and the second shows Life again.
                _showingMaxLife = !_showingMaxLife;
                LifeLabel.text = (_showingMaxLife ? _target.MaxLife : _target.Life).ToString();
            }
        }
    }
}
