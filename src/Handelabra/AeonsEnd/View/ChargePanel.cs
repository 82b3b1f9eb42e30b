/*
 * Shows a mage's charge ring and ability tooltip and routes taps on it to one of three pending
 * activations. Configure draws the ring and tooltip from the mage. The ActivateFor and
 * DeactivateFor methods store or clear an activation with its completion handler, then call
 * UpdateButton to refresh interactivity, highlights and the buy-charge label. Clicked invokes at
 * most one handler, checking gain charge first, then spend charges, then the ability, and on
 * mobile it ignores a click that ends a long press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.U2D;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class ChargePanel : BaseView, IPointerDownHandler
    {
        public Image BackgroundImage;
        /// <summary>
        /// Ring slots indexed from zero; slot i is visible only while i is less than the mage's
        /// current charges.
        /// </summary>
        public Image[] ChargeImages;
        public SpriteAtlas SpriteAtlas;
        public Button Button;
        public TextMeshProUGUI AbilityTitleLabel;
        public TextMeshProUGUI AbilityActivationLabel;
        public TextMeshProUGUI AbilityBodyLabel;
        public TextMeshProUGUI AbilityFootnoteLabel;
        public TextMeshProUGUI BuyChargeLabel;
        public GameObject TooltipPanel;

        [NonSerialized]
        private GainChargeActivation _gainChargeActivation;

        [NonSerialized]
        private Action _gainChargeCompletionHandler;

        [NonSerialized]
        private SpendChargesActivation _spendChargesActivation;

        [NonSerialized]
        private Action _spendChargesCompletionHandler;

        [NonSerialized]
        private AbilityActivation _abilityActivation;

        [NonSerialized]
        private Action _abilityCompletionHandler;

        /// <summary>
        /// Highlight slots passed to SetHighlighted by UpdateButton, one for each kind of
        /// activation.
        /// </summary>
        public const int GainChargeHighlightIndex = 0;
        public const int UseAbilityHighlightIndex = 1;
        public const int SpendChargesHighlightIndex = 2;

        public void Configure(MageController mage)
        {
            // update background art and charge images
            int requiredCharges = mage.AbilityRequiredCharges;
            // Sprites are looked up by name with the required charge count appended, so a mage
            // needing 5 charges uses ChargeBackground5 and ChargeSlice5.
            BackgroundImage.sprite = SpriteAtlas.GetSprite(String.Format("ChargeBackground{0}", requiredCharges));
            Sprite chargeSprite = SpriteAtlas.GetSprite(String.Format("ChargeSlice{0}", requiredCharges));
            // Integer division spreads the slices around the circle; with 5 required charges each
            // slice turns 72 degrees, so slot 3 sits at 216.
            int rotationPerCharge = 360 / requiredCharges;
            for (int i = 0; i < ChargeImages.Length; i++)
            {
                Image chargeImage = ChargeImages[i];
                // With 2 charges only slots 0 and 1 are active; the hidden slots are still given
                // the sprite and rotation.
                chargeImage.gameObject.SetActive(i < mage.Charges);
                chargeImage.sprite = chargeSprite;
                chargeImage.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, rotationPerCharge * i);
            }

            // update details tooltip
            AbilityTitleLabel.text = mage.AbilityTitle;

            string ability;
            switch (mage.AbilityTiming)
            {
                case Engine.AbilityTiming.AnyPhase:
                    ability = "Activate during any player's main phase:";
                    break;
                case Engine.AbilityTiming.YourPhase:
                    ability = "Activate during your main phase:";
                    break;
                case Engine.AbilityTiming.NemesisDrawPhase:
                    ability = "Activate during the nemesis draw phase:";
                    break;
                case Engine.AbilityTiming.AnyTurnOrderCardResolution:
                    ability = "Activate immediately after a turn order card is drawn:";
                    break;
                // An unrecognized timing still produces readable text and logs a warning instead
                // of throwing.
                default:
                    ability = "Unknown activation: " + mage.AbilityTiming;
                    Debug.LogWarning(ability);
                    break;
            }
            AbilityActivationLabel.text = ability;

            AbilityBodyLabel.text = TextHelper.ReplaceTemplates(mage.AbilityBody.ToRecursiveString(Environment.NewLine));
            // The label is hidden for a null or empty footnote; a null footnote leaves the
            // previous text in place while the label is hidden.
            AbilityFootnoteLabel.gameObject.SetActive(!String.IsNullOrEmpty(mage.AbilityFootnote));

            if (mage.AbilityFootnote != null)
            {
                AbilityFootnoteLabel.text = mage.AbilityFootnote;
            }

            // update button interactibility
            UpdateButton();
        }

        /// <summary>
        /// Time of the last pointer down, cleared on every click; null when no press was recorded.
        /// </summary>
        private float? _touchDownTime;

        public void OnPointerDown(PointerEventData eventData)
        {
            _touchDownTime = Time.time;
        }

        public void Clicked()
        {
            float? pressDuration = null;

            // prevent clicks being interpreted as taps during a long-press
            float pressEndTime = Time.time;
            if (_touchDownTime != null)
            {
                // For example, a press down at 10.0 s and a click at 10.8 s give a duration of 0.8
                // s.
                pressDuration = pressEndTime - _touchDownTime.Value;
            }
            // Clearing here measures each press once; if no pointer down was seen, the duration
            // stays null, the comparison below is false, and the click goes through.
            _touchDownTime = null;

            // HACK: prevent long-press from also counting as a click
            // mostly useful for arenabound jade potency - it feels weird to tap and find out you're giving away two charges
            if (Application.isMobilePlatform && pressDuration >= GameConstants.MobileLongPressDelay)
            {
                Debug.Log("ChargePanel.Click canceling click from long press");
                return;
            }

            // Only the first usable activation is honoured, in the order gain charge, spend
            // charges, ability, so one tap never triggers two handlers.
            if (_gainChargeActivation?.CanBeUsedByView == true)
            {
                _gainChargeCompletionHandler?.Invoke();
                return;
            }

            if (_spendChargesActivation?.CanBeUsedByView == true)
            {
                _spendChargesCompletionHandler?.Invoke();
                return;
            }

            if (_abilityActivation?.CanBeUsedByView == true)
            {
                _abilityCompletionHandler?.Invoke();
                return;
            }
        }

        public void UpdateButton()
        {
            // Button may be unassigned; the highlights and the label are still updated.
            if (Button != null)
            {
                // Interactive while any of the three activations is usable by the view.
                Button.interactable = _gainChargeActivation?.CanBeUsedByView == true
                    || _spendChargesActivation?.CanBeUsedByView == true
                    || _abilityActivation?.CanBeUsedByView == true;

                if (!Button.interactable)
                {
                    // Tutorial effects are turned off whenever the button is not interactive.
                    ShowTutorialEffects(show: false);
                }
            }

            SetHighlighted(_gainChargeActivation?.CanBeUsedByView == true, GainChargeHighlightIndex);
            SetHighlighted(_abilityActivation?.CanBeUsedByView == true, UseAbilityHighlightIndex);
            SetHighlighted(_spendChargesActivation?.CanBeUsedByView == true, SpendChargesHighlightIndex);

            if (BuyChargeLabel != null)
            {
                // The buy-charge label appears only when gaining a charge is usable and that gain
                // requires aether.
                BuyChargeLabel.gameObject.SetActive(_gainChargeActivation?.CanBeUsedByView == true && _gainChargeActivation?.RequireAether == true);
            }
        }

        public void ActivateForGainCharge(GainChargeActivation activation, Action completionHandler)
        {
            // Replaces any gain activation and handler stored earlier.
            _gainChargeActivation = activation;
            _gainChargeCompletionHandler = completionHandler;

            UpdateButton();
        }

        public void DeactivateForGainCharge(GainChargeActivation activation)
        {
            // Clears the stored gain activation so that Clicked and UpdateButton no longer
            // consider it.
            _gainChargeActivation = null;
            _gainChargeCompletionHandler = null;

            UpdateButton();
        }

        public void ActivateForSpendCharges(SpendChargesActivation activation, Action completionHandler)
        {
            _spendChargesActivation = activation;
            _spendChargesCompletionHandler = completionHandler;

            UpdateButton();
            // Spending charges also brings the panel in front; deactivation sends it back using
            // the charge panel sorting-order constant.
            SetInFront(true);
        }

        public void DeactivateForSpendCharges(SpendChargesActivation activation)
        {
            _spendChargesActivation = null;
            _spendChargesCompletionHandler = null;

            UpdateButton();
            SetInFront(false, GameConstants.ChargePanelSortingOrder, false);
        }

        public void ActivateForAbility(AbilityActivation activation, Action completionHandler)
        {
            _abilityActivation = activation;
            _abilityCompletionHandler = completionHandler;

            UpdateButton();
        }

        public void DeactivateForAbility(AbilityActivation activation)
        {
            _abilityActivation = null;
            _abilityCompletionHandler = null;

            UpdateButton();
        }
    }
}
