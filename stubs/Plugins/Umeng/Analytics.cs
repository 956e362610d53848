// Stand-in for the Umeng analytics plug-in (written from its callers in src): logs each event.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Only writes each event to the Unity log, whereas Umeng's plug-in records events for its
    /// analytics service.
    /// </summary>
    public class Analytics
    {
        public static void Event(string eventId, string label)
        {
            Debug.Log("Umeng event " + eventId + ": " + label);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            StringBuilder sb = new StringBuilder();
            if (attributes != null)
            {
                foreach (KeyValuePair<string, string> kv in attributes)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(kv.Key).Append('=').Append(kv.Value);
                }
            }
            Debug.Log("Umeng event " + eventId + ": {" + sb + "}");
        }
    }
}
