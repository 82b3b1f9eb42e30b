/*
 * Builds and runs the new-game setup screen, where the player chooses one to four mages, one
 * nemesis and a market of supply cards, then starts the game. Start fills the mage and nemesis
 * grids with toggle items and fills the supply grid from the market setup stored in player prefs.
 * Each toggle and supply slot reports back through callbacks that enforce the selection limits.
 * Any item that is not yet playable opens the purchase panel instead of being selected. Random,
 * sorting and market-setup actions change the same grids, and StartGame reads the grids back,
 * checks them and hands them to the shared NewGameDataContainer before the loading view is pushed.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// Screen controller whose selection state lives in the toggles and supply item views it
    /// creates under the three grids, so the getters below read that state back from the scene
    /// hierarchy.
    /// </summary>
    public class NewGameViewController : ViewController
    {
        public ScrollRect MageScrollView;
        public GridLayoutGroup MageGrid;
        public NewGameMageItemView MageItemPrefab;
        public TextMeshProUGUI MageSelectHeading;
        public ScrollRect NemesisScrollView;
        public GridLayoutGroup NemesisGrid;
        public NewGameNemesisItemView NemesisItemPrefab;
        public Image SelectedNemesisImage;
        public UnityEngine.U2D.SpriteAtlas SelectedNemesisAtlas;
        public TextMeshProUGUI NemesisSelectHeading;
        public GridLayoutGroup SupplyGrid;
        public NewGameSupplyItemView SupplyItemPrefab;
        public SupplySelectionPanel SupplySelectionPanel;
        public TextMeshProUGUI SupplySelectHeading;
        public TMP_Dropdown MarketSetupDropdown;
        public FullCardPanel FullCardPanel;
        public PurchasePanel PurchasePanel;
        public TextMeshProUGUI NemesisSortingLabel;
        public TextMeshProUGUI MageSortingLabel;

        /// <summary>
        /// Shared source for every random choice of nemesis, mages and supply cards.
        /// </summary>
        private System.Random _rng;

        /// <summary>
        /// Identifiers of the mages that are switched on, oldest first, so the oldest can be
        /// dropped when a fifth mage is chosen.
        /// </summary>
        private List<string> _mageSelectionOrder = new List<string>();

        private void Start()
        {
            // Initialize RNG
            _rng = new System.Random((int)DateTime.Now.ToFileTimeUtc());

            MusicHelper.EnsureMusicIsPlaying(GameConstants.MainMenuMusic);
            // The container carries the choices into the next scene, so it must exist before
            // StartGame fills it.
            if (NewGameDataContainer.Instance == null)
            {
                NewGameDataContainer.CreateInstance();
            }

            var SUPPLY_IDENTIFIER = "Spark";
            var MAGE_IDENTIFIER = "Mist";
            var TARGET_NEMESIS = "Rageborne";

            //
            // INITIALIZE MAGE GRID
            //
            TransformExtensions.DestroyAllChildren(MageGrid.transform);
            // Nine supply identifiers, matching the nine supply cards that StartGame requires.
            var supplyIdentifiers = Enumerable.Repeat(SUPPLY_IDENTIFIER, 9)
                .ToArray();
            // This game is built only to get a MageController for every available mage; its
            // nemesis and supply are the fixed identifiers above.
            var game = new GameController(new Game(TARGET_NEMESIS, GameConstants.AvailableMageIdentifiers, supplyIdentifiers));
            List<MageController> mages = game.MageControllers.ToList();

            // The stored sort order is read as an int and cast back to the enum, falling back to
            // the default order when nothing is saved.
            var sortingMethod = (GameConstants.CardSorting) PlayerPrefsX.GetInt(GameConstants.MageSortingKey, (int)GameConstants.MageSortingDefaultValue);
            foreach (MageController mage in SortMages(mages, sortingMethod))
            {
                // Each item is named after its mage identifier, and the selection code relies on
                // this: GetSelectedMages returns toggle names, and eviction and purchase lookups
                // find items by name.
                NewGameMageItemView itemView = Instantiate(MageItemPrefab, MageGrid.transform);
                itemView.name = mage.Identifier;
                itemView.gameObject.SetActive(true);
                itemView.FullCardPanel = FullCardPanel;
                itemView.Configure(mage);
                // The lambda ignores its argument and always returns the full mage list, so the
                // full-card panel can browse every mage.
                itemView.SetupShowFull(FullCardPanel, m => mages);
                var toggle = itemView.Toggle;
                toggle.OnDoubleClick.AddListener(itemView.GetComponent<ShowFullTurnTaker>().Show);
                toggle.onValueChanged.AddListener(
                    selected =>
                    {
                        Debug.Log("Selected: " + mage.Identifier);
                        var toggles = MageGrid.GetComponentsInChildren<DoubleClickToggle>();
                        // Toggles are gathered before any change, so the count below already
                        // includes the toggle that has just been switched on.
                        if (selected)
                        {
                            if (DLCHelper.IsMagePlayable(mage.Identifier))
                            {
                                _mageSelectionOrder.Add(mage.Identifier);
                                // When a fifth mage is switched on, the oldest choice is removed
                                // from the order list and its toggle is switched off. For example,
                                // with A, B, C and D on, choosing E turns A off and leaves B, C, D
                                // and E.
                                if (toggles.Count(t => t.isOn) > 4)
                                {
                                    var oldest = _mageSelectionOrder.First();
                                    _mageSelectionOrder.Remove(oldest);
                                    var toRemove = toggles.First(t => t.name == oldest);
                                    toRemove.isOn = false;
                                }
                            }
                            else
                            {
                                // Switching the toggle back off runs this handler again with
                                // selected false. The mage was never added to the order list, so
                                // that call changes nothing.
                                toggle.isOn = false;
                                ShowPurchasePanel(null, mage);
                            }
                        }
                        else
                        {
                            // The check avoids touching the list when the toggle is switched off
                            // during eviction, because that mage was already removed above.
                            if (_mageSelectionOrder.Contains(mage.Identifier))
                            {
                                _mageSelectionOrder.Remove(mage.Identifier);
                            }
                        }
                    });
            }

            //
            // INITIALIZE NEMESIS GRID
            //
            SelectedNemesisImage.gameObject.SetActive(false);
            TransformExtensions.DestroyAllChildren(NemesisGrid.transform);
            List<NemesisController> nemeses = new List<NemesisController>();
            foreach (string nemesis in GameConstants.AvailableNemesisIdentifiers)
            {
                // Each nemesis gets its own throwaway game with a single mage, because the
                // controller is only reachable through a built game.
                var g = new GameController(new Game(nemesis, new[] { MAGE_IDENTIFIER }, supplyIdentifiers));
                nemeses.Add(g.NemesisController);
            }
            sortingMethod = (GameConstants.CardSorting)PlayerPrefsX.GetInt(GameConstants.NemesisSortingKey, (int)GameConstants.NemesisSortingDefaultValue);
            foreach (NemesisController nemesis in SortNemeses(nemeses, sortingMethod))
            {
                NewGameNemesisItemView itemView = Instantiate(NemesisItemPrefab, NemesisGrid.transform);
                itemView.name = nemesis.Identifier;
                itemView.gameObject.SetActive(true);
                itemView.Configure(nemesis);
                itemView.SetupShowFull(FullCardPanel, n => nemeses);
                var toggle = itemView.Toggle;
                toggle.OnDoubleClick.AddListener(itemView.GetComponent<ShowFullTurnTaker>().Show);
                toggle.onValueChanged.AddListener(
                    selected =>
                    {
                        Debug.Log("Selected: " + nemesis.Identifier);
                        if (selected)
                        {
                            if (DLCHelper.IsNemesisPlayable(nemesis.Identifier))
                            {
                                // Turning the other toggles off makes the nemesis grid act as a
                                // single choice. Their handlers then check for any toggle that is
                                // on, and because this toggle is on, the image stays visible.
                                foreach (var t in NemesisGrid.GetComponentsInChildren<DoubleClickToggle>().Where(t => t != toggle))
                                {
                                    t.isOn = false;
                                }

                                SelectedNemesisImage.gameObject.SetActive(true);
                                CustomizeHelper.GetSkinnableSpriteName(nemesis.Identifier);
                                SelectedNemesisImage.sprite = CustomizeHelper.GetSkinnableSprite(SelectedNemesisAtlas, nemesis.Identifier);
                            }
                            else
                            {
                                toggle.isOn = false;
                                ShowPurchasePanel(null, nemesis);
                            }
                        }
                        else
                        {
                            // The image is hidden only when no nemesis toggle is left on.
                            SelectedNemesisImage.gameObject.SetActive(NemesisGrid.GetComponentsInChildren<DoubleClickToggle>().Any(t => t.isOn));
                        }
                    });
            }

            //
            // INITIALIZE SUPPLY DROPDOWN
            //

            MarketSetupDropdown.ClearOptions();
            // The saved market setup picks the initial dropdown entry. The options below are added
            // in the order of AvailableMarketSetupIdentifiers, and SaveMarketSetup maps the
            // dropdown index back through that same order.
            var selectedMarketSetupIdentifier = PlayerPrefsX.GetString(GameConstants.MarketSetupKey, GameConstants.MarketSetupDefaultValue);
            var marketSetupDefinitions = Constants.AvailableMarketSetupIdentifiers.Select(s => DefinitionCache.GetMarketSetupDefinition(s));
            MarketSetupDropdown.AddOptions(marketSetupDefinitions.Select(s => s.Title).ToList());

            int? selectedMarketSetupIndex = marketSetupDefinitions.IndexOf(DefinitionCache.GetMarketSetupDefinition(selectedMarketSetupIdentifier));
            // Setting the value picks the dropdown entry whose position matches the saved setup's
            // place in the identifier list.
            MarketSetupDropdown.value = selectedMarketSetupIndex.Value;

            PopulateSupplyGrid();

            // Both sort labels are set once here and updated again whenever a sort toggle method
            // runs.
            UpdateSortingLabel(NemesisSortingLabel, GameConstants.NemesisSortingKey, GameConstants.NemesisSortingDefaultValue);
            UpdateSortingLabel(MageSortingLabel, GameConstants.MageSortingKey, GameConstants.MageSortingDefaultValue);
        }

        /// <summary>
        /// While the supply picker is closed, the current-slot highlight is cleared every frame, so
        /// no slot stays marked after the panel is dismissed in any way.
        /// </summary>
        private void Update()
        {
            if (!SupplySelectionPanel.gameObject.activeSelf)
            {
                ShowCurrentSupplySlot(null);
            }
        }

        /// <summary>
        /// Reads the market setup from player prefs, not from the dropdown, which is why
        /// MarketSetupChanged saves before calling this. It rebuilds one empty slot per setup slot
        /// with that slot's card type and cost bounds.
        /// </summary>
        private void PopulateSupplyGrid()
        {
            var selectedMarketSetupIdentifier = PlayerPrefsX.GetString(GameConstants.MarketSetupKey, GameConstants.MarketSetupDefaultValue);
            var marketSetup = DefinitionCache.GetMarketSetupDefinition(selectedMarketSetupIdentifier);
            Debug.Log("Setup: " + marketSetup.Title);

            TransformExtensions.DestroyAllChildren(SupplyGrid.transform);
            for (int i = 0; i < marketSetup.Slots.Count(); i++)
            {
                var slotInfo = marketSetup.Slots.ElementAt(i);
                NewGameSupplyItemView itemView = Instantiate(SupplyItemPrefab, SupplyGrid.transform);
                // The slot index in the name and the sibling order both follow the setup's slot
                // order, and RandomizeSupply and the panel's advance-to-next logic depend on that
                // order.
                itemView.name = "Supply " + i;
                itemView.gameObject.SetActive(true);
                itemView.ShowFullCard.FullCardPanel = FullCardPanel;
                itemView.Configure(slotInfo.CardType, null, slotInfo.MinimumCost, slotInfo.MaximumCost,
                    SupplyItemClicked,
                   GetSupplyCardsContext);
            }
        }

        private void SupplyItemClicked(NewGameSupplyItemView view)
        {
            Debug.Log("NewGameViewController.SupplyItemClicked: " + view.name, view);
            ShowSupplyPanelForView(view);
        }

        /// <summary>
        /// Highlights the slot and opens the supply picker for its card type, passing the cards
        /// already chosen in the other slots.
        /// </summary>
        private void ShowSupplyPanelForView(NewGameSupplyItemView view)
        {
            ShowCurrentSupplySlot(view);

            var currentSupply = GetSupplyCardsContext(null).Select(c => c.Identifier);

            SupplySelectionPanel.gameObject.SetActive(true);
            // When a playable card is picked, it is put into the slot and the picker moves on to
            // the next sibling slot. Picking into the last slot closes the picker. Each step
            // reopens the panel from the callback, so filling all slots is a chain of picks, not a
            // loop.
            SupplySelectionPanel.Configure(view.PlayerCardType, currentSupply, cc =>
             {
                 if (DLCHelper.IsSupplyPlayable(cc.Identifier))
                 {
                     Debug.Log("NewGameViewController SupplyItem selected: " + cc.Card.Identifier);
                     // Null cost bounds are passed here, which differs from PopulateSupplyGrid,
                     // where the slot's minimum and maximum costs are passed.
                     view.Configure(view.PlayerCardType, cc, null, null,
                         SupplyItemClicked,
                         GetSupplyCardsContext);
                     int pos = view.transform.GetSiblingIndex();
                     if (pos + 1 < view.transform.parent.childCount)
                     {
                         NewGameSupplyItemView next = view.transform.parent.GetChild(pos + 1).GetComponent<NewGameSupplyItemView>();
                         ShowSupplyPanelForView(next);
                         ShowCurrentSupplySlot(next);
                     }
                     else
                     {
                         SupplySelectionPanel.gameObject.SetActive(false);
                         ShowCurrentSupplySlot(null);
                     }
                 }
                 else
                 {
                     // A card that is not playable leaves the slot unchanged and offers the
                     // purchase panel instead.
                     ShowPurchasePanel(cc, null);
                 }
             });
        }

        /// <summary>
        /// Marks only the given view as the current slot; passing null unmarks every slot.
        /// </summary>
        private void ShowCurrentSupplySlot(NewGameSupplyItemView view)
        {
            foreach (var v in SupplyGrid.GetComponentsInChildren<NewGameSupplyItemView>())
            {
                v.SetCurrentSlot(v == view);
            }
        }

        /// <summary>
        /// Checks all three selections before deciding, so every invalid heading bounces at once
        /// instead of only the first one.
        /// </summary>
        public void StartGame()
        {
            NewGameDataContainer container = NewGameDataContainer.Instance;
            bool OKToStart = true;

            var selectedMages = GetSelectedMages();
            var selectedNemesis = GetSelectedNemesis();
            var selectedSupplyCards = GetSelectedSupplyCards();

            int mageCount = selectedMages.Count();
            // A game needs between one and four mages.
            if (mageCount == 0 || mageCount > 4)
            {
                OKToStart = false;
                BounceHeading(MageSelectHeading.transform);
                Debug.LogWarning($"Invalid mage count: {mageCount}");
            }

            if (selectedNemesis == null)
            {
                OKToStart = false;
                BounceHeading(NemesisSelectHeading.transform);
                Debug.LogWarning("No nemesis selected");
            }

            int supplyCount = selectedSupplyCards.Count();
            // Counts the CardView components under the supply grid, so the check passes only when
            // exactly nine cards are shown.
            if (supplyCount != 9)
            {
                OKToStart = false;
                BounceHeading(SupplySelectHeading.transform);
                Debug.LogWarning($"Invalid supply count: {supplyCount}");
                Debug.LogWarning("Supply: " + selectedSupplyCards.ToRecursiveString());
            }

            if (OKToStart)
            {
                // The lists are cleared before they are filled, so choices left over from an
                // earlier setup do not stay in the shared container.
                container.Mages.Clear();
                container.Mages.AddRange(selectedMages);
                container.Nemesis = selectedNemesis;
                container.SupplyCards.Clear();
                container.SupplyCards.AddRange(selectedSupplyCards);

                PlayerPrefsX.SetInt(GameConstants.DifficultyLevelKey, (int)container.Difficulty);
                SaveMarketSetup();
                PlayerPrefsX.Save();

                // The container is kept alive across the scene change so the loading view can read
                // the choices.
                DontDestroyOnLoad(container.gameObject);
                MenuController.PushViewController("Loading");
            }
        }

        private void BounceHeading(Transform t)
        {
            // Killing with completion first snaps any running bounce to its end state, so repeated
            // presses start from the normal scale instead of growing.
            t.DOKill(true);
            t.DOScale(1.2f, GameConstants.ControlBounceDuration)
                .SetLoops(2, LoopType.Yoyo);
        }

        /// <summary>
        /// The card argument is not used. The method returns the cards of all filled slots in grid
        /// order and matches the context callback signature expected by the supply item views.
        /// </summary>
        private IEnumerable<CardController> GetSupplyCardsContext(CardController card)
        {
            return SupplyGrid.GetComponentsInChildren<NewGameSupplyItemView>()
                .Where(v => v.Card != null)
                .Select(v => v.Card);
        }

        private string GetSelectedNemesis()
        {
            // Returns the name, which is the identifier, of the first toggle that is on, or null
            // when none is on.
            return NemesisGrid.GetComponentsInChildren<Toggle>()
                .Where(t => t.isOn)
                .Select(t => t.name).FirstOrDefault();
        }

        private void SetSelectedNemesis(string identifier)
        {
            var toggle = NemesisGrid.GetComponentsInChildren<Toggle>().FirstOrDefault(t => t.name == identifier);
            if (toggle != null)
            {
                toggle.isOn = true;
            }
        }

        private IEnumerable<string> GetSelectedMages()
        {
            return MageGrid.GetComponentsInChildren<Toggle>()
                .Where(t => t.isOn)
                .Select(t => t.name);
        }

        private void SetSelectedMages(IEnumerable<string> identifiers)
        {
            // All toggles are switched off first so the order list empties. Otherwise, switching
            // on new mages before the old ones are off could pass four and evict a mage that was
            // just chosen.
            var toggles = MageGrid.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                toggle.isOn = false;
            }

            foreach (var toggle in toggles)
            {
                // Each toggle that is switched on goes through the normal handler, so the order
                // list is rebuilt in grid order.
                toggle.isOn = identifiers.Contains(toggle.name);
            }
        }

        private IEnumerable<string> GetSelectedSupplyCards()
        {
            return SupplyGrid.GetComponentsInChildren<CardView>()
                .Select(v => v.Card.Identifier);
        }

        public void RandomizeNemesis()
        {
            // The nemesis that is already selected is left out of the options, so a new nemesis is
            // chosen whenever another playable one exists.
            var currentNemesis = GetSelectedNemesis();
            var options = DLCHelper.AllPlayableNemesisIdentifiers.Where(n => n != currentNemesis);
            Debug.Log("Available: " + options.ToRecursiveString());
            var toSelect = options.TakeRandomFirstOrDefault(_rng);
            SetSelectedNemesis(toSelect);
        }

        public void RandomizeMages()
        {
            var currentMages = GetSelectedMages();
            var count = currentMages.Count();
            var options = DLCHelper.AllPlayableMageIdentifiers;
            // With mages already chosen, the same number is kept, and one random current mage is
            // left out of the pool so that mage is replaced. With none chosen, a count from one to
            // four is drawn instead.
            if (count > 0)
            {
                var excludeMage = currentMages.TakeRandomFirstOrDefault(_rng);
                options = options.Where(m => m != excludeMage);
            }
            else
            {
                // Decide number of mages to select
                count = _rng.Next(1, 5);
            }

            var toSelect = options.TakeRandom(count, _rng).ToList();
            SetSelectedMages(toSelect);
        }

        private void SaveMarketSetup()
        {
            // The dropdown index maps straight to the identifier list it was filled from in Start.
            var selectedMarketSetupIdentifier = Constants.AvailableMarketSetupIdentifiers.ElementAt(MarketSetupDropdown.value);
            PlayerPrefsX.SetString(GameConstants.MarketSetupKey, selectedMarketSetupIdentifier);
        }

        public void MarketSetupChanged()
        {
            // The choice must be saved before the grid is rebuilt, because PopulateSupplyGrid
            // reads the setup from player prefs.
            SaveMarketSetup();
            this.PopulateSupplyGrid();
            AEAnalyticsHelper.LogMarketSetupChanged();
        }

        public void RandomizeSupply()
        {
            var selectedMarketSetupIdentifier = PlayerPrefsX.GetString(GameConstants.MarketSetupKey, GameConstants.MarketSetupDefaultValue);
            var marketSetup = DefinitionCache.GetMarketSetupDefinition(selectedMarketSetupIdentifier);

            // Clear any existing items
            var supplyItemViews = SupplyGrid.GetComponentsInChildren<NewGameSupplyItemView>();
            // When all slots are filled, every card is removed and the whole market is rerolled.
            // Otherwise the filled slots are kept and only the empty ones are filled.
            if (supplyItemViews.All(v => v.Card != null))
            {
                // If all of the slots are occupied, we'll start over from scratch as a cheap way of
                // ignoring the current set up and just randomizing everything.
                foreach (var item in supplyItemViews)
                {
                    item.RemoveCard();
                }
            }

            // Build up a collection of all possible supply cards

            var allSupplyCards = DLCHelper.AllPlayableSupplyIdentifiers.Select(d => DefinitionCache.GetPlayerCardDefinition(d));

            for (int i = 0; i < marketSetup.Slots.Count(); i++)
            {
                // Slot views and setup slots are matched by index, which relies on the grid being
                // built in slot order by PopulateSupplyGrid.
                var itemView = supplyItemViews.ElementAt(i);
                if (itemView.Card == null)
                {
                    var slotInfo = marketSetup.Slots.ElementAt(i);

                    // Computed for each slot so that cards placed in earlier slots during this
                    // same pass are also excluded, which keeps the market free of duplicates.
                    var alreadySelected = supplyItemViews.Where(v => v.Card != null).Select(v => v.Card.Identifier);

                    // First build up the list of potential cards
                    var options = allSupplyCards
                        .Where(d => d.PlayerCardType == slotInfo.CardType);

                    options = options
                        .Where(d => !alreadySelected.Contains(d.Identifier));
                    
                    // Each cost bound is applied only when the slot sets it. For example, a slot
                    // with minimum 3 and maximum 5 accepts cards costing 3, 4 or 5.
                    if (slotInfo.MinimumCost != null)
                        options = options.Where(d => d.Cost >= slotInfo.MinimumCost);

                    if (slotInfo.MaximumCost != null)
                        options = options.Where(d => d.Cost <= slotInfo.MaximumCost);

                    // Grab one at random
                    if (options.Any())
                    {
                        var selectedCardDef = options.TakeRandomFirstOrDefault(_rng);
                        // A standalone card and controller are built without a game or owner, only
                        // so the slot can show the card.
                        var playerCard = new PlayerCard(selectedCardDef, null);
                        var cardController = new PlayerCardController(null, playerCard);
                        itemView.SetCard(cardController, GetSupplyCardsContext);
                    }
                }
            }
        }

        private void ShowPurchasePanel(CardController card, TurnTakerController turnTaker)
        {
            Debug.Log("ShowPurchasePanel: " + card?.Identifier + " " + turnTaker?.Identifier);
            PurchasePanel.gameObject.SetActive(true);
            // The first callback runs with the purchase result, and the second runs when the panel
            // is closed.
            PurchasePanel.Configure(card, turnTaker, success =>
            {
                Debug.Log("PurchasePanel callback: " + success);
                if (success)
                {
                    // Indicators are refreshed on every item in every grid, because one purchase
                    // can unlock several items.
                    UpdateAllPurchaseIndicators();

                    if (turnTaker is DamageTargetController targetController && targetController.IsNemesis)
                    {
                        // The bought nemesis is found by its item name, which is its identifier.
                        // Switching its toggle on runs the normal nemesis handler, so it becomes
                        // the single selected nemesis.
                        var nemesisToggle = NemesisGrid.transform.Find(turnTaker.Identifier);
                        var toggle = nemesisToggle.GetComponent<Toggle>();
                        toggle.isOn = true;
                    }
                    else if (turnTaker is DamageTargetController c && c.IsMage)
                    {
                        // The bought mage is switched on through its toggle, so the normal mage
                        // handler adds it to the selection and applies the four-mage limit.
                        var mageToggle = MageGrid.transform.Find(turnTaker.Identifier);
                        var toggle = mageToggle.GetComponent<Toggle>();
                        toggle.isOn = true;
                    }
                    else if (card?.CardType == CardType.PlayerCard)
                    {
                        Debug.Log($"Selecting supply card {card.Identifier}");
                    }
                }
            }, () => {
                PurchasePanel.gameObject.SetActive(false);
                UpdateAllPurchaseIndicators();
            });
        }

        private void UpdateAllPurchaseIndicators()
        {
            foreach (var nemesis in NemesisGrid.transform.GetComponentsInChildren<NewGameNemesisItemView>())
            {
                nemesis.UpdatePurchaseIndicator();
            }
            foreach (var mage in MageGrid.transform.GetComponentsInChildren<NewGameMageItemView>())
            {
                mage.UpdatePurchaseIndicator();
            }
            foreach (var supply in SupplyGrid.transform.GetComponentsInChildren<NewGameSupplyItemView>())
            {
                supply.UpdatePurchaseIndicator();
            }
        }

        public void ToggleNemesisSorting()
        {
            // Cycles the nemesis order from release date to alphabetical to difficulty and back to
            // release date, then saves the new order.
            var currentSorting = (GameConstants.CardSorting)PlayerPrefsX.GetInt(GameConstants.NemesisSortingKey, (int) GameConstants.NemesisSortingDefaultValue);
            switch (currentSorting)
            {
                case GameConstants.CardSorting.ReleaseDate:
                    currentSorting = GameConstants.CardSorting.Alphabetical;
                    break;
                case GameConstants.CardSorting.Alphabetical:
                    currentSorting = GameConstants.CardSorting.Difficulty;
                    break;
                case GameConstants.CardSorting.Difficulty:
                    currentSorting = GameConstants.CardSorting.ReleaseDate;
                    break;
            }
            PlayerPrefsX.SetInt(GameConstants.NemesisSortingKey, (int)currentSorting);

            UpdateSortingLabel(NemesisSortingLabel, GameConstants.NemesisSortingKey, GameConstants.NemesisSortingDefaultValue);

            var items = NemesisGrid.GetComponentsInChildren<NewGameNemesisItemView>();
            var cards = items.Select(view => view.NemesisController);
            // Moving each item to the end in sorted order leaves the grid in that order. For
            // example, sorted B, A, C moves B, then A, then C to the end, which gives B, A, C.
            foreach (var nemesis in SortNemeses(cards, currentSorting))
            {
                var theOne = items.Where(v => v.NemesisController == nemesis).First();
                theOne.transform.SetAsLastSibling();
            }
        }

        public void ToggleMageSorting()
        {
            // Mage sorting cycles only between release date and alphabetical. A stored value of
            // any other kind matches no case and is saved back unchanged.
            var currentSorting = (GameConstants.CardSorting)PlayerPrefsX.GetInt(GameConstants.MageSortingKey, (int)GameConstants.MageSortingDefaultValue);
            switch (currentSorting)
            {
                case GameConstants.CardSorting.ReleaseDate:
                    currentSorting = GameConstants.CardSorting.Alphabetical;
                    break;
                case GameConstants.CardSorting.Alphabetical:
                    currentSorting = GameConstants.CardSorting.ReleaseDate;
                    break;
            }
            PlayerPrefsX.SetInt(GameConstants.MageSortingKey, (int)currentSorting);

            UpdateSortingLabel(MageSortingLabel, GameConstants.MageSortingKey, GameConstants.MageSortingDefaultValue);

            var items = MageGrid.GetComponentsInChildren<NewGameMageItemView>();
            var cards = items.Select(view => view.MageController);
            foreach (var mage in SortMages(cards, currentSorting))
            {
                var theOne = items.Where(v => v.MageController == mage).First();
                theOne.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Shows the name of the order stored under the given key. Any value not listed leaves
        /// newText null.
        /// </summary>
        private void UpdateSortingLabel(TextMeshProUGUI label, string key, GameConstants.CardSorting defaultValue)
        {
            var currentSorting = (GameConstants.CardSorting)PlayerPrefsX.GetInt(key, (int)defaultValue);
            string newText = null;
            switch (currentSorting)
            {
                case GameConstants.CardSorting.ReleaseDate:
                    newText = "Release Date";
                    break;
                case GameConstants.CardSorting.Alphabetical:
                    newText = "Alphabetical";
                    break;
                case GameConstants.CardSorting.Difficulty:
                    newText = "Difficulty";
                    break;
            }

            label.text = newText;
        }

        private IEnumerable<NemesisController> SortNemeses(IEnumerable<NemesisController> cards, GameConstants.CardSorting sorting)
        {
            // The sort is lazy and is enumerated twice by the final partition below.
            var sorted = cards.AsEnumerable();
            switch (sorting)
            {
                case GameConstants.CardSorting.ReleaseDate:
                    // Release order is each nemesis's position in the available identifier list.
                    sorted = sorted.OrderBy(h => GameConstants.AvailableNemesisIdentifiers.IndexOf(h.Identifier));
                    break;
                case GameConstants.CardSorting.Alphabetical:
                    // Every occurrence of "The " is removed before comparing, so a title such as
                    // "The X" sorts under X.
                    sorted = sorted.OrderBy(h => h.Title.Replace("The ", ""));
                    break;
                case GameConstants.CardSorting.Difficulty:
                    sorted = sorted.OrderBy(h => h.DifficultyLevel).ThenBy(h => h.Title.Replace("The ", ""));
                    break;
            }

            // Playable nemeses come first and unplayable ones follow. Each group keeps the chosen
            // order, because the same sorted sequence is filtered twice.
            return sorted
                .Where(h => DLCHelper.IsNemesisPlayable(h.Identifier))
                .Concat(sorted.Where(h => !DLCHelper.IsNemesisPlayable(h.Identifier)));
        }

        private IEnumerable<MageController> SortMages(IEnumerable<MageController> cards, GameConstants.CardSorting sorting)
        {
            var sorted = cards.AsEnumerable();
            switch (sorting)
            {
                case GameConstants.CardSorting.ReleaseDate:
                    // Release order is each mage's position in the available identifier list. The
                    // alphabetical case compares titles unchanged, and any other order keeps the
                    // input order.
                    sorted = sorted.OrderBy(h => GameConstants.AvailableMageIdentifiers.IndexOf(h.Identifier));
                    break;
                case GameConstants.CardSorting.Alphabetical:
                    sorted = sorted.OrderBy(h => h.Title);
                    break;
            }

            // As with nemeses, playable mages are listed before the ones that must be bought, and
            // each group keeps the chosen order.
            return sorted
                .Where(h => DLCHelper.IsMagePlayable(h.Identifier))
                .Concat(sorted.Where(h => !DLCHelper.IsMagePlayable(h.Identifier)));
        }
    }
    
}
