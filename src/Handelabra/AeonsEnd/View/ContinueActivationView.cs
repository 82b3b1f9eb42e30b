/*
 * Drives the continue or skip button for continue activations. Activate picks either this view's
 * button or the reveal area's button, sets its label and whether it can be clicked, and attaches a
 * click callback. That callback may first show an end-of-phase warning before calling
 * IntendActivation. Callbacks are kept in _callbacks, keyed by activation, so UpdateDisplay can
 * re-attach them and RemoveCallback can detach them from both buttons. Whether the button can be
 * clicked is shared across activations: it stays clickable while any recorded activation can be
 * used by the view.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class ContinueActivationView : ActivationView
    {
        public ActivationButton ContinueButton;
        public RevealAreaView RevealAreaView;
        public GameObject EndPhaseWarning;
        public Button ConfirmEndButton;

        /// <summary>
        /// NonSerialized keeps Unity from serializing this map. Each entry holds the exact listener
        /// added for an activation, so that same delegate can later be removed from either button.
        /// </summary>
        [System.NonSerialized]
        private Dictionary<ContinueActivation, UnityAction> _callbacks = new Dictionary<ContinueActivation, UnityAction>();

        public override void Activate(Activation activation, bool allowProceed)
        {
            base.Activate(activation, allowProceed);

            var ca = activation as ContinueActivation;

            var button = ContinueButton;

            // Check for reveal status
            if (RevealAreaView.isActiveAndEnabled)
            {
                // While the reveal area is showing, its continue button is used instead and the
                // main one is hidden, so only one continue button is visible.
                button = RevealAreaView.ContinueButton;
                ContinueButton.gameObject.SetActive(false);
            }

            UpdateButtonLabel(ca, button);
            button.gameObject.SetActive(ca.CanBeUsedByView);
            // A new activation the view can't use yet still leaves the button clickable if any
            // activation that still holds a callback is usable.
            bool canDo = ca.CanBeUsedByView || _callbacks.Keys.Any(a => a.CanBeUsedByView);
            button.Button.interactable = canDo;

            var callback = new UnityAction(() =>
            {
                Debug.Log($"Continue button clicked for {ca}");
                bool shouldPrompt = false;
                // The warning is only considered when ending the main phase and the
                // "ConfirmEndMainPhase" preference is on, which it is when unset. It appears when
                // some other activation is still usable, not counting supply-pile activations
                // whose card to gain has the identifier "TaintedJade".
                if (ca.ContinueReason == ContinueReason.EndMainPhase)
                {
                    if (PlayerPrefsX.GetBool("ConfirmEndMainPhase", true))
                    {
                        shouldPrompt = ca.GameController.Activations.Any(a => a != ca && a.CanBeUsedByView &&
                                                (!(a is SupplyPileActivation) || (a as SupplyPileActivation).PlayerCardToGain.Identifier != "TaintedJade"));
                    }
                }

                if (shouldPrompt)
                {
                    EndPhaseWarning.SetActive(true);
                    // Clearing first keeps repeated clicks on continue from stacking several
                    // confirm handlers on the confirm button.
                    ConfirmEndButton.onClick.RemoveAllListeners();
                    ConfirmEndButton.onClick.AddListener(() =>
                    {
                        // The callback is dropped for good before proceeding, so the continue
                        // button can't fire this activation again.
                        RemoveCallback(ca, true);
                        EffectsHelper.PlayEffect("EndMainPhase");
                        ConfirmEndButton.onClick.RemoveAllListeners();
                        EndPhaseWarning.SetActive(false);
                        IntendActivation(activation, allowProceed);
                    });
                }
                else
                {
                    RemoveCallback(ca, true);
                    if (ca.ContinueReason == ContinueReason.EndMainPhase)
                    {
                        EffectsHelper.PlayEffect("EndMainPhase");
                    }
                    IntendActivation(activation, allowProceed);
                }
            });
            button.Button.onClick.AddListener(callback);
            // A second Activate for the same activation overwrites this entry with the new
            // delegate.
            _callbacks[ca] = callback;

            if (button.isActiveAndEnabled)
            {
                // A visible button is raised above other UI only for a skippable ability when the
                // state controller has no owning mage, or for keeping a charge.
                if ((ca.ContinueReason == ContinueReason.SkipAbility && ca.GameController.StateController.OwnerMageController == null) || ca.ContinueReason == ContinueReason.KeepCharge)
                {
                    button.SetInFront(true, GameConstants.ContinueButtonSortingOrder, true);
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            base.Deactivate(activation);
            var ca = activation as ContinueActivation;
            ContinueButton.gameObject.SetActive(false);
            RevealAreaView.ContinueButton.gameObject.SetActive(false);
            RemoveCallback(ca, true);

            // Undoes the sorting-order raise from Activate; only the main button is reset here.
            ContinueButton.SetInFront(false, GameConstants.ContinueButtonSortingOrder, false);
            return true;
        }

        public override void UpdateDisplay(Activation activation)
        {
            base.UpdateDisplay(activation);
            var ca = activation as ContinueActivation;

            // Use the reveal area's continue button while cards are being revealed
            var button = (ca.SourceController is RevealCardsAction) ? RevealAreaView.ContinueButton : ContinueButton;

            // Unlike Activate, only recorded activations count here, so an activation whose
            // callback was removed permanently no longer keeps the button clickable.
            bool canDo = _callbacks.Keys.Any(a => a.CanBeUsedByView);
            button.Button.interactable = canDo;

            if (ca.CanBeUsedByView)
            {
                button.gameObject.SetActive(true);
                UpdateButtonLabel(ca, button);
                // Removing before adding keeps the listener from being attached twice when
                // UpdateDisplay runs repeatedly for the same activation.
                if (_callbacks.ContainsKey(ca))
                {
                    UnityAction callback = _callbacks[ca];
                    button.Button.onClick.RemoveListener(callback);
                    button.Button.onClick.AddListener(callback);
                }
            }
            else
            {
                // Detaches the listener but keeps the entry, so a later UpdateDisplay can
                // re-attach it when the activation becomes usable again.
                RemoveCallback(ca, false);
            }
        }

        /// <summary>
        /// Removes the listener from both buttons because Activate and UpdateDisplay may have put
        /// it on either one; an activation with no entry is ignored.
        /// </summary>
        private void RemoveCallback(ContinueActivation ca, bool permanently)
        {
            if (_callbacks.ContainsKey(ca))
            {
                UnityAction callback = _callbacks[ca];
                ContinueButton.Button.onClick.RemoveListener(callback);
                RevealAreaView.ContinueButton.Button.onClick.RemoveListener(callback);
                if (permanently)
                {
                    _callbacks.Remove(ca);
                }
            }
        }

        private void UpdateButtonLabel(ContinueActivation ca, ActivationButton button)
        {
            string label;
            switch (ca.ContinueReason)
            {
                case ContinueReason.ConfirmCast:
                    label = "Finish Casting";
                    break;
                case ContinueReason.SkipDestroyCard:
                    label = "Skip Destroy";
                    break;
                case ContinueReason.SkipDiscardCard:
                    label = "Skip Discard";
                    break;
                case ContinueReason.EndMainPhase:
                    label = "End Turn";
                    break;
                case ContinueReason.KeepCharge:
                    label = "Keep Charge";
                    break;
                case ContinueReason.SkipAbility:
                    label = "Skip Ability";
                    break;
                // Any reason not listed falls back to "Skip", and Debug.Break pauses the editor so
                // the unhandled case is noticed.
                default:
                    label = "Skip";
                    Debug.LogWarning("Unhandled ContinueReason: " + ca.ContinueReason);
                    Debug.Break();
                    break;
            }
            button.Label.text = label;
        }

        public override void ShowTutorialEffect(Activation activation, bool show)
        {
            base.ShowTutorialEffect(activation, show);
            ContinueButton.ShowTutorialEffects(show);
        }
    }
}
