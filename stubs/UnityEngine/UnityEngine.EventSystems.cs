// Stand-in for Unity's event system types (UnityEngine.EventSystems): UIBehaviour, the pointer/drag handler interfaces and the event data they receive. No raycasting or input module: the host fills PointerEventData and calls the handlers.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Data of one pointer event. The host that raises the event sets what it knows; handlers read and may change it (e.g. clear pointerDrag to cancel a drag).</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right }

        /// <summary>The object being dragged, if any.</summary>
        public GameObject pointerDrag { get; set; }

        /// <summary>Current pointer position in screen coordinates.</summary>
        public Vector2 position { get; set; }

        public InputButton button { get; set; }

        /// <summary>Number of clicks in a row (2 for a double click).</summary>
        public int clickCount { get; set; }

        /// <summary>Camera of the canvas the press happened on (null for a screen-space overlay canvas).</summary>
        public Camera pressEventCamera { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
