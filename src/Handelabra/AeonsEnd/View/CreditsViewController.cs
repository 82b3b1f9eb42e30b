/*
 * Shows one of several text assets in a scrolling label, cycling to the next on each toggle, and
 * shows the gradient overlays only for the first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Handelabra.AeonsEnd.View
{
	public class CreditsViewController : ViewController
	{
		public ScrollRect ScrollView;
		public TextAsset[] Contents;
		public TextMeshProUGUI ContentLabel;
		public GameObject[] Gradients;

		private int _contentIndex;

		private void Start()
		{
			_contentIndex = 0;
			ContentLabel.text = Contents[0].text;
		}

		public void ToggleContents()
		{
			_contentIndex++;
			if (_contentIndex >= Contents.Length) _contentIndex = 0;
			ContentLabel.text = Contents[_contentIndex].text;
			// A normalized vertical position of 1 is the top, so each new text starts scrolled to
			// its beginning.
			ScrollView.verticalNormalizedPosition = 1;
			foreach (var gradient in Gradients) gradient.SetActive(_contentIndex == 0);
		}
	}
}
