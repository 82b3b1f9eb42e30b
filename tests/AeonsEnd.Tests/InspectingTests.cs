/*
 * Opens each way of looking at the game without making a move, and checks that it opens, shows the
 * right cards and closes: the full card panel, a deck's and a discard pile's inspector, the reveal
 * area, a mage's zoom and a card's tooltip. The last test quits with a save, abandons it from the
 * main menu, and checks that the losses counted for the mage and the nemesis survive a restart of
 * the player loop.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>Looking at the game without playing it: the full card panel, a pile's inspector, the reveal area, a mage's zoom; abandoning the continue save.</summary>
    public class InspectingTests : GamePlayer
    {
        /// <summary>
        /// Calls every pointer-click handler on the target directly with a single left click,
        /// instead of going through the host's click.
        /// </summary>
        private static void PointerClick(Component target)
        {
            foreach (var handler in target.GetComponents<IPointerClickHandler>())
                handler.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left, clickCount = 1 });
            Settle();
        }

        /// <summary>
        /// Calls with a Button argument resolve here rather than to GamePlayer's Press, because C#
        /// prefers an applicable method declared in the derived class; other components still go to
        /// the base Press.
        /// </summary>
        private static void Press(UnityEngine.UI.Button button)
        {
            Program.Click(button.gameObject);
            Settle(1);
        }

        [Fact]
        public void TheFullCardPanelShowsACardStepsToTheCardsBesideItAndFlipsIt()
        {
            StartGame();
            ToMainPhase();
            var first = Mage.Hand.CardControllers.First();
            var cardView = View.FindCardView(first);
            var panel = View.FullCardPanel;
            Assert.False(panel.gameObject.activeSelf);

            PointerClick(cardView.ShowFullCard);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Same(first, panel.FullCardView.Card);
            // The panel's card view is named after the side it shows, so its name tells front from
            // back.
            Assert.EndsWith("FullCardFront", panel.FullCardView.name);
            Assert.True(panel.NextButton.gameObject.activeSelf);
            // On the first card there is a next button but no previous one.
            Assert.False(panel.PreviousButton.gameObject.activeSelf);

            Press(panel.NextButton);
            var second = panel.FullCardView.Card;
            Assert.NotSame(first, second);
            Assert.Contains(second, Mage.Hand.CardControllers);
            Assert.True(panel.PreviousButton.gameObject.activeSelf);

            Press(panel.PreviousButton);
            Assert.Same(first, panel.FullCardView.Card);

            Press(panel.FlipButton);
            Assert.Same(first, panel.FullCardView.Card);
            Assert.EndsWith("FullCardBack", panel.FullCardView.name);
            // After the flip there is a single card view under CardParent, so the back replaced
            // the front instead of being added beside it.
            Assert.Single(panel.CardParent.GetComponentsInChildren<CardView>());

            // The panel's own Button closes it and clears FullCardView.
            Press(panel.GetComponent<UnityEngine.UI.Button>());
            Assert.False(panel.gameObject.activeSelf);
            Assert.Null(panel.FullCardView);
        }

        [Fact]
        public void ClickingADeckOrDiscardPileOpensItsInspectorWithAllItsCards()
        {
            StartGame();
            ToMainPhase();
            var inspector = View.LocationInspectorView;
            Assert.False(inspector.gameObject.activeSelf);

            // The deck's top card opens it, as the deck itself does.
            Press(View.ActiveMageView.DeckView.CardParent.GetComponentInChildren<CardView>());
            ShowsAllItsCards(inspector, Mage.Deck);
            Press(inspector.GetComponent<UnityEngine.UI.Button>());
            Assert.False(inspector.gameObject.activeSelf);

            // Playing the gems and ending the turn puts more than one card into the discard pile.
            PlayAllGems();
            PressContinue();
            Press(View.ActiveMageView.DiscardView.GetComponent<UnityEngine.UI.Button>());
            ShowsAllItsCards(inspector, Mage.Discard);
        }

        private static void ShowsAllItsCards(LocationInspectorView inspector, LocationController location)
        {
            // Requires more than one card, so the check proves the inspector lists the whole pile
            // and not just its top card.
            Assert.True(location.NumberOfCards > 1);
            Assert.True(inspector.gameObject.activeSelf);
            Assert.Same(location, inspector.Location);
            Assert.Equal(location.Title, inspector.TitleLabel.text);
            // Compared as sorted instance identifiers, so the inspector's layout order does not
            // matter.
            Assert.Equal(location.CardControllers.Select(c => c.InstanceIdentifier).OrderBy(i => i),
                inspector.CardParent.GetComponentsInChildren<CardView>().Select(v => v.Card.InstanceIdentifier).OrderBy(i => i));
        }

        [Fact]
        public void TheRevealAreaMinimizesAndRestores()
        {
            StartGame();
            ToMainPhase();
            var top = Mage.Deck.TopCard;
            // The top card is moved to the reveal area and then revealed, each as its own action.
            View.StartCoroutine(Game.DoAction(new BulkMoveCardsAction(new[] { top }, Mage.Deck, Game.RevealArea)));
            Settle(2);
            View.StartCoroutine(Game.DoAction(new RevealCardsAction(new[] { top })));
            Settle(2);
            var reveal = View.RevealAreaView;
            Assert.True(reveal.gameObject.activeSelf);
            Assert.Same(top, reveal.CardParent.GetComponentInChildren<CardView>().Card);
            Assert.True(reveal.MinimizeButton.gameObject.activeSelf);

            Press(reveal.MinimizeButton);
            // Minimizing hides the main window and the blocking panel and shows the minimized
            // window; pressing that window reverses all three.
            Assert.False(reveal.MainWindow.activeSelf);
            Assert.False(reveal.BlockingPanel.activeSelf);
            Assert.True(reveal.MinimizedWindow.activeSelf);

            Press(reveal.MinimizedWindow.GetComponent<UnityEngine.UI.Button>());
            Assert.True(reveal.MainWindow.activeSelf);
            Assert.True(reveal.BlockingPanel.activeSelf);
            Assert.False(reveal.MinimizedWindow.activeSelf);
        }

        [Fact]
        public void TheZoomButtonZoomsTheMageAndTheDimmingPanelZoomsItBack()
        {
            StartGame();
            ToMainPhase();
            var mage = View.ActiveMageView;

            Press(mage.ZoomButton);
            // Zooming scales the panel to 2 on x, checked to three decimal places, and the zoom
            // button stays interactable while zoomed.
            Assert.Equal(2f, mage.ZoomPanel.localScale.x, 3);
            Assert.True(mage.ZoomBorderImage.gameObject.activeSelf);
            Assert.True(View.MageZoomDimmingPanel.gameObject.activeSelf);
            Assert.True(mage.ZoomButton.interactable);

            Press(View.MageZoomDimmingPanel.HideButton);
            Assert.Equal(1f, mage.ZoomPanel.localScale.x, 3);
            Assert.False(mage.ZoomBorderImage.gameObject.activeSelf);
            Assert.False(View.MageZoomDimmingPanel.gameObject.activeSelf);
        }

        [Fact]
        public void ACardsTooltipShowsItsTitleAndRules()
        {
            StartGame();
            ToMainPhase();
            var spark = View.FindCardView(Hand("Spark").First());
            var helper = spark.GetComponent<TooltipHelper>();

            helper.ShowTooltip();
            Settle();
            Assert.True(spark.Tooltip.gameObject.activeSelf);
            Assert.Equal("Spark", spark.Tooltip.TitleLabel.text);
            Assert.False(string.IsNullOrEmpty(spark.Tooltip.BodyLabel.text));

            // Hiding takes effect at once, with no settle step.
            helper.HideTooltip();
            Assert.False(spark.Tooltip.gameObject.activeSelf);

            // A face-down card has no tooltip to name it.
            var back = View.HUDView.TurnTrackerView.FindCardView(Game.TurnOrderDeck.TopCard);
            // The turn order deck's top card is face down in the turn tracker and is shown by a
            // card back view.
            Assert.IsType<CardBackView>(back);
            Assert.Null(back.GetComponent<TooltipHelper>());
            // The true argument includes inactive children, so not even a hidden tooltip exists on
            // the card back.
            Assert.Empty(back.GetComponentsInChildren<CardViewTooltip>(true));
        }

        [Fact]
        public void AbandoningTheContinueSaveRemovesItAndCountsALoss()
        {
            StartGame();
            ToMainPhase();
            View.ShowMenu();
            View.MenuPanel.QuitClicked();
            Settle();
            var menu = Find<MainMenuViewController>();
            Assert.True(GameSerializer.HasContinue());
            // Losses count from 0 when the stat has no value yet.
            int losses = SocialHelper.GetStat(AESocialHelper.Stat_Losses_Prefix + MageIdentity.Akash) ?? 0;

            menu.NewGame();
            Settle();
            // With a save present, New Game asks first: the abandon panel shows and no other scene
            // has loaded yet.
            Assert.True(menu.AbandonContinuePanel.activeSelf);
            Assert.Equal(new[] { "MainMenu" }, LoadedScenes());
            Press(menu.AbandonContinuePanel.transform.Find("AbandonButton").GetComponent<UnityEngine.UI.Button>());

            Assert.False(GameSerializer.HasContinue());
            Assert.False(menu.AbandonContinuePanel.activeSelf);
            // Abandoning counts one loss for the mage and one for the nemesis, then goes on to the
            // new game setup.
            Assert.Equal(losses + 1, SocialHelper.GetStat(AESocialHelper.Stat_Losses_Prefix + MageIdentity.Akash));
            Assert.Equal(losses + 1, SocialHelper.GetStat(AESocialHelper.Stat_Losses_Prefix + NemesisIdentity.AstralMaw));
            Assert.Contains("NewGame", LoadedScenes());

            // The loss was not stored; Steam stores it when the program ends, so it is there after a restart.
            PlayerLoop.Reset();
            Start("MainMenu");
            // Read again after the player loop is reset and the main menu restarted, the stat
            // still includes the added loss.
            Assert.Equal(losses + 1, SocialHelper.GetStat(AESocialHelper.Stat_Losses_Prefix + MageIdentity.Akash));
        }
    }
}
