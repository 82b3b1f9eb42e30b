/*
 * Runs the main menu screen. Awake hands the scene's card prefabs to CardViewFactory. Start
 * removes leftover new-game and end-game containers, starts the menu music, shows Continue only
 * when a saved game exists, and signs in to the social service. Quick Play and New Game run
 * through the InterruptNewGameIfNecessary coroutine. It may show the tutorial popup or the
 * abandon-save panel and then waits, frame by frame, until one of the button handlers below
 * deactivates that panel before it runs the requested action.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class MainMenuViewController : ViewController
    {
        public Button ContinueButton;

        public GameObject TutorialPopup;

        public CardViewPrefabs CardViewPrefabs;

        public GameObject QuitConfirmPopup;

        public GameObject AbandonContinuePanel;

        /// <summary>
        /// Unity runs Awake before any Start in the scene, so the factory has its prefabs before
        /// card views are built.
        /// </summary>
        private void Awake()
        {
            CardViewFactory.CardViewPrefabs = this.CardViewPrefabs;
        }

        private void Start()
        {
            MenuController.RegisterForBackButton(this);

            // Clears containers left over from an earlier game so that a stale setup or result is
            // not picked up again.
            if (EndGameDataContainer.Instance != null)
                Destroy(EndGameDataContainer.Instance.gameObject);
        
            if (NewGameDataContainer.Instance != null)
                Destroy(NewGameDataContainer.Instance.gameObject);

            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusic, false);

            // The button's active state also serves as the "a save exists" flag that
            // InterruptNewGameIfNecessary checks later.
            ContinueButton.gameObject.SetActive(GameSerializer.HasContinue());

            // Set up the social helper
            SocialHelper.SetInstanceIfNull(new AESocialHelper());
            SocialHelper.InitializeStuff();

            // A failed sign-in is silently ignored here; only a success is logged.
            SocialHelper.AuthenticateIfNecessary((success, error) =>
            {
                if (success)
                {
                    Debug.Log("Social user is " + Social.localUser.userName);
                }
            });
        }

        private void Update()
        {
            // Back opens the quit confirmation instead of quitting directly; QuitClicked does the
            // actual exit.
            if (MenuController.ShouldGoBack(this))
            {
                Debug.Log("Back pressed!");
                QuitConfirmPopup.SetActive(true);
            }
        }

        /// <summary>
        /// Passing true to CreateInstance marks the container DontDestroyOnLoad, so the setup
        /// outlives a scene load.
        /// </summary>
        public void QuickPlay()
        {
            StartCoroutine(InterruptNewGameIfNecessary(() =>
            {
                // Skip straight to a quick-play game
                NewGameDataContainer.CreateInstance(true).ConfigureForQuickPlay();
                MenuController.PushViewController("Loading");
            }));
        }

        public void NewGame()
        {
            StartCoroutine(InterruptNewGameIfNecessary(() =>
            {
                // Go to the New Game panel
                MenuController.PushViewController("NewGame");
            }));
        }

        public void QuitClicked()
        {
            Debug.Log("Bye!");
            Application.Quit();
        }

        /// <summary>
        /// Returns true only while neither preference is set, so either opting out or finishing the
        /// tutorial suppresses the popup for good.
        /// </summary>
        public static bool ShouldShowTutorialPopup()
        {
            // Only show the tutorial popup if we haven't chosen to never show it
            // and we haven't completed the tutorial
            return !PlayerPrefsX.GetBool(GameConstants.PreventTutorialPopupKey)
                && !PlayerPrefsX.GetBool(GameConstants.CompletedTutorialKey);
        }

        /// <summary>
        /// Checks are made in priority order: tutorial popup first, then the abandon-save prompt,
        /// otherwise the action runs at once. After the popup closes, the action always runs,
        /// whichever button closed it. After the save prompt closes, the action runs only if the
        /// save is gone, so closing the panel while keeping the save cancels the new game.
        /// </summary>
        public IEnumerator InterruptNewGameIfNecessary(Action originalAction)
        {
            if (ShouldShowTutorialPopup())
            {
                Debug.Log("Showing tutorial popup");
                TutorialPopup.SetActive(true);
                while (TutorialPopup.activeSelf)
                    yield return null;

                // They clicked something, it's either the tutorial or the original action
                AnalyticsHelper.LogTutorialSkip();
                originalAction?.Invoke();
            }
            else if (ContinueButton.gameObject.activeSelf)
            {
                // AbandonContinuePressed hides this panel after removing the save, which ends the
                // wait below with HasContinue false.
                AbandonContinuePanel.SetActive(true);

                while (AbandonContinuePanel.activeSelf)
                    yield return null;

                // Only invoke the original action if their save got killed
                if (originalAction != null && !GameSerializer.HasContinue())
                    originalAction();
            }
            else
            {
                // We don't need to warn about anything, just go.
                originalAction?.Invoke();
            }
        }

        /// <summary>
        /// The preference is saved before the popup is hidden. Hiding the popup releases the
        /// waiting coroutine, which then runs the original action.
        /// </summary>
        public void PreventTutorialPopupClicked()
        {
            PlayerPrefsX.SetBool(GameConstants.PreventTutorialPopupKey, true);
            PlayerPrefsX.Save();
            TutorialPopup.SetActive(false);
        }

        /// <summary>
        /// Hiding the popup on its own is enough to let the coroutine continue with the original
        /// action.
        /// </summary>
        public void SkipTutorialClicked()
        {
            TutorialPopup.SetActive(false);
        }

        /// <summary>
        /// The popup is not deactivated here, so a waiting InterruptNewGameIfNecessary keeps
        /// looping while it stays active.
        /// </summary>
        public void PlayTutorialClicked()
        {
            AnalyticsHelper.LogTutorialStart();

            NewGameDataContainer.CreateInstance(true).ConfigureForTutorial();
            MenuController.PushViewController("Loading");
        }

        public void ContinueClicked()
        {
            PlayerPrefsX.SetBool("DebugReplay", false);
            MenuController.PushViewController("Loading");
        }

        /// <summary>
        /// Also erases the tutorial flags, so ShouldShowTutorialPopup returns true again.
        /// </summary>
        public void DebugClearPlayerPrefs()
        {
            PlayerPrefsX.DeleteAll();
            PlayerPrefsX.Save();
        }

        /// <summary>
        /// The save is loaded only to record the abandonment, and that step is skipped if loading
        /// returns null. The save is removed in either case.
        /// </summary>
        public void AbandonContinuePressed()
        {
            var game = GameSerializer.LoadContinueGame(null);
            if (game != null)
            {
                AESocialHelper.RecordAbandonedGame(game);
            }

            GameSerializer.RemoveContinue();
            AbandonContinuePanel.SetActive(false);
        }

        /// <summary>
        /// Authenticates first; the achievements UI opens only on a successful sign-in.
        /// </summary>
        public void ShowAchievementsClicked()
        {
            SocialHelper.AuthenticateIfNecessary((success, error) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }
}
