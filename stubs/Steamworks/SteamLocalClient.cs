// Stand-in for the Steam client and Steam's servers behind the Steamworks stand-in: what one local user's Steam keeps, in files under Application.persistentDataPath/Steam — UserStats.json (stats and achievements as last stored), GlobalStats.json (the increases this machine stored, in total and by day), Leaderboards.json, and the folder RemoteStorage (Steam Cloud).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// Keeps one local user's stats, achievements, global stat totals and leaderboards in memory,
    /// loading them lazily through EnsureLoaded whenever the data folder differs from the one last
    /// loaded, so every accessor shares one static state. Stats and achievements are edited in
    /// working copies, and StoreStats compares them with the last stored copy. It adds only
    /// positive rises to the global totals and to the current UTC day: a stat going from 5 to 8
    /// adds 3, one going from 8 to 5 adds nothing. It then replaces the stored copy and writes both
    /// files. Callers see global stats only as snapshots taken by ReceiveGlobalStats, and stats and
    /// achievements count as usable only after ReceiveCurrentStats in this process, a flag a reload
    /// does not clear. A leaderboard handle is its list index plus one, so 0 never names a board,
    /// and each download is kept under a new counter handle until the next reload.
    /// </summary>
    internal static class SteamLocalClient
    {
        internal class Achievement
        {
            public bool Achieved { get; set; }
            public uint UnlockTime { get; set; }
        }

        internal class UserFile
        {
            public Dictionary<string, int> Stats { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, Achievement> Achievements { get; set; } = new Dictionary<string, Achievement>();
        }

        internal class GlobalFile
        {
            public Dictionary<string, long> Totals { get; set; } = new Dictionary<string, long>();
            /// <summary>Day (UTC, yyyy-MM-dd) → stat → the increases stored that day.</summary>
            public SortedDictionary<string, Dictionary<string, long>> Days { get; set; } = new SortedDictionary<string, Dictionary<string, long>>();
        }

        internal class Entry
        {
            public uint AccountID { get; set; }
            public int Score { get; set; }
            public int[] Details { get; set; } = new int[0];
        }

        internal class Board
        {
            public string Name { get; set; }
            public List<Entry> Entries { get; set; } = new List<Entry>();
        }

        internal struct RankedEntry
        {
            public Entry Entry;
            public int Rank;
        }

        private const int MaxHistoryDays = 60;
        private const string DayFormat = "yyyy-MM-dd";
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { WriteIndented = true };

        private static string loadedFrom;
        private static UserFile stored;
        private static Dictionary<string, int> stats;
        private static Dictionary<string, Achievement> achievements;
        private static GlobalFile global;
        private static List<Board> boards;
        private static bool statsReceived;
        private static Dictionary<string, long> receivedTotals;
        private static List<Dictionary<string, long>> receivedHistory;
        private static readonly Dictionary<ulong, List<RankedEntry>> downloads = new Dictionary<ulong, List<RankedEntry>>();
        private static ulong lastDownload;

        /// <summary>The one local user is the person signed in to this machine.</summary>
        internal static string PersonaName { get { return Environment.UserName; } }

        /// <summary>A steady account number for that user: the FNV-1a hash of the user name (never 0, which Steam keeps for "no account").</summary>
        internal static uint AccountID
        {
            get
            {
                uint hash = 2166136261;
                foreach (byte b in Encoding.UTF8.GetBytes(PersonaName))
                {
                    hash = (hash ^ b) * 16777619;
                }
                return hash == 0 ? 1 : hash;
            }
        }

        private static string Folder { get { return Path.Combine(Application.persistentDataPath, "Steam"); } }
        internal static string RemoteStorageFolder { get { return Path.Combine(Folder, "RemoteStorage"); } }

        /// <summary>The file that stands for a Steam Cloud file name, or null when Steam is not running or the name leaves the folder.</summary>
        internal static string RemoteFilePath(string name)
        {
            if (!SteamAPI.IsRunning || string.IsNullOrEmpty(name) || Path.IsPathRooted(name)) return null;
            var parts = name.Split('/', '\\');
            if (parts.Any(p => p.Length == 0 || p == "." || p == "..")) return null;
            return Path.Combine(new[] { RemoteStorageFolder }.Concat(parts).ToArray());
        }

        internal static void Reload() { loadedFrom = null; }

        // The files are read again at each start and whenever the data folder changes (each test has its own).
        private static void EnsureLoaded()
        {
            string from = Application.persistentDataPath;
            if (from == loadedFrom) return;
            loadedFrom = from;
            stored = Read<UserFile>("UserStats.json") ?? new UserFile();
            stats = new Dictionary<string, int>(stored.Stats);
            achievements = Copy(stored.Achievements);
            global = Read<GlobalFile>("GlobalStats.json") ?? new GlobalFile();
            boards = Read<List<Board>>("Leaderboards.json") ?? new List<Board>();
            receivedTotals = null;
            receivedHistory = null;
            downloads.Clear();
        }

        private static T Read<T>(string name) where T : class
        {
            string path = Path.Combine(Folder, name);
            if (!File.Exists(path)) return null;
            try
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions);
            }
            catch (JsonException e)
            {
                Debug.LogWarning("[Steam] could not read " + path + ": " + e.Message);
                return null;
            }
        }

        private static void Write(string name, object value)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, name), JsonSerializer.Serialize(value, JsonOptions));
        }

        private static Dictionary<string, Achievement> Copy(Dictionary<string, Achievement> from)
        {
            return from.ToDictionary(p => p.Key, p => new Achievement { Achieved = p.Value.Achieved, UnlockTime = p.Value.UnlockTime });
        }

        // ---- stats and achievements

        /// <summary>Stats and achievements answer once RequestCurrentStats has been answered (for this run of the program).</summary>
        internal static bool CanUseStats
        {
            get
            {
                EnsureLoaded();
                return SteamAPI.IsRunning && statsReceived;
            }
        }

        internal static Dictionary<string, int> Stats { get { EnsureLoaded(); return stats; } }
        internal static Dictionary<string, Achievement> Achievements { get { EnsureLoaded(); return achievements; } }

        internal static UserStatsReceived_t ReceiveCurrentStats()
        {
            EnsureLoaded();
            statsReceived = true;
            return new UserStatsReceived_t { m_eResult = EResult.k_EResultOK };
        }

        /// <summary>Writes the local copy, adding each stat's increase since the last store to the global totals and today's.</summary>
        internal static void StoreStats()
        {
            EnsureLoaded();
            string today = DateTime.UtcNow.ToString(DayFormat);
            foreach (var stat in stats)
            {
                stored.Stats.TryGetValue(stat.Key, out int before);
                long rise = (long)stat.Value - before;
                if (rise <= 0) continue;
                global.Totals[stat.Key] = (global.Totals.TryGetValue(stat.Key, out long total) ? total : 0) + rise;
                if (!global.Days.TryGetValue(today, out var day)) global.Days[today] = day = new Dictionary<string, long>();
                day[stat.Key] = (day.TryGetValue(stat.Key, out long sum) ? sum : 0) + rise;
            }
            foreach (var unlocked in achievements.Where(a => a.Value.Achieved && !(stored.Achievements.TryGetValue(a.Key, out var was) && was.Achieved)))
            {
                Debug.Log("[Steam] achievement unlocked: " + unlocked.Key);
            }
            stored = new UserFile { Stats = new Dictionary<string, int>(stats), Achievements = Copy(achievements) };
            Write("UserStats.json", stored);
            Write("GlobalStats.json", global);
        }

        internal static Dictionary<string, long> ReceivedGlobalTotals { get { EnsureLoaded(); return receivedTotals; } }
        internal static List<Dictionary<string, long>> ReceivedGlobalHistory { get { EnsureLoaded(); return receivedHistory; } }

        /// <summary>Takes the global totals as they stand, and the daily totals of historyDays days (today first, at most 60; a day with nothing stored is 0).</summary>
        internal static GlobalStatsReceived_t ReceiveGlobalStats(int historyDays)
        {
            EnsureLoaded();
            receivedTotals = new Dictionary<string, long>(global.Totals);
            receivedHistory = new List<Dictionary<string, long>>();
            DateTime today = DateTime.UtcNow.Date;
            int count = Math.Min(Math.Max(historyDays, 0), MaxHistoryDays);
            for (int i = 0; i < count; i++)
            {
                global.Days.TryGetValue(today.AddDays(-i).ToString(DayFormat), out var day);
                receivedHistory.Add(day ?? new Dictionary<string, long>());
            }
            return new GlobalStatsReceived_t { m_eResult = EResult.k_EResultOK };
        }

        // ---- leaderboards

        internal static SteamLeaderboard_t FindOrCreateLeaderboard(string name)
        {
            EnsureLoaded();
            int index = boards.FindIndex(b => b.Name == name);
            if (index < 0)
            {
                boards.Add(new Board { Name = name });
                Write("Leaderboards.json", boards);
                index = boards.Count - 1;
            }
            return new SteamLeaderboard_t((ulong)index + 1);
        }

        internal static Board Leaderboard(SteamLeaderboard_t handle)
        {
            EnsureLoaded();
            ulong index = handle.m_SteamLeaderboard;
            return index >= 1 && index <= (ulong)boards.Count ? boards[(int)index - 1] : null;
        }

        // Highest score first; of equal scores, the earlier entry first. Ranks start at 1.
        private static List<RankedEntry> Ranked(Board board)
        {
            return board.Entries.Select((e, i) => (e, i)).OrderByDescending(p => p.e.Score).ThenBy(p => p.i)
                .Select((p, rank) => new RankedEntry { Entry = p.e, Rank = rank + 1 }).ToList();
        }

        internal static LeaderboardScoreUploaded_t Upload(SteamLeaderboard_t handle, bool keepBest, int score, int[] details)
        {
            var board = Leaderboard(handle);
            var entry = board.Entries.FirstOrDefault(e => e.AccountID == AccountID);
            int previousRank = entry == null ? 0 : Ranked(board).First(r => r.Entry == entry).Rank;
            bool changed = entry == null || !keepBest || score > entry.Score;
            if (changed)
            {
                if (entry == null) board.Entries.Add(entry = new Entry { AccountID = AccountID });
                entry.Score = score;
                entry.Details = details;
                Write("Leaderboards.json", boards);
            }
            return new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1,
                m_hSteamLeaderboard = handle,
                m_nScore = score,
                m_bScoreChanged = changed ? 1 : 0,
                m_nGlobalRankNew = Ranked(board).First(r => r.Entry == entry).Rank,
                m_nGlobalRankPrevious = previousRank,
            };
        }

        internal static LeaderboardScoresDownloaded_t Download(SteamLeaderboard_t handle, Func<RankedEntry, bool> which)
        {
            var entries = Ranked(Leaderboard(handle)).Where(which).ToList();
            downloads[++lastDownload] = entries;
            return new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = handle,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload),
                m_cEntryCount = entries.Count,
            };
        }

        internal static List<RankedEntry> Downloaded(SteamLeaderboardEntries_t handle)
        {
            EnsureLoaded();
            return downloads.TryGetValue(handle.m_SteamLeaderboardEntries, out var entries) ? entries : null;
        }
    }
}
