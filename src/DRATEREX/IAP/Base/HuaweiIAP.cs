/*
 * Receives callbacks from the native Huawei IAP SDK and turns them into C# events. The private
 * handlers are called by name rather than from C#, and each one raises its matching event with the
 * message string. HWShowLog only logs. Initialize keeps the GameObject alive across scene changes,
 * so callbacks can still find it.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    public class HuaweiIAP : MonoBehaviour
    {
        public event Action<string> OnSDKInitialized;
        public event Action<string> OnSDKInitializeFailed;
        public event Action<string> OnPurchaseSuccess;
        public event Action<string> OnPurchaseFailed;

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);
        }

        [UsedImplicitly]
        private void HWShowLog(string message)
        {
            IAPBaseLogger.Log(GetType().Name + ": " + message);
        }

        [UsedImplicitly]
        private void HWSDKInitialized(string message)
        {
            SendEvent(OnSDKInitialized, message);
        }

        [UsedImplicitly]
        private void HWSDKInitializeFailed(string message)
        {
            SendEvent(OnSDKInitializeFailed, message);
        }

        [UsedImplicitly]
        private void HWPurchaseSuccess(string message)
        {
            SendEvent(OnPurchaseSuccess, message);
        }

        [UsedImplicitly]
        private void HWPurchaseFailed(string message)
        {
            SendEvent(OnPurchaseFailed, message);
        }

        private static void SendEvent(Action<string> action, string message)
        {
            // A null delegate means the event has no subscribers, so nothing is raised.
            if (action != null)
            {
                action(message);
            }
        }
    }
}
