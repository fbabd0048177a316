using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    /// <summary>
    /// Writes the starter's messages to the log with a common prefix.
    /// </summary>
    public static class DPStarterLogHelper
    {
        private const string Prefix = "[DPStarter] ";

        public static void Log(string message)
        {
            Debug.Log(Prefix + message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(Prefix + message);
        }
    }
}
