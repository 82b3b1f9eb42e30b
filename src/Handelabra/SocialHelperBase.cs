/*
 * Wraps Unity's Social API for sign-in, achievements and leaderboards, with Social.Active pointed
 * at SteamSocial.Instance. InitializeStuff must run first: the sign-in, achievement and
 * leaderboard methods check _initialized and log an error without acting when it is false. It
 * calls SetupGooglePlayIDMappings, which runs the mapping hooks on _instance, so a subclass's
 * InstantiateIfNeeded must have created the singleton beforehand. Sign-in requests are coalesced:
 * callbacks queue in _authCallbacks while one Authenticate is in flight, and HandleAuthenticate
 * answers them all with the shared result.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Steamworks;

namespace Handelabra {
	public class SocialHelperBase {
		public const string AuthenticatingTitle = "Signing in to unknown game service...";
		public const string AuthenticationErrorTitle = "Could not sign in to unknown game service";
		public const string AuthenticationErrorMessage = "The unknown game service is required for multiplayer.";

		/// <summary>
		/// Maps Google Play IDs to this game's IDs; _googlePlayIDReverseMap holds the inverse, and
		/// AddGooglePlayMapping keeps both in step.
		/// </summary>
		protected static Dictionary<string, string> _googlePlayIDMap;
		protected static Dictionary<string, string> _googlePlayIDReverseMap;

#region Singleton Instance

		protected static SocialHelperBase _instance;
		public static SocialHelperBase Instance {
			get { return _instance; }
		}	
		/// <summary>
		/// _authenticating is true from the moment Authenticate starts a sign-in until
		/// HandleAuthenticate has run the queued callbacks.
		/// </summary>
		protected static bool _initialized = false;
		protected static bool _authenticating = false;
		protected static Queue<System.Action<bool, string>> _authCallbacks = new Queue<System.Action<bool, string>>();
		
		// Subclasses should override this to instantiate their own subclass, and to call initialization methods.
		public virtual SocialHelperBase InstantiateIfNeeded() {
      		if (_instance == null) {
        		_instance = new SocialHelperBase();
      		}
			return _instance;
		}
		#endregion
		
		public static void InitializeStuff() {
			// Runs once; later calls do nothing, so the ID maps are built a single time.
			if (!_initialized) {
				Social.Active = SteamSocial.Instance;
				SetupGooglePlayIDMappings();
				_initialized = true;
			}
		}

		public static bool IsAuthenticated() {
			if (!_initialized) {
				Debug.LogError("SocialHelper.IsAuthenticated called before initialization!");
				return false;
			}

			// Counts as signed in only when the local user exists, reports authenticated, and has
			// a non-empty id and userName.
			return Social.localUser != null &&
				Social.localUser.authenticated &&
				!string.IsNullOrEmpty(Social.localUser.id) &&
				!string.IsNullOrEmpty(Social.localUser.userName);
		}
		
		public static void AuthenticateIfNecessary(System.Action<bool/*success*/, string/*error*/> callback = null) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.AuthenticateIfNecessary called before initialization!");
				return;
			}
			
			// Already signed in: the callback fires at once with (true, null) and no new sign-in
			// starts.
			if (IsAuthenticated()) {
				Debug.Log("SocialHelper.AuthenticateIfNecessary already authenticated, just calling back.");
				if (callback != null) {
					callback(true, null);
				}
			} else {
				Debug.Log("SocialHelper.AuthenticateIfNecessary not authenticated, running Authenticate.");
				Authenticate(callback);
			}
		}

		public static void Authenticate(System.Action<bool/*success*/, string/*error*/> callback = null) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.Authenticate called before initialization!");
				return;
			}

			if (callback != null) {
				// Without a local user the caller is failed immediately and no sign-in is started.
				if (Social.localUser == null) {
					Debug.LogError("SocialHelper.Authenticate: Social.localUser is null!");
					callback(false, "Social.localUser is null!");
					return;
				}

				if (_authCallbacks != null) {
					Debug.Log("SocialHelper.Authenticate recording callback.");
					_authCallbacks.Enqueue(callback);
				} else {
					Debug.LogError("SocialHelper.Authenticate: _authCallbacks is null!");
				}
			}

			// Only a request made while none is in flight starts Social.localUser.Authenticate;
			// later ones just add their callback, so one result answers them all.
			if (!_authenticating) {
				_authenticating = true;
				Debug.Log("SocialHelper.Authenticate initiating authentication.");
				Social.localUser.Authenticate(HandleAuthenticate);
			} else {
				Debug.Log("SocialHelper.Authenticate is already authenticating, doing nothing.");
			}
		}

		private static void HandleAuthenticate(bool success, string error) {
			Debug.LogFormat("SocialHelper.HandleAuthenticate: Authenticate result: {0} {1}", success, error);
			Debug.LogFormat("SocialHelper.HandleAuthenticate: Number of callbacks: {0}", _authCallbacks.Count);
			// A callback that calls Authenticate while this loop runs is queued and answered in
			// the same loop with this result, because _authenticating is still true.
			while (_authCallbacks.Count > 0) {
				System.Action<bool, string> callback = _authCallbacks.Dequeue();
				callback(success, error);
			}
			Debug.Log("SocialHelper.HandleAuthenticate: Authentication callbacks finished.");
			_authenticating = false;
		}

		public static void AwardAchievement(string identifier) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.AwardAchievement called before initialization!");
				return;
			}

			AnalyticsHelper.LogAchievementUnlocked(identifier);
			
			// An award is reported as 100 percent progress on the achievement.
			IncrementAchievement(identifier, 100);
		}
		
		// percentCompleted: 0 to 100
		public static void IncrementAchievement(string identifier, double percentCompleted) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.IncrementAchievement called before initialization!");
				return;
			}
			
			if (!IsAuthenticated()) {
				Debug.LogWarning("SocialHelper.IncrementAchievement: Not authenticated!");
				return;
			}
			
			// The report's success flag is ignored.
			ReportProgress(identifier, percentCompleted, result => {
			});
		}

    protected static void ReportProgress(string identifier, double percentCompleted, Action<bool> callback) {
			Social.ReportProgress(identifier, percentCompleted, callback);
		}
		
		public static void IncrementLeaderboard(string identifier, long increment) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.IncrementLeaderboard called before initialization!");
				return;
			}
			
			if (!IsAuthenticated()) {
				Debug.LogWarning("SocialHelper.IncrementLeaderboard: Not authenticated!");
				return;
			}
			
			// A locally stored running total for each leaderboard, used as a floor and as a
			// fallback for the server score.
			string prefsKey = "Social_" + identifier;

			ILeaderboard board = Social.CreateLeaderboard();
			board.id = identifier;
			// Filtering to the local user makes localUserScore refer to this player.
			board.SetUserFilter(new string[]{Social.localUser.id});
			board.timeScope = TimeScope.AllTime;
			
			int prefsScore = PlayerPrefsX.GetProtectedInt(prefsKey, 0);
			board.LoadScores(loadSuccess => {
				long oldScore;
				if (loadSuccess) {
					Debug.Log("IncrementLeaderboard: LoadScores success!");
					// Taking the larger value keeps local increments a lagging server total lacks:
					// server 40, stored 55, increment 5 gives 60.
					oldScore = System.Math.Max(board.localUserScore.value, prefsScore);
				} else {
					Debug.LogError("IncrementLeaderboard: LoadScores failed.");
					oldScore = prefsScore;
				}

				long newScore = oldScore + increment;

				Debug.LogFormat("IncrementLeaderboard: Old score was {0}, new score is {1}", oldScore, newScore);

				// The new total is saved locally before reporting, so the next increment builds on
				// it even if this report fails.
				PlayerPrefsX.SetProtectedInt(prefsKey, (int)newScore);
				PlayerPrefsX.Save();

				Social.ReportScore(newScore, identifier, reportSuccess => {
					if (reportSuccess) {
						Debug.Log("IncrementLeaderboard: ReportScore success!");
					} else {
						Debug.LogError("IncrementLeaderboard: ReportScore failed.");
					}
				});
			});
		}
		
		public static void RecordLeaderboardScore(string identifier, long score) {
			if (!_initialized) {
				Debug.LogError("SocialHelper.RecordLeaderboardScore called before initialization!");
				return;
			}

			if (!IsAuthenticated()) {
				Debug.LogWarning("SocialHelper.RecordLeaderboardScore: Not authenticated!");
				return;
			}
			
			// Submits the score as given, without touching the local running total used by
			// IncrementLeaderboard.
			Social.ReportScore(score, identifier, reportSuccess => {
				if (reportSuccess) {
					Debug.Log("RecordLeaderboardScore: ReportScore success!");
				} else {
					Debug.LogError("RecordLeaderboardScore: ReportScore failed.");
				}
			});
		}
		
		public static void DebugClearAllAchievements() {
        // Passing true also clears achievements, not only stats.
        SteamUserStats.ResetAllStats(true);
		}
		
		public static void DebugClearAchievement(string id) {
      // StoreStats runs only when clearing the achievement succeeded.
      if (SteamUserStats.ClearAchievement(id)) {
        // store stats to update client side state
        SteamUserStats.StoreStats();
      }
		}

		protected static void AddGooglePlayMapping(string googleID, string ourID) {
			_googlePlayIDMap[googleID] = ourID;
			_googlePlayIDReverseMap[ourID] = googleID;
		}

		/// <summary>
		/// Falls back to the given ID when there is no mapping or the maps are not built yet.
		/// </summary>
		private static string GetGooglePlayID(string ourID) {
			string result = ourID;
			if (_googlePlayIDReverseMap != null && _googlePlayIDReverseMap.ContainsKey(ourID)) {
				result = _googlePlayIDReverseMap[ourID];
			}
			return result;
		}

		/// <summary>
		/// Same fallback as GetGooglePlayID, in the other direction.
		/// </summary>
		private static string GetOurID(string googlePlayID) {
			string result = googlePlayID;
			if (_googlePlayIDMap != null && _googlePlayIDMap.ContainsKey(googlePlayID)) {
				result = _googlePlayIDMap[googlePlayID];
			}
			return result;
		}

		public static IEnumerable<string> GetOurIDs() {
			// This game's IDs are the reverse map's keys, returned in sorted order.
			List<string> ids = _googlePlayIDReverseMap.Keys.ToList();
			ids.Sort();
			return ids;
		}

		public static void SetupGooglePlayIDMappings() {
			// Builds the maps only while both are null, so repeated calls don't rerun the hooks.
			if (_googlePlayIDMap == null && _googlePlayIDReverseMap == null) {
				_googlePlayIDMap = new Dictionary<string, string>();
				_googlePlayIDReverseMap = new Dictionary<string, string>();
				_instance.AddGooglePlayAchievementMappings();
				_instance.AddGooglePlayLeaderboardMappings();
			}
		}

		/// <summary>
		/// Empty by default; subclasses add pairs through AddGooglePlayMapping.
		/// </summary>
		public virtual void AddGooglePlayAchievementMappings() { }
		public virtual void AddGooglePlayLeaderboardMappings() { }
	}
}
