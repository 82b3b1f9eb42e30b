/*
 * On click of the attached Button, presents the LevelName scene as a modal over the current screen
 * with ViewControllerName and Arguments; an empty ViewControllerName falls back to LevelName plus
 * "ViewController", and an empty LevelName only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra {
	[RequireComponent(typeof(Button))]
	public class PresentModalViewControllerOnClick : MonoBehaviour {
		public string LevelName;
		public string ViewControllerName;
		public string[] Arguments;

		void Awake() {
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(Push);
			}
		}
	
		void Push() {
			if (!string.IsNullOrEmpty(LevelName)) {
				MenuController.PresentModalViewController(LevelName, ViewControllerName, Arguments);
			} else {
				Debug.LogWarning("LevelName not set on PresentModalViewControllerOnClick", this);
			}
		}
	}
}
