/*
 * Full-screen dimming overlay that fades between two colors with DOTween and can optionally be
 * dismissed by a click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class DimmingPanel : MonoBehaviour
	{
		public Image Image;
		public Color HiddenColor;
		public Color ShowingColor;
		public Button HideButton;

		private bool _shouldBeShown;

		public void Show(bool animated = true, bool clickToHide = false)
		{
			gameObject.SetActive(true);
			_shouldBeShown = true;
			if (animated)
			{
				Image.color = HiddenColor;
				Image.DOColor(ShowingColor, GameConstants.FadeDuration);
			}
			else
			{
				Image.color = ShowingColor;
			}
			// Clicks reach the image and the hide button only when clickToHide is set.
			Image.raycastTarget = clickToHide;
			HideButton.interactable = clickToHide;
		}

		public void Hide(bool animated = true)
		{
			_shouldBeShown = false;
			if (animated)
			{
				Image.DOColor(HiddenColor, GameConstants.FadeDuration).OnComplete(delegate
				{
					// The flag is checked again after the fade, so a Show called during a fade-out
					// keeps the panel active.
					if (!_shouldBeShown)
					{
						gameObject.SetActive(false);
					}
				});
				return;
			}
			gameObject.SetActive(false);
		}

		public void Clicked()
		{
			Hide();
		}

	}
}
