// Stand-in for UnityEngine (UnityEngine.Analytics): a plain replacement written from its callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static AnalyticsResult GameStart(Dictionary<string, object> p0) { throw new NotImplementedException(); }
        public static AnalyticsResult GameOver(object p0, Dictionary<string, object> parameters) { throw new NotImplementedException(); }
    }

    public enum AnalyticsResult
    {
        Ok,
    }
}
