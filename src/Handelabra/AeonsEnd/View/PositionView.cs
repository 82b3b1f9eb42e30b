/*
 * Marks a position as aligned by showing or hiding its selected-state image; the base Image is
 * left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class PositionView : BaseView
    {
        public Image Image;
        public Image SelectedImage;

        public void SetAligned(bool aligned)
        {
            SelectedImage.gameObject.SetActive(aligned);
        }
    }
}
