// Stand-in for UnityEngine (UnityEngine.CrashReportHandler): a plain replacement written from its callers in src/.
using System;

namespace UnityEngine.CrashReportHandler
{
    public static class CrashReportHandler
    {
        public static void SetUserMetadata(string key, string value) { throw new NotImplementedException(); }
    }
}
