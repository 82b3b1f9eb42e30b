// Stand-in for UnityEngine (UnityEngine.UI): a plain replacement written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; }
    }

    public enum Constraint
    {
        Flexible,
        FixedRowCount,
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; }
        public virtual bool raycastTarget { get; set; }
        public RectTransform rectTransform { get; }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedRowCount }
        public Vector2 cellSize { get; set; }
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; }
        public override void CalculateLayoutInputVertical() { throw new NotImplementedException(); }
        public override void SetLayoutHorizontal() { throw new NotImplementedException(); }
        public override void SetLayoutVertical() { throw new NotImplementedException(); }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { throw new NotImplementedException(); }
        public override void SetLayoutHorizontal() { throw new NotImplementedException(); }
        public override void SetLayoutVertical() { throw new NotImplementedException(); }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        protected List<RectTransform> rectChildren { get; }
        protected RectTransform rectTransform { get; }
        public virtual void CalculateLayoutInputHorizontal() { throw new NotImplementedException(); }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
    }

    public class Mask : UIBehaviour
    {
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
        public float maxValue { get; set; }
        public UnityEvent<float> onValueChanged { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
        public ToggleGroup group { get; set; }
        public UnityEvent<bool> onValueChanged { get; set; }
        public virtual void SetIsOnWithoutNotify(bool value) { throw new NotImplementedException(); }
    }

    public class ToggleGroup : UIBehaviour
    {
    }
}
