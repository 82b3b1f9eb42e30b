using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.View;
using UnityEngine;

namespace Handelabra
{
	// The game's stats and achievement progress, on top of SocialHelperBase. Stats go through the Steam social platform;
	// the sets of things done towards an achievement (which nemeses beaten, which mages won with) are kept in the player prefs.
	public class SocialHelper : SocialHelperBase
	{
		private const string HashsetProgressPrefix = "AchievementProgress_";

		/// <summary>
		/// In memory only, so after a restart the first report for an identifier is shown only on
		/// an exact multiple of the interval.
		/// </summary>
		private static Dictionary<string, int> _lastIndicatedProgress = new Dictionary<string, int>();

		/// <summary>
		/// Keeps an instance that is already set.
		/// </summary>
		public static void SetInstanceIfNull(AESocialHelper helper)
		{
			if (_instance == null)
			{
				_instance = helper;
			}
		}

		/// <summary>
		/// Null when the active platform is not SteamSocial; every caller checks.
		/// </summary>
		private static SteamSocial Steam
		{
			get { return Social.Active as SteamSocial; }
		}

		public static void IncrementStat(string stat)
		{
			IncrementStat(stat, 1);
		}

		public static void IncrementStat(string stat, int amount)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.IncrementStat called before initialization!");
				return;
			}

			if (!IsAuthenticated() || Steam == null) {
				Debug.LogWarning("SocialHelper.IncrementStat: Not authenticated!");
				return;
			}

			Steam.IncrementStat(stat, amount);
		}

		public static int? GetStat(string statID)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.GetStat called before initialization!");
				return null;
			}

			return Steam != null && IsAuthenticated() ? Steam.GetStat(statID) : null;
		}

		// Valid after SteamSocial.LoadGlobalStats has called back.
		public static long? GetGlobalStat(string statID)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.GetGlobalStat called before initialization!");
				return null;
			}

			return Steam != null && IsAuthenticated() ? Steam.GetGlobalStat(statID) : null;
		}

		// One total a day, today first, for the days asked of SteamSocial.LoadGlobalStats.
		public static long[] GetGlobalStatHistory(string statID)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.GetGlobalStatHistory called before initialization!");
				return null;
			}

			return Steam != null && IsAuthenticated() ? Steam.GetGlobalStatHistory(statID) : null;
		}

		public static void SaveStats()
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.SaveStats called before initialization!");
				return;
			}

			if (!IsAuthenticated() || Steam == null) {
				Debug.LogWarning("SocialHelper.SaveStats: Not authenticated!");
				return;
			}

			Steam.SaveStats();
		}

		// An achievement earned by reaching maxValue: awarded when currentValue gets there, and its progress shown
		// each time currentValue passes a multiple of progressInterval on the way.
		public static void IncrementAchievement(string identifier, int currentValue, int maxValue, int progressInterval)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.IncrementAchievement called before initialization!");
				return;
			}

			if (currentValue >= maxValue) {
				AwardAchievement(identifier);
				return;
			}

			int last;
			// With interval 10, last 18 and current 23, 23/10 = 2 > 18/10 = 1, so progress is
			// shown. With no earlier value, only exact multiples such as 20 are shown. Zero or a
			// negative interval never shows progress.
			bool passedInterval = _lastIndicatedProgress.TryGetValue(identifier, out last)
				? progressInterval > 0 && currentValue / progressInterval > last / progressInterval
				: progressInterval > 0 && currentValue > 0 && currentValue % progressInterval == 0;
			// Recorded even when nothing is shown or the user is signed out.
			_lastIndicatedProgress[identifier] = currentValue;
			if (passedInterval && IsAuthenticated() && Steam != null) {
				Steam.IndicateProgress(identifier, currentValue, maxValue);
			}
		}

		// An achievement earned by doing count different things (key names one): the keys done so far are kept,
		// progress is shown every progressInterval new keys, and the achievement is awarded once count are done.
		public static void ReportHashsetProgress(string identifier, string key, int count, int progressInterval)
		{
			if (!_initialized) {
				Debug.LogError("SocialHelper.ReportHashsetProgress called before initialization!");
				return;
			}

			string prefsKey = HashsetProgressPrefix + identifier;
			// Stored as a sorted, comma-joined list, so a key containing ',' reads back as several
			// keys.
			HashSet<string> done = new HashSet<string>(PlayerPrefsX.GetString(prefsKey, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			bool added = done.Add(key);
			// Saved only for a new key, and before the authentication check, so keys done while
			// signed out are kept.
			if (added) {
				PlayerPrefsX.SetString(prefsKey, string.Join(",", done.OrderBy(k => k, StringComparer.Ordinal)));
				PlayerPrefsX.Save();
			}

			if (!IsAuthenticated()) {
				Debug.LogWarning("SocialHelper.ReportHashsetProgress: Not authenticated!");
				return;
			}

			// With count 8 and interval 2, progress is shown at 2, 4 and 6, and the award at 8.
			// Once count is reached, every call awards again, even for a repeated key.
			if (done.Count >= count) {
				AwardAchievement(identifier);
			} else if (added && progressInterval > 0 && done.Count % progressInterval == 0 && Steam != null) {
				Steam.IndicateProgress(identifier, done.Count, count);
			}
		}

		public static void DebugClearStat(string statID)
		{
			// Goes straight to Steamworks, skipping the initialization and authentication checks;
			// stores only if SetStat succeeded.
			if (Steamworks.SteamUserStats.SetStat(statID, 0)) {
				Steamworks.SteamUserStats.StoreStats();
			}
		}

		public static void DebugClearAchievementHashsetProgress(string identifier)
		{
			PlayerPrefsX.DeleteKey(HashsetProgressPrefix + identifier);
			// Also forgets the in-memory progress, so the next report uses the first-report rule.
			_lastIndicatedProgress.Remove(identifier);
		}
	}
}
