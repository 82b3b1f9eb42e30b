// Stand-in for TMPro (TMPro): a plain replacement written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal,
        SmallCaps,
    }

    public class OptionData
    {
        public OptionData() { }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData { }
        public int value { get; set; }
        public virtual void ClearOptions() { throw new NotImplementedException(); }
        public virtual void AddOptions(List<string> options) { throw new NotImplementedException(); }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; }
        public FontStyles fontStyle { get; set; }
        public float alpha { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
