using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra
{
    public class AnalyticsHelper
    {
        public static void LogScreenVisit(string sceneName) { throw new NotImplementedException(); }
        public static void LogAchievementUnlocked(string identifier) { throw new NotImplementedException(); }
        public static void Initialize() { throw new NotImplementedException(); }
        public static void LogBooleanEvent(string p0, bool value) { throw new NotImplementedException(); }
        public static void LogTutorialSkip() { throw new NotImplementedException(); }
        public static void LogTutorialStart() { throw new NotImplementedException(); }
        public static void LogTutorialComplete() { throw new NotImplementedException(); }
        public static bool UnityEnabled { get; set; }
        public static void LogEvent(string name, Dictionary<string, object> parameters) { throw new NotImplementedException(); }
        public static void LogEvent(string p0, bool p1, bool p2) { throw new NotImplementedException(); }
        public static void LogStartupEvent(string platform, string store, bool isProduction, bool isBeta) { throw new NotImplementedException(); }
    }
}
