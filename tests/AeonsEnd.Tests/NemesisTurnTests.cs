/*
 * Plays a started game forward through its views until the nemesis asks for a choice or a card
 * reaches a given state, then answers through the same buttons and clicks a player would use. Each
 * test checks both the engine state and the labels or views that show it. PlayUntil carries most
 * of the play: it presses continue, casts spells and settles until its condition holds, the game
 * ends, or 200 steps pass, then fails with the given description if the condition still does not
 * hold.
 */
using System;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.View;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Each kind of choice the nemesis's turn asks of the players, made through the game screen's views, and the nemesis's turn itself.</summary>
    public class NemesisTurnTests : GamePlayer
    {
        [Fact]
        public void BeatLetsThePlayersChooseTheMageWhoSuffersDamage()
        {
            StartGame(Cards(CardIdentity.BasicBeatCopy));
            var mageView = View.FindMageView(Mage);
            PlayUntil(() => mageView.SelectMageButton.gameObject.activeSelf, "the nemesis asks which mage suffers damage");
            Assert.Equal("Akash suffers 2 damage", mageView.SelectMageButtonLabel.text);
            // Life is read as a plain int before the press, so the checks below expect exactly 2
            // less, e.g. 10 becomes 8.
            int life = Mage.Life.Value;

            Press(mageView.SelectMageButton);

            Assert.Equal(life - 2, Mage.Life);
            Assert.Equal((life - 2).ToString(), mageView.LifeLabel.text);
            Assert.False(mageView.SelectMageButton.gameObject.activeSelf);
            // TopCard may be null, hence the null-conditional; the resolved Beat must end as the
            // top of the nemesis discard.
            Assert.True(Game.NemesisController.Discard.TopCard?.Identifier == CardIdentity.BasicBeatCopy);
        }

        [Fact]
        public void HowlMakesTheMageDiscardTheCardThePlayersClick()
        {
            StartGame(Cards(CardIdentity.BasicHowlCopy));
            // The GraveTwist state alone is not enough: the wait also needs a hand card whose view
            // is clickable, the sign that the discard choice is on offer.
            PlayUntil(() => NemesisDrawing() && Mage.Hand.CardControllers.Any(Clickable), "the nemesis asks for a card to discard");
            var card = Mage.Hand.CardControllers.First();

            Click(card);

            Assert.True(card.OwnerLocationController == Mage.Discard);
            // Four cards remain after the clicked one leaves the hand.
            Assert.Equal(4, Mage.Hand.NumberOfCards);
            Assert.Null(View.FindLocationView(Mage.Hand).FindCardView(card));
            // Once the choice is made, no other hand card stays clickable.
            Assert.DoesNotContain(Mage.Hand.CardControllers, Clickable);
        }

        [Fact]
        public void TrashDestroysTheCardThePlayersClick()
        {
            StartGame(Cards(CardIdentity.BasicTrashCopy));
            PlayUntil(() => NemesisDrawing() && Mage.Hand.CardControllers.Any(Clickable), "the nemesis asks for a card to destroy");
            var card = Mage.Hand.CardControllers.First();

            Click(card);
            Settle(1); // the destroyed card's view is animated away

            // The card ends out of the game rather than in the discard, which tells a destroy from
            // a discard.
            Assert.True(card.OwnerLocationController == Game.OutOfGame);
            Assert.Equal(4, Mage.Hand.NumberOfCards);
            Assert.DoesNotContain(Mage.Hand.CardControllers, Clickable);
        }

        [Fact]
        public void RendTakesTheChargesOfTheMageWhoHasThemThroughTheChargePanel()
        {
            StartGame(Cards(CardIdentity.BasicRendCopy));
            ToMainPhase();
            PlayAllGems();
            var chargePanel = View.FindMageView(Mage).ChargePanel;
            // The gems' aether pays for one charge on the mage, which Rend will then take; the
            // same panel button is how the players answer the nemesis.
            Press(chargePanel);
            Assert.Equal(1, Mage.Charges);

            PlayUntil(() => NemesisDrawing() && chargePanel.Button.interactable, "the nemesis asks for charges");
            Press(chargePanel);

            Assert.Equal(0, Mage.Charges);
            Assert.False(chargePanel.Button.interactable);
        }

        [Fact]
        public void APowerInPlayIsDiscardedBySpendingItsCost()
        {
            StartGame(CardIdentity.BasicPoisonCopy);
            // The nemesis's turns come first this round, so a mage's turn follows Poison before it can resolve.
            View.StackTurnOrder(Game.Game, Game.Game.TurnOrderDeck.FindTurnOrderCards(c => c.TurnOrder.NemesisEffect).Select(c => c.TurnOrder).ToList());
            // The top card here is taken as the Poison that StartGame was given.
            var poison = Game.NemesisController.Deck.TopCard;
            PlayUntil(() => InMainPhase() && poison.OwnerLocationController == Game.NemesisController.PlayArea, "Poison in play in the main phase");
            PlayAllGems();
            int aether = Mage.AetherTotal;

            Click(poison);

            Assert.True(poison.OwnerLocationController == Game.NemesisController.Discard);
            // Discarding the power costs three aether, e.g. 5 before leaves 2.
            Assert.Equal(aether - 3, Mage.AetherTotal);
        }

        [Fact]
        public void AMinionStrikesGraveholdEachNemesisTurn()
        {
            StartGame(CardIdentity.BasicHawkCopy);
            var hawk = Game.NemesisController.Deck.TopCard;
            PlayUntil(() => hawk.OwnerLocationController == Game.NemesisController.PlayArea, "Hawk in play");
            int life = Game.GraveholdController.Life.Value;

            // Each strike costs one life: the first wait ends at life - 1 and the second when life
            // falls below that.
            PlayUntil(() => Game.GraveholdController.Life < life, "Hawk strikes");
            Assert.Equal(life - 1, Game.GraveholdController.Life);
            PlayUntil(() => Game.GraveholdController.Life < life - 1, "Hawk strikes again");
            Assert.Equal(Game.GraveholdController.Life.ToString(), View.HUDView.GraveholdLifeLabel.text);
            // The Hawk stays in play after striking.
            Assert.True(hawk.OwnerLocationController == Game.NemesisController.PlayArea);
        }

        [Fact]
        public void APowerCountsDownEachNemesisTurnAndResolvesAtZero()
        {
            StartGame(CardIdentity.BasicPoisonCopy);
            var poison = (NemesisCardController)Game.NemesisController.Deck.TopCard;
            PlayUntil(() => poison.OwnerLocationController == Game.NemesisController.PlayArea, "Poison in play");
            // Poison enters with a count of 2, drops to 1 on the next nemesis turn without harming
            // Gravehold, and on resolving moves to the discard and takes 4 life.
            Assert.Equal(2, poison.PowerCount);
            int life = Game.GraveholdController.Life.Value;

            PlayUntil(() => poison.PowerCount == 1, "Poison counts down");
            Assert.Equal(life, Game.GraveholdController.Life);
            Assert.Equal("1", ((NemesisCardView)View.FindCardView(poison)).PowerLabel.text);
            PlayUntil(() => poison.OwnerLocationController == Game.NemesisController.Discard, "Poison resolves");

            Assert.Equal(life - 4, Game.GraveholdController.Life);
        }

        [Fact]
        public void TheGameIsLostWhenGraveholdFalls()
        {
            StartGame();
            // Leaves Gravehold one life, e.g. 30 life takes 29 damage, so further damage ends the
            // game.
            Damage(Game.GraveholdController, Game.GraveholdController.Life.Value - 1);

            PlayUntil(() => Game.IsGameOver, "the game ends");

            Assert.Equal(EndingResult.DefeatDoomGravehold, Game.GameOverEndingResult);
            // Checked as at most zero, since the final damage may go past it.
            Assert.True(Game.GraveholdController.Life <= 0);
        }

        [Fact]
        public void TheGameIsWonWhenASpellTakesTheNemesisLastLife()
        {
            StartGame();
            ToMainPhase();
            // The nemesis is left on one life, so clicking Spark from the hand is enough to end
            // the game.
            Damage(Game.NemesisController, Game.NemesisController.Life.Value - 1);
            Click(Hand("Spark").First());

            PlayUntil(() => Game.IsGameOver, "the game ends");

            Assert.Equal(EndingResult.VictoryAeons, Game.GameOverEndingResult);
            Assert.Equal(0, Game.NemesisController.Life);
        }

        // -- helpers --

        private static string[] Cards(string identifier) { return Enumerable.Repeat(identifier, 6).ToArray(); }

        /// <summary>
        /// The GraveTwist state is taken as the nemesis drawing; a null StateController gives
        /// false.
        /// </summary>
        private bool NemesisDrawing() { return Game.StateController?.StateType == StateType.GraveTwist; }

        /// <summary>Whether the card's view can be clicked now.</summary>
        private bool Clickable(CardController card)
        {
            var view = View.FindCardView(card);
            // A card with no view, or a view without a button, counts as not clickable.
            return view != null && view.Button != null && view.Button.interactable;
        }

        /// <summary>Deals damage as the engine does, outside any choice.</summary>
        private void Damage(DamageTargetController target, int amount)
        {
            // Runs the damage action as a coroutine on the view, with the mage as its source, and
            // settles so it has run before the caller goes on.
            View.StartCoroutine(Game.DoAction(new DealDamageAction(Mage, target, amount)));
            Settle();
        }

        /// <summary>Plays on through the views until the condition holds: casting is finished, spells cast, main phases ended.</summary>
        private void PlayUntil(Func<bool> condition, string what)
        {
            // At most 200 steps, each ending in Settle, so a stuck game fails the assertion below
            // instead of looping forever; game over also stops the loop.
            for (int i = 0; i < 200 && !condition() && !Game.IsGameOver; i++)
            {
                // In the main phase continue ends it; otherwise a continue offered to finish
                // casting is taken.
                if (InMainPhase()) PressContinue();
                else if (Game.Activations.OfType<ContinueActivation>().Any(a => a.CanBeUsedByView && a.ContinueReason == ContinueReason.FinishCasting)) PressContinue();
                else if (Game.StateController?.StateType == StateType.CloseCasting)
                {
                    // In CloseCasting every spell the view may cast is clicked; ToList fixes the
                    // set of activations before the first click.
                    foreach (var cast in Game.Activations.OfType<CastSpellActivation>().Where(a => a.CanBeUsedByView).ToList()) Click(cast.SpellToCast);
                }
                Settle();
            }
            Assert.True(condition(), "never reached: " + what);
        }
    }
}
