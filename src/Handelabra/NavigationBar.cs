/*
 * Drives a navigation bar's title text and optional right-hand button from inspector values,
 * applying them once in Start and afterwards through the setters, and relays right-button clicks
 * to a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Handelabra {
	public class NavigationBar : MonoBehaviour {
		public Button BackButton;
		public TextMeshProUGUI TitleLabel;
		public Button RightButton;
		public TextMeshProUGUI RightButtonLabel;
		public string Title;
		public bool ShowRightButton;
		public string RightButtonTitle;
		public UnityEvent RightButtonClicked;

		void Start () {
			SetTitle(Title);
			SetRightButtonVisible(ShowRightButton, RightButtonTitle);
		}
		
		/// <summary>
		/// Forwards to RightButtonClicked; the null check skips the call when no event was
		/// assigned.
		/// </summary>
		public void RightButtonClicked_Internal() {
			if (RightButtonClicked != null) {
				RightButtonClicked.Invoke();
			}
		}

		public void SetTitle(string text) {
			// Null or empty text is ignored, so both Title and the label keep their previous
			// value.
			if (!string.IsNullOrEmpty(text)) {
				Title = text;
				if (TitleLabel != null) {
					TitleLabel.text = Title;
				}
			}
		}

		public void SetRightButtonVisible(bool show, string title) {
			ShowRightButton = show;
			RightButtonTitle = title;
			if (RightButton != null) {
				if (RightButtonLabel != null) {
					RightButtonLabel.text = title;
				}
				RightButton.gameObject.SetActive(show);
			}
		}
	}
}
