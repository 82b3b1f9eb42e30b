/*
 * Shows a tooltip after a delay when the pointer enters without dragging, and hides it on exit. A
 * shown tooltip stays transparent for one frame. It is then kept on screen if it sits on a
 * camera-space canvas, and made visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Handelabra.AeonsEnd.View
{
	public class TooltipHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public GameObject Tooltip;
		
		public void OnPointerEnter(PointerEventData eventData)
		{
			// No tooltip while something is being dragged.
			if (eventData.pointerDrag == null)
			{
				// The show is scheduled by method name, so HideTooltip's CancelInvoke stops a
				// pending show if the pointer leaves early.
				Invoke("ShowTooltip", GameConstants.TooltipShowDelay);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			HideTooltip();
		}

		public void ShowTooltip()
		{
			Tooltip.SetActive(true);

			CanvasGroup group = Tooltip.GetComponent<CanvasGroup>();
			if(group != null)
			{
				// Transparent until it has been positioned, so it never flashes at an off-screen
				// spot.
				group.alpha = 0;
			}

			StartCoroutine(MoveOnScreen());
		}

		private IEnumerator MoveOnScreen()
		{
			// Waiting one frame lets the newly activated tooltip be laid out before its rectangle
			// is moved.
			yield return null;

			RectTransform rectTransform = Tooltip.GetComponent<RectTransform>();
			if (rectTransform != null)
            {
				Canvas parentCanvas = rectTransform.GetComponentInParent<Canvas>();
                // Only screen-space-camera canvases are repositioned; others show the tooltip
                // where it is.
                if (parentCanvas != null && parentCanvas.renderMode == RenderMode.ScreenSpaceCamera)
                {
					rectTransform.MoveOnScreen(parentCanvas.worldCamera);
				}
				
			}

			CanvasGroup group = Tooltip.GetComponent<CanvasGroup>();
            if (group != null)
            {
				group.alpha = 1;
            }
		}

		public void HideTooltip()
		{
			Tooltip.SetActive(false);
			CancelInvoke("ShowTooltip");
		}
	}
}
