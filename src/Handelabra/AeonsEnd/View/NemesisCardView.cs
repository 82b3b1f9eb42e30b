/*
 * Renders nemesis deck cards. Configure fills the owner, tier, background, owner icon and power
 * counter from a NemesisCardController. GetBodyText appends the to-discard, immediately and power
 * sections after the base body, in that order. For a discard-power-card choice, Activate stores an
 * activation and a callback and adds the activation to the click activations, and Deactivate
 * removes and clears them. HandleClick fires the callback only for clicks the base view did not
 * consume.
 */
using System;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class NemesisCardView : CardView
    {
        public Image OwnerImage;
        public TextMeshProUGUI OwnerLabel;
        public TextMeshProUGUI TierLabel;
        public GameObject PowerIndicator;
        public TextMeshProUGUI PowerLabel;
        /// <summary>
        /// Set by ActivateForDiscardPowerCard and cleared by DeactivateForDiscardPowerCard;
        /// NonSerialized keeps them out of the component's serialized data.
        /// </summary>
        [NonSerialized] private DiscardPowerCardActivation _discardPowerCardActivation;
        [NonSerialized] private Action _discardPowerCardCompletionHandler;

        public override void Configure(CardController card, bool frontSide)
        {
            base.Configure(card, frontSide);
            var nemesisCard = card as NemesisCardController;
            if (CardTypeLabel != null)
                CardTypeLabel.text = nemesisCard.NemesisCardType.ToString();

            if (OwnerLabel != null)
            {
                // Cards without a nemesis identifier or an owner nemesis are labelled Basic.
                if (nemesisCard != null
                    && nemesisCard.NemesisIdentifier != null
                    && nemesisCard.OwnerNemesis != null)
                    OwnerLabel.text = nemesisCard.OwnerNemesis.Title;
                else
                    OwnerLabel.text = "Basic";
            }

            if (TierLabel != null)
                TierLabel.text = nemesisCard.Tier.ToString();

            // The background sprite name comes from the card type; for example, a Minion card uses
            // "Background-Minion".
            if (BodyBackgroundImage != null
                && SupportAtlas != null)
                BodyBackgroundImage.sprite =
                    SupportAtlas.GetSprite($"Background-{nemesisCard.NemesisCardType}");

            if (OwnerImage != null
                && SupportAtlas != null)
            {
                // The owner icon is hidden when there is no nemesis identifier or the atlas has no
                // sprite for it. Minions use the OwnerMinion prefix, so identifier X on a minion
                // looks up "OwnerMinion-X".
                if (nemesisCard.NemesisIdentifier == null)
                {
                    OwnerImage.enabled = false;
                }
                else
                {
                    string prefix = nemesisCard.NemesisCardType == Engine.NemesisCardType.Minion
                        ? "OwnerMinion"
                        : "Owner";
                    OwnerImage.sprite = SupportAtlas.GetSprite($"{prefix}-{nemesisCard.NemesisIdentifier}");
                    OwnerImage.enabled = (OwnerImage.sprite != null);
                }
            }

            if (PowerIndicator != null)
            {
                // The counter appears only for cards with an initial power count. It shows the
                // current count, falling back to the initial one; for example, PowerCount null and
                // InitialPowerCount 3 shows 3.
                PowerIndicator.gameObject.SetActive(nemesisCard.InitialPowerCount.HasValue);
                var number = nemesisCard.PowerCount ?? nemesisCard.InitialPowerCount;
                PowerLabel.text = $"{number}";
            }
        }

        protected override string GetBodyText(bool shortText)
        {
            var bodyText = base.GetBodyText(shortText);
            var nemesisCard = Card as NemesisCardController;
            var discardBody = (shortText ? nemesisCard.ShortToDiscardEffectBody : nemesisCard.ToDiscardEffectBody);
            if (discardBody != null)
            {
                var effectText = discardBody.ToRecursiveString(Environment.NewLine);
                // Short text marks the section with an inline sprite tag instead of the bold
                // heading.
                if (shortText)
                    effectText = "<sprite name=\"ToDiscard\">" + effectText;
                else
                    effectText = "<b>TO DISCARD:</b> " + effectText;
                if (!string.IsNullOrEmpty(bodyText))
                    bodyText += Environment.NewLine;
                bodyText += TextHelper.ReplaceTemplates(effectText, null, shortText);
            }

            var immediatelyBody =
                (shortText ? nemesisCard.ShortImmediatelyEffectBody : nemesisCard.ImmediatelyEffectBody);
            if (immediatelyBody != null)
            {
                var effectText = immediatelyBody.ToRecursiveString(Environment.NewLine);
                // As with persistent effects on minions, the compact short layout drops both the
                // heading and the leading newline.
                if (!UseShortBody || !shortText)
                    effectText = "<b>IMMEDIATELY:</b> " + effectText;
                if ((!UseShortBody || !shortText) && !string.IsNullOrEmpty(bodyText))
                    bodyText += Environment.NewLine;
                bodyText += TextHelper.ReplaceTemplates(effectText, null, shortText);
            }

            var powerBody =
                (shortText ? nemesisCard.ShortPowerEffectBody : nemesisCard.PowerEffectBody);
            if (powerBody != null)
            {
                var effectText = powerBody.ToRecursiveString(Environment.NewLine);
                // The full heading carries the starting power count, such as "POWER 3:"; the short
                // form has no heading.
                if (!shortText)
                    effectText = $"<b>POWER {nemesisCard.InitialPowerCount}:</b> {effectText}";
                if (!string.IsNullOrEmpty(bodyText))
                    bodyText += Environment.NewLine;
                bodyText += TextHelper.ReplaceTemplates(effectText, null, shortText);
                
                // Cards with a power effect get a PointerSFX component with its pointer-enter
                // effect turned off. The null check stops later calls from adding a second
                // component.
                if(gameObject.GetComponent<PointerSFX>() == null)
                    gameObject.AddComponent<PointerSFX>().PlayPointerEnterEffect = false;
            }

            return bodyText;
        }

        public void AdjustPowerTokens(int adjustment)
        {
            if (PowerLabel != null)
                PowerLabel.AdjustNumber(adjustment);
        }

        public void ActivateForDiscardPowerCard(DiscardPowerCardActivation activation, Action completionHandler)
        {
            _discardPowerCardActivation = activation;
            _discardPowerCardCompletionHandler = completionHandler;
            _clickActivations.Add(_discardPowerCardActivation);
            // Refreshes the interaction state so the newly added activation takes effect.
            UpdateInteractions();
        }

        public void DeactivateForDiscardPowerCard(DiscardPowerCardActivation activation)
        {
            _clickActivations.Remove(_discardPowerCardActivation);
            _discardPowerCardActivation = null;
            _discardPowerCardCompletionHandler = null;
            UpdateInteractions();
        }

        public void UpdateDisplayForDiscardPowerCard(DiscardPowerCardActivation activation)
        {
            UpdateInteractions();
        }

        protected override bool HandleClick()
        {
            var clicked = base.HandleClick();
            if (!clicked)
            {
                // Runs only for clicks the base view did not handle, and only while the stored
                // activation reports that the view can use it.
                if (_discardPowerCardActivation?.CanBeUsedByView == true)
                    _discardPowerCardCompletionHandler?.Invoke();
            }

            return clicked;
        }
    }
}
