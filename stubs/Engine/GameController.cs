// Stand-in for the rules engine's GameController: runs a simple, honest game of Aeon's End over the model — the turn
// order deck, a mage's casting, main and draw phases, the nemesis's minions, powers and draws, life, exhaustion, win and
// loss. It hands the view each choice as an Activation and tells it each change as a GameAction (DoAction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;

namespace Handelabra.AeonsEnd.Engine.Controller
{
    public class GameController
    {
        private readonly Dictionary<Location, LocationController> locations = new Dictionary<Location, LocationController>();
        private readonly Dictionary<Card, CardController> cards = new Dictionary<Card, CardController>();
        private readonly Dictionary<TurnTaker, TurnTakerController> turnTakers = new Dictionary<TurnTaker, TurnTakerController>();
        private readonly List<MageController> mages;
        private readonly List<Activation> activations = new List<Activation>();
        private StateController stateController;

        public GameController(Game game)
        {
            Game = game;
            var nemesis = CreateNemesisController(game.Nemesis.Identifier);
            nemesis.Init(this, game.Nemesis);
            NemesisController = nemesis;
            turnTakers[game.Nemesis] = nemesis;
            mages = game.Mages.Select(m => new MageController(this, m)).ToList();
            foreach (var m in mages) turnTakers[m.Mage] = m;
            GraveholdController = new GraveholdController(this, game.Gravehold);
            foreach (var location in game.Locations)
            {
                ControllerFor(location);
                foreach (var card in location.Cards) ControllerFor(card);
            }
            foreach (var m in mages) m.Link();
            nemesis.Link();
            SupplyArea = new LocationController(this, new Location("Supply", LocationType.Supply, null));
            SupplyArea.subLocations.AddRange(game.GetSupplyPileLocations().Select(ControllerFor));
        }

        private static NemesisController CreateNemesisController(string identifier)
        {
            switch (identifier)
            {
                case "BlightLord": return new BlightLordNemesisController();
                case "CarapaceQueen": return new CarapaceQueenNemesisController();
                case "CrookedMask": return new CrookedMaskNemesisController();
                case "TheWayward": return new WaywardOneNemesisController();
                case "Rageborne": return new RageborneNemesisController();
                case "PrinceOfGluttony": return new PrinceOfGluttonsNemesisController();
                default: return new NemesisController();
            }
        }

        #region What the scripts read

        public Game Game { get; private set; }
        public Journal Journal { get { return Game.Journal; } }
        public NemesisController NemesisController { get; private set; }
        public DamageTargetController GraveholdController { get; private set; }
        public IEnumerable<MageController> MageControllers { get { return mages; } }
        public int NumberOfMages { get { return mages.Count; } }
        public bool IsSoloMode { get { return mages.Count == 1; } }
        public LocationController SupplyArea { get; private set; }
        public LocationController OutOfGame { get { return ControllerFor(Game.OutOfGame); } }
        public LocationController RevealArea { get { return ControllerFor(Game.RevealArea); } }
        public LocationController TurnOrderDeck { get { return ControllerFor(Game.TurnOrderDeck); } }
        public LocationController TurnOrderDiscard { get { return ControllerFor(Game.TurnOrderDiscard); } }
        public IEnumerable<BreachController> BreachControllers { get { return mages.SelectMany(m => m.BreachControllers); } }
        public Dictionary<string, CardController> CardControllers { get { return cards.Values.ToDictionary(c => c.InstanceIdentifier); } }
        public bool IsGameOver { get { return Game.IsGameOver; } }
        public EndingResult GameOverEndingResult { get { return Game.EndingResult; } }
        public int TurnIndex { get { return Game.TurnIndex; } }
        public StateController StateController { get { return Game.State == null ? null : stateController != null && stateController.State == Game.State ? stateController : stateController = new StateController(this, Game.State); } }
        public MageController MageController { get { return StateController?.OwnerMageController; } }
        public bool AllowIntraStateSaving { get; set; }
        public bool ActivationUnsafeMode { get; set; }
        public bool HasRunCurrentState { get; private set; }
        public bool IsReadyToEnterNextState { get; private set; }
        public IEnumerable<Activation> Activations { get { return activations.ToList(); } }

        /// <summary>The view's coroutine runner: the engine's steps run in it so the view can animate each.</summary>
        public Func<IEnumerator, object> StartCoroutine { get; set; }
        public Action<IEnumerator> ExhaustCoroutine { get; set; }

        public event Action<IEnumerable<Activation>> OnActivationInvoker;
        public event Func<IEnumerable<Activation>, ActivationGroup, IEnumerator> OnExclusiveActivationInvoker;
        public event Action<IEnumerable<Activation>> OnDeactivationInvoker;
        public event Action<IEnumerable<Activation>> OnActivationsEnabledChangedInvoker;
        public event Func<GameAction, bool> OnShouldNotifyWillPerformActionInvoker;
        public event Func<GameAction, IEnumerator> OnWillPerformActionInvoker;
        public event Func<GameAction, bool> OnShouldNotifyDidPerformActionInvoker;
        public event Func<GameAction, IEnumerator> OnDidPerformActionInvoker;
        public event Action OnSuggestSaveInvoker;
        public event Action OnClearSaveInvoker;

        public LocationController ControllerFor(Location location)
        {
            if (!locations.TryGetValue(location, out var controller))
                locations[location] = controller = location is Breach b ? new BreachController(this, b) : new LocationController(this, location);
            return controller;
        }

        public CardController ControllerFor(Card card)
        {
            if (!cards.TryGetValue(card, out var controller))
            {
                switch (card)
                {
                    case PlayerCard p when p.PlayerCardType == PlayerCardType.Spell: controller = new SpellPlayerCardController(this, p); break;
                    case PlayerCard p: controller = new PlayerCardController(this, p); break;
                    case NemesisCard n: controller = new NemesisCardController(this, n); break;
                    case TurnOrderCard t: controller = new TurnOrderCardController(this, t); break;
                    case NemesisSpecificTarget t: controller = new NemesisSpecificTargetController(this, t); break;
                    default: controller = new CardController(this, card); break;
                }
                cards[card] = controller;
            }
            return controller;
        }

        public TurnTakerController ControllerFor(TurnTaker turnTaker)
        {
            return turnTaker is Gravehold ? null : turnTakers.TryGetValue(turnTaker, out var controller) ? controller : null;
        }

        public IEnumerable<LocationController> GetSupplyPiles() { return SupplyArea.SubLocationControllers; }
        public CardController FindCardController(string identifier) { return cards.Values.FirstOrDefault(c => c.InstanceIdentifier == identifier || c.Identifier == identifier); }
        public IEnumerable<CardController> FindCardControllers(Func<CardController, bool> match) { return cards.Values.Where(match).ToList(); }
        public TurnTakerController FindMageController(string identifier) { return mages.FirstOrDefault(m => m.Identifier == identifier); }
        public TurnTakerController FindTurnTakerController(Func<TurnTakerController, bool> match) { return turnTakers.Values.FirstOrDefault(match); }

        public TurnTakerController GetTurnTakerForTurnIndex(int turnIndex)
        {
            string id = turnIndex >= 0 && turnIndex < Game.TurnTakersByTurn.Count ? Game.TurnTakersByTurn[turnIndex] : null;
            return id == null ? null : FindTurnTakerController(t => t.Identifier == id);
        }

        public int? GetLastTurnForTurnTaker(TurnTakerController turnTaker)
        {
            int index = Game.TurnTakersByTurn.LastIndexOf(turnTaker?.Identifier);
            return index < 0 ? (int?)null : index;
        }

        public int GetNumberOfSpellsCastOnTurn(int turnIndex) { return Journal.FindCastSpellJournalEntries(e => e.TurnIndex == turnIndex).Count(); }
        public List<Card> GetCardsDrawnOnTurn(int turnIndex) { return Journal.entries.OfType<DrawJournalEntry>().Where(e => e.TurnIndex == turnIndex).Select(e => e.Card).ToList(); }
        public bool DidMageFullyChargeAbilityThisTurn(MageController mage) { return Journal.FindUseAbilityJournalEntries(e => e.TurnIndex == TurnIndex && e.MageIdentifier == mage.Identifier && e.WasFullyChargedThisTurn).Any(); }

        public int GetAmountOfDamagePreventedThisTurn()
        {
            return Journal.FindDealDamageJournalEntries(e => e.TurnIndex == TurnIndex && e.DamageTarget is Mage).Sum(e => e.Prevented);
        }

        public GameAction GameOver(object source, EndingResult result) { return new GameOverAction { SourceController = source, EndingResult = result }; }
        public GameAction GainLife(MageController target, MageController source, int amount) { return new GainLifeAction(target, amount) { SourceController = source }; }

        #endregion

        #region Running the game

        /// <summary>Runs a step in the view's coroutine runner, or at once when there is no view.</summary>
        internal object Run(IEnumerator routine)
        {
            if (StartCoroutine != null) return StartCoroutine(routine);
            Drain(routine);
            return null;
        }

        private static void Drain(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext()) stack.Pop();
                else if (stack.Peek().Current is IEnumerator nested) stack.Push(nested);
            }
        }

        /// <summary>Tells the view an action will happen, lets the nemesis's own rules respond (cancel it, change it), performs it
        /// on the model, tells the view it did, then its consequences, each worked out after the one before has happened.</summary>
        public IEnumerator DoAction(GameAction action, bool notify = true)
        {
            if (IsGameOver && !(action is GameOverAction)) yield break;
            action.GameController = this;
            if (notify && OnWillPerformActionInvoker != null && OnShouldNotifyWillPerformActionInvoker?.Invoke(action) == true)
                yield return Run(OnWillPerformActionInvoker(action));
            foreach (var response in NemesisController.Respond(action).ToList()) yield return Run(DoAction(response, notify));
            if (action.IsCancelled) yield break;
            action.Perform();
            if (notify && OnDidPerformActionInvoker != null && OnShouldNotifyDidPerformActionInvoker?.Invoke(action) == true)
                yield return Run(OnDidPerformActionInvoker(action));
            foreach (var followUp in action.FollowUps()) yield return Run(DoAction(followUp, notify));
            if (!IsGameOver)
            {
                var ending = CheckGameOver();
                if (ending != null) yield return Run(DoAction(GameOver(null, ending.Value), notify));
            }
        }

        private EndingResult? CheckGameOver()
        {
            if (Game.Nemesis.Life <= 0) return EndingResult.VictoryAeons;
            if (Game.Gravehold.Life <= 0 || Game.Mages.All(m => m.IsExhausted)) return EndingResult.DefeatDoomGravehold;
            return null;
        }

        internal void EndGame()
        {
            IsReadyToEnterNextState = false;
            SetActivations(new List<Activation>());
            OnClearSaveInvoker?.Invoke();
        }

        public IEnumerator StartGame(bool continuingGame)
        {
            if (Game.State == null)
            {
                yield return Run(DoAction(new ChangeStateAction(StateController, new State { StateType = StateType.DrawGraveDice })));
                HasRunCurrentState = false;
            }
            else if (continuingGame)
            {
                HasRunCurrentState = false;
            }
        }

        /// <summary>Runs the current state: an automatic step performs its actions; a player's step offers its choices.</summary>
        public IEnumerator RunCurrentState(bool continuingGame)
        {
            HasRunCurrentState = true;
            IsReadyToEnterNextState = false;
            if (IsGameOver) yield break;
            var state = StateController;
            var mage = state.OwnerMageController;
            switch (state.StateType)
            {
                case StateType.DrawGraveDice:
                    yield return Run(DrawTurnOrderCard());
                    break;
                case StateType.CloseCasting:
                case StateType.LightYourCasters:
                    if (mage.IsExhausted) IsReadyToEnterNextState = true;
                    else RefreshActivations();
                    break;
                case StateType.Discard:
                    if (!mage.IsExhausted) yield return Run(DrawPhase(mage));
                    break;
                case StateType.MinionAttack:
                    yield return Run(MinionsAndPowers());
                    break;
                case StateType.GraveTwist:
                    yield return Run(NemesisDraw());
                    break;
            }
            if (!IsGameOver && state.StateType != StateType.CloseCasting && state.StateType != StateType.LightYourCasters) IsReadyToEnterNextState = true;
        }

        public IEnumerator EnterNextState()
        {
            if (!IsReadyToEnterNextState || IsGameOver) yield break;
            IsReadyToEnterNextState = false;
            SetActivations(new List<Activation>());
            var state = Game.State;
            var next = new State { TurnTakerIdentifier = state.TurnTakerIdentifier };
            switch (state.StateType)
            {
                case StateType.DrawGraveDice:
                    var drawn = (TurnOrderCard)Game.TurnOrderDiscard.TopCard;
                    bool nemesisTurn = drawn.TurnOrder.NemesisEffect;
                    next.StateType = nemesisTurn ? StateType.MinionAttack : StateType.CloseCasting;
                    next.TurnTakerIdentifier = Game.TurnTakersByTurn.Last();
                    break;
                case StateType.CloseCasting: next.StateType = StateType.LightYourCasters; break;
                case StateType.LightYourCasters: next.StateType = StateType.Discard; break;
                case StateType.MinionAttack: next.StateType = StateType.GraveTwist; break;
                default: next.StateType = StateType.DrawGraveDice; next.TurnTakerIdentifier = null; break;
            }
            yield return Run(DoAction(new ChangeStateAction(StateController, next)));
            if (next.StateType == StateType.DrawGraveDice) OnClearSaveInvoker?.Invoke();
            OnSuggestSaveInvoker?.Invoke();
            yield return Run(RunCurrentState(false));
        }

        // A new turn: the top turn order card says whose it is.
        private IEnumerator DrawTurnOrderCard()
        {
            if (Game.TurnOrderDeck.Count == 0)
            {
                yield return Run(DoAction(new BulkMoveCardsAction(Game.TurnOrderDiscard.Cards.Select(ControllerFor), TurnOrderDiscard, TurnOrderDeck)));
                yield return Run(DoAction(new ShuffleCardsAction(TurnOrderDeck)));
            }
            Game.TurnIndex++;
            var card = (TurnOrderCard)Game.TurnOrderDeck.TopCard;
            Game.TurnTakersByTurn.Add(TurnTakerOf(card));
            foreach (var m in Game.Mages)
            {
                m.UsedWhilePreppedThisTurn = false;
                foreach (var b in m.Breaches) b.HasBeenFocusedThisTurn = false;
            }
            yield return Run(DoAction(new MoveCardAction(ControllerFor(card), TurnOrderDiscard)));
        }

        // Whose turn a turn order card gives: the nemesis's, the mage's it names, or (a tutorial card names its scripted
        // turn, not a mage) the next mage's in seat order.
        private string TurnTakerOf(TurnOrderCard card)
        {
            if (card.TurnOrder.NemesisEffect) return Game.Nemesis.Identifier;
            var named = mages.FirstOrDefault(m => card.TurnOrder.Identifiers.Contains(m.Identifier));
            if (named != null) return named.Identifier;
            string last = Game.TurnTakersByTurn.LastOrDefault(id => mages.Any(m => m.Identifier == id));
            return mages[(mages.FindIndex(m => m.Identifier == last) + 1) % mages.Count].Identifier;
        }

        // The end of a mage's turn: played cards to the discard pile, aether lost, draw up to five.
        private IEnumerator DrawPhase(MageController mage)
        {
            var played = mage.PlayArea.CardControllers.ToList();
            if (played.Any()) yield return Run(DoAction(new BulkMoveCardsAction(played, mage.PlayArea, mage.Discard)));
            if (mage.AetherTotal > 0) yield return Run(DoAction(new AdjustAetherAmountAction(mage, -mage.AetherTotal) { IsResetting = true }));
            while (mage.Hand.NumberOfCards < Game.HandSize)
            {
                if (mage.Deck.NumberOfCards == 0)
                {
                    if (mage.Discard.NumberOfCards == 0) break;
                    yield return Run(DoAction(new BulkMoveCardsAction(mage.Discard.CardControllers, mage.Discard, mage.Deck)));
                    yield return Run(DoAction(new ShuffleCardsAction(mage.Deck)));
                }
                int count = Math.Min(Game.HandSize - mage.Hand.NumberOfCards, mage.Deck.NumberOfCards);
                yield return Run(DoAction(new DrawCardsAction(mage, count)));
            }
        }

        // The nemesis's turn, first step: minions strike, powers count down and resolve at zero.
        private IEnumerator MinionsAndPowers()
        {
            foreach (var card in NemesisController.PlayArea.CardControllers.Cast<NemesisCardController>().ToList())
            {
                if (IsGameOver) yield break;
                if (card.IsMinion)
                {
                    yield return Run(ResolveEffect(card));
                }
                else if (card.IsPower)
                {
                    yield return Run(DoAction(new AdjustPowerTokensAction(card, -1)));
                    if (card.PowerCount <= 0)
                    {
                        yield return Run(ResolveEffect(card));
                        yield return Run(DoAction(new MoveCardAction(card, NemesisController.Discard)));
                    }
                }
            }
        }

        // The nemesis's turn, second step: it draws and plays a card; a strike resolves and is discarded, a minion or power stays in play.
        private IEnumerator NemesisDraw()
        {
            if (Game.Nemesis.Deck.Count == 0)
            {
                if (Game.Nemesis.PlayArea.Count == 0) yield return Run(DoAction(GameOver(NemesisController, EndingResult.AchievedRuleLimit)));
                yield break;
            }
            var card = (NemesisCardController)ControllerFor(Game.Nemesis.Deck.TopCard);
            yield return Run(DoAction(new PlayCardAction(card)));
            if (card.NemesisCardType == NemesisCardType.Strike)
            {
                yield return Run(ResolveEffect(card));
                yield return Run(DoAction(new MoveCardAction(card, NemesisController.Discard)));
            }
            else
            {
                if (card.IsPower) yield return Run(DoAction(new AdjustPowerTokensAction(card, card.Definition.PowerCount)));
                if (card.IsMinion) card.SetLife(card.Definition.Life);
            }
        }

        private IEnumerator ResolveEffect(NemesisCardController card)
        {
            yield return Run(DoAction(new ResolveEffectAction { SourceCardController = card }));
            var def = card.Definition;
            var living = mages.Where(m => !m.IsExhausted).ToList();
            switch (def.Effect)
            {
                case Model.Definitions.CardEffect.GraveholdDamage:
                    yield return Run(DoAction(new DealDamageAction(card, GraveholdController, def.Amount)));
                    break;
                case Model.Definitions.CardEffect.Unleash:
                    yield return Run(DoAction(new UnleashAction { SourceCardController = card }));
                    break;
                case Model.Definitions.CardEffect.AnyMageDamage:
                    if (living.Any())
                        yield return Run(Choose(new Activation[] { new SelectTurnTakerActivation(living, SelectTurnTakerReason.DealDamage, def.Amount) { SourceCardController = card } }));
                    break;
                case Model.Definitions.CardEffect.LoseCharges:
                    var charged = living.OrderByDescending(m => m.Charges).FirstOrDefault(m => m.Charges > 0);
                    if (charged != null) yield return Run(Choose(new Activation[] { new SpendChargesActivation(charged, def.Amount) { SourceCardController = card } }));
                    else yield return Run(DoAction(new DealDamageAction(card, GraveholdController, def.Amount)));
                    break;
                case Model.Definitions.CardEffect.DiscardCard:
                case Model.Definitions.CardEffect.DestroyCard:
                    // the mage who played last, as the one in front of the players
                    var mage = living.Where(m => m.Hand.NumberOfCards > 0).OrderByDescending(m => GetLastTurnForTurnTaker(m) ?? -1).FirstOrDefault();
                    if (mage == null) break;
                    var choices = mage.Hand.CardControllers.Select(c => def.Effect == Model.Definitions.CardEffect.DiscardCard
                        ? (Activation)new DiscardPlayerCardActivation(c) : new DestroyCardActivation(c)).ToList();
                    foreach (var a in choices) a.SourceCardController = card;
                    yield return Run(Choose(choices));
                    break;
            }
        }

        /// <summary>Offers the choices of an effect together; the players take one of them.</summary>
        internal IEnumerator Choose(IList<Activation> choices)
        {
            var group = new ActivationGroup { Activations = new HashSet<Activation>(choices) };
            foreach (var a in choices)
            {
                a.GameController = this;
                a.ActivationGroup = group;
            }
            // the mage's other choices wait until this one is made (the step that opened it offers them again after)
            var waiting = activations.Where(a => a.IsEnabled).ToList();
            foreach (var a in waiting) a.IsEnabled = false;
            if (waiting.Any()) OnActivationsEnabledChangedInvoker?.Invoke(waiting);
            if (OnExclusiveActivationInvoker != null)
            {
                yield return Run(OnExclusiveActivationInvoker(choices, group));
            }
            else
            {
                var first = choices.First(a => a.IsEnabled);
                first.GiveDefaultInfo();
                yield return Run(first.Proceed());
            }
            OnDeactivationInvoker?.Invoke(choices);
        }

        #endregion

        #region A mage's choices

        /// <summary>Offers the current mage's choices, keeping the ones that still stand, so the view's queued intents stay valid.</summary>
        internal void RefreshActivations()
        {
            var state = StateController;
            var wanted = new List<Activation>();
            if (!IsGameOver && state != null && !IsReadyToEnterNextState)
            {
                if (state.StateType == StateType.CloseCasting) wanted = CastingChoices(state.OwnerMageController);
                else if (state.StateType == StateType.LightYourCasters) wanted = MainPhaseChoices(state.OwnerMageController);
            }
            foreach (var w in wanted) w.GameController = this;
            var kept = wanted.Select(w => activations.FirstOrDefault(a => a.InstanceIdentifier == w.InstanceIdentifier) ?? w).ToList();
            SetActivations(kept);
            var changed = new List<Activation>();
            foreach (var a in kept)
            {
                bool enabled = wanted.First(w => w.InstanceIdentifier == a.InstanceIdentifier).ComputeEnabled();
                if (a.IsEnabled != enabled) { a.IsEnabled = enabled; changed.Add(a); }
            }
            if (changed.Any()) OnActivationsEnabledChangedInvoker?.Invoke(changed);
        }

        private void SetActivations(List<Activation> next)
        {
            var removed = activations.Where(a => !next.Contains(a)).ToList();
            var added = next.Where(a => !activations.Contains(a)).ToList();
            activations.Clear();
            activations.AddRange(next);
            foreach (var a in added)
            {
                a.GameController = this;
                a.IsEnabled = a.ComputeEnabled();
            }
            if (removed.Any()) OnDeactivationInvoker?.Invoke(removed);
            if (added.Any()) OnActivationInvoker?.Invoke(added);
        }

        internal void FinishPlayerStep()
        {
            IsReadyToEnterNextState = true;
            SetActivations(new List<Activation>());
        }

        internal void SuggestSave()
        {
            if (AllowIntraStateSaving) OnSuggestSaveInvoker?.Invoke();
        }

        // Casting phase: every prepped spell is cast; then the phase ends.
        private List<Activation> CastingChoices(MageController mage)
        {
            var spells = mage.BreachControllers.SelectMany(b => b.CardControllers).OfType<SpellPlayerCardController>().ToList();
            var result = spells.Select(s => (Activation)new CastSpellActivation(s)).ToList();
            if (!spells.Any()) result.Add(new ContinueActivation(ContinueReason.FinishCasting, mage));
            return result;
        }

        // Main phase: play gems and relics, prep spells, gain from the supply, focus or open breaches, gain charges,
        // use the ability, discard powers, use while-prepped effects; then end the turn.
        private List<Activation> MainPhaseChoices(MageController mage)
        {
            var result = new List<Activation>();
            // a corruption in hand is no card to play: it only takes a place there
            foreach (PlayerCardController card in mage.Hand.CardControllers.OfType<PlayerCardController>())
            {
                if (card.IsSpell) result.Add(new PrepSpellActivation((SpellPlayerCardController)card));
                else result.Add(new PlayCardActivation(card));
            }
            foreach (var pile in GetSupplyPiles().Where(p => p.NumberOfCards > 0)) result.Add(new SupplyPileActivation(pile, mage));
            foreach (var breach in mage.BreachControllers.Where(b => !b.IsOpen && !b.IsDestroyed)) result.Add(new BreachActivation(breach));
            result.Add(new GainChargeActivation(mage));
            if (mage.Charges >= mage.AbilityRequiredCharges) result.Add(new AbilityActivation(mage));
            foreach (NemesisCardController power in NemesisController.PlayArea.CardControllers.Cast<NemesisCardController>().Where(c => c.IsPower))
                result.Add(new DiscardPowerCardActivation(power, mage));
            foreach (var spell in mage.BreachControllers.SelectMany(b => b.CardControllers).OfType<SpellPlayerCardController>()
                .Where(s => s.Definition.Effect == Model.Definitions.CardEffect.AetherWhilePrepped))
                result.Add(new WhilePreppedActivation(spell, mage));
            result.Add(new ContinueActivation(ContinueReason.EndMainPhase, mage));
            return result;
        }

        /// <summary>The effect a gem, relic or spell asks of its mage after it is played or cast.</summary>
        internal IEnumerator ResolveCardEffect(PlayerCardController card, MageController mage)
        {
            var def = card.Definition;
            switch (def.Effect)
            {
                case Model.Definitions.CardEffect.ChooseAetherOrCharge:
                    yield return Run(Choose(new Activation[] { new SelectEffectActivation(mage, new[] { new Effect("Aether", "Gain 1 Aether."), new Effect("Charge", "Gain 1 charge.") }) { SourceCardController = card } }));
                    break;
                case Model.Definitions.CardEffect.DestroyCardInHand:
                    if (mage.Hand.NumberOfCards == 0) break;
                    var destroys = mage.Hand.CardControllers.Select(c => (Activation)new DestroyCardActivation(c) { IsOptional = true, SourceCardController = card }).ToList();
                    destroys.Add(new ContinueActivation(ContinueReason.SkipDestroyCard, card) { SourceCardController = card });
                    yield return Run(Choose(destroys));
                    break;
                case Model.Definitions.CardEffect.FocusAnyBreach:
                    var closed = mage.BreachControllers.Where(b => !b.IsOpen).ToList();
                    if (closed.Any()) yield return Run(Choose(new Activation[] { new SelectBreachActivation(closed, SelectBreachReason.Focus) { SourceCardController = card } }));
                    break;
                case Model.Definitions.CardEffect.ReturnFromDiscard:
                    if (mage.Discard.NumberOfCards > 0)
                        yield return Run(Choose(new Activation[] { new SelectCardActivation(mage.Discard.CardControllers, SelectCardReason.ReturnToHand, mage) { SourceCardController = card, IsOptional = true } }));
                    break;
                case Model.Definitions.CardEffect.AllyGainsLife:
                    yield return Run(Choose(new Activation[] { new SelectTurnTakerActivation(mages.Where(m => !m.IsExhausted), SelectTurnTakerReason.Life, 2) { SourceCardController = card } }));
                    break;
                case Model.Definitions.CardEffect.DealDamageToAny:
                    yield return Run(Choose(new Activation[] { new SelectTargetActivation(Enemies(), 1) { SourceCardController = card } }));
                    break;
            }
        }

        internal IEnumerable<DamageTargetController> Enemies()
        {
            return new DamageTargetController[] { NemesisController }.Concat(NemesisController.PlayArea.CardControllers.Cast<NemesisCardController>().Where(c => c.IsMinion))
                .Concat(NemesisController.NemesisSpecificTargets).Where(t => t.IsTargettable).ToList();
        }

        #endregion
    }

    /// <summary>A drawn card, for GetCardsDrawnOnTurn.</summary>
    [Serializable]
    public class DrawJournalEntry : JournalEntry
    {
        public Card Card { get; set; }
    }
}
