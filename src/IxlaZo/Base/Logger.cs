/*
 * Writes tagged messages to the Unity console only after Toggle(true); logging is off by default
 * because the flag starts false.
 */
using UnityEngine;

namespace IxlaZo.Base
{
    public static class Logger
    {
        private static bool _isEnabled;

        public static void Toggle(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public static void Log(string logMessage)
        {
            if (!_isEnabled)
            {
                return;
            }
            Debug.Log("EVDEZO.BASE --> " + logMessage);
        }
    }
}
