// Stand-in for Unity Analytics: custom events are recorded in a list and printed.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform,
    }

    public static class Analytics
    {
        public static List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Dictionary<string, object> data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("Analytics event " + customEventName + " {" + string.Join(", ", parts) + "}");
            // Always Ok in this stub, unlike Unity Analytics, which reports failures such as
            // NotInitialized or TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
