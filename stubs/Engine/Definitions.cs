// Stand-in for the rules engine's definitions (Handelabra.AeonsEnd.Engine.Model.Definitions): not the real game's cards,
// but a plain set read from the identifiers: each mage, nemesis and supply identifier gets a simple definition.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Handelabra.AeonsEnd.Engine.Model.Definitions
{
    [Serializable]
    public class BaseDefinition
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public IEnumerable<string> EffectBody { get; set; } = new string[0];
    }

    /// <summary>A player card: gems give aether, spells deal damage when cast, and some cards carry one simple effect.</summary>
    [Serializable]
    public class PlayerCardDefinition : BaseDefinition
    {
        public PlayerCardType PlayerCardType { get; set; }
        public int? Cost { get; set; }
        public int Aether { get; set; }
        public int Damage { get; set; }
        public CardEffect Effect { get; set; }
    }

    /// <summary>The simple card effects the stand-in knows; each asks the players one kind of choice.</summary>
    public enum CardEffect
    {
        None,
        ChooseAetherOrCharge,   // select an effect
        DestroyCardInHand,      // destroy a card
        FocusAnyBreach,         // select a breach
        ReturnFromDiscard,      // select a card
        AllyGainsLife,          // select a mage
        DealDamageToAny,        // select a target
        AetherWhilePrepped,     // while prepped
        GraveholdDamage,        // nemesis: Gravehold suffers damage
        AnyMageDamage,          // nemesis: the players choose a mage who suffers damage
        DiscardCard,            // nemesis: the active mage discards a card
        LoseCharges,            // nemesis: the mage with the most charges loses charges
        DestroyCard,            // nemesis: the active mage destroys a card in hand
        Unleash,                // nemesis: the nemesis unleashes (its own rule: NemesisController.Unleash)
    }

    [Serializable]
    public class NemesisCardDefinition : BaseDefinition
    {
        public NemesisCardType Type { get; set; }
        public string NemesisIdentifier { get; set; }
        public int Tier { get; set; }
        public int Amount { get; set; }
        public int Life { get; set; }
        public int PowerCount { get; set; }
        public int DiscardCost { get; set; }
        public CardEffect Effect { get; set; }
        /// <summary>A Crooked Mask corruption: dealt to the mages, it clogs their hands.</summary>
        public bool IsCorruption { get; set; }
    }

    [Serializable]
    public class MageDefinition : BaseDefinition
    {
        public IEnumerable<PlayerCardDefinition> StartingHandDefinitions { get; set; }
        public IEnumerable<PlayerCardDefinition> StartingDeckDefinitions { get; set; }
        public int AbilityRequiredCharges { get; set; } = 4;
        public int AbilityDamage { get; set; } = 4;
    }

    [Serializable]
    public class NemesisDefinition : BaseDefinition
    {
        /// <summary>Its own cards, then the basic cards (which have no NemesisIdentifier).</summary>
        public IEnumerable<NemesisCardDefinition> NemesisDeckDefinitions { get; set; }
        public IEnumerable<NemesisCardDefinition> NemesisSpecificDeckCardDefinitions { get; set; } = new NemesisCardDefinition[0];
        public string NemesisSpecificDeckTitle { get; set; }
        /// <summary>What each place of its own board does (Blight Lord's tainted track).</summary>
        public IEnumerable<string> NemesisSpecificBoardBody { get; set; } = new string[0];
        public IEnumerable<NemesisCardDefinition> NemesisCardDefinitions { get { return NemesisDeckDefinitions.Concat(NemesisSpecificDeckCardDefinitions); } }
        public int MaxLife { get; set; } = 30;
        public int DifficultyLevel { get; set; }
    }

    public class MarketSetupDefinition
    {
        public string Identifier { get; set; }
        public IEnumerable<MarketSetupSlot> Slots { get; set; }
        public string Title { get; set; }
    }

    public class MarketSetupSlot
    {
        public PlayerCardType CardType { get; set; }
        public int? MinimumCost { get; set; }
        public int? MaximumCost { get; set; }
    }

    public static class DefinitionCache
    {
        // identifier: type, cost, aether, damage, effect. The starting cards, every supply identifier and the tutorial's supply.
        private static readonly Dictionary<string, PlayerCardDefinition> PlayerCards = new[]
        {
            Player("Crystal", PlayerCardType.Gem, 0, aether: 1),
            Player("Spark", PlayerCardType.Spell, 0, damage: 1),
            Player(SupplyDeckIdentity.Crux, PlayerCardType.Gem, 2, aether: 1, effect: CardEffect.ChooseAetherOrCharge),
            Player(SupplyDeckIdentity.Tools, PlayerCardType.Gem, 3, aether: 2),
            Player(SupplyDeckIdentity.Spirit, PlayerCardType.Gem, 4, aether: 3),
            Player(SupplyDeckIdentity.Protection, PlayerCardType.Relic, 3, effect: CardEffect.DestroyCardInHand),
            Player(SupplyDeckIdentity.Time, PlayerCardType.Relic, 5, effect: CardEffect.FocusAnyBreach),
            Player(SupplyDeckIdentity.Force, PlayerCardType.Spell, 3, damage: 2, effect: CardEffect.ReturnFromDiscard),
            Player(SupplyDeckIdentity.Fire, PlayerCardType.Spell, 4, damage: 3),
            Player(SupplyDeckIdentity.Vitality, PlayerCardType.Spell, 5, damage: 2, effect: CardEffect.AllyGainsLife),
            Player(SupplyDeckIdentity.Ruin, PlayerCardType.Spell, 6, damage: 4, effect: CardEffect.AetherWhilePrepped),
            Player(SupplyDeckIdentity.Flint, PlayerCardType.Gem, 2, aether: 1),
            Player(SupplyDeckIdentity.Highrisers, PlayerCardType.Gem, 3, aether: 2),
            Player(SupplyDeckIdentity.Metamorphosis, PlayerCardType.Relic, 4, effect: CardEffect.DealDamageToAny),
            Player(SupplyDeckIdentity.Illusion, PlayerCardType.Spell, 5, damage: 3),
            Player(SupplyDeckIdentity.Hazard, PlayerCardType.Spell, 7, damage: 5),
            Player(CardIdentity.ResearchCopy, PlayerCardType.Gem, 3, aether: 2),
            Player(CardIdentity.Flawcarver, PlayerCardType.Relic, 3, effect: CardEffect.DealDamageToAny),
            Player(CardIdentity.ConcentratedBlades, PlayerCardType.Spell, 4, damage: 3),
        }.ToDictionary(d => d.Identifier);

        // The basic nemesis cards: tier, type, amount, and minion life / power count / cost to discard.
        private static readonly Dictionary<string, NemesisCardDefinition> BasicNemesisCards = new[]
        {
            Nemesis(CardIdentity.BasicBashCopy, 1, NemesisCardType.Strike, CardEffect.GraveholdDamage, 3),
            Nemesis(CardIdentity.BasicBeatCopy, 1, NemesisCardType.Strike, CardEffect.AnyMageDamage, 2),
            Nemesis(CardIdentity.BasicHowlCopy, 1, NemesisCardType.Strike, CardEffect.DiscardCard, 1),
            Nemesis(CardIdentity.BasicHawkCopy, 1, NemesisCardType.Minion, CardEffect.GraveholdDamage, 1, life: 5),
            Nemesis(CardIdentity.BasicPoisonCopy, 1, NemesisCardType.Power, CardEffect.GraveholdDamage, 4, powerCount: 2, discardCost: 3),
            Nemesis(CardIdentity.BasicPoundCopy, 2, NemesisCardType.Strike, CardEffect.GraveholdDamage, 4),
            Nemesis(CardIdentity.BasicRendCopy, 2, NemesisCardType.Strike, CardEffect.LoseCharges, 2),
            Nemesis(CardIdentity.BasicSlamCopy, 2, NemesisCardType.Minion, CardEffect.GraveholdDamage, 2, life: 7),
            Nemesis(CardIdentity.BasicThrashCopy, 2, NemesisCardType.Power, CardEffect.GraveholdDamage, 5, powerCount: 2, discardCost: 4),
            Nemesis(CardIdentity.BasicTrashCopy, 3, NemesisCardType.Strike, CardEffect.DestroyCard, 1),
            Nemesis(CardIdentity.BasicWeaveCopy, 3, NemesisCardType.Minion, CardEffect.GraveholdDamage, 3, life: 9),
        }.ToDictionary(d => d.Identifier);

        private static readonly Dictionary<string, MarketSetupDefinition> MarketSetups = new[]
        {
            new MarketSetupDefinition
            {
                Identifier = "RandomSetup", Title = "Random",
                Slots = Slots(PlayerCardType.Gem, null, null, 3).Concat(Slots(PlayerCardType.Relic, null, null, 2)).Concat(Slots(PlayerCardType.Spell, null, null, 4)).ToList(),
            },
            new MarketSetupDefinition
            {
                Identifier = "Balanced", Title = "Balanced",
                Slots = Slots(PlayerCardType.Gem, null, 2, 1).Concat(Slots(PlayerCardType.Gem, 3, 3, 1)).Concat(Slots(PlayerCardType.Gem, 4, null, 1))
                    .Concat(Slots(PlayerCardType.Relic, null, 4, 1)).Concat(Slots(PlayerCardType.Relic, 5, null, 1))
                    .Concat(Slots(PlayerCardType.Spell, null, 3, 1)).Concat(Slots(PlayerCardType.Spell, 4, 4, 1)).Concat(Slots(PlayerCardType.Spell, 5, 5, 1)).Concat(Slots(PlayerCardType.Spell, 6, null, 1)).ToList(),
            },
        }.ToDictionary(m => m.Identifier);

        public static IEnumerable<string> MarketSetupIdentifiers { get { return MarketSetups.Keys; } }

        public static PlayerCardDefinition GetPlayerCardDefinition(string identifier)
        {
            return identifier != null && PlayerCards.TryGetValue(identifier, out var definition) ? definition : null;
        }

        // Mages the engine knows beside the MageIdentity ones: Mist, whom the new-game screen seats against each nemesis.
        private static readonly string[] OtherMages = { "Mist" };

        public static MageDefinition GetMageDefinition(string id)
        {
            if (!typeof(MageIdentity).GetProperties().Select(p => (string)p.GetValue(null)).Concat(OtherMages).Contains(id)) return null;
            return new MageDefinition
            {
                Identifier = id,
                Title = TitleOf(id),
                StartingHandDefinitions = new[] { "Crystal", "Crystal", "Crystal", "Crystal", "Spark" }.Select(GetPlayerCardDefinition).ToList(),
                StartingDeckDefinitions = new[] { "Crystal", "Crystal", "Crystal", "Spark", "Spark" }.Select(GetPlayerCardDefinition).ToList(),
            };
        }

        /// <summary>A nemesis (an available one, or one with rules of its own): its own three cards (one of each kind, one per
        /// tier) beside the basic cards.</summary>
        public static NemesisDefinition GetNemesisDefinition(string identifier)
        {
            if (!Constants.AvailableNemesisIdentifiers.Concat(SpecificTitles.Keys).Contains(identifier)) return null;
            return new NemesisDefinition
            {
                Identifier = identifier,
                Title = TitleOf(identifier),
                NemesisDeckDefinitions = new[]
                {
                    Nemesis(identifier + "Strike", 1, NemesisCardType.Strike, CardEffect.Unleash, 2, nemesis: identifier),
                    Nemesis(identifier + "Minion", 2, NemesisCardType.Minion, CardEffect.AnyMageDamage, 1, life: 6, nemesis: identifier),
                    Nemesis(identifier + "Power", 3, NemesisCardType.Power, CardEffect.GraveholdDamage, 6, powerCount: 2, discardCost: 5, nemesis: identifier),
                }.Concat(BasicNemesisCards.Values).ToList(),
                NemesisSpecificDeckCardDefinitions = identifier == "CrookedMask"
                    ? Enumerable.Range(0, 4).Select(_ => Corruption(identifier)).ToList() : new List<NemesisCardDefinition>(),
                NemesisSpecificDeckTitle = SpecificTitles.TryGetValue(identifier, out var title) ? title : null,
                NemesisSpecificBoardBody = identifier == "BlightLord" ? TaintedTrack : new string[0],
                DifficultyLevel = Difficulties[identifier],
            };
        }

        // The nemeses with a board or deck of their own: what it is called.
        private static readonly Dictionary<string, string> SpecificTitles = new Dictionary<string, string>
        {
            { "BlightLord", "Tainted Track" }, { "CarapaceQueen", "Husks" }, { "CrookedMask", "Corruptions" },
            { "PrinceOfGluttony", "Devoured" }, { "Rageborne", "Fury" }, { "TheWayward", "Positions" },
        };

        // How hard each nemesis is, from 1 (easiest).
        private static readonly Dictionary<string, int> Difficulties = new Dictionary<string, int>
        {
            { "AstralMaw", 3 }, { "CitadelOfBlood", 4 }, { "CovetousDeep", 3 }, { "DoomOfEphemera", 5 }, { "ManaFamine", 4 },
            { "PartingOfTheDeep", 6 }, { "PoisonsWeb", 2 }, { "RainOfMadness", 5 }, { "TheHungry", 2 }, { "TideOfIron", 4 },
            { "PrinceOfGluttony", 7 }, { "Rageborne", 3 }, { "SkyTyrantAlabath", 8 }, { "TheWayward", 6 },
            { "BlightLord", 6 }, { "CarapaceQueen", 4 }, { "CrookedMask", 5 },
        };

        // Blight Lord's tainted track: its token starts on the first place and each unleash moves it one on; a place's effect
        // happens when the token reaches it.
        public static readonly string[] TaintedTrack =
        {
            "", "", "Focusing or opening a breach costs 1 more Aether.", "The mage who played last loses their highest closed breach.",
            "The Blight Lord's max life becomes 40.", "Gravehold suffers 5 damage.", "The players lose.",
        };

        private static NemesisCardDefinition Corruption(string nemesis)
        {
            var definition = Nemesis(nemesis + "Corruption", 1, NemesisCardType.Special, CardEffect.None, 0, nemesis: nemesis);
            definition.IsCorruption = true;
            return definition;
        }

        public static BaseDefinition GetNemesisCardDefinition(string identifier)
        {
            if (identifier == null) return null;
            if (BasicNemesisCards.TryGetValue(identifier, out var basic)) return basic;
            return Constants.AvailableNemesisIdentifiers.Select(GetNemesisDefinition).SelectMany(n => n.NemesisCardDefinitions).FirstOrDefault(d => d.Identifier == identifier);
        }

        public static MarketSetupDefinition GetMarketSetupDefinition(string identifier)
        {
            return identifier != null && MarketSetups.TryGetValue(identifier, out var setup) ? setup : null;
        }

        /// <summary>"SkyTyrantAlabath" reads "Sky Tyrant Alabath".</summary>
        internal static string TitleOf(string identifier) { return Regex.Replace(identifier, "(?<=[a-z])(?=[A-Z0-9])", " "); }

        private static PlayerCardDefinition Player(string id, PlayerCardType type, int cost, int aether = 0, int damage = 0, CardEffect effect = CardEffect.None)
        {
            return new PlayerCardDefinition { Identifier = id, Title = TitleOf(id), PlayerCardType = type, Cost = cost, Aether = aether, Damage = damage, Effect = effect };
        }

        private static NemesisCardDefinition Nemesis(string id, int tier, NemesisCardType type, CardEffect effect, int amount, int life = 0, int powerCount = 0, int discardCost = 0, string nemesis = null)
        {
            return new NemesisCardDefinition
            {
                Identifier = id, Title = TitleOf(id.Replace("Copy", "")), NemesisIdentifier = nemesis, Tier = tier, Type = type,
                Effect = effect, Amount = amount, Life = life, PowerCount = powerCount, DiscardCost = discardCost,
            };
        }

        private static IEnumerable<MarketSetupSlot> Slots(PlayerCardType type, int? min, int? max, int count)
        {
            return Enumerable.Range(0, count).Select(_ => new MarketSetupSlot { CardType = type, MinimumCost = min, MaximumCost = max });
        }
    }
}
