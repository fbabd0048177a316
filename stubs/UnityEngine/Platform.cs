// Stand-in for Unity's Android Java bridge and Unity Analytics. There is no Java here: each call
// is logged and answers nothing (default values); analytics events are logged.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJava: new " + className + "(" + Join(args) + ") (no Java)");
        }

        protected static string Join(object[] args) { return string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())); }

        private void Logged(string kind, string method, object[] args) { Debug.Log("AndroidJava: " + kind + " " + className + "." + method + "(" + Join(args) + ") (no Java)"); }

        public void Call(string methodName, params object[] args) { Logged("call", methodName, args); }
        /// <summary>
        /// Returns default for every T, where Unity returns the Java method's result, so string and
        /// object results come back null.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Logged("call", methodName, args); return default; }
        public void CallStatic(string methodName, params object[] args)
        {
            Logged("static call", methodName, args);
            // The Java plug-ins that have a stand-in here answer the call.
            if (className == HuaweiUnityIAP.ClassName) HuaweiUnityIAP.CallStatic(methodName, args);
        }
        public T CallStatic<T>(string methodName, params object[] args) { Logged("static call", methodName, args); return default; }
        public T GetStatic<T>(string fieldName) { Logged("static field", fieldName, null); return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, AnalyticsDisabled }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)) + "}");
            // Always returns Ok, even where Unity would report that analytics are disabled.
            return AnalyticsResult.Ok;
        }
    }
}
