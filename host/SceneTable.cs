using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.AeonsEnd.Host
{
    /// <summary>
    /// What the scenes hold beyond their root controller's fields, which scene files would have said:
    /// the root class of a scene not named "&lt;Scene&gt;ViewController", the objects placed beside it,
    /// and which asset type Resources.Load finds at a path.
    /// </summary>
    public static class SceneTable
    {
        private static readonly Dictionary<string, Type> RootTypes = new Dictionary<string, Type>
        {
            { "GameView", typeof(GameViewController) },
        };

        private static readonly Dictionary<string, Type[]> RootObjects = new Dictionary<string, Type[]>
        {
            { "MainMenu", new[] { typeof(MenuController), typeof(DLCManager), typeof(NewsPanel), typeof(SteamManager) } },
            { "DemoMenu", new[] { typeof(MenuController), typeof(DemoPanel) } },
            { "GameView", new[] { typeof(DebugHelper) } },
        };

        // Objects a scene starts with switched off: popups and panels that its scripts show.
        private static readonly Dictionary<string, string[]> Inactive = new Dictionary<string, string[]>
        {
            { "SplashScreen", new[] { "LicenseErrorPanel", "DownloadPanel", "DownloadRetryButton" } },
            { "MainMenu", new[] { "TutorialPopup", "QuitConfirmPopup", "AbandonContinuePanel", "NavigationBar" } }, // the root screen has no way back
            { "CardBrowser", new[] { "FullCardPanel" } },
            { "NewGame", new[] { "PurchasePanel", "SupplySelectionPanel", "FullCardPanel" } },
            { "GameView", new[] { "SelectMageButton", "FullCardPanel", "LocationInspectorView", "RevealAreaView", "MinimizedWindow", "MageZoomDimmingPanel", "EndPhaseWarning", "MenuPanel", "ReportingPanel" } },
            { "EndGame", new[] { "BackButton" } }, // the end of a game leads on by its Continue: no way back into the finished game
        };

        // The title a screen's navigation bar shows, where its code sets none.
        private static readonly Dictionary<string, string> Titles = new Dictionary<string, string>
        {
            { "Options", "Options" }, { "Credits", "Credits" }, { "NewGame", "New Game" }, { "Statistics", "Statistics" },
        };

        private static readonly Dictionary<string, Type> Assets = new Dictionary<string, Type>
        {
            { "CardViewPrefabs", typeof(CardViewPrefabs) },
            { "AudioController", typeof(AudioController) },
            // the special areas of the nemeses that have one (NemesisView loads "SpecialArea-<nemesis>")
            { "SpecialArea-BlightLord", typeof(BlightLordSpecialView) },
            { "SpecialArea-CarapaceQueen", typeof(CarapaceQueenSpecialView) },
            { "SpecialArea-CrookedMask", typeof(CrookedMaskSpecialView) },
            { "SpecialArea-PrinceOfGluttony", typeof(PrinceOfGluttonsSpecialView) },
            { "SpecialArea-Rageborne", typeof(RageborneSpecialView) },
            { "SpecialArea-TheWayward", typeof(WaywardOneSpecialView) },
        };

        // Values a scene's file sets on its objects: the options' prefs controls and toggle handlers, the credits' pages.
        private static readonly Dictionary<string, Action<Scene, GameObject>> Setups = new Dictionary<string, Action<Scene, GameObject>>
        {
            { "Options", (scene, root) => SetUpOptions(scene, root.GetComponent<OptionsViewController>()) },
            { "GameView", (scene, root) => SetUpGameView(root.GetComponent<GameViewController>()) },
            { "NewGame", (scene, root) => SetUpNewGame(scene, root.GetComponent<NewGameViewController>()) },
            { "Statistics", (scene, root) => SetUpStatistics(root.GetComponent<StatisticsViewController>()) },
            { "MainMenu", (scene, root) => SetUpMainMenu(scene, root.GetComponent<MainMenuViewController>()) },
            { "Credits", (scene, root) => root.GetComponent<CreditsViewController>().Contents = new[] { "Credits/Credits", "Credits/Software" }.Select(Resources.Load<TextAsset>).ToArray() },
            { "Customize", (scene, root) => SetUpCustomize(scene, root.GetComponent<CustomizeViewController>()) },
            { "DemoMenu", (scene, root) => SetUpDemoMenu(scene, root.GetComponent<DemoMenuViewController>()) },
            { "CardBrowser", (scene, root) => SetUpCardBrowser(root.GetComponent<CardBrowserViewController>()) },
            { "CardTester", (scene, root) => SetUpCardTester(root.GetComponent<CardTesterViewController>()) },
            { "CardGridTester", (scene, root) => SetUpCardGridTester(root.GetComponent<CardGridTesterViewController>()) },
        };

        public static void Register()
        {
            SceneManager.rootTypeOf = name => RootTypes.TryGetValue(name, out var type) ? type : null;
            SceneManager.onBuildScene = (scene, root) =>
            {
                if (RootObjects.TryGetValue(scene.name, out var types))
                {
                    foreach (var type in types) SceneManager.CreateRoot(scene, type.Name).AddComponent(type);
                }
                // A navigation bar's back button carries the BackButton script, which answers the back key.
                foreach (var bar in root.GetComponentsInChildren<NavigationBar>(true).Where(b => b.BackButton != null))
                {
                    bar.BackButton.gameObject.AddComponent<BackButton>();
                }
                if (Titles.TryGetValue(scene.name, out var title)) root.GetComponent<ViewController>().NavigationBar.Title = title;
                if (Setups.TryGetValue(scene.name, out var setup)) setup(scene, root);
                if (Inactive.TryGetValue(scene.name, out var names))
                {
                    foreach (var t in root.GetComponentsInChildren<Transform>(true).Where(t => names.Contains(t.name))) t.gameObject.SetActive(false);
                }
            };
            Resources.typeAt = path => Assets.TryGetValue(path, out var type) ? type : null;
            SceneManager.fieldTypeOf = PrefabTypeOf;
            PlayerLoop.onFirstWake = script =>
            {
                WireButtons(script);
                if (script is LocationView location) ShowCards(location);
                // A card back shows no face: no title, body or flavour text, and no tooltip that would name the card.
                if (script is CardBackView back)
                {
                    foreach (var part in new Component[] { back.TitleLabel, back.BodyLabel, back.FlavorTextLabel, back.Tooltip }.Where(l => l != null)) UnityEngine.Object.Destroy(part.gameObject);
                    back.TitleLabel = back.BodyLabel = back.FlavorTextLabel = null;
                    back.Tooltip = null;
                }
                WireInspecting(script);
                if (script is NemesisSpecialView special) SetUpSpecialArea(special);
                // A mage's charge panel shows a slice for each charge, up to the most an ability needs.
                if (script is ChargePanel charges && charges.ChargeImages.Length == 0) charges.ChargeImages = Places<UnityEngine.UI.Image>(charges, "ChargeImage", 6);
                // A new game's nemesis item shows no special area: it has no place for one.
                if (script is NewGameNemesisItemView nemesisItem) nemesisItem.SpecialViewParent = null;
                if (script is CustomizeItemView item) ShowItem(item);
                // A new game's supply slot (and a choice in the supply panel) is a button that calls Clicked.
                if (script is NewGameSupplyItemView supply) (supply.GetComponent<UnityEngine.UI.Button>() ?? supply.gameObject.AddComponent<UnityEngine.UI.Button>()).onClick.AddListener(supply.Clicked);
                if (script is BreachView breach && breach.BlockingRotations.Length == 0)
                {
                    // A breach's overlays turn at one speed, and its blocking hemisphere turns a quarter for each focus.
                    breach.Overlay1Speeds = breach.Overlay2Speeds = breach.Overlay3Speeds = new[] { 30f, 30f, 30f, 30f, 30f };
                    breach.BlockingRotations = new[] { 0f, 0f, 90f, 180f, 270f };
                }
            };
        }

        // A nemesis's special area holds the places its file lays out: the seven cells of Blight Lord's tainted track, Carapace
        // Queen's thirteen husk places, the Wayward One's four positions.
        private static void SetUpSpecialArea(NemesisSpecialView special)
        {
            if (special is BlightLordSpecialView blight && blight.CellViews.Length == 0) blight.CellViews = Places<TaintedTrackCellView>(special, "Cell", 7);
            if (special is CarapaceQueenSpecialView queen && queen.HuskViews.Length == 0) queen.HuskViews = Places<HuskView>(special, "HuskPlace", 13);
            if (special is WaywardOneSpecialView wayward && wayward.PositionViews.Length == 0) wayward.PositionViews = Places<PositionView>(special, "Position", 4, 300);
        }

        private static T[] Places<T>(Component parent, string name, int count, float spacing = 0) where T : Component
        {
            var template = (T)SceneManager.CreateAsset(typeof(T), name);
            return Enumerable.Range(1, count).Select(i =>
            {
                var place = UnityEngine.Object.Instantiate(template, parent.transform);
                place.name = name + i;
                place.transform.localPosition = new Vector3(spacing * (i - 1), 0, 0);
                return place;
            }).ToArray();
        }

        // The card view prefabs are of the card view class of what they show.
        // Fields the scenes leave empty: a nemesis view's special area is made at run time, for the nemeses that have one;
        // a new game's supply slot has no purchase indicator.
        private static readonly string[] Unset = { "NemesisView.SpecialView", "NewGameSupplyItemView.RequiresPurchaseIndicator", "ShowFull`2.FullCardPanel" };

        private static Type PrefabTypeOf(FieldInfo field)
        {
            if (Unset.Contains(field.DeclaringType.Name + "." + field.Name)) return typeof(UnityEngine.Object);
            if (field.DeclaringType != typeof(CardViewPrefabs)) return null;
            string name = field.Name;
            if (name.StartsWith("TaintedJade")) return typeof(TaintedJadeCardView);
            if (name.Contains("Back") && field.FieldType == typeof(CardView)) return typeof(CardBackView);
            if (name.StartsWith("Player") || name.Contains("Spell")) return typeof(PlayerCardView);
            if (name.StartsWith("Minion")) return typeof(MinionCardView);
            if (name.StartsWith("Nemesis") || name.StartsWith("Strike")) return field.FieldType == typeof(CardView) ? typeof(NemesisCardView) : typeof(NemesisView);
            if (name.StartsWith("TurnOrder")) return typeof(TurnOrderCardView);
            if (name.StartsWith("Mage")) return typeof(MageView);
            return null;
        }

        // Inspecting: the full card panel's flip, next and previous buttons and its backdrop, which closes it; a deck or discard pile,
        // which opens its inspector, and the inspector's backdrop, which closes it; the reveal area's minimized window, which restores it; a mage's zoom button. A card view's full-card
        // handler (its own object, the panel handed to it when shown) answers a left click, and its tooltip shows on hover.
        private static void WireInspecting(MonoBehaviour script)
        {
            switch (script)
            {
                case FullCardPanel panel:
                    panel.FlipButton.onClick.AddListener(panel.FlipCard);
                    panel.NextButton.onClick.AddListener(panel.NextCard);
                    panel.PreviousButton.onClick.AddListener(panel.PreviousCard);
                    Backdrop(panel.gameObject, () => panel.gameObject.SetActive(false));
                    break;
                case LocationInspectorView inspector:
                    Backdrop(inspector.gameObject, inspector.Close);
                    break;
                case LocationView pile when pile is DeckView || pile is DiscardView:
                    Backdrop(pile.gameObject, pile.ShowInspectorPanel);
                    break;
                case RevealAreaView reveal:
                    Backdrop(reveal.MinimizedWindow, reveal.RestoreClicked);
                    break;
                case MageView mage:
                    mage.ZoomButton.onClick.AddListener(mage.ToggleZoom);
                    mage.ZoomBorderImage.gameObject.SetActive(false); // shown only while zoomed
                    // A mage view made from a prefab has no full card panel or inspector of its own: the game screen hands it the scene's.
                    foreach (var location in mage.GetComponentsInChildren<LocationView>(true))
                    {
                        if (location.InspectorPanel != null && location.InspectorPanel.transform.IsChildOf(mage.transform)) UnityEngine.Object.DestroyImmediate(location.InspectorPanel.gameObject);
                        if (location.FullCardPanel != null && location.FullCardPanel.transform.IsChildOf(mage.transform)) location.FullCardPanel = null;
                    }
                    if (mage.FullCardPanel != null && mage.FullCardPanel.transform.IsChildOf(mage.transform)) UnityEngine.Object.DestroyImmediate(mage.FullCardPanel.gameObject);
                    break;
                case CardView card:
                    if (card.ShowFullCard != null && card.ShowFullCard.gameObject != card.gameObject) card.ShowFullCard.AllowLeftClick = true;
                    if (card.Tooltip != null && card.GetComponent<TooltipHelper>() == null) card.gameObject.AddComponent<TooltipHelper>().Tooltip = card.Tooltip.gameObject;
                    break;
            }
        }

        private static void Backdrop(GameObject go, UnityEngine.Events.UnityAction clicked)
        {
            (go.GetComponent<UnityEngine.UI.Button>() ?? go.AddComponent<UnityEngine.UI.Button>()).onClick.AddListener(clicked);
        }

        // The main menu: a button for each of its handlers and a push button for each menu screen it leads to; the quit confirm
        // popup's quit and cancel buttons; the tutorial popup's play, skip and never-show-again buttons.
        private static void SetUpMainMenu(Scene scene, MainMenuViewController menu)
        {
            Button(scene, menu, "NewGameButton", menu.NewGame);
            Button(scene, menu, "QuickPlayButton", menu.QuickPlay);
            Button(scene, menu, "AchievementsButton", menu.ShowAchievementsClicked);
            Button(scene, menu, "QuitButton", menu.QuitClicked);
            Button(scene, menu, "DebugClearPlayerPrefsButton", menu.DebugClearPlayerPrefs);
            foreach (var level in new[] { "Options", "Statistics", "Credits", "Customize", "CardBrowser", "DemoMenu" })
                Place(scene, menu, level + "Button").AddComponent<PushViewControllerOnClick>().LevelName = level;
            Button(scene, menu.QuitConfirmPopup.transform, "ConfirmQuitButton", menu.QuitClicked);
            Button(scene, menu.QuitConfirmPopup.transform, "CancelQuitButton", () => menu.QuitConfirmPopup.SetActive(false));
            Button(scene, menu.TutorialPopup.transform, "PlayTutorialButton", menu.PlayTutorialClicked);
            Button(scene, menu.TutorialPopup.transform, "SkipTutorialButton", menu.SkipTutorialClicked);
            Button(scene, menu.TutorialPopup.transform, "PreventTutorialPopupButton", menu.PreventTutorialPopupClicked);
            SetUpAbandonContinuePanel(scene, menu);
        }

        private static void Button(Scene scene, Component parent, string name, UnityEngine.Events.UnityAction clicked)
        {
            Place(scene, parent, name).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(clicked);
        }

        // The main menu's abandon-continue panel: its abandon button, and its keep button, which closes it.
        private static void SetUpAbandonContinuePanel(Scene scene, MainMenuViewController menu)
        {
            var panel = menu.AbandonContinuePanel.transform;
            Button(scene, panel, "AbandonButton", menu.AbandonContinuePressed);
            Button(scene, panel, "KeepButton", () => menu.AbandonContinuePanel.SetActive(false));
        }

        // Which cards a location view shows, and how: an inspector all its cards; hands, play areas and breaches all their cards (and no count);
        // decks their top card's back; discard piles and the rest their top card (supply piles, set up with the game screen, all their cards).
        private static void ShowCards(LocationView view)
        {
            if (view is HandView || view is PlayAreaView || view is BreachView)
            {
                if (view.CardCountLabel != null) UnityEngine.Object.Destroy(view.CardCountLabel.gameObject);
                view.CardCountLabel = null;
                view.ShowAllCards = true;
                view.CardViewType = view is BreachView ? CardViewFactory.CardViewType.PreppedSpellCard : CardViewFactory.CardViewType.SmallCardFront;
            }
            else if (view is LocationInspectorView)
            {
                view.ShowAllCards = true;
                view.CardViewType = CardViewFactory.CardViewType.SmallCardFront;
            }
            else if (!(view is RevealAreaView) && !view.ShowAllCards)
            {
                view.ShowTopCard = true;
                view.CardViewType = view is DeckView ? CardViewFactory.CardViewType.SmallCardBack : CardViewFactory.CardViewType.SmallCardFront;
                // A deck's or discard pile's top card opens its inspector, as the pile itself does.
                view.ClickCardsForInspectorPanel = view is DeckView || view is DiscardView;
            }
        }

        // Buttons whose saved click listener calls a handler not named after them.
        private static readonly Dictionary<string, string> Handlers = new Dictionary<string, string>
        {
            { "ToggleQualityButton.IncreaseButton", "IncreaseQuality" }, { "ToggleQualityButton.ReduceButton", "ReduceQuality" },
            { "PurchasePanel.MoreButton", "LearnMoreClicked" }, { "PurchasePanel.LearnMoreBuyButton", "BuyClicked" }, { "NewsPanel.Button", "NewsActionPressed" },
        };

        // A scene's button calls the handler named after it, as its saved click listener does: FocusButton calls FocusClicked,
        // SelectButton calls SelectButtonClicked, a card view's Button calls Clicked.
        private static void WireButtons(MonoBehaviour script)
        {
            var type = script.GetType();
            if (type.Assembly == typeof(GameObject).Assembly) return;
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(UnityEngine.UI.Button)))
            {
                var button = field.GetValue(script) as UnityEngine.UI.Button;
                string name = field.Name.EndsWith("Button") ? field.Name.Substring(0, field.Name.Length - "Button".Length) : field.Name;
                var handler = (Handlers.TryGetValue(type.Name + "." + field.Name, out var named) ? new[] { named } : new[] { name + "Clicked", field.Name + "Clicked" })
                    .Select(n => type.GetMethod(n, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null)).FirstOrDefault(m => m != null);
                if (button != null && handler != null) button.onClick.AddListener(() => handler.Invoke(script, null));
            }
        }

        // The game screen: every action and activation view beside its factory, a location view for each supply pile.
        private static void SetUpGameView(GameViewController game)
        {
            foreach (var (factory, viewType) in new (Component, Type)[] { (game.GameActionViewFactory, typeof(GameActionView)), (game.ActivationViewFactory, typeof(ActivationView)) })
            {
                foreach (var type in viewType.Assembly.GetTypes().Where(t => viewType.IsAssignableFrom(t) && !t.IsAbstract && t != viewType))
                    factory.gameObject.AddComponent(type);
            }
            SetUpSpellLibrary(game.GameActionViewFactory);
            SetUpOwnLocationViews(game);
            // The continue view's own button (the reveal area has its own), and its end-of-phase warning with the confirm button;
            // the undo and play-all-gems buttons call their handlers.
            var continueView = game.ActivationViewFactory.GetComponent<ContinueActivationView>();
            continueView.ContinueButton = Child<ActivationButton>(game, "ContinueButton");
            continueView.EndPhaseWarning = new GameObject("EndPhaseWarning");
            continueView.EndPhaseWarning.transform.SetParent(game.transform, false);
            continueView.ConfirmEndButton = Child<UnityEngine.UI.Button>(continueView.EndPhaseWarning.transform, "ConfirmEndButton");
            game.InactiveMageViewPrefab.SelectMageButton.gameObject.SetActive(false); // as the active mage's, shown when a mage is to be chosen
            game.UndoButton.onClick.AddListener(game.Undo);
            game.PlayAllGemsButton.onClick.AddListener(game.PlayAllGems);
            var nemesisTarget = new GameObject("NemesisTarget");
            nemesisTarget.transform.SetParent(game.NemesisView.transform, false);
            game.NemesisView.DamageTargetViews = new[] { nemesisTarget.AddComponent<DamageTargetView>() };
            foreach (var id in GameConstants.AvailableBackgroundIdentifiers)
                game.BackgroundLibrary.Backgrounds[id] = (GameBackground)SceneManager.CreateAsset(typeof(GameBackground), id);
            game.SupplyView.LocationViews = Enumerable.Range(1, 9).Select(i =>
            {
                var pile = new GameObject("SupplyPile" + i);
                pile.transform.SetParent(game.SupplyView.transform, false);
                // A supply pile shows all its cards face up, so after a gain its next card is there to be gained.
                var view = pile.AddComponent<LocationView>();
                view.ShowAllCards = true;
                view.CardViewType = CardViewFactory.CardViewType.SmallCardFront;
                return view;
            }).ToArray();
        }

        // The active mage's own deck, discard pile, play area, mage-specific location and life indicator (not the nemesis's).
        private static void SetUpOwnLocationViews(GameViewController game)
        {
            var mage = game.ActiveMageView;
            if (!mage.DeckView.transform.IsChildOf(mage.transform)) mage.DeckView = Child<DeckView>(mage, "DeckView");
            if (!mage.DiscardView.transform.IsChildOf(mage.transform)) mage.DiscardView = Child<DiscardView>(mage, "DiscardView");
            if (!mage.PlayAreaView.transform.IsChildOf(mage.transform)) mage.PlayAreaView = Child<PlayAreaView>(mage, "PlayAreaView");
            if (!mage.MageSpecificLocationView.transform.IsChildOf(mage.transform)) mage.MageSpecificLocationView = Child<LocationView>(mage, "MageSpecificLocationView");
            if (!mage.LifeIndicator.transform.IsChildOf(mage.transform)) mage.LifeIndicator = Child<BaseView>(mage, "LifeIndicator");
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // The spell library the cast and damage views share: for each spell a cast effect (from the card to its target) and a
        // damage effect (on the target), and a damage effect for each kind of nemesis card that deals damage.
        private static void SetUpSpellLibrary(GameActionViewFactory factory)
        {
            var cast = factory.GetComponent<CastSpellActionView>();
            var library = cast.SpellLibrary = cast.SpellLibrary ?? ScriptableObject.CreateInstance<SpellLibrary>();
            factory.GetComponent<DealDamageActionView>().SpellLibrary = library;
            library.CastEffects = library.CastEffects ?? new OrderedDictionary_string_SpellCastView();
            library.DamageEffects = library.DamageEffects ?? new OrderedDictionary_string_SpellDamageView();
            library.IntermediateEffects = library.IntermediateEffects ?? new OrderedDictionary_string_SpellIntermediateView();
            library.NonCastDamageEffects = library.NonCastDamageEffects ?? new OrderedDictionary_string_SpellDamageView();
            var spells = new[] { "Spark" }.Concat(GameConstants.AvailableSupplyIdentifiers)
                .Select(Handelabra.AeonsEnd.Engine.Model.Definitions.DefinitionCache.GetPlayerCardDefinition)
                .Where(d => d != null && d.PlayerCardType == Handelabra.AeonsEnd.Engine.PlayerCardType.Spell).Select(d => d.Identifier).Distinct();
            foreach (var id in spells)
            {
                library.CastEffects[id] = Effect<SpellCastView>("Cast-" + id, 0.1f);
                library.DamageEffects[id] = Effect<SpellDamageView>("Damage-" + id, 0.1f);
            }
            foreach (var kind in new[] { "Strike", "Minion", "Power" }) library.NonCastDamageEffects[kind] = Effect<SpellDamageView>("Damage-" + kind, 0.1f);
        }

        private static T Effect<T>(string name, float duration) where T : AnimationView
        {
            var effect = (T)SceneManager.CreateAsset(typeof(T), name);
            effect.Duration = duration;
            effect.DestroyDelay = 0.1f;
            effect.gameObject.SetActive(false);
            return effect;
        }

        // The new-game screen: each mage and nemesis item is itself its toggle (so named by its identifier), the market setup
        // dropdown calls MarketSetupChanged, the supply panel's type buttons show their type, and the difficulty button is there.
        private static void SetUpNewGame(Scene scene, NewGameViewController newGame)
        {
            newGame.MageItemPrefab.Toggle = OwnToggle(newGame.MageItemPrefab, newGame.MageItemPrefab.Toggle);
            newGame.NemesisItemPrefab.Toggle = OwnToggle(newGame.NemesisItemPrefab, newGame.NemesisItemPrefab.Toggle);
            newGame.MarketSetupDropdown.onValueChanged.AddListener(index => newGame.MarketSetupChanged());
            // A supply slot's full card view shows the card put in it: no card view of its own until then.
            var slotView = newGame.SupplyItemPrefab.ShowFullCard;
            if (slotView.MainView != null) UnityEngine.Object.DestroyImmediate(slotView.MainView.gameObject);
            slotView.MainView = null;
            var panel = newGame.SupplySelectionPanel;
            panel.GemButton.onClick.AddListener(panel.ShowGems);
            panel.RelicButton.onClick.AddListener(panel.ShowRelics);
            panel.SpellButton.onClick.AddListener(panel.ShowSpells);
            panel.TypeButtons = new[] { panel.GemButton, panel.RelicButton, panel.SpellButton };
            Place(scene, newGame, "ToggleDifficultyButton").AddComponent<ToggleDifficultyButton>();
            // The chosen nemesis's picture: a blank sprite for each nemesis, and each of its skins, in the atlas.
            newGame.SelectedNemesisAtlas.packedSprites = GameConstants.AvailableNemesisIdentifiers
                .SelectMany(n => new[] { n }.Concat(GameConstants.AvailableSkins.TryGetValue(n, out var skins) ? skins.Select(skin => n + "-" + skin) : new string[0]))
                .Select(name => new Sprite { name = name }).ToList();
        }

        private static DoubleClickToggle OwnToggle(Component item, DoubleClickToggle toggle)
        {
            if (toggle != null && toggle.gameObject == item.gameObject) return toggle;
            if (toggle != null) UnityEngine.Object.DestroyImmediate(toggle.gameObject);
            return item.gameObject.AddComponent<DoubleClickToggle>();
        }

        // The statistics screen: the spans of global history (in days, 0 = all time) its right button steps through, and that button.
        private static void SetUpStatistics(StatisticsViewController statistics)
        {
            statistics.HistoryValues = new[] { 0, 1, 7, 30 };
            statistics.HistoryLabels = new[] { "All Time", "Today", "Last 7 Days", "Last 30 Days" };
            var bar = statistics.NavigationBar;
            if (bar.RightButtonClicked == null) bar.RightButtonClicked = new UnityEngine.Events.UnityEvent();
            bar.RightButtonClicked.AddListener(statistics.ToggleGlobalHistory);
            bar.RightButton.onClick.AddListener(bar.RightButtonClicked_Internal);
        }

        // The customize screen: its panels (the skins' two lists in one) with their titles and a tab button for each;
        // each panel's pref and sprite names.
        private static void SetUpCustomize(Scene scene, CustomizeViewController customize)
        {
            var skins = Place(scene, customize, "SkinPanel");
            customize.MageSkinPanelParent.SetParent(skins.transform, false);
            customize.NemesisSkinPanelParent.SetParent(skins.transform, false);
            customize.Panels = new[] { customize.PlayerCardSleevePanel.gameObject, customize.NemesisCardSleevePanel.gameObject, customize.BackgroundPanel.gameObject, skins };
            customize.PanelTitles = new[] { "Player Card Sleeves", "Nemesis Card Sleeves", "Backgrounds", "Skins" };
            foreach (var (panel, key, sprite) in new[] { (customize.PlayerCardSleevePanel, GameConstants.CustomPlayerCardSleeveKey, "DeckBack-Player"),
                (customize.NemesisCardSleevePanel, GameConstants.CustomNemesisCardSleeveKey, "DeckBack-Nemesis"), (customize.BackgroundPanel, GameConstants.CustomBackgroundKey, "Background") })
            {
                panel.PlayerPrefKey = key;
                panel.SpritePrefix = sprite + "-";
                panel.DefaultItemSpriteName = sprite;
            }
            foreach (var panel in customize.Panels)
            {
                var tab = Place(scene, customize, panel.name.Replace("Panel", "Tab"));
                tab.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => customize.ShowPanel(panel));
            }
        }

        // A customize item's toggle chooses it; a copy in a list is named after its item, and every item view's image is captioned with it.
        private static void ShowItem(CustomizeItemView item)
        {
            item.Toggle.onValueChanged.AddListener(on => item.Toggled());
            item.gameObject.AddComponent<ItemCaption>();
        }

        private class ItemCaption : MonoBehaviour
        {
            private void LateUpdate()
            {
                var item = GetComponent<CustomizeItemView>();
                string name = item.Item ?? "Standard";
                if (gameObject.name.EndsWith("(Clone)")) gameObject.name = name;
                var caption = item.Image.GetComponent<TMPro.TextMeshProUGUI>() ?? item.Image.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                caption.text = name;
            }
        }

        // The demo menu: its play button, and the demo panel's blocking panel (shown when a player has left the demo, so switched off at
        // start) with its keep playing button.
        private static void SetUpDemoMenu(Scene scene, DemoMenuViewController menu)
        {
            Button(scene, menu, "PlayDemoButton", menu.PlayDemoClicked);
            var panel = scene.GetRootGameObjects().Select(g => g.GetComponent<DemoPanel>()).First(p => p != null);
            panel.TimeoutSeconds = 120;
            panel.BlockingPanel = Place(scene, panel, "BlockingPanel");
            Button(scene, panel.BlockingPanel.GetComponent<Transform>(), "KeepPlayingButton", panel.KeepPlayingClicked);
            panel.BlockingPanel.SetActive(false);
        }

        // The card browser: the nemesis's cards are shown on its page, inside its panel; the mage's own location is its own; the full
        // card panel, which every page's cards share, is outside the pages.
        private static void SetUpCardBrowser(CardBrowserViewController browser)
        {
            browser.NemesisCardsView.transform.SetParent(browser.NemesisView.transform, false);
            browser.BasicNemesisCardsView.FullCardPanel.transform.SetParent(browser.transform, false);
            var mageLocation = new GameObject("MageSpecificLocationView");
            mageLocation.transform.SetParent(browser.MageView.transform, false);
            browser.MageView.MageSpecificLocationView = mageLocation.AddComponent<LocationView>();
        }

        // The card tester: the nemesis its games are made with; it shows card fronts, and its side toggle makes the card again.
        private static void SetUpCardTester(CardTesterViewController tester)
        {
            tester.Nemesis = GameConstants.CoreGameNemesisIdentifiers[0];
            tester.FrontSideToggle.isOn = true;
            tester.FrontSideToggle.onValueChanged.AddListener(on => tester.CreateCard());
        }

        // The card grid tester: its dropdowns' options (card type, player card type, card view type), each refilling the grid.
        private static void SetUpCardGridTester(CardGridTesterViewController tester)
        {
            var dropdowns = new[] { tester.CardTypeDropdown, tester.PlayerCardTypeDropdown, tester.CardViewTypeDropdown };
            tester.CardTypeDropdown.AddOptions(new List<string> { "All", "Player", "Nemesis", "Turn Order", "Starters" });
            tester.PlayerCardTypeDropdown.AddOptions(new[] { "All" }.Concat(Enum.GetNames(typeof(Handelabra.AeonsEnd.Engine.PlayerCardType))).ToList());
            tester.CardViewTypeDropdown.AddOptions(Enum.GetNames(typeof(CardViewFactory.CardViewType)).ToList());
            foreach (var dropdown in dropdowns) dropdown.onValueChanged.AddListener(value => tester.PopulateCards());
            tester.LabelCellPrefab.gameObject.SetActive(false);
        }

        // The options screen: a checkbox or slider for each bool or float pref the game reads, the quality button, the version.
        private static void SetUpOptions(Scene scene, OptionsViewController options)
        {
            options.FullScreenToggle.onValueChanged.AddListener(on => options.FullScreenToggled());
            options.EnableHintsToggle.onValueChanged.AddListener(on => options.EnableHintsToggled());
            Checkbox(scene, options, GameConstants.ConfirmEndMainPhaseKey, GameConstants.ConfirmEndMainPhaseDefaultValue);
            Checkbox(scene, options, GameConstants.AutoEndMainPhaseKey, GameConstants.AutoEndMainPhaseDefaultValue);
            Slider(scene, options, GameConstants.MusicVolumeKey, GameConstants.MusicVolumeDefaultValue, true);
            Slider(scene, options, GameConstants.EffectsVolumeKey, GameConstants.EffectsVolumeDefaultValue, true);
            Slider(scene, options, GameConstants.AnimationSpeedKey, GameConstants.AnimationSpeedDefaultValue, false);
            Slider(scene, options, GameConstants.FullCardDurationKey, GameConstants.FullCardDurationDefaultValue, false);
            var quality = Place(scene, options, "ToggleQualityButton").AddComponent<ToggleQualityButton>();
            quality.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(quality.ToggleQualityClicked);
            Place(scene, options, "VersionLabel").AddComponent<TMPro.TextMeshProUGUI>().gameObject.AddComponent<VersionLabel>();
        }

        private static void Checkbox(Scene scene, Component parent, string key, bool defaultValue)
        {
            var checkbox = Place(scene, parent, key).AddComponent<OptionsCheckbox>();
            checkbox.PlayerPrefsKey = key;
            checkbox.DefaultValue = defaultValue;
            checkbox.Toggle = checkbox.GetComponent<UnityEngine.UI.Toggle>();
        }

        private static void Slider(Scene scene, Component parent, string key, float defaultValue, bool updateVolume)
        {
            var slider = Place(scene, parent, key).AddComponent<OptionsSlider>();
            slider.PlayerPrefsKey = key;
            slider.DefaultValue = defaultValue;
            slider.UpdateVolume = updateVolume;
            slider.Slider = slider.GetComponent<UnityEngine.UI.Slider>();
        }

        private static GameObject Place(Scene scene, Component parent, string name)
        {
            var go = SceneManager.CreateRoot(scene, name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
