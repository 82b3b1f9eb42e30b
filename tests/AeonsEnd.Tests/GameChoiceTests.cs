/*
 * Starts the standard one-mage game and checks the basic turn through the views: the setup as it
 * starts, playing gems, prepping and casting a spell, gaining from the supply, focusing a breach
 * and buying a charge, and ending the turn. Each test reads back the engine's state and, where the
 * views show it, their labels.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.View;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Each kind of the mage's own choices, made through the game screen's views, reaching the engine and back.</summary>
    public class GameChoiceTests : GamePlayer
    {
        [Fact]
        public void TheNewGameSetupIsTheGameThatStarts()
        {
            StartGame();

            Assert.Equal(NemesisIdentity.AstralMaw, Game.NemesisController.Identifier);
            Assert.Equal(new[] { MageIdentity.Akash }, Game.MageControllers.Select(m => m.Identifier));
            // The order matters here: the supply piles come out in the order the setup listed
            // them.
            Assert.Equal(Supply, Game.GetSupplyPiles().Select(p => p.Identifier));
            Assert.Equal("Astral Maw", View.NemesisView.NameLabel.text);
            Assert.Equal(5, Mage.Hand.NumberOfCards);
        }

        [Fact]
        public void PlayingAGemGivesAether()
        {
            StartGame();
            ToMainPhase();
            var crystal = Hand("Crystal").First();

            Click(crystal);

            Assert.Equal(1, Mage.AetherTotal);
            Assert.True(crystal.OwnerLocationController == Mage.PlayArea);
        }

        [Fact]
        public void PlayAllGemsPlaysEveryGem()
        {
            StartGame();
            ToMainPhase();
            int gems = Hand("Crystal").Count();

            PlayAllGems();

            // Each Crystal gives 1 Aether, so the total equals the number of Crystals that were in
            // hand.
            Assert.Equal(gems, Mage.AetherTotal);
            Assert.Empty(Hand("Crystal"));
        }

        [Fact]
        public void ASpellIsPreppedToAnOpenBreachThenCastAtTheStartOfTheNextTurn()
        {
            StartGame();
            ToMainPhase();
            var spark = Hand("Spark").First();

            Click(spark);
            Assert.True(spark.OwnerLocationController == Mage.BreachControllers.First(b => b.Number == 1));

            int life = Game.NemesisController.Life.Value;
            PressContinue();
            // ToMainPhase clicks the spell during the casting phase; the cast deals 1 damage and
            // sends Spark to the discard.
            ToMainPhase();
            Assert.Equal(life - 1, Game.NemesisController.Life);
            Assert.True(spark.OwnerLocationController == Mage.Discard);
        }

        [Fact]
        public void GainingFromTheSupplySpendsItsCost()
        {
            StartGame();
            ToMainPhase();
            PlayAllGems();
            var crux = Pile(SupplyDeckIdentity.Crux);
            var card = crux.TopCard;

            Click(card);

            Assert.True(card.OwnerLocationController == Mage.Discard);
            // After paying for Crux, 2 Aether is left. The pile drops from 5 to 4, and the discard
            // holds only the gained card, because the played gems stay in the play area until the
            // turn ends.
            Assert.Equal(2, Mage.AetherTotal);
            Assert.Equal(4, crux.NumberOfCards);
            Assert.Equal("4", View.FindLocationView(crux).CardCountLabel.text);
            Assert.Equal("1", View.FindLocationView(Mage.Discard).CardCountLabel.text);

            // The pile shows its next card, which can be gained on a later turn.
            NextTurn();
            PlayAllGems();
            Click(crux.TopCard);
            Assert.Equal(3, crux.NumberOfCards);
            Assert.Equal("3", View.FindLocationView(crux).CardCountLabel.text);
            // After the second gain, the pile's view shows its new top card.
            Assert.NotNull(View.FindLocationView(crux).FindCardView(crux.TopCard));
        }

        [Fact]
        public void FocusingABreachTurnsItAndGainingAChargeSpendsTwoAether()
        {
            StartGame();
            ToMainPhase();
            PlayAllGems();
            var breach = Mage.BreachControllers.First(b => b.Number == 2);
            var breachView = View.ActiveMageView.BreachViewParent.GetComponentsInChildren<BreachView>().First(v => v.Location == breach);

            Press(breachView.FocusButton);
            Press(View.ActiveMageView.ChargePanel);

            Assert.Equal(1, breach.Rotation);
            // Having turned once, the breach reports no valid focus, so it cannot be turned again
            // this turn.
            Assert.False(breachView.BreachActivation.IsValidFocus());
            Assert.Equal(1, Mage.Charges);
            Assert.Equal(1, Mage.AetherTotal);
        }

        [Fact]
        public void EndingTheTurnDiscardsWhatWasPlayedAndDrawsAFullHand()
        {
            StartGame();
            ToMainPhase();
            PlayAllGems();

            PressContinue();

            // The hand is refilled to 5, Aether drops back to 0, and the played gems leave the
            // play area.
            Assert.Equal(5, Mage.Hand.NumberOfCards);
            Assert.Equal(0, Mage.AetherTotal);
            Assert.Equal(0, Mage.PlayArea.NumberOfCards);
        }
    }
}
