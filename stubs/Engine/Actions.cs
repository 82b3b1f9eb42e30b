// Stand-in for the rules engine's game actions (Handelabra.AeonsEnd.Engine.Controller): each change of the game, which
// GameController.DoAction shows the view before and after it performs it on the model.
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.Engine.Controller
{
    public class GameAction
    {
        public GameController GameController { get; set; }
        public CardController SourceCardController { get; set; }
        public object SourceController { get; set; }
        /// <summary>A CancelAction stopped it before it happened.</summary>
        public bool IsCancelled { get; internal set; }

        /// <summary>Changes the model.</summary>
        internal virtual void Perform() { }

        /// <summary>What follows from it (a minion defeated, a mage exhausted).</summary>
        internal virtual IEnumerable<GameAction> FollowUps() { return new GameAction[0]; }

        internal void Record(JournalEntry entry)
        {
            entry.TurnIndex = GameController.TurnIndex;
            GameController.Journal.Add(entry);
        }

        public override string ToString() { return GetType().Name; }
    }

    public class MoveCardAction : GameAction
    {
        public MoveCardAction(CardController card, LocationController to, bool toBottom = false)
        {
            CardBeingMoved = card;
            FromLocationController = card.OwnerLocationController;
            ToLocationController = to;
            Index = toBottom ? to.NumberOfCards : 0;
        }

        public CardController CardBeingMoved { get; private set; }
        public LocationController FromLocationController { get; private set; }
        public LocationController ToLocationController { get; private set; }
        public IEnumerable<Location> AdditionalDestinations { get; set; }
        public int Index { get; private set; }
        internal override void Perform() { ToLocationController.Location.InsertCard(CardBeingMoved.CardModel, Index); }
    }

    public class BulkMoveCardsAction : GameAction
    {
        public BulkMoveCardsAction(IEnumerable<CardController> cards, LocationController from, LocationController to)
        {
            CardsBeingMoved = cards.ToList();
            FromLocationController = from;
            ToLocationController = to;
        }

        public IEnumerable<CardController> CardsBeingMoved { get; private set; }
        public LocationController FromLocationController { get; private set; }
        public LocationController ToLocationController { get; private set; }
        internal override void Perform() { foreach (var c in CardsBeingMoved) ToLocationController.Location.AddCard(c.CardModel); }
    }

    public class ShuffleCardsAction : GameAction
    {
        public ShuffleCardsAction(LocationController location) { LocationWithCardsBeingShuffled = location; }
        public LocationController LocationWithCardsBeingShuffled { get; private set; }
        internal override void Perform() { LocationWithCardsBeingShuffled.Location.Shuffle(GameController.Game.Random); }
    }

    public class DrawCardsAction : GameAction
    {
        public DrawCardsAction(MageController mage, int count) { MageDrawing = mage; NumberOfCards = count; }
        public MageController MageDrawing { get; private set; }
        public int NumberOfCards { get; private set; }
        public IEnumerable<CardController> CardsDrawn { get; private set; } = new CardController[0];

        internal override void Perform()
        {
            var drawn = MageDrawing.Mage.Deck.Cards.Take(NumberOfCards).ToList();
            foreach (var card in drawn) Record(new DrawJournalEntry { Card = card });
            CardsDrawn = drawn.Select(GameController.ControllerFor).ToList();
        }

        // Each card moves from the deck to the hand in a move of its own, which the view animates.
        internal override IEnumerable<GameAction> FollowUps()
        {
            return CardsDrawn.Select(c => new MoveCardAction(c, MageDrawing.Hand, true) { SourceController = this }).ToList();
        }
    }

    public class DiscardCardAction : GameAction
    {
        public DiscardCardAction(CardController card) { CardToDiscard = card; }
        public CardController CardToDiscard { get; private set; }
        // The card moves to the discard pile in a move of its own, which the view animates.
        internal override IEnumerable<GameAction> FollowUps() { yield return new MoveCardAction(CardToDiscard, CardToDiscard.OwnerTurnTakerController.Discard) { SourceController = this }; }
    }

    public class PlayCardAction : GameAction
    {
        public PlayCardAction(CardController card) { CardBeingPlayed = card; }
        public CardController CardBeingPlayed { get; private set; }
        // A mage's card moves to the play area in a move of its own, which the view animates from the hand.
        internal override void Perform() { if (!(CardBeingPlayed is PlayerCardController)) CardBeingPlayed.OwnerTurnTakerController.PlayArea.Location.AddCard(CardBeingPlayed.CardModel); }
        internal override IEnumerable<GameAction> FollowUps()
        {
            if (CardBeingPlayed is PlayerCardController) yield return new MoveCardAction(CardBeingPlayed, CardBeingPlayed.OwnerTurnTakerController.PlayArea) { SourceController = this, SourceCardController = CardBeingPlayed };
        }
    }

    public class PrepSpellAction : GameAction
    {
        public PrepSpellAction(SpellPlayerCardController spell, BreachController breach) { SpellBeingPrepped = spell; Breach = breach; }
        public SpellPlayerCardController SpellBeingPrepped { get; private set; }
        public BreachController Breach { get; private set; }
        // The spell moves to the breach in a move of its own, which the view animates from the hand.
        internal override IEnumerable<GameAction> FollowUps() { yield return new MoveCardAction(SpellBeingPrepped, Breach) { SourceController = this, SourceCardController = SpellBeingPrepped }; }
    }

    public class CastSpellAction : GameAction
    {
        public CastSpellAction(CardController spell, DamageTargetController target) { SpellBeingCast = spell; DamageTarget = target; }
        public CardController SpellBeingCast { get; private set; }
        public DamageTargetController DamageTarget { get; private set; }
        internal override void Perform() { Record(new CastSpellJournalEntry { SpellCast = SpellBeingCast.ToPlayerCard() }); }
    }

    public class DealDamageAction : GameAction
    {
        public DealDamageAction(object source, DamageTargetController target, int amount)
        {
            SourceController = source;
            DamageSource = source as DamageTargetController ?? (source as CardController)?.OwnerTurnTakerController;
            DamageTarget = target;
            Amount = amount;
        }

        public DamageTargetController DamageSource { get; private set; }
        public DamageTargetController DamageTarget { get; private set; }
        public int Amount { get; internal set; }
        public DealDamageAction OriginalDamageAction { get; set; }
        public bool IsSuccessful { get; private set; }

        internal override void Perform()
        {
            if (DamageTarget is MageController exhausted && exhausted.IsExhausted) return;
            int before = DamageTarget.Life ?? 0;
            DamageTarget.SetLife(before - Amount);
            IsSuccessful = Amount > 0 && before > 0;
            var turnTaker = (DamageTarget as TurnTakerController)?.TurnTaker
                ?? (DamageTarget is GraveholdController g ? g.Gravehold : (TurnTaker)GameController.Game.Nemesis);
            Record(new DealDamageJournalEntry { DamageTarget = turnTaker, DamageAmount = before - (DamageTarget.Life ?? 0) });
        }

        // A defeated minion is discarded; a mage at no life is exhausted; damage to an exhausted mage falls on Gravehold twice over.
        internal override IEnumerable<GameAction> FollowUps()
        {
            if (DamageTarget is NemesisCardController minion && minion.IsMinion && minion.Life <= 0 && minion.IsInPlay)
                yield return new MoveCardAction(minion, GameController.NemesisController.Discard) { SourceController = this };
            if (DamageTarget.IsNemesisSpecificTarget && DamageTarget.Life <= 0)
                yield return new RemoveNemesisSpecificTargetAction(DamageTarget) { SourceController = this };
            if (DamageTarget is MageController mage)
            {
                if (mage.IsExhausted) yield return new DealDamageAction(SourceController, GameController.GraveholdController, Amount * 2) { OriginalDamageAction = this };
                else if (mage.Life <= 0) yield return new ExhaustMageAction(mage);
            }
        }
    }

    public class GainLifeAction : GameAction
    {
        public GainLifeAction(DamageTargetController target, int amount) { LifeGainer = target; Amount = amount; }
        public DamageTargetController LifeGainer { get; private set; }
        public int Amount { get; private set; }
        public int AmountActual { get; private set; }

        internal override void Perform()
        {
            int before = LifeGainer.Life ?? 0;
            LifeGainer.SetLife(before + Amount);
            AmountActual = (LifeGainer.Life ?? 0) - before;
        }
    }

    public class SetMaxLifeAction : GameAction
    {
        public DamageTargetController Target { get; set; }
        /// <summary>The current life moves by as much as the max life does.</summary>
        public bool AdjustCurrentLife { get; set; }
        public int LifeValue { get; set; }

        internal override void Perform()
        {
            if (!(Target is TurnTakerController turnTaker)) return;
            int change = LifeValue - turnTaker.TurnTaker.MaxLife;
            turnTaker.TurnTaker.SetMaxLife(LifeValue);
            if (AdjustCurrentLife) turnTaker.TurnTaker.SetLife(turnTaker.TurnTaker.Life + change);
        }
    }

    public class AdjustAetherAmountAction : GameAction
    {
        public AdjustAetherAmountAction(MageController mage, int amount) { MageToAdjust = mage; AdjustmentValue = amount; }
        public MageController MageToAdjust { get; private set; }
        public int AdjustmentValue { get; private set; }
        public bool IsResetting { get; set; }

        internal override void Perform()
        {
            MageToAdjust.Mage.AddAether(AdjustmentValue);
            Record(new AdjustAetherJournalEntry { AdjustmentValue = AdjustmentValue, WasReset = IsResetting });
        }
    }

    public class AdjustChargesAction : GameAction
    {
        public AdjustChargesAction(MageController mage, int amount) { MageToAdjust = mage; AdjustmentValue = amount; }
        public MageController MageToAdjust { get; private set; }
        public int AdjustmentValue { get; private set; }
        public bool IsLosing { get { return AdjustmentValue < 0; } }

        internal override void Perform()
        {
            MageToAdjust.Mage.SetCharges(MageToAdjust.Charges + AdjustmentValue);
            Record(new AdjustChargesJournalEntry { AdjustmentValue = AdjustmentValue, WereLost = IsLosing });
        }
    }

    public class AdjustPowerTokensAction : GameAction
    {
        public AdjustPowerTokensAction(NemesisCardController card, int amount) { CardWithPower = card; AdjustmentValue = amount; }
        public NemesisCardController CardWithPower { get; private set; }
        public int AdjustmentValue { get; private set; }
        internal override void Perform() { CardWithPower.NemesisCard.SetPowerCount(CardWithPower.NemesisCard.PowerCount + AdjustmentValue); }
    }

    public class AdjustNemesisTokensAction : GameAction
    {
        public AdjustNemesisTokensAction(int amount) { AdjustmentValue = amount; }
        public int AdjustmentValue { get; private set; }
        public int AdjustmentActual { get; private set; }
        public Nemesis NemesisAdjustingTokens { get { return GameController.Game.Nemesis; } }

        internal override void Perform()
        {
            int before = NemesisAdjustingTokens.Tokens;
            NemesisAdjustingTokens.AdjustTokens(AdjustmentValue);
            AdjustmentActual = NemesisAdjustingTokens.Tokens - before;
        }
    }

    public class GainCardAction : GameAction
    {
        public GainCardAction(CardController card, MageController mage, LocationController destination) { CardController = card; MageGainingCard = mage; Destination = destination; }
        public CardController CardController { get; private set; }
        public Card CardToGain { get { return CardController.CardModel; } }
        public MageController MageGainingCard { get; private set; }
        public LocationController Destination { get; private set; }

        internal override void Perform()
        {
            CardToGain.Owner = MageGainingCard.Mage;
            Record(new GainCardJournalEntry { CardGained = CardController.ToPlayerCard() });
        }

        // The card moves from the supply to its destination in a move of its own, which the view animates.
        internal override IEnumerable<GameAction> FollowUps() { yield return new MoveCardAction(CardController, Destination) { SourceController = this }; }
    }

    public class FocusBreachAction : GameAction
    {
        public FocusBreachAction(BreachController breach) { BreachBeingFocused = breach; }
        public BreachController BreachBeingFocused { get; private set; }

        internal override void Perform()
        {
            BreachBeingFocused.Breach.Rotation++;
            BreachBeingFocused.Breach.HasBeenFocusedThisTurn = true;
        }

        internal override IEnumerable<GameAction> FollowUps()
        {
            if (BreachBeingFocused.Breach.Rotation >= 3) yield return new OpenBreachAction(BreachBeingFocused);
        }
    }

    public class OpenBreachAction : GameAction
    {
        public OpenBreachAction(BreachController breach) { BreachBeingOpened = breach; }
        public BreachController BreachBeingOpened { get; private set; }
        internal override void Perform() { BreachBeingOpened.Breach.IsOpen = true; }
    }

    public class DestroyBreachAction : GameAction
    {
        public DestroyBreachAction(BreachController breach) { BreachToDestroy = breach; }
        public LocationController BreachToDestroy { get; private set; }
        internal override void Perform() { ((BreachController)BreachToDestroy).Breach.IsDestroyed = true; }
    }

    public class DestroyCardAction : GameAction
    {
        public DestroyCardAction(CardController card) { CardBeingDestroyed = card; }
        public CardController CardBeingDestroyed { get; private set; }
        public bool WasCardDestroyed { get; private set; }

        internal override void Perform()
        {
            GameController.Game.OutOfGame.AddCard(CardBeingDestroyed.CardModel);
            WasCardDestroyed = true;
        }
    }

    public class ReduceDurabilityAction : GameAction
    {
        public CardController CardToReduce { get; set; }
        public int NewDurabilityValue { get; set; }
        internal override void Perform() { CardToReduce.ToPlayerCard()?.SetDurability(Math.Max(0, NewDurabilityValue)); }
    }

    public class ChangeStateAction : GameAction
    {
        internal ChangeStateAction(StateController from, State to) { FromStateController = from; ToState = to; }
        private State ToState { get; set; }
        public StateController FromStateController { get; private set; }
        public StateController ToStateController { get { return GameController.Game.State == ToState ? GameController.StateController : null; } }
        internal override void Perform() { GameController.Game.State = ToState; }
    }

    public class ExhaustMageAction : GameAction
    {
        public ExhaustMageAction(MageController mage) { MageToExhaust = mage; }
        public MageController MageToExhaust { get; private set; }
        internal override void Perform() { MageToExhaust.Mage.IsExhausted = true; }
    }

    public class UseAbilityAction : GameAction
    {
        public UseAbilityAction(MageController mage) { MageUsingAbility = mage; }
        public MageController MageUsingAbility { get; private set; }

        internal override void Perform()
        {
            bool chargedThisTurn = GameController.Journal.FindAdjustChargesJournalEntries(e => e.TurnIndex == GameController.TurnIndex && !e.WereLost).Any();
            MageUsingAbility.Mage.SetCharges(0);
            Record(new UseAbilityJournalEntry { MageIdentifier = MageUsingAbility.Identifier, WasFullyChargedThisTurn = chargedThisTurn });
        }
    }

    public class GameOverAction : GameAction
    {
        public EndingResult EndingResult { get; set; }

        internal override void Perform()
        {
            GameController.Game.IsGameOver = true;
            GameController.Game.EndingResult = EndingResult;
            GameController.EndGame();
        }
    }

    /// <summary>A nemesis card's effect is about to resolve.</summary>
    public class ResolveEffectAction : GameAction
    {
    }

    public class RevealCardsAction : GameAction
    {
        public RevealCardsAction(IEnumerable<CardController> cards) { CardsBeingRevealed = cards.ToList(); }
        public IEnumerable<CardController> CardsBeingRevealed { get; private set; }
        public bool HasFollowUpAction { get { return true; } }
        internal override void Perform() { foreach (var c in CardsBeingRevealed) c.SetKnownExistence(true); }
    }

    /// <summary>Stops another action before it happens (GameController.DoAction skips a cancelled action).</summary>
    public class CancelAction : GameAction
    {
        public GameAction ActionToCancel { get; set; }
        internal override void Perform() { ActionToCancel.IsCancelled = true; }
    }

    /// <summary>Changes the amount of damage about to be dealt.</summary>
    public class AdjustDamageAction : GameAction
    {
        public AdjustDamageAction(DealDamageAction damage, int amount) { DamageToAdjust = damage; AdjustmentValue = amount; }
        public DealDamageAction DamageToAdjust { get; private set; }
        public int AdjustmentValue { get; private set; }
        internal override void Perform() { DamageToAdjust.Amount = Math.Max(0, DamageToAdjust.Amount + AdjustmentValue); }
    }

    /// <summary>Changes what focusing and opening every breach costs.</summary>
    public class AdjustBreachFocusOpenCostAction : GameAction
    {
        public AdjustBreachFocusOpenCostAction(int amount) { AdjustmentValue = amount; }
        public int AdjustmentValue { get; private set; }
        internal override void Perform() { foreach (var mage in GameController.Game.Mages) foreach (var breach in mage.Breaches) breach.CostAdjustment += AdjustmentValue; }
    }

    /// <summary>The spell being cast deals one more damage.</summary>
    public class IncreaseSpellDamageAction : GameAction
    {
        public IncreaseSpellDamageAction(CardController spell, DealDamageAction damage) { SpellToIncrease = spell; Damage = damage; }
        public CardController SpellToIncrease { get; set; }
        public DealDamageAction Damage { get; private set; }

        internal override void Perform()
        {
            SpellToIncrease.ToPlayerCard().DamageBonus++;
            if (Damage != null) Damage.Amount++;
        }
    }

    /// <summary>The nemesis unleashes: what follows is its own rule (NemesisController.Unleash).</summary>
    public class UnleashAction : GameAction
    {
        internal override IEnumerable<GameAction> FollowUps() { return GameController.NemesisController.Unleash(); }
    }

    /// <summary>A nemesis's own rule resolves (Blight Lord advances its track, Carapace Queen swarms, the Wayward One shifts).</summary>
    public class NemesisUniqueAction : GameAction
    {
    }

    /// <summary>Puts one of the nemesis's own targets (a husk) into play.</summary>
    public class AddNemesisSpecificTargetAction : GameAction
    {
        public AddNemesisSpecificTargetAction(string identifier) { TargetIdentifier = identifier; }
        public string TargetIdentifier { get; set; }
        internal override void Perform() { GameController.Game.Nemesis.Targets.AddCardToBottom(new NemesisSpecificTarget(TargetIdentifier, GameController.Game.Nemesis, 1)); }
    }

    /// <summary>Takes one of the nemesis's own targets out of play.</summary>
    public class RemoveNemesisSpecificTargetAction : GameAction
    {
        public RemoveNemesisSpecificTargetAction(DamageTargetController target) { NemesisSpecificTarget = ((CardController)target).Card; }
        public Card NemesisSpecificTarget { get; set; }
        internal override void Perform() { GameController.Game.OutOfGame.AddCard(NemesisSpecificTarget); }
    }
}
