// Stand-in for Steamworks (Steamworks): a plain replacement written from its callers in src/.
using System;

namespace Steamworks
{
    public struct AccountID_t
    {
        public uint m_AccountID { get; set; }
        public AccountID_t(uint p0) { }
    }

    public struct CSteamID
    {
        public bool IsValid() { throw new NotImplementedException(); }
        public AccountID_t GetAccountID() { throw new NotImplementedException(); }
        public CSteamID(AccountID_t accountID, EUniverse k_EUniversePublic, EAccountType k_EAccountTypeIndividual) { }
    }

    public class CallResult<T>
    {
        public static CallResult<T> Create(Action<T, bool> handleFindLeaderboardForDownload) { throw new NotImplementedException(); }
        public virtual void Set(SteamAPICall_t hAPICall, Action<T, bool> func = null) { throw new NotImplementedException(); }
    }

    public class Callback<T>
    {
        public static Callback<T> Create(Action<T> handleUserStatsReceivedForLoadGlobalStats) { throw new NotImplementedException(); }
        public virtual void Unregister() { throw new NotImplementedException(); }
    }

    public enum EAccountType
    {
        k_EAccountTypeIndividual,
    }

    public enum EFriendFlags
    {
        k_EFriendFlagImmediate,
    }

    public enum EFriendRelationship
    {
        k_EFriendRelationshipFriend,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal,
        k_ELeaderboardDataRequestFriends,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest,
    }

    public enum EPersonaState
    {
        k_EPersonaStateAway,
        k_EPersonaStateSnooze,
        k_EPersonaStateBusy,
        k_EPersonaStateLookingToTrade,
        k_EPersonaStateLookingToPlay,
        k_EPersonaStateOffline,
        k_EPersonaStateOnline,
    }

    public enum EResult
    {
        k_EResultOK,
    }

    public enum EUniverse
    {
        k_EUniversePublic,
    }

    public struct GlobalStatsReceived_t
    {
        public EResult m_eResult { get; set; }
    }

    public struct LeaderboardEntry_t
    {
        public int m_cDetails { get; set; }
        public CSteamID m_steamIDUser { get; set; }
        public int m_nGlobalRank { get; set; }
        public long m_nScore { get; set; }
    }

    public struct LeaderboardFindResult_t
    {
        public int m_bLeaderboardFound { get; set; }
        public SteamLeaderboard_t? m_hSteamLeaderboard { get; set; }
    }

    public struct LeaderboardScoreUploaded_t
    {
        public long m_nScore { get; set; }
        public int m_bSuccess { get; set; }
        public int m_nGlobalRankNew { get; set; }
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public int m_cEntryCount { get; set; }
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries { get; set; }
    }

    public struct SteamAPICall_t
    {
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlay(string p0) { throw new NotImplementedException(); }
        public static string GetFriendPersonaName(CSteamID player) { throw new NotImplementedException(); }
        public static EPersonaState GetFriendPersonaState(CSteamID player) { throw new NotImplementedException(); }
        public static int GetFriendCount(EFriendFlags flags) { throw new NotImplementedException(); }
        public static CSteamID GetFriendByIndex(int i, EFriendFlags flags) { throw new NotImplementedException(); }
        public static string GetPersonaName() { throw new NotImplementedException(); }
        public static EPersonaState GetPersonaState() { throw new NotImplementedException(); }
        public static EFriendRelationship GetFriendRelationship(CSteamID player) { throw new NotImplementedException(); }
    }

    public struct SteamLeaderboardEntries_t
    {
    }

    public struct SteamLeaderboard_t
    {
    }

    public static class SteamRemoteStorage
    {
        public static int GetFileCount() { throw new NotImplementedException(); }
        public static string GetFileNameAndSize(int x, out int fileSize) { throw new NotImplementedException(); }
        public static bool FileDelete(string f) { throw new NotImplementedException(); }
        public static bool FileWrite(string path, byte[] p1, int p2) { throw new NotImplementedException(); }
        public static bool FileExists(string name) { throw new NotImplementedException(); }
        public static int GetFileSize(string path) { throw new NotImplementedException(); }
        public static int FileRead(string path, byte[] buffer, int size) { throw new NotImplementedException(); }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { throw new NotImplementedException(); }
    }

    public static class SteamUserStats
    {
        public static void ResetAllStats(bool p0) { throw new NotImplementedException(); }
        public static bool ClearAchievement(string id) { throw new NotImplementedException(); }
        public static bool StoreStats() { throw new NotImplementedException(); }
        public static string GetLeaderboardName(SteamLeaderboard_t value) { throw new NotImplementedException(); }
        public static SteamAPICall_t FindLeaderboard(string id) { throw new NotImplementedException(); }
        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t value, CSteamID[] userIDs, int length) { throw new NotImplementedException(); }
        public static void IndicateAchievementProgress(string achievementID, uint p1, uint p2) { throw new NotImplementedException(); }
        public static uint GetNumAchievements() { throw new NotImplementedException(); }
        public static string GetAchievementName(uint i) { throw new NotImplementedException(); }
        public static bool GetAchievementAndUnlockTime(string pchName, out bool pbAchieved, out uint punUnlockTime) { throw new NotImplementedException(); }
        public static string GetAchievementDisplayAttribute(string achID, string p1) { throw new NotImplementedException(); }
        public static bool SetAchievement(string achievementID) { throw new NotImplementedException(); }
        public static bool GetStat(string statID, out int updatedStat) { throw new NotImplementedException(); }
        public static bool SetStat(string statID, int incrementedStat) { throw new NotImplementedException(); }
        public static bool GetGlobalStat(string statID, out long stat) { throw new NotImplementedException(); }
        public static int GetGlobalStatHistory(string statID, long[] result, uint p2) { throw new NotImplementedException(); }
        public static bool RequestCurrentStats() { throw new NotImplementedException(); }
        public static SteamAPICall_t RequestGlobalStats(int globalHistoryDays) { throw new NotImplementedException(); }
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t value, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd) { throw new NotImplementedException(); }
        public static void GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t m_hSteamLeaderboardEntries, int i, out LeaderboardEntry_t entry, int[] detail_data, int data_length) { throw new NotImplementedException(); }
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t value, ELeaderboardUploadScoreMethod k_ELeaderboardUploadScoreMethodKeepBest, int p2, int[] detail_data, int data_length) { throw new NotImplementedException(); }
    }

    public struct UserStatsReceived_t
    {
        public EResult m_eResult { get; set; }
    }
}
