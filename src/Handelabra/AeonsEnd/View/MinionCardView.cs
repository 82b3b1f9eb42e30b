/*
 * Shows a minion card on top of the nemesis card layout. It displays life, wires a damage-target
 * control, appends the persistent effect text, and lets clicks the base view ignores select the
 * minion as a damage target.
 */
using System;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class MinionCardView : NemesisCardView
    {
        public TextMeshProUGUI LifeLabel;
        public DamageTargetView DamageTargetView;

        public override void Configure(CardController card, bool frontSide)
        {
            base.Configure(card, frontSide);
            var nemesisCard = card as NemesisCardController;

            if (LifeLabel != null)
                LifeLabel.text = $"{nemesisCard.Life ?? nemesisCard.MaxLife}";

            if (DamageTargetView != null)
                DamageTargetView.Configure(card);
        }

        protected override string GetBodyText(bool shortText)
        {
            var bodyText = base.GetBodyText(shortText);
            var nemesisCard = Card as NemesisCardController;
            var effectBody = (shortText
                ? nemesisCard.ShortPersistentEffectBody
                : nemesisCard.PersistentEffectBody);
            if (effectBody != null)
            {
                var effectText = effectBody.ToRecursiveString(Environment.NewLine);
                // In the compact short layout (UseShortBody and shortText both true), the
                // PERSISTENT heading and the separating newline are both dropped, so the effect
                // text is joined directly onto the base text.
                if (!UseShortBody || !shortText)
                    effectText = "<b>PERSISTENT:</b> " + effectText;
                if ((!UseShortBody || !shortText) && !string.IsNullOrEmpty(bodyText))
                    bodyText += Environment.NewLine;
                bodyText += TextHelper.ReplaceTemplates(effectText, null, shortText);
            }

            return bodyText;
        }

        public void AdjustLife(int adjustment)
        {
            if (LifeLabel != null)
                LifeLabel.AdjustNumber(adjustment);
        }

        /// <summary>
        /// Returns the base result even when the click was forwarded to DamageTargetView.
        /// </summary>
        protected override bool HandleClick()
        {
            var clicked = base.HandleClick();
            if (!clicked && DamageTargetView != null)
                DamageTargetView.SelectButtonClicked();

            return clicked;
        }
    }
}
