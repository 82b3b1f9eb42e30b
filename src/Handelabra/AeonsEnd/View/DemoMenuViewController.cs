/*
 * Runs the demo build's main menu. Awake hands the card prefabs to CardViewFactory. Start fades
 * the menu in, starts menu music, destroys game data containers left from a previous game and
 * wipes saved preferences. The play button sets up a tutorial game and pushes the loading screen.
 */
using DG.Tweening;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class DemoMenuViewController: MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public float FadeDelay;
        public float FadeDuration;
        public CardViewPrefabs CardViewPrefabs;

        private void Awake()
        {
            // Set in Awake, which Unity runs before any Start, so the factory has prefabs early.
            CardViewFactory.CardViewPrefabs = CardViewPrefabs;
        }

        private void Start()
        {
            MenuController.RegisterForBackButton(this);
            // The alpha set in the scene is kept as the fade target, so the menu fades from 0 back
            // to its authored value after FadeDelay.
            float endAlpha = CanvasGroup.alpha;
            CanvasGroup.alpha = 0;
            CanvasGroup.DOFade(endAlpha, FadeDuration).SetDelay(FadeDelay);
            MusicHelper.EnsureMusicIsPlaying("MainMenu");
            if (EndGameDataContainer.Instance != null)
            {
                // Removing leftover containers here means the next game builds its own data.
                Destroy(EndGameDataContainer.Instance);
            }
            if (NewGameDataContainer.Instance != null)
            {
                Destroy(NewGameDataContainer.Instance);
            }

            // Demo mode deletes all playerprefs every time it enters the menu
            PlayerPrefsX.DeleteAll();

            // Ensure default volumes are correct
            AudioHelper.UpdateEffectsVolumeFromPrefs();
            AudioHelper.UpdateMusicVolumeFromPrefs();
        }

        public void PlayDemoClicked()
        {
            var container = NewGameDataContainer.CreateInstance(true);

            container.ConfigureForTutorial();
            MenuController.PushViewController("Loading");
        }
    }
}
