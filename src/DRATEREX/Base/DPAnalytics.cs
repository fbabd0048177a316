using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.Base
{
    /// <summary>
    /// Analytics of the DP modules. No Flurry plug-in is linked in this build, so each event goes
    /// to the DP log.
    /// </summary>
    public static class DPAnalytics
    {
        public static void LogEventFlurry(string eventName, Dictionary<string, string> parameters)
        {
            DPLogger.Log("Flurry event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
