using UnityEngine;

// Android's hardware Back and Menu buttons arrive as the Escape and Menu keys.

namespace Handelabra {
	public static class AndroidHelper {

		public static bool IsBackButtonPressed() {
			// True only in the frame the key goes down, so a held button counts once.
			return Input.GetKeyDown(KeyCode.Escape);
		}

		public static bool IsMenuButtonPressed() {
			return Input.GetKeyDown(KeyCode.Menu);
		}
	}
}
