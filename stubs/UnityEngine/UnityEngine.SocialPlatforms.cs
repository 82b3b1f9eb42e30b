// Stand-in for Unity's social platform interfaces (UnityEngine.SocialPlatforms), which the project's SteamSocial implements.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Declares the social platform interfaces, Range and enums; several interfaces and the
    /// TimeScope, UserScope and UserState enums have fewer members than Unity's.
    /// </summary>
    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        void SetUserFilter(string[] p0);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        long value { get; set; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
    }

    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public struct Range
    {
        public int from;
        public int count;
    }

    public enum TimeScope
    {
        AllTime,
    }

    public enum UserScope
    {
        FriendsOnly,
    }

    public enum UserState
    {
        OnlineAndAway,
        OnlineAndBusy,
        Online,
        Offline,
    }
}
