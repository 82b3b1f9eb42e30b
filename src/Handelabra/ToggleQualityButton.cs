/*
 * Steps Unity's quality level up or down and keeps an optional label and increase and decrease
 * buttons in step with the current level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra
{
	public class ToggleQualityButton : MonoBehaviour
    {
		public Text ToggleQualityButtonLabel;
		public Button IncreaseButton;
		public Button ReduceButton;
		public string Prefix;

		private void Start()
        {
			UpdateQualityButton();
        }

        private void Update()
        {
        }

        public void ToggleQualityClicked()
        {
			ChangeQuality(1);
        }

		public void IncreaseQuality()
        {
			ChangeQuality(1);
		}

		public void ReduceQuality()
        {
			ChangeQuality(-1);
		}

		/// <summary>
		/// The level wraps at both ends: with three levels (0 to 2), 2 + 1 becomes 0 and 0 - 1
		/// becomes 2, so ToggleQualityClicked cycles endlessly.
		/// </summary>
		private void ChangeQuality(int change)
        {
            int newLevel = QualitySettings.GetQualityLevel() + change;
			if (newLevel >= QualitySettings.names.Length)
            {
				newLevel = 0;
			}
            else if (newLevel < 0)
            {
				newLevel = QualitySettings.names.Length - 1;
			}

			QualitySettings.SetQualityLevel(newLevel, false);
			UpdateQualityButton();
		}

        private void UpdateQualityButton()
        {
			int currentLevel = QualitySettings.GetQualityLevel();

            if (ToggleQualityButtonLabel != null)
            {
				string label = QualitySettings.names[currentLevel];
				ToggleQualityButtonLabel.text = Prefix + label;
			}

            if (IncreaseButton != null)
            {
				// Unlike ChangeQuality, which wraps, the buttons stop at the ends: Increase is
				// disabled at the highest level and Reduce at level 0.
				IncreaseButton.interactable = currentLevel < (QualitySettings.names.Length - 1);
			}

            if (ReduceButton != null)
            {
				ReduceButton.interactable = currentLevel > 0;
			}
		}
	}
}
