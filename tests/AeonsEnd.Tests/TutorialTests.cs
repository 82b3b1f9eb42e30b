/*
 * Follows the guided tutorial from the main menu through the game screen. Helpers start the
 * tutorial, pick cards of the active mage's hand by identifier and play every Crystal. The tests
 * check the current tutorial moment, which activations are held back and which buttons show, up to
 * a debug win that marks the tutorial as completed.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.View;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The guided tutorial: started from the main menu, its script's moments followed through the game screen.</summary>
    public class TutorialTests : GamePlayer
    {
        private TutorialManager Tutorial { get { return View.TutorialManager; } }
        private MageController Active { get { return Game.MageController; } }

        private void StartTutorial()
        {
            PlayerPrefsX.SetBool(GameConstants.ConfirmEndMainPhaseKey, false);
            Start("MainMenu");
            Find<MainMenuViewController>().PlayTutorialClicked();
            // The settles let the game screen load before View points at its controller, which the
            // inherited click helpers use.
            Settle(3);
            View = Find<GameViewController>();
        }

        /// <summary>
        /// ToList takes a snapshot, so clicking cards, which moves them out of the hand, does not
        /// change the sequence PlayCrystals iterates.
        /// </summary>
        private IEnumerable<CardController> ActiveHand(string identifier) { return Active.Hand.CardControllers.Where(c => c.Identifier == identifier).ToList(); }

        private void PlayCrystals()
        {
            foreach (var crystal in ActiveHand("Crystal")) Click(crystal);
        }

        [Fact]
        public void TheTutorialScriptLoads()
        {
            var script = TutorialManager.LoadTutorialData();

            Assert.NotNull(script);
            Assert.Equal(2, script.NumberOfTurns);
            Assert.NotNull(script.GetPopup(state: StateType.MinionAttack));
        }

        [Fact]
        public void APreventedActivationIsHeldBackThenReleased()
        {
            StartTutorial();
            Assert.True(Tutorial.IsTutorialEnabled);
            // The first cards of the discard and then the deck, in that order, must match the
            // fixed round-one turn order.
            Assert.Equal(GameConstants.TutorialRoundOneTurnOrder, Game.Game.TurnOrderDiscard.Cards.Concat(Game.Game.TurnOrderDeck.Cards)
                .Take(GameConstants.TutorialRoundOneTurnOrder.Length).Cast<Handelabra.AeonsEnd.Engine.Model.TurnOrderCard>().Select(c => c.TurnOrder));
            Assert.Equal("Welcome", Tutorial.CurrentMoment.Name);
            Assert.True(Tutorial.TutorialLabel.gameObject.activeSelf);
            ToMainPhase();
            Assert.Equal("PlayGems", Tutorial.CurrentMoment.Name);
            var spark = ActiveHand("Spark").First();
            var prep = Game.Activations.OfType<PrepSpellActivation>().First();

            // During the PlayGems moment the prep activation is held back. Clicking the spark
            // throws and the card stays in hand.
            Assert.True(View.IsActivationPrevented(prep));
            Assert.Throws<System.ArgumentException>(() => Click(spark)); // its button is not enabled
            Assert.True(spark.OwnerLocationController == Active.Hand);

            // Playing the crystals moves the tutorial to PrepSpell and lifts the hold, so the
            // spark goes to breach 1.
            PlayCrystals();
            Assert.Equal("PrepSpell", Tutorial.CurrentMoment.Name);
            Assert.False(View.IsActivationPrevented(prep));
            Click(spark);
            Assert.True(spark.OwnerLocationController == Active.BreachControllers.First(b => b.Number == 1));
        }

        [Fact]
        public void TheGuidedPortionCompletes()
        {
            StartTutorial();
            ToMainPhase();
            PlayCrystals();
            Click(ActiveHand("Spark").First());
            Click(Pile(CardIdentity.ResearchCopy).TopCard);
            Assert.Equal("EndTurn", Tutorial.CurrentMoment.Name);
            Assert.False(Tutorial.IsGuidedPortionComplete);
            // Undo stays hidden until the guided portion is complete, and then shows.
            Assert.False(View.UndoButton.gameObject.activeSelf);

            NextTurn();
            PlayCrystals();
            View.ActiveMageView.ChargePanel.Button.onClick.Invoke();
            Settle();
            Click(ActiveHand("Spark").First());

            Assert.True(Tutorial.IsGuidedPortionComplete);
            Assert.True(View.UndoButton.gameObject.activeSelf);
            NextTurn();
            Assert.True(View.PlayAllGemsButton.gameObject.activeSelf);

            // A debug win ends the game. This sets CompletedTutorialKey, so the main menu stops
            // offering the tutorial popup.
            View.DebugWin();
            Settle(5);
            Assert.True(PlayerPrefsX.GetBool(GameConstants.CompletedTutorialKey));
            Assert.False(MainMenuViewController.ShouldShowTutorialPopup());
        }
    }
}
