/*
 * Screen that shows the career statistics table, with a navigation-bar right button that cycles
 * how much global history is summed. The chosen position is stored in PlayerPrefsX under
 * "StatisticsHistoryAmountIndex" and indexes both HistoryValues and HistoryLabels, so the two
 * arrays must line up. Debug methods clear stored stats and achievements.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using Handelabra.AeonsEnd.Engine.Model.Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class StatisticsViewController : ViewController
    {
        public StatisticsPanel StatisticsPanel;

        public int[] HistoryValues;
        public string[] HistoryLabels;

        private void Start()
        {
            this.StatisticsPanel.gameObject.SetActive(true);
            int index = PlayerPrefsX.GetInt("StatisticsHistoryAmountIndex");
            this.UpdateTable(this.HistoryValues[index]);
            this.UpdateRightButton();
        }

        private void Update()
        {
            // Disables the right button while the panel is loading, so a new history amount cannot
            // start a second load before the first finishes.
            this.NavigationBar.RightButton.interactable = !this.StatisticsPanel.IsLoading;
        }

        /// <summary>
        /// Advances the stored index, wrapping to 0 after the last entry (with three values, 2 goes
        /// to 0), saves it, then relabels the button and rebuilds the table.
        /// </summary>
        public void ToggleGlobalHistory()
        {
            int index = PlayerPrefsX.GetInt("StatisticsHistoryAmountIndex");
            index++;
            if(index >= this.HistoryValues.Length)
            {
                index = 0;
            }
            PlayerPrefsX.SetInt("StatisticsHistoryAmountIndex", index);
            this.UpdateRightButton();
            this.UpdateTable(this.HistoryValues[index]);
        }

        public void UpdateRightButton()
        {
            int index = PlayerPrefsX.GetInt("StatisticsHistoryAmountIndex");
            string label = this.HistoryLabels[index];
            // The button appears only under Steam, where global stats exist.
            this.NavigationBar.SetRightButtonVisible(Social.Active is SteamSocial, label);
        }

        public void UpdateTable(int globalHistoryAmount)
        {
            // Passes no game and asks for both local and global columns; the panel itself drops
            // the global column when Steam is not active.
            this.StatisticsPanel.Configure(null, true, true, globalHistoryAmount);
        }

        public void DebugResetStats()
        {
            Debug.Log("DebugResetStats");
            foreach(string statID in AESocialHelper.StatTitles.Keys)
            {
                SocialHelper.DebugClearStat(statID);
            }
            // Win and loss stats are stored per identifier, so each nemesis and each mage has both
            // of its prefixed keys cleared.
            foreach(string identifier in Handelabra.AeonsEnd.Engine.Constants.AvailableNemesisIdentifiers.Concat(Handelabra.AeonsEnd.Engine.Constants.AvailableMageIdentifiers))
            {
                SocialHelper.DebugClearStat(AESocialHelper.Stat_Wins_Prefix + identifier);
                SocialHelper.DebugClearStat(AESocialHelper.Stat_Losses_Prefix + identifier);
            }
            PlayerPrefsX.Save();
            // The false argument leaves Steam achievements unchanged, so only stats are reset.
            Steamworks.SteamUserStats.ResetAllStats(false);
        }

        public void DebugResetAchievements()
        {
            Debug.Log("DebugResetAchievements");
            SocialHelper.DebugClearAllAchievements();
            SocialHelper.DebugClearAchievementHashsetProgress("DefeatCore");
            SocialHelper.DebugClearAchievementHashsetProgress("DefeatCoreExpert");
            SocialHelper.DebugClearAchievementHashsetProgress("DefeatCoreExtinction");
            SocialHelper.DebugClearAchievementHashsetProgress("WinCoreMages");
            PlayerPrefsX.Save();
        }
    }
}
