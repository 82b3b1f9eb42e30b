// Stand-in for the rules engine's shared values (Handelabra.AeonsEnd.Engine): the enums (one value under every name the scripts use for it), identities, constants, log and turn orders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine.Model;

namespace Handelabra.AeonsEnd.Engine
{
    public enum AbilityTiming
    {
        AnyPhase,
        YourPhase,
        NemesisDrawPhase,
        AnyTurnOrderCardResolution,
    }

    public static class CardIdentity
    {
        public static string BasicBashCopy { get; } = "BasicBashCopy";
        public static string TutorialDragonopterContinuous { get; } = "TutorialDragonopterContinuous";
        public static string TutorialCraftedDamageCopy { get; } = "TutorialCraftedDamageCopy";
        public static string TutorialExtraSupply { get; } = "TutorialExtraSupply";
        public static string TutorialInvulnerability { get; } = "TutorialInvulnerability";
        public static string TutorialSpellbookCopy { get; } = "TutorialSpellbookCopy";
        public static string TutorialCraftedDamage { get; } = "TutorialCraftedDamage";
        public static string TutorialShuffleOneCardDragonling { get; } = "TutorialShuffleOneCardDragonling";
        public static string TutorialDestroyCardDeck { get; } = "TutorialDestroyCardDeck";
        public static string TutorialDragonling { get; } = "TutorialDragonling";
        public static string TutorialDragonopter { get; } = "TutorialDragonopter";
        public static string TutorialNormalSupply { get; } = "TutorialNormalSupply";
        public static string BasicBeatCopy { get; } = "BasicBeatCopy";
        public static string BasicHawkCopy { get; } = "BasicHawkCopy";
        public static string BasicHowlCopy { get; } = "BasicHowlCopy";
        public static string BasicPoisonCopy { get; } = "BasicPoisonCopy";
        public static string BasicPoundCopy { get; } = "BasicPoundCopy";
        public static string BasicRendCopy { get; } = "BasicRendCopy";
        public static string BasicSlamCopy { get; } = "BasicSlamCopy";
        public static string BasicThrashCopy { get; } = "BasicThrashCopy";
        public static string BasicTrashCopy { get; } = "BasicTrashCopy";
        public static string BasicWeaveCopy { get; } = "BasicWeaveCopy";
        public static string ResearchCopy { get; } = "ResearchCopy";
        public static string Flawcarver { get; } = "Flawcarver";
        public static string ConcentratedBlades { get; } = "ConcentratedBlades";
    }

    public enum CardType
    {
        Player = 0,
        PlayerCard = Player,
        Supply = Player,
        Nemesis = 1,
        NemesisDeck = Nemesis,
        NemesisEvent = Nemesis,
        NemesisTarget = Nemesis,
        TurnOrder = 2,
    }

    /// <summary>What the engine knows how to build: every identifier DefinitionCache reads.</summary>
    public static class Constants
    {
        public static string[] AvailableMageIdentifiers { get { return typeof(MageIdentity).GetProperties().Select(p => (string)p.GetValue(null)).Except(TutorialMageIdentifiers).ToArray(); } }
        // The tutorial's own mages, not among the available ones.
        private static readonly string[] TutorialMageIdentifiers = { MageIdentity.CoreTwo, MageIdentity.DovetailTwo, MageIdentity.LashTwo, MageIdentity.SrilTutorial, MageIdentity.Cat };
        public static string[] AvailableSupplyIdentifiers { get { return typeof(SupplyDeckIdentity).GetProperties().Select(p => (string)p.GetValue(null)).ToArray(); } }
        public static IEnumerable<string> AvailableNemesisIdentifiers { get { return typeof(NemesisIdentity).GetProperties().Select(p => (string)p.GetValue(null)); } }
        public static string[] AvailableBasicNemesisCardIdentifiers { get { return typeof(CardIdentity).GetProperties().Select(p => (string)p.GetValue(null)).Where(i => i.StartsWith("Basic")).ToArray(); } }
        public static IEnumerable<string> AvailableMarketSetupIdentifiers { get { return Model.Definitions.DefinitionCache.MarketSetupIdentifiers; } }
    }

    public enum ContinueReason
    {
        FinishCasting,
        EndMainPhase,
        SkipAbility,
        KeepCharge,
        ConfirmCast,
        SkipDestroyCard,
        SkipDiscardCard,
    }

    public enum Difficulty
    {
        Easy = 0,
        Casual = Easy,
        Medium = 1,
        NORMAL = Medium,
        Hard = 2,
        Expert = Hard,
        SuperHard = 3,
        Extinction = SuperHard,
        Heroic = SuperHard,
    }

    public enum EndingResult
    {
        // The mages won: the nemesis is defeated.
        VictoryAeons = 0,
        MageWin = VictoryAeons,
        NemesisWin = VictoryAeons,
        AchievedRuleLimit = VictoryAeons,
        DefeatedNemesisHouse = VictoryAeons,
        // The mages lost: Gravehold fell or every mage is exhausted.
        DefeatDoomGravehold = 1,
        HeroesWin = DefeatDoomGravehold,
    }

    public enum LocationType
    {
        Deck,
        HeroDeck = Deck,
        Hand,
        HeroHand = Hand,
        Discard,
        PlayArea,
        Breach,
        PrepArea = Breach,
        OutOfGame,
        Destroyed = OutOfGame,
        // Where a destroyed card has gone (DestroyCardActionView animates its view away from there).
        Play = OutOfGame,
        Villain,
        Creature,
        PlayerUses,
        HeroCharacterCard,
        Reveal,
        TurnOrderDeck,
        TurnOrderDiscard,
        Dungeon,
        TemptationDeck,
        Supply,
    }

    /// <summary>The engine's log: each message goes to the delegates of its level.</summary>
    public static class Log
    {
        public static event Action<string> DebugDelegate;
        public static event Action<string> WarningDelegate;
        public static event Action<string> ErrorDelegate;
        public static LogLevel Level { get; set; }

        internal static void Debug(string message) { DebugDelegate?.Invoke(message); }
        internal static void Warning(string message) { WarningDelegate?.Invoke(message); }
        internal static void Error(string message) { ErrorDelegate?.Invoke(message); }
    }

    public enum LogLevel
    {
        Normal,
    }

    public static class MageIdentity
    {
        public static string Akash { get; } = "Akash";
        public static string Dendrox { get; } = "Dendrox";
        public static string Diamon { get; } = "Diamon";
        public static string Dovetail { get; } = "Dovetail";
        public static string Haast { get; } = "Haast";
        public static string Lash { get; } = "Lash";
        public static string Rionn { get; } = "Rionn";
        public static string Verek { get; } = "Verek";
        public static string Fume { get; } = "Fume";
        public static string Seril { get; } = "Seril";
        public static string Core { get; } = "Core";
        public static string Vykona { get; } = "Vykona";
        public static string Umbra { get; } = "Umbra";
        public static string Auric { get; } = "Auric";
        public static string Briar { get; } = "Briar";
        public static string Arc { get; } = "Arc";
        public static string CoreTwo { get; } = "CoreTwo";
        public static string DovetailTwo { get; } = "DovetailTwo";
        public static string LashTwo { get; } = "LashTwo";
        public static string SrilTutorial { get; } = "SrilTutorial";
        public static string Cat { get; } = "Cat";
    }

    public static class NemesisCardSleeveIdentity
    {
        public static string Copaper { get; } = "Copaper";
        public static string Dragonbone { get; } = "Dragonbone";
        public static string Gold { get; } = "Gold";
        public static string Iron { get; } = "Iron";
        public static string Platinum { get; } = "Platinum";
        public static string Silver { get; } = "Silver";
        public static string Adamantine { get; } = "Adamantine";
    }

    public enum NemesisCardType
    {
        Special,
        Bacstian,   // a card that takes the players' sleeve and a nemesis target's back (CardBackView)
        Minion,
        Strike,
        Power,
    }

    public static class NemesisIdentity
    {
        public static string AstralMaw { get; } = "AstralMaw";
        public static string CitadelOfBlood { get; } = "CitadelOfBlood";
        public static string CovetousDeep { get; } = "CovetousDeep";
        public static string DoomOfEphemera { get; } = "DoomOfEphemera";
        public static string ManaFamine { get; } = "ManaFamine";
        public static string PartingOfTheDeep { get; } = "PartingOfTheDeep";
        public static string PoisonsWeb { get; } = "PoisonsWeb";
        public static string RainOfMadness { get; } = "RainOfMadness";
        public static string TheHungry { get; } = "TheHungry";
        public static string TideOfIron { get; } = "TideOfIron";
        public static string PrinceOfGluttony { get; } = "PrinceOfGluttony";
        public static string RageborneHorde { get; } = "Rageborne";
        public static string SkyTyrantAlabath { get; } = "SkyTyrantAlabath";
        public static string TheWayward { get; } = "TheWayward";
    }

    public static class PlayerCardSleeveIdentity
    {
        public static string Fang { get; } = "Fang";
        public static string Cosmic { get; } = "Cosmic";
        public static string Mechanaught { get; } = "Mechanaught";
        public static string Frost { get; } = "Frost";
        public static string Ruby { get; } = "Ruby";
        public static string Sapphire { get; } = "Sapphire";
        public static string Amethyst { get; } = "Amethyst";
        public static string Emerald { get; } = "Emerald";
        public static string Sunstone { get; } = "Sunstone";
        public static string Amber { get; } = "Amber";
        public static string Obsidian { get; } = "Obsidian";
        public static string Onyx { get; } = "Onyx";
        public static string Onyx2 { get; } = "Onyx2";
        public static string TimbalBlade { get; } = "TimbalBlade";
        public static string DiamonOriginal { get; } = "DiamonOriginal";
        public static string OnyxAlt { get; } = "OnyxAlt";
        public static string VykonaArmored { get; } = "VykonaArmored";
        public static string UmbraOriginal { get; } = "UmbraOriginal";
        public static string AurumOriginal { get; } = "AurumOriginal";
        public static string AzalinaArtisan { get; } = "AzalinaArtisan";
        public static string VitalityAquatic { get; } = "VitalityAquatic";
        public static string FireAquatic { get; } = "FireAquatic";
        public static string FurySleeve { get; } = "FurySleeve";
        public static string Arclight { get; } = "Arclight";
    }

    public enum PlayerCardType
    {
        Gem,
        Relic,
        Spell,
    }

    public enum SelectBreachReason
    {
        Activate,
        Prep,
        Destroy,
        Focus,
    }

    public enum SelectCardReason
    {
        Destroy,
        Discard,
        Gain,
        Cast,
        ReturnToHand,
        Choice,
        DeckPeek,
        Shuffle,
    }

    public enum SelectTurnTakerReason
    {
        Life,
        Discard,
        DestroyCards,
        Draw,
        GainTainted,
        GainCharges,
        RemoveCharges,
        MostBreaches,
        TakeCrookedMaskNemesisDamage,
        DealDamage,
        Tempo,
    }

    public enum StateType
    {
        CloseCasting,
        LightYourCasters,
        Discard,
        DrawGraveDice,
        DrawSpellCards,
        GraveTwist,
        MinionAttack,
    }

    public static class SupplyDeckIdentity
    {
        public static string Crux { get; } = "Crux";
        public static string Fire { get; } = "Fire";
        public static string Protection { get; } = "Protection";
        public static string Force { get; } = "Force";
        public static string Ruin { get; } = "Ruin";
        public static string Spirit { get; } = "Spirit";
        public static string Time { get; } = "Time";
        public static string Tools { get; } = "Tools";
        public static string Vitality { get; } = "Vitality";
        public static string Illusion { get; } = "Illusion";
        public static string Highrisers { get; } = "Highrisers";
        public static string Flint { get; } = "Flint";
        public static string Hazard { get; } = "Hazard";
        public static string Metamorphosis { get; } = "Metamorphosis";
    }

    /// <summary>What a turn order card stands for: the identifiers of the turn takers (or the nemesis) it names.</summary>
    [Serializable]
    public struct TurnOrder
    {
        private readonly string[] identifiers;

        public TurnOrder(params string[] cardIdentifiers) { identifiers = cardIdentifiers ?? new string[0]; NemesisEffect = false; }

        public IEnumerable<string> Identifiers { get { return identifiers ?? new string[0]; } }
        public bool NemesisEffect { get; set; }
        public static TurnOrder Villainous { get { return new TurnOrder("Nemesis") { NemesisEffect = true }; } }

        /// <summary>The turn order a turn order card's identifier ("TurnOrder-" and the names it shows) stands for.</summary>
        public static bool TryParse(string identifier, out TurnOrder turnOrder)
        {
            const string prefix = "TurnOrder-";
            bool found = identifier != null && identifier.StartsWith(prefix) && identifier.Length > prefix.Length;
            turnOrder = found ? identifier == prefix + "Nemesis" ? Villainous : new TurnOrder(identifier.Substring(prefix.Length).Split(new[] { ", " }, StringSplitOptions.None)) : default(TurnOrder);
            return found;
        }
        public static bool operator ==(TurnOrder a, TurnOrder b) { return a.NemesisEffect == b.NemesisEffect && a.Identifiers.SequenceEqual(b.Identifiers); }
        public static bool operator !=(TurnOrder a, TurnOrder b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is TurnOrder t && t == this; }
        public override int GetHashCode() { return string.Join(",", Identifiers).GetHashCode(); }
        public override string ToString() { return string.Join(", ", Identifiers); }
    }
}
