/*
 * On click of the attached Button, unwinds the menu stack to the screen named by LevelName; an
 * empty LevelName only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra {
	[RequireComponent(typeof(Button))]
	public class PopToViewControllerOnClick : MonoBehaviour {
		public string LevelName;

		void Awake() {
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(Pop);
			}
		}
	
		void Pop() {
			if (!string.IsNullOrEmpty(LevelName)) {
				MenuController.PopToViewController(LevelName);
			} else {
				Debug.LogWarning("LevelName not set on PopToViewControllerOnClick", this);
			}
		}
	}
}
