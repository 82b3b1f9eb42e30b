using UnityEngine;
using UnityEngine.UI;

namespace Handelabra {
	/// <summary>
	/// Registration and unregistration follow OnEnable and OnDisable, so only enabled buttons stay
	/// registered.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class BackButton : MonoBehaviour {
		public bool ShowOnAndroid;

		void Start() {
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(GoBack);
			}
		}

        void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

        void Update()
        {
            // Polled every frame; key presses and clicks both end in GoBack.
            if (MenuController.ShouldGoBack(this))
            {
                Debug.Log("Keyboard/hardware back button pressed: " + name, this);
                GoBack();
            }
        }

		// This is attached to the button's Unity click event,
		// but is separate from it so we can also use it for
		// handling Android back key clicks.
		public void GoBack() {
			MenuController.GoBack();
		}
	}
}
