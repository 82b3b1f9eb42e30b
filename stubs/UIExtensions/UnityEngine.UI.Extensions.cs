// Stand-in for UIExtensions (UnityEngine.UI.Extensions): a plain replacement written from its callers in src/.
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points { get; set; }
    }
}
