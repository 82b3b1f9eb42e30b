/*
 * Checks stats, achievements, leaderboard scores and cloud saves through the Steamworks and Unity
 * Social APIs, with scenes driven by the GamePlayer base class. One test plays a game to a win,
 * then reads the results recorded by the end-game screen three ways: from SocialHelper stats, from
 * achievements after a restart, and from the statistics screen. The other tests cover loading
 * achievements twice, the statistics screen while SteamAPI is shut down, uploading and reading a
 * leaderboard score, and writing a continue save to remote storage.
 */
using System;
using System.IO;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.View;
using Steamworks;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Stats, achievements, leaderboards and cloud saves through the Steam stand-in, which the main menu starts.</summary>
    public class SocialTests : GamePlayer
    {
        [Fact]
        public void AWonGameIsCountedEarnsAnAchievementAndTheStatisticsScreenShowsIt()
        {
            StartGame();
            // The engine stand-in leaves a new game's achievement version at 0, which AESocialHelper takes for an old save.
            Game.Game.SavedAchievementSupportVersion = AESocialHelper.InitialAchievementSupportVersion;
            ToMainPhase();
            // The damage is the nemesis's life minus one, so one spell can finish it. For example,
            // at 70 life the action deals 69 and leaves 1.
            View.StartCoroutine(Game.DoAction(new DealDamageAction(Mage, Game.NemesisController, Game.NemesisController.Life.Value - 1)));
            Settle();
            Click(Hand("Spark").First());
            // The 100-pass limit makes a stuck game fail at the assertion instead of looping
            // forever. Each pass either continues the main phase or the finish-casting prompt, or
            // casts every spell allowed during close casting.
            for (int i = 0; i < 100 && !Game.IsGameOver; i++)
            {
                if (InMainPhase() || Game.Activations.OfType<ContinueActivation>().Any(a => a.CanBeUsedByView && a.ContinueReason == ContinueReason.FinishCasting)) PressContinue();
                else if (Game.StateController?.StateType == StateType.CloseCasting)
                    foreach (var cast in Game.Activations.OfType<CastSpellActivation>().Where(a => a.CanBeUsedByView).ToList()) Click(cast.SpellToCast);
                Settle();
            }
            Assert.Equal(EndingResult.VictoryAeons, Game.GameOverEndingResult);

            // The end-game screen records the game (AESocialHelper.RecordEndGame).
            for (int i = 0; i < 20 && Find<EndGameViewController>() == null; i++) Settle();
            Settle();

            // Wins are kept as separate stats for each mage and each nemesis, keyed "Wins_" plus
            // the identity.
            Assert.Equal(1, SocialHelper.GetStat("Wins_" + MageIdentity.Akash));
            Assert.Equal(1, SocialHelper.GetStat("Wins_" + NemesisIdentity.AstralMaw));
            Assert.True(SocialHelper.GetStat(AESocialHelper.Stat_DamageTakenEnemies) > 0);

            // After a restart the achievement is still there.
            PlayerLoop.Reset();
            Start("MainMenu");
            IAchievement[] achievements = null;
            SteamSocial.Instance.LoadAchievements(a => achievements = a);
            Settle();
            // The solo-win achievement must come back completed after the restart, so it was
            // stored and not only held in memory.
            Assert.Contains(achievements.Cast<SteamSocialAchievement>(), a => a.id == AESocialHelper.Achievement_WinSolo && a.completed);
            // Three relic piles are not many relics.
            Assert.DoesNotContain(achievements.Cast<SteamSocialAchievement>(), a => a.id == AESocialHelper.Achievement_WinManyRelics && a.completed);

            MenuController.PushViewController("Statistics");
            Settle();
            var cells = Find<StatisticsPanel>().Grid.GetComponentsInChildren<StatisticsCell>().Select(c => c.Label.text).ToList();
            // A record for each available mage and nemesis, none for the tutorial's mages.
            Assert.Equal(GameConstants.AvailableMageIdentifiers.Length + GameConstants.AvailableNemesisIdentifiers.Length, cells.Count(c => c.EndsWith(" Record")));
            int akash = cells.IndexOf("Akash Record");
            // After "Akash Record" the next two labels are that record's values; after one win
            // both read 1-0.
            Assert.Equal(new[] { "1-0", "1-0" }, cells.Skip(akash + 1).Take(2));
            int maw = cells.IndexOf("Astral Maw Record");
            Assert.Equal(new[] { "1-0", "1-0" }, cells.Skip(maw + 1).Take(2));
        }

        [Fact]
        public void AchievementsLoadOnceWhenAskedTwiceAndTheStatisticsScreenLoadsOnceSteamAnswers()
        {
            Start("MainMenu");
            // The log count is taken first, so only lines logged by the two loads are searched for
            // exceptions.
            int logged = Debug.History.Count;
            IAchievement[] second = null;
            SteamSocial.Instance.LoadAchievements(a => { });
            // Two loads are made back to back. The second callback still receives the
            // achievements.
            SteamSocial.Instance.LoadAchievements(a => second = a);
            Settle();
            Assert.NotNull(second);
            Assert.DoesNotContain(Debug.History.Skip(logged), line => line.StartsWith("Exception: "));

            // Steam cannot be asked: the screen shows the local records without waiting.
            SteamAPI.Shutdown();
            MenuController.PushViewController("Statistics");
            Settle();
            Assert.False(Find<StatisticsPanel>().IsLoading);
            Assert.Contains("Akash Record", Find<StatisticsPanel>().Grid.GetComponentsInChildren<StatisticsCell>().Select(c => c.Label.text));

            // Once it can, the next visit loads.
            SteamAPI.Init();
            // The screen is popped and pushed again after SteamAPI.Init, so the next visit runs
            // its load and must also finish.
            MenuController.PopViewController();
            Settle();
            MenuController.PushViewController("Statistics");
            Settle();
            Assert.False(Find<StatisticsPanel>().IsLoading);
        }

        [Fact]
        public void ALeaderboardScoreIsUploadedThenRead()
        {
            Start("MainMenu");
            bool? reported = null;
            // The callback receives true when the upload succeeds.
            Social.ReportScore(42, "Victories", ok => reported = ok);
            Settle();
            Assert.True(reported);
            Social.ReportScore(7, "Victories", ok => { });  // the best score is kept
            Settle();

            var board = Social.CreateLeaderboard();
            board.id = "Victories";
            // Filtering to the local user fills localUserScore. It stays 42 after the later score
            // of 7.
            board.SetUserFilter(new[] { Social.localUser.id });
            bool? loaded = null;
            board.LoadScores(ok => loaded = ok);
            Settle();

            Assert.True(loaded);
            Assert.Equal(42, board.localUserScore.value);
            Assert.Equal("Victories", ((SteamSocialLeaderboard)board).title);
        }

        [Fact]
        public void ASaveIsWrittenToAndReadFromRemoteStorage()
        {
            StartGame();
            Assert.True(SteamManager.Initialized);
            // SaveForContinue returns true once the save is written.
            Assert.True(GameSerializer.SaveForContinue(Game.Game, null));

            string name = GameSerializer.GetContinueGameFileName();
            Assert.True(SteamRemoteStorage.FileExists(name));
            // The save exists only under DataPath/Steam/RemoteStorage, not directly in DataPath.
            Assert.True(File.Exists(Path.Combine(DataPath, "Steam", "RemoteStorage", name)));
            Assert.False(File.Exists(Path.Combine(DataPath, name)));

            var loaded = GameSerializer.LoadContinueGame(null);
            Assert.Equal(NemesisIdentity.AstralMaw, loaded.Nemesis.Identifier);
            Assert.Equal(new[] { MageIdentity.Akash }, loaded.Mages.Select(m => m.Identifier));

            PlayerLoop.Reset();
            Start("MainMenu");
            // After the restart the main menu finds the remote save and shows Continue.
            Assert.True(Find<MainMenuViewController>().ContinueButton.gameObject.activeSelf);
        }
    }
}
