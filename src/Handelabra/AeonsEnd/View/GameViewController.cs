/*
 * Runs the game screen. It builds a new game or loads a saved one, wraps it in a GameController,
 * and hooks that controller's callbacks to the handlers below. It then configures the nemesis,
 * supply, HUD and mage views, and each frame in Update either advances the engine's state, feeds
 * recorded journal entries back in during replay, ends the main phase automatically, or processes
 * the next queued intent. The activations the engine currently offers are mirrored in
 * _processingActivations, and a non-empty _processingGameActions stack means an action animation
 * is still running, which holds back undo, replay and auto-ending. The call order is Start,
 * SetupGame, DisplayGame, and only after DisplayGame sets _canRunGame does Update drive the game.
 * A continue file is written whenever the engine suggests a save, and the first proceed after each
 * save copies it into an undo file; Undo loads that file, clears all view-side state and runs
 * DisplayGame again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// Lifecycle pairs are kept symmetric: Awake registers for the back button and OnDestroy
    /// unregisters it, and Start attaches the engine log handlers that OnDestroy detaches again.
    /// </summary>
    public class GameViewController : MonoBehaviour
    {
        #region Editor Fields

        [Header("Top Level")]
        public Canvas MainCanvas;

        [Header("Nemesis Zone")]
        public NemesisView NemesisView;

        [Header("Supply Zone")]
        public SupplyView SupplyView;

        /// <summary>
        /// The active mage view is reused for whichever mage is shown first. Other mages get copies
        /// of InactiveMageViewPrefab under InactiveMageViewParent, and those copies borrow the
        /// active view's inspector panels.
        /// </summary>
        [Header("Mage Zone")]
        public MageView ActiveMageView;
        public Transform InactiveMageViewParent;
        public MageView InactiveMageViewPrefab;

        [Header("HUD Zone")]
        public HUDView HUDView;
        public FullCardPanel FullCardPanel;

        [Header("Canvases")]
        public CanvasGroup RootCanvasGroup;

        [Header("Overlays")]
        public Image FadeImage;

        public GameObject WelcomePanel;
        public TextMeshProUGUI WelcomeButtonLabel;

        /// <summary>
        /// While any of these objects is active, Update does not advance the game at all.
        /// </summary>
        public GameObject[] BlockingPanels;

        public LocationInspectorView LocationInspectorView;
        public RevealAreaView RevealAreaView;

        public MenuPanel MenuPanel;

        [Header("Backgrounds")]
        public BackgroundLibrary BackgroundLibrary;
        public GameBackground GameBackground;

        [Header("Colors")]
        public Graphic[] HintGraphics;
        public Graphic ActivePlayAreaGraphic;

        /// <summary>
        /// Only non-null in replay mode. It holds the recorded use-activation journal entries in
        /// their recorded order, and Update sets it back to null once it runs empty.
        /// </summary>
        [NonSerialized]
        private Queue<UseActivationJournalEntry> _replayUseActivationEntries;

        [Header("Misc")]
        public Button UndoButton;
        public DimmingPanel MageZoomDimmingPanel;
        public TutorialManager TutorialManager;
        public Button PlayAllGemsButton;
        public TextMeshProUGUI PlayAllGemsLabel;
        
        public LocationView OutOfGameLocationView;

        public GameActionViewFactory GameActionViewFactory;
        public ActivationViewFactory ActivationViewFactory;

        /// <summary>
        /// Holds queued intents, and Update hands out at most one per frame through
        /// ProcessNextIntent or the replay branch. PlayAllGems and ReplayNextActivation add intents
        /// to it.
        /// </summary>
        public IntentManager IntentManager;

        #endregion

        #region Properties

        /// <summary>
        /// Set by SetupGameController, so it is replaced on every DisplayGame, including the one
        /// started by Undo.
        /// </summary>
        public GameController GameController { get; private set; }
        public bool IsTutorialEnabled => TutorialManager.IsTutorialEnabled;

        #endregion

        #region Fields
        
        /// <summary>
        /// Maps each turn taker controller to the view that draws it. It is filled in DisplayGame
        /// and rewired by SwapMageViews, and FindCardView and FindLocationView index it directly,
        /// so an owner missing from the map makes those lookups throw.
        /// </summary>
        [NonSerialized]
        private Dictionary<TurnTakerController, TurnTakerView> _turnTakerViews = new Dictionary<TurnTakerController, TurnTakerView>();
        
        /// <summary>
        /// Every activation the engine has offered and not yet withdrawn. Tutorial-prevented
        /// activations are included too, so replay and view lookups still see them.
        /// ProcessActivation adds, ProcessDeactivation removes, and Undo clears.
        /// </summary>
        [NonSerialized]
        private HashSet<Handelabra.AeonsEnd.Engine.Controller.Activation> _processingActivations = new HashSet<Handelabra.AeonsEnd.Engine.Controller.Activation>();

        /// <summary>
        /// Pushed when HandleDidPerformAction starts and popped when its animations finish. While
        /// it is non-empty, the undo button stays disabled, ReplayNextActivation does nothing, and
        /// CanAutoEndMainPhase refuses.
        /// </summary>
        [NonSerialized]
        private Stack<GameAction> _processingGameActions = new Stack<GameAction>();

        /// <summary>
        /// Tutorial-held activations, each paired with the allowProceed flag it arrived with, so
        /// that HandleDidPerformAction can later activate it with the same flag.
        /// </summary>
        [NonSerialized]
        private Dictionary<Handelabra.AeonsEnd.Engine.Controller.Activation, bool> _preventedActivations = new Dictionary<Handelabra.AeonsEnd.Engine.Controller.Activation, bool>();

        private CardView _highlightedActingCardView;

        /// <summary>
        /// False until StartGame and RunCurrentState finish in DisplayGame. It is cleared on game
        /// over and during Undo. It gates the game logic in Update and the Undo method, so after
        /// game over Undo returns at once.
        /// </summary>
        private bool _canRunGame;
        /// <summary>
        /// Tracks whether this object is registered with MenuController, so that OnDestroy and
        /// WaitForMenuToClose neither unregister nor register twice.
        /// </summary>
        private bool _isRegisteredForBackButton;

        /// <summary>
        /// Static and public, so it can be read outside this instance. Start clears it, SetupGame
        /// reads it after its first frame, and Update clears it once the replay queue is exhausted.
        /// </summary>
        public static bool IsReplaying;

        /// <summary>
        /// Starts true, so the first proceed of a session makes an undo copy. Example: save,
        /// proceed A (copy made, flag false), proceed B (no copy) — undoing then returns to the
        /// state before A. Each save sets the flag true again.
        /// </summary>
        private bool _hasSavedSinceLastUndoCopy = true;

        /// <summary>
        /// Cleared while an activation is proceeding and while a grouped replay intent is pending.
        /// It is set again when DisplayGame finishes, after each proceed, and on each round of
        /// HandleExclusiveActivation.
        /// </summary>
        private bool _canReplayActivation;

        private bool _hasUndo;
        
        /// <summary>
        /// Set when an auto-end coroutine starts and cleared when it finishes or on Undo. While it
        /// is set, Update does not start a second auto-end.
        /// </summary>
        private bool _autoEndingMainPhase;
        /// <summary>
        /// Records the TurnIndex of the last auto-ended main phase. CanAutoEndMainPhase refuses
        /// while it equals the current TurnIndex, so auto-ending fires at most once per turn.
        /// </summary>
        private int _lastAutoEndedTurnIndex;

        #endregion

        #region Methods

        #region Init

        /// <summary>
        /// Registering in Awake rather than Start means back presses are caught from the very first
        /// frame.
        /// </summary>
        private void Awake()
        {
            MenuController.RegisterForBackButton(this);
            _isRegisteredForBackButton = true;
        }

        private void Start()
        {
            Debug.Log("GameViewController Start");

            // Analytics
            AnalyticsHelper.LogScreenVisit("GameView");

            // The engine's Log class reports through static delegates, so these handlers forward
            // its messages to the Unity console. They must be removed again in OnDestroy, or the
            // delegates would keep calling a destroyed controller.
            Log.DebugDelegate += EngineLogDebugHandler;
            Log.WarningDelegate += EngineLogWarningHandler;
            Log.ErrorDelegate += EngineLogErrorHandler;
            Log.Level = LogLevel.Normal;

            // The screen starts fully black, and DisplayGame fades this image out once the views
            // are configured.
            FadeImage.gameObject.SetActive(true);
            FadeImage.color = Color.black;

            IsReplaying = false;

            // _canRunGame is still false at this point, so this leaves the undo button
            // non-interactable until the game has started.
            UpdateUndoButton();

            SetupBackground();
            
            StartCoroutine(SetupGame());
        }

        /// <summary>
        /// Reads the chosen background from player prefs and falls back to "Default" when the key
        /// is unknown or not usable, so the lookup that follows relies on a "Default" entry
        /// existing in the library.
        /// </summary>
        private void SetupBackground()
        {
            string backgroundIdentifier = PlayerPrefsX.GetString("CustomBackground", "Default");

            if (!BackgroundLibrary.Backgrounds.ContainsKey(backgroundIdentifier) || !DLCHelper.IsBackgroundUsable(backgroundIdentifier))
            {
                backgroundIdentifier = "Default";
            }

            GameBackground backgroundPrefab = BackgroundLibrary.Backgrounds[backgroundIdentifier];
            GameBackground = Instantiate(backgroundPrefab, MainCanvas.transform);
            // Moving it to the first sibling draws the background behind every other child of the
            // main canvas.
            GameBackground.transform.SetAsFirstSibling();

            foreach (Graphic graphic in HintGraphics)
            {
                graphic.color = GameBackground.HintColor;
            }

            HUDView.BackgroundImage.color = GameBackground.HUDColor;
            ActivePlayAreaGraphic.color = GameBackground.PlayAreaColor;
        }
        
        private void OnDestroy()
        {
            if (_isRegisteredForBackButton)
            {
                MenuController.UnregisterForBackButton(this);
                _isRegisteredForBackButton = false;
            }

            Log.DebugDelegate -= EngineLogDebugHandler;
            Log.WarningDelegate -= EngineLogWarningHandler;
            Log.ErrorDelegate -= EngineLogErrorHandler;
        }

        /// <summary>
        /// Waits one frame, then picks where the game comes from. If a new-game data container
        /// exists, a fresh Game is built from it; otherwise, if a save file exists, the continue
        /// game is loaded. In replay mode the loaded game's journal is harvested and the game is
        /// rebuilt from its seed. When no game results, it logs an error and returns to the root
        /// menu.
        /// </summary>
        private IEnumerator SetupGame()
        {
            yield return null;

            Game game = null;
            bool isContinue = false;

            NewGameDataContainer dataContainer = NewGameDataContainer.Instance;

            // A live MenuController means the scene was entered from the menus. The debug
            // ContinueGame flag is the only other way into the loading branch below.
            bool isCreatingNewGame = MenuController.Instance != null;

            // DEV: Use for loading debug game
            string debugFilename = null;

            bool hasSaveFileGame = GameSerializer.HasContinue() || GameSerializer.DoesSaveFilenameExist(debugFilename);

            bool isTutorial = false;

            if (isCreatingNewGame || DebugHelper.Instance.ContinueGame)
            {
                if (dataContainer != null)
                {
                    Debug.Log("Found new game data container");

                    if (game == null)
                    {
                        Debug.Log("Creating new game");
                        // Create a new game
                        game = new Game(
                            dataContainer.Nemesis,
                            dataContainer.Mages,
                            dataContainer.SupplyCards,
                            null,
                            dataContainer.NemesisCards,
                            dataContainer.Difficulty,
                            null,
                            DLCHelper.AllPlayableBasicNemesisCardIdentifiers,
                            DLCHelper.AllPlayableSupplyIdentifiers);
                    }

                    // A new game replaces any earlier continue save, so that save is discarded
                    // first.
                    GameSerializer.RemoveContinue(false);
                    isTutorial = dataContainer.IsTutorial;
                    // The container is destroyed once it has been read, so its data cannot start a
                    // second game later.
                    Destroy(dataContainer.gameObject);
                    dataContainer = null;
                }
                else if (hasSaveFileGame)
                {
                    if (!String.IsNullOrEmpty(debugFilename))
                    {
                        Debug.Log("DEV: Trying to load " + debugFilename);
                        game = GameSerializer.LoadGame(debugFilename, TutorialManager, true);
                    }
                    else
                    {
                        // Load the continue game
                        Debug.Log("Loading continue file!");
                        game = GameSerializer.LoadContinueGame(TutorialManager);
                    }

                    if (game != null)
                    {
                        isContinue = true;

                        // In replay mode every use-activation entry is queued in journal order,
                        // and a fresh game is then built with the same nemesis, mages, supply
                        // piles, random seed, difficulty and initial RNG. Update later re-applies
                        // the queued entries one by one to this fresh game.
                        if (IsReplaying)
                        {
                            Debug.Log("Replaying game from start!");
                            _replayUseActivationEntries = new Queue<UseActivationJournalEntry>();
                            // Get all the use activation entries
                            foreach (UseActivationJournalEntry entry in game.Journal.FindUseActivationJournalEntries(c => true))
                            {
                                Debug.LogFormat("Replay activation: {0} {1}", entry.ActivationInstanceIdentifier, entry.ActivationType);
                                _replayUseActivationEntries.Enqueue(entry);
                            }

                            // Clone the game, since some rules may have diverged
                            game = new Game(game.Nemesis.Identifier,
                                            game.Mages.Select(m => m.Identifier),
                                            game.GetSupplyPileLocations().Select(s => s.Identifier),
                                            game.RandomSeed, null, game.GameDifficulty, game.InitialRNG,
                                            DLCHelper.AllPlayableBasicNemesisCardIdentifiers, DLCHelper.AllPlayableSupplyIdentifiers);
                            // Cleared so that DisplayGame starts the rebuilt game from its
                            // beginning instead of resuming mid-state.
                            isContinue = false;
                        }
                    }
                    else
                    {
                        Debug.LogError("Failed to load continue file.");
                        Debug.Break();
                        // Leaves the scene and stops the coroutine, so no views are configured for
                        // a game that failed to load.
                        MenuController.PopToRootViewController();
                        yield break;
                    }
                }
            }

            if (game != null)
            {
                if (isTutorial)
                {
                    // The turn order and nemesis deck are stacked only for a new tutorial game. A
                    // continued game keeps the order saved in its file.
                    if (!isContinue)
                    {
                        // Stack the turn order
                        StackTurnOrder(game, GameConstants.TutorialRoundOneTurnOrder);

                        // Stack the strike deck
                        StackNemesisDeck(game, GameConstants.TutorialNemesisCardIdentifiers);
                    }

                    // Enable the tutorial
                    TutorialManager.EnableTutorial(true);
                }

                AEAnalyticsHelper.LogGameStart(game, isContinue);

                yield return StartCoroutine(DisplayGame(game, isContinue));
            }
            else
            {
                Debug.LogError("Could not start game!");
                MenuController.PopToRootViewController();
            }
        }

        /// <summary>
        /// Used both for the first display and after Undo. It builds the GameController, applies
        /// tutorial limits on saving and undo, configures every zone view and registers it in
        /// _turnTakerViews, then fades in, starts or resumes the engine, and finally enables the
        /// Update loop and undo.
        /// </summary>
        private IEnumerator DisplayGame(Game game, bool continuingGame)
        {
            GameController gameController = SetupGameController(game);

            if (IsTutorialEnabled)
            {
                // Wind up the game to the current state
                if (continuingGame)
                {
                    // When continuing a tutorial, the tutorial manager's state is first brought up
                    // to the loaded state controller, before completion is checked.
                    TutorialManager.RunState(gameController.StateController);
                }

                TutorialManager.CheckGuidedComplete(game);
                bool isGuidedComplete = TutorialManager.IsGuidedPortionComplete;
                // During the guided tutorial, intra-state saving and the undo button stay off.
                // HandleDidPerformAction turns both on once the guided portion completes.
                gameController.AllowIntraStateSaving = isGuidedComplete;
                UndoButton.gameObject.SetActive(isGuidedComplete);
            }
            else
            {
                gameController.AllowIntraStateSaving = true;
                UndoButton.gameObject.SetActive(true);
            }

            NemesisView.Configure(gameController.NemesisController);
            _turnTakerViews[gameController.NemesisController] = NemesisView;

            SupplyView.Configure(gameController.SupplyArea);

            HUDView.Configure(gameController);

            // Uses the mage whose turn it is, or the first mage when no mage controller is
            // current.
            MageController activeMage = gameController.MageController ?? gameController.MageControllers.First();
            ActiveMageView.Configure(activeMage);
            _turnTakerViews[activeMage] = ActiveMageView;

            // Removes views left over from a previous display, such as the one before an Undo,
            // before new inactive mage views are created.
            InactiveMageViewParent.DestroyAllChildren();
            foreach (MageController mage in gameController.MageControllers)
            {
                if (mage != activeMage)
                {
                    // Each inactive view shares the full card panel, the active view's inspector
                    // panels and the zoom dimming panel, so that inspecting or zooming from any
                    // mage uses the same overlays.
                    MageView newView = Instantiate(InactiveMageViewPrefab, InactiveMageViewParent);
                    newView.FullCardPanel = FullCardPanel;
                    newView.DeckView.InspectorPanel = ActiveMageView.DeckView.InspectorPanel;
                    newView.DiscardView.InspectorPanel = ActiveMageView.DiscardView.InspectorPanel;
                    newView.HandView.InspectorPanel = ActiveMageView.HandView.InspectorPanel;
                    newView.ZoomDimmingPanel = MageZoomDimmingPanel;
                    newView.Configure(mage);
                    _turnTakerViews[mage] = newView;
                }
            }

            GameBackground.Configure(gameController);
            OutOfGameLocationView.Configure(gameController.OutOfGame);

            // Wait a frame to setup
            yield return null;

            // Force some layout, as sometimes a layout group goes weird after StartTurn.
            if (NemesisView.SpecialView != null)
            {
                NemesisView.SpecialView.UpdateLayout(false);
            }

            UpdateNemesisMusic();

            // Fade in
            if (FadeImage.isActiveAndEnabled)
            {
                FadeImage.DOFade(0, GameConstants.FadeDuration);
                yield return new WaitForSeconds(GameConstants.FadeDuration);
                FadeImage.gameObject.SetActive(false);
            }

            Debug.Log(string.Format("Calling StartGame: {0}", continuingGame));
            // StartGame may already have run the current state. RunCurrentState is called only
            // when it has not, so that state's logic runs exactly once.
            yield return StartCoroutine(GameController.StartGame(continuingGame));
            if (!GameController.HasRunCurrentState)
            {
                Debug.Log(string.Format("Calling RunCurrentState: {0}", continuingGame));
                yield return StartCoroutine(GameController.RunCurrentState(continuingGame));
            }
            Debug.Log("StartGame finished");
            _canRunGame = true;

            // Undo availability is read from disk, so an undo file left by an earlier session
            // still enables the button.
            string lastUndoFileName = GameSerializer.GetLastUndoFileName();
            _hasUndo = lastUndoFileName != null;
            UpdateUndoButton();
            UpdatePlayAllGemsVisibility();
            _canReplayActivation = true;
        }

        /// <summary>
        /// Applies DebugHelper overrides to a freshly built game. It stacks the turn order, puts
        /// listed nemesis cards into play, stacks the nemesis deck and moves cards to its discard,
        /// sets damage and tokens, then for each mage sets aether, charges and life, fills
        /// breaches, hand and deck, and stacks the vortex deck. Empty identifiers are skipped, and
        /// a card that cannot be found is logged and pauses the editor.
        /// </summary>
        private void ApplyDebugSettings(Game game)
        {
            if (DebugHelper.Instance.StackedTurnOrder != null)
            {
                StackTurnOrder(game, DebugHelper.Instance.StackedTurnOrder);
            }

            if (DebugHelper.Instance.InitialNemesisCards != null)
            {
                foreach (string identifier in DebugHelper.Instance.InitialNemesisCards.Where(i => !String.IsNullOrEmpty(i)))
                {
                    NemesisCard card = game.Nemesis.Deck.FindCards(c => c.Identifier == identifier).FirstOrDefault() as NemesisCard;

                    if (card != null)
                    {
                        card.OwnerLocation.RemoveCard(card);
                        game.Nemesis.PlayArea.AddCard(card);
                        // A power card put straight into play gets a power count of 1, and a
                        // minion gets full life.
                        if (card.IsPower)
                        {
                            card.SetPowerCount(1);
                        }
                        else if (card.IsMinion)
                        {
                            card.SetLife(card.MaxLife);
                        }
                    }
                    else
                    {
                        Debug.LogError("DEBUG: Could not find nemesis card: " + identifier);
                        Debug.Break();
                    }
                }
            }

            if (DebugHelper.Instance.StackedNemesisCards != null)
            {
                StackNemesisDeck(game, DebugHelper.Instance.StackedNemesisCards);
            }

            if (DebugHelper.Instance.DiscardNemesisCards != null)
            {
                // Walks the discard list back to front before moving each named card from the
                // nemesis deck to its discard.
                foreach (string identifier in DebugHelper.Instance.DiscardNemesisCards.Where(i => !String.IsNullOrEmpty(i)).Reverse())
                {
                    Card card = game.Nemesis.Deck.FindCards(c => c.Identifier == identifier).FirstOrDefault();

                    if (card != null)
                    {
                        game.Nemesis.Deck.RemoveCard(card);
                        game.Nemesis.Discard.AddCard(card);
                    }
                    else
                    {
                        Debug.LogError("DEBUG: Could not find nemesis card: " + identifier);
                        Debug.Break();
                    }
                }
            }

            if (DebugHelper.Instance.InitialNemesisDamage > 0)
            {
                // Life is set to maximum minus the configured damage; for example, a maximum of 70
                // and a damage setting of 10 give 60.
                game.Nemesis.SetLife(game.Nemesis.MaxLife - DebugHelper.Instance.InitialNemesisDamage);
            }

            if (DebugHelper.Instance.InitialGraveholdDamage > 0)
            {
                game.Gravehold.SetLife(game.Gravehold.MaxLife - DebugHelper.Instance.InitialGraveholdDamage);
            }

            if (DebugHelper.Instance.InitialNemesisTokens > 0)
            {
                // Subtracting the current count first makes the result exact: with 3 tokens and a
                // setting of 5, this goes to 0 and then to 5.
                game.Nemesis.AdjustTokens(-game.Nemesis.Tokens);
                game.Nemesis.AdjustTokens(DebugHelper.Instance.InitialNemesisTokens);
            }

            foreach (var mage in game.Mages)
            {
                if (DebugHelper.Instance.InitialAether > 0)
                {
                    mage.AddAether(DebugHelper.Instance.InitialAether);
                }

                if (DebugHelper.Instance.InitialCharges > 0)
                {
                    mage.SetCharges(DebugHelper.Instance.InitialCharges);
                }

                if (DebugHelper.Instance.InitialMageDamage > 0)
                {
                    mage.SetLife(mage.MaxLife - DebugHelper.Instance.InitialMageDamage);
                }

                if (DebugHelper.Instance.InitialPreppedSpells.Any())
                {
                    // Entry i goes into breach i. The card is taken from the mage's owned cards
                    // that are not in play, falling back to the supply. An index past the mage's
                    // breaches only logs a warning, and the card has already been removed from its
                    // location.
                    for (int i = 0; i < DebugHelper.Instance.InitialPreppedSpells.Count(); i++)
                    {
                        string identifier = DebugHelper.Instance.InitialPreppedSpells[i];

                        if (!String.IsNullOrEmpty(identifier))
                        {
                            Card card = mage.OwnedCards.FirstOrDefault(c => c.Identifier == identifier && !c.IsInPlay);
                            if (card == null)
                            {
                                card = game.SupplyCards.FirstOrDefault(c => c.Identifier == identifier);
                            }

                            if (card != null)
                            {
                                card.OwnerLocation.RemoveCard(card);
                                Breach breach = mage.Breaches.ElementAtOrDefault(i);
                                if (breach != null)
                                {
                                    breach.AddCard(card);
                                }
                                else
                                {
                                    Debug.LogWarning(string.Format("DEBUG: Could not put spell {0} into breach {1} because there was no breach there.", identifier, i));
                                }
                            }
                            else
                            {
                                Debug.LogError("DEBUG: Could not find spell card: " + identifier);
                                Debug.Break();
                            }
                        }
                    }
                }

                if (DebugHelper.Instance.InitialHand != null)
                {
                    foreach (string identifier in DebugHelper.Instance.InitialHand.Where(i => !String.IsNullOrEmpty(i)))
                    {
                        Card card = game.SupplyCards.FirstOrDefault(c => c.Identifier == identifier && !c.IsInHand);
                        if (card == null && game.Nemesis.NemesisSpecificDeck != null)
                        {
                            card = game.Nemesis.NemesisSpecificDeck.Cards.FirstOrDefault(c => c.Identifier == identifier);
                        }

                        if (card != null)
                        {
                            card.SetKnownExistence(true);
                            mage.Hand.AddCard(card);
                            if (card is PlayerCard pcard)
                            {
                                if (pcard.BaseDurability != null)
                                {
                                    // Cards that have a base durability get a durability of 2.
                                    pcard.SetDurability(2);
                                }
                            }
                        }
                    }
                }

                if (DebugHelper.Instance.PutDeckInDiscard)
                {
                    mage.Discard.AddCards(mage.Deck.Cards);
                }

                if (DebugHelper.Instance.StackedPlayerDeck != null)
                {
                    foreach (string identifier in DebugHelper.Instance.StackedPlayerDeck.Where(i => !String.IsNullOrEmpty(i)))
                    {
                        Card card = game.SupplyCards.FirstOrDefault(c => c.Identifier == identifier && !c.IsInHand);
                        if (card == null && game.Nemesis.NemesisSpecificDeck != null)
                        {
                            card = game.Nemesis.NemesisSpecificDeck.Cards.FirstOrDefault(c => c.Identifier == identifier);
                        }

                        if (card != null)
                        {
                            card.SetKnownOrdering(true);
                            mage.Deck.AddCard(card);
                        }
                    }
                }

                // Only the mage with this identifier gets the vortex list. Its cards come from the
                // supply and go into that mage's specific location.
                if (DebugHelper.Instance.StackedVortexDeck != null && mage.Identifier == "Xae")
                {
                    foreach (string identifier in DebugHelper.Instance.StackedVortexDeck.Where(i => !String.IsNullOrEmpty(i)))
                    {
                        PlayerCard card = game.SupplyCards.FirstOrDefault(c => c.Identifier == identifier && !c.IsInHand);

                        if (card != null)
                        {
                            mage.MageSpecificLocation.AddCard(card);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the list backwards and puts each card on top, so the first listed ends up on top.
        /// Example: [A, B, C] is visited as C, B, A, which leaves A, B, C from the top. An order
        /// that has no card logs an error and pauses the editor.
        /// </summary>
        public void StackTurnOrder(Game game, IEnumerable<TurnOrder> turnOrders)
        {
            foreach (TurnOrder order in turnOrders.Reverse())
            {
                var card = game.TurnOrderDeck.FindTurnOrderCards(c => c.TurnOrder == order).FirstOrDefault();

                if (card != null)
                {
                    game.TurnOrderDeck.SetTopCard(card);
                }
                else
                {
                    Debug.LogError(string.Format("DEBUG: Could not find turn order card: {0}", order));
                    Debug.Break();
                }
            }
        }

        /// <summary>
        /// Stacks the nemesis deck the same back-to-front way, so the first non-empty identifier
        /// becomes the top card. Empty entries are dropped before reversing.
        /// </summary>
        private void StackNemesisDeck(Game game, IEnumerable<string> identifiers)
        {
            foreach (string identifier in identifiers.Where(i => !String.IsNullOrEmpty(i)).Reverse())
            {
                var card = game.Nemesis.Deck.FindCards(c => c.Identifier == identifier).FirstOrDefault();

                if (card != null)
                {
                    game.Nemesis.Deck.SetTopCard(card);
                }
                else
                {
                    Debug.LogError("DEBUG: Could not find nemesis card: " + identifier);
                    Debug.Break();
                }
            }
        }

        /// <summary>
        /// Stacks the nemesis-specific deck in the same back-to-front way. Unlike the other
        /// stacking helpers, it does not filter out empty identifiers.
        /// </summary>
        private void ApplyAfterStartDebugSettings(Game game)
        {
            if (DebugHelper.Instance.StackedSpecialCards != null)
            {
                foreach (string identifier in DebugHelper.Instance.StackedSpecialCards.Reverse())
                {
                    var card = game.Nemesis.NemesisSpecificDeck.FindCards(c => c.Identifier == identifier).FirstOrDefault();

                    if (card != null)
                    {
                        game.Nemesis.NemesisSpecificDeck.SetTopCard(card);
                    }
                    else
                    {
                        Debug.LogError("DEBUG: Could not find strike card: " + identifier);
                        Debug.Break();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a controller for the game and gives it this MonoBehaviour's StartCoroutine, so
        /// engine coroutines run on this object. It also subscribes every view handler. The
        /// GameController property is assigned here, before DisplayGame reads it.
        /// </summary>
        private GameController SetupGameController(Game game)
        {
            GameController gameController = new GameController(game);
            gameController.StartCoroutine = StartCoroutine;
            gameController.ExhaustCoroutine = ExhaustCoroutine;
            gameController.OnActivationInvoker += HandleActivation;
            gameController.OnExclusiveActivationInvoker += HandleExclusiveActivation;
            gameController.OnDeactivationInvoker += HandleDeactivation;
            gameController.OnActivationsEnabledChangedInvoker += HandleActivationsEnabledChanged;
            gameController.OnShouldNotifyWillPerformActionInvoker += ShouldHandleWillPerformAction;
            gameController.OnWillPerformActionInvoker += HandleWillPerformAction;
            gameController.OnShouldNotifyDidPerformActionInvoker += ShouldHandleDidPerformAction;
            gameController.OnDidPerformActionInvoker += HandleDidPerformAction;
            gameController.OnSuggestSaveInvoker += HandleSuggestSave;
            gameController.OnClearSaveInvoker += HandleClearSave;

            GameController = gameController;

            gameController.ActivationUnsafeMode = true;
            return gameController;
        }

        /// <summary>
        /// Detaches the coroutine hooks and the listed handlers from the current controller, then
        /// clears the property, so the controller no longer calls into this view.
        /// </summary>
        private void CleanupGameController()
        {
            GameController gameController = GameController;
            if (gameController != null)
            {
                gameController.StartCoroutine = null;
                gameController.ExhaustCoroutine = null;
                gameController.OnActivationInvoker -= HandleActivation;
                gameController.OnDeactivationInvoker -= HandleDeactivation;
                gameController.OnShouldNotifyWillPerformActionInvoker -= ShouldHandleWillPerformAction;
                gameController.OnWillPerformActionInvoker -= HandleWillPerformAction;
                gameController.OnShouldNotifyDidPerformActionInvoker -= ShouldHandleDidPerformAction;
                gameController.OnDidPerformActionInvoker -= HandleDidPerformAction;
                gameController.OnSuggestSaveInvoker -= HandleSuggestSave;
                gameController.OnClearSaveInvoker -= HandleClearSave;
                GameController = null;
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Handles menu input first, then the game logic. The game logic does nothing while a
        /// blocking panel or an extra scene is up. Otherwise, in priority order, it stops on game
        /// over, enters the next engine state, feeds replay, starts an auto-end of the main phase,
        /// or processes the next intent — at most one of these per frame.
        /// </summary>
        private void Update()
        {
            // Check for back
            if (MenuController.ShouldGoBack(this))
            {
                // Prevent back until the menu closes
                MenuController.UnregisterForBackButton(this);
                // While the menu is open, ShouldGoBack cannot fire again. WaitForMenuToClose
                // re-registers once the panel is hidden.
                _isRegisteredForBackButton = false;
                ShowMenu();
                StartCoroutine(WaitForMenuToClose());
            }

            // Check for Android escape button
            else if (AndroidHelper.IsMenuButtonPressed())
            {
                if (MenuPanel.gameObject.activeSelf)
                {
                    HideMenu();
                }
                else
                {
                    ShowMenu();
                }
            }

            // Game Logic
            if (_canRunGame)
            {
                // Check panels first
                bool isWaiting = false;

                // If any panel is active, wait
                isWaiting = BlockingPanels.Any(g => g.activeSelf);

                // If we are in a popup dialog, wait
                if (!isWaiting)
                {
                    // More than one loaded scene means a popup dialog scene is open on top of the
                    // game.
                    isWaiting = SceneManager.sceneCount > 1;
                }

                if (!isWaiting)
                {
                    if (GameController.IsGameOver)
                    {
                        // Stops the loop for good. Undo also returns early from here on, because
                        // it checks this same flag.
                        _canRunGame = false;
                    }
                    else if (GameController.IsReadyToEnterNextState)
                    {
                        Debug.Log("Update calling EnterNextState. Current is " + (GameController.StateController?.ToShortString() ?? "null"));
                        StartCoroutine(GameController.EnterNextState());
                    }
                    else if (_replayUseActivationEntries != null)
                    {
                        // Once every recorded entry has been used, replay mode ends and Update
                        // goes back to normal intent processing.
                        if (_replayUseActivationEntries.Count == 0)
                        {
                            Debug.LogWarning("No more replay activation entries left, stopping replay mode.");
                            _replayUseActivationEntries = null;
                            IsReplaying = false;
                        }
                        else if (!IntentManager.IsProcessingIntent)
                        {
                            if (IntentManager.GetIntentCount() > 0)
                            {
                                IntentManager.ProcessNextIntent();
                            }
                            else
                            {
                                ReplayNextActivation();
                            }
                        }
                    }
                    // Auto end main phase if we can
                    else if (!_autoEndingMainPhase && CanAutoEndMainPhase())
                    {
                        // Auto-ending proceeds with the usable continue activation whose reason is
                        // FinishCasting. If there is none, nothing happens this frame and the
                        // normal else branch is also skipped.
                        ContinueActivation continueActivation = _processingActivations
                        .Where(a => a.CanBeUsedByView && a is ContinueActivation)
                        .Cast<ContinueActivation>()
                        .FirstOrDefault(a => a.ContinueReason == ContinueReason.FinishCasting);

                        if (continueActivation != null)
                        {
                            Debug.Log("Automatically ending main phase: setting _autoEndingMainPhase = true");
                            _autoEndingMainPhase = true;
                            _lastAutoEndedTurnIndex = GameController.TurnIndex;
                            StartCoroutine(AutoEndMainPhase(continueActivation));
                        }
                    }
                    else
                    {
                        // Done waiting, proceed
                        IntentManager.ProcessNextIntent();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether main phase should be ended automatically
        /// </summary>
        private bool CanAutoEndMainPhase()
        {
            // Answers true only when all of these hold: the player pref (default on) allows it,
            // the guided tutorial is not running, the state is CloseCasting with an owning mage,
            // this turn has not already been auto-ended, nothing is about to proceed, no intents
            // are queued, no action animation is running, and at least one usable activation
            // exists with every usable one a continue.
            bool canAutoEnd = false;
            bool autoPlayFeatureEnabled = PlayerPrefsX.GetBool("AutoEndMainPhase", true);

            if (autoPlayFeatureEnabled)
            {
                if (IsTutorialEnabled && !TutorialManager.IsGuidedPortionComplete)
                {
                    autoPlayFeatureEnabled = false;
                }
            }

            if (autoPlayFeatureEnabled)
            {
                MageController mage = GameController.StateController?.OwnerMageController;

                if (GameController.StateController?.StateType == StateType.CloseCasting && mage != null)
                {
                    // Ensure it's the first time this method is being called
                    if (_lastAutoEndedTurnIndex != GameController.TurnIndex)
                    {
                        // Determine whether the only activations are 'continue'
                        var activations = GameController.Activations.Where(a => a.CanBeUsedByView);
                        if (!GameController.Activations.Where(a => a.ViewWillCallProceed).Any()
                            && IntentManager.GetIntentCount() == 0
                            && !_processingGameActions.Any()
                            && activations.Any())
                        {
                            if (activations.All(a => a is ContinueActivation))
                            {
                                // The mage can no longer buy a charge. For example, 1 aether for
                                // charges plus 0 unrestricted is 1, below 2, so the phase
                                // auto-ends; 1 plus 1 is 2, so it does not, unless the mage cannot
                                // gain charges at all.
                                if (mage.AetherForCharges + mage.AetherUnrestricted < 2 ||
                                    !mage.CanGainCharges)
                                {
                                    Debug.LogWarning("CanAutoEndMainPhase is true!");
                                    canAutoEnd = true;
                                }
                            }
                        }
                    }
                }
            }

            return canAutoEnd;
        }

        /// <summary>
        /// Automatically ends a mages main phase
        /// </summary>
        private IEnumerator AutoEndMainPhase(ContinueActivation ca)
        {
            // Make sure automatic main phase is still true, as if the mage clicks 'end main phase' manually, continue activation then gets reused throw 2 different moments...
            if (_autoEndingMainPhase)
            {
                Debug.Log("Automatically ending main phase: proceeding with continue activation");
                EffectsHelper.PlayEffect("EndMainPhase");
                // Marking the activation as answered and calling WillProceedWithActivation mirrors
                // a manual click, including taking the undo copy. The flag is cleared only after
                // the proceed completes, which keeps Update from starting another auto-end in the
                // meantime.
                ca.HasViewGivenInfo = true;
                WillProceedWithActivation(ca);

                yield return StartCoroutine(ProceedWithActivationCoroutine(ca));

                _autoEndingMainPhase = false;
            }
        }

        /// <summary>
        /// Queues an intent for every usable gem-play activation, in the ordered sequence. The
        /// sequence is copied to a list first so that it is fixed before any intent is added.
        /// Refreshing visibility afterwards hides the button, because those gems now have intents.
        /// </summary>
        public void PlayAllGems()
        {
            foreach (PlayCardActivation gemActivation in GetPlayGemActivations(true).ToList())
            {
                IntentManager.AddIntent(gemActivation, true, null);
            }
            UpdatePlayAllGemsVisibility();
        }

        private IEnumerable<PlayCardActivation> GetPlayGemActivations(bool ordered)
        {
            IEnumerable<PlayCardActivation> gemActivations = _processingActivations
                .Where(a => a.CanBeUsedByView && a is PlayCardActivation)
                .Cast<PlayCardActivation>()
                .Where(a => a.PlayerCardToPlay.IsGem);

            if (ordered)
            {
                // Higher cost comes first, and among equal costs the Crystal card sorts last
                // because false orders before true. Gems costing 4, 2 (Crystal) and 2 (another
                // gem) come out as 4, the other 2, then Crystal.
                gemActivations = gemActivations.OrderByDescending(a => a.PlayerCardToPlay.Cost).ThenBy(a => a.PlayerCardToPlay.Identifier == "Crystal");
            }

            return gemActivations;
        }

        private void UpdatePlayAllGemsVisibility()
        {
            bool isActive = false;
            // The button shows only outside the guided tutorial, during a mage-owned
            // LightYourCasters state, when at least one usable gem play exists and none of them is
            // already queued as an intent.
            if (!IsTutorialEnabled || TutorialManager.IsGuidedPortionComplete)
            {
                if (GameController?.StateController?.OwnerMageController != null
                    && GameController?.StateController?.StateType == StateType.LightYourCasters)
                {
                    IEnumerable<PlayCardActivation> gemActivations = GetPlayGemActivations(false);

                    isActive = gemActivations.Any() && gemActivations.All(p => !IntentManager.HasIntent(p));
                }
            }

            PlayAllGemsButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Takes the head journal entry only when replay is allowed, entries remain and no action
        /// animation is running. It matches the entry by instance identifier against the group's
        /// activations, or against all processing activations. A usable match is dequeued and
        /// turned into an intent that carries the entry. An entry with no usable match stays queued
        /// and is retried on a later frame, except for the one skipped case below.
        /// </summary>
        private void ReplayNextActivation(ActivationGroup group = null)
        {
            if (_canReplayActivation && _replayUseActivationEntries != null && _replayUseActivationEntries.Count > 0 && _processingGameActions.Count == 0)
            {
                UseActivationJournalEntry entry = _replayUseActivationEntries.Peek();

                Handelabra.AeonsEnd.Engine.Controller.Activation activation = (group?.Activations ?? _processingActivations).FirstOrDefault(a => a.InstanceIdentifier == entry.ActivationInstanceIdentifier);

                if (activation != null && activation.CanBeUsedByView)
                {
                    Debug.LogFormat("Replay {0} using activation: {1}", entry.ActivationInstanceIdentifier, activation);
                    _replayUseActivationEntries.Dequeue();
                    if (group == null)
                    {
                        // Add at head of queue
                        IntentManager.AddIntent(activation, true, null, entry);
                    }
                    else
                    {
                        // Within an exclusive group the intent is added normally and replay is
                        // paused. HandleExclusiveActivation re-enables it on its next round, once
                        // the group's choice has proceeded.
                        IntentManager.AddIntent(activation, false, null, entry);
                        Debug.Log("Not proceeding because it's part of a group: " + group);
                        // Prevent the next action from proceeding
                        _canReplayActivation = false;
                    }
                }
                else if (entry.ActivationInstanceIdentifier.StartsWith("Continue-FinishedCastingSpells", StringComparison.Ordinal) 
                    && GameController.StateController.StateType == StateType.LightYourCasters && entry.TurnIndex == GameController.TurnIndex)
                {
                    // There was a stack trace error when clicking continue for main phase, so just skip that action
                    Debug.LogWarning("Skipping invalid continue activation replay: " + entry.ActivationInstanceIdentifier);
                    // Dropping the entry lets replay move past a recorded continue for finishing
                    // casting that no longer matches any activation on the same turn.
                    _replayUseActivationEntries.Dequeue();
                }
            }
        }

        #endregion

        #region Menu

        public void ShowMenu()
        {
            MenuPanel.gameObject.SetActive(true);
        }

        public void HideMenu()
        {
            MenuPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Polls once per frame until the menu panel is hidden, then restores the back button
        /// registration that Update removed.
        /// </summary>
        private IEnumerator WaitForMenuToClose()
        {
            while (MenuPanel.gameObject.activeSelf)
            {
                yield return null;
            }

            if (!_isRegisteredForBackButton)
            {
                MenuController.RegisterForBackButton(this);
                _isRegisteredForBackButton = true;
            }
        }

        #endregion

        #region Find Views

        /// <summary>
        /// Checks the active mage view first, then the instantiated inactive views. It returns null
        /// when no view shows the mage.
        /// </summary>
        public MageView FindMageView(MageController mage)
        {
            MageView mageView = null;

            if (ActiveMageView.TurnTakerController == mage)
            {
                mageView = ActiveMageView;
            }
            else
            {
                mageView = InactiveMageViewParent.GetComponentsInChildren<MageView>().FirstOrDefault(v => v.TurnTakerController == mage);
            }

            return mageView;
        }

        /// <summary>
        /// Searches in a fixed order and the first match wins: reveal area, inspector (only when
        /// allowed and active), turn tracker for turn order cards, the owner's view, the supply,
        /// then every other turn taker view. A card in the reveal area therefore resolves to its
        /// revealed copy, even if it also appears in its owner's zone.
        /// </summary>
        public CardView FindCardView(CardController card, bool allowInspectorView = true)
        {
            CardView cardView = null;

            if (card == null)
            {
                Debug.LogError("FindCardView called with null card!");
                Debug.Break();
                return null;
            }

            if (cardView == null && RevealAreaView.isActiveAndEnabled)
            {
                cardView = RevealAreaView.FindCardView(card);
            }

            if (cardView == null && allowInspectorView && LocationInspectorView.isActiveAndEnabled)
            {
                cardView = LocationInspectorView.FindCardView(card);
            }

            if (cardView == null && card.IsTurnOrderCard)
            {
                cardView = HUDView.TurnTrackerView.FindCardView(card);
            }

            TurnTakerController ownerTurnTaker = card.OwnerTurnTakerController;
            if (cardView == null && ownerTurnTaker != null)
            {
                // The owner must be a key in _turnTakerViews, which DisplayGame fills for the
                // nemesis and every mage; any other owner makes this indexer throw.
                cardView = _turnTakerViews[ownerTurnTaker].FindCardView(card);
            }

            if (cardView == null)
            {
                cardView = SupplyView.FindCardView(card);
            }

            if (cardView == null)
            {
                foreach (var view in _turnTakerViews.Values)
                {
                    if (view.TurnTakerController != ownerTurnTaker)
                    {
                        cardView = view.FindCardView(card);
                        if (cardView != null)
                        {
                            break;
                        }
                    }
                }
            }

            return cardView;
        }

        /// <summary>
        /// Reveal and out-of-game locations map straight to their dedicated views. Other locations
        /// are searched in the current owner's view, then the original owner's view, then the
        /// supply. A location with no owner falls back to the turn tracker. A null location logs an
        /// error and returns null.
        /// </summary>
        public LocationView FindLocationView(LocationController location)
        {
            LocationView locationView = null;

            if (location != null)
            {
                if (location.LocationType == LocationType.Reveal)
                {
                    locationView = RevealAreaView;
                }
                else if (location.LocationType == LocationType.OutOfGame)
                {
                    locationView = OutOfGameLocationView;
                }

                TurnTakerController ownerTurnTaker = location.OwnerTurnTakerController;
                if (locationView == null && ownerTurnTaker != null)
                {
                    locationView = _turnTakerViews[ownerTurnTaker].FindLocationView(location);
                }

                // Use the original owner turn taker if the location might have moved to like OutOfGame Location
                if (locationView == null)
                {
                    // A location now owned by someone else, or by no one, can still be found
                    // through the view of the turn taker that owned it first.
                    TurnTakerController originalOwnerTurnTaker = location.OriginalOwnerTurnTakerController;
                    if (originalOwnerTurnTaker != null && originalOwnerTurnTaker != ownerTurnTaker)
                    {
                        locationView = _turnTakerViews[originalOwnerTurnTaker].FindLocationView(location);
                    }
                }

                if (locationView == null)
                {
                    locationView = SupplyView.FindLocationView(location);
                }

                if (locationView == null && ownerTurnTaker == null)
                {
                    // Assume the turn tracker
                    locationView = HUDView.TurnTrackerView;
                }
            }
            else
            {
                Debug.LogError("FindLocationView called with null location!");
            }

            return locationView;
        }

        /// <summary>
        /// Of the views for a target, an active-and-enabled one is preferred, because ordering a
        /// bool descending puts true first. It returns null when there are none.
        /// </summary>
        public DamageTargetView FindDamageTargetView(DamageTargetController target)
        {
            DamageTargetView foundDamageTargetView = null;

            var damageTargetViews = FindDamageTargetViews(target);
            if (damageTargetViews != null)
            {
                foundDamageTargetView = damageTargetViews.OrderByDescending(v => v.isActiveAndEnabled).FirstOrDefault();
            }

            return foundDamageTargetView;
        }

        /// <summary>
        /// Only the nemesis view is searched for damage target views.
        /// </summary>
        public IEnumerable<DamageTargetView> FindDamageTargetViews(DamageTargetController target)
        {
            return NemesisView.FindDamageTargetViews(target);
        }

        public IEnumerable<Handelabra.AeonsEnd.Engine.Controller.Activation> FindActivationsForCardView(CardView view)
        {
            // Returns the processing activations that the factory says this card view should show;
            // prevented ones are included.
            return _processingActivations.Where(a => ActivationViewFactory.ShouldCardViewUseActivation(view, a));
        }

        #endregion

        #region High Level View Methods

        /// <summary>
        /// Both views are reconfigured with the other's mage, and the map is updated too, so card
        /// and location lookups follow the mages to their new views.
        /// </summary>
        public void SwapMageViews(MageView viewA, MageView viewB)
        {
            MageController mageA = viewA.MageController;
            MageController mageB = viewB.MageController;

            viewA.Configure(mageB);
            viewB.Configure(mageA);

            _turnTakerViews[mageA] = viewB;
            _turnTakerViews[mageB] = viewA;
        }

        /// <summary>
        /// At most one card is highlighted at a time. Passing null only clears the current
        /// highlight, and re-highlighting the same card changes nothing.
        /// </summary>
        public void HighlightActingCard(CardController card)
        {
            // If we're trying to highlight a card that's already highlighted, don't do anything.
            if (_highlightedActingCardView != null
                && _highlightedActingCardView.Card == card)
            {
                return;
            }

            // Unhighlight the old card
            if (_highlightedActingCardView != null)
            {
                _highlightedActingCardView.SetHighlighted(false, 1);
                _highlightedActingCardView = null;
            }

            // Stop and return here if we're just unhighlighting the old card, but not highlighting a new one.
            if (card == null)
            {
                return;
            }
            
            // Highlight the new card
            CardView cardView = FindCardView(card);
            if (cardView != null)
            {
                _highlightedActingCardView = cardView;
                cardView.SetHighlighted(true, 1);
            }
            else
            {
                Debug.LogWarning("HighlightActingCard could not find view for card: " + card);
            }
        }

        /// <summary>
        /// Writes the continue file unless the game is over. After each save, the next proceed
        /// takes a new undo copy.
        /// </summary>
        public void SaveIfNecessary()
        {
            Game game = GameController.Game;
            bool canSave = true;

            if (game.IsGameOver)
            {
                Debug.Log("SaveIfNecessary: not saving because the game is over.");
                canSave = false;
            }

            if (canSave)
            {
                Debug.Log("SaveIfNecessary: saving a continue file.");
                _hasSavedSinceLastUndoCopy = true;
                GameSerializer.SaveForContinue(game, TutorialManager);
            }
        }
        
        /// <summary>
        /// Copies the latest save into an undo file at most once per save, so one undo step spans
        /// everything proceeded since that save.
        /// </summary>
        private void CreateUndoIfNecessary()
        {
            if (_hasSavedSinceLastUndoCopy)
            {
                GameSerializer.CopyNextUndoFile();
                _hasSavedSinceLastUndoCopy = false;
                _hasUndo = true;
                UpdateUndoButton();
            }
        }

        /// <summary>
        /// Deletes all undo files and disables the button. The flag is reset so that the next
        /// proceed after a later save starts a new undo chain.
        /// </summary>
        private void ClearUndoFiles()
        {
            GameSerializer.RemoveUndoFiles();
            _hasUndo = false;
            _hasSavedSinceLastUndoCopy = true;
            UpdateUndoButton();
        }

        private void UpdateUndoButton()
        {
            // Only enable the undo button if game is running, we have an undo and no animations are playing
            bool isUndoEnabled = _canRunGame && _hasUndo && !_processingGameActions.Any();
            UndoButton.interactable = isUndoEnabled;
        }

        /// <summary>
        /// Restores the game from the last undo file. The file's bytes are read before it is
        /// deleted, then written over the continue file, so relaunching resumes from the restored
        /// state. All view-side state tied to the abandoned controller is cleared, and DisplayGame
        /// then runs the restored game as a continued one.
        /// </summary>
        public void Undo()
        {
            if (!_canRunGame)
            {
                return;
            }

            string filenameToUndo = GameSerializer.GetLastUndoFileName();

            if (filenameToUndo != null)
            {
                Game game = GameSerializer.LoadGame(filenameToUndo, TutorialManager, false);

                if (game != null)
                {
                    EffectsHelper.PlayEffect("ClickLight");
                    byte[] undoBytes = GameSerializer.ReadBytes(filenameToUndo, false);
                    GameSerializer.DeleteSaveFilename(filenameToUndo, false);

                    // Stops the Update loop and blocks repeated Undo presses until DisplayGame has
                    // finished with the restored game.
                    _canRunGame = false;

                    _processingGameActions.Clear();

                    // Each activation's view is deactivated before the set is cleared, so no
                    // buttons or highlights from the old game stay on screen.
                    foreach (Handelabra.AeonsEnd.Engine.Controller.Activation a in _processingActivations)
                    {
                        ActivationView view = ActivationViewFactory.GetViewForActivation(a, this);
                        if (view != null)
                        {
                            view.Deactivate(a);
                        }
                    }

                    _processingActivations.Clear();
                    
                    RevealAreaView.ResetAndClear();

                    IntentManager.StopAndClearQueue();
                    _autoEndingMainPhase = false;
                    _hasSavedSinceLastUndoCopy = true;

                    Debug.Log("Overwriting continue file with undo file: " + filenameToUndo);
                    GameSerializer.WriteBytes("ContinueGame", undoBytes, true);

                    EffectsHelper.StopLoopingEffects();

                    // Clear any intermediate effects
                    foreach (DamageTargetView dtView in RootCanvasGroup.GetComponentsInChildren<DamageTargetView>())
                    {
                        dtView.ClearIntermediateEffect();
                    }

                    StartCoroutine(DisplayGame(game, true));
                }
            }
        }

        /// <summary>
        /// Entry point for views that proceed on their own. It runs the bookkeeping before the
        /// proceed, the engine's Proceed coroutine, and the bookkeeping after it, in that order.
        /// </summary>
        public void ProceedWithActivation(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            Debug.Log(string.Format("ProceedWithActivation: {0}", activation));
            WillProceedWithActivation(activation);
            StartCoroutine(ProceedWithActivationCoroutine(activation));
        }

        private IEnumerator ProceedWithActivationCoroutine(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            yield return StartCoroutine(activation.Proceed());
            ProceededWithActivation(activation);
        }

        /// <summary>
        /// Marks the activation so that CanAutoEndMainPhase and the other displays treat a choice
        /// as under way. It also takes the undo copy before the engine changes state, so undoing
        /// returns to the moment before this action.
        /// </summary>
        public void WillProceedWithActivation(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            // Prevent the user from replaying actions until the current action finishes
            _canReplayActivation = false;
            activation.ViewWillCallProceed = true;
            UpdateActivationDisplays();
            CreateUndoIfNecessary();
        }

        public void ProceededWithActivation(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            activation.ViewWillCallProceed = false;
            UpdateActivationDisplays();
            _canReplayActivation = true;
        }

        /// <summary>
        /// Refreshes every processing activation's view, skipping those the tutorial is holding
        /// back.
        /// </summary>
        private void UpdateActivationDisplays()
        {
            foreach (var a in _processingActivations)
            {
                if (!IsActivationPrevented(a))
                {
                    ActivationView view = ActivationViewFactory.GetViewForActivation(a, this);
                    if (view != null)
                    {
                        view.UpdateDisplay(a);
                    }
                }
            }
        }

        #endregion

        #region Activations

        /// <summary>
        /// Adds the activation to the processing set even when the tutorial prevents it. A
        /// prevented activation is stored with its allowProceed flag instead of being shown;
        /// otherwise its view is activated and the tutorial is told. An activation from a nemesis
        /// card also highlights that card.
        /// </summary>
        public void ProcessActivation(Handelabra.AeonsEnd.Engine.Controller.Activation activation, bool allowProceed)
        {
            _processingActivations.Add(activation);

            if (IsTutorialEnabled && TutorialManager.ShouldPreventActivation(activation))
            {
                Debug.Log("Preventing activation: " + activation.InstanceIdentifier);
                _preventedActivations[activation] = allowProceed;
            }
            else
            {
                ActivationView view = ActivationViewFactory.GetViewForActivation(activation, this);
                if (view != null)
                {
                    view.Activate(activation, allowProceed);

                    if (IsTutorialEnabled)
                    {
                        TutorialManager.HandleDidProcessActivation(activation, view);
                    }
                }
            }

            // Highlight the source card if possible.
            if (activation.SourceCardController is NemesisCardController)
            {
                HighlightActingCard(activation.SourceCardController);
            }
        }

        /// <summary>
        /// Deactivates the activation's view, then drops the activation from the processing set and
        /// from the prevented map, so a withdrawn activation can no longer be replayed or revived.
        /// </summary>
        public void ProcessDeactivation(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            ActivationView view = ActivationViewFactory.GetViewForActivation(activation, this);
            if (view != null)
            {
                view.Deactivate(activation);
            }

            _processingActivations.Remove(activation);

            if (_preventedActivations.ContainsKey(activation))
            {
                _preventedActivations.Remove(activation);
            }
        }

        public bool IsActivationPrevented(Handelabra.AeonsEnd.Engine.Controller.Activation activation)
        {
            return _preventedActivations.ContainsKey(activation);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Shows every activation in the group with allowProceed false, so that this coroutine, not
        /// the views, proceeds. Until the group reports finished, it waits frame by frame for an
        /// enabled activation whose HasViewGivenInfo is set by the player or by replay, then
        /// proceeds with the first such activation.
        /// </summary>
        private IEnumerator HandleExclusiveActivation(IEnumerable<Handelabra.AeonsEnd.Engine.Controller.Activation> activations, ActivationGroup group)
        {
            Debug.Log("HandleExclusiveActivation: " + activations.ToRecursiveString());

            foreach (Handelabra.AeonsEnd.Engine.Controller.Activation activation in activations)
            {
                ProcessActivation(activation, false);
            }

            // Tutorial: leave discard card as last option
            if (IsTutorialEnabled && GameController.TurnIndex < GameConstants.TutorialAutoDiscardTurnIndexExpiry
                && activations.All(a => a.IsEnabled && a is DiscardPlayerCardActivation)
                && activations.Cast<DiscardPlayerCardActivation>().FirstOrDefault(a => a.PlayerCardToDiscard.Identifier != "Crystal") is DiscardPlayerCardActivation discardActivation)
            {
                discardActivation.HasViewGivenInfo = true;
            }

            // Enable/handle group of activations in replay mode until done
            while (!group.IsFinished)
            {
                // Replay is re-enabled on each round, because a grouped replay intent pauses it in
                // ReplayNextActivation.
                _canReplayActivation = true;

                while (!activations.Any(a => a.HasViewGivenInfo && a.IsEnabled))
                {
                    // Replay actions until no more actions to replay
                    ReplayNextActivation(group);
                    yield return null;
                }

                Handelabra.AeonsEnd.Engine.Controller.Activation activationWithInfo = activations.FirstOrDefault(a => a.HasViewGivenInfo && a.IsEnabled);
                Debug.Log("HandleExclusiveActivation proceeding with: " + activationWithInfo);
                WillProceedWithActivation(activationWithInfo);
                yield return StartCoroutine(activationWithInfo.Proceed());
                ProceededWithActivation(activationWithInfo);
            }

            Debug.Log("HandleExclusiveActivation finished");
        }

        /// <summary>
        /// Non-exclusive activations are shown with allowProceed true, so their views may proceed
        /// them directly.
        /// </summary>
        private void HandleActivation(IEnumerable<Handelabra.AeonsEnd.Engine.Controller.Activation> activations)
        {
            Debug.Log("HandleActivation: " + activations.ToRecursiveString());

            foreach (Handelabra.AeonsEnd.Engine.Controller.Activation activation in activations)
            {
                ProcessActivation(activation, true);
            }

            UpdatePlayAllGemsVisibility();
        }

        private void HandleDeactivation(IEnumerable<Handelabra.AeonsEnd.Engine.Controller.Activation> activations)
        {
            foreach (Handelabra.AeonsEnd.Engine.Controller.Activation activation in activations)
            {
                ProcessDeactivation(activation);
            }
        }

        /// <summary>
        /// Refreshes the views of activations whose enabled state changed and tells the tutorial
        /// again. Prevented activations have no view to refresh.
        /// </summary>
        private void HandleActivationsEnabledChanged(IEnumerable<Handelabra.AeonsEnd.Engine.Controller.Activation> activations)
        {
            foreach (Handelabra.AeonsEnd.Engine.Controller.Activation activation in activations)
            {
                if (!IsActivationPrevented(activation))
                {
                    ActivationView view = ActivationViewFactory.GetViewForActivation(activation, this);
                    if (view != null)
                    {
                        view.UpdateDisplay(activation);
                        if (IsTutorialEnabled)
                        {
                            TutorialManager.HandleDidProcessActivation(activation, view);
                        }
                    }
                }
            }
        }

        private void HandleSuggestSave()
        {
            Debug.Log("HandleSuggestSave");
            SaveIfNecessary();
        }

        private void HandleClearSave()
        {
            Debug.Log("HandleClearSave");
            ClearUndoFiles();
        }

        /// <summary>
        /// Runs side effects on every action: it highlights nemesis source cards and notifies the
        /// nemesis special view. It returns whether the will-perform coroutine is needed, which is
        /// true only when the action's view implements it.
        /// </summary>
        private bool ShouldHandleWillPerformAction(GameAction action)
        {
            if (action.SourceCardController is NemesisCardController)
            {
                HighlightActingCard(action.SourceCardController);
            }

            if (NemesisView.SpecialView != null)
            {
                NemesisView.SpecialView.HandleWillPerformAction(action);
            }

            GameActionView view = GameActionViewFactory.GetViewForAction(action, this);
            return view != null && view.ImplementsWillPerformAction;
        }

        private IEnumerator HandleWillPerformAction(GameAction action)
        {
            GameActionView view = GameActionViewFactory.GetViewForAction(action, this);
            if (view != null && view.ImplementsWillPerformAction)
            {
                yield return StartCoroutine(view.WillPerformAction(action));
            }
        }

        /// <summary>
        /// With the tutorial on, this always answers true, so HandleDidPerformAction runs for every
        /// action and the tutorial can track progress even when there is nothing to animate.
        /// </summary>
        private bool ShouldHandleDidPerformAction(GameAction action)
        {
            if (NemesisView.SpecialView != null)
            {
                NemesisView.SpecialView.HandleDidPerformAction(action);
            }

            if (IsTutorialEnabled)
            {
                return true;
            }
            else
            {
                GameActionView view = GameActionViewFactory.GetViewForAction(action, this);
                return view != null && view.ImplementsDidPerformAction;
            }
        }

        /// <summary>
        /// The push at the start and the pop after the animations bracket the time the undo button
        /// stays disabled. Activation displays are refreshed once the action's effects are shown.
        /// In the tutorial, a moment change revives held-back activations, and guided completion
        /// turns undo and intra-state saving on.
        /// </summary>
        private IEnumerator HandleDidPerformAction(GameAction action)
        {
            _processingGameActions.Push(action);
            UpdateUndoButton();

            GameActionView view = GameActionViewFactory.GetViewForAction(action, this);

            if (view != null && view.ImplementsDidPerformAction)
            {
                yield return StartCoroutine(view.DidPerformAction(action));
            }

            if (NemesisView.SpecialView != null && NemesisView.SpecialView.ImplementsHandleDidPerformActionCoroutine)
            {
                yield return StartCoroutine(NemesisView.SpecialView.HandleDidPerformActionCoroutine(action));
            }

            UpdateActivationDisplays();

            // The count check keeps a pop from throwing on an empty stack, since Undo clears the
            // stack and can run while this coroutine is suspended.
            if (_processingGameActions.Count > 0)
            {
                _processingGameActions.Pop();
            }

            UpdateUndoButton();

            // Proceed with tutorial
            if (IsTutorialEnabled)
            {
                if (TutorialManager.HandleDidPerformGameAction(action))
                {
                    // Moment has changed, reset prevented activations
                    Debug.Log("Moment has changed, resetting prevented activations");
                    // Iterates over a copy of the keys, because entries are removed from the
                    // dictionary inside the loop. Each revived activation is processed with the
                    // allowProceed flag it was stored with.
                    foreach (var activation in _preventedActivations.Keys.ToList())
                    {
                        if (!TutorialManager.ShouldPreventActivation(activation))
                        {
                            Debug.Log("Processing " + activation.InstanceIdentifier);
                            ProcessActivation(activation, _preventedActivations[activation]);
                            _preventedActivations.Remove(activation);
                        }
                    }
                    // Waits a frame after reviving activations before the guided-completion check.
                    yield return null;
                }


                // Check for guided completion
                if (TutorialManager.IsGuidedPortionComplete)
                {
                    UndoButton.gameObject.SetActive(true);
                    GameController.AllowIntraStateSaving = true;
                }
            }

            UpdatePlayAllGemsVisibility();
        }

        private void ExhaustCoroutine(IEnumerator e)
        {
        }

        /// <summary>
        /// These three handlers prefix engine log messages by severity, so they stand apart from
        /// view messages in the Unity console.
        /// </summary>
        private void EngineLogDebugHandler(string message)
        {
            Debug.Log("ENGINE DEBUG: " + message);
        }

        private void EngineLogWarningHandler(string message)
        {
            Debug.LogWarning("ENGINE WARNING: " + message);
        }

        private void EngineLogErrorHandler(string message)
        {
            Debug.LogError("ENGINE ERROR: " + message);
        }

        #endregion

        #region DebugMethods

        /// <summary>
        /// Heals each mage that can gain life by the gap to maximum, for example 10 − 4 = 6. Each
        /// heal runs as an engine action, then the menu closes.
        /// </summary>
        public void DebugHealAllDamage()
        {
            foreach (MageController mageController in GameController.MageControllers)
            {
                if (mageController.CanGainLife)
                {
                    // Heal to full
                    GameAction healAction = GameController.GainLife(mageController, mageController, mageController.MaxLife.Value - mageController.Life.Value);
                    StartCoroutine(GameController.DoAction(healAction, true));
                }
            }

            MenuPanel.gameObject.SetActive(false);
        }

        public void DebugWin()
        {
            // Both debug endings create a game-over action with no source and run it through the
            // engine, so the normal ending flow follows, and then they close the menu.
            GameAction winGame = GameController.GameOver(null, EndingResult.VictoryAeons);
            StartCoroutine(GameController.DoAction(winGame, true));
            MenuPanel.gameObject.SetActive(false);
        }

        public void DebugLose()
        {
            GameAction loseGame = GameController.GameOver(null, EndingResult.DefeatDoomGravehold);
            StartCoroutine(GameController.DoAction(loseGame, true));
            MenuPanel.gameObject.SetActive(false);
        }

        // Nemesis theme music is handled here, since it depends on game controller
        public void UpdateNemesisMusic()
        {
            // Check the nemesis's theme music first
            string nemesisMusicKey = GameController.NemesisController.Identifier;

            // Special case the Wayward One
            string musicIdentifier = nemesisMusicKey;
            // For the WaywardOneNemesisController, the alignment is added to the identifier; with
            // alignment 2, an identifier X becomes "X-Position2".
            if (GameController.NemesisController is WaywardOneNemesisController controller)
            {
                musicIdentifier += String.Format("-Position{0}", controller.Alignment);
            }

            // Compares against the base nemesis identifier without the alignment suffix, so a
            // track for any alignment of the same nemesis counts as the same music.
            bool playedSameMusic = MusicHelper.GetCurrentMusicIdentifier().StartsWith(nemesisMusicKey);
            MusicHelper.EnsureMusicIsPlaying(musicIdentifier, playedSameMusic);
        }

        #endregion

        #endregion
    }
}
