// Stand-in for Steamworks.NET (namespace Steamworks), written from its callers in src/: it runs as if the Steam client were up with one local user (see SteamLocalClient.cs for where each thing is kept); call results and callbacks are answered when SteamAPI.RunCallbacks runs, and the overlay is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    /// <summary>Start, stop and the callback pump. SteamManager calls Init when it wakes and RunCallbacks every frame.</summary>
    public static class SteamAPI
    {
        private static readonly List<Action> pending = new List<Action>();

        internal static bool IsRunning { get; private set; }

        /// <summary>The client is always up here: this signs the local user in, with the stats and achievements last stored.</summary>
        public static bool Init()
        {
            SteamLocalClient.Reload();
            IsRunning = true;
            Debug.Log("[Steam] signed in as " + SteamLocalClient.PersonaName + " (" + SteamLocalClient.AccountID + ")");
            return true;
        }

        // The program's end shuts Steam down, as SteamManager's OnDestroy does.
        static SteamAPI() { AppDomain.CurrentDomain.ProcessExit += (sender, e) => Shutdown(); }

        /// <summary>Stores what was set and not yet stored, as Steam does when the program ends.</summary>
        public static void Shutdown()
        {
            if (IsRunning && SteamLocalClient.CanUseStats) SteamLocalClient.StoreStats();
            IsRunning = false;
        }

        /// <summary>Answers every call result and callback posted before this run, oldest first; those posted while answering wait for the next run.</summary>
        public static void RunCallbacks()
        {
            if (!IsRunning) return;
            var now = pending.ToList();
            pending.Clear();
            foreach (var deliver in now) deliver();
        }

        internal static void Post(Action deliver) { pending.Add(deliver); }

        private static ulong lastCall;

        /// <summary>Starts an asynchronous call: its result reaches the CallResult set on the returned handle at the next RunCallbacks.</summary>
        internal static SteamAPICall_t Call<T>(Func<T> answer)
        {
            var handle = new SteamAPICall_t(++lastCall);
            Post(() => CallResult<T>.Complete(handle, answer()));
            return handle;
        }

        internal static void Raise<T>(Func<T> value) { Post(() => Callback<T>.Raise(value())); }
    }

    public struct AccountID_t
    {
        public uint m_AccountID;
        public AccountID_t(uint value) { m_AccountID = value; }
    }

    public struct CSteamID
    {
        internal readonly ulong m_SteamID;

        /// <summary>Steam's 64-bit id: account number in the low 32 bits, then instance (1, the desktop), account type and universe.</summary>
        public CSteamID(AccountID_t accountID, EUniverse universe, EAccountType accountType)
        {
            m_SteamID = ((ulong)universe << 56) | ((ulong)accountType << 52) | (1UL << 32) | accountID.m_AccountID;
        }

        private EUniverse Universe { get { return (EUniverse)(m_SteamID >> 56); } }
        private EAccountType AccountType { get { return (EAccountType)((m_SteamID >> 52) & 0xF); } }

        public bool IsValid()
        {
            return Universe != EUniverse.k_EUniverseInvalid && AccountType != EAccountType.k_EAccountTypeInvalid && GetAccountID().m_AccountID != 0;
        }

        public AccountID_t GetAccountID() { return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFF)); }

        public override string ToString() { return m_SteamID.ToString(); }
    }

    /// <summary>Waits for the result of one asynchronous call, named by the handle given to Set.</summary>
    public class CallResult<T>
    {
        private static readonly Dictionary<SteamAPICall_t, CallResult<T>> waiting = new Dictionary<SteamAPICall_t, CallResult<T>>();

        private Action<T, bool> func;
        private SteamAPICall_t handle;

        public static CallResult<T> Create(Action<T, bool> func = null) { return new CallResult<T> { func = func }; }

        /// <summary>Waits for the call's result (instead of any call waited for before) and hands it to func, else to the function given to Create.</summary>
        public void Set(SteamAPICall_t hAPICall, Action<T, bool> func = null)
        {
            if (func != null) this.func = func;
            if (waiting.TryGetValue(handle, out var previous) && previous == this) waiting.Remove(handle);
            handle = hAPICall;
            if (hAPICall.IsValid) waiting[hAPICall] = this;
        }

        internal static void Complete(SteamAPICall_t call, T result)
        {
            if (waiting.TryGetValue(call, out var callResult))
            {
                waiting.Remove(call);
                callResult.func?.Invoke(result, false);
            }
        }
    }

    /// <summary>Hears every callback of its type, from Create until Unregister.</summary>
    public class Callback<T>
    {
        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private Action<T> func;

        public static Callback<T> Create(Action<T> func)
        {
            var callback = new Callback<T> { func = func };
            registered.Add(callback);
            return callback;
        }

        public void Unregister() { registered.Remove(this); }

        internal static void Raise(T value)
        {
            foreach (var callback in registered.ToList())
            {
                if (registered.Contains(callback)) callback.func(value);
            }
        }
    }

    public enum EAccountType
    {
        k_EAccountTypeInvalid = 0,
        k_EAccountTypeIndividual = 1,
    }

    public enum EFriendFlags
    {
        k_EFriendFlagImmediate = 4,
    }

    public enum EFriendRelationship
    {
        k_EFriendRelationshipNone = 0,
        k_EFriendRelationshipFriend = 3,
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestFriends = 2,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline = 0,
        k_EPersonaStateOnline = 1,
        k_EPersonaStateBusy = 2,
        k_EPersonaStateAway = 3,
        k_EPersonaStateSnooze = 4,
        k_EPersonaStateLookingToTrade = 5,
        k_EPersonaStateLookingToPlay = 6,
    }

    public enum EResult
    {
        k_EResultOK = 1,
    }

    public enum EUniverse
    {
        k_EUniverseInvalid = 0,
        k_EUniversePublic = 1,
    }

    public struct GlobalStatsReceived_t
    {
        public EResult m_eResult;
    }

    public struct UserStatsReceived_t
    {
        public EResult m_eResult;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t? m_hSteamLeaderboard;
        public int m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public int m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public int m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        internal readonly ulong m_SteamAPICall;
        internal SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        internal bool IsValid { get { return m_SteamAPICall != 0; } }
        public bool Equals(SteamAPICall_t other) { return m_SteamAPICall == other.m_SteamAPICall; }
        public override bool Equals(object obj) { return obj is SteamAPICall_t other && Equals(other); }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
    }

    public struct SteamLeaderboardEntries_t
    {
        internal readonly ulong m_SteamLeaderboardEntries;
        internal SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
    }

    public struct SteamLeaderboard_t
    {
        internal readonly ulong m_SteamLeaderboard;
        internal SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
    }

    /// <summary>The local user has no friends on this machine; the overlay is logged.</summary>
    public static class SteamFriends
    {
        public static void ActivateGameOverlay(string dialog)
        {
            Debug.Log("[Steam] overlay opened: " + dialog);
        }

        public static string GetPersonaName() { return SteamLocalClient.PersonaName; }

        public static EPersonaState GetPersonaState() { return SteamAPI.IsRunning ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline; }

        public static int GetFriendCount(EFriendFlags flags) { return 0; }

        /// <summary>There are no friends, so every index answers the invalid id.</summary>
        public static CSteamID GetFriendByIndex(int i, EFriendFlags flags) { return default(CSteamID); }

        public static string GetFriendPersonaName(CSteamID player)
        {
            return IsLocalUser(player) ? SteamLocalClient.PersonaName : "";
        }

        public static EPersonaState GetFriendPersonaState(CSteamID player)
        {
            return IsLocalUser(player) ? GetPersonaState() : EPersonaState.k_EPersonaStateOffline;
        }

        public static EFriendRelationship GetFriendRelationship(CSteamID player) { return EFriendRelationship.k_EFriendRelationshipNone; }

        private static bool IsLocalUser(CSteamID player) { return player.m_SteamID == SteamUser.GetSteamID().m_SteamID; }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(new AccountID_t(SteamLocalClient.AccountID), EUniverse.k_EUniversePublic, EAccountType.k_EAccountTypeIndividual);
        }
    }

    /// <summary>Steam Cloud: the files of the folder Steam/RemoteStorage under the data folder, named by their path inside it.</summary>
    public static class SteamRemoteStorage
    {
        public static int GetFileCount() { return Files().Count; }

        public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
        {
            var files = Files();
            if (iFile < 0 || iFile >= files.Count)
            {
                pnFileSizeInBytes = 0;
                return "";
            }
            pnFileSizeInBytes = (int)new FileInfo(SteamLocalClient.RemoteFilePath(files[iFile])).Length;
            return files[iFile];
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            string path = SteamLocalClient.RemoteFilePath(pchFile);
            if (path == null || pvData == null || cubData < 0 || cubData > pvData.Length) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write)) stream.Write(pvData, 0, cubData);
            return true;
        }

        public static bool FileExists(string pchFile)
        {
            string path = SteamLocalClient.RemoteFilePath(pchFile);
            return path != null && File.Exists(path);
        }

        public static int GetFileSize(string pchFile)
        {
            return FileExists(pchFile) ? (int)new FileInfo(SteamLocalClient.RemoteFilePath(pchFile)).Length : 0;
        }

        /// <summary>Reads up to cubDataToRead bytes of the file into pvData; answers how many were read (0 when there is no such file).</summary>
        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            if (!FileExists(pchFile) || pvData == null) return 0;
            byte[] bytes = File.ReadAllBytes(SteamLocalClient.RemoteFilePath(pchFile));
            int count = Math.Min(Math.Min(bytes.Length, cubDataToRead), pvData.Length);
            Array.Copy(bytes, pvData, count);
            return count;
        }

        public static bool FileDelete(string pchFile)
        {
            if (!FileExists(pchFile)) return false;
            File.Delete(SteamLocalClient.RemoteFilePath(pchFile));
            return true;
        }

        private static List<string> Files()
        {
            string folder = SteamLocalClient.RemoteStorageFolder;
            if (!SteamAPI.IsRunning || !Directory.Exists(folder)) return new List<string>();
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(folder, f).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
        }
    }

    /// <summary>
    /// Stats, achievements and leaderboards of the local user. Every stat name is a whole-number stat starting at 0, and every
    /// achievement name an achievement; the achievements Steam lists are those this machine has recorded. Stats and achievements
    /// can be read and set once RequestCurrentStats has been answered; SetStat and SetAchievement change the local copy, which
    /// StoreStats writes (as does SteamAPI.Shutdown when the program ends). Global stats are the sum of the increases this
    /// machine has stored, by day; they can be read once RequestGlobalStats has been answered, as they stood then.
    /// </summary>
    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.IsRunning) return false;
            SteamAPI.Raise(SteamLocalClient.ReceiveCurrentStats);
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!SteamLocalClient.CanUseStats || string.IsNullOrEmpty(pchName)) return false;
            SteamLocalClient.Stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!SteamLocalClient.CanUseStats || string.IsNullOrEmpty(pchName)) return false;
            SteamLocalClient.Stats[pchName] = nData;
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamLocalClient.CanUseStats) return false;
            SteamLocalClient.StoreStats();
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamLocalClient.CanUseStats) return false;
            SteamLocalClient.Stats.Clear();
            if (bAchievementsToo) SteamLocalClient.Achievements.Clear();
            SteamLocalClient.StoreStats();
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamLocalClient.CanUseStats || string.IsNullOrEmpty(pchName)) return false;
            if (!SteamLocalClient.Achievements.TryGetValue(pchName, out var achievement) || !achievement.Achieved)
            {
                SteamLocalClient.Achievements[pchName] = new SteamLocalClient.Achievement { Achieved = true, UnlockTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            }
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamLocalClient.CanUseStats || string.IsNullOrEmpty(pchName)) return false;
            SteamLocalClient.Achievements[pchName] = new SteamLocalClient.Achievement();
            return true;
        }

        public static bool GetAchievementAndUnlockTime(string pchName, out bool pbAchieved, out uint punUnlockTime)
        {
            pbAchieved = false;
            punUnlockTime = 0;
            if (!SteamLocalClient.CanUseStats || pchName == null || !SteamLocalClient.Achievements.TryGetValue(pchName, out var achievement)) return false;
            pbAchieved = achievement.Achieved;
            punUnlockTime = achievement.UnlockTime;
            return true;
        }

        public static uint GetNumAchievements() { return SteamLocalClient.CanUseStats ? (uint)SteamLocalClient.Achievements.Count : 0; }

        public static string GetAchievementName(uint iAchievement)
        {
            var names = SteamLocalClient.CanUseStats ? SteamLocalClient.Achievements.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList() : new List<string>();
            return iAchievement < names.Count ? names[(int)iAchievement] : "";
        }

        /// <summary>No achievement is hidden; the stand-in has no display names or descriptions, so those answer "" as Steam does for what it lacks.</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            if (!SteamLocalClient.CanUseStats || pchName == null || !SteamLocalClient.Achievements.ContainsKey(pchName)) return "";
            return pchKey == "hidden" ? "0" : "";
        }

        /// <summary>Steam shows a progress notice over the game; here it is logged.</summary>
        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            if (!SteamLocalClient.CanUseStats) return false;
            Debug.LogFormat("[Steam] achievement progress {0}: {1}/{2}", pchName, nCurProgress, nMaxProgress);
            return true;
        }

        public static SteamAPICall_t RequestGlobalStats(int nHistoryDays)
        {
            if (!SteamAPI.IsRunning) return default(SteamAPICall_t);
            return SteamAPI.Call(() => SteamLocalClient.ReceiveGlobalStats(nHistoryDays));
        }

        public static bool GetGlobalStat(string pchStatName, out long pData)
        {
            pData = 0;
            if (SteamLocalClient.ReceivedGlobalTotals == null || string.IsNullOrEmpty(pchStatName)) return false;
            SteamLocalClient.ReceivedGlobalTotals.TryGetValue(pchStatName, out pData);
            return true;
        }

        /// <summary>Fills pData with the stat's daily totals, today first, for as many days as RequestGlobalStats asked for and fit in cubData bytes; answers how many.</summary>
        public static int GetGlobalStatHistory(string pchStatName, long[] pData, uint cubData)
        {
            if (SteamLocalClient.ReceivedGlobalHistory == null || pData == null || string.IsNullOrEmpty(pchStatName)) return 0;
            var days = SteamLocalClient.ReceivedGlobalHistory;
            int count = Math.Min(Math.Min(days.Count, pData.Length), (int)(cubData / sizeof(long)));
            for (int i = 0; i < count; i++)
            {
                days[i].TryGetValue(pchStatName, out pData[i]);
            }
            return count;
        }

        /// <summary>Finds the leaderboard of that name, creating it (highest score first) when this machine has none.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            if (!SteamAPI.IsRunning || string.IsNullOrEmpty(pchLeaderboardName)) return default(SteamAPICall_t);
            return SteamAPI.Call(() => new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = SteamLocalClient.FindOrCreateLeaderboard(pchLeaderboardName),
                m_bLeaderboardFound = 1,
            });
        }

        public static string GetLeaderboardName(SteamLeaderboard_t hSteamLeaderboard)
        {
            return SteamLocalClient.Leaderboard(hSteamLeaderboard)?.Name ?? "";
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            if (!SteamAPI.IsRunning || SteamLocalClient.Leaderboard(hSteamLeaderboard) == null) return default(SteamAPICall_t);
            int[] details = (pScoreDetails ?? new int[0]).Take(Math.Max(0, cScoreDetailsCount)).ToArray();
            return SteamAPI.Call(() => SteamLocalClient.Upload(hSteamLeaderboard, eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, nScore, details));
        }

        /// <summary>Global: the entries ranked nRangeStart to nRangeEnd (the first is 1). Friends: the local user's own entry, as there are no friends.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            if (!SteamAPI.IsRunning || SteamLocalClient.Leaderboard(hSteamLeaderboard) == null) return default(SteamAPICall_t);
            uint self = SteamLocalClient.AccountID;
            return SteamAPI.Call(() => SteamLocalClient.Download(hSteamLeaderboard, eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal
                ? (Func<SteamLocalClient.RankedEntry, bool>)(e => e.Rank >= nRangeStart && e.Rank <= nRangeEnd)
                : e => e.Entry.AccountID == self));
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            if (!SteamAPI.IsRunning || SteamLocalClient.Leaderboard(hSteamLeaderboard) == null || prgUsers == null) return default(SteamAPICall_t);
            var accounts = new HashSet<uint>(prgUsers.Take(cUsers).Where(u => u.IsValid()).Select(u => u.GetAccountID().m_AccountID));
            return SteamAPI.Call(() => SteamLocalClient.Download(hSteamLeaderboard, e => accounts.Contains(e.Entry.AccountID)));
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default(LeaderboardEntry_t);
            var entries = SteamLocalClient.Downloaded(hSteamLeaderboardEntries);
            if (entries == null || index < 0 || index >= entries.Count) return false;
            var ranked = entries[index];
            pLeaderboardEntry = new LeaderboardEntry_t
            {
                m_steamIDUser = new CSteamID(new AccountID_t(ranked.Entry.AccountID), EUniverse.k_EUniversePublic, EAccountType.k_EAccountTypeIndividual),
                m_nGlobalRank = ranked.Rank,
                m_nScore = ranked.Entry.Score,
                m_cDetails = ranked.Entry.Details.Length,
            };
            if (pDetails != null) Array.Copy(ranked.Entry.Details, pDetails, Math.Min(Math.Min(cDetailsMax, pDetails.Length), ranked.Entry.Details.Length));
            return true;
        }
    }
}
