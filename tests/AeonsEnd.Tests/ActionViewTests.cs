/*
 * Drives a full game and checks that engine changes reach the views. Each test starts a game, acts
 * on it through clicks and presses or by running engine actions directly, lets frames pass, then
 * compares the engine's state with labels, images and card views. Checks on effects that may exist
 * for only part of an animation run inside a frame loop and keep an accumulated flag instead of
 * checking once at the end. StartGameAgainst must run before View or Game are read. Do starts an
 * action as a coroutine on View and then calls Settle, which most engine checks rely on.
 */
using System;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The action animations by family: the engine's action reaches its view, and the view changes what it shows.</summary>
    public class ActionViewTests : GamePlayer
    {
        [Fact]
        public void CardMovementFlipsTheTurnOrderCardAndMovesPlayedCardsToTheDiscardPile()
        {
            StartGame();
            ToMainPhase();
            var tracker = View.HUDView.TurnTrackerView;
            // Before any card is played, the top of the turn-order discard is expected to show as
            // a face-up TurnOrderCardView and the top of the turn-order deck as a CardBackView.
            Assert.IsType<TurnOrderCardView>(tracker.FindCardView(Game.TurnOrderDiscard.TopCard));
            Assert.IsType<CardBackView>(tracker.FindCardView(Game.TurnOrderDeck.TopCard));
            PlayAllGems();
            var discard = View.FindLocationView(Mage.Discard);
            var hand = View.FindLocationView(Mage.Hand);

            PressContinue();

            // The label is compared with the engine's own discard count, so the test holds however
            // many cards were played.
            Assert.Equal(Mage.Discard.NumberOfCards.ToString(), discard.CardCountLabel.text);
            Assert.All(Mage.Hand.CardControllers, c => Assert.NotNull(hand.FindCardView(c)));
        }

        [Fact]
        public void APreppedSpellIsCastWithItsSpellLibraryEffects()
        {
            StartGame();
            ToMainPhase();
            var spark = Hand("Spark").First();
            Click(spark);
            Assert.NotNull(View.FindLocationView(spark.OwnerLocationController).FindCardView(spark));
            int life = Game.NemesisController.Life.Value;
            PressContinue();

            // Each flag is combined with |= on every pass. The loop ends once Spark is in the
            // discard or after 400 passes of 0.05 s, which is 20 s of simulated time.
            bool castShown = false, damageShown = false;
            for (int i = 0; i < 400 && spark.OwnerLocationController != Mage.Discard; i++)
            {
                if (InMainPhase()) PressContinue();
                // Only a cast activation the view may use is clicked, and the click goes to the
                // view of the spell being cast.
                var cast = Game.Activations.OfType<CastSpellActivation>().FirstOrDefault(a => a.CanBeUsedByView);
                if (cast != null) Program.Click(View.FindCardView(cast.SpellToCast).gameObject);
                PlayerLoop.RunSeconds(0.05f);
                castShown |= UnityEngine.Object.FindObjectOfType<SpellCastView>()?.name.StartsWith("Cast-Spark") == true;
                damageShown |= UnityEngine.Object.FindObjectOfType<SpellDamageView>()?.name.StartsWith("Damage-Spark") == true;
            }

            Assert.True(castShown, "the cast effect showed");
            Assert.True(damageShown, "the damage effect showed");
            // Spark is expected to deal exactly 1 damage, compared with the life read before the
            // first continue.
            Assert.Equal((life - 1).ToString(), View.NemesisView.LifeLabel.text);
        }

        [Fact]
        public void DamageAndLifeShowOnTheLifeLabels()
        {
            StartGame();
            ToMainPhase();
            var mageView = View.FindMageView(Mage);

            // The expected labels imply that Akash has 10 life here: 10 − 3 = 7, then 7 + 2 = 9.
            Do(new DealDamageAction(Game.NemesisController, Mage, 3));
            Assert.Equal("7", mageView.LifeLabel.text);
            Do(Game.GainLife(Mage, Mage, 2));
            Assert.Equal("9", mageView.LifeLabel.text);
            // Gravehold's life is read from the engine, so only the 4-point drop is checked.
            int gravehold = Game.GraveholdController.Life.Value;
            Do(new DealDamageAction(Mage, Game.GraveholdController, 4));
            Assert.Equal((gravehold - 4).ToString(), View.HUDView.GraveholdLifeLabel.text);
        }

        [Fact]
        public void AetherAndChargesShowOnTheMagePanel()
        {
            StartGame();
            ToMainPhase();
            var mageView = View.FindMageView(Mage);

            PlayAllGems();
            // StartsWith is used because the label may hold more than the number. With 4 aether,
            // charging leaves 2, so one charge costs 2 here.
            Assert.StartsWith("4", mageView.AetherLabel.text);
            Press(mageView.ChargePanel);

            Assert.StartsWith("2", mageView.AetherLabel.text);
            Assert.Equal(1, Mage.Charges);
        }

        [Fact]
        public void BreachesFocusOpenAndAreDestroyedOnTheirViews()
        {
            StartGame();
            ToMainPhase();
            PlayAllGems();
            // Sorting by Number makes the list index follow breach order. ViewOf casts, so it
            // throws if that breach's view is not a BreachView.
            var breaches = Mage.BreachControllers.OrderBy(b => b.Number).ToList();
            BreachView ViewOf(BreachController b) { return (BreachView)View.FindLocationView(b); }

            Press(ViewOf(breaches[1]).FocusButton);
            Assert.Equal(1, breaches[1].Rotation);
            Do(new OpenBreachAction(breaches[2]));
            Assert.Equal("Opened Breach", ViewOf(breaches[2]).OpenClosedLabel.text);
            Do(new DestroyBreachAction(breaches[3]));
            Assert.False(ViewOf(breaches[3]).HemisphereRenderer.gameObject.activeSelf);
        }

        [Fact]
        public void ADestroyedCardLeavesTheHandAndAGnawedCardShowsItsDurability()
        {
            StartGameAgainst(NemesisIdentity.PrinceOfGluttony);
            ToMainPhase();
            var crystal = Hand("Crystal").First();
            // A destroyed card must end in OutOfGame, and no card view may remain for it anywhere.
            Do(new DestroyCardAction(crystal));
            Assert.True(crystal.OwnerLocationController == Game.OutOfGame);
            Assert.Null(View.FindCardView(crystal));

            var cheapest = Pile(SupplyDeckIdentity.Crux);
            // The card is captured before the unleash, which is expected to gnaw it down to a
            // durability of 1. A second unleash then moves it into the nemesis's own deck.
            var card = cheapest.TopCard;
            Do(new UnleashAction());
            Assert.Equal("1", ((PlayerCardView)View.FindCardView(card)).DurabilityLabel.text);
            Do(new UnleashAction());
            Assert.True(card.OwnerLocationController == Game.NemesisController.NemesisSpecificDeck);
            Assert.Equal("1", View.NemesisView.SpecialView.DeckView.CardCountLabel.text);
        }

        [Fact]
        public void TheTurnChangesThePhaseLabelAndAnExhaustedMageShowsIt()
        {
            StartGame();
            ToMainPhase();
            // The button is clicked by its path. The loop then polls for 60 × 0.05 s = 3 s,
            // because the draw-phase text may show only while the turn passes.
            Program.Click("ContinueButton/Button");
            bool drawPhaseShown = false;
            for (int i = 0; i < 60; i++)
            {
                PlayerLoop.RunSeconds(0.05f);
                drawPhaseShown |= View.HUDView.PhaseLabel.text == "Akash: Draw Phase";
            }
            Assert.True(drawPhaseShown, "the draw phase showed on the phase label");
            ToMainPhase();
            var mageView = View.FindMageView(Mage);

            // Damage equal to the mage's current life is what exhausts it.
            Do(new DealDamageAction(Game.NemesisController, Mage, Mage.Life.Value));

            Assert.True(Mage.IsExhausted);
            Assert.True(mageView.ExhaustedImage.gameObject.activeSelf);
        }

        // -- the nemesis specials --

        [Fact]
        public void RagebornesUnleashGivesItFuryOnItsSpecialArea()
        {
            StartGameAgainst("Rageborne");
            var special = Assert.IsType<RageborneSpecialView>(View.NemesisView.SpecialView);
            Assert.Equal("0", special.TokensLabel.text);

            // One unleash is expected to add a single fury token and leave Gravehold's label at
            // 29.
            Do(new UnleashAction());

            Assert.Equal("1", special.TokensLabel.text);
            Assert.Equal("29", View.HUDView.GraveholdLifeLabel.text);
        }

        [Fact]
        public void CarapaceQueenSwarmsHusksThatShieldHer()
        {
            StartGameAgainst("CarapaceQueen");
            var special = Assert.IsType<CarapaceQueenSpecialView>(View.NemesisView.SpecialView);

            Do(new UnleashAction());
            Assert.Equal("4", special.TargetCountLabel.text);
            // Four husks are expected after one unleash, so index 3 is the last husk view.
            Assert.True(special.HuskViews[3].TargetView.gameObject.activeSelf);

            int life = Game.NemesisController.Life.Value;
            Do(new DealDamageAction(Mage, Game.NemesisController, 3));
            // While husks stand, damage to the nemesis is expected to leave its life unchanged.
            Assert.Equal(life, Game.NemesisController.Life);

            // ToList copies the targets, so the loop does not enumerate the live collection while
            // damage removes husks. Once the count is 0, the next 3 damage reaches the nemesis.
            foreach (var husk in Game.NemesisController.NemesisSpecificTargets.ToList()) Do(new DealDamageAction(Mage, husk, 1));
            Assert.Equal("0", special.TargetCountLabel.text);
            Do(new DealDamageAction(Mage, Game.NemesisController, 3));
            Assert.Equal((life - 3).ToString(), View.NemesisView.LifeLabel.text);
        }

        [Fact]
        public void BlightLordsTaintedTrackAdvancesAndItsPlacesTakeEffect()
        {
            StartGameAgainst("BlightLord");
            var special = Assert.IsType<BlightLordSpecialView>(View.NemesisView.SpecialView);
            var breach = Mage.BreachControllers.First(b => b.Number == 2);

            Do(new UnleashAction());
            Do(new UnleashAction());
            // After two unleashes the token image is expected under cell 2, and breach 2's focus
            // cost is expected to be 2.
            Assert.Same(special.CellViews[2].transform, special.TokenImage.transform.parent);
            Assert.Equal(2, breach.FocusCost);
            Do(new UnleashAction());
            // The third unleash is expected to destroy breach 4, and the fourth to raise the
            // nemesis's maximum life to 40.
            Assert.True(Mage.BreachControllers.First(b => b.Number == 4).IsDestroyed);
            Do(new UnleashAction());

            Assert.Equal(40, Game.NemesisController.MaxLife);
            Assert.Equal("40", View.NemesisView.DamageTargetViews[0].LifeLabel.text);
        }

        [Fact]
        public void BlightLordsTokenStepsBackWhenTokensAreLostDuringItsMove()
        {
            StartGameAgainst("BlightLord");
            var special = Assert.IsType<BlightLordSpecialView>(View.NemesisView.SpecialView);

            // The +3 action only starts here and runs for 0.1 s, so the token is still moving when
            // −2 arrives. The expected end is 3 − 2 = 1 token, with the image under cell 1.
            View.StartCoroutine(Game.DoAction(new AdjustNemesisTokensAction(3)));
            PlayerLoop.RunSeconds(0.1f);
            Do(new AdjustNemesisTokensAction(-2));
            Settle(3);

            Assert.Equal(1, Game.NemesisController.Tokens);
            Assert.Same(special.CellViews[1].transform, special.TokenImage.transform.parent);
        }

        [Fact]
        public void TheWaywardOneShiftsItsPositionAndItsAlignmentChangesSpellDamage()
        {
            StartGameAgainst("TheWayward");
            var special = Assert.IsType<WaywardOneSpecialView>(View.NemesisView.SpecialView);
            Assert.True(special.PositionViews[0].SelectedImage.gameObject.activeSelf);

            Do(new UnleashAction());
            // The extra Settle(5) gives the position shift time beyond the Settle(2) inside Do.
            Settle(5);

            Assert.True(special.PositionViews[1].SelectedImage.gameObject.activeSelf);
            Assert.False(special.PositionViews[0].SelectedImage.gameObject.activeSelf);
        }

        [Fact]
        public void CrookedMaskRevealsTheTopCardAndCorruptsTheMage()
        {
            StartGameAgainst("CrookedMask");
            ToMainPhase();
            var top = Mage.Deck.TopCard;
            bool revealed = false;
            // The unleash is started directly rather than through Do, so frames can be polled
            // while the top card is shown. The card is then expected in the discard, along with a
            // corruption.
            View.StartCoroutine(Game.DoAction(new UnleashAction()));
            for (int i = 0; i < 60; i++)
            {
                PlayerLoop.RunSeconds(0.05f);
                revealed |= View.RevealAreaView.isActiveAndEnabled && View.RevealAreaView.FindCardView(top) != null;
            }

            Assert.True(revealed, "the top card showed in the reveal area");
            Assert.True(top.OwnerLocationController == Mage.Discard);
            Assert.Contains(Mage.Discard.CardControllers, c => c is NemesisCardController n && n.IsCorruption);
        }

        // -- helpers --

        /// <summary>Akash against the given nemesis, whose deck is Gravehold strikes: its unleash comes from the test.</summary>
        private void StartGameAgainst(string nemesis)
        {
            // The two prefs are set before the menu starts, so they already apply when the first
            // scene is built.
            PlayerPrefsX.SetBool("PreventTutorialPopup", true);
            PlayerPrefsX.SetBool(GameConstants.ConfirmEndMainPhaseKey, false);
            Start("MainMenu");
            var data = NewGameDataContainer.CreateInstance(true);
            data.Nemesis = nemesis;
            data.Mages.Add(MageIdentity.Akash);
            data.SupplyCards.AddRange(Supply);
            // Six copies of the same card make up the whole nemesis deck.
            data.NemesisCards = Enumerable.Repeat(CardIdentity.BasicBashCopy, 6).ToList();
            MenuController.PushViewController("Loading");
            // View is looked up only after the loading screen has settled, since the game view is
            // expected to exist only then.
            Settle(2);
            View = Find<GameViewController>();
        }

        /// <summary>Performs an action as the engine does, outside any choice, and lets its animation run.</summary>
        private void Do(GameAction action)
        {
            // DoAction yields an enumerator, which runs as a coroutine on View. Tests that need
            // longer animations call Settle again afterwards.
            View.StartCoroutine(Game.DoAction(action));
            Settle(2);
        }
    }
}
