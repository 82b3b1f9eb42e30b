// Stand-in for Engine (Handelabra.AeonsEnd.Engine.Model): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Model.Definitions;

namespace Handelabra.AeonsEnd.Engine.Model
{
    public class AdjustAetherJournalEntry
    {
        public bool WasReset { get; set; }
        public int AdjustmentValue { get; set; }
    }

    public class AdjustChargesJournalEntry
    {
        public bool WereLost { get; set; }
        public int AdjustmentValue { get; set; }
    }

    public class Breach
    {
        public virtual void AddCard(Card card) { throw new NotImplementedException(); }
    }

    public class Card
    {
        public Location OwnerLocation { get; set; }
        public virtual void SetKnownExistence(bool p0) { throw new NotImplementedException(); }
        public virtual void SetKnownOrdering(bool p0) { throw new NotImplementedException(); }
        public string Identifier { get; set; }
        public bool IsInHand { get; set; }
        public bool IsInPlay { get; set; }
    }

    public class CastSpellJournalEntry
    {
        public bool DelayedTargeting { get; set; }
        public int TurnIndex { get; set; }
        public PlayerCard SpellCast { get; set; }
    }

    public class DealDamageJournalEntry
    {
        public TurnTaker DamageTarget { get; set; }
        public int DamageAmount { get; set; }
    }

    public class GainCardJournalEntry
    {
    }

    public class Game
    {
        public int SavedAchievementSupportVersion { get; set; }
        public IEnumerable<Mage> Mages { get; set; }
        public Nemesis Nemesis { get; set; }
        public Game(string nemesisIdentifier, IEnumerable<string> mageIdentifiers, IEnumerable<string> supplyIdentifiers, int? randomSeed = null, IEnumerable<string> nemesisCardsIdentifiers = null, Difficulty? difficulty = null, System.Random initialRNG = null, IEnumerable<string> basicNemesisCardIdentifiers = null, IEnumerable<string> allPlayableSupplyIdentifiers = null) { }
        public virtual IEnumerable<Location> GetSupplyPileLocations() { throw new NotImplementedException(); }
        public Difficulty GameDifficulty { get; set; }
        public Journal Journal { get; set; }
        public int? RandomSeed { get; set; }
        public System.Random InitialRNG { get; set; }
        public Gravehold Gravehold { get; set; }
        public IEnumerable<PlayerCard> SupplyCards { get; set; }
        public Location TurnOrderDeck { get; set; }
        public bool IsGameOver { get; set; }
        public string ViewData { get; set; }
        public int InitialSupplyGemCount { get; set; }
        public int InitialSupplySpellCount { get; set; }
        public int InitialSupplyRelicCount { get; set; }
    }

    public class Mage : TurnTaker
    {
        public virtual void AddAether(int initialAether) { throw new NotImplementedException(); }
        public virtual void SetCharges(int initialCharges) { throw new NotImplementedException(); }
        public IEnumerable<Card> OwnedCards { get; set; }
        public IEnumerable<Breach> Breaches { get; set; }
        public Location Hand { get; set; }
        public Location Discard { get; set; }
        public Location Deck { get; set; }
        public Location MageSpecificLocation { get; set; }
        public bool IsExhausted { get; set; }
    }

    public class NemesisCard : Card
    {
        public NemesisCard(NemesisCardDefinition definition, object p1, object p2) { }
        public bool IsPower { get; set; }
        public virtual void SetPowerCount(int p0) { throw new NotImplementedException(); }
        public bool IsMinion { get; set; }
        public int MaxLife { get; set; }
        public NemesisCard(NemesisCardDefinition p0, Nemesis nemesis, object p2, object p3) { }
        public virtual void SetLife(int maxLife) { throw new NotImplementedException(); }
        public bool IsStrike { get; set; }
        public NemesisCardType NemesisCardType { get; set; }
        public bool IsCorruption { get; set; }
    }

    public class PlayerCard : Card
    {
        public PlayerCard(PlayerCardDefinition definition, object p1, object p2) { }
        public int? BaseDurability { get; set; }
        public virtual void SetDurability(int p0) { throw new NotImplementedException(); }
        public virtual string GetPropertyString(string p0) { throw new NotImplementedException(); }
        public PlayerCard(PlayerCardDefinition selectedCardDef, object p1) { }
        public PlayerCard(PlayerCardDefinition def, object p1, object p2, object p3) { }
        public PlayerCardType PlayerCardType { get; set; }
    }

    public class UseAbilityJournalEntry
    {
    }

    public class UseActivationJournalEntry
    {
        public string ActivationInstanceIdentifier { get; set; }
        public object ActivationType { get; set; }
        public int TurnIndex { get; set; }
    }

    public class Gravehold : TurnTaker
    {
    }

    public class Journal
    {
        public virtual IEnumerable<DealDamageJournalEntry> FindDealDamageJournalEntries(Func<DealDamageJournalEntry, bool> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<CastSpellJournalEntry> FindCastSpellJournalEntries(Func<CastSpellJournalEntry, object> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<GainCardJournalEntry> FindGainCardJournalEntries(Func<GainCardJournalEntry, bool> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<AdjustAetherJournalEntry> FindAdjustAetherJournalEntries(Func<AdjustAetherJournalEntry, object> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<AdjustChargesJournalEntry> FindAdjustChargesJournalEntries(Func<AdjustChargesJournalEntry, object> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<UseAbilityJournalEntry> FindUseAbilityJournalEntries(Func<UseAbilityJournalEntry, bool> p0) { throw new NotImplementedException(); }
        public virtual IEnumerable<UseActivationJournalEntry> FindUseActivationJournalEntries(Func<UseActivationJournalEntry, bool> p0) { throw new NotImplementedException(); }
    }

    public class Location
    {
        public virtual void RemoveCard(Card card) { throw new NotImplementedException(); }
        public virtual IEnumerable<Card> FindCards(Func<Card, bool> p0) { throw new NotImplementedException(); }
        public virtual void SetTopCard(Card card) { throw new NotImplementedException(); }
        public virtual void AddCard(Card card) { throw new NotImplementedException(); }
        public IEnumerable<Card> Cards { get; set; }
        public virtual void AddCards(IEnumerable<Card> cards) { throw new NotImplementedException(); }
        public virtual IEnumerable<TurnOrderCard> FindTurnOrderCards(Func<TurnOrderCard, bool> p0) { throw new NotImplementedException(); }
        public string Identifier { get; set; }
        public LocationType LocationType { get; set; }
    }

    public class Nemesis : TurnTaker
    {
        public string Title { get; set; }
        public Location Deck { get; set; }
        public Location PlayArea { get; set; }
        public Location Discard { get; set; }
        public int Tokens { get; set; }
        public virtual void AdjustTokens(int initialNemesisTokens) { throw new NotImplementedException(); }
        public Location NemesisSpecificDeck { get; set; }
    }

    public class TurnOrderCard : Card
    {
        public TurnOrder TurnOrder { get; set; }
    }

    public class TurnTaker
    {
        public string Identifier { get; set; }
        public int MaxLife { get; set; }
        public virtual void SetLife(int p0) { throw new NotImplementedException(); }
    }

    public class State
    {
        public StateType StateType { get; set; }
    }
}
