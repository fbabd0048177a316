// Stand-in for the Huawei billing Java plug-in com.zenletix.huawei.iap.HuaweiUnityIAP, reached
// through AndroidJavaClass.CallStatic. Like the plug-in, it answers by sending messages to the
// game object and methods named in the configuration JSON that Initialize receives. There is no
// billing service here: Initialize reports every product unpurchased, and every payment fails.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;

namespace UnityEngine
{
    internal static class HuaweiUnityIAP
    {
        internal const string ClassName = "com.zenletix.huawei.iap.HuaweiUnityIAP";

        private static JObject _config;

        internal static void CallStatic(string methodName, object[] args)
        {
            if (methodName == "Initialize")
            {
                _config = JObject.Parse((string)args[0]);
                string[] ids = ((string)args[1]).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                JObject database = new JObject(new JProperty("iapItems", new JArray(ids.Select(id => new JObject(
                    new JProperty("ID", id), new JProperty("Title", ""), new JProperty("Description", ""),
                    new JProperty("Price", ""), new JProperty("IsPurchased", false), new JProperty("Receipt", ""))))));
                Send("LogMethodName", "Initialize with " + ids.Length + " products (stand-in: no billing service)");
                Send("InitializeSuccessCallbackMethodName", database.ToString(Newtonsoft.Json.Formatting.None));
            }
            else if (methodName == "Pay")
            {
                Send("PaymentFailedCallbackMethodName", "Payment of " + args[0] + " failed: no billing service");
            }
        }

        // As UnitySendMessage: on a later frame, to the named active object.
        private static void Send(string callbackKey, string message)
        {
            string objectName = (string)_config["UnityGameObjectName"];
            string method = (string)_config[callbackKey];
            StoreCallbacks.Post(() =>
            {
                GameObject receiver = GameObject.Find(objectName);
                if (receiver == null) Debug.LogError("HuaweiUnityIAP: no object " + objectName + " for " + method);
                else receiver.SendMessage(method, message);
            });
        }
    }
}
