using UnityEngine;
using UnityEngine.EventSystems;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// Plays the pointer sound effects of the object it is on: a light click when the pointer enters it
    /// (unless PlayPointerEnterEffect is off) and a heavy click when it is clicked.
    /// </summary>
    public class PointerSFX : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        public bool PlayPointerEnterEffect { get; set; } = true;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // pointerDrag is non-null while something is being dragged, so dragging across this
            // object plays no light click.
            if (PlayPointerEnterEffect && eventData.pointerDrag == null)
            {
                EffectsHelper.PlayEffect(GameConstants.EffectClickLight, false);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            EffectsHelper.PlayEffect(GameConstants.EffectClickHeavy, false);
        }
    }
}
