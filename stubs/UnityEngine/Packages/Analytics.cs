// Stand-in for UnityEngine.Analytics.AnalyticsEvent: each event is one log line, nothing is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null) =>
            Send(customEventName, null, eventData);

        public static AnalyticsResult GameStart(IDictionary<string, object> eventData = null) =>
            Send("game_start", null, eventData);

        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null) =>
            Send("game_over", levelName, eventData);

        public static AnalyticsResult LevelQuit(string levelName, IDictionary<string, object> eventData = null) =>
            Send("level_quit", levelName, eventData);

        // "[Analytics] name key=value ..." with the keys sorted; a level name is sent as level_name.
        static AnalyticsResult Send(string name, string levelName, IDictionary<string, object> eventData)
        {
            var data = new SortedDictionary<string, object>(StringComparer.Ordinal);
            if (eventData != null) foreach (var pair in eventData) data[pair.Key] = pair.Value;
            if (levelName != null) data["level_name"] = levelName;
            var pairs = data.Select(p => " " + p.Key + "=" + Convert.ToString(p.Value ?? "null", CultureInfo.InvariantCulture));
            Debug.Log("[Analytics] " + name + string.Concat(pairs));
            // The result here is always Ok, while Unity's AnalyticsEvent can also return values
            // such as AnalyticsDisabled, NotInitialized or TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
