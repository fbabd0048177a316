using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuataRen
{
    /// <summary>
    /// Tracking of the overlay's events; with no tracking service linked, each event goes to the log.
    /// </summary>
    public static class CsTracking
    {
        public static void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Debug.Log("CsTracking: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
