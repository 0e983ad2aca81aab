// Stand-in for the Unity Analytics service (UnityEngine.Analytics): an event is printed, not sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Engine.Print("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
    }
}
