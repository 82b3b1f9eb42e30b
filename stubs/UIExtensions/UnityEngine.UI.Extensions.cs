// Stand-in for the Unity UI Extensions package (UnityEngine.UI.Extensions): UILineRenderer keeps its points; no line is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        /// <summary>The points of the line, in local coordinates (null for no line).</summary>
        public Vector2[] Points { get; set; }
    }
}
