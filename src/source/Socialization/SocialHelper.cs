using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.View;
using UnityEngine;

namespace Handelabra
{
    public class SocialHelper : SocialHelperBase
    {
        public static void IncrementAchievement(string identifier, int currentValue, int p2, int p3) { throw new NotImplementedException(); }
        public static void DebugClearStat(string statID) { throw new NotImplementedException(); }
        public static void DebugClearAchievementHashsetProgress(string p0) { throw new NotImplementedException(); }
        public static int? GetStat(string statID) { throw new NotImplementedException(); }
        public static long? GetGlobalStat(string statID) { throw new NotImplementedException(); }
        public static long[] GetGlobalStatHistory(string statID) { throw new NotImplementedException(); }
        public static void ReportHashsetProgress(string achievement_DefeatCore, string nemesisKey, int p2, int p3) { throw new NotImplementedException(); }
        public static void IncrementStat(string stat) { throw new NotImplementedException(); }
        public static void SaveStats() { throw new NotImplementedException(); }
        public static void SetInstanceIfNull(AESocialHelper helper)
        {
            if (_instance == null)
            {
                _instance = helper;
            }
        }
        public static void IncrementStat(string stat_DamageTakenMages, int amount) { throw new NotImplementedException(); }
    }
}
