using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Attach to any script. The version should show up on screen.

namespace Handelabra {
	public class VersionLabel : MonoBehaviour {

		public string Prefix;

		/// <summary>
		/// Writes the label to a legacy Text, a TextMeshProUGUI, or both, whichever are on this
		/// object.
		/// </summary>
		void Start() {
			string label = Prefix + BuildInfo.VersionString;
			Text t = GetComponent<Text>();
			if (t != null) {
				t.text = label;
			}
			TextMeshProUGUI tmpUGUI = GetComponent<TextMeshProUGUI>();
			if (tmpUGUI != null) {
				tmpUGUI.text = label;
			}
		}
	}
}
