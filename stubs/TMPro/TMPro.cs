// Stand-in for TextMesh Pro (TMPro): text components keep their text and style; TMP_Dropdown keeps its options and value and raises onValueChanged. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal,
        SmallCaps,
    }

    /// <summary>A dropdown: a list of options and the index of the chosen one. Setting value raises onValueChanged when it changes.</summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> _options = new List<OptionData>();
        private int _value;
        private DropdownEvent _onValueChanged = new DropdownEvent();

        /// <summary>The options, in order. Never null.</summary>
        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value ?? new List<OptionData>(); }
        }

        /// <summary>Index of the chosen option.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                _onValueChanged.Invoke(value);
            }
        }

        /// <summary>Raised with the new index when value changes. Never null.</summary>
        public DropdownEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value ?? new DropdownEvent(); }
        }

        /// <summary>Removes every option; the chosen index goes back to 0 without raising onValueChanged.</summary>
        public virtual void ClearOptions()
        {
            _options.Clear();
            _value = 0;
        }

        /// <summary>Appends one option per string.</summary>
        public virtual void AddOptions(List<string> options)
        {
            foreach (var text in options)
            {
                _options.Add(new OptionData(text));
            }
        }
    }

    /// <summary>Base of the TextMesh Pro text components: keeps the text, style and colour. alpha is the alpha of color.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public FontStyles fontStyle { get; set; }

        public float alpha
        {
            get { return color.a; }
            set
            {
                var c = color;
                c.a = value;
                color = c;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
