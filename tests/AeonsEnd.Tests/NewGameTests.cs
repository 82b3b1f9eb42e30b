/*
 * Exercises the new game screen by opening it from the main menu and acting on its grids,
 * dropdown, panels and buttons much as the event system would. The tests then check the
 * selections, the saved prefs and, in one test, the game started from them. OpenNewGame stores the
 * found screen in Screen, and Mage, Nemesis, Chosen and Slots all read from it, so OpenNewGame has
 * to run first in any test that uses them. The local Click calls every pointer click handler on an
 * item with a chosen click count and button, which reaches the double-click and right-click paths.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The new game screen, opened from the main menu and used through its own item views and handlers.</summary>
    public class NewGameTests : Player
    {
        private NewGameViewController Screen;

        private void OpenNewGame()
        {
            // Written before the menu scene loads, so the pref is in place when the menu and new
            // game screens start.
            PlayerPrefsX.SetBool("PreventTutorialPopup", true);
            Start("MainMenu");
            Find<MainMenuViewController>().NewGame();
            Settle();
            Screen = Find<NewGameViewController>();
            Assert.NotNull(Screen);
        }

        private static void Click(Component item, int clickCount = 1, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            var data = new PointerEventData { button = button, clickCount = clickCount };
            // As Unity's event system does: every click handler on the object under the pointer.
            foreach (var handler in item.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
            // Settles after each click so the caller can assert right away.
            Settle();
        }

        /// <summary>
        /// Items are found by child name, so each grid child must be named by its identifier; a
        /// missing name ends in an exception.
        /// </summary>
        private DoubleClickToggle Mage(string identifier) { return Screen.MageGrid.transform.Find(identifier).GetComponent<DoubleClickToggle>(); }

        private DoubleClickToggle Nemesis(string identifier) { return Screen.NemesisGrid.transform.Find(identifier).GetComponent<DoubleClickToggle>(); }

        /// <summary>
        /// The names of the toggles that are on, which are the chosen identifiers.
        /// </summary>
        private string[] Chosen(Component grid) { return grid.GetComponentsInChildren<DoubleClickToggle>().Where(t => t.isOn).Select(t => t.name).ToArray(); }

        private NewGameSupplyItemView[] Slots() { return Screen.SupplyGrid.GetComponentsInChildren<NewGameSupplyItemView>(); }

        [Fact]
        public void TheChosenSetupIsTheGamePlayed()
        {
            OpenNewGame();
            Click(Mage(MageIdentity.Akash));
            Click(Mage(MageIdentity.Dendrox));
            Click(Nemesis(NemesisIdentity.AstralMaw));
            // The dropdown holds an index, found from the position of "Balanced" in the available
            // setups.
            Screen.MarketSetupDropdown.value = Constants.AvailableMarketSetupIdentifiers.ToList().IndexOf("Balanced");
            Screen.RandomizeSupply();
            // Invoking onClick directly skips the pointer path used for the grid items.
            Find<ToggleDifficultyButton>().Button.onClick.Invoke();
            Settle();
            // The supply is recorded before starting so it can be compared, in order, with the
            // started game's piles.
            var supply = Slots().Select(s => s.Card.Identifier).ToArray();
            Assert.Equal(9, supply.Length);
            Assert.Equal("Balanced", PlayerPrefsX.GetString("MarketSetup"));

            Screen.StartGame();
            // Two seconds of frames so the game scene has loaded before it is searched.
            Settle(2);

            var game = Find<GameViewController>().GameController.Game;
            // Sorted so the check does not depend on the order the mages were clicked.
            Assert.Equal(new[] { MageIdentity.Akash, MageIdentity.Dendrox }, game.Mages.Select(m => m.Identifier).OrderBy(m => m));
            Assert.Equal(NemesisIdentity.AstralMaw, game.Nemesis.Identifier);
            Assert.Equal(supply, game.GetSupplyPileLocations().Select(p => p.Identifier));
            // One press of the difficulty button gives Medium, which is also saved to the pref as
            // an int.
            Assert.Equal(Difficulty.Medium, game.GameDifficulty);
            Assert.Equal((int)Difficulty.Medium, PlayerPrefsX.GetInt("DifficultyLevel"));
        }

        [Fact]
        public void AFifthMageDropsTheFirstChosen()
        {
            OpenNewGame();
            // Clicks Lash, Akash, Verek, Haast, then Rionn; the fifth drops Lash, the first
            // chosen, leaving four that are compared in alphabetical order.
            foreach (var mage in new[] { MageIdentity.Lash, MageIdentity.Akash, MageIdentity.Verek, MageIdentity.Haast, MageIdentity.Rionn }) Click(Mage(mage));

            Assert.Equal(new[] { MageIdentity.Akash, MageIdentity.Haast, MageIdentity.Rionn, MageIdentity.Verek }, Chosen(Screen.MageGrid).OrderBy(m => m));
        }

        [Fact]
        public void StartGameRefusesAnIncompleteSetup()
        {
            OpenNewGame();
            Click(Nemesis(NemesisIdentity.TheHungry));
            Screen.RandomizeSupply();
            // With no mage chosen, StartGame must leave NewGame as the only scene loaded.
            Screen.StartGame();
            Settle();
            Assert.Equal(new[] { "NewGame" }, LoadedScenes());

            Click(Mage(MageIdentity.Diamon));
            // A mage is now chosen but the last supply slot is emptied, so the setup is still
            // incomplete.
            Slots().Last().RemoveCard();
            Screen.StartGame();
            Settle();
            Assert.Equal(new[] { "NewGame" }, LoadedScenes());
            Assert.Equal("NewGame", MenuController.TopViewController);
        }

        [Fact]
        public void QuickPlayPicksOnlyPlayableItems()
        {
            Start("MainMenu");
            // Quick play picks at random, so it is run 30 times to make an unplayable pick likely
            // to show.
            for (int i = 0; i < 30; i++)
            {
                var data = NewGameDataContainer.CreateInstance(true);
                data.ConfigureForQuickPlay();
                Assert.Contains(data.Nemesis, DLCHelper.AllPlayableNemesisIdentifiers);
                Assert.InRange(data.Mages.Count, 1, 4);
                Assert.All(data.Mages, m => Assert.Contains(m, DLCHelper.AllPlayableMageIdentifiers));
                // Nine distinct supply cards, so no card is picked twice.
                Assert.Equal(9, data.SupplyCards.Distinct().Count());
                Assert.All(data.SupplyCards, c => Assert.Contains(c, DLCHelper.AllPlayableSupplyIdentifiers));
            }
        }

        [Fact]
        public void ASupplySlotIsChosenInThePanelWhichMovesToTheNextSlot()
        {
            OpenNewGame();
            // Clicking the first slot opens the selection panel showing only that slot's type,
            // gems here.
            Slots()[0].Clicked();
            Settle();
            Assert.True(Screen.SupplySelectionPanel.gameObject.activeSelf);
            var choices = Screen.SupplySelectionPanel.Grid.GetComponentsInChildren<NewGameSupplyItemView>();
            Assert.All(choices, c => Assert.Equal(PlayerCardType.Gem, c.PlayerCardType));

            choices.First().Clicked();
            Settle();

            // The picked card fills slot 0, slot 1 becomes current, and the picked card leaves the
            // panel's choices so it cannot be picked again.
            Assert.Equal(choices.First().name, Slots()[0].Card.Identifier);
            Assert.True(Slots()[1].CurrentSlotImage.gameObject.activeSelf);
            Assert.DoesNotContain(choices.First().name, Screen.SupplySelectionPanel.Grid.GetComponentsInChildren<NewGameSupplyItemView>().Select(c => c.name));
        }

        [Fact]
        public void ALockedItemOpensThePurchasePanelWhoseDeclinedPurchaseLeavesItLocked()
        {
            OpenNewGame();
            // First throws if every mage is playable, so the test needs at least one locked mage.
            var locked = GameConstants.AvailableMageIdentifiers.First(m => !DLCHelper.IsMagePlayable(m));

            Click(Mage(locked));

            var panel = Screen.PurchasePanel;
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal("Artwork Pack 01", panel.TitleLabel.text);
            Assert.Equal("Adds the mage " + locked + ".", panel.BodyLabel.text);
            Assert.True(panel.BuyButton.gameObject.activeSelf);
            // The click opens the purchase panel instead of turning the mage on.
            Assert.False(Mage(locked).isOn);
            Assert.Empty(Chosen(Screen.MageGrid));

            panel.LearnMoreClicked();

            Assert.True(panel.LearnMorePanel.activeSelf);
            Assert.Contains(locked, panel.LearnMoreTurnTakerGrid.GetComponentsInChildren<NewGameMageItemView>().Select(v => v.MageController.Identifier));

            // The purchase is declined, so the panel shows the failure, keeps Buy usable for
            // another try, and nothing is recorded as bought.
            panel.BuyClicked();

            Assert.True(panel.StatusBox.activeSelf);
            Assert.Equal("Purchase failed: Payment was declined. Please try again.", panel.StatusLabel.text);
            Assert.True(panel.BuyButton.interactable);
            Assert.Empty(DLCManager.PurchasedProducts);
            Assert.False(DLCHelper.IsMagePlayable(locked));
            Assert.True(Mage(locked).GetComponent<NewGameMageItemView>().RequiresPurchaseIndicator.activeSelf);
        }

        [Fact]
        public void ADoubleOrRightClickShowsTheFullCardAndANemesisShowsItsPicture()
        {
            OpenNewGame();
            // A double click shows the full card without choosing the mage.
            Click(Mage(MageIdentity.Rionn), clickCount: 2);
            Assert.Equal(MageIdentity.Rionn, Screen.FullCardPanel.FullTurnTakerView.TurnTakerController.Identifier);
            Assert.Empty(Chosen(Screen.MageGrid));

            // A right click shows the full card as well.
            Click(Nemesis(NemesisIdentity.PoisonsWeb), button: PointerEventData.InputButton.Right);
            Assert.Equal(NemesisIdentity.PoisonsWeb, Screen.FullCardPanel.FullTurnTakerView.TurnTakerController.Identifier);

            // A single click chooses the nemesis and shows its picture, whose sprite is named by
            // its identifier.
            Click(Nemesis(NemesisIdentity.PoisonsWeb));
            Assert.True(Screen.SelectedNemesisImage.gameObject.activeSelf);
            Assert.Equal(NemesisIdentity.PoisonsWeb, Screen.SelectedNemesisImage.sprite.name);
        }

        [Fact]
        public void SortingTogglesAndIsKept()
        {
            OpenNewGame();
            // One toggle each moves both grids to alphabetical and saves each choice as an int
            // pref.
            Screen.ToggleMageSorting();
            Screen.ToggleNemesisSorting();

            Assert.Equal("Alphabetical", Screen.MageSortingLabel.text);
            Assert.Equal((int)GameConstants.CardSorting.Alphabetical, PlayerPrefsX.GetInt("MageSorting"));
            Assert.Equal((int)GameConstants.CardSorting.Alphabetical, PlayerPrefsX.GetInt("NemesisSorting"));
            // Locked mages are left out of the order check.
            var playable = Screen.MageGrid.GetComponentsInChildren<NewGameMageItemView>().Select(v => v.name).Where(DLCHelper.IsMagePlayable).ToList();
            Assert.Equal(playable.OrderBy(m => m), playable);

            // Each nemesis shows its own difficulty, and sorting by difficulty orders the playable ones by it.
            Screen.ToggleNemesisSorting();
            Assert.Equal("Difficulty", Screen.NemesisSortingLabel.text);
            var levels = Screen.NemesisGrid.GetComponentsInChildren<NewGameNemesisItemView>().Where(v => DLCHelper.IsNemesisPlayable(v.name)).Select(v => int.Parse(v.DifficultyLabel.text)).ToList();
            Assert.Equal(levels.OrderBy(l => l), levels);
            // At least two different levels, so the sorted check is not met by equal values alone.
            Assert.True(levels.Distinct().Count() > 1);
        }
    }
}
