/*
 * Implements Unity's ILeaderboard over a Steam leaderboard identified by name. The Steam handle is
 * looked up with FindLeaderboard the first time scores are loaded or uploaded. Once it is found,
 * the board registers itself in the SteamSocial cache and goes on with the download or upload, and
 * later operations use the handle directly. Each operation keeps a single pending callback, which
 * the finish helpers invoke once and then clear. Downloaded entries fill the scores array and
 * track the local user's score.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Linq;
using Steamworks;

namespace Handelabra
{
	public class SteamSocialLeaderboard : ILeaderboard
	{
		public string id {get; set;}
		public bool loading {get; private set;}
		/// <summary>
		/// Falls back to a rank 0, score 0 entry for the local user when no download or upload has
		/// produced one.
		/// </summary>
		public IScore localUserScore {
			get
			{
				if (_localUserScore != null)
				{
					return _localUserScore;
				}
				return new SteamSocialScore(this.id, SteamSocial.Instance.localUser.id, 0, 0);
			}
		}
		public uint maxRange {get; private set;}
		public UnityEngine.SocialPlatforms.Range range {get; set;}
		public IScore[] scores {get; private set;}
		public TimeScope timeScope {get; set;}
		/// <summary>
		/// Null until the Steam handle has been found.
		/// </summary>
		public string title {
			get 
			{
				if (_handle == null)
				{
					return null;
				}
				return SteamUserStats.GetLeaderboardName(_handle.Value);
			} 
		}
		public UserScope userScope {get; set;}

		/// <summary>
		/// Steam account IDs as decimal strings; when set, downloads fetch only these users and
		/// ignore range and userScope.
		/// </summary>
		private string[] _userFilter;

		/// <summary>
		/// Null until a FindLeaderboard result reports the board as found.
		/// </summary>
		private SteamLeaderboard_t? _handle;

		private CallResult<LeaderboardFindResult_t> _findLeaderboardForDownloadSteamCallResult = null;
		private CallResult<LeaderboardScoresDownloaded_t> _scoresDownloadedSteamCallResult = null;
		private Action<bool> _downloadScoresCallback = null;

		private CallResult<LeaderboardFindResult_t> _findLeaderboardForUploadSteamCallResult = null;
		private CallResult<LeaderboardScoreUploaded_t> _scoreUploadedSteamCallResult = null;
		private Action<bool> _uploadScoreCallback = null;
		private long _uploadScoreValue;

		private SteamSocialScore _localUserScore;

		public SteamSocialLeaderboard()
		{
		}

		public SteamSocialLeaderboard(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// Replaces any pending download callback, so only the latest caller is answered; loading
		/// stays true until FinishDownloading runs.
		/// </summary>
		public void LoadScores(Action<bool> callback)
		{
			_downloadScoresCallback = callback;
			loading = true;
			if (_handle != null)
			{
				Debug.Log("SteamSocialLeaderboard.LoadScores has a handle, downloading scores..");
				DownloadScores();
			}
			else
			{
				Debug.Log("SteamSocialLeaderboard.LoadScores needs to get the leaderboard handle for " + id);
				_findLeaderboardForDownloadSteamCallResult = CallResult<LeaderboardFindResult_t>.Create(HandleFindLeaderboardForDownload);
				var handle = SteamUserStats.FindLeaderboard(this.id);
				_findLeaderboardForDownloadSteamCallResult.Set(handle, null);
			}
		}

		/// <summary>
		/// On success the handle is stored before caching, so the cached board can skip the lookup
		/// next time.
		/// </summary>
		private void HandleFindLeaderboardForDownload(LeaderboardFindResult_t callback, bool bIOFailure)
		{
			Debug.Log("SteamSocialLeaderboard.HandleFindLeaderboardForDownload");
			_findLeaderboardForDownloadSteamCallResult = null;
			if (callback.m_bLeaderboardFound != 0)
			{
				Debug.Log("SteamSocialLeaderboard.HandleFindLeaderboard found it, downloading scores..");
				_handle = callback.m_hSteamLeaderboard;
				SteamSocial.Instance.CacheLeaderboard(this);
				DownloadScores();
			}
			else
			{
				Debug.LogError("Could not find leaderboard: " + id);
				FinishDownloading(false);
			}
		}

		/// <summary>
		/// Requires _handle to be set. Filter entries are parsed with UInt32.Parse, so a
		/// non-numeric entry throws FormatException, and each becomes an individual account in the
		/// public universe.
		/// </summary>
		private void DownloadScores()
		{
			_scoresDownloadedSteamCallResult = CallResult<LeaderboardScoresDownloaded_t>.Create(HandleScoresDownloaded);
			if (_userFilter != null)
			{
				var userIDs = new CSteamID[_userFilter.Length];
				for (int i = 0; i < _userFilter.Length; ++i)
				{
					var accountID = new AccountID_t(UInt32.Parse(_userFilter[i]));
					userIDs[i] = new CSteamID(accountID, EUniverse.k_EUniversePublic, EAccountType.k_EAccountTypeIndividual);
				}
				var handle = SteamUserStats.DownloadLeaderboardEntriesForUsers(_handle.Value, userIDs, userIDs.Length);
				_scoresDownloadedSteamCallResult.Set(handle, null);
			}
			else
			{
				var requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
				if (this.userScope == UserScope.FriendsOnly)
				{
					requestType = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
				}
				// Steam takes an inclusive rank range: from 1 with count 10 asks for ranks 1 to
				// 10.
				int rangeStart = this.range.from;
				int rangeEnd = this.range.from + this.range.count - 1;
				var handle = SteamUserStats.DownloadLeaderboardEntries(_handle.Value, requestType, rangeStart, rangeEnd);
				_scoresDownloadedSteamCallResult.Set(handle, null);
			}
		}

		/// <summary>
		/// The array length follows the entry count Steam reports, and entries that fail the
		/// validity check leave null slots.
		/// </summary>
		private void HandleScoresDownloaded(LeaderboardScoresDownloaded_t callback, bool bIOFailure)
		{
			_scoresDownloadedSteamCallResult = null;
			if (bIOFailure)
			{
				Debug.LogWarning("HandleScoresDownloaded: IO failure");
				FinishDownloading(false);
				return;
			}
			// fill out scores array
			scores = new IScore[callback.m_cEntryCount];
			Debug.LogFormat("HandleScoresDownloaded got {0} scores", callback.m_cEntryCount);
			for (int i = 0; i < callback.m_cEntryCount; ++i)
			{
				LeaderboardEntry_t entry;
				// No detail buffer is requested, so only entries with zero details are accepted as
				// valid.
				int data_length = 0;
				int[] detail_data = new int[data_length];
				SteamUserStats.GetDownloadedLeaderboardEntry(callback.m_hSteamLeaderboardEntries, i, out entry, detail_data, data_length);
				if (entry.m_cDetails == data_length && entry.m_steamIDUser.IsValid())
				{
					string userID = entry.m_steamIDUser.GetAccountID().m_AccountID.ToString();
					SteamSocialScore score = new SteamSocialScore(this.id, userID, entry.m_nGlobalRank, entry.m_nScore);
					scores[i] = score;
					Debug.Log("Created score: " + score);
					// if this is the local user, we need to keep track
					if (userID == SteamSocial.Instance.localUser.id)
					{
						Debug.Log("Found local user score: " + score);
						_localUserScore = score;
					}
				}
				else
				{
					Debug.LogWarning("Entry was not valid");
				}
			}
			FinishDownloading(true);
		}

		/// <summary>
		/// Clears loading before the callback runs, and drops the callback after use so that it
		/// fires once.
		/// </summary>
		private void FinishDownloading(bool success)
		{
			loading = false;
			if (_downloadScoresCallback != null)
			{
				_downloadScoresCallback(success);
				_downloadScoresCallback = null;
			}
		}

        /// <summary>
        /// Takes effect on the next download; passing null returns to range-based requests.
        /// </summary>
        public void SetUserFilter(string[] userIDs)
        {
			_userFilter = userIDs;
        }

		/// <summary>
		/// Like LoadScores, this replaces any pending upload callback and finds the handle first if
		/// needed.
		/// </summary>
		public void UploadScore(long score, Action<bool> callback)
		{
			_uploadScoreCallback = callback;
			_uploadScoreValue = score;
			if (_handle != null)
			{
				Debug.Log("SteamSocialLeaderboard.UploadScore has a handle, uploading score..");
				UploadScore();
			}
			else
			{
				Debug.Log("SteamSocialLeaderboard.UploadScore needs to get the leaderboard handle for " + id);
				_findLeaderboardForUploadSteamCallResult = CallResult<LeaderboardFindResult_t>.Create(HandleFindLeaderboardForUpload);
				var handle = SteamUserStats.FindLeaderboard(this.id);
				_findLeaderboardForUploadSteamCallResult.Set(handle, null);
			}
		}

		private void HandleFindLeaderboardForUpload(LeaderboardFindResult_t callback, bool bIOFailure)
		{
			Debug.Log("SteamSocialLeaderboard.HandleFindLeaderboardForUpload");
			_findLeaderboardForUploadSteamCallResult = null;
			if (callback.m_bLeaderboardFound != 0)
			{
				Debug.Log("SteamSocialLeaderboard.HandleFindLeaderboardForUpload found it, uploading score..");
				_handle = callback.m_hSteamLeaderboard;
				SteamSocial.Instance.CacheLeaderboard(this);
				UploadScore();
			}
			else
			{
				Debug.LogError("Could not find leaderboard: " + id);
				FinishUploading(false);
			}
		}

		private void UploadScore()
		{
			Debug.Log("SteamSocialLeaderboard.UploadScore: " + _uploadScoreValue);
			int data_length = 0;
			int[] detail_data = new int[data_length];
			_scoreUploadedSteamCallResult = CallResult<LeaderboardScoreUploaded_t>.Create(HandleScoreUploaded);
			// KeepBest leaves the stored entry unchanged when the new score is not better; the
			// value is cast to int for Steam.
			var handle = SteamUserStats.UploadLeaderboardScore(_handle.Value, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, (int)_uploadScoreValue, detail_data, data_length);
			_scoreUploadedSteamCallResult.Set(handle, null);
		}

		/// <summary>
		/// On success, the local user's score is replaced with the new rank and score from the
		/// result, even without a download.
		/// </summary>
		private void HandleScoreUploaded(LeaderboardScoreUploaded_t callback, bool bIOFailure)
		{
			Debug.Log("SteamSocialLeaderboard.HandleScoreUploaded: " + callback.m_nScore);
			bool success = callback.m_bSuccess == 1;
			if (success)
			{
				_localUserScore = new SteamSocialScore(this.id, SteamSocial.Instance.localUser.id, callback.m_nGlobalRankNew, callback.m_nScore);
			}
			FinishUploading(success);
		}

		/// <summary>
		/// Unlike FinishDownloading, this does not touch loading, which uploads never set.
		/// </summary>
		private void FinishUploading(bool success)
		{
			if (_uploadScoreCallback != null)
			{
				_uploadScoreCallback(success);
				_uploadScoreCallback = null;
			}
		}
	}
}
