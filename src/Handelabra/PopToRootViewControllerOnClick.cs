/*
 * Makes the attached Button unwind the menu stack to its root screen on click, through
 * MenuController.PopToRootViewController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra {
	[RequireComponent(typeof(Button))]
	public class PopToRootViewControllerOnClick : MonoBehaviour {
		void Awake() {
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(Pop);
			}
		}
	
		void Pop() {
			MenuController.PopToRootViewController();
		}
	}
}
