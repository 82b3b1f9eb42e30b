using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The tooltip beside a card or mage view: the card's title and its rules text, shown at its scale factor (a zoomed
    /// mage's tooltips are scaled back to their own size).
    /// </summary>
    public class CardViewTooltip : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;

        public float ScaleFactor { get; set; } = 1f;

        private void OnEnable()
        {
            // Scale is applied only on enable, so ScaleFactor must be set before the tooltip is
            // enabled. A change while it is shown waits for the next enable.
            transform.localScale = Vector3.one * ScaleFactor;
        }

        public void Configure(CardController card, string bodyText)
        {
            // A null card leaves the title empty while the body is still shown.
            TitleLabel.text = card?.Title;
            BodyLabel.text = bodyText;
        }
    }
}
