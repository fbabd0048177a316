using UnityEngine;

namespace DRATEREX.Base
{
    /// <summary>
    /// The DP modules' log: a logger of its own over DPLoggerHandler, which hands on to Unity's.
    /// </summary>
    public static class DPLogger
    {
        private static readonly ILogger Logger = new UnityEngine.Logger(new DPLoggerHandler());

        public static void Log(string message)
        {
            Logger.Log(LogType.Log, "[DP] " + message);
        }
    }
}
