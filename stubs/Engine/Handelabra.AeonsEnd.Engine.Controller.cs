// Stand-in for Engine (Handelabra.AeonsEnd.Engine.Controller): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.Engine.Controller
{
    public class AbilityActivation : Activation
    {
        public MageController MageToUseAbility { get; set; }
    }

    public class Activation
    {
        public bool CanBeUsedByView { get; set; }
        public string InstanceIdentifier { get; set; }
        public virtual IEnumerator Proceed() { throw new NotImplementedException(); }
        public bool ViewWillCallProceed { get; set; }
        public CardController SourceCardController { get; set; }
        public bool IsEnabled { get; set; }
        public bool HasViewGivenInfo { get; set; }
        public GameController GameController { get; set; }
        public bool IsOptional { get; set; }
        public ActivationGroup ActivationGroup { get; set; }
        public virtual void ConfigureWithUseActivationJournalEntry(UseActivationJournalEntry replayEntry) { throw new NotImplementedException(); }
    }

    public class ActivationGroup
    {
        public HashSet<Activation> Activations { get; set; }
        public bool IsFinished { get; set; }
    }

    public class AddNemesisSpecificTargetAction : GameAction
    {
        public string TargetIdentifier { get; set; }
    }

    public class AdjustAetherAmountAction : GameAction
    {
        public MageController MageToAdjust { get; set; }
        public bool IsResetting { get; set; }
        public int AdjustmentValue { get; set; }
    }

    public class AdjustBreachFocusOpenCostAction : GameAction
    {
    }

    public class AdjustChargesAction : GameAction
    {
        public bool IsLosing { get; set; }
        public int AdjustmentValue { get; set; }
        public object SourceController { get; set; }
        public MageController MageToAdjust { get; set; }
    }

    public class AdjustDamageAction : GameAction
    {
    }

    public class AdjustNemesisTokensAction : GameAction
    {
        public Nemesis NemesisAdjustingTokens { get; set; }
        public int AdjustmentActual { get; set; }
    }

    public class AdjustPowerTokensAction : GameAction
    {
        public CardController CardWithPower { get; set; }
        public int AdjustmentValue { get; set; }
    }

    public class BaseController
    {
        public string Identifier { get; set; }
    }

    public class BlightLordNemesisController : NemesisController
    {
    }

    public class BreachActivation : Activation
    {
        public LocationController BreachToActivate { get; set; }
        public virtual bool IsValidOpen() { throw new NotImplementedException(); }
        public virtual bool IsValidFocus() { throw new NotImplementedException(); }
        public virtual void GiveInfo(bool p0) { throw new NotImplementedException(); }
    }

    public class BreachController : LocationController
    {
        public bool IsDestroyed { get; set; }
        public int? Rotation { get; set; }
        public bool HasBeenFocusedThisTurn { get; set; }
        public string ShortTitle { get; set; }
        public GameController GameController { get; set; }
        public bool IsOpen { get; set; }
        public int? OpenCost { get; set; }
        public int? FocusCost { get; set; }
        public int? AdjustDamage { get; set; }
        public IEnumerable<BreachController> AdjacentBreaches { get; set; }
        public int Number { get; set; }
    }

    public class BulkMoveCardsAction : GameAction
    {
        public LocationController ToLocationController { get; set; }
        public LocationController FromLocationController { get; set; }
        public IEnumerable<CardController> CardsBeingMoved { get; set; }
        public object SourceController { get; set; }
    }

    public class CancelAction : GameAction
    {
    }

    public class CarapaceQueenNemesisController : NemesisController
    {
        public int SwarmLevel { get; set; }
    }

    public class CardController : DamageTargetController
    {
        public virtual NemesisCard ToNemesisCard() { throw new NotImplementedException(); }
        public string Title { get; set; }
        public string FlavorQuoteBody { get; set; }
        public string FlavorBody { get; set; }
        public LocationController OwnerLocationController { get; set; }
        public TurnTakerController OwnerTurnTakerController { get; set; }
        public IEnumerable<string> ShortEffectBody { get; set; }
        public IEnumerable<string> EffectBody { get; set; }
        public virtual PlayerCard ToPlayerCard() { throw new NotImplementedException(); }
        public bool KnownExistence { get; set; }
        public bool KnownOrdering { get; set; }
        public virtual void SetKnownOrdering(bool p0) { throw new NotImplementedException(); }
        public virtual void SetKnownExistence(bool p0) { throw new NotImplementedException(); }
        public bool IsPlayerCard { get; set; }
        public bool IsTurnOrderCard { get; set; }
        public CardType CardType { get; set; }
        public PlayerCard Card { get; set; }
        public LocationController OwnerDeck { get; set; }
        public IEnumerable<LocationController> OwnerLocationControllers { get; set; }
        public string FlavorQuoteSpeaker { get; set; }
        public int? Durability { get; set; }
        public int Cost { get; set; }
        public bool DelayedTargeting { get; set; }
    }

    public class CastSpellAction : GameAction
    {
        public CardController SpellBeingCast { get; set; }
        public DamageTargetController DamageTarget { get; set; }
    }

    public class CastSpellActivation : Activation
    {
        public bool DelayedTargeting { get; set; }
        public virtual bool IsTargetAllowed(DamageTargetController target) { throw new NotImplementedException(); }
        public CardController SpellToCast { get; set; }
        public virtual int? GetDamageAmountPreview(DamageTargetController target, bool p1) { throw new NotImplementedException(); }
        public bool UsesDelayedTargeting { get; set; }
        public virtual void GiveInfo(DamageTargetController target) { throw new NotImplementedException(); }
    }

    public class ChangeStateAction : GameAction
    {
        public StateController FromStateController { get; set; }
        public StateController ToStateController { get; set; }
    }

    public class ContinueActivation : Activation
    {
        public object SourceController { get; set; }
        public ContinueReason ContinueReason { get; set; }
    }

    public class CrookedMaskNemesisController : NemesisController
    {
    }

    public class DamageTargetController : BaseController
    {
        public int? MaxLife { get; set; }
        public bool IsNemesisSpecificTarget { get; set; }
        public int? Life { get; set; }
        public bool IsNemesis { get; set; }
        public bool IsMage { get; set; }
        public bool IsTargettable { get; set; }
        public GameController GameController { get; set; }
        public bool IsGravehold { get; set; }
        public bool IsNemesisCard { get; set; }
    }

    public class DealDamageAction : GameAction
    {
        public object SourceController { get; set; }
        public int Amount { get; set; }
        public DealDamageAction OriginalDamageAction { get; set; }
        public DamageTargetController DamageSource { get; set; }
        public DamageTargetController DamageTarget { get; set; }
        public bool IsSuccessful { get; set; }
    }

    public class DestroyBreachAction : GameAction
    {
        public LocationController BreachToDestroy { get; set; }
    }

    public class DestroyCardAction : GameAction
    {
        public CardController CardBeingDestroyed { get; set; }
        public bool WasCardDestroyed { get; set; }
    }

    public class DestroyCardActivation : Activation
    {
        public CardController CardToDestroy { get; set; }
    }

    public class DiscardCardAction : GameAction
    {
    }

    public class DiscardPlayerCardActivation : Activation
    {
        public CardController PlayerCardToDiscard { get; set; }
    }

    public class DiscardPowerCardActivation : Activation
    {
        public CardController PowerCardWithEffect { get; set; }
    }

    public class DrawCardsAction : GameAction
    {
    }

    public class Effect : BaseController
    {
        public string Description { get; set; }
    }

    public class ExhaustMageAction : GameAction
    {
        public MageController MageToExhaust { get; set; }
    }

    public class FocusBreachAction : GameAction
    {
        public BreachController BreachBeingFocused { get; set; }
    }

    public class GainCardAction : GameAction
    {
        public Card CardToGain { get; set; }
    }

    public class GainChargeActivation : Activation
    {
        public MageController MageToCharge { get; set; }
        public bool RequireAether { get; set; }
    }

    public class GainLifeAction : GameAction
    {
        public int AmountActual { get; set; }
        public DamageTargetController LifeGainer { get; set; }
    }

    public class GameAction
    {
        public GameController GameController { get; set; }
        public CardController SourceCardController { get; set; }
    }

    public class GameController
    {
        public Game Game { get; set; }
        public DamageTargetController GraveholdController { get; set; }
        public GameController(Game p0) { }
        public NemesisController NemesisController { get; set; }
        public virtual IEnumerable<LocationController> GetSupplyPiles() { throw new NotImplementedException(); }
        public int NumberOfMages { get; set; }
        public IEnumerable<MageController> MageControllers { get; set; }
        public EndingResult GameOverEndingResult { get; set; }
        public bool IsGameOver { get; set; }
        public bool IsSoloMode { get; set; }
        public Journal Journal { get; set; }
        public int TurnIndex { get; set; }
        public virtual TurnTakerController GetTurnTakerForTurnIndex(int turnIndex) { throw new NotImplementedException(); }
        public virtual int GetNumberOfSpellsCastOnTurn(int turnIndex) { throw new NotImplementedException(); }
        public virtual List<Card> GetCardsDrawnOnTurn(int currentTurnIndex) { throw new NotImplementedException(); }
        public virtual int? GetLastTurnForTurnTaker(TurnTakerController turnTaker) { throw new NotImplementedException(); }
        public MageController MageController { get; set; }
        public virtual CardController FindCardController(string identifier) { throw new NotImplementedException(); }
        public virtual TurnTakerController FindMageController(string identifier) { throw new NotImplementedException(); }
        public StateController StateController { get; set; }
        public bool AllowIntraStateSaving { get; set; }
        public LocationController SupplyArea { get; set; }
        public LocationController OutOfGame { get; set; }
        public virtual IEnumerator StartGame(bool continuingGame) { throw new NotImplementedException(); }
        public bool HasRunCurrentState { get; set; }
        public virtual IEnumerator RunCurrentState(bool continuingGame) { throw new NotImplementedException(); }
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
        public bool ActivationUnsafeMode { get; set; }
        public bool IsReadyToEnterNextState { get; set; }
        public virtual IEnumerator EnterNextState() { throw new NotImplementedException(); }
        public IEnumerable<Activation> Activations { get; set; }
        public virtual IEnumerator DoAction(GameAction healAction, bool p1) { throw new NotImplementedException(); }
        public LocationController TurnOrderDeck { get; set; }
        public LocationController TurnOrderDiscard { get; set; }
        public virtual TurnTakerController FindTurnTakerController(Func<TurnTakerController, bool> p0) { throw new NotImplementedException(); }
        public Dictionary<string, CardController> CardControllers { get; set; }
        public virtual GameAction GameOver(object p0, EndingResult victoryAeons) { throw new NotImplementedException(); }
        public virtual GameAction GainLife(MageController mageController, MageController mageController2, int p2) { throw new NotImplementedException(); }
        public virtual bool DidMageFullyChargeAbilityThisTurn(MageController mageUsingAbility) { throw new NotImplementedException(); }
        public virtual int GetAmountOfDamagePreventedThisTurn() { throw new NotImplementedException(); }
        public virtual IEnumerable<CardController> FindCardControllers(Func<CardController, bool> p0) { throw new NotImplementedException(); }
        public IEnumerable<BreachController> BreachControllers { get; set; }
    }

    public class GameOverAction : GameAction
    {
        public EndingResult EndingResult { get; set; }
    }

    public class IncreaseSpellDamageAction : GameAction
    {
        public CardController SpellToIncrease { get; set; }
    }

    public class LocationController : BaseController
    {
        public bool IsDeck { get; set; }
        public bool IsHand { get; set; }
        public bool IsDiscard { get; set; }
        public TurnTakerController OwnerTurnTakerController { get; set; }
        public bool IsRevealArea { get; set; }
        public bool IsSupplyPile { get; set; }
        public IEnumerable<CardController> CardControllers { get; set; }
        public TurnTakerController OriginalOwnerTurnTakerController { get; set; }
        public Location Location { get; set; }
        public CardController TopCard { get; set; }
        public bool IsBreach { get; set; }
        public bool IsPlayArea { get; set; }
        public MageController OwnerMageController { get; set; }
        public IEnumerable<LocationController> SubLocationControllers { get; set; }
        public int NumberOfSubLocations { get; set; }
        public int NumberOfCards { get; set; }
        public bool OverrideShowCardsFaceUp { get; set; }
        public string Title { get; set; }
        public bool AllowViewingAllCards { get; set; }
        public LocationType LocationType { get; set; }
    }

    public class MageController : TurnTakerController
    {
        public IEnumerable<BreachController> BreachControllers { get; set; }
        public bool CanGainCharges { get; set; }
        public bool IsExhausted { get; set; }
        public string Subtitle { get; set; }
        public LocationController Hand { get; set; }
        public IEnumerable<BreachController> OrderedBreachControllers { get; set; }
        public LocationController MageSpecificLocation { get; set; }
        public IEnumerable<string> AdditionalRulesBody { get; set; }
        public int AetherUnrestricted { get; set; }
        public int AetherForGems { get; set; }
        public int AetherForSpells { get; set; }
        public int AetherForVortex { get; set; }
        public bool CanGainLife { get; set; }
        public int AbilityRequiredCharges { get; set; }
        public int Charges { get; set; }
        public string AbilityTitle { get; set; }
        public AbilityTiming AbilityTiming { get; set; }
        public IEnumerable<string> AbilityBody { get; set; }
        public string AbilityFootnote { get; set; }
        public int AetherForCharges { get; set; }
        public int AetherTotal { get; set; }
        public int NumberOfPreppedSpells { get; set; }
    }

    public class MoveCardAction : GameAction
    {
        public CardController CardBeingMoved { get; set; }
        public LocationController FromLocationController { get; set; }
        public LocationController ToLocationController { get; set; }
        public object SourceController { get; set; }
        public IEnumerable<Location> AdditionalDestinations { get; set; }
        public int Index { get; set; }
    }

    public class NemesisCardController : CardController
    {
        public bool IsMinion { get; set; }
        public NemesisCardType NemesisCardType { get; set; }
        public Nemesis OwnerNemesis { get; set; }
        public string NemesisIdentifier { get; set; }
        public int Tier { get; set; }
        public int? InitialPowerCount { get; set; }
        public NemesisCardController(GameController gc, NemesisCard card) { }
        public int? PowerCount { get; set; }
        public bool IsCorruption { get; set; }
        public IEnumerable<string> ShortToDiscardEffectBody { get; set; }
        public IEnumerable<string> ToDiscardEffectBody { get; set; }
        public IEnumerable<string> ShortImmediatelyEffectBody { get; set; }
        public IEnumerable<string> ImmediatelyEffectBody { get; set; }
        public IEnumerable<string> ShortPowerEffectBody { get; set; }
        public IEnumerable<string> PowerEffectBody { get; set; }
        public IEnumerable<string> ShortPersistentEffectBody { get; set; }
        public IEnumerable<string> PersistentEffectBody { get; set; }
    }

    public class NemesisController : TurnTakerController
    {
        public int Tokens { get; set; }
        public LocationController NemesisSpecificDeck { get; set; }
        public IEnumerable<string> UnleashBody { get; set; }
        public IEnumerable<string> IncreasedDifficultyBody { get; set; }
        public string IncreasedDifficultyContext { get; set; }
        public IEnumerable<string> AdditionalRulesBody { get; set; }
        public int DifficultyLevel { get; set; }
        public IEnumerable<string> SetupBody { get; set; }
        public LocationController NemesisSpecificDiscard { get; set; }
        public string NemesisTokenTitle { get; set; }
        public List<DamageTargetController> NemesisSpecificTargets { get; set; }
        public string NemesisSpecificBoardTitle { get; set; }
        public IEnumerable<string> NemesisSpecificBoardBody { get; set; }
    }

    public class NemesisUniqueAction : GameAction
    {
    }

    public class OpenBreachAction : GameAction
    {
        public BreachController BreachBeingOpened { get; set; }
    }

    public class PlayCardAction : GameAction
    {
        public CardController CardBeingPlayed { get; set; }
    }

    public class PlayCardActivation : Activation
    {
        public PlayerCardController PlayerCardToPlay { get; set; }
    }

    public class PlayerCardController : CardController
    {
        public PlayerCardController(object p0, PlayerCard card) { }
        public PlayerCardType PlayerCardType { get; set; }
        public bool IsVortexCard { get; set; }
        public IEnumerable<string> ShortCastEffectBody { get; set; }
        public IEnumerable<string> CastEffectBody { get; set; }
        public PlayerCard PlayerCard { get; set; }
        public int BaseDurability { get; set; }
        public PlayerCardController() { }
        public bool IsGem { get; set; }
        public bool IsSpell { get; set; }
        public bool IsRelic { get; set; }
    }

    public class PrepSpellAction : GameAction
    {
    }

    public class PrepSpellActivation : Activation
    {
        public SpellPlayerCardController SpellToPrep { get; set; }
        public virtual bool IsValidBreachPlacement(BreachController p0) { throw new NotImplementedException(); }
        public virtual void GiveInfo(BreachController[] p0) { throw new NotImplementedException(); }
    }

    public class ReduceDurabilityAction : GameAction
    {
        public int NewDurabilityValue { get; set; }
        public CardController CardToReduce { get; set; }
    }

    public class RemoveNemesisSpecificTargetAction : GameAction
    {
        public Card NemesisSpecificTarget { get; set; }
    }

    public class ResolveEffectAction : GameAction
    {
    }

    public class RevealCardsAction : GameAction
    {
        public IEnumerable<CardController> CardsBeingRevealed { get; set; }
        public bool HasFollowUpAction { get; set; }
    }

    public class SelectBreachActivation : Activation
    {
        public IEnumerable<LocationController> BreachChoices { get; set; }
        public bool IsExclusive { get; set; }
        public virtual void GiveInfo(BreachController p0) { throw new NotImplementedException(); }
        public SelectBreachReason SelectBreachReason { get; set; }
    }

    public class SelectCardActivation : Activation
    {
        public IEnumerable<CardController> CardChoices { get; set; }
        public int Amount { get; set; }
        public SelectCardReason SelectCardReason { get; set; }
        public virtual void GiveInfo(CardController p0) { throw new NotImplementedException(); }
    }

    public class SelectEffectActivation : Activation
    {
        public IEnumerable<Effect> EffectChoices { get; set; }
        public IEnumerable<CardController> AssociatedCards { get; set; }
        public TurnTakerController SourceController { get; set; }
        public virtual void GiveInfo(Effect p0) { throw new NotImplementedException(); }
    }

    public class SelectTargetActivation : Activation
    {
        public int DamageAmount { get; set; }
        public IEnumerable<DamageTargetController> TargetChoices { get; set; }
        public virtual int? GetDamageAmountPreview(DamageTargetController target, bool p1) { throw new NotImplementedException(); }
        public virtual void GiveInfo(DamageTargetController p0) { throw new NotImplementedException(); }
    }

    public class SelectTurnTakerActivation : Activation
    {
        public int? Amount { get; set; }
        public SelectTurnTakerReason SelectTurnTakerReason { get; set; }
        public IEnumerable<TurnTakerController> TurnTakerChoices { get; set; }
        public virtual void GiveInfo(TurnTakerController p0) { throw new NotImplementedException(); }
    }

    public class SelectionActivation<T> : Activation
    {
        public virtual void GiveInfo(T p0) { throw new NotImplementedException(); }
    }

    public class SetMaxLifeAction : GameAction
    {
        public DamageTargetController Target { get; set; }
        public bool AdjustCurrentLife { get; set; }
        public int LifeValue { get; set; }
    }

    public class ShuffleCardsAction : GameAction
    {
        public LocationController LocationWithCardsBeingShuffled { get; set; }
    }

    public class SpellPlayerCardController : PlayerCardController
    {
        public LocationController OwnerBreachController { get; set; }
        public int NumberOfBreachesRequired { get; set; }
    }

    public class SpendChargesActivation : Activation
    {
        public MageController MageToCharge { get; set; }
    }

    public class StateController
    {
        public TurnTakerController OwnerTurnTakerController { get; set; }
        public virtual string ToShortString() { throw new NotImplementedException(); }
        public GameController GameController { get; set; }
        public StateType StateType { get; set; }
        public State State { get; set; }
        public string Title { get; set; }
        public MageController OwnerMageController { get; set; }
        public bool IsStartOfTurn { get; set; }
        public bool IsEndOfTurn { get; set; }
    }

    public class SupplyPileActivation : Activation
    {
        public IEnumerable<LocationController> DestinationChoices { get; set; }
        public string Identifier { get; set; }
        public LocationController SupplyPile { get; set; }
        public CardController PlayerCardToGain { get; set; }
        public virtual void GiveInfo(LocationController locationController) { throw new NotImplementedException(); }
        public MageController MageToGainCard { get; set; }
    }

    public class TurnOrderCardController : CardController
    {
        public TurnTakerController AssociatedTurnTakerController { get; set; }
        public TurnOrderCard TurnOrderCard { get; set; }
    }

    public class TurnTakerController : DamageTargetController
    {
        public virtual Mage ToMage() { throw new NotImplementedException(); }
        public string Title { get; set; }
        public LocationController Deck { get; set; }
        public LocationController Discard { get; set; }
        public LocationController PlayArea { get; set; }
        public IEnumerable<string> StoryBody { get; set; }
        public TurnTaker TurnTaker { get; set; }
    }

    public class UnleashAction : GameAction
    {
    }

    public class UseAbilityAction : GameAction
    {
        public MageController MageUsingAbility { get; set; }
    }

    public class VortexBreachController : BreachController
    {
    }

    public class WaywardOneNemesisController : NemesisController
    {
        public int Alignment { get; set; }
        public virtual bool IsSpellAligned(CardController spellBeingCast, DamageTargetController damageTarget) { throw new NotImplementedException(); }
    }

    public class WhilePreppedActivation : Activation
    {
        public CardController SpellWithEffect { get; set; }
    }
}
