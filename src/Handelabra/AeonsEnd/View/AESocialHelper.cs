/*
 * Records player stats and achievements from game events through the SocialHelper base class.
 * Engine actions feed the static Check methods as they resolve; these add to running stats and
 * award one-off achievements. RecordEndGame tallies wins and losses once per finished game, and
 * RecordAbandonedGame does the same for an unfinished one. Every record and check method first
 * compares the game's SavedAchievementSupportVersion with InitialAchievementSupportVersion and
 * does nothing for older saves. The award calls and the Google Play mapping at the end both use
 * the same key constants, so a key's string value is what ties them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Handelabra;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
    public class AESocialHelper : SocialHelper
    {
        /// <summary>
        /// Appended to a base achievement key to form per-difficulty variants. For example,
        /// DefeatCore plus Expert gives "DefeatCoreExpert", which RecordEndGame reports and the
        /// Google Play mapping names the same way.
        /// </summary>
        public const string Achievement_Expert_Suffix = "Expert";
        public const string Achievement_Extinction_Suffix = "Extinction";
        public const string Achievement_FinishTutorial = "FinishTutorial";
        public const string Achievement_WinCoreMages = "WinCoreMages";
        public const string Achievement_DefeatCore = "DefeatCore";
        public const string Achievement_WinSolo = "WinSolo";
        public const string Achievement_WinOneLife = "WinOneLife";
        public const string Achievement_WinMaxLife = "WinMaxLife";
        public const string Achievement_WinOneGem = "WinOneGem";
        public const string Achievement_WinOneSpell = "WinOneSpell";
        public const string Achievement_WinManyRelics = "WinManyRelics";
        public const string Achievement_ChargeSameTurn = "ChargeSameTurn";
        public const string Achievement_PreventBigDamage = "PreventBigDamage";
        public const string Achievement_DealBigDamage = "DealBigDamage";
        public const string Achievement_DrawSameCards = "DrawSameCards";
        public const string Achievement_InfiniteCombo = "InfiniteCombo";
        public const string Achievement_FourByFour = "FourByFour";
        public const string Achievement_GainManyAether = "GainManyAether";
        public const string Achievement_WinCustomized = "WinCustomized";
        public const string Achievement_CastSixSame = "CastSixSame";
        public const string Achievement_CastSixDifferent = "CastSixDifferent";
        public const string Achievement_SpendChargesOther = "SpendChargesOther";

        /// <summary>
        /// Display titles keyed by the stat constants below. The initializer can reference them
        /// before their declaration because const values are fixed at compile time. The prefixed
        /// win and loss stats have no entry here.
        /// </summary>
        public static Dictionary<string, string> StatTitles = new Dictionary<string, string>()
        {
            { Stat_DamageTakenMages, "Damage Taken by Mages" },
            { Stat_DamageTakenGravehold, "Damage Taken by Gravehold" },
            { Stat_DamageTakenEnemies, "Damage Taken by Enemies" },
            { Stat_SpellsCast, "Spells Cast" },
            { Stat_TimesExhausted, "Times Exhausted" },
            { Stat_CardsGained, "Cards Gained" },
            { Stat_AetherGained, "Aether Gained" },
            { Stat_AetherSpent, "Aether Spent" },
            { Stat_ChargesGained, "Charges Gained" },
            { Stat_ChargesSpent, "Charges Spent" },
            { Stat_AbilitiesUsed, "Abilities Used" },
        };

        /// <summary>
        /// Joined with a mage or nemesis identifier to give each deck its own win or loss counter,
        /// for example "Wins_" followed by a mage identifier.
        /// </summary>
        public const string Stat_Wins_Prefix = "Wins_";
        public const string Stat_Losses_Prefix = "Losses_";
        public const string Stat_DamageTakenMages = "DamageTakenMages";
        public const string Stat_DamageTakenGravehold = "DamageTakenGravehold";
        public const string Stat_DamageTakenEnemies = "DamageTakenEnemies";
        public const string Stat_SpellsCast = "SpellsCast";
        public const string Stat_TimesExhausted = "TimesExhausted";
        public const string Stat_CardsGained = "CardsGained";
        public const string Stat_AetherGained = "AetherGained";
        public const string Stat_AetherSpent = "AetherSpent";
        public const string Stat_ChargesGained = "ChargesGained";
        public const string Stat_ChargesSpent = "ChargesSpent";
        public const string Stat_AbilitiesUsed = "AbilitiesUsed";

        /// <summary>
        /// Every record and check method ignores games whose SavedAchievementSupportVersion is
        /// below this value, so raising it excludes all saves with a lower stored version.
        /// </summary>
        public const int InitialAchievementSupportVersion = 3;

        /// <summary>
        /// Collects achievement keys and stat keys into two lists. It then awards the achievements
        /// only when IsAuthenticated is true, increments each stat by one regardless of
        /// authentication, and finally calls SaveStats. It returns early and records nothing when
        /// the helper is not initialized or the game's support version is too old.
        /// </summary>
        public static void RecordEndGame(GameController game)
        {
            if (!SocialHelper._initialized)
            {
                Debug.LogError("SocialHelper.RecordEndGame called before initialization!");
                return;
            }

            if (game.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
            {
                Debug.LogWarning("Game version is too old for stats and achievements.");
                return;
            }

            Debug.Log("RecordEndGame: " + game.GameOverEndingResult);

            List<string> achievements = new List<string>();
            List<string> incrementStats = new List<string>();
            // This branch handles both NemesisWin and MageWin results, and any other result of a
            // finished game falls to the loss branch. A game that is not over records nothing but
            // still reaches SaveStats.
            if (game.IsGameOver && (game.GameOverEndingResult == EndingResult.NemesisWin || game.GameOverEndingResult == EndingResult.MageWin))
            {
                foreach (MageController mage in game.MageControllers)
                {
                    //win mode core mages
                    if (GameConstants.CoreGameMageIdentifiers.Contains(mage.Identifier))
                    {
                        // Only mages listed in CoreGameMageIdentifiers report progress, each under
                        // its own identifier.
                        ReportHashsetProgress(Achievement_WinCoreMages, mage.Identifier, 8, 1);
                    }

                    // Every mage in the game, core or not, gets its own win counter.
                    string winString = Stat_Wins_Prefix + mage.Identifier;
                    incrementStats.Add(winString);
                }
                string nemesisKey = game.NemesisController.Identifier;
                if (GameConstants.CoreGameNemesisIdentifiers.Contains(nemesisKey))
                {
                    ReportHashsetProgress(Achievement_DefeatCore, nemesisKey, 4, 1);
                    // The two difficulty checks are independent, so a difficulty meeting both
                    // thresholds reports to the base key and to both suffixed keys.
                    if (game.Game.GameDifficulty >= Difficulty.Expert)
                    {
                        ReportHashsetProgress(Achievement_DefeatCore + Achievement_Expert_Suffix, nemesisKey, 4, 1);
                    }
                    if (game.Game.GameDifficulty >= Difficulty.Extinction)
                    {
                        ReportHashsetProgress(Achievement_DefeatCore + Achievement_Extinction_Suffix, nemesisKey, 4, 1);
                    }
                }
                // The nemesis win counter is added for any nemesis, outside the core check.
                incrementStats.Add(Stat_Wins_Prefix + nemesisKey);

                if (game.IsSoloMode)
                {
                    achievements.Add(Achievement_WinSolo);
                }
                // Exhausted mages are excluded, so WinOneLife needs exactly one mage still
                // standing at 1 life and Gravehold also at 1 life. For example, two mages where
                // one is exhausted and the other is at 1 life qualifies when Gravehold is at 1.
                IEnumerable<MageController> activeMages = game.MageControllers.Where((m) => { return !m.IsExhausted; });
                if (activeMages.Count() == 1 && activeMages.First().Life == 1 && game.GraveholdController.Life == 1)
                {
                    achievements.Add(Achievement_WinOneLife);
                }
                // Unlike WinOneLife, this check covers all mages, including exhausted ones, and
                // each must be at MaxLife along with Gravehold.
                if (game.MageControllers.All((m) => { return m.Life == m.MaxLife; }) && game.GraveholdController.Life == game.GraveholdController.MaxLife)
                {
                    achievements.Add(Achievement_WinMaxLife);
                }
                // These read the initial supply counts stored on the game rather than cards gained
                // during play: exactly one gem, exactly one spell, or five or more relics.
                if (game.Game.InitialSupplyGemCount == 1)
                {
                    achievements.Add(Achievement_WinOneGem);
                }
                if (game.Game.InitialSupplySpellCount == 1)
                {
                    achievements.Add(Achievement_WinOneSpell);
                }
                if (game.Game.InitialSupplyRelicCount >= 5)
                {
                    achievements.Add(Achievement_WinManyRelics);
                }
                // WinCustomized needs a nonempty custom background, both custom card sleeves, a
                // skin for the nemesis and a skin for every mage. GetSkin returns null for a
                // stored skin that DLCHelper reports as unusable, so such a skin does not count.
                string customBackground = PlayerPrefsX.GetString("CustomBackground");
                string customNemesisCardSleeve = PlayerPrefsX.GetString("CustomNemesisCardSleeve");
                string customPlayerCardSleeve = PlayerPrefsX.GetString("CustomPlayerCardSleeve");
                if (!string.IsNullOrEmpty(customBackground)
                    && !string.IsNullOrEmpty(customNemesisCardSleeve)
                    && !string.IsNullOrEmpty(customPlayerCardSleeve)
                    && !string.IsNullOrEmpty(CustomizeHelper.GetSkin(game.NemesisController.Identifier))
                    && game.MageControllers.All((m) => { return !string.IsNullOrEmpty(CustomizeHelper.GetSkin(m.Identifier)); }))
                {
                    achievements.Add(Achievement_WinCustomized);
                }
            }
            else if (game.IsGameOver) //if losing, increment loss
            {
                foreach (MageController mage in game.MageControllers)
                {
                    string lossString = Stat_Losses_Prefix + mage.Identifier;
                    incrementStats.Add(lossString);
                }
                {
                    string lossString = Stat_Losses_Prefix + game.NemesisController.Identifier;
                    incrementStats.Add(lossString);
                }
            }

            // When not authenticated, the collected achievements are not awarded at all, while the
            // stats below are still incremented.
            if (IsAuthenticated())
            {
                foreach (string achievement in achievements)
                {
                    AwardAchievement(achievement);
                }
            }
            foreach (string stat in incrementStats)
            {
                IncrementStat(stat);
            }
            SaveStats();
        }

        /// <summary>
        /// Ignores unsuccessful actions. A single hit of 14 or more from a mage awards
        /// DealBigDamage. The amount is added to one damage stat chosen by target type in this
        /// order: mage, then Gravehold, then any nemesis-side target. A target that is none of
        /// these adds nothing.
        /// </summary>
        public static void CheckDealDamageAction(DealDamageAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            if (action.IsSuccessful)
            {
                //damage achievements and stats
                if (action.Amount >= 14 && action.DamageSource.IsMage)
                {
                    AwardAchievement(Achievement_DealBigDamage);
                }
                if (action.DamageTarget.IsMage)
                {
                    IncrementStat(Stat_DamageTakenMages, action.Amount);
                }
                else if (action.DamageTarget.IsGravehold)
                {
                    IncrementStat(Stat_DamageTakenGravehold, action.Amount);
                }
                else if (action.DamageTarget.IsNemesis || action.DamageTarget.IsNemesisCard || action.DamageTarget.IsNemesisSpecificTarget)
                {
                    IncrementStat(Stat_DamageTakenEnemies, action.Amount);
                }
            }
        }

        /// <summary>
        /// GainManyAether is awarded whenever the mage's AetherTotal is 21 or more. This is checked
        /// before the reset test, so a resetting adjustment can award it too. Non-reset adjustments
        /// are split by sign: +3 adds 3 to AetherGained, -3 adds 3 to AetherSpent, and 0 changes
        /// neither.
        /// </summary>
        public static void CheckAdjustAetherAmountAction(AdjustAetherAmountAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            if (action.MageToAdjust.AetherTotal >= 21)
            {
                AwardAchievement(Achievement_GainManyAether);
            }
            if (!action.IsResetting)
            {
                if (action.AdjustmentValue > 0)
                {
                    IncrementStat(Stat_AetherGained, action.AdjustmentValue);
                }
                else if (action.AdjustmentValue < 0)
                {
                    IncrementStat(Stat_AetherSpent, -action.AdjustmentValue);
                }
            }
        }

        /// <summary>
        /// Handles three cast achievements and the SpellsCast stat. The turn taker is looked up
        /// from the current TurnIndex. FourByFour applies only on a mage's turn, while the two
        /// six-cast checks apply on any turn with a known turn taker.
        /// </summary>
        public static void CheckCastSpellAction(CastSpellAction action)
        {
            GameController gameController = action.GameController;
            if (gameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            int turnIndex = gameController.TurnIndex;
            TurnTakerController currentTurnTakerController = gameController.GetTurnTakerForTurnIndex(turnIndex);
            if (currentTurnTakerController != null && currentTurnTakerController.IsMage)
            {
                //4x4
                int currentTurnSpellCount = gameController.GetNumberOfSpellsCastOnTurn(turnIndex);
                // The +1 counts the spell in this action on top of those already counted for the
                // turn, so the fourth cast of the turn is the first that can qualify.
                if (currentTurnSpellCount + 1 >= 4)
                {
                    bool valid = false;
                    // Walks backward through earlier turn indexes, skipping null or non-mage turn
                    // takers, and stops at the first mage turn with fewer than 4 spells or at
                    // index 0. Three qualifying mage turns in a row set valid. For example, at
                    // turn 8 with turn 7 a nemesis turn, turns 6, 5 and 4 each with 4 or more
                    // spells award it; if turn 5 had 3, the loop breaks and nothing is awarded.
                    for (int i = turnIndex - 1, count = 0; i >= 0 && count < 3; i--)
                    {
                        TurnTakerController turnTaker = gameController.GetTurnTakerForTurnIndex(i);
                        if (turnTaker != null && turnTaker.IsMage)
                        {
                            int spellCount = gameController.GetNumberOfSpellsCastOnTurn(i);
                            if (spellCount < 4)
                            {
                                break;
                            }
                            else
                            {
                                count++;
                                if (count >= 3)
                                {
                                    valid = true;
                                }
                            }
                        }
                    }
                    if (valid)
                    {
                        AwardAchievement(Achievement_FourByFour);
                    }
                }
            }
            // Entries for the current turn index are gathered once and reused by both six-cast
            // checks.
            var currentTurnCastEntries = gameController.Journal.FindCastSpellJournalEntries((c) => { return c.TurnIndex == turnIndex; });
            if (currentTurnTakerController != null)
            {
                //6x same
                if (1 + currentTurnCastEntries.Count((c) => { return c.SpellCast == action.SpellBeingCast.Card; }) >= 6)
                {
                    AwardAchievement(Achievement_CastSixSame);
                }

                //6x different
                IEnumerable<PlayerCard> lastPlayedCards = currentTurnCastEntries.Where((c) => { return c.SpellCast.Identifier == action.SpellBeingCast.Identifier; }).Select((c)=> c.SpellCast).Distinct();
                int count = 1 + lastPlayedCards.Count();
                Debug.Log("Different cast count: " + count);
                if (count >= 6)
                {
                    AwardAchievement(Achievement_CastSixDifferent);
                }
            }
            // Casts with DelayedTargeting are left out of the SpellsCast count.
            if (!action.SpellBeingCast.DelayedTargeting)
            {
                IncrementStat(Stat_SpellsCast);
            }
        }

        /// <summary>
        /// Only non-losing adjustments touch stats. Positive values add to ChargesGained, and
        /// negative ones add their magnitude to ChargesSpent.
        /// </summary>
        public static void CheckAdjustChargesAction(AdjustChargesAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            if (!action.IsLosing)
            {
                if (action.AdjustmentValue > 0)
                {
                    IncrementStat(Stat_ChargesGained, action.AdjustmentValue);
                }
                else if (action.AdjustmentValue < 0)
                {
                    IncrementStat(Stat_ChargesSpent, -action.AdjustmentValue);
                    // Charges spent by any source other than an AbilityActivation accumulate in a
                    // PlayerPrefsX counter stored under the achievement key. Subtracting the
                    // negative adjustment adds the spent amount: a stored 40 and an adjustment of
                    // -3 give 43, which is saved back and passed to IncrementAchievement along
                    // with 100 and 10.
                    if (!(action.SourceController is AbilityActivation))
                    {
                        int currentCharges = PlayerPrefsX.GetInt(Achievement_SpendChargesOther) - action.AdjustmentValue;
                        PlayerPrefsX.SetInt(Achievement_SpendChargesOther, currentCharges);
                        IncrementAchievement(Achievement_SpendChargesOther, currentCharges, 100, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Counts one TimesExhausted per exhaust action, with nothing else checked on the action.
        /// </summary>
        public static void CheckExhaustMageAction(ExhaustMageAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            IncrementStat(Stat_TimesExhausted);
        }

        public static void CheckGainCardAction(GainCardAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            IncrementStat(Stat_CardsGained);
        }

        /// <summary>
        /// Reacts only to transitions into a state owned by a mage. At the start of a mage's turn
        /// it awards InfiniteCombo when each of the 9 preceding turn indexes had a mage turn taker.
        /// At a mage's end of turn it compares the cards drawn this turn with those drawn on that
        /// turn taker's previous turn.
        /// </summary>
        public static void CheckChangeStateAction(ChangeStateAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;

            GameController game = action.GameController;
            int currentTurnIndex = game.TurnIndex;
            if (action.ToStateController != null && action.ToStateController.OwnerMageController != null && action.ToStateController.IsStartOfTurn)
            {
                //check for an infinite combo
                //start with last turn to prevent 2 acting the first round
                bool valid = true;
                // A null or non-mage turn taker anywhere in the nine turns before the current one
                // clears valid, so a single nemesis turn in that window blocks the award.
                for (int i = 1; i <= 9; i++)
                {
                    TurnTakerController turnTaker = game.GetTurnTakerForTurnIndex(currentTurnIndex - i);
                    if (turnTaker == null || !turnTaker.IsMage)
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    AwardAchievement(Achievement_InfiniteCombo);
                }
            }
            if (action.ToStateController != null && action.ToStateController.OwnerMageController != null && action.ToStateController.IsEndOfTurn)
            {
                //check draw count
                List<Card> cardsDrawn = game.GetCardsDrawnOnTurn(currentTurnIndex);
                // A turn with no draws never qualifies, even if the previous turn also drew
                // nothing.
                if (cardsDrawn.Any())
                {
                    TurnTakerController turnTaker = action.ToStateController.OwnerTurnTakerController;
                    int? lastTurnIndex = game.GetLastTurnForTurnTaker(turnTaker);
                    // A null result from GetLastTurnForTurnTaker skips the comparison.
                    if (lastTurnIndex != null)
                    {
                        List<Card> lastCardsDrawn = game.GetCardsDrawnOnTurn(lastTurnIndex.Value);
                        // The same-cards test needs equal counts and ContainsAll to hold over the
                        // earlier list.
                        if (cardsDrawn.Count() == lastCardsDrawn.Count()
                            && cardsDrawn.ContainsAll(lastCardsDrawn))
                        {
                            AwardAchievement(Achievement_DrawSameCards);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Awards ChargeSameTurn when the engine reports that the mage using the ability fully
        /// charged it this turn, then counts the use.
        /// </summary>
        public static void CheckUseAbilityAction(UseAbilityAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            if (action.GameController.DidMageFullyChargeAbilityThisTurn(action.MageUsingAbility))
            {
                AwardAchievement(Achievement_ChargeSameTurn);
            }
            IncrementStat(Stat_AbilitiesUsed);
        }

        /// <summary>
        /// After any cancel action, awards PreventBigDamage once the total damage prevented this
        /// turn reaches 20.
        /// </summary>
        public static void CheckCancelAction(CancelAction action)
        {
            if (action.GameController.Game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
                return;
            if (action.GameController.GetAmountOfDamagePreventedThisTurn() >= 20)
            {
                AwardAchievement(Achievement_PreventBigDamage);
            }
        }

        /// <summary>
        /// Records an unfinished game as a loss for every mage and for the nemesis, reading
        /// identifiers from the Game model instead of from controllers. Unlike RecordEndGame, it
        /// does not check initialization or award achievements.
        /// </summary>
        public static void RecordAbandonedGame(Game game)
        {
            if (game.SavedAchievementSupportVersion < InitialAchievementSupportVersion)
            {
                Debug.LogWarning("Game version is too old for stats and achievements.");
                return;
            }
            List<string> incrementStats = new List<string>();

            foreach (Mage mage in game.Mages)
            {
                string lossString = Stat_Losses_Prefix + mage.Identifier;
                incrementStats.Add(lossString);
            }
            {
                string lossString = Stat_Losses_Prefix + game.Nemesis.Identifier;
                incrementStats.Add(lossString);
            }

            foreach (string stat in incrementStats)
            {
                IncrementStat(stat);
            }
        }

        /// <summary>
        /// Registers each Google Play achievement ID name against the internal key that the award
        /// calls use, including the composed Expert and Extinction variants of DefeatCore.
        /// </summary>
        public override void AddGooglePlayAchievementMappings()
        {
            AddGooglePlayMapping("ACHIEVEMENT_ID_FINISH_TUTORIAL", Achievement_FinishTutorial);
            AddGooglePlayMapping("ACHIEVEMENT_ID_INFINITE_COMBO", Achievement_InfiniteCombo);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_ONE_SPELL", Achievement_WinOneSpell);
            AddGooglePlayMapping("ACHIEVEMENT_ID_FOUR_BY_FOUR", Achievement_FourByFour);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_MANY_RELICS", Achievement_WinManyRelics);
            AddGooglePlayMapping("ACHIEVEMENT_ID_DEFEAT_CORE", Achievement_DefeatCore);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_ONE_GEM", Achievement_WinOneGem);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_ONE_LIFE", Achievement_WinOneLife);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_MAX_LIFE", Achievement_WinMaxLife);
            AddGooglePlayMapping("ACHIEVEMENT_ID_PREVENT_BIG_DAMAGE", Achievement_PreventBigDamage);
            AddGooglePlayMapping("ACHIEVEMENT_ID_DEAL_BIG_DAMAGE", Achievement_DealBigDamage);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_SOLO", Achievement_WinSolo);
            AddGooglePlayMapping("ACHIEVEMENT_ID_DEFEAT_CORE_EXPERT", Achievement_DefeatCore + Achievement_Expert_Suffix);
            AddGooglePlayMapping("ACHIEVEMENT_ID_DEFEAT_CORE_EXTINCTION", Achievement_DefeatCore + Achievement_Extinction_Suffix);
            AddGooglePlayMapping("ACHIEVEMENT_ID_GAIN_MANY_AETHER", Achievement_GainManyAether);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_CORE_MAGES", Achievement_WinCoreMages);
            AddGooglePlayMapping("ACHIEVEMENT_ID_CHARGE_SAME_TURN", Achievement_ChargeSameTurn);
            AddGooglePlayMapping("ACHIEVEMENT_ID_DRAW_SAME_CARDS", Achievement_DrawSameCards);
            AddGooglePlayMapping("ACHIEVEMENT_ID_WIN_CUSTOMIZED", Achievement_WinCustomized);
            AddGooglePlayMapping("ACHIEVEMENT_ID_CAST_SIX_SAME", Achievement_CastSixSame);
            AddGooglePlayMapping("ACHIEVEMENT_ID_CAST_SIX_DIFFERENT", Achievement_CastSixDifferent);
            AddGooglePlayMapping("ACHIEVEMENT_ID_SPEND_CHARGES_OTHER", Achievement_SpendChargesOther);
        }
    }
}
