/*
 * Builds a statistics table from prefab cells in two grids: a header row in HeaderGrid and
 * label-plus-value rows in Grid. Configure clears both grids, works out the column count from
 * which columns are shown, adds the header, then fills the rows. It fills them at once, or, when
 * the Steam social platform is active, after global stats load, with placeholder cells shown
 * meanwhile. Values come from the finished game's journal, from local stats through SocialHelper,
 * and from global totals or history. Every row adds its cells in the header's column order,
 * because the grids wrap cells only by constraintCount.
 */
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using Steamworks;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class StatisticsPanel : MonoBehaviour
    {
        /// <summary>
        /// True from the moment placeholder cells are shown until the global-stats callback clears
        /// them; the view controller reads it to lock its history button.
        /// </summary>
        public bool IsLoading { get; private set; }

        public GridLayoutGroup Grid;
        public GridLayoutGroup HeaderGrid;

        public StatisticsCell ColumnHeaderCellPrefab;
        public StatisticsCell RowHeaderCellPrefab;
        public StatisticsCell ValueCellPrefab;

        /// <summary>
        /// A null game gives a career summary with a row for each available mage and nemesis;
        /// otherwise there is a column for this game and rows for its mages and nemesis. A
        /// globalHistory of 0 asks for the overall global total, and a positive value asks for the
        /// sum of that many history entries.
        /// </summary>
        public void Configure(GameController game, bool showLocalTotal, bool showGlobalTotal, int globalHistory)
        {
            this.Grid.transform.DestroyAllChildren();
            this.HeaderGrid.transform.DestroyAllChildren();

            // The column count is 1 for the title, plus one each for the game, the local total and
            // the global total. For example, a null game with local and global on under Steam
            // gives 3.
            int numColumns = 1;
            int numRows = AESocialHelper.StatTitles.Count;
            if(game != null)
            {
                numColumns++;
                numRows += (game.NumberOfMages + 1);
            }
            else
            {
                numRows += DLCHelper.AllPlayableNemesisIdentifiers.Count();
                numRows += DLCHelper.AllPlayableMageIdentifiers.Count();
            }
            if (showLocalTotal)
            {
                numColumns++;
            }
            // Global figures need Steam, so the flag is forced off otherwise, which keeps the
            // header, the rows and constraintCount in agreement.
            if(showGlobalTotal && Social.Active is SteamSocial)
            {
                numColumns++;
            }
            else
            {
                showGlobalTotal = false;
            }
            this.Grid.constraintCount = numColumns;
            this.HeaderGrid.constraintCount = numColumns;

            this.AddHeaderRow(game, showLocalTotal, showGlobalTotal);
            // Under Steam the grid holds placeholders while global stats load. The callback
            // removes them and builds the real rows, but only if the panel still exists, since it
            // may be destroyed before the load returns.
            if (Social.Active is SteamSocial)
            {
                this.ShowLoading(numRows, numColumns);
                (Social.Active as SteamSocial).LoadGlobalStats(globalHistory, (bool success) =>
                {
                    this.HideLoading();
                    if (this != null)
                    {
                        this.AddStatRows(game, showLocalTotal, showGlobalTotal, globalHistory);
                    }
                });
            }
            else
            {
                // Without Steam no global column is shown, so the history amount does not matter
                // and 0 is passed.
                this.AddStatRows(game, showLocalTotal, showGlobalTotal, 0);
            }
        }

        /// <summary>
        /// Fills numRows by numColumns placeholder cells, with "Loading..." in the first cell and
        /// "..." in every other.
        /// </summary>
        private void ShowLoading(int numRows, int numColumns)
        {
            this.IsLoading = true;
            for(int r = 0; r < numRows; r++)
            {
                for(int c = 0; c < numColumns; c++)
                {
                    string text = (r == 0 && c == 0) ? "Loading..." : "...";
                    this.AddCell(text, this.ValueCellPrefab, this.Grid);
                }
            }
        }

        /// <summary>
        /// Guards against the panel or its grid having been destroyed while the load was pending,
        /// then removes every placeholder before the real rows are added.
        /// </summary>
        private void HideLoading()
        {
            if (this != null)
            {
                this.IsLoading = false;
                if (this.Grid != null)
                {
                    this.Grid.transform.DestroyAllChildren();
                }
            }
        }

        private void PrintDailyStats()
        {
            Debug.Log("Daily Stats!");
        }

        /// <summary>
        /// Win/loss rows come first, taken from the game's mages and then its nemesis, or from
        /// every available mage and then every available nemesis. They are followed by eleven fixed
        /// stat rows in a set order.
        /// </summary>
        private void AddStatRows(GameController game, bool showLocalTotal, bool showGlobalTotal, int globalHistory)
        {
            if (game != null)
            {
                foreach(MageController m in game.MageControllers)
                {
                    this.AddWinRecordRow(m.Identifier, game, showLocalTotal, showGlobalTotal, globalHistory);
                }
                this.AddWinRecordRow(game.NemesisController.Identifier, game, showLocalTotal, showGlobalTotal, globalHistory);
            }
            else
            {
                foreach(string ident in Constants.AvailableMageIdentifiers)
                {
                    this.AddWinRecordRow(ident, game, showLocalTotal, showGlobalTotal, globalHistory);
                }
                foreach(string ident in Constants.AvailableNemesisIdentifiers)
                {
                    this.AddWinRecordRow(ident, game, showLocalTotal, showGlobalTotal, globalHistory);
                }
            }

            this.AddStatRow(AESocialHelper.Stat_DamageTakenMages, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_DamageTakenGravehold, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_DamageTakenEnemies, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_SpellsCast, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_TimesExhausted, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_CardsGained, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_AetherGained, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_AetherSpent, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_ChargesGained, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_ChargesSpent, game, showLocalTotal, showGlobalTotal, globalHistory);
            this.AddStatRow(AESocialHelper.Stat_AbilitiesUsed, game, showLocalTotal, showGlobalTotal, globalHistory);
        }

        /// <summary>
        /// Header cells must match the value columns that AddStatRow and AddWinRecordRow add, in
        /// the same order.
        /// </summary>
        private void AddHeaderRow(GameController game, bool showLocalTotal, bool showGlobalTotal)
        {
            this.AddCell("Statistic", this.ColumnHeaderCellPrefab, this.HeaderGrid);
            if (game != null)
            {
                this.AddCell("This Game", this.ColumnHeaderCellPrefab, this.HeaderGrid);
            }
            if (showLocalTotal)
            {
                this.AddCell("All Time", this.ColumnHeaderCellPrefab, this.HeaderGrid);

            }
            if (showGlobalTotal)
            {
                this.AddCell("Global", this.ColumnHeaderCellPrefab, this.HeaderGrid);
            }
        }

        private void AddStatRow(string statID, GameController game, bool showLocalTotal, bool showGlobalTotal, int globalHistory)
        {
            this.AddCell(this.GetTitleForStat(statID), this.RowHeaderCellPrefab, this.Grid);

            if (game != null)
            {
                // A stat id that GetStatFromGame does not handle yields null, which the
                // interpolation below renders as an empty cell.
                int? stat = this.GetStatFromGame(game, statID);
                this.AddCell($"{stat}", this.ValueCellPrefab, this.Grid);
            }

            if (showLocalTotal)
            {
                // A local stat with no stored value is shown as 0.
                int stat = SocialHelper.GetStat(statID) ?? 0;
                this.AddCell($"{stat}", this.ValueCellPrefab, this.Grid);
            }

            if (showGlobalTotal)
            {
                long stat = this.GetGlobalStat(statID, globalHistory);
                this.AddCell($"{stat}", this.ValueCellPrefab, this.Grid);
            }
        }

        /// <summary>
        /// Shows "Won" or "Lost" for the current game, and wins-losses pairs for the local and
        /// global totals, looked up under the win and loss prefixes plus the id; 3 wins and 1 loss
        /// reads "3-1".
        /// </summary>
        private void AddWinRecordRow(string id, GameController game, bool showLocalTotal, bool showGlobalTotal, int globalHistory)
        {
            string title = $"{this.GetTitleForTurnTaker(id)} Record";
            this.AddCell(title, this.RowHeaderCellPrefab, this.Grid);

            string winID = AESocialHelper.Stat_Wins_Prefix + id;
            string lossID = AESocialHelper.Stat_Losses_Prefix + id;
            string formatString = "{0}-{1}";
            if (game != null)
            {
                // Only the ending results AchievedRuleLimit and DefeatedNemesisHouse count as a
                // win; any other result is shown as a loss.
                string won = (game.GameOverEndingResult == EndingResult.AchievedRuleLimit || game.GameOverEndingResult == EndingResult.DefeatedNemesisHouse) ? "Won" : "Lost";
                this.AddCell(won, this.ValueCellPrefab, this.Grid);
            }
            if (showLocalTotal)
            {
                int win = SocialHelper.GetStat(winID) ?? 0;
                int loss = SocialHelper.GetStat(lossID) ?? 0;
                string text = string.Format(formatString, win, loss);
                this.AddCell(text, this.ValueCellPrefab, this.Grid);
            }
            if (showGlobalTotal)
            {
                long win = this.GetGlobalStat(winID, globalHistory);
                long loss = this.GetGlobalStat(lossID, globalHistory);
                string text = string.Format(formatString, win, loss);
                this.AddCell(text, this.ValueCellPrefab, this.Grid);
            }
        }

        /// <summary>
        /// A globalHistory of 0 returns the overall global value, or 0 if there is none. Otherwise
        /// the method sums the first globalHistory history entries: history [5, 3, 2] with 2 gives
        /// 8, while 4 gives 0 because there are fewer entries than requested.
        /// </summary>
        private long GetGlobalStat(string statID, int globalHistory)
        {
            long globalStat = 0;
            if(globalHistory == 0)
            {
                globalStat = SocialHelper.GetGlobalStat(statID) ?? 0;
            }
            // add up historical data
            else
            {
                long[] stats = SocialHelper.GetGlobalStatHistory(statID);
                if (stats != null && stats.Length >= globalHistory)
                {
                    globalStat = stats.Take(globalHistory).Sum();
                }
            }

            return globalStat;
        }

        /// <summary>
        /// Instantiates the prefab under the grid, activates it and sets its text; the grid places
        /// the cell by its order of creation.
        /// </summary>
        private StatisticsCell AddCell(string text, StatisticsCell prefab, GridLayoutGroup grid)
        {
            StatisticsCell cell = UnityEngine.Object.Instantiate(prefab, grid.transform);
            cell.gameObject.SetActive(true);
            cell.Configure(text);

            return cell;
        }

        /// <summary>
        /// Falls back to the raw stat id when StatTitles has no title for it.
        /// </summary>
        private string GetTitleForStat(string statID)
        {
            string title = statID;
            if (AESocialHelper.StatTitles.ContainsKey(statID))
            {
                title = AESocialHelper.StatTitles[statID];
            }
            return title;
        }

        /// <summary>
        /// Tries the id as a mage, then as a nemesis, and returns "Unknown" if neither definition
        /// exists.
        /// </summary>
        private string GetTitleForTurnTaker(string id)
        {
            string title = "Unknown";
            MageDefinition m = DefinitionCache.GetMageDefinition(id);
            if (m != null)
            {
                title = m.Title;
            }
            else
            {
                NemesisDefinition n = DefinitionCache.GetNemesisDefinition(id);
                if (n != null)
                {
                    title = n.Title;
                }
            }
            return title;
        }

        /// <summary>
        /// Derives each stat from the finished game's journal and controllers, and returns null for
        /// any id not listed.
        /// </summary>
        private int? GetStatFromGame(GameController game, string statID)
        {
            switch (statID)
            {
                case AESocialHelper.Stat_DamageTakenMages:
                    // Damage is split three ways by target: mages, the target with identifier
                    // Gravehold, and every other target counted as an enemy.
                    return game.Journal.FindDealDamageJournalEntries((DealDamageJournalEntry ddje) => ddje.DamageTarget is Mage).Sum(ddje => ddje.DamageAmount);

                case AESocialHelper.Stat_DamageTakenGravehold:
                    return game.Journal.FindDealDamageJournalEntries((DealDamageJournalEntry ddje) => ddje.DamageTarget.Identifier == "Gravehold").Sum(ddje => ddje.DamageAmount);

                case AESocialHelper.Stat_DamageTakenEnemies:
                    return game.Journal.FindDealDamageJournalEntries((DealDamageJournalEntry ddje) => !(ddje.DamageTarget is Mage) && ddje.DamageTarget.Identifier != "Gravehold").Sum(ddje => ddje.DamageAmount);

                case AESocialHelper.Stat_SpellsCast:
                    // Cast entries marked DelayedTargeting are left out of the count.
                    return game.Journal.FindCastSpellJournalEntries((CastSpellJournalEntry csje) => !csje.DelayedTargeting).Count();

                case AESocialHelper.Stat_TimesExhausted:
                    // Counts the mages that are exhausted when this is called, not exhaust events
                    // in the journal.
                    return game.MageControllers.Where(m => m.IsExhausted).Count();

                case AESocialHelper.Stat_CardsGained:
                    return game.Journal.FindGainCardJournalEntries((GainCardJournalEntry gcje) => true).Count();

                case AESocialHelper.Stat_AetherGained:
                    // Aether entries marked WasReset are skipped, and gains sum the positive
                    // adjustments.
                    return game.Journal.FindAdjustAetherJournalEntries((AdjustAetherJournalEntry aaje) => !aaje.WasReset && aaje.AdjustmentValue > 0).Sum(aaje => aaje.AdjustmentValue);

                case AESocialHelper.Stat_AetherSpent:
                    // Spending sums the negated negative adjustments, so -3 and -2 give 5.
                    return game.Journal.FindAdjustAetherJournalEntries((AdjustAetherJournalEntry aaje) => !aaje.WasReset && aaje.AdjustmentValue < 0).Sum(aaje => aaje.AdjustmentValue * -1);

                case AESocialHelper.Stat_ChargesGained:
                    // Charge entries marked WereLost are left out of both gained and spent; spent
                    // negates negative adjustments in the same way as aether.
                    return game.Journal.FindAdjustChargesJournalEntries((AdjustChargesJournalEntry acje) => !acje.WereLost && acje.AdjustmentValue > 0).Sum(acje => acje.AdjustmentValue);

                case AESocialHelper.Stat_ChargesSpent:
                    return game.Journal.FindAdjustChargesJournalEntries((AdjustChargesJournalEntry acje) => !acje.WereLost && acje.AdjustmentValue < 0).Sum(acje => acje.AdjustmentValue * -1);

                case AESocialHelper.Stat_AbilitiesUsed:
                    return game.Journal.FindUseAbilityJournalEntries((UseAbilityJournalEntry uaje) => true).Count();

            }

            return null;
        }
    }
}
