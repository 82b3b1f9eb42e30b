/*
 * Adapts Steam user stats, achievements and leaderboards to Unity's ISocialPlatform through one
 * shared instance. Achievement and stat updates are queued, and the first one triggers a Steam
 * request for current stats. When those stats arrive, the handler builds the achievement cache and
 * drains both queues, and after that new updates go straight through. Global stats load in two
 * steps, current stats then global stats with the requested history, and every caller waiting in
 * the queue gets the same outcome. Leaderboards are cached by id so that a Steam handle, once
 * found, is reused across score loads and uploads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Steamworks;
using System.Linq;
using System.Runtime.InteropServices;

namespace Handelabra
{
	public class SteamSocial : UnityEngine.SocialPlatforms.ISocialPlatform
	{
		private SteamSocialLocalUser _steamLocalUser = new SteamSocialLocalUser();
		private Queue<AchievementReport> _achievementsToReport = new Queue<AchievementReport>();
		private Queue<StatIncrement> _statsToIncrement = new Queue<StatIncrement>();
		/// <summary>
		/// Day count used by both the global stats request and GetGlobalStatHistory. Each
		/// LoadGlobalStats call overwrites it, so history reads use the most recent value, and
		/// before any call it is 0 and history arrays come back empty.
		/// </summary>
		private int _globalHistoryDays = 0;
		/// <summary>
		/// Callers waiting on a global stats load; each one is invoked with the same result and the
		/// queue is emptied.
		/// </summary>
		private Queue<Action<bool>> _loadGlobalStatsCallbacks = new Queue<Action<bool>>();
		/// <summary>
		/// Only one achievement load is pending at a time: a new LoadAchievements call replaces
		/// both this registration and the stored callback.
		/// </summary>
		private Callback<UserStatsReceived_t> _loadAchievementsSteamCallback = null;
		private Action<IAchievement[]> _loadAchievementsCallback = null;
		private Callback<UserStatsReceived_t> _reportProgressSteamCallback = null;
		private Callback<UserStatsReceived_t> _loadGlobalStatsCurrentStatsSteamCallback = null;
		private CallResult<GlobalStatsReceived_t> _loadGlobalStatsSteamCallResult = null;
		/// <summary>
		/// Set from the result by the LoadStats, report-progress and load-achievements handlers, so
		/// a successful achievement load or progress report also lets LoadStats answer immediately.
		/// </summary>
		private bool _statsLoaded = false;
		private Callback<UserStatsReceived_t> _loadStatsSteamCallback = null;
		private Queue<Action<bool>> _loadStatsCallbacks = new Queue<Action<bool>>();
		/// <summary>
		/// Null until the first stats-received event for reporting or achievement loading, and
		/// while it is null queued reports wait for that event. Holds only completed achievements.
		/// </summary>
		private Dictionary<string, SteamSocialAchievement> _achievementCache = null;

		/// <summary>
		/// One leaderboard object per id, so a handle found once is reused by later score loads and
		/// uploads.
		/// </summary>
		private Dictionary<string, SteamSocialLeaderboard> _leaderboardCache = new Dictionary<string, SteamSocialLeaderboard>();

		private static SteamSocial socialInstance = new SteamSocial();
		public static SteamSocial Instance {
			get { return socialInstance; }
		}

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
        }

        /// <summary>
        /// Queues the request, then reports it at once if the achievement cache exists, or else
        /// after current stats arrive. Progress of 100 or more unlocks, 0 or less clears, and
        /// anything in between makes the callback receive false.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
			AchievementReport report;
			report.achievementID = achievementID;
			report.progress = progress;
			report.callback = callback;
			_achievementsToReport.Enqueue(report);

			GetAndReportAchievementsAndStats();
		}

		public void IndicateProgress(string achievementID, int currentProgress, int maxProgress)
		{
			// Only shows Steam's progress notification; it does not set the achievement.
			SteamUserStats.IndicateAchievementProgress(achievementID, (uint)currentProgress, (uint)maxProgress);
		}

		/// <summary>
		/// Replaces any earlier dictionary, so each stats event gives a fresh view of Steam's
		/// achievement list.
		/// </summary>
		private void UpdateAchievementCache()
		{
			_achievementCache = new Dictionary<string, SteamSocialAchievement>();
			uint achievementCount = SteamUserStats.GetNumAchievements();
			for (uint i = 0; i < achievementCount; ++i)
			{
				string achID = SteamUserStats.GetAchievementName(i);
				bool completed = false;
				uint unlockTime = new uint();
				SteamUserStats.GetAchievementAndUnlockTime(achID, out completed, out unlockTime);
				DateTime lastReported = DateTime.Now;
				if (completed)
				{
					// Steam gives the unlock time as Unix seconds: 86400, for example, becomes 2
					// January 1970 UTC, which is then converted to local time.
					lastReported = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unlockTime).ToLocalTime();
				}
				double percentComplete = completed ? 100.0 : 0.0;
				bool hidden = !completed && "1".Equals(SteamUserStats.GetAchievementDisplayAttribute(achID, "hidden"));
				// Percent is only ever 0 or 100 here, so only completed achievements enter the
				// cache. An empty Steam list still leaves a non-null, empty dictionary, which
				// marks stats as fetched.
				if (percentComplete > 0)
				{
					_achievementCache[achID] = new SteamSocialAchievement(achID, completed, hidden, percentComplete, lastReported);
				}
			}
		}

		/// <summary>
		/// Drains the queue and calls StoreStats after each successful set or clear so the change
		/// is saved; a failed StoreStats turns the result to false. Example: progress 50 matches
		/// neither branch, nothing is sent to Steam, and the callback gets false.
		/// </summary>
		private void ReportAchievements()
		{
			while (_achievementsToReport.Count > 0)
			{
				AchievementReport report = _achievementsToReport.Dequeue();
				bool result = false;
				if (report.progress <= 0.0)
				{
					Debug.Log("Clearing achievement: " + report.achievementID);
					result = SteamUserStats.ClearAchievement(report.achievementID);
				}
				else if (report.progress >= 100.0)
				{
					Debug.Log("Setting achievement: " + report.achievementID);
					result = SteamUserStats.SetAchievement(report.achievementID);
				}
				if (result)
				{
					Debug.Log("Storing stats");
					result = SteamUserStats.StoreStats();
				}
				Debug.Log("ReportAchievements result: " + result.ToString());
				if (report.callback != null)
				{
					report.callback(result);
				}
			}
		}

		/// <summary>
		/// Adds each queued increment to the value Steam currently holds: stat 7 with increment 3
		/// is set to 10. Nothing here calls StoreStats, so the new values stay local until
		/// SaveStats or a later achievement report stores them.
		/// </summary>
		private void ReportStats()
		{
			while (_statsToIncrement.Count > 0)
			{
				StatIncrement report = _statsToIncrement.Dequeue();

				int updatedStat = new int();
				if (SteamUserStats.GetStat(report.statID, out updatedStat))
				{
					int incrementedStat = updatedStat + report.increment;
					if (SteamUserStats.SetStat(report.statID, incrementedStat))
					{
						Debug.LogFormat("ReportStats setting {0} to {1}: success", report.statID, incrementedStat);
					}
					else
					{
						Debug.LogWarning("SteamUserStats.SetStat returned false for " + report.statID);
					}
				}
				else
				{
					Debug.LogWarning("SteamUserStats.GetStat returned false for " + report.statID);
				}
			}    
		}

		/// <summary>
		/// Pushes all locally set stats and achievements to Steam, which persists values written by
		/// IncrementStat.
		/// </summary>
		public void SaveStats()
		{
			if (!SteamUserStats.StoreStats())
			{
				Debug.LogWarning("SteamUserStats.StoreStats returned false");
			}
		}

		/// <summary>
		/// Like ReportProgress, the increment waits in a queue until current stats are known, and a
		/// failed lookup or set is only logged.
		/// </summary>
		public void IncrementStat(string statID, int amount)
		{
			StatIncrement report;
			report.statID = statID;
			report.increment = amount;
			_statsToIncrement.Enqueue(report);

			GetAndReportAchievementsAndStats();
		}

		/// <summary>
		/// Reads the locally held value synchronously and returns null whenever Steam's GetStat
		/// returns false.
		/// </summary>
		public int? GetStat(string statID)
		{
			int? result = null;
			int stat = new int();

			if (SteamUserStats.GetStat(statID, out stat))
			{
				result = stat;
			}
			else
			{
				Debug.LogWarning("SteamUserStats.GetStat returned false for " + statID);
			}

			return result;
		}
		/// <summary>
		/// Reads a value fetched by LoadGlobalStats and returns null when Steam's GetGlobalStat
		/// fails.
		/// </summary>
		public long? GetGlobalStat(string statID)
		{
			long? result = null;
			long stat = new long();

			if (SteamUserStats.GetGlobalStat(statID, out stat))
			{
				result = stat;
			}
			else
			{
				Debug.LogWarning("SteamUserStats.GetGlobalStat returned false for " + statID);
			}

			return result;
		}

		/// <summary>
		/// Returns one entry per day, up to the history length of the last LoadGlobalStats call,
		/// with zeros for days Steam did not return.
		/// </summary>
		public long[] GetGlobalStatHistory(string statID)
		{
			long[] result = new long[_globalHistoryDays];
			// this is a manual byte calculation. This is usually marshalled in C++ but not by the C# compiler. Despite the '0' at the end.
			int byte_count = Marshal.SizeOf(typeof(long)) * _globalHistoryDays;
			int entriesReturned = SteamUserStats.GetGlobalStatHistory(statID, result, (uint)byte_count);
			// A count above the requested days is only logged; the array keeps its requested
			// length.
			if (entriesReturned != _globalHistoryDays)
			{
				Debug.LogWarningFormat("GetGlobalStatHistory for {2} returned {0} but expected {1}", entriesReturned, _globalHistoryDays, statID);
				if (entriesReturned < _globalHistoryDays)
				{
					for (int i = entriesReturned; i < _globalHistoryDays; ++i)
					{
						result[i] = 0;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Only the first caller while a load is in flight starts a Steam request; later callers
		/// join the queue and share its result. If the request cannot be sent, every queued
		/// callback gets false at once and the next call can try again.
		/// </summary>
		public void LoadGlobalStats(int historyDays, Action<bool> callback)
		{
			_loadGlobalStatsCallbacks.Enqueue(callback);
			_globalHistoryDays = historyDays;
			if (_loadGlobalStatsCurrentStatsSteamCallback == null)
			{
				_loadGlobalStatsCurrentStatsSteamCallback = Callback<UserStatsReceived_t>.Create(HandleUserStatsReceivedForLoadGlobalStats);
				if (!SteamUserStats.RequestCurrentStats())
				{
					Debug.LogWarning("SteamUserStats.RequestCurrentStats returned false.");
					_loadGlobalStatsCurrentStatsSteamCallback.Unregister();
					_loadGlobalStatsCurrentStatsSteamCallback = null;
					while (_loadGlobalStatsCallbacks.Count > 0)
					{
						_loadGlobalStatsCallbacks.Dequeue()(false);
					}
				}
			}
			else
			{
				Debug.Log("RequestCurrentStats was already called, request is happening.");
			}
		}

		/// <summary>
		/// Step two: once current stats arrive, global stats are requested for the stored day
		/// count. The call-result field keeps a second global request from being issued while one
		/// is pending.
		/// </summary>
		private void HandleUserStatsReceivedForLoadGlobalStats(UserStatsReceived_t pCallback)
		{
			Debug.Log("HandleUserStatsReceivedForLoadGlobalStats");
			_loadGlobalStatsCurrentStatsSteamCallback.Unregister();
			_loadGlobalStatsCurrentStatsSteamCallback = null;
			if (_loadGlobalStatsSteamCallResult == null)
			{
				_loadGlobalStatsSteamCallResult = CallResult<GlobalStatsReceived_t>.Create(HandleGlobalStatsReceivedForLoadGlobalStats);
				var handle = SteamUserStats.RequestGlobalStats(_globalHistoryDays);
				_loadGlobalStatsSteamCallResult.Set(handle, null);
			}
			else
			{
				Debug.Log("RequestGlobalStats was already called, request is happening.");
			}
		}

		/// <summary>
		/// Clearing the call result first lets the next LoadGlobalStats start a new request.
		/// Success needs both an OK result and no IO failure.
		/// </summary>
		void HandleGlobalStatsReceivedForLoadGlobalStats(GlobalStatsReceived_t pCallback, bool bIOFailure)
		{
			Debug.Log("HandleGlobalStatsReceivedForLoadGlobalStats");
			_loadGlobalStatsSteamCallResult = null;
			if (pCallback.m_eResult != EResult.k_EResultOK)
			{
				Debug.LogError("Result: " + pCallback.m_eResult);
			}
			else if (bIOFailure)
			{
				Debug.LogError("Result: IO failure");
			}

			while (_loadGlobalStatsCallbacks.Count > 0)
			{
				Action<bool> callback = _loadGlobalStatsCallbacks.Dequeue();
				callback(pCallback.m_eResult == EResult.k_EResultOK && !bIOFailure);
			}
		}

		/// <summary>
		/// Stats count as loaded only after an OK result, so a failed load is retried on the next
		/// call. Callbacks queue while a request is pending, and a request that cannot be sent
		/// fails them all at once.
		/// </summary>
		public void LoadStats(Action<bool> callback)
		{
			if (_statsLoaded)
			{
				callback(true);
			}
			else
			{
				_loadStatsCallbacks.Enqueue(callback);
				if (_loadStatsSteamCallback == null)
				{
					_loadStatsSteamCallback = Callback<UserStatsReceived_t>.Create(HandleUserStatsReceivedForLoadStats);
					if (!SteamUserStats.RequestCurrentStats())
					{
						Debug.LogWarning("SteamUserStats.RequestCurrentStats returned false.");
						_loadStatsSteamCallback.Unregister();
						_loadStatsSteamCallback = null;
						while (_loadStatsCallbacks.Count > 0)
						{
							_loadStatsCallbacks.Dequeue()(false);
						}
					}
				}
				else
				{
					Debug.Log("RequestCurrentStats was already called, request is happening.");
				}
			}
		}

		/// <summary>
		/// Unregistering here makes the next LoadStats register afresh; each waiting callback gets
		/// whether the result was OK.
		/// </summary>
		private void HandleUserStatsReceivedForLoadStats(UserStatsReceived_t pCallback)
		{
			Debug.Log("HandleUserStatsReceivedForLoadStats");
			_statsLoaded = pCallback.m_eResult == EResult.k_EResultOK;
			_loadStatsSteamCallback.Unregister();
			_loadStatsSteamCallback = null;
			while (_loadStatsCallbacks.Count > 0)
			{
				var callback = _loadStatsCallbacks.Dequeue();
				callback(pCallback.m_eResult == EResult.k_EResultOK);
			}
		}

		/// <summary>
		/// A null achievement cache means current stats have not arrived yet, so the queues are
		/// held and a single stats request is made. If that request cannot be sent, the queued
		/// items remain and the next ReportProgress or IncrementStat tries again.
		/// </summary>
		private void GetAndReportAchievementsAndStats()
		{
			if (_achievementCache == null)
			{
				if (_reportProgressSteamCallback == null)
				{
					Debug.Log("ReportAchievementsAndStats requesting current stats..");
					_reportProgressSteamCallback = Callback<UserStatsReceived_t>.Create(HandleUserStatsReceivedForReportProgress);
					if (!SteamUserStats.RequestCurrentStats())
					{
						Debug.LogWarning("SteamUserStats.RequestCurrentStats returned false.");
						_reportProgressSteamCallback.Unregister();
						_reportProgressSteamCallback = null;
					}
				}
				else
				{
					Debug.Log("ReportAchievementsAndStats was already called, request is happening.");
				}
			}
			else
			{
				Debug.Log("ReportAchievementsAndStats going ahead with ReportAchievements and ReportStats");
				ReportAchievements();
				ReportStats();
			}
		}

		/// <summary>
		/// Builds the cache before draining, so later reports skip the stats request.
		/// </summary>
		private void HandleUserStatsReceivedForReportProgress(UserStatsReceived_t pCallback)
		{
			Debug.Log("HandleUserStatsReceivedForReportProgress");
			_statsLoaded = pCallback.m_eResult == EResult.k_EResultOK;
			_reportProgressSteamCallback.Unregister();
			_reportProgressSteamCallback = null;
			UpdateAchievementCache();
			ReportAchievements();
			ReportStats();
		}

		/// <summary>
		/// Works synchronously from Steam's achievement list, taking title and description from the
		/// name and desc display attributes; an achievement counts as hidden when that attribute is
		/// "1". A null callback returns without reading anything.
		/// </summary>
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			if (callback == null)
			{
				return;
			}
			List<IAchievementDescription> descriptions = new List<IAchievementDescription>();
			uint achievementCount = SteamUserStats.GetNumAchievements();
			for (uint i = 0; i < achievementCount; ++i)
			{
				string achID = SteamUserStats.GetAchievementName(i);
				string title = SteamUserStats.GetAchievementDisplayAttribute(achID, "name");
				string desc = SteamUserStats.GetAchievementDisplayAttribute(achID, "desc");
				bool hidden = SteamUserStats.GetAchievementDisplayAttribute(achID, "hidden") == "1";
				descriptions.Add(new SteamSocialAchievementDescription(achID, title, desc, hidden));
			}
			callback(descriptions.ToArray());
		}

		/// <summary>
		/// Only the most recent callback is answered, because an earlier pending registration is
		/// dropped. A failed RequestCurrentStats is only logged.
		/// </summary>
		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback == null)
			{
				return;
			}
			if (_loadAchievementsSteamCallback != null)
			{
				_loadAchievementsSteamCallback.Unregister();
			}
			_loadAchievementsSteamCallback = Callback<UserStatsReceived_t>.Create(HandleUserStatsReceivedForLoadAchievements);
			_loadAchievementsCallback = callback;
			if (!SteamUserStats.RequestCurrentStats())
			{
				Debug.LogWarning("SteamUserStats.RequestCurrentStats returned false.");
			}
		}

		/// <summary>
		/// Answers with the cached achievements, which hold only completed ones, and refreshes the
		/// cache that lets queued reports go straight through.
		/// </summary>
		private void HandleUserStatsReceivedForLoadAchievements(UserStatsReceived_t pCallback)
		{
			Debug.Log("HandleUserStatsReceivedForLoadAchievements");
			_statsLoaded = pCallback.m_eResult == EResult.k_EResultOK;
			_loadAchievementsSteamCallback.Unregister();
			_loadAchievementsSteamCallback = null;
			UpdateAchievementCache();
			if (_loadAchievementsCallback != null)
			{
				_loadAchievementsCallback(_achievementCache.Values.ToArray<IAchievement>());
				_loadAchievementsCallback = null;
			}
		}

		public IAchievement CreateAchievement()
		{
			return new SteamSocialAchievement();
		}

		/// <summary>
		/// Creates and caches the leaderboard on first use, so repeated calls with one id share its
		/// state and handle.
		/// </summary>
		private SteamSocialLeaderboard GetLeaderboard(string id)
		{
			SteamSocialLeaderboard result = null;
			if (_leaderboardCache.ContainsKey(id))
			{
				result = _leaderboardCache[id];
			}
			else
			{
				result = new SteamSocialLeaderboard(id);
				_leaderboardCache[id] = result;
			}
			return result;
		}

		/// <summary>
		/// Leaderboards call this once they have a Steam handle, which adds boards made through
		/// CreateLeaderboard to the cache; an existing entry with the same id is replaced.
		/// </summary>
		public void CacheLeaderboard(SteamSocialLeaderboard board)
		{
			_leaderboardCache[board.id] = board;
		}

        public void ReportScore(long score, string leaderboardID, Action<bool> callback)
        {
			GetLeaderboard(leaderboardID).UploadScore(score, callback);
        }

        /// <summary>
        /// Gives the callback the board's scores on success and null on failure.
        /// </summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
			SteamSocialLeaderboard board = GetLeaderboard(leaderboardID);
			board.LoadScores(delegate(bool success) {
				IScore[] scores = null;
				if (success)
				{
					scores = board.scores;
				}
				callback(scores);
			});
        }

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            board.LoadScores(callback);
        }

        public bool GetLoading(ILeaderboard board)
        {
            return board.loading;
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new SteamSocialLeaderboard();
        }

        /// <summary>
        /// Opens the achievements page of the Steam overlay; without an initialized Steam manager
        /// it does nothing.
        /// </summary>
        public void ShowAchievementsUI()
        {
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlay("Achievements");
			}
        }

        public void ShowLeaderboardUI()
        {
			if (SteamManager.Initialized)
			{
				SteamFriends.ActivateGameOverlay("Stats");
			}
        }

        /// <summary>
        /// Always the same local user object, created with this instance.
        /// </summary>
        public ILocalUser localUser { get { return _steamLocalUser; } }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            user.Authenticate(callback);
        }

        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            user.Authenticate(callback);
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
        }

		/// <summary>
		/// A queued ReportProgress request, kept with its callback until reporting can run.
		/// </summary>
		private struct AchievementReport
		{
			public string achievementID;
			public double progress;
			public Action<bool> callback;
		}

		/// <summary>
		/// A queued IncrementStat request; the increment may be negative.
		/// </summary>
		private struct StatIncrement
		{
			public string statID;
			public int increment;
		}
	}
}
