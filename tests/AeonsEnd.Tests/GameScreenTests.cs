/*
 * Covers what the game screen does beyond playing cards: undoing a choice, quitting and continuing
 * the save, the help scene, the feedback form's report files, and what a finished game leaves
 * behind. Tests drive the views' handlers or the host's clicks, settle between steps, and check
 * the loaded scenes and the serializer's saves.
 */
using System.IO;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The game screen's own jobs beside the choices: undo, save and continue, the in-game menu, the end of a game.</summary>
    public class GameScreenTests : GamePlayer
    {
        [Fact]
        public void UndoTakesBackTheLastChoice()
        {
            StartGame();
            ToMainPhase();
            var crystal = Hand("Crystal").First();
            Click(crystal);
            Assert.Equal(1, Mage.AetherTotal);

            Program.Click(View.UndoButton.gameObject);
            Settle(2);

            Assert.Equal(0, Mage.AetherTotal);
            // The crystal is matched by InstanceIdentifier, not by object reference.
            Assert.Contains(Mage.Hand.CardControllers, c => c.InstanceIdentifier == crystal.InstanceIdentifier);
        }

        [Fact]
        public void QuittingKeepsTheSaveAndContinueResumesWhereTheGameWas()
        {
            StartGame();
            ToMainPhase();
            Click(Hand("Crystal").First());
            string mage = Mage.Identifier;

            View.ShowMenu();
            View.MenuPanel.QuitClicked();
            Settle();
            var menu = Find<MainMenuViewController>();
            // The menu offers Continue only because quitting left the game's save in place.
            Assert.True(menu.ContinueButton.gameObject.activeSelf);

            menu.ContinueClicked();
            Settle(2);
            // The resumed game has its own game screen, so View is fetched again before Mage is
            // read through it.
            View = Find<GameViewController>();
            Assert.Equal(mage, Mage.Identifier);
            Assert.Equal(1, Mage.AetherTotal);
            // The played crystal's Aether and its place in the play area both come back from the
            // save.
            Assert.Equal(1, Mage.PlayArea.NumberOfCards);
        }

        [Fact]
        public void HelpShowsTheStateOverTheGameUntilDismissed()
        {
            StartGame();
            ToMainPhase();
            View.ShowMenu();

            View.MenuPanel.HelpClicked();
            Settle();
            // Help loads on top of the game scene, which stays loaded, and shows the current
            // state's title.
            Assert.Equal(new[] { "GameView", "Help" }, LoadedScenes());
            Assert.Equal(Game.StateController.Title, Find<HelpViewController>().TitleLabel.text);
            Assert.False(string.IsNullOrEmpty(Find<HelpViewController>().BodyLabel.text));

            MenuController.GoBack();
            Settle();
            Assert.Equal(new[] { "GameView" }, LoadedScenes());
        }

        [Fact]
        public void FeedbackSendsTheTypedReportWithTheLogAndTheSaveOrNothingWhenCancelled()
        {
            StartGame();
            ToMainPhase();
            View.ShowMenu();

            View.MenuPanel.FeedbackClicked();
            Settle();
            Program.TypeText("SummaryInput", "Cards overlap");
            Program.TypeText("DescriptionInput", "The hand covers the breach.");
            Program.Click("SendButton");

            string report = View.MenuPanel.ReportingPanel.LastReportFile;
            string text = File.ReadAllText(report);
            Assert.StartsWith("Cards overlap", text);
            Assert.Contains("The hand covers the breach.", text);
            Assert.Contains("GameViewController Start", text);
            // The save copy is named after the report without its extension, then a dash, then the
            // continue file's name: for report dir/r.txt and continue name c, it is dir/r-c.
            string save = Path.ChangeExtension(report, null) + "-" + GameSerializer.GetContinueGameFileName();
            Assert.Equal(new[] { report, save }.OrderBy(f => f), Directory.GetFiles(Path.GetDirectoryName(report)).OrderBy(f => f));
            Assert.False(View.MenuPanel.ReportingPanel.gameObject.activeSelf);

            View.MenuPanel.FeedbackClicked();
            Settle();
            Program.TypeText("SummaryInput", "Never mind");
            Program.Click("CancelButton");
            // Cancelling writes nothing, so the folder still holds only the two files from the
            // send.
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(report)).Length);
        }

        [Fact]
        public void TheEndOfAGameSavesItsStatisticsAndShowsTheEndGameScreen()
        {
            StartGame();
            ToMainPhase();

            // Damage equal to the nemesis's whole remaining life, dealt by the mage, ends the
            // game; five settle steps let the end screen load.
            View.StartCoroutine(Game.DoAction(new DealDamageAction(Mage, Game.NemesisController, Game.NemesisController.Life.Value)));
            Settle(5);

            Assert.True(Game.IsGameOver);
            Assert.Equal(new[] { "EndGame" }, LoadedScenes());
            Assert.Equal("Astral Maw", Find<EndGameViewController>().EndGamePanel.NameLabel.text);
            Assert.True(GameSerializer.HasPastGames());
            // The finished game is stored with the past games, and its continue save is removed.
            Assert.False(GameSerializer.HasContinue());
        }
    }
}
