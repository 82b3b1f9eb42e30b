/*
 * Plays single supply cards and the mage's charge ability through the game screen, and checks each
 * kind of choice they raise: an effect button, a card in hand, a breach, a card in the discard
 * inspector, a mage, an enemy, and a skip. GiveToHand brings each card into hand and also plays a
 * Crystal, so 1 Aether from that Crystal is already counted in every total here. Spells that act
 * when cast are prepped first and reached through ToCastingPhase, and the private helpers find the
 * views each choice is made on.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Each kind of choice a mage's own cards and ability ask, made by pressing what the game screen's activation views set up.</summary>
    public class CardEffectChoiceTests : GamePlayer
    {
        [Fact]
        public void PlayingCruxOffersAetherOrAChargeOnTheCard()
        {
            StartGame();
            ToMainPhase();
            var crux = GiveToHand(SupplyDeckIdentity.Crux);

            Click(crux);
            var buttons = EffectButtons(crux);
            Assert.Equal(new[] { "Gain 1 Aether.", "Gain 1 charge." }, buttons.Select(b => b.Label.text));
            // the second of the effect buttons, which share a name, by the label it shows
            Program.Click("SelectEffectButtonPrefab(Clone) \"Gain 1 charge.\"");
            Settle();

            // Choosing the charge still leaves 2 Aether: 1 is from the Crystal that GiveToHand
            // played, and the other comes from playing Crux.
            Assert.Equal(1, Mage.Charges);
            Assert.Equal(2, Mage.AetherTotal);
            // EffectButtons also counts inactive buttons, so an empty result means the choice
            // removed the buttons rather than hiding them.
            Assert.Empty(EffectButtons(crux));
        }

        [Fact]
        public void PlayingProtectionDestroysTheClickedCardInHand()
        {
            StartGame();
            ToMainPhase();
            var protection = GiveToHand(SupplyDeckIdentity.Protection);
            var crystal = Hand("Crystal").First();

            Click(protection);
            Click(crystal);

            Assert.True(crystal.OwnerLocationController == Game.OutOfGame);
            Assert.DoesNotContain(crystal, Mage.Hand.CardControllers);
            Assert.True(protection.OwnerLocationController == Mage.PlayArea);
        }

        [Fact]
        public void ProtectionsDestroyCanBeSkipped()
        {
            StartGame();
            ToMainPhase();
            var protection = GiveToHand(SupplyDeckIdentity.Protection);
            // The Protection leaves the hand when it is played, so after a skipped destroy the
            // hand should be exactly one card smaller.
            int inHand = Mage.Hand.NumberOfCards - 1;

            Click(protection);
            Assert.Equal("Skip Destroy", ActivationView<ContinueActivationView>().ContinueButton.Label.text);
            PressContinue();

            // The label going back to End Turn shows that the destroy choice is over and the main
            // phase is offered again.
            Assert.Equal("End Turn", ActivationView<ContinueActivationView>().ContinueButton.Label.text);
            Assert.Equal(inHand, Mage.Hand.NumberOfCards);
            Assert.Equal(0, Game.OutOfGame.NumberOfCards);
            Assert.True(InMainPhase(), "the turn went on past the skip");
        }

        [Fact]
        public void PlayingTimeFocusesTheClickedClosedBreach()
        {
            StartGame();
            ToMainPhase();
            var time = GiveToHand(SupplyDeckIdentity.Time);
            var breach = Mage.BreachControllers.First(b => b.Number == 3);
            // The Aether total is read here to show that focusing the breach through Time spends
            // none of it.
            int aether = Mage.AetherTotal;

            Click(time);
            var breachView = BreachViewOf(breach);
            Assert.True(breachView.FocusButton.interactable);
            Press(breachView.FocusButton);

            Assert.Equal(1, breach.Rotation);
            Assert.Equal(aether, Mage.AetherTotal);
        }

        [Fact]
        public void CastingForceReturnsTheClickedDiscardToHand()
        {
            StartGame();
            ToMainPhase();
            var force = GiveToHand(SupplyDeckIdentity.Force);
            // Force is only prepped in the main phase; it is cast at the start of the next turn,
            // which ToCastingPhase reaches.
            Click(force);
            ToCastingPhase();

            Click(force);
            // the player opens the discard pile and picks a card in it
            var discardPile = View.FindLocationView(Mage.Discard);
            Press(discardPile);
            // Ending the turn has emptied the play area into the discard, so First finds a card.
            var discard = Mage.Discard.CardControllers.First();
            Press(discardPile.InspectorPanel.FindCardView(discard));

            Assert.True(discard.OwnerLocationController == Mage.Hand);
            Assert.True(force.OwnerLocationController == Mage.Discard);
        }

        [Fact]
        public void CastingVitalityGivesTheClickedMageTwoLife()
        {
            StartGame();
            ToMainPhase();
            var vitality = GiveToHand(SupplyDeckIdentity.Vitality);
            Click(vitality);
            // The nemesis deals 3 damage first, so the mage's life is below its starting value
            // before Vitality is cast.
            View.StartCoroutine(Game.DoAction(new DealDamageAction(Game.NemesisController, Mage, 3)));
            Settle();
            int life = Mage.Life.Value;

            ToCastingPhase();
            Click(vitality);
            var mageView = View.FindMageView(Mage);
            // The mage view's select button names the pending choice; pressing LifeButton makes
            // it, and the select button then hides.
            Assert.Equal("Akash gains life", mageView.SelectMageButtonLabel.text);
            Press(mageView.LifeButton);

            Assert.Equal(life + 2, Mage.Life);
            Assert.False(mageView.SelectMageButton.gameObject.activeSelf);
        }

        [Fact]
        public void PlayingMetamorphosisDamagesTheClickedEnemy()
        {
            StartGame();
            ToMainPhase();
            var metamorphosis = GiveToHand(SupplyDeckIdentity.Metamorphosis);
            int life = Game.NemesisController.Life.Value;

            Click(metamorphosis);
            SelectTarget(Game.NemesisController);

            Assert.Equal(life - 1, Game.NemesisController.Life);
        }

        [Fact]
        public void APreppedRuinGivesOneAetherOncePerTurn()
        {
            StartGame();
            ToMainPhase();
            var ruin = GiveToHand(SupplyDeckIdentity.Ruin);
            Click(ruin);
            // Read after Ruin is prepped, so only the Aether from the effect button is measured.
            int aether = Mage.AetherTotal;

            Press(EffectButtons(ruin).Single());
            Assert.Equal(aether + 1, Mage.AetherTotal);

            // Checked at both layers: the button views are inactive, and the engine offers no
            // usable while-prepped activation, so a second use this turn is not offered.
            Assert.DoesNotContain(EffectButtons(ruin), b => b.gameObject.activeSelf);
            Assert.DoesNotContain(Game.Activations.OfType<WhilePreppedActivation>(), a => a.CanBeUsedByView);
        }

        [Fact]
        public void AFullyChargedMageUsesTheAbilityOnTheClickedEnemy()
        {
            StartGame();
            // Four charges are given directly, so pressing the charge panel uses the ability
            // instead of buying a charge as it does in GameChoiceTests.
            View.StartCoroutine(Game.DoAction(new AdjustChargesAction(Mage, 4)));
            Settle();
            ToMainPhase();
            int life = Game.NemesisController.Life.Value;

            Press(View.FindMageView(Mage).ChargePanel);
            SelectTarget(Game.NemesisController);

            Assert.Equal(life - 4, Game.NemesisController.Life);
            Assert.Equal(0, Mage.Charges);
        }

        private SelectEffectButton[] EffectButtons(CardController card)
        {
            // The true argument includes inactive buttons, so callers can tell hidden buttons from
            // removed ones.
            return View.FindCardView(card).SelectEffectButtonParent.GetComponentsInChildren<SelectEffectButton>(true);
        }

        private BreachView BreachViewOf(BreachController breach)
        {
            // Searches only the active mage's view and only active breach views, matched by the
            // breach each one shows.
            return View.ActiveMageView.BreachViewParent.GetComponentsInChildren<BreachView>().First(v => v.Location == breach);
        }

        private void SelectTarget(DamageTargetController target)
        {
            var view = View.FindDamageTargetViews(target).First();
            // The button is interactable before the press and not after it, so a target can be
            // picked only while the choice is pending.
            Assert.True(view.SelectButton.interactable);
            Press(view.SelectButton);
            Assert.False(view.SelectButton.interactable);
        }

        /// <summary>Ends the turn and plays on to the mage's next casting phase, where its prepped spells wait to be clicked.</summary>
        private void ToCastingPhase()
        {
            PressContinue();
            // Allows up to 100 settle steps for the nemesis turn and the start of the next turn
            // before a prepped spell can be cast.
            for (int i = 0; i < 100 && !Game.Activations.OfType<CastSpellActivation>().Any(a => a.CanBeUsedByView); i++) Settle();
        }
    }
}
