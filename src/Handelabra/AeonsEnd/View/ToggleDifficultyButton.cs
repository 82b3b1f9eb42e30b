/*
 * Shows the name and description of the difficulty held in NewGameDataContainer.Instance,
 * refreshing every frame so that changes made elsewhere appear at once, and advances that
 * difficulty on each click.
 */
using Handelabra.AeonsEnd.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class ToggleDifficultyButton : MonoBehaviour
    {
        public TextMeshProUGUI ButtonLabel;
        public Button Button;
        public TextMeshProUGUI DescriptionLabel;

        private Difficulty Difficulty { get => NewGameDataContainer.Instance.Difficulty; }

        private void Start()
        {
            UpdateLabels();
        }

        private void Update()
        {
            UpdateLabels();
        }

        public void UpdateLabels()
        {
            string label = "Unknown";
            string description = "Unknown";
            // Without a container, or with a difficulty missing from DifficultyNames, both labels
            // show "Unknown".
            if(NewGameDataContainer.Instance != null)
            {
                var key = Difficulty;
                if(GameConstants.DifficultyNames.ContainsKey(key))
                {
                    label = GameConstants.DifficultyNames[key];
                    description = GameConstants.DifficultyDescriptions[key];
                }
            }

            ButtonLabel.text = label;
            DescriptionLabel.text = TextHelper.ReplaceTemplates(description);
        }

        /// <summary>
        /// Cycles the difficulty: Heroic wraps back to Casual, and any other value moves to the
        /// next enum value by adding one.
        /// </summary>
        public void Clicked()
        {
            Difficulty d;
            switch(Difficulty)
            {
                case Difficulty.Heroic:
                    d = Difficulty.Casual;
                    break;
                default:
                    d = Difficulty + 1;
                    break;
            }

            NewGameDataContainer.Instance.Difficulty = d;
        }
    }
}
