/*
 * Implements Unity's log handler interface by passing formatted messages and exceptions,
 * unchanged, to Unity's default logger.
 */
using System;
using UnityEngine;
using ILogger = UnityEngine.ILogger;

namespace DRATEREX.Base
{
    public class DPLoggerHandler : ILogHandler
    {
        public DPLoggerHandler()
        {
        }


        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            // Messages go straight to the default logger's handler rather than through the logger
            // itself, so that logger's log-type filter is not applied here.
            GetLogger().logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            GetLogger().LogException(exception, context);
        }

        private static ILogger GetLogger()
        {
            return Debug.unityLogger;
        }
    }
}
