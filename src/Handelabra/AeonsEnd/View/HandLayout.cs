/*
 * Lays out hand cards in a row that squeezes them into overlap when they would not fit, then fans
 * them so cards tilt further and sit lower the farther they are from the middle. Spacing is set
 * during the horizontal input pass, and the fan is applied after each base layout pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Handelabra.AeonsEnd.View
{
    public class HandLayout : HorizontalLayoutGroup
    {
        public float RegularSpacing;

        public float RotationFactor = 1f;

        public float YFactor = 1f;

        public override void SetLayoutHorizontal()
        {
            base.SetLayoutHorizontal();

            UpdateRotation();
        }

        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();

            UpdateRotation();
        }

        public override void CalculateLayoutInputVertical()
        {
            base.CalculateLayoutInputVertical();
        }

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

            // Example: width 1000 with five 250-wide cards (1250 in total) gives spacing
            // (1000-1250)/4 = -62.5, so the cards overlap just enough to fit. One card, or room to
            // spare, uses RegularSpacing.
            if (count > 1 && childWidth > width)
            {
                spacing = (width - childWidth) / (count - 1);
            }
            else
            {
                spacing = RegularSpacing;
            }
        }

        private void UpdateRotation()
        {
            var count = rectChildren.Count;
            if (count == 0)
            {
                return;
            }

            var totalRotation = count * RotationFactor;
            // This reduces to 2 * RotationFactor per half-step from the middle. Example with four
            // cards: the offsets are 1.5, 0.5, 0.5, 1.5, giving rotations 3R, R, -R, -3R and drops
            // of 3Y, Y, Y, 3Y.
            var rotationStep = 2 * totalRotation / count;

            var halfCount = count / 2f;

            for (int i = 0; i < count; i++)
            {
                var card = rectChildren[i];

                var offset = Mathf.Abs(i - halfCount + 0.5f);

                float rot = rotationStep * offset;
                float y = 0;

                for (int j = 0; j < offset; j++)
                {
                    y += YFactor * (j + 1);
                }

                // Cards to the right of the middle get the negated angle, so the fan is symmetric.
                if (i + 0.5f > halfCount)
                {
                    rot = -rot;
                }

                card.localRotation = Quaternion.Euler(0f, 0f, rot);

                card.localPosition += Vector3.down * y;
            }
        }
    }
}
