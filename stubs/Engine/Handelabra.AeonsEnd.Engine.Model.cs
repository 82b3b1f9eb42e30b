// Stand-in for the rules engine's model (Handelabra.AeonsEnd.Engine.Model): the saved state of a game — cards in their
// locations, mages, the nemesis, Gravehold, the turn order deck, the journal. [Serializable] so GameSerializer saves it.
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model.Definitions;

namespace Handelabra.AeonsEnd.Engine.Model
{
    /// <summary>A seeded random source that can be saved with the game.</summary>
    [Serializable]
    public class SeededRandom
    {
        private uint state;

        public SeededRandom(int seed) { state = (uint)seed ^ 0x9E3779B9u; if (state == 0) state = 1; }

        public int Next(int maxExclusive)
        {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            return maxExclusive <= 0 ? 0 : (int)(state % (uint)maxExclusive);
        }
    }

    [Serializable]
    public class Card
    {
        private static int nextNumber;

        public Card(string identifier, string title)
        {
            Identifier = identifier;
            Title = title;
            InstanceIdentifier = identifier + "#" + System.Threading.Interlocked.Increment(ref nextNumber);
        }

        public string Identifier { get; private set; }
        public string InstanceIdentifier { get; private set; }
        public string Title { get; private set; }
        public Location OwnerLocation { get; internal set; }
        public TurnTaker Owner { get; internal set; }
        public bool KnownExistence { get; private set; } = true;
        public bool KnownOrdering { get; private set; }
        public bool IsInHand { get { return OwnerLocation?.LocationType == LocationType.Hand; } }
        public bool IsInPlay { get { return OwnerLocation?.LocationType == LocationType.PlayArea || OwnerLocation?.LocationType == LocationType.Breach || OwnerLocation?.LocationType == LocationType.Villain; } }
        public void SetKnownExistence(bool known) { KnownExistence = known; }
        public void SetKnownOrdering(bool known) { KnownOrdering = known; }
        /// <summary>A printed property of the card by name, or null where it has none.</summary>
        public virtual string GetPropertyString(string property) { return null; }
        public override string ToString() { return InstanceIdentifier; }
    }

    [Serializable]
    public class PlayerCard : Card
    {
        public PlayerCard(PlayerCardDefinition definition, object owner) : this(definition, owner, null, null) { }
        public PlayerCard(PlayerCardDefinition definition, object owner, object game) : this(definition, owner, game, null) { }

        public PlayerCard(PlayerCardDefinition definition, object owner, object game, object location) : base(definition.Identifier, definition.Title)
        {
            Definition = definition;
            Owner = owner as TurnTaker;
        }

        public PlayerCardDefinition Definition { get; private set; }
        public PlayerCardType PlayerCardType { get { return Definition.PlayerCardType; } }
        public int Cost { get { return Definition.Cost ?? 0; } }
        public int? BaseDurability { get { return null; } }
        public int? Durability { get; private set; }
        public void SetDurability(int durability) { Durability = durability; }
        /// <summary>Damage added to the spell for the cast under way (the Wayward One's alignment).</summary>
        public int DamageBonus { get; internal set; }

        public override string GetPropertyString(string property)
        {
            switch (property)
            {
                case "Cost": return Cost.ToString();
                case "Aether": return Definition.Aether.ToString();
                case "Damage": return Definition.Damage.ToString();
                default: return null;
            }
        }
    }

    [Serializable]
    public class NemesisCard : Card
    {
        public NemesisCard(NemesisCardDefinition definition, object nemesis, object game) : this(definition, nemesis as Nemesis, game, null) { }

        public NemesisCard(NemesisCardDefinition definition, Nemesis nemesis, object game, object location) : base(definition.Identifier, definition.Title)
        {
            Definition = definition;
            Owner = nemesis;
            Life = MaxLife;
        }

        public NemesisCardDefinition Definition { get; private set; }
        public NemesisCardType NemesisCardType { get { return Definition.Type; } }
        public bool IsPower { get { return Definition.Type == NemesisCardType.Power; } }
        public bool IsMinion { get { return Definition.Type == NemesisCardType.Minion; } }
        public bool IsStrike { get { return Definition.Type == NemesisCardType.Strike; } }
        public bool IsCorruption { get { return Definition.IsCorruption; } }
        public int MaxLife { get { return Definition.Life; } }
        public int Life { get; private set; }
        public int PowerCount { get; private set; }
        public void SetLife(int life) { Life = Math.Max(0, Math.Min(life, MaxLife)); }
        public void SetPowerCount(int count) { PowerCount = Math.Max(0, count); }
    }

    [Serializable]
    public class TurnOrderCard : Card
    {
        public TurnOrderCard(TurnOrder turnOrder) : base("TurnOrder-" + turnOrder, turnOrder.NemesisEffect ? "Nemesis" : turnOrder.ToString()) { TurnOrder = turnOrder; }
        public TurnOrder TurnOrder { get; private set; }
    }

    [Serializable]
    public class Location
    {
        private readonly List<Card> cards = new List<Card>();

        public Location(string identifier, LocationType type, TurnTaker owner)
        {
            Identifier = identifier;
            LocationType = type;
            Owner = owner;
        }

        public string Identifier { get; private set; }
        public LocationType LocationType { get; private set; }
        public TurnTaker Owner { get; private set; }

        /// <summary>The cards, top first.</summary>
        public IEnumerable<Card> Cards { get { return cards.ToList(); } }
        public Card TopCard { get { return cards.FirstOrDefault(); } }
        public int Count { get { return cards.Count; } }

        /// <summary>Puts the card on top, taking it from where it was.</summary>
        public void AddCard(Card card) { InsertCard(card, 0); }

        public void InsertCard(Card card, int index)
        {
            card.OwnerLocation?.RemoveCard(card);
            cards.Insert(Math.Max(0, Math.Min(index, cards.Count)), card);
            card.OwnerLocation = this;
        }

        public void AddCards(IEnumerable<Card> cards) { foreach (var card in cards.ToList()) AddCard(card); }
        public void SetTopCard(Card card) { AddCard(card); }
        public void AddCardToBottom(Card card) { InsertCard(card, int.MaxValue); }

        public void RemoveCard(Card card)
        {
            if (cards.Remove(card)) card.OwnerLocation = null;
        }

        public IEnumerable<Card> FindCards(Func<Card, bool> match) { return cards.Where(match).ToList(); }
        /// <summary>The turn order cards that match, bottom first.</summary>
        public IEnumerable<TurnOrderCard> FindTurnOrderCards(Func<TurnOrderCard, bool> match) { return cards.OfType<TurnOrderCard>().Reverse().Where(match).ToList(); }

        public void Shuffle(SeededRandom rng)
        {
            for (int i = cards.Count - 1; i > 0; i--)
            {
                int j = rng.Next(i + 1);
                var t = cards[i];
                cards[i] = cards[j];
                cards[j] = t;
            }
        }

        public override string ToString() { return Identifier; }
    }

    /// <summary>A mage's breach: a location for one prepped spell, open from the start (I) or opened by focusing.</summary>
    [Serializable]
    public class Breach : Location
    {
        public Breach(Mage mage, int number) : base(mage.Identifier + "-Breach" + number, LocationType.Breach, mage)
        {
            Number = number;
            IsOpen = number == 1;
        }

        public int Number { get; private set; }
        public bool IsOpen { get; internal set; }
        public int Rotation { get; internal set; }
        public bool HasBeenFocusedThisTurn { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        /// <summary>Aether added to its costs (Blight Lord's tainted track).</summary>
        public int CostAdjustment { get; internal set; }
        /// <summary>The aether to open it at once: its number plus two.</summary>
        public int OpenCost { get { return Number + 2 + CostAdjustment; } }
        /// <summary>The aether to turn it once: one less than its number. Three turns open it.</summary>
        public int FocusCost { get { return Number - 1 + CostAdjustment; } }
    }

    [Serializable]
    public class TurnTaker
    {
        public string Identifier { get; protected set; }
        public string Title { get; protected set; }
        public int MaxLife { get; protected set; }
        public int Life { get; private set; }
        public virtual void SetLife(int life) { Life = Math.Max(0, Math.Min(life, MaxLife)); }
        internal void SetMaxLife(int maxLife) { MaxLife = Math.Max(1, maxLife); SetLife(Life); }
    }

    [Serializable]
    public class Mage : TurnTaker
    {
        private readonly List<Breach> breaches = new List<Breach>();

        public Mage(MageDefinition definition)
        {
            Definition = definition;
            Identifier = definition.Identifier;
            Title = definition.Title;
            MaxLife = 10;
            SetLife(MaxLife);
            Hand = new Location(Identifier + "-Hand", LocationType.Hand, this);
            Deck = new Location(Identifier + "-Deck", LocationType.Deck, this);
            Discard = new Location(Identifier + "-Discard", LocationType.Discard, this);
            PlayArea = new Location(Identifier + "-PlayArea", LocationType.PlayArea, this);
            MageSpecificLocation = new Location(Identifier + "-Board", LocationType.HeroCharacterCard, this);
            for (int i = 1; i <= 4; i++) breaches.Add(new Breach(this, i));
            foreach (var def in definition.StartingDeckDefinitions.Reverse()) Deck.AddCard(new PlayerCard(def, this));
            foreach (var def in definition.StartingHandDefinitions.Reverse()) Hand.AddCard(new PlayerCard(def, this));
        }

        public MageDefinition Definition { get; private set; }
        public Location Hand { get; private set; }
        public Location Deck { get; private set; }
        public Location Discard { get; private set; }
        public Location PlayArea { get; private set; }
        public Location MageSpecificLocation { get; private set; }
        public IEnumerable<Breach> Breaches { get { return breaches; } }
        public IEnumerable<Location> Locations { get { return new[] { Hand, Deck, Discard, PlayArea, MageSpecificLocation }.Concat(breaches); } }
        public IEnumerable<Card> OwnedCards { get { return Locations.SelectMany(l => l.Cards); } }
        public int Aether { get; private set; }
        public int Charges { get; private set; }
        public bool IsExhausted { get; internal set; }
        public bool UsedWhilePreppedThisTurn { get; internal set; }
        public void AddAether(int amount) { Aether = Math.Max(0, Aether + amount); }
        public void ResetAether() { Aether = 0; }
        public void SetCharges(int charges) { Charges = Math.Max(0, Math.Min(charges, Definition.AbilityRequiredCharges)); }
    }

    [Serializable]
    public class Nemesis : TurnTaker
    {
        public Nemesis(NemesisDefinition definition)
        {
            Definition = definition;
            Identifier = definition.Identifier;
            Title = definition.Title;
            MaxLife = definition.MaxLife;
            SetLife(MaxLife);
            Deck = new Location(Identifier + "-Deck", LocationType.Deck, this);
            Discard = new Location(Identifier + "-Discard", LocationType.Discard, this);
            PlayArea = new Location(Identifier + "-PlayArea", LocationType.Villain, this);
            // Prince of Gluttons's own deck is the pile of supply cards it devours.
            NemesisSpecificDeck = Identifier == "PrinceOfGluttony" ? new Location("DevouredPile", LocationType.Deck, this) : new Location(Identifier + "-Specific", LocationType.TemptationDeck, this);
            Targets = new Location(Identifier + "-Targets", LocationType.Creature, this);
        }

        public NemesisDefinition Definition { get; private set; }
        public Location Deck { get; private set; }
        public Location Discard { get; private set; }
        public Location PlayArea { get; private set; }
        public Location NemesisSpecificDeck { get; private set; }
        /// <summary>Its own targets in play beside it (Carapace Queen's husks), oldest first.</summary>
        public Location Targets { get; private set; }
        public int Tokens { get; private set; }
        public void AdjustTokens(int amount) { Tokens = Math.Max(0, Tokens + amount); }
    }

    /// <summary>A target of the nemesis's own (a Carapace Queen husk): it has life and leaves play when it has none.</summary>
    [Serializable]
    public class NemesisSpecificTarget : Card
    {
        public NemesisSpecificTarget(string identifier, Nemesis nemesis, int life) : base(identifier, identifier)
        {
            Owner = nemesis;
            MaxLife = life;
            Life = life;
        }

        public int MaxLife { get; private set; }
        public int Life { get; private set; }
        public void SetLife(int life) { Life = Math.Max(0, Math.Min(life, MaxLife)); }
    }

    [Serializable]
    public class Gravehold : TurnTaker
    {
        public Gravehold()
        {
            Identifier = "Gravehold";
            Title = "Gravehold";
            MaxLife = 30;
            SetLife(MaxLife);
        }
    }

    /// <summary>Where the game stands: the state it is in, whose turn it is.</summary>
    [Serializable]
    public class State
    {
        public StateType StateType { get; internal set; }
        public string TurnTakerIdentifier { get; internal set; }
    }

    [Serializable]
    public class Game
    {
        private readonly List<Mage> mages;
        private readonly List<Location> supply = new List<Location>();

        public Game(string nemesisIdentifier, IEnumerable<string> mageIdentifiers, IEnumerable<string> supplyIdentifiers, int? randomSeed = null,
            IEnumerable<string> nemesisCardsIdentifiers = null, Difficulty? difficulty = null, SeededRandom initialRNG = null,
            IEnumerable<string> basicNemesisCardIdentifiers = null, IEnumerable<string> allPlayableSupplyIdentifiers = null)
        {
            SavedAchievementSupportVersion = AchievementSupportVersion;
            RandomSeed = randomSeed ?? Environment.TickCount;
            InitialRNG = initialRNG ?? new SeededRandom(RandomSeed.Value);
            Random = new SeededRandom(RandomSeed.Value);
            GameDifficulty = difficulty ?? Difficulty.Easy;
            Journal = new Journal();
            Gravehold = new Gravehold();
            Nemesis = new Nemesis(DefinitionCache.GetNemesisDefinition(nemesisIdentifier));
            mages = mageIdentifiers.Select(id => new Mage(DefinitionCache.GetMageDefinition(id))).ToList();
            foreach (var mage in mages) mage.Deck.Shuffle(Random);

            foreach (var id in supplyIdentifiers)
            {
                var definition = DefinitionCache.GetPlayerCardDefinition(id);
                if (definition == null) continue;
                var pile = new Location(id, LocationType.Supply, null);
                for (int i = 0; i < SupplyPileSize; i++) pile.AddCard(new PlayerCard(definition, null));
                supply.Add(pile);
            }
            InitialSupplyGemCount = supply.Count(p => ((PlayerCard)p.TopCard).PlayerCardType == PlayerCardType.Gem);
            InitialSupplySpellCount = supply.Count(p => ((PlayerCard)p.TopCard).PlayerCardType == PlayerCardType.Spell);
            InitialSupplyRelicCount = supply.Count(p => ((PlayerCard)p.TopCard).PlayerCardType == PlayerCardType.Relic);

            BuildNemesisDeck(nemesisCardsIdentifiers, basicNemesisCardIdentifiers ?? Constants.AvailableBasicNemesisCardIdentifiers);

            TurnOrderDeck = new Location("TurnOrderDeck", LocationType.TurnOrderDeck, null);
            TurnOrderDiscard = new Location("TurnOrderDiscard", LocationType.TurnOrderDiscard, null);
            if (mages.Any(m => m.Identifier == MageIdentity.SrilTutorial))
            {
                // The tutorial's mages bring its own turn order cards, each naming a scripted turn.
                foreach (var order in TutorialTurnOrders) TurnOrderDeck.AddCard(new TurnOrderCard(order));
            }
            else
            {
                int perMage = mages.Count == 1 ? 3 : mages.Count == 2 ? 2 : 1;
                foreach (var mage in mages)
                    for (int i = 0; i < perMage; i++) TurnOrderDeck.AddCard(new TurnOrderCard(new TurnOrder(mage.Identifier)));
                for (int i = 0; i < 2; i++) TurnOrderDeck.AddCard(new TurnOrderCard(TurnOrder.Villainous));
            }
            TurnOrderDeck.Shuffle(Random);

            OutOfGame = new Location("OutOfGame", LocationType.OutOfGame, null);
            RevealArea = new Location("Reveal", LocationType.Reveal, null);
        }

        // The tutorial's turn order deck: round one's cards, then round two's (a nemesis card and a mage card).
        private static readonly TurnOrder[] TutorialTurnOrders =
        {
            new TurnOrder(CardIdentity.TutorialDragonopterContinuous),
            new TurnOrder(CardIdentity.TutorialCraftedDamageCopy),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialInvulnerability),
            new TurnOrder(CardIdentity.TutorialSpellbookCopy),
            new TurnOrder(CardIdentity.TutorialCraftedDamage, CardIdentity.TutorialShuffleOneCardDragonling, CardIdentity.TutorialDestroyCardDeck, CardIdentity.TutorialDragonling) { NemesisEffect = true },
            new TurnOrder(CardIdentity.TutorialDragonopter, CardIdentity.TutorialCraftedDamageCopy, CardIdentity.TutorialNormalSupply, CardIdentity.TutorialNormalSupply,
                          CardIdentity.TutorialNormalSupply, CardIdentity.TutorialInvulnerability, CardIdentity.TutorialSpellbookCopy),
        };

        public const int SupplyPileSize = 5;
        public const int HandSize = 5;

        // The nemesis's deck: three tiers, the first on top, each shuffled; its own cards beside every basic card of the pool.
        private void BuildNemesisDeck(IEnumerable<string> chosen, IEnumerable<string> basicPool)
        {
            var definitions = chosen != null
                ? chosen.Select(DefinitionCache.GetNemesisCardDefinition).OfType<NemesisCardDefinition>().ToList()
                : Nemesis.Definition.NemesisDeckDefinitions.Where(d => d.NemesisIdentifier != null).Concat(
                    basicPool.Select(DefinitionCache.GetNemesisCardDefinition).OfType<NemesisCardDefinition>()).ToList();
            foreach (var tier in definitions.GroupBy(d => d.Tier).OrderByDescending(g => g.Key))
            {
                var cards = new Location("tier", LocationType.Deck, null);
                foreach (var d in tier) cards.AddCard(new NemesisCard(d, Nemesis, this, null));
                if (chosen == null) cards.Shuffle(Random);
                foreach (var card in cards.Cards.Reverse()) Nemesis.Deck.AddCard(card);
            }
            foreach (var d in Nemesis.Definition.NemesisSpecificDeckCardDefinitions) Nemesis.NemesisSpecificDeck.AddCard(new NemesisCard(d, Nemesis, this, null));
        }

        /// <summary>The version of the rules' achievement support a new game is made with (the view counts games from version 3).</summary>
        public const int AchievementSupportVersion = 3;
        public int SavedAchievementSupportVersion { get; set; }
        public IEnumerable<Mage> Mages { get { return mages; } }
        public Nemesis Nemesis { get; private set; }
        public Gravehold Gravehold { get; private set; }
        public Difficulty GameDifficulty { get; private set; }
        public Journal Journal { get; private set; }
        public int? RandomSeed { get; private set; }
        public SeededRandom InitialRNG { get; private set; }
        public SeededRandom Random { get; private set; }
        public Location TurnOrderDeck { get; private set; }
        public Location TurnOrderDiscard { get; private set; }
        public Location OutOfGame { get; private set; }
        public Location RevealArea { get; private set; }
        public IEnumerable<Location> GetSupplyPileLocations() { return supply; }
        public IEnumerable<PlayerCard> SupplyCards { get { return supply.SelectMany(p => p.Cards).Cast<PlayerCard>(); } }
        /// <summary>How many of the supply's piles are gems, spells, relics.</summary>
        public int InitialSupplyGemCount { get; private set; }
        public int InitialSupplySpellCount { get; private set; }
        public int InitialSupplyRelicCount { get; private set; }
        public string ViewData { get; set; }

        /// <summary>Where the game stands; null before it starts.</summary>
        public State State { get; internal set; }
        public int TurnIndex { get; internal set; } = -1;
        /// <summary>Whose each turn was, by turn index.</summary>
        public List<string> TurnTakersByTurn { get; } = new List<string>();
        public bool IsGameOver { get; internal set; }
        public EndingResult EndingResult { get; internal set; }

        public IEnumerable<Location> Locations
        {
            get
            {
                return mages.SelectMany(m => m.Locations).Concat(supply)
                    .Concat(new[] { Nemesis.Deck, Nemesis.Discard, Nemesis.PlayArea, Nemesis.NemesisSpecificDeck, Nemesis.Targets, TurnOrderDeck, TurnOrderDiscard, OutOfGame, RevealArea });
            }
        }
    }

    [Serializable]
    public class Journal
    {
        internal readonly List<object> entries = new List<object>();

        internal void Add(object entry) { entries.Add(entry); }
        private IEnumerable<T> Find<T>(Func<T, bool> match) { return entries.OfType<T>().Where(match).ToList(); }

        public IEnumerable<DealDamageJournalEntry> FindDealDamageJournalEntries(Func<DealDamageJournalEntry, bool> match) { return Find(match); }
        public IEnumerable<CastSpellJournalEntry> FindCastSpellJournalEntries(Func<CastSpellJournalEntry, object> match) { return Find<CastSpellJournalEntry>(e => match(e) is bool b ? b : match(e) != null); }
        public IEnumerable<GainCardJournalEntry> FindGainCardJournalEntries(Func<GainCardJournalEntry, bool> match) { return Find(match); }
        public IEnumerable<AdjustAetherJournalEntry> FindAdjustAetherJournalEntries(Func<AdjustAetherJournalEntry, object> match) { return Find<AdjustAetherJournalEntry>(e => match(e) is bool b ? b : match(e) != null); }
        public IEnumerable<AdjustChargesJournalEntry> FindAdjustChargesJournalEntries(Func<AdjustChargesJournalEntry, object> match) { return Find<AdjustChargesJournalEntry>(e => match(e) is bool b ? b : match(e) != null); }
        public IEnumerable<UseAbilityJournalEntry> FindUseAbilityJournalEntries(Func<UseAbilityJournalEntry, bool> match) { return Find(match); }
        public IEnumerable<UseActivationJournalEntry> FindUseActivationJournalEntries(Func<UseActivationJournalEntry, bool> match) { return Find(match); }
    }

    [Serializable]
    public class JournalEntry
    {
        public int TurnIndex { get; set; }
    }

    [Serializable]
    public class DealDamageJournalEntry : JournalEntry
    {
        public TurnTaker DamageTarget { get; set; }
        public int DamageAmount { get; set; }
        public int Prevented { get; set; }
    }

    [Serializable]
    public class CastSpellJournalEntry : JournalEntry
    {
        public bool DelayedTargeting { get; set; }
        public PlayerCard SpellCast { get; set; }
    }

    [Serializable]
    public class GainCardJournalEntry : JournalEntry
    {
        public PlayerCard CardGained { get; set; }
    }

    [Serializable]
    public class AdjustAetherJournalEntry : JournalEntry
    {
        public bool WasReset { get; set; }
        public int AdjustmentValue { get; set; }
    }

    [Serializable]
    public class AdjustChargesJournalEntry : JournalEntry
    {
        public bool WereLost { get; set; }
        public int AdjustmentValue { get; set; }
    }

    [Serializable]
    public class UseAbilityJournalEntry : JournalEntry
    {
        public string MageIdentifier { get; set; }
        public bool WasFullyChargedThisTurn { get; set; }
    }

    [Serializable]
    public class UseActivationJournalEntry : JournalEntry
    {
        public string ActivationInstanceIdentifier { get; set; }
        public object ActivationType { get; set; }
    }
}
