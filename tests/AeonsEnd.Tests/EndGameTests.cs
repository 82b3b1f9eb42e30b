/*
 * Ends one game each way through a debug command. It then checks the end screen's result label,
 * the music playing, and that the statistics header has a This Game column.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The end-game screen: whether the mages won, with its music and this game's statistics; back leads on to the menu.</summary>
    public class EndGameTests : GamePlayer
    {
        [Theory]
        [InlineData("DebugWin", "Victory", GameConstants.VictoryMusic)]
        [InlineData("DebugLose", "Defeat", GameConstants.DefeatMusic)]
        public void TheEndGameScreenSaysHowTheGameEndedAndBackLeadsToTheMenu(string end, string result, string music)
        {
            StartGame();
            Program.Call("GameViewController." + end, new string[0]);
            // Settles up to 20 times and stops as soon as the end screen is found.
            for (int i = 0; i < 20 && Find<EndGameViewController>() == null; i++) Settle();

            var endGame = Find<EndGameViewController>();
            Assert.Equal(result, endGame.ResultLabel.text);
            Assert.Equal(music, AudioController.GetCurrentMusic().audioID);
            Assert.Contains("This Game", endGame.StatisticsPanel.HeaderGrid.GetComponentsInChildren<StatisticsCell>().Select(c => c.Label.text));

            var loaded = new List<string>();
            // A local handler records every scene loaded while back runs; it is removed straight
            // after, so it does not outlive the test on SceneManager's static event.
            void Loaded(Scene scene, LoadSceneMode mode) { loaded.Add(scene.name); }
            SceneManager.sceneLoaded += Loaded;
            Program.Run("back");
            SceneManager.sceneLoaded -= Loaded;
            // Exactly one scene load is expected, the main menu.
            Assert.Equal(new[] { "MainMenu" }, loaded);
        }
    }
}
