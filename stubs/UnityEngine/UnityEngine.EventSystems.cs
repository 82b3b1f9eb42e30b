// Stand-in for UnityEngine (UnityEngine.EventSystems): a plain replacement written from its callers in src/.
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

    public enum InputButton
    {
        Left,
        Right,
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right }
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
