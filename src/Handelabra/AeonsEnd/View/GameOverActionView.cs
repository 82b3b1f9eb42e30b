/*
 * Ends a game: logs the result, awards the tutorial achievement when in the tutorial, saves
 * statistics and clears the continue save. It then fades out the audio and fades a dimming panel
 * to opaque before switching to the end-game menu. The result is carried across in a container
 * that holds the action. When the heroes beat one particular nemesis, its full-screen special
 * panel is detached and kept alive across the scene change. Unused assets and garbage are cleared
 * just before the menu is pushed.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

namespace Handelabra.AeonsEnd.View
{
    public class GameOverActionView : GameActionView
    {
        public DimmingPanel DimmingPanel;

        public override bool ImplementsDidPerformAction => true;
        public override IEnumerator DidPerformAction(GameAction action)
        {
            GameOverAction gameover = action as GameOverAction;
            AEAnalyticsHelper.LogGameOver(gameover.GameController.Game, gameover.EndingResult);

            if(GameViewController.IsTutorialEnabled)
                SocialHelper.AwardAchievement("FinishTutorial");

            // Statistics are saved before the continue save is removed.
            GameSerializer.SaveForFutureStatistics(action.GameController.Game, GameViewController.TutorialManager);
            GameSerializer.RemoveContinue(false, true);

            AudioHelper.FadeOutMusicAndEffects();
            // Half a second after the audio fade starts, the panel appears with a clear image, and
            // the coroutine waits the full fade so the screen is covered before anything changes
            // beneath it.
            yield return new WaitForSeconds(0.5f);
            DimmingPanel.Show(false);
            DimmingPanel.Image.color = Color.clear;
            DimmingPanel.Image.DOFade(1, GameConstants.FadeDuration);
            yield return new WaitForSeconds(GameConstants.FadeDuration);

            var endgame = EndGameDataContainer.CreateInstance(true);
            endgame.GameOverAction = gameover;

            if (GameViewController.IsTutorialEnabled)
            {
                AnalyticsHelper.LogTutorialComplete();
                PlayerPrefsX.SetBool("CompletedTutorial", true);
                PlayerPrefsX.Save();
            }

            // In the case of Carapace Queen winning, we want to keep their special panel alive, so do that
            if(gameover.EndingResult == EndingResult.HeroesWin
                && gameover.GameController.NemesisController.Identifier == "CarapaceQueen")
            {
                CarapaceQueenSpecialView view = GameViewController.NemesisView.SpecialView as CarapaceQueenSpecialView;
                // The coroutine waits frame by frame until the swarm animation stops, so the panel
                // is not carried over mid-animation.
                while(view.AnimatingSwarm)
                    yield return null;

                var root = view.FullScreenPanel;
                // Unity's DontDestroyOnLoad applies only to root objects, so the panel is
                // unparented first; the container keeps a reference to it.
                root.SetParent(null);
                GameObject.DontDestroyOnLoad(root.gameObject);
                endgame.NemesisSpecialPanel = root.gameObject;
            }

            // Do some memory cleanups to get ready to go back to the menus
            Resources.UnloadUnusedAssets();
            GC.Collect();
            MenuController.PushViewController("EndGame");
        }
    }
}
