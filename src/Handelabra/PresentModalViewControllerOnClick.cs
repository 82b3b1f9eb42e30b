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
				string levelName = LevelName;
				string vcName = ViewControllerName;
				object[] args = Arguments;
				MenuController.PresentModalViewController(levelName, vcName, args);
			} else {
				Debug.LogWarning("LevelName not set on PresentModalViewControllerOnClick", this);
			}
		}
	}
}
