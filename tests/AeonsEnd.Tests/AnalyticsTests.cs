/*
 * Checks that the analytics set up once per run record exactly one game_start event and one
 * game_over event for a game won through the debug command. Both events must carry the same
 * nemesis, first mage, difficulty and supply, and game_over must also carry the victory result.
 * The recorder is cleared after initializing, so only this game's events are counted.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine.Analytics;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Analytics, started as the splash starts it once the licence check passes: a game's start and its end carry its setup and result.</summary>
    public class AnalyticsTests : GamePlayer
    {
        [Fact]
        public void AGameSendsItsSetupWhenItStartsAndItsResultWhenItEnds()
        {
            AnalyticsHelper.Initialize();
            AnalyticsEvent.ClearRecordedEvents();

            StartGame();
            Program.Call("GameViewController.DebugWin", new string[0]);
            // Settles up to 20 times and stops as soon as the end screen is found, so game_over
            // has been sent before the events are read.
            for (int i = 0; i < 20 && Find<EndGameViewController>() == null; i++) Settle();

            var start = AnalyticsEvent.RecordedEvents.Single(e => e.Name == "game_start").Parameters;
            var over = AnalyticsEvent.RecordedEvents.Single(e => e.Name == "game_over").Parameters;
            foreach (var game in new[] { start, over })
            {
                Assert.Equal(NemesisIdentity.AstralMaw, game["Nemesis"]);
                Assert.Equal(MageIdentity.Akash, game["Mage0"]);
                Assert.Equal(Game.Game.GameDifficulty.ToString(), game["Difficulty"]);
                // Both lists are sorted before comparing, because the event holds one comma-joined
                // string whose order the test does not rely on.
                Assert.Equal(Supply.OrderBy(s => s), ((string)game["Supply"]).Split(',').OrderBy(s => s));
            }
            Assert.Equal(EndingResult.VictoryAeons.ToString(), over["EndingResult"]);
        }
    }
}
