/*
 * A grid layout that keeps RegularSpacing between children, or uses negative horizontal spacing so
 * they overlap just enough to fit the width. For example, 3 children of 400 in a width of 1000
 * give (1000-1200)/2 = -100. Vertical spacing is always zero.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class PlayAreaLayout : GridLayoutGroup
    {
        public float RegularSpacing;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            UpdateSpacing();
        }

        private void UpdateSpacing()
        {
            var width = rectTransform.rect.size[0];
            var count = rectChildren.Count;

            var childWidth = rectChildren.Select(c => c.rect.width).Sum();
            var spacingX = RegularSpacing;

            if (count > 1 && childWidth > width)
            {
                spacingX = (width - childWidth) / (count - 1);
            }

            spacing = new Vector2(spacingX, 0);
        }
    }
}
