/*
 * Holds a timeout counter that is set from TimeoutSeconds at Start; KeepPlayingClicked restores
 * the full timeout and hides the blocking panel.
 */
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class DemoPanel: MonoBehaviour
    {
        public float TimeoutSeconds;
        public GameObject BlockingPanel;
        private float _secondsRemaining;

        private void Start()
        {
            _secondsRemaining = TimeoutSeconds;
        }

        private void Update()
        {
        }

        public void KeepPlayingClicked()
        {
            _secondsRemaining = TimeoutSeconds;
            BlockingPanel.SetActive(false);
        }
    }
}
