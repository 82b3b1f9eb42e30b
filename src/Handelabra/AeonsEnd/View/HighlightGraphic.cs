/*
 * Shows or hides a highlight and, while it is shown, pulses its graphic (AlternateGraphic if set,
 * otherwise the Graphic on this object) endlessly between two colours.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    [RequireComponent(typeof(Graphic))]
    public class HighlightGraphic : MonoBehaviour
    {
        public Color HighlightStartColor;
        public Color HighlightEndColor;
        public float HighlightFadeDuration;
        public Graphic AlternateGraphic;

        private bool _highlighted;

        private void OnEnable()
        {
            UpdateHighlightColor();
        }

        public void SetHighlighted(bool highlighted)
        {
            // Only a change of state does anything; activating the object runs OnEnable, which
            // restarts the pulse from HighlightStartColor.
            if (highlighted != _highlighted)
            {
                Graphic graphic = AlternateGraphic;
                if (ReferenceEquals(graphic, null))
                {
                    graphic = GetComponent<Graphic>();
                }
                gameObject.SetActive(highlighted);
                graphic.color = HighlightStartColor;
                _highlighted = highlighted;
            }
        }

        public void UpdateHighlightColor()
        {
            var graphic = AlternateGraphic ?? GetComponent<Graphic>();
            graphic.color = HighlightStartColor;
            // Killing earlier tweens first keeps repeated calls from stacking; -1 loops with Yoyo
            // ping-pongs forever.
            graphic.DOKill();
            graphic.DOColor(HighlightEndColor, HighlightFadeDuration).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
