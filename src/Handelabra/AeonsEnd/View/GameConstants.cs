/*
 * Holds the view layer's fixed tables and tunable values: identifier lists for nemeses, mages,
 * supply decks, basic nemesis cards, sleeves, backgrounds and skins, tutorial setup, file names,
 * stored-preference keys with their defaults, sorting orders, sound keys, difficulty labels and
 * store identifiers. Most members are constants or read-only arrays. The animation and full-card
 * durations are different: each read recomputes them from the player's stored speed preference,
 * and they return zero while the game view is replaying. The speed curve behind them is built on
 * the first read of AnimationSpeedFactor and reused after that.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// A static holder with no instance state. Marking an array readonly fixes only the reference,
    /// so its elements can still be assigned. Fields without readonly or const, such as the
    /// dictionaries and the sorting defaults, can be replaced at run time.
    /// </summary>
    public static class GameConstants
    {
        /// <summary>
        /// The full nemesis roster. Every entry of CoreGameNemesisIdentifiers also appears here, in
        /// the same order, followed by four more.
        /// </summary>
        public static readonly string[] AvailableNemesisIdentifiers = new[]
        {
            NemesisIdentity.AstralMaw,
            NemesisIdentity.CitadelOfBlood,
            NemesisIdentity.CovetousDeep,
            NemesisIdentity.DoomOfEphemera,
            NemesisIdentity.ManaFamine,
            NemesisIdentity.PartingOfTheDeep,
            NemesisIdentity.PoisonsWeb,
            NemesisIdentity.RainOfMadness,
            NemesisIdentity.TheHungry,
            NemesisIdentity.TideOfIron,

            // New for Promo pack:
            NemesisIdentity.PrinceOfGluttony,

            NemesisIdentity.RageborneHorde,
            NemesisIdentity.SkyTyrantAlabath,
            NemesisIdentity.TheWayward
        };

        /// <summary>
        /// Matches the first ten entries of AvailableNemesisIdentifiers, in the same order.
        /// </summary>
        public static readonly string[] CoreGameNemesisIdentifiers = new[]
        {
            NemesisIdentity.AstralMaw,
            NemesisIdentity.CitadelOfBlood,
            NemesisIdentity.CovetousDeep,
            NemesisIdentity.DoomOfEphemera,
            NemesisIdentity.ManaFamine,
            NemesisIdentity.PartingOfTheDeep,
            NemesisIdentity.PoisonsWeb,
            NemesisIdentity.RainOfMadness,
            NemesisIdentity.TheHungry,
            NemesisIdentity.TideOfIron
        };

        /// <summary>
        /// Sixteen mages. The first eight equal CoreGameMageIdentifiers in order, and the rest
        /// start with Fume. The trailing comma after the last entry is legal C#.
        /// </summary>
        public static readonly string[] AvailableMageIdentifiers = new[]
        {
            MageIdentity.Akash,
            MageIdentity.Dendrox,
            MageIdentity.Diamon,
            MageIdentity.Dovetail,
            MageIdentity.Haast,
            MageIdentity.Lash,
            MageIdentity.Rionn,
            MageIdentity.Verek,
            MageIdentity.Fume,

            // New for Promo pack:
            MageIdentity.Seril,

            MageIdentity.Core,
            MageIdentity.Vykona,
            MageIdentity.Umbra,
            MageIdentity.Auric,
            MageIdentity.Briar,
            MageIdentity.Arc,
        };

        /// <summary>
        /// Matches the first eight entries of AvailableMageIdentifiers.
        /// </summary>
        public static readonly string[] CoreGameMageIdentifiers = new[]
        {
            MageIdentity.Akash,
            MageIdentity.Dendrox,
            MageIdentity.Diamon,
            MageIdentity.Dovetail,
            MageIdentity.Haast,
            MageIdentity.Lash,
            MageIdentity.Rionn,
            MageIdentity.Verek
        };

        /// <summary>
        /// The first nine entries match CoreGameSupplyIdentifiers in order. The five after them
        /// carry trailing comments naming where they come from.
        /// </summary>
        public static readonly string[] AvailableSupplyIdentifiers = new[]
        {
            SupplyDeckIdentity.Crux,
            SupplyDeckIdentity.Fire,
            SupplyDeckIdentity.Protection,
            SupplyDeckIdentity.Force,
            SupplyDeckIdentity.Ruin,
            SupplyDeckIdentity.Spirit,
            SupplyDeckIdentity.Time,
            SupplyDeckIdentity.Tools,
            SupplyDeckIdentity.Vitality,
            SupplyDeckIdentity.Illusion, // Time Eons
            SupplyDeckIdentity.Highrisers, // Seaholm collab
            SupplyDeckIdentity.Flint, // Water Eons
            SupplyDeckIdentity.Hazard, // Ruin Eons
            SupplyDeckIdentity.Metamorphosis // Form Eons
        };

        public static readonly string[] CoreGameSupplyIdentifiers = new[]
        {
            SupplyDeckIdentity.Crux,
            SupplyDeckIdentity.Fire,
            SupplyDeckIdentity.Protection,
            SupplyDeckIdentity.Force,
            SupplyDeckIdentity.Ruin,
            SupplyDeckIdentity.Spirit,
            SupplyDeckIdentity.Time,
            SupplyDeckIdentity.Tools,
            SupplyDeckIdentity.Vitality
        };

        /// <summary>
        /// Eleven basic nemesis card copies. The first seven equal
        /// CoreGameBasicNemesisCardIdentifiers in order.
        /// </summary>
        public static readonly string[] AvailableBasicNemesisCardIdentifiers = new[]
        {
            CardIdentity.BasicBashCopy,
            CardIdentity.BasicBeatCopy,
            CardIdentity.BasicHawkCopy,
            CardIdentity.BasicHowlCopy,
            CardIdentity.BasicPoisonCopy,
            CardIdentity.BasicPoundCopy,
            CardIdentity.BasicRendCopy,
            CardIdentity.BasicSlamCopy,
            CardIdentity.BasicThrashCopy,
            CardIdentity.BasicTrashCopy,
            CardIdentity.BasicWeaveCopy
        };

        public static readonly string[] CoreGameBasicNemesisCardIdentifiers = new[]
        {
            CardIdentity.BasicBashCopy,
            CardIdentity.BasicBeatCopy,
            CardIdentity.BasicHawkCopy,
            CardIdentity.BasicHowlCopy,
            CardIdentity.BasicPoisonCopy,
            CardIdentity.BasicPoundCopy,
            CardIdentity.BasicRendCopy
        };

        /// <summary>
        /// Key for the player's chosen custom player card sleeve, chosen from the sleeve lists
        /// below.
        /// </summary>
        public const string CustomPlayerCardSleeveKey = "CustomPlayerCardSleeve";

        /// <summary>
        /// Eleven sleeves, each also present in AvailablePlayerCardSleeveIdentifiers. OnyxAlt is
        /// last here but sits after DiamonOriginal in the full list, so the two lists do not share
        /// a common prefix past Onyx2.
        /// </summary>
        public static readonly string[] CoreGamePlayerCardSleeveIdentifiers = new[]
        {
            PlayerCardSleeveIdentity.Frost,
            PlayerCardSleeveIdentity.Ruby,
            PlayerCardSleeveIdentity.Sapphire,
            PlayerCardSleeveIdentity.Amethyst,
            PlayerCardSleeveIdentity.Emerald,
            PlayerCardSleeveIdentity.Sunstone,
            PlayerCardSleeveIdentity.Amber,
            PlayerCardSleeveIdentity.Obsidian,
            PlayerCardSleeveIdentity.Onyx,
            PlayerCardSleeveIdentity.Onyx2,
            PlayerCardSleeveIdentity.OnyxAlt //AE1 Eighth Mage
        };

        /// <summary>
        /// Twenty-four sleeves. Fang, Cosmic and Mechanaught are also the keys of AvailableSkins,
        /// so only those sleeves offer skins beyond the default.
        /// </summary>
        public static readonly string[] AvailablePlayerCardSleeveIdentifiers = new[]
        {
            PlayerCardSleeveIdentity.Frost,
            PlayerCardSleeveIdentity.Ruby,
            PlayerCardSleeveIdentity.Sapphire,
            PlayerCardSleeveIdentity.Amethyst,
            PlayerCardSleeveIdentity.Emerald,
            PlayerCardSleeveIdentity.Sunstone,
            PlayerCardSleeveIdentity.Amber,
            PlayerCardSleeveIdentity.Obsidian,
            PlayerCardSleeveIdentity.Onyx,
            PlayerCardSleeveIdentity.Onyx2,
            PlayerCardSleeveIdentity.Fang,

            PlayerCardSleeveIdentity.Cosmic,

            PlayerCardSleeveIdentity.TimbalBlade,
            PlayerCardSleeveIdentity.DiamonOriginal,
            PlayerCardSleeveIdentity.OnyxAlt,

            PlayerCardSleeveIdentity.VykonaArmored,
            PlayerCardSleeveIdentity.UmbraOriginal,
            PlayerCardSleeveIdentity.AurumOriginal,

            PlayerCardSleeveIdentity.AzalinaArtisan,

            PlayerCardSleeveIdentity.VitalityAquatic,
            PlayerCardSleeveIdentity.FireAquatic,
            PlayerCardSleeveIdentity.FurySleeve,

            PlayerCardSleeveIdentity.Arclight,
            PlayerCardSleeveIdentity.Mechanaught
        };

        /// <summary>
        /// Key for the player's chosen custom nemesis card sleeve.
        /// </summary>
        public const string CustomNemesisCardSleeveKey = "CustomNemesisCardSleeve";

        /// <summary>
        /// Six sleeves. AvailableNemesisCardSleeveIdentifiers holds these six plus Adamantine in
        /// the second position.
        /// </summary>
        public static readonly string[] CoreGameNemesisCardSleeveIdentifiers = new[]
        {
            NemesisCardSleeveIdentity.Copaper,
            NemesisCardSleeveIdentity.Dragonbone,
            NemesisCardSleeveIdentity.Gold,
            NemesisCardSleeveIdentity.Iron,
            NemesisCardSleeveIdentity.Platinum,
            NemesisCardSleeveIdentity.Silver
        };

        public static readonly string[] AvailableNemesisCardSleeveIdentifiers = new[]
        {
            NemesisCardSleeveIdentity.Copaper,
            NemesisCardSleeveIdentity.Adamantine,
            NemesisCardSleeveIdentity.Dragonbone,
            NemesisCardSleeveIdentity.Gold,
            NemesisCardSleeveIdentity.Iron,
            NemesisCardSleeveIdentity.Platinum,
            NemesisCardSleeveIdentity.Silver
        };

        public const string CustomBackgroundKey = "CustomBackground";

        /// <summary>
        /// Used as the first entry of both background lists, so a change to the default name
        /// carries through to them.
        /// </summary>
        public const string DefaultBackgroundIdentifier = "Default";

        /// <summary>
        /// Holds the same fourteen entries, in the same order, as AvailableBackgroundIdentifiers.
        /// </summary>
        public static readonly string[] CoreGameBackgroundIdentifiers = new[]
        {
            DefaultBackgroundIdentifier, // Space
            "Space2",
            "Space3",
            "Space4",
            "Nesting",
            "Nebula",
            "Nexar",
            "Craters",
            "Earth",
            "Bark",
            "Coliseum",
            "ArcadiaTheater",
            "TheHatch",
            "BurningCorpse"
        };

        /// <summary>
        /// Identical to CoreGameBackgroundIdentifiers. The trailing comment records a background
        /// that is deliberately left out of this list.
        /// </summary>
        public static readonly string[] AvailableBackgroundIdentifiers = new[]
        {
            DefaultBackgroundIdentifier, // Space
            "Space2",
            "Space3",
            "Space4",
            "Nesting",
            "Nebula",
            "Nexar",
            "Craters",
            "Earth",
            "Bark",
            "Coliseum",
            "ArcadiaTheater",
            "TheHatch",
            "BurningCorpse"
            // EternalWar does not appear in Options Menu
        };

        /// <summary>
        /// Unlike the other Custom keys it ends in a hyphen, because it is a prefix rather than a
        /// complete key.
        /// </summary>
        public const string CustomSkinKeyPrefix = "CustomSkin-";

        /// <summary>
        /// Contains only "Default", which is also the first entry of every array in AvailableSkins.
        /// </summary>
        public static readonly string[] CoreGameSkinIdentifiers = new[]
        {
            "Default"
        };

        /// <summary>
        /// Maps a player card sleeve identity to the skins it offers, and each list starts with
        /// "Default". A sleeve without an entry here makes the indexer throw KeyNotFoundException,
        /// whereas TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, string[]> AvailableSkins = new Dictionary<string, string[]>
        {
            { PlayerCardSleeveIdentity.Fang,
                new[]
                {
                    "Default",
                    "RedFangSkin"
                }
            },
            { PlayerCardSleeveIdentity.Cosmic,
                new[]
                {
                    "Default",
                    "SolsticePowerUp",
                    "BerserkerSkin"
                }
            },
            { PlayerCardSleeveIdentity.Mechanaught,
                new[]
                {
                    "Default",
                    "MechanaughtSkin"
                }
            }
        };

        /// <summary>
        /// None of these five tutorial mages appear in AvailableMageIdentifiers or
        /// CoreGameMageIdentifiers.
        /// </summary>
        public static readonly string[] TutorialMageIdentifiers = new[]
        {
            MageIdentity.CoreTwo,
            MageIdentity.DovetailTwo,
            MageIdentity.LashTwo,
            MageIdentity.SrilTutorial,
            MageIdentity.Cat
        };

        /// <summary>
        /// The three supply cards used in the tutorial.
        /// </summary>
        public static readonly string[] TutorialSupplyCardIdentifiers = new[]
        {
            CardIdentity.ResearchCopy,
            CardIdentity.Flawcarver,
            CardIdentity.ConcentratedBlades
        };

        /// <summary>
        /// The tutorial's single basic nemesis card, which is also the first entry of the core
        /// basic list.
        /// </summary>
        public static readonly string[] TutorialNemesisCardIdentifiers = new[]
        {
            CardIdentity.BasicBashCopy
        };

        /// <summary>
        /// The scripted first-round turn order has seven entries, each built from one card
        /// identity. TutorialExtraSupply appears three times in a row.
        /// </summary>
        public static readonly TurnOrder[] TutorialRoundOneTurnOrder = new[]
        {
            new TurnOrder(CardIdentity.TutorialDragonopterContinuous),
            new TurnOrder(CardIdentity.TutorialCraftedDamageCopy),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialExtraSupply),
            new TurnOrder(CardIdentity.TutorialInvulnerability),
            new TurnOrder(CardIdentity.TutorialSpellbookCopy)
        };

        /// <summary>
        /// Two TurnOrder objects. The first is built from four identities, and its NemesisEffect is
        /// set by an object initializer after the constructor runs. The second matches round one's
        /// seven positions, except that it uses TutorialDragonopter first and TutorialNormalSupply
        /// in place of TutorialExtraSupply.
        /// </summary>
        public static readonly TurnOrder[] TutorialRoundTwoTurnOrder = new[]
        {
            new TurnOrder(CardIdentity.TutorialCraftedDamage,
                          CardIdentity.TutorialShuffleOneCardDragonling,
                          CardIdentity.TutorialDestroyCardDeck,
                          CardIdentity.TutorialDragonling)
                { NemesisEffect = true },
            new TurnOrder(CardIdentity.TutorialDragonopter,
                          CardIdentity.TutorialCraftedDamageCopy,
                          CardIdentity.TutorialNormalSupply,
                          CardIdentity.TutorialNormalSupply,
                          CardIdentity.TutorialNormalSupply,
                          CardIdentity.TutorialInvulnerability,
                          CardIdentity.TutorialSpellbookCopy)
        };

        public const int TutorialAutoDiscardTurnIndexExpiry = 8;

        public const string WebsiteURL = @"http://www.game-site.example";

        /// <summary>
        /// Save names are built as this prefix plus the name plus SaveGameSuffix, so the continue
        /// save becomes save-ContinueGame.dat. End-game files start with EndGame- and never match
        /// the save-file test, so RemoveContinue leaves them in place.
        /// </summary>
        public const string SaveGameFilenamePrefix = @"save-";
        public const string EndGameFilenamePrefix = @"EndGame-";
        /// <summary>
        /// The log and its copy live in the save folder. RemoveContinue deletes the log, and
        /// CopyLogFile copies it over the copy.
        /// </summary>
        public const string LogFilename = @"log.txt";
        public const string LogCopyFilename = @"log-copy.txt";
        public const string SaveGameSuffix = ".dat";
        public const string ContinueFilename = @"ContinueGame";
        /// <summary>
        /// The serializer matches these two markers anywhere in a file name, not only at the start.
        /// </summary>
        public const string FeedbackFilenamePrefix = @"Feedback";
        public const string UndoFilenamePrefix = @"Undo";

        /// <summary>
        /// Plain constants: unlike the durations below, they are not passed through
        /// GetAnimationDuration and are not zeroed during replay.
        /// </summary>
        public const float TooltipShowDelay = .5f;
        public const float TooltipHideDelay = 2.0f;

        /// <summary>
        /// Ordering choices for the nemesis and mage selections. Both default to ReleaseDate.
        /// </summary>
        public enum CardSorting
        {
            ReleaseDate,
            Alphabetical,
            Difficulty
        }

        #region Persistent Player Settings

        /// <summary>
        /// A stored-preference key paired with its default. The default is a writable static field,
        /// not a const.
        /// </summary>
        public const string NemesisSortingKey = @"NemesisSorting";
        public static CardSorting NemesisSortingDefaultValue = CardSorting.ReleaseDate;

        public const string MageSortingKey = @"MageSorting";
        public static CardSorting MageSortingDefaultValue = CardSorting.ReleaseDate;

        /// <summary>
        /// Keys for a stored screen width and height. No default is defined for either.
        /// </summary>
        public const string ScreenResolutionWidthKey = @"ScreenResolutionWidth";

        public const string ScreenResolutionHeightKey = @"ScreenResolutionHeight";

        /// <summary>
        /// Unlike the durations further down, this pause is a plain field, so it is neither scaled
        /// by animation speed nor zeroed during replay.
        /// </summary>
        public static float DestroyFullCardPauseDuration = 0.25f;

        #endregion

        #region Sorting Orders

        /// <summary>
        /// A bounce scale factor, plus the touch timing windows: 0.35 between taps for a double
        /// tap, and 1 for a long press.
        /// </summary>
        public const float EffectSourceBounceScale = 1.2f;
        public const float MobileDoubleTapDelay = .35f;
        public const float MobileLongPressDelay = 1f;

        /// <summary>
        /// Within one sorting layer, Unity draws higher sorting orders in front of lower ones, so
        /// tooltips (100) and full-card animations (200) cover everything else listed. Several
        /// entries share a value (1, 2 and 5), which places them at the same depth.
        /// </summary>
        public const int PreppedSpellSortingOrder = 1;
        public const int DimmingPanelSortingOrder = 1;
        public const int ChargePanelSortingOrder = 2;
        public const int ContinueButtonSortingOrder = 2;
        public const int ActivationButtonSortingOrder = 2;
        public const int ZoomMageSortingOrder = 5;
        public const int ZoomMagePreppedSpellSortingOrder = 5;
        public const int RevealAreaSortingOrder = 10;
        public const int SelectEffectSortingOrder = 15;
        public const int TooltipSortingOrder = 100;
        public const int FullCardAnimationSortingOrder = 200;

        #endregion

        #region Sorting Layer Names

        /// <summary>
        /// Unity looks sorting layers up by name, so these strings must match the layers defined in
        /// the project's settings.
        /// </summary>
        public const string SortingLayerFront = @"Front";
        public const string SortingLayerBack = @"Back";

        #endregion

        #region Animation Durations

        /// <summary>
        /// Each duration goes through GetAnimationDuration on every access, so it reflects the
        /// current speed preference. For example, FadeDuration is 0.3 at the default setting, 0.6
        /// at the slowest and 0.075 at the fastest.
        /// </summary>
        public static float FadeDuration => GetAnimationDuration(0.3f);
        public static float CardMoveDuration => GetAnimationDuration(0.25f);
        public static float PanelMoveDuration => GetAnimationDuration(1f);
        public static float MagePanelMoveDuration => GetAnimationDuration(1f);
        public static float MagePanelSwapPauseDuration => GetAnimationDuration(0.2f);
        public static float CardZoomDuration => GetAnimationDuration(0.3f);
        public static float CardFlipDuration => GetAnimationDuration(0.6f);
        public static float ShuffleAnimationDuration => GetAnimationDuration(0.07f);
        public static float ControlBounceDuration => GetAnimationDuration(0.3f);
        public static float NemesisCardPlayDuration => GetAnimationDuration(1f);
        public static float NemesisEffectChangeDuration => GetAnimationDuration(1f);
        public static float BreachFocusDuration => GetAnimationDuration(1f);
        public static float DestroyCardDuration => GetAnimationDuration(1f);

        public static float ShowFullCardDuration => GetAnimationDuration(1f);

        /// <summary>
        /// Divides the canonical duration by AnimationSpeedFactor. For example, CardFlipDuration's
        /// 0.6 becomes 0.15 when the factor is 4.
        /// </summary>
        public static float GetAnimationDuration(float canonicalDuration)
        {
            // During a replay every animation takes zero time, whatever the player's speed
            // setting.
            if (GameViewController.IsReplaying)
                return 0;

            return canonicalDuration / AnimationSpeedFactor;
        }

        #endregion

        #region Animation Speed

        /// <summary>
        /// The stored value is read as a position on a curve keyed from 0 to 1. The default of 0.5
        /// lands on a factor of 1, which leaves every canonical duration unchanged.
        /// </summary>
        public const string AnimationSpeedKey = @"AnimationSpeed";

        public const float AnimationSpeedDefaultValue = .5f;

        /// <summary>
        /// Applied after the curve. At 1 it leaves the factor as it is, and any smaller value would
        /// lengthen every duration.
        /// </summary>
        const float SuperSlowMotionFactor = 1f;

        /// <summary>
        /// Created on the first read of AnimationSpeedFactor and reused for the rest of the run.
        /// </summary>
        static AnimationCurve AnimationSpeedCurve;

        /// <summary>
        /// The factor ranges from 0.5 at the slowest setting, which doubles durations, to 4 at the
        /// fastest, which quarters them.
        /// </summary>
        const float MinimumAnimationSpeedFactor = .5f;
        const float MaximumAnimationSpeedFactor = 4f;

        public static float AnimationSpeedFactor
        {
            get
            {
                // The three keys are 0 → 0.5, 0.5 → 1 and 1 → 4.
                if (AnimationSpeedCurve == null)
                {
                    AnimationSpeedCurve = new AnimationCurve();
                    AnimationSpeedCurve.AddKey(0f, MinimumAnimationSpeedFactor);
                    AnimationSpeedCurve.AddKey(.5f, 1f);
                    AnimationSpeedCurve.AddKey(1f, MaximumAnimationSpeedFactor);
                    // Smoothing the middle key, index 1, with weight 1 rounds the bend at 0.5.
                    // Values between keys then follow a curve rather than two straight segments.
                    AnimationSpeedCurve.SmoothTangents(1, 1f);
                }

                // Read from the preference on every access, so a change to the slider takes effect
                // on the next duration lookup.
                var value = PlayerPrefsX.GetFloat(AnimationSpeedKey, AnimationSpeedDefaultValue);
                return AnimationSpeedCurve.Evaluate(value) * SuperSlowMotionFactor;
            }
        }

        /// <summary>
        /// Compares the raw stored value rather than the curve output, so it is true only at the
        /// top of the setting (1 or above). It does not check replay mode.
        /// </summary>
        public static bool UseInstantAnimations => PlayerPrefsX.GetFloat(AnimationSpeedKey, AnimationSpeedDefaultValue) >= 1;

        #endregion

        #region Nemesis Card Display Duration

        /// <summary>
        /// Stored preference for how long a full nemesis card stays on screen. Its default is 0.5.
        /// </summary>
        public const string FullCardDurationKey = @"FullCardDuration";

        public const float FullCardDurationDefaultValue = .5f;

        /// <summary>
        /// A canonical 4, scaled by the stored preference in GetFullCardDuration.
        /// </summary>
        public static float NemesisCardDisplayDuration => GetFullCardDuration(4f);

        /// <summary>
        /// Adds 0.5 to the stored value and squares the result. The default 0.5 gives 1.0, squared
        /// 1.0, so 4 × 1 = 4. A stored 0 gives 0.5, then 0.25, so 1. A stored 0.9 gives 1.4, then
        /// 1.96, so 7.84.
        /// </summary>
        static float GetFullCardDuration(float canonicalDuration)
        {
            if (GameViewController.IsReplaying)
                return 0;

            var value = PlayerPrefsX.GetFloat(GameConstants.FullCardDurationKey, GameConstants.FullCardDurationDefaultValue) + .5f;
            // Any stored value of 1 or more brings the sum to 1.5 or above, which skips the
            // scaling branch.
            if (value < 1.5)
            {
                // Squaring shrinks values below 1 faster, so the low end of the setting gets short
                // display times quickly: for example 0.7 becomes 0.49.
                value *= value; // Squared for fastest hands.
                return canonicalDuration * (value);
            }

            // A duration large enough to act as no time limit.
            return 9999999f;
        }

        #endregion

        #region Sound Effect Keys

        /// <summary>
        /// Category names that group music, one-shot effects and looping effects.
        /// </summary>
        public const string MusicCategory = @"Music";
        public const string EffectsCategory = @"Effects";
        public const string LoopingEffectsCategory = @"LoopingEffects";

        /// <summary>
        /// Keys for the main menu, victory and defeat music.
        /// </summary>
        public const string MainMenuMusic = @"MainMenu";
        public const string VictoryMusic = @"Victory";
        public const string DefeatMusic = @"Defeat";

        public const float LoopingEffectFadeOutTime = 1f;

        /// <summary>
        /// Sound effect keys. The values are lookup strings, not file paths.
        /// </summary>
        public const string EffectPlayCard = @"PlayCard";
        public const string EffectAbilityReady = @"AbilityReady";
        public const string EffectAdvanceTaintedTrack = @"AdvanceTaintedTrack";
        public const string EffectShiftPositionBegin = @"WaywardOne-ShiftPosition-Begin";
        public const string EffectShiftPositionEnd = @"WaywardOne-ShiftPosition-End";
        public const string EffectCastSpell = @"CastSpell";
        public const string EffectCastSpellNoTarget = @"CastSpell-NoTarget";
        public const string EffectSpellLoop = @"SpellLoop";
        public const string EffectDealDamageSpell = @"DealDamageSpell";
        public const string EffectDiscardCard = @"DiscardCard";
        public const string EffectShuffleCards = @"ShuffleCards";
        public const string EffectDrawCard = @"DrawCard";
        public const string EffectGrabCard = @"GrabCard";
        public const string EffectGainCharge = @"GainCharge";
        public const string EffectGainCard = @"GainCard";
        public const string EffectTakeDamageNemesis = @"TakeDamageNemesis";
        public const string EffectTakeDamageMinion = @"TakeDamageMinion";
        public const string EffectTakeDamageMage = @"TakeDamageMage";
        public const string EffectTakeDamageGravehold = @"TakeDamageGravehold";
        public const string EffectHideBlockingImage = @"HideBlockingImage";
        public const string EffectFocusBreach = @"FocusBreach";
        public const string EffectOpenBreach = @"OpenBreach";
        public const string EffectPrepSpell = @"PrepSpell";
        public const string EffectUnprepSpell = @"UnprepSpell";
        public const string EffectGainAether = @"GainAether";
        public const string EffectUseAbility = @"UseAbility";
        public const string EffectEndMainPhase = @"EndMainPhase";
        public const string EffectGainLife = @"GainLife";
        /// <summary>
        /// This constant and EffectNemesisUnleashes hold the same string, so both trigger the same
        /// sound.
        /// </summary>
        public const string EffectRageborneFury = @"NemesisUnleashes";
        public const string EffectNemesisUnleashes = @"NemesisUnleashes";
        public const string EffectRageborneStrikes = @"RageborneStrikes";
        public const string EffectDiscardMinion = @"DiscardMinion";
        public const string EffectClickLight = @"ClickLight";
        public const string EffectClickHeavy = @"ClickHeavy";
        public const string EffectMainMenuButton = @"MainMenuButton";
        public const string EffectBackout = @"Backout";
        public const string EffectSelectHeroNemesis = @"SelectHeroNemesis";
        public const string EffectDeselectHeroNemesis = @"DeselectHeroNemesis";
        public const string EffectPrinceOfGluttonsBite = @"PrinceOfGluttonsBite";
        public const string EffectDestroyBreach = @"DestroyBreach";
        public const string EffectDestroyPlayerCard = @"DestroyPlayerCard";
        public const string EffectDestroyCard = @"DestroyCard";
        public const string EffectCarapaceQueenSwarm = @"CarapaceQueen-Swarm";
        public const string EffectCarapaceQueenAddHusk = @"CarapaceQueen-AddHusk";
        public const string EffectCarapaceQueenDestroyHusk = @"CarapaceQueen-DestroyHusk";
        public const string EffectFlipTurnOrderCard = @"FlipTurnOrderCard";
        public const string EffectReduceDurability = @"ReduceDurability";
        public const string EffectReduceDurabilityDestroy = @"ReduceDurability-Destroy";

        /// <summary>
        /// Music fades out over twice the looping-effect fade time. The duck volume of 0.5 is on
        /// the same scale as the volume defaults below.
        /// </summary>
        public const float MusicFadeOutTime = 2f;
        public const float MusicDuckVolume = 0.5f;

        /// <summary>
        /// Stored volume preferences. Music defaults to 0.8 and effects to full volume, 1.
        /// </summary>
        public const string MusicVolumeKey = @"MusicVolume";
        public const float MusicVolumeDefaultValue = 0.8f;
        public const string EffectsVolumeKey = @"EffectsVolume";
        public const float EffectsVolumeDefaultValue = 1f;

        #endregion

        #region Setup Popup Preferences

        /// <summary>
        /// Setup popup defaults: Easy difficulty and a random market setup.
        /// </summary>
        public const string DifficultyLevelKey = @"DifficultyLevel";
        public const Difficulty DifficultyLevelDefaultValue = Difficulty.Easy;

        public const string MarketSetupKey = @"MarketSetup";
        public const string MarketSetupDefaultValue = @"RandomSetup";

        /// <summary>
        /// These keys, together with the statistics history index, have no default value defined
        /// here.
        /// </summary>
        public const string PreventTutorialPopupKey = @"PreventTutorialPopup";

        public const string CompletedTutorialKey = @"CompletedTutorial";

        /// <summary>
        /// Both end-of-main-phase options default to on.
        /// </summary>
        public const string ConfirmEndMainPhaseKey = @"ConfirmEndMainPhase";
        public const bool ConfirmEndMainPhaseDefaultValue = true;

        public const string AutoEndMainPhaseKey = @"AutoEndMainPhase";
        public const bool AutoEndMainPhaseDefaultValue = true;

        public const string StatisticsHistoryAmountIndexKey = @"StatisticsHistoryAmountIndex";

        #endregion

        #region Difficulty Level Names and Descriptions

        /// <summary>
        /// Display names keyed by Difficulty. All four values listed here also appear in
        /// DifficultyDescriptions, so an indexer lookup of any of them succeeds in both
        /// dictionaries.
        /// </summary>
        public static Dictionary<Difficulty, string> DifficultyNames = new Dictionary<Difficulty, string>
        {
            { Difficulty.Easy, "Easy" },
            { Difficulty.Medium, "Medium" },
            { Difficulty.Hard, "Hard" },
            { Difficulty.SuperHard, "Super Hard" }
        };

        /// <summary>
        /// Short descriptions that parallel DifficultyNames entry for entry.
        /// </summary>
        public static Dictionary<Difficulty, string> DifficultyDescriptions = new Dictionary<Difficulty, string>
        {
            { Difficulty.Easy, "For beginners." },
            { Difficulty.Medium, "For experts." },
            { Difficulty.Hard, "For the brave." },
            { Difficulty.SuperHard, "For legends." }
        };

        #endregion

        #region Store URLs

        /// <summary>
        /// The Google Play listing can be opened two ways: through the market scheme, which targets
        /// the store app, or through a web page.
        /// </summary>
        public static string GoogleStoreURL = @"market://details?id=YOUR_ANDROID_PACKAGE_ID";
        public static string GoogleMarketURL = @"https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";

        /// <summary>
        /// The Apple store link uses the itms-apps scheme. The bare ID is kept separately for
        /// callers that need only the number.
        /// </summary>
        public static string AppleStoreURL = @"itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
        public static string AppleStoreID = @"YOUR_APPLE_APP_ID";

        public static uint SteamAppID = 0; // YOUR_STEAM_APP_ID

        /// <summary>
        /// Maps the five purchase identifiers defined on Purchaser to their Steam DLC IDs.
        /// </summary>
        public static Dictionary<string, string> SteamProductIDs = new Dictionary<string, string>
        {
            { Purchaser.ArtworkPack01Identifier, "YOUR_STEAM_DLC_ID_1" },
            { Purchaser.SouvenirPack01Identifier, "YOUR_STEAM_DLC_ID_2" },
            { Purchaser.ShareYourOwnWorldPackIdentifier, "YOUR_STEAM_DLC_ID_3" },
            { Purchaser.MapsPropsTokenCardsPackIdentifier, "YOUR_STEAM_DLC_ID_4" },
            { Purchaser.Alternate20StatCardsPackIdentifier, "YOUR_STEAM_DLC_ID_5" }
        };

        #endregion
    }
}
