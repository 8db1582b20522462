// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics): nothing is sent; each custom event is
// kept in memory (Events, in order) and written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>The custom events recorded so far: name and a copy of the parameters.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, object>>> Events => events;

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            Debug.Log("[Analytics] " + customEventName + (data.Count == 0 ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
