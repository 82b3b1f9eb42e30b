/*
 * On click of the attached Button, pushes the LevelName scene onto the menu stack and loads it in
 * place of the current scene; an empty LevelName only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra {
	[RequireComponent(typeof(Button))]
	public class PushViewControllerOnClick : MonoBehaviour {
		public string LevelName;

		void Awake() {
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(Push);
			}
		}
	
		void Push() {
			if (!string.IsNullOrEmpty(LevelName)) {
				MenuController.PushViewController(LevelName);
			} else {
				Debug.LogWarning("LevelName not set on PushViewControllerOnClick", this);
			}
		}
	}
}
