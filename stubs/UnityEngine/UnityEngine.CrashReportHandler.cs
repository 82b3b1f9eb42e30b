// Stand-in for Unity's crash reporting (UnityEngine.CrashReportHandler): no report is sent; the user metadata a crash
// report would carry is kept.
using System.Collections.Generic;

namespace UnityEngine.CrashReportHandler
{
    public static class CrashReportHandler
    {
        private static readonly Dictionary<string, string> metadata = new Dictionary<string, string>();

        public static void SetUserMetadata(string key, string value) { metadata[key] = value; }
    }
}
