using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// A toggle that also answers a double click (or a right click) with OnDoubleClick, as the new-game pickers
    /// use to show an item's full card; a single click switches it.
    /// </summary>
    public class DoubleClickToggle : Toggle, IPointerClickHandler
    {
        public UnityEvent OnDoubleClick { get; set; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // A double click or right click never switches the toggle. It fires even when the
            // toggle is not interactable.
            if (eventData.clickCount >= 2 || eventData.button == PointerEventData.InputButton.Right)
            {
                OnDoubleClick.Invoke();
            }
            else if (interactable)
            {
                isOn = !isOn;
            }
        }
    }
}
