// Stand-in for Unity Analytics (UnityEngine.Analytics): a plain replacement written from its callers in src/. Nothing is sent anywhere; each event is logged and kept in memory (RecordedEvents) so tests can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        private static readonly object _lock = new object();
        private static readonly List<AnalyticsRecord> _recordedEvents = new List<AnalyticsRecord>();

        // Snapshot of the events recorded so far, oldest first.
        public static IReadOnlyList<AnalyticsRecord> RecordedEvents
        {
            get
            {
                lock (_lock)
                {
                    return _recordedEvents.ToArray();
                }
            }
        }

        public static void ClearRecordedEvents()
        {
            lock (_lock)
            {
                _recordedEvents.Clear();
            }
        }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return AnalyticsResult.InvalidData;
            }

            var record = new AnalyticsRecord(eventName, eventData);
            lock (_lock)
            {
                _recordedEvents.Add(record);
            }
            Debug.Log("Analytics event: " + record);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult GameStart(Dictionary<string, object> eventData)
        {
            return Custom("game_start", eventData);
        }

        // The callers pass null for level; when given it is recorded as the "level" parameter.
        public static AnalyticsResult GameOver(object level, Dictionary<string, object> eventData)
        {
            var data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            if (level != null)
            {
                data["level"] = level;
            }
            return Custom("game_over", data);
        }
    }

    public sealed class AnalyticsRecord
    {
        public string Name { get; }
        public IReadOnlyDictionary<string, object> Parameters { get; }

        public AnalyticsRecord(string name, IDictionary<string, object> parameters)
        {
            Name = name;
            // Copied so later changes by the caller don't alter what was recorded.
            Parameters = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var pair in Parameters)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return Name + " {" + string.Join(", ", parts) + "}";
        }
    }

    public enum AnalyticsResult
    {
        Ok,
        InvalidData,
    }
}
