/*
 * Handles the in-game menu's buttons. Quit logs an analytics event and pops back to the root view
 * controller. Help and feedback each hide this panel and show it again once they finish. Hiding
 * only changes the CanvasGroup, so the panel stays active but is invisible and ignores input.
 */
using Handelabra.AeonsEnd.Engine;
using System.Collections;
using Parse;
using UnityEngine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra;
using System.Collections.Generic;

namespace Handelabra.AeonsEnd.View
{
    public class MenuPanel : MonoBehaviour
    {
        public GameViewController GameViewController;
        public CanvasGroup CanvasGroup;
        public UserReportingPanel ReportingPanel;

        public void QuitClicked()
        {
            AnalyticsHelper.LogEvent("Quit", true, true);
            MenuController.PopToRootViewController();
        }

        public void HelpClicked()
        {
            ShowCanvasGroup(false);

            // The handler restores the panel on the next scene unload of any kind, then detaches
            // itself so it fires only once per click.
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += SceneManager_sceneUnloaded;

            HelpViewController.ShowForGameState(GameViewController.GameController.StateController);
        }

        private void SceneManager_sceneUnloaded(UnityEngine.SceneManagement.Scene scene)
        {
            ShowCanvasGroup(true);
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= SceneManager_sceneUnloaded;
        }

        public void FeedbackClicked()
        {
            ShowCanvasGroup(false);
            StartCoroutine(ShowFeedback());
        }

        private IEnumerator ShowFeedback()
        {
            // Waiting for end of frame means the frame drawn with the panel hidden is complete
            // before CreateUserReport runs.
            yield return new WaitForEndOfFrame();
            ReportingPanel.CreateUserReport();
        }

        /// <summary>
        /// Both ways a report can end restore the panel.
        /// </summary>
        public void FeedbackDone()
        {
            ShowCanvasGroup(true);
        }

        public void FeedbackCancelled()
        {
            ShowCanvasGroup(true);
        }

        private void ShowCanvasGroup(bool show)
        {
            // Alpha, interactable and blocksRaycasts change together, so a hidden panel neither
            // shows nor catches clicks meant for views behind it.
            CanvasGroup.alpha = show ? 1 : 0;
            CanvasGroup.interactable = show;
            CanvasGroup.blocksRaycasts = show;
        }
    }
}
