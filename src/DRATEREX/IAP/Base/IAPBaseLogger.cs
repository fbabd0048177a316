/*
 * Writes IAP messages to Unity's console behind an "IAPBase: " prefix.
 */
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    public static class IAPBaseLogger
    {
        public static void Log(string message)
        {
            Debug.Log("IAPBase: " + message);
        }
    }
}
