/*
 * Drives the menu scenes through the Player base class. Each test starts a scene and reaches its
 * controller with Find. It then changes toggles, text fields or dropdowns, or calls handlers
 * directly, and calls Settle so the scene can react before labels, active objects and prefs are
 * checked. Several tests call Restart to start the scene again over the same data path, which
 * shows that a choice saved in prefs is restored. Card checks compare the title labels of
 * CardViews found under a parent.
 */
using System.Linq;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>The menu screens of issue 7 beside options and credits: customize, card browser, demo menu, card tester, card grid tester.</summary>
    public class ScreenTests : Player
    {
        /// <summary>
        /// PlayerLoop.Reset comes first, so the scene starts again from a reset loop. Prefs written
        /// earlier stay in the file under DataPath, and the restart reads that file.
        /// </summary>
        private void Restart(string scene)
        {
            PlayerLoop.Reset();
            Application.persistentDataPath = DataPath; // a restart reads the prefs file again
            Start(scene);
        }

        /// <summary>
        /// Collects the TitleLabel text of each CardView under parent in hierarchy order. Callers
        /// compare this order directly unless they sort it first.
        /// </summary>
        private static string[] Titles(Transform parent)
        {
            return parent.GetComponentsInChildren<CardView>().Select(c => c.TitleLabel.text).ToArray();
        }

        [Fact]
        public void CustomizeChoosingASleeveWritesItsPrefAndTheDefaultDeletesIt()
        {
            Start("Customize");
            var panel = Find<CustomizeViewController>().PlayerCardSleevePanel;
            var items = panel.ItemParent.GetComponentsInChildren<CustomizeItemView>();
            // The standard sleeve, then only the usable ones: the store has nothing paid.
            Assert.Equal(new string[] { null }.Concat(GameConstants.CoreGamePlayerCardSleeveIdentifiers), items.Select(i => i.Item));

            // Turning the Ruby toggle on and settling writes the sleeve key. The standard item's
            // toggle goes off, so only one sleeve is selected at a time.
            items.First(i => i.Item == "Ruby").Toggle.isOn = true;
            Settle();

            Assert.Equal("Ruby", PlayerPrefsX.GetString(GameConstants.CustomPlayerCardSleeveKey));
            Assert.Equal("Ruby", panel.SelectedItemView.Item);
            Assert.False(items.First(i => i.Item == null).Toggle.isOn);

            // The restarted scene builds new item views, so the panel and items are looked up
            // again instead of reusing the old references.
            Restart("Customize");
            panel = Find<CustomizeViewController>().PlayerCardSleevePanel;
            items = panel.ItemParent.GetComponentsInChildren<CustomizeItemView>();
            Assert.True(items.First(i => i.Item == "Ruby").Toggle.isOn);

            // Choosing the standard sleeve (the null item) removes the key instead of storing a
            // value. The check runs without Settle, so the key is deleted as soon as the toggle
            // changes.
            items.First(i => i.Item == null).Toggle.isOn = true;
            Assert.False(PlayerPrefsX.HasKey(GameConstants.CustomPlayerCardSleeveKey));
        }

        [Fact]
        public void CardBrowserPagesThroughBasicNemesisMageAndPlayerCards()
        {
            Start("CardBrowser");
            var browser = Find<CardBrowserViewController>();
            Assert.Equal("Basic Nemesis Cards", browser.NavigationBar.TitleLabel.text);
            // Every playable basic card, by tier.
            Assert.Equal(new[] { "Basic Bash", "Basic Beat", "Basic Hawk", "Basic Howl", "Basic Poison", "Basic Pound", "Basic Rend" }, Titles(browser.BasicNemesisCardsView.transform));

            // Moving one page from the basic cards reaches the first nemesis. The shown view
            // switches from BasicNemesisCardsView to NemesisView.
            browser.ChangePage(1);
            Settle();
            Assert.Equal("Astral Maw", browser.NavigationBar.TitleLabel.text);
            Assert.True(browser.NemesisView.gameObject.activeInHierarchy);
            Assert.False(browser.BasicNemesisCardsView.gameObject.activeInHierarchy);
            Assert.Equal(new[] { "Astral Maw Strike", "Astral Maw Minion", "Astral Maw Power" }, Titles(browser.NemesisCardsView.transform));

            // From page 1, a step of -2 gives -1, which wraps to the final page, Player Cards.
            browser.ChangePage(-2); // back past the first page to the last
            Settle();
            Assert.Equal("Player Cards", browser.NavigationBar.TitleLabel.text);
            Assert.False(browser.NemesisCardsView.gameObject.activeInHierarchy);
            // The player card page shows one card for each core game supply identifier.
            Assert.Equal(GameConstants.CoreGameSupplyIdentifiers.Length, Titles(browser.PlayerCardsView.transform).Length);

            // ShowSection jumps straight to a named section instead of stepping through pages. The
            // mage section opens on Akash and hides the basic card view.
            browser.ShowSection("Mage");
            Settle();
            Assert.Equal("Akash", browser.NavigationBar.TitleLabel.text);
            Assert.True(browser.MageView.gameObject.activeInHierarchy);
            Assert.False(browser.BasicNemesisCardsView.gameObject.activeInHierarchy);
        }

        [Fact]
        public void DemoMenuClearsPrefsResetsVolumesAndStartsTheTutorial()
        {
            // Both keys are set before the scene starts, so the test can see DemoMenu clear them
            // on load. The music volume also goes back to its default instead of the 0.2 set here.
            PlayerPrefsX.SetString("CardTesterIdentifier", "Fire");
            PlayerPrefsX.SetFloat(GameConstants.MusicVolumeKey, 0.2f);
            Start("DemoMenu");

            Assert.False(PlayerPrefsX.HasKey("CardTesterIdentifier"));
            Assert.False(PlayerPrefsX.HasKey(GameConstants.MusicVolumeKey));
            Assert.Equal(GameConstants.MusicVolumeDefaultValue, AudioController.GetCategoryVolume(GameConstants.MusicCategory));

            var demoPanel = Find<DemoPanel>();
            demoPanel.KeepPlayingClicked();
            Assert.False(demoPanel.BlockingPanel.activeSelf);

            // Playing the demo pushes the Loading view and flags the new game data as a tutorial.
            Find<DemoMenuViewController>().PlayDemoClicked();
            Assert.Equal("Loading", Handelabra.MenuController.TopViewController);
            Assert.True(NewGameDataContainer.Instance.IsTutorial);
        }

        [Fact]
        public void CardTesterCreatesACardByIdentifierAndKeepsIt()
        {
            Start("CardTester");
            var tester = Find<CardTesterViewController>();
            tester.IdentifierField.text = "Fire";

            // CreateCard builds the card named in the field, shows it in both the full and small
            // views, and stores the identifier under CardTesterIdentifier.
            tester.CreateCard();
            Settle();

            Assert.Equal(new[] { "Fire" }, Titles(tester.FullCardViewParent));
            Assert.Equal(new[] { "Fire" }, Titles(tester.SmallCardViewParent));
            Assert.Equal("Fire", PlayerPrefsX.GetString("CardTesterIdentifier"));

            // On restart the stored identifier is read back into the field, and the small card is
            // built again without a CreateCard call.
            Restart("CardTester");
            tester = Find<CardTesterViewController>();
            Assert.Equal("Fire", tester.IdentifierField.text);
            Assert.Equal(new[] { "Fire" }, Titles(tester.SmallCardViewParent));

            // After DestroyClicked and two settles the card is still in the hierarchy with its
            // title alpha at 0. The check therefore reads the label colour rather than whether the
            // card exists.
            tester.DestroyClicked();
            Settle(2);
            Assert.Equal(0f, tester.SmallCardViewParent.GetComponentInChildren<CardView>().TitleLabel.color.a);
        }

        [Fact]
        public void CardTesterFindsCardsAndNemesesByIdentifier()
        {
            // The nemesis sleeve pref is set before the scene starts. The failed sprite lookup
            // later logs the name it tried, DeckBack-Nemesis-Gold, which shows the Gold sleeve was
            // used.
            PlayerPrefsX.SetString(GameConstants.CustomNemesisCardSleeveKey, "Gold");
            Start("CardTester");
            var tester = Find<CardTesterViewController>();
            // The identifier BasicPoisonCopy differs from the title it produces, Basic Poison.
            tester.IdentifierField.text = "BasicPoisonCopy";
            tester.CreateCard();
            Settle();

            var power = tester.FullCardViewParent.GetComponentInChildren<CardView>();
            Assert.Equal("Basic Poison", power.TitleLabel.text);
            Assert.Equal("Power", power.CardTypeLabel.text);
            // Body sections are bold headers joined with Environment.NewLine.
            Assert.Equal("<b>TO DISCARD:</b> Spend 3 Aether." + System.Environment.NewLine + "<b>POWER 2:</b> Gravehold suffers 4 damage.", power.BodyLabel.text);
            // A power's back is the chosen nemesis sleeve.
            tester.FrontSideToggle.isOn = false;
            Settle();
            Assert.Contains("Unable to find deck back sprite: DeckBack-Nemesis-Gold", Debug.History.Last(l => l.Contains("deck back sprite")));

            tester.IdentifierField.text = "TheHungry";
            tester.CreateCard();
            Settle();
            Assert.Equal("The Hungry", tester.FullCardViewParent.GetComponentInChildren<TurnTakerView>().NameLabel.text);
            Assert.Equal("TheHungry", PlayerPrefsX.GetString("CardTesterIdentifier"));

            // A turn order card is found by its identifier; an unknown identifier is refused and nothing is kept.
            tester.IdentifierField.text = "TurnOrder-Nemesis";
            tester.CreateCard();
            Settle();
            Assert.Equal("TurnOrder-Nemesis", PlayerPrefsX.GetString("CardTesterIdentifier"));
            tester.IdentifierField.text = "NoSuchCard";
            tester.CreateCard();
            // The logged error has its "Error: " prefix removed before comparing. The stored
            // identifier stays TurnOrder-Nemesis.
            Assert.Equal("Could not find any definition for NoSuchCard", Debug.History.Last().Replace("Error: ", ""));
            Assert.Equal("TurnOrder-Nemesis", PlayerPrefsX.GetString("CardTesterIdentifier"));

            // A mage's back is shown by its own view.
            tester.IdentifierField.text = "Akash";
            tester.FrontSideToggle.isOn = true;
            // CreateCard is not called here: the Akash view appears after the toggle change and
            // the named click, so changing sides rebuilds the card from the field's text.
            Handelabra.AeonsEnd.Host.Program.Click("FrontSideToggle");
            Settle();
            Assert.Equal("Akash", tester.FullCardViewParent.GetComponentInChildren<MageView>().NameLabel.text);
        }

        [Fact]
        public void CardGridTesterDropdownsFillTheGrid()
        {
            Start("CardGridTester");
            var tester = Find<CardGridTesterViewController>();
            // With the default dropdown choices, the grid holds player cards and nemesis cards
            // together.
            Assert.Contains("Fire", Titles(tester.Grid.transform));
            Assert.Contains("Astral Maw Strike", Titles(tester.Grid.transform));
            // The Basic section lists every basic card; no card text is empty or has an empty section.
            Assert.Equal(Handelabra.AeonsEnd.Engine.Constants.AvailableBasicNemesisCardIdentifiers.Length, Titles(tester.Grid.transform).Count(t => t.StartsWith("Basic ")));
            // The pattern matches a bold header that ends in a colon followed by nothing, an
            // optional space and then a line break or the end of the text. Such a match means a
            // section with no text.
            Assert.DoesNotContain(tester.Grid.GetComponentsInChildren<CardView>(), c => string.IsNullOrEmpty(c.BodyLabel.text) || System.Text.RegularExpressions.Regex.IsMatch(c.BodyLabel.text, ":</b> ?(\r?\n|$)"));

            tester.CardTypeDropdown.value = 1; // player cards
            // The list index is the enum value plus 1, because the list has one entry ahead of the
            // enum values.
            tester.PlayerCardTypeDropdown.value = 1 + (int)Handelabra.AeonsEnd.Engine.PlayerCardType.Gem;
            Settle();

            var gems = new[] { "Crux", "Spirit", "Tools", "Highrisers", "Flint" };
            // Both lists are sorted because only the set of titles matters here, not their order
            // in the grid.
            Assert.Equal(gems.OrderBy(t => t), Titles(tester.Grid.transform).OrderBy(t => t));

            // After the restart, both the dropdown choice and the gem filter are restored from
            // prefs.
            Restart("CardGridTester");
            tester = Find<CardGridTesterViewController>();
            Assert.Equal(1, tester.CardTypeDropdown.value);
            Assert.Equal(gems.OrderBy(t => t), Titles(tester.Grid.transform).OrderBy(t => t));
        }
    }
}
