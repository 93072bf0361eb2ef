// Stand-in for Unity Analytics: CustomEvent logs the event and its values with Debug.Log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics;

public enum AnalyticsResult { Ok }

public static class Analytics
{
    public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
    {
        Debug.Log($"Analytics {customEventName}: {string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value))}");
        return AnalyticsResult.Ok;
    }
}
