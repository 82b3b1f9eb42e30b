// Stand-in for Engine (Handelabra.AeonsEnd.Engine): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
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
        public static string BasicBashCopy { get; set; }
        public static string TutorialDragonopterContinuous { get; set; }
        public static string TutorialCraftedDamageCopy { get; set; }
        public static string TutorialExtraSupply { get; set; }
        public static string TutorialInvulnerability { get; set; }
        public static string TutorialSpellbookCopy { get; set; }
        public static string TutorialCraftedDamage { get; set; }
        public static string TutorialShuffleOneCardDragonling { get; set; }
        public static string TutorialDestroyCardDeck { get; set; }
        public static string TutorialDragonling { get; set; }
        public static string TutorialDragonopter { get; set; }
        public static string TutorialNormalSupply { get; set; }
        public static string BasicBeatCopy { get; set; }
        public static string BasicHawkCopy { get; set; }
        public static string BasicHowlCopy { get; set; }
        public static string BasicPoisonCopy { get; set; }
        public static string BasicPoundCopy { get; set; }
        public static string BasicRendCopy { get; set; }
        public static string BasicSlamCopy { get; set; }
        public static string BasicThrashCopy { get; set; }
        public static string BasicTrashCopy { get; set; }
        public static string BasicWeaveCopy { get; set; }
        public static string ResearchCopy { get; set; }
        public static string Flawcarver { get; set; }
        public static string ConcentratedBlades { get; set; }
    }

    public enum CardType
    {
        NemesisEvent,
        Supply,
        NemesisDeck,
        NemesisTarget,
        Nemesis,
        Player,
        TurnOrder,
        PlayerCard,
    }

    public static class Constants
    {
        public static string[] AvailableMageIdentifiers { get; set; }
        public static string[] AvailableSupplyIdentifiers { get; set; }
        public static IEnumerable<string> AvailableNemesisIdentifiers { get; set; }
        public static string[] AvailableBasicNemesisCardIdentifiers { get; set; }
        public static IEnumerable<string> AvailableMarketSetupIdentifiers { get; set; }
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
        Easy,
        Heroic,
        Casual,
        Expert,
        Extinction,
        Medium,
        Hard,
        SuperHard,
        NORMAL,
    }

    public enum EndingResult
    {
        AchievedRuleLimit,
        DefeatedNemesisHouse,
        NemesisWin,
        MageWin,
        VictoryAeons,
        DefeatDoomGravehold,
        HeroesWin,
    }

    public enum LocationType
    {
        HeroDeck,
        PlayArea,
        HeroHand,
        PrepArea,
        Breach,
        Discard,
        Play,
        Villain,
        Hand,
        PlayerUses,
        HeroCharacterCard,
        Reveal,
        OutOfGame,
        Deck,
        Creature,
        TurnOrderDiscard,
        TurnOrderDeck,
        Destroyed,
        Dungeon,
        TemptationDeck,
    }

    public static class Log
    {
        public static event Action<string> DebugDelegate;
        public static event Action<string> WarningDelegate;
        public static event Action<string> ErrorDelegate;
        public static LogLevel Level { get; set; }
    }

    public enum LogLevel
    {
        Normal,
    }

    public static class MageIdentity
    {
        public static string Akash { get; set; }
        public static string Dendrox { get; set; }
        public static string Diamon { get; set; }
        public static string Dovetail { get; set; }
        public static string Haast { get; set; }
        public static string Lash { get; set; }
        public static string Rionn { get; set; }
        public static string Verek { get; set; }
        public static string Fume { get; set; }
        public static string Seril { get; set; }
        public static string Core { get; set; }
        public static string Vykona { get; set; }
        public static string Umbra { get; set; }
        public static string Auric { get; set; }
        public static string Briar { get; set; }
        public static string Arc { get; set; }
        public static string CoreTwo { get; set; }
        public static string DovetailTwo { get; set; }
        public static string LashTwo { get; set; }
        public static string SrilTutorial { get; set; }
        public static string Cat { get; set; }
    }

    public static class NemesisCardSleeveIdentity
    {
        public static string Copaper { get; set; }
        public static string Dragonbone { get; set; }
        public static string Gold { get; set; }
        public static string Iron { get; set; }
        public static string Platinum { get; set; }
        public static string Silver { get; set; }
        public static string Adamantine { get; set; }
    }

    public enum NemesisCardType
    {
        Special,
        Bacstian,
        Minion,
        Strike,
    }

    public static class NemesisIdentity
    {
        public static string AstralMaw { get; set; }
        public static string CitadelOfBlood { get; set; }
        public static string CovetousDeep { get; set; }
        public static string DoomOfEphemera { get; set; }
        public static string ManaFamine { get; set; }
        public static string PartingOfTheDeep { get; set; }
        public static string PoisonsWeb { get; set; }
        public static string RainOfMadness { get; set; }
        public static string TheHungry { get; set; }
        public static string TideOfIron { get; set; }
        public static string PrinceOfGluttony { get; set; }
        public static string RageborneHorde { get; set; }
        public static string SkyTyrantAlabath { get; set; }
        public static string TheWayward { get; set; }
    }

    public static class PlayerCardSleeveIdentity
    {
        public static string Fang { get; set; }
        public static string Cosmic { get; set; }
        public static string Mechanaught { get; set; }
        public static string Frost { get; set; }
        public static string Ruby { get; set; }
        public static string Sapphire { get; set; }
        public static string Amethyst { get; set; }
        public static string Emerald { get; set; }
        public static string Sunstone { get; set; }
        public static string Amber { get; set; }
        public static string Obsidian { get; set; }
        public static string Onyx { get; set; }
        public static string Onyx2 { get; set; }
        public static string TimbalBlade { get; set; }
        public static string DiamonOriginal { get; set; }
        public static string OnyxAlt { get; set; }
        public static string VykonaArmored { get; set; }
        public static string UmbraOriginal { get; set; }
        public static string AurumOriginal { get; set; }
        public static string AzalinaArtisan { get; set; }
        public static string VitalityAquatic { get; set; }
        public static string FireAquatic { get; set; }
        public static string FurySleeve { get; set; }
        public static string Arclight { get; set; }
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
        public static string Crux { get; set; }
        public static string Fire { get; set; }
        public static string Protection { get; set; }
        public static string Force { get; set; }
        public static string Ruin { get; set; }
        public static string Spirit { get; set; }
        public static string Time { get; set; }
        public static string Tools { get; set; }
        public static string Vitality { get; set; }
        public static string Illusion { get; set; }
        public static string Highrisers { get; set; }
        public static string Flint { get; set; }
        public static string Hazard { get; set; }
        public static string Metamorphosis { get; set; }
    }

    public struct TurnOrder
    {
        public TurnOrder(params string[] cardIdentifiers) { }
        public bool NemesisEffect { get; set; }
        public static TurnOrder Villainous { get; set; }
        public static bool operator ==(TurnOrder a, TurnOrder b) { throw new NotImplementedException(); }
        public static bool operator !=(TurnOrder a, TurnOrder b) { throw new NotImplementedException(); }
    }
}
