// Stand-in for the rules engine's controllers (Handelabra.AeonsEnd.Engine.Controller): live views over the saved model that
// the scripts read — turn takers, cards, locations, breaches, states. GameController makes one of each for its game.
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;

namespace Handelabra.AeonsEnd.Engine.Controller
{
    public class BaseController
    {
        public string Identifier { get; protected set; }
        public override string ToString() { return Identifier; }
    }

    /// <summary>An effect a player can choose.</summary>
    public class Effect : BaseController
    {
        public Effect(string identifier, string description) { Identifier = identifier; Description = description; }
        public string Description { get; private set; }
    }

    /// <summary>Anything with life: mages, the nemesis, Gravehold, minions.</summary>
    public class DamageTargetController : BaseController
    {
        public GameController GameController { get; protected set; }
        public virtual int? MaxLife { get { return null; } }
        public virtual int? Life { get { return null; } }
        public bool IsNemesis { get { return this is NemesisController; } }
        public bool IsMage { get { return this is MageController; } }
        public bool IsGravehold { get { return this is GraveholdController; } }
        public bool IsNemesisCard { get { return this is NemesisCardController; } }
        public bool IsNemesisSpecificTarget { get { return GameController?.NemesisController?.NemesisSpecificTargets.Contains(this) == true; } }
        /// <summary>Spells can target the nemesis and its minions while they live.</summary>
        public bool IsTargettable { get { return (IsNemesis || (this as NemesisCardController)?.IsMinion == true && ((CardController)this).IsInPlay || IsNemesisSpecificTarget) && Life > 0; } }
        internal virtual void SetLife(int life) { }
    }

    public class GraveholdController : DamageTargetController
    {
        internal GraveholdController(GameController gc, Gravehold gravehold) { GameController = gc; Gravehold = gravehold; Identifier = gravehold.Identifier; }
        public Gravehold Gravehold { get; private set; }
        public override int? MaxLife { get { return Gravehold.MaxLife; } }
        public override int? Life { get { return Gravehold.Life; } }
        internal override void SetLife(int life) { Gravehold.SetLife(life); }
    }

    public class TurnTakerController : DamageTargetController
    {
        public TurnTaker TurnTaker { get; protected set; }
        public string Title { get { return TurnTaker.Title; } }
        public LocationController Deck { get; protected set; }
        public LocationController Discard { get; protected set; }
        public LocationController PlayArea { get; protected set; }
        public IEnumerable<string> StoryBody { get { return new[] { Title + " stands against the nemesis." }; } }
        public override int? MaxLife { get { return TurnTaker.MaxLife; } }
        public override int? Life { get { return TurnTaker.Life; } }
        public Mage ToMage() { return TurnTaker as Mage; }

        internal void Init(GameController gc, TurnTaker turnTaker)
        {
            GameController = gc;
            TurnTaker = turnTaker;
            Identifier = turnTaker.Identifier;
        }
        internal override void SetLife(int life) { TurnTaker.SetLife(life); }
    }

    public class MageController : TurnTakerController
    {
        internal MageController(GameController gc, Mage mage) { Init(gc, mage); }

        internal void Link()
        {
            Hand = GameController.ControllerFor(Mage.Hand);
            Deck = GameController.ControllerFor(Mage.Deck);
            Discard = GameController.ControllerFor(Mage.Discard);
            PlayArea = GameController.ControllerFor(Mage.PlayArea);
            MageSpecificLocation = GameController.ControllerFor(Mage.MageSpecificLocation);
            BreachControllers = Mage.Breaches.Select(b => (BreachController)GameController.ControllerFor(b)).ToList();
        }

        public Mage Mage { get { return (Mage)TurnTaker; } }
        public string Subtitle { get { return "Breach Mage"; } }
        public LocationController Hand { get; private set; }
        public LocationController MageSpecificLocation { get; private set; }
        public IEnumerable<BreachController> BreachControllers { get; private set; }
        public IEnumerable<BreachController> OrderedBreachControllers { get { return BreachControllers.OrderBy(b => b.Number); } }
        public IEnumerable<string> AdditionalRulesBody { get { return new string[0]; } }
        public bool IsExhausted { get { return Mage.IsExhausted; } }
        public int AetherUnrestricted { get { return Mage.Aether; } }
        public int AetherForGems { get { return 0; } }
        public int AetherForSpells { get { return 0; } }
        public int AetherForVortex { get { return 0; } }
        public int AetherForCharges { get { return 0; } }
        public int AetherTotal { get { return Mage.Aether; } }
        public int Charges { get { return Mage.Charges; } }
        public int AbilityRequiredCharges { get { return Mage.Definition.AbilityRequiredCharges; } }
        public bool CanGainCharges { get { return Charges < AbilityRequiredCharges; } }
        public bool CanGainLife { get { return !IsExhausted && Life < MaxLife; } }
        public int NumberOfPreppedSpells { get { return BreachControllers.Sum(b => b.NumberOfCards); } }
        public string AbilityTitle { get { return "Breach Strike"; } }
        public AbilityTiming AbilityTiming { get { return AbilityTiming.YourPhase; } }
        public IEnumerable<string> AbilityBody { get { return new[] { "Deal " + Mage.Definition.AbilityDamage + " damage to any enemy." }; } }
        public string AbilityFootnote { get { return "Needs " + AbilityRequiredCharges + " charges."; } }
    }

    public class NemesisController : TurnTakerController
    {
        internal NemesisController() { }


        internal void Link()
        {
            Deck = GameController.ControllerFor(Nemesis.Deck);
            Discard = GameController.ControllerFor(Nemesis.Discard);
            PlayArea = GameController.ControllerFor(Nemesis.PlayArea);
            NemesisSpecificDeck = GameController.ControllerFor(Nemesis.NemesisSpecificDeck);
            Targets = GameController.ControllerFor(Nemesis.Targets);
        }

        public Nemesis Nemesis { get { return (Nemesis)TurnTaker; } }
        public int Tokens { get { return Nemesis.Tokens; } }
        public LocationController NemesisSpecificDeck { get; private set; }
        public LocationController NemesisSpecificDiscard { get { return Discard; } }
        public LocationController Targets { get; private set; }
        public List<DamageTargetController> NemesisSpecificTargets { get { return Targets == null ? new List<DamageTargetController>() : Targets.CardControllers.Cast<DamageTargetController>().ToList(); } }
        public int DifficultyLevel { get { return Nemesis.Definition.DifficultyLevel; } }
        public virtual IEnumerable<string> UnleashBody { get { return new[] { "Gravehold suffers 2 damage." }; } }
        public IEnumerable<string> IncreasedDifficultyBody { get { return new string[0]; } }
        public string IncreasedDifficultyContext { get { return null; } }
        public IEnumerable<string> AdditionalRulesBody { get { return new string[0]; } }
        public IEnumerable<string> SetupBody { get { return new[] { "Shuffle the nemesis deck by tier." }; } }
        public string NemesisTokenTitle { get { return "Nemesis Tokens"; } }
        public string NemesisSpecificBoardTitle { get { return Nemesis.Definition.NemesisSpecificDeckTitle; } }
        public IEnumerable<string> NemesisSpecificBoardBody { get { return Nemesis.Definition.NemesisSpecificBoardBody; } }

        /// <summary>What the nemesis does when it unleashes (its own strike says "Unleash").</summary>
        internal virtual IEnumerable<GameAction> Unleash()
        {
            yield return new DealDamageAction(this, GameController.GraveholdController, 2);
        }

        /// <summary>What its own rules do to an action about to happen (cancel it, change its damage).</summary>
        internal virtual IEnumerable<GameAction> Respond(GameAction action) { yield break; }

        /// <summary>The living mage who played last, as the one in front of the players.</summary>
        internal MageController MageWhoPlayedLast
        {
            get { return GameController.MageControllers.Where(m => !m.IsExhausted).OrderByDescending(m => GameController.GetLastTurnForTurnTaker(m) ?? -1).FirstOrDefault(); }
        }
    }

    /// <summary>Rageborne: each unleash it gains a fury token, then Gravehold suffers damage equal to its fury.</summary>
    public class RageborneNemesisController : NemesisController
    {
        public override IEnumerable<string> UnleashBody { get { return new[] { "Rageborne gains 1 fury. Gravehold suffers damage equal to its fury." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            yield return new AdjustNemesisTokensAction(1);
            yield return new DealDamageAction(this, GameController.GraveholdController, Tokens);
        }
    }

    /// <summary>Blight Lord: each unleash moves its token one place on along the tainted track; the place reached has its effect.</summary>
    public class BlightLordNemesisController : NemesisController
    {
        public override IEnumerable<string> UnleashBody { get { return new[] { "Advance the tainted track." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            yield return new NemesisUniqueAction();
            yield return new AdjustNemesisTokensAction(1);
            switch (Tokens)
            {
                case 2:
                    yield return new AdjustBreachFocusOpenCostAction(1);
                    break;
                case 3:
                    var breach = MageWhoPlayedLast?.BreachControllers.Where(b => !b.IsOpen && !b.IsDestroyed && b.NumberOfCards == 0).OrderByDescending(b => b.Number).FirstOrDefault();
                    if (breach != null) yield return new DestroyBreachAction(breach);
                    break;
                case 4:
                    yield return new SetMaxLifeAction { Target = this, LifeValue = 40, AdjustCurrentLife = true };
                    break;
                case 5:
                    yield return new DealDamageAction(this, GameController.GraveholdController, 5);
                    break;
                case 6:
                    yield return GameController.GameOver(this, EndingResult.DefeatDoomGravehold);
                    break;
            }
        }
    }

    /// <summary>Carapace Queen: each unleash she swarms by the number of husks in play; while husks live, damage to her is cancelled.</summary>
    public class CarapaceQueenNemesisController : NemesisController
    {
        public const string Husk = "Husk";

        /// <summary>The band of the swarm the husks in play make: 1 (0-3 husks) to 5 (13 or more).</summary>
        public int SwarmLevel
        {
            get { int n = NemesisSpecificTargets.Count; return n <= 3 ? 1 : n <= 6 ? 2 : n <= 10 ? 3 : n <= 12 ? 4 : 5; }
        }

        public override IEnumerable<string> UnleashBody { get { return new[] { "Swarm." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            yield return new NemesisUniqueAction();
            switch (SwarmLevel)
            {
                case 1:
                case 2:
                    for (int i = 0; i < (SwarmLevel == 1 ? 4 : 2); i++) yield return new AddNemesisSpecificTargetAction(Husk);
                    break;
                case 3:
                    yield return new DealDamageAction(this, GameController.GraveholdController, 5);
                    break;
                case 4:
                    var weakest = GameController.MageControllers.Where(m => !m.IsExhausted).OrderBy(m => m.Life).FirstOrDefault();
                    if (weakest != null) yield return new DealDamageAction(this, weakest, 3);
                    yield return new RemoveNemesisSpecificTargetAction(NemesisSpecificTargets.First());
                    break;
                default:
                    yield return GameController.GameOver(this, EndingResult.DefeatDoomGravehold);
                    break;
            }
        }

        internal override IEnumerable<GameAction> Respond(GameAction action)
        {
            if (action is DealDamageAction damage && damage.DamageTarget == this && NemesisSpecificTargets.Any(t => t.Life > 0))
                yield return new CancelAction { ActionToCancel = damage };
        }
    }

    /// <summary>Crooked Mask: each unleash the mage who played last reveals and discards the top card of their deck, then gains a corruption.</summary>
    public class CrookedMaskNemesisController : NemesisController
    {
        public override IEnumerable<string> UnleashBody { get { return new[] { "The mage who played last reveals and discards the top card of their deck, then gains a corruption." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            var mage = MageWhoPlayedLast;
            if (mage == null) yield break;
            var top = mage.Deck.TopCard;
            if (top != null)
            {
                yield return new BulkMoveCardsAction(new[] { top }, mage.Deck, GameController.RevealArea);
                yield return new RevealCardsAction(new[] { top });
                yield return new BulkMoveCardsAction(new[] { top }, GameController.RevealArea, mage.Discard);
            }
            var corruption = NemesisSpecificDeck.TopCard;
            if (corruption != null) yield return new MoveCardAction(corruption, mage.Discard);
            else yield return new DealDamageAction(this, GameController.GraveholdController, 2);
        }
    }

    /// <summary>Prince of Gluttons: each unleash it gnaws the top card of the cheapest supply pile (2 durability); at none left, it devours it.</summary>
    public class PrinceOfGluttonsNemesisController : NemesisController
    {
        public const int SupplyDurability = 2;

        public override IEnumerable<string> UnleashBody { get { return new[] { "Gnaw the top card of the cheapest supply pile; devour it when its durability is gone." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            var card = GameController.GetSupplyPiles().Where(p => p.NumberOfCards > 0).Select(p => p.TopCard).OrderBy(c => c.Cost).FirstOrDefault() as PlayerCardController;
            if (card == null) yield break;
            int durability = (card.Durability ?? SupplyDurability) - 1;
            yield return new ReduceDurabilityAction { CardToReduce = card, NewDurabilityValue = durability };
            if (durability <= 0) yield return new MoveCardAction(card, NemesisSpecificDeck);
        }
    }

    /// <summary>The Wayward One: its tokens are its position (1-4); each unleash it shifts one place on. A spell cast at it gains
    /// a damage when its cost is aligned with the position (cost mod 4), and loses one when it is not.</summary>
    public class WaywardOneNemesisController : NemesisController
    {
        public int Position { get { return Tokens == 0 ? 1 : Tokens; } }
        public int Alignment { get { return Position % 4; } }
        public bool IsSpellAligned(CardController spellBeingCast, DamageTargetController damageTarget) { return spellBeingCast?.Cost % 4 == Alignment; }

        public override IEnumerable<string> UnleashBody { get { return new[] { "The Wayward One shifts to its next position." }; } }

        internal override IEnumerable<GameAction> Unleash()
        {
            yield return new NemesisUniqueAction();
            yield return new AdjustNemesisTokensAction(Position % 4 + 1 - Tokens);
        }

        internal override IEnumerable<GameAction> Respond(GameAction action)
        {
            if (action is DealDamageAction damage && damage.DamageTarget == this && damage.SourceCardController is SpellPlayerCardController spell && damage.SourceController is CastSpellAction)
            {
                if (IsSpellAligned(spell, this)) yield return new IncreaseSpellDamageAction(spell, damage);
                else if (damage.Amount > 0) yield return new AdjustDamageAction(damage, -1);
            }
        }
    }

    /// <summary>A nemesis's own target (a husk).</summary>
    public class NemesisSpecificTargetController : CardController
    {
        internal NemesisSpecificTargetController(GameController gc, NemesisSpecificTarget target) : base(gc, target) { }
        private NemesisSpecificTarget Target { get { return (NemesisSpecificTarget)CardModel; } }
        public override CardType CardType { get { return CardType.NemesisTarget; } }
        public override int? MaxLife { get { return Target.MaxLife; } }
        public override int? Life { get { return Target.Life; } }
        internal override void SetLife(int life) { Target.SetLife(life); }
    }

    public class LocationController : BaseController
    {
        internal LocationController(GameController gc, Location location)
        {
            GameController = gc;
            Location = location;
            Identifier = location.Identifier;
        }

        public GameController GameController { get; private set; }
        public Location Location { get; private set; }
        public LocationType LocationType { get { return Location.LocationType; } }
        public TurnTakerController OwnerTurnTakerController { get { return Location.Owner == null ? null : GameController.ControllerFor(Location.Owner); } }
        public TurnTakerController OriginalOwnerTurnTakerController { get { return OwnerTurnTakerController; } }
        public MageController OwnerMageController { get { return OwnerTurnTakerController as MageController; } }
        public IEnumerable<CardController> CardControllers { get { return Location.Cards.Select(GameController.ControllerFor).ToList(); } }
        public CardController TopCard { get { return Location.TopCard == null ? null : GameController.ControllerFor(Location.TopCard); } }
        public int NumberOfCards { get { return Location.Count; } }
        internal List<LocationController> subLocations = new List<LocationController>();
        /// <summary>The piles of an area such as the supply.</summary>
        public IEnumerable<LocationController> SubLocationControllers { get { return subLocations; } }
        public int NumberOfSubLocations { get { return subLocations.Count; } }
        public bool IsDeck { get { return LocationType == LocationType.Deck || LocationType == LocationType.TurnOrderDeck; } }
        public bool IsHand { get { return LocationType == LocationType.Hand; } }
        public bool IsDiscard { get { return LocationType == LocationType.Discard || LocationType == LocationType.TurnOrderDiscard; } }
        public bool IsRevealArea { get { return LocationType == LocationType.Reveal; } }
        public bool IsSupplyPile { get { return LocationType == LocationType.Supply; } }
        public bool IsBreach { get { return LocationType == LocationType.Breach; } }
        public bool IsPlayArea { get { return LocationType == LocationType.PlayArea || LocationType == LocationType.Villain; } }
        public bool OverrideShowCardsFaceUp { get { return IsSupplyPile || IsRevealArea; } }
        public bool AllowViewingAllCards { get { return !IsDeck; } }

        public string Title
        {
            get
            {
                var owner = Location.Owner?.Title;
                string what = IsSupplyPile ? DefinitionCache.GetPlayerCardDefinition(Identifier)?.Title ?? Identifier : LocationType.ToString();
                return owner == null ? what : owner + " " + what;
            }
        }
    }

    public class BreachController : LocationController
    {
        internal BreachController(GameController gc, Breach breach) : base(gc, breach) { }

        public Breach Breach { get { return (Breach)Location; } }
        public int Number { get { return Breach.Number; } }
        public string ShortTitle { get { return new[] { "I", "II", "III", "IV" }[Number - 1]; } }
        public bool IsOpen { get { return Breach.IsOpen; } }
        public bool IsDestroyed { get { return Breach.IsDestroyed; } }
        public int? Rotation { get { return IsOpen ? (int?)null : Breach.Rotation; } }
        public bool HasBeenFocusedThisTurn { get { return Breach.HasBeenFocusedThisTurn; } }
        public int? OpenCost { get { return IsOpen ? (int?)null : Breach.OpenCost; } }
        public int? FocusCost { get { return IsOpen ? (int?)null : Breach.FocusCost; } }
        public int? AdjustDamage { get { return null; } }
        public IEnumerable<BreachController> AdjacentBreaches { get { return OwnerMageController.BreachControllers.Where(b => Math.Abs(b.Number - Number) == 1); } }
        /// <summary>A spell may be prepped here: it is open, or it was focused this turn, and holds no spell.</summary>
        public bool CanHoldSpell { get { return !IsDestroyed && (IsOpen || HasBeenFocusedThisTurn) && NumberOfCards == 0; } }
    }

    public class VortexBreachController : BreachController
    {
        internal VortexBreachController(GameController gc, Breach breach) : base(gc, breach) { }
    }

    public class CardController : DamageTargetController
    {
        internal CardController() { }

        internal CardController(GameController gc, Card card) { Init(gc, card); }

        internal void Init(GameController gc, Card card)
        {
            GameController = gc;
            CardModel = card;
            Identifier = card.Identifier;
        }

        internal Card CardModel { get; private set; }
        public string InstanceIdentifier { get { return CardModel.InstanceIdentifier; } }
        public string Title { get { return CardModel.Title; } }
        public virtual CardType CardType { get { return CardType.Player; } }
        public bool IsPlayerCard { get { return CardModel is PlayerCard; } }
        public bool IsTurnOrderCard { get { return CardModel is TurnOrderCard; } }
        public Card Card { get { return CardModel; } }
        public PlayerCard ToPlayerCard() { return CardModel as PlayerCard; }
        public NemesisCard ToNemesisCard() { return CardModel as NemesisCard; }
        public LocationController OwnerLocationController { get { return CardModel.OwnerLocation == null ? null : GameController?.ControllerFor(CardModel.OwnerLocation); } }
        public IEnumerable<LocationController> OwnerLocationControllers { get { return OwnerLocationController == null ? new LocationController[0] : new[] { OwnerLocationController }; } }
        public TurnTakerController OwnerTurnTakerController { get { return CardModel.Owner == null ? null : GameController?.ControllerFor(CardModel.Owner); } }
        public LocationController OwnerDeck { get { return OwnerTurnTakerController?.Deck; } }
        public bool KnownExistence { get { return CardModel.KnownExistence; } }
        public bool KnownOrdering { get { return CardModel.KnownOrdering; } }
        public void SetKnownExistence(bool known) { CardModel.SetKnownExistence(known); }
        public void SetKnownOrdering(bool known) { CardModel.SetKnownOrdering(known); }
        public bool IsInPlay { get { return CardModel.IsInPlay; } }
        public virtual int Cost { get { return 0; } }
        public virtual int? Durability { get { return null; } }
        public bool DelayedTargeting { get { return false; } }
        public virtual IEnumerable<string> EffectBody { get { return new string[0]; } }
        public IEnumerable<string> ShortEffectBody { get { return EffectBody; } }
        public string FlavorBody { get { return null; } }
        public string FlavorQuoteBody { get { return null; } }
        public string FlavorQuoteSpeaker { get { return null; } }
    }

    public class PlayerCardController : CardController
    {
        public PlayerCardController() { }

        public PlayerCardController(object gameController, PlayerCard card) { Init(gameController as GameController, card); }

        public PlayerCard PlayerCard { get { return (PlayerCard)CardModel; } }
        public PlayerCardDefinition Definition { get { return PlayerCard.Definition; } }
        public PlayerCardType PlayerCardType { get { return PlayerCard.PlayerCardType; } }
        public bool IsGem { get { return PlayerCardType == PlayerCardType.Gem; } }
        public bool IsRelic { get { return PlayerCardType == PlayerCardType.Relic; } }
        public bool IsSpell { get { return PlayerCardType == PlayerCardType.Spell; } }
        public bool IsVortexCard { get { return false; } }
        public override int Cost { get { return PlayerCard.Cost; } }
        public override int? Durability { get { return PlayerCard.Durability; } }
        public int BaseDurability { get { return PlayerCard.BaseDurability ?? 0; } }
        /// <summary>What the spell does when cast; null for a card that is not cast.</summary>
        public IEnumerable<string> CastEffectBody
        {
            get
            {
                var lines = new List<string>();
                if (Definition.Damage > 0) lines.Add("Deal " + (Definition.Damage + PlayerCard.DamageBonus) + " damage.");
                if (Definition.Effect == CardEffect.ReturnFromDiscard) lines.Add("Return a card from your discard pile to your hand.");
                if (Definition.Effect == CardEffect.AllyGainsLife) lines.Add("Any mage gains 2 life.");
                return lines.Any() ? lines : null;
            }
        }

        public IEnumerable<string> ShortCastEffectBody { get { return CastEffectBody; } }

        /// <summary>What the card does when played, or while it is prepped.</summary>
        public override IEnumerable<string> EffectBody
        {
            get
            {
                var lines = new List<string>();
                if (Definition.Aether > 0) lines.Add("Gain " + Definition.Aether + " Aether.");
                switch (Definition.Effect)
                {
                    case CardEffect.ChooseAetherOrCharge: lines.Add("Then gain 1 Aether or gain 1 charge."); break;
                    case CardEffect.DestroyCardInHand: lines.Add("You may destroy a card in your hand."); break;
                    case CardEffect.FocusAnyBreach: lines.Add("Focus one of your closed breaches."); break;
                    case CardEffect.DealDamageToAny: lines.Add("Deal 1 damage to any enemy."); break;
                    case CardEffect.AetherWhilePrepped: lines.Add("While prepped, once per turn during your main phase: gain 1 Aether."); break;
                }
                return lines;
            }
        }
    }

    public class SpellPlayerCardController : PlayerCardController
    {
        internal SpellPlayerCardController(GameController gc, PlayerCard card) : base(gc, card) { }
        public LocationController OwnerBreachController { get { return OwnerLocationController?.IsBreach == true ? OwnerLocationController : null; } }
        public int NumberOfBreachesRequired { get { return 1; } }
    }

    public class NemesisCardController : CardController
    {
        public NemesisCardController(GameController gc, NemesisCard card) { Init(gc, card); }

        public NemesisCard NemesisCard { get { return (NemesisCard)CardModel; } }
        public NemesisCardDefinition Definition { get { return NemesisCard.Definition; } }
        public override CardType CardType { get { return CardType.Nemesis; } }
        public NemesisCardType NemesisCardType { get { return NemesisCard.NemesisCardType; } }
        public bool IsMinion { get { return NemesisCard.IsMinion; } }
        public bool IsPower { get { return NemesisCard.IsPower; } }
        public bool IsCorruption { get { return NemesisCard.IsCorruption; } }
        public Nemesis OwnerNemesis { get { return NemesisCard.Owner as Nemesis; } }
        public string NemesisIdentifier { get { return Definition.NemesisIdentifier; } }
        public int Tier { get { return Definition.Tier; } }
        public int? InitialPowerCount { get { return IsPower ? Definition.PowerCount : (int?)null; } }
        public int? PowerCount { get { return IsPower ? NemesisCard.PowerCount : (int?)null; } }
        public override int? MaxLife { get { return IsMinion ? NemesisCard.MaxLife : (int?)null; } }
        public override int? Life { get { return IsMinion ? NemesisCard.Life : (int?)null; } }
        internal override void SetLife(int life) { NemesisCard.SetLife(life); }
        public override int Cost { get { return Definition.DiscardCost; } }

        private string EffectText
        {
            get
            {
                switch (Definition.Effect)
                {
                    case CardEffect.GraveholdDamage: return "Gravehold suffers " + Definition.Amount + " damage.";
                    case CardEffect.AnyMageDamage: return "Any mage suffers " + Definition.Amount + " damage.";
                    case CardEffect.DiscardCard: return "The mage who played last discards a card in hand.";
                    case CardEffect.LoseCharges: return "The mage with the most charges loses " + Definition.Amount + " charges.";
                    case CardEffect.DestroyCard: return "The mage who played last destroys a card in hand.";
                    case CardEffect.Unleash: return "Unleash.";
                    default: return "";
                }
            }
        }

        // Each section's text, or null where the card has no such section (the card views give each its heading).
        public IEnumerable<string> ImmediatelyEffectBody { get { return NemesisCardType == NemesisCardType.Strike ? new[] { EffectText } : null; } }
        public IEnumerable<string> ShortImmediatelyEffectBody { get { return ImmediatelyEffectBody; } }
        public IEnumerable<string> PowerEffectBody { get { return IsPower ? new[] { EffectText } : null; } }
        public IEnumerable<string> ShortPowerEffectBody { get { return PowerEffectBody; } }
        public IEnumerable<string> PersistentEffectBody { get { return IsMinion ? new[] { EffectText } : null; } }
        public IEnumerable<string> ShortPersistentEffectBody { get { return PersistentEffectBody; } }
        public IEnumerable<string> ToDiscardEffectBody { get { return IsPower ? new[] { "Spend " + Definition.DiscardCost + " Aether." } : null; } }
        public IEnumerable<string> ShortToDiscardEffectBody { get { return ToDiscardEffectBody; } }
    }

    public class TurnOrderCardController : CardController
    {
        internal TurnOrderCardController(GameController gc, TurnOrderCard card) : base(gc, card) { }
        public TurnOrderCard TurnOrderCard { get { return (TurnOrderCard)CardModel; } }
        public override CardType CardType { get { return CardType.TurnOrder; } }

        public TurnTakerController AssociatedTurnTakerController
        {
            get { return TurnOrderCard.TurnOrder.NemesisEffect ? (TurnTakerController)GameController.NemesisController : GameController.MageControllers.FirstOrDefault(m => TurnOrderCard.TurnOrder.Identifiers.Contains(m.Identifier)); }
        }
    }

    /// <summary>A state of the game: whose it is and which step of a turn.</summary>
    public class StateController
    {
        internal StateController(GameController gc, State state)
        {
            GameController = gc;
            State = state;
        }

        public GameController GameController { get; private set; }
        public State State { get; private set; }
        public StateType StateType { get { return State.StateType; } }
        public TurnTakerController OwnerTurnTakerController { get { return GameController.FindTurnTakerController(t => t.Identifier == State.TurnTakerIdentifier); } }
        public MageController OwnerMageController { get { return OwnerTurnTakerController as MageController; } }
        public bool IsStartOfTurn { get { return StateType == StateType.CloseCasting || StateType == StateType.MinionAttack; } }
        public bool IsEndOfTurn { get { return StateType == StateType.Discard || StateType == StateType.GraveTwist; } }

        public string Title
        {
            get
            {
                switch (StateType)
                {
                    case StateType.DrawGraveDice: return "Turn Order";
                    case StateType.CloseCasting: return OwnerTurnTakerController.Title + ": Casting Phase";
                    case StateType.LightYourCasters: return OwnerTurnTakerController.Title + ": Main Phase";
                    case StateType.Discard: return OwnerTurnTakerController.Title + ": Draw Phase";
                    case StateType.MinionAttack: return OwnerTurnTakerController.Title + ": Minions and Powers";
                    case StateType.GraveTwist: return OwnerTurnTakerController.Title + ": Draw Phase";
                    default: return StateType.ToString();
                }
            }
        }

        public string ToShortString() { return StateType + "(" + State.TurnTakerIdentifier + ")"; }
        public override string ToString() { return ToShortString(); }
    }
}
