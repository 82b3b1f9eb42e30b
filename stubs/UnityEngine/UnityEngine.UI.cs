// Stand-in for Unity UI (UnityEngine.UI): the UI components keep their values and raise their events
// (Button.onClick, Toggle with ToggleGroup, Slider); nothing is drawn and no layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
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
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        /// <summary>Raised when the button is clicked. Never null.</summary>
        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value ?? new ButtonClickedEvent(); }
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public virtual bool raycastTarget { get; set; } = true;

        /// <summary>The RectTransform of the object this graphic is on (null if its transform is a plain Transform).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
    }

    /// <summary>Keeps its grid settings; the stand-in does not place the children.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedRowCount }

        public Vector2 cellSize { get; set; }
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; }

        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    /// <summary>Keeps its spacing; the stand-in does not place the children.</summary>
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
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
        public string text { get; set; } = "";
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
    }

    /// <summary>
    /// Base of the layout groups. CalculateLayoutInputHorizontal gathers the children that take part in the
    /// layout (rectChildren: active RectTransform children not ignored by a LayoutElement); positions and sizes
    /// are not computed, since nothing is rendered.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [NonSerialized] private readonly List<RectTransform> _rectChildren = new List<RectTransform>();

        protected List<RectTransform> rectChildren
        {
            get { return _rectChildren; }
        }

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
            _rectChildren.Clear();
            var t = transform;
            if (t == null) return;
            for (int i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy) continue;
                var elements = child.GetComponents<LayoutElement>();
                if (elements.Length == 0 || elements.Any(e => !e.ignoreLayout))
                {
                    _rectChildren.Add(child);
                }
            }
        }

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

    /// <summary>Keeps its scroll position; there is no content to move.</summary>
    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A value between minValue and maxValue; setting it clamps it and raises onValueChanged when it changes.</summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _minValue = 0f;
        private float _maxValue = 1f;
        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue == value) return;
                _minValue = value;
                Set(_value, true);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue == value) return;
                _maxValue = value;
                Set(_value, true);
            }
        }

        public float value
        {
            get { return _value; }
            set { Set(value, true); }
        }

        /// <summary>Raised with the new value when it changes. Never null.</summary>
        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value ?? new SliderEvent(); }
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = input;
            if (newValue < _minValue) newValue = _minValue;
            else if (newValue > _maxValue) newValue = _maxValue;
            if (_value == newValue) return;
            _value = newValue;
            if (sendCallback) _onValueChanged.Invoke(newValue);
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    /// <summary>
    /// An on/off switch. Setting isOn raises onValueChanged when the value changes. In a ToggleGroup, turning
    /// a toggle on turns the other toggles of the group off; if the group does not allow switch-off, the last
    /// toggle on cannot be turned off.
    /// </summary>
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        // Every toggle made, so that a group can find its members (copies made by Instantiate included).
        private static readonly List<WeakReference<Toggle>> s_Toggles = new List<WeakReference<Toggle>>();

        private bool _isOn;
        private ToggleGroup _group;
        private ToggleEvent _onValueChanged = new ToggleEvent();

        public Toggle()
        {
            lock (s_Toggles)
            {
                s_Toggles.Add(new WeakReference<Toggle>(this));
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (_isOn && HasGroup)
                {
                    _group.TurnOthersOff(this, true);
                }
            }
        }

        /// <summary>Raised with the new value when it changes. Never null.</summary>
        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value ?? new ToggleEvent(); }
        }

        /// <summary>Sets isOn without raising onValueChanged (the group rules still apply, also silently).</summary>
        public virtual void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private bool HasGroup
        {
            get { return !ReferenceEquals(_group, null) && _group; }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (_isOn == value) return;
            if (!value && HasGroup && !_group.allowSwitchOff && !_group.AnyOtherToggleOn(this))
            {
                return;
            }
            _isOn = value;
            if (value && HasGroup)
            {
                _group.TurnOthersOff(this, sendCallback);
            }
            if (sendCallback) _onValueChanged.Invoke(value);
        }

        internal void SetFromGroup(bool value, bool sendCallback)
        {
            Set(value, sendCallback);
        }

        internal static List<Toggle> MembersOf(ToggleGroup group)
        {
            var members = new List<Toggle>();
            lock (s_Toggles)
            {
                s_Toggles.RemoveAll(w => !w.TryGetTarget(out _));
                foreach (var w in s_Toggles)
                {
                    if (w.TryGetTarget(out var t) && ReferenceEquals(t._group, group) && t)
                    {
                        members.Add(t);
                    }
                }
            }
            return members;
        }
    }

    /// <summary>Its members are the toggles whose group is this group.</summary>
    public class ToggleGroup : UIBehaviour
    {
        /// <summary>Whether all toggles of the group may be off at once.</summary>
        public bool allowSwitchOff { get; set; }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            return Toggle.MembersOf(this).Any(t => !ReferenceEquals(t, toggle) && t.isOn);
        }

        internal void TurnOthersOff(Toggle toggle, bool sendCallback)
        {
            foreach (var t in Toggle.MembersOf(this))
            {
                if (!ReferenceEquals(t, toggle) && t.isOn)
                {
                    t.SetFromGroup(false, sendCallback);
                }
            }
        }
    }
}
