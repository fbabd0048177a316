// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and the persistent calls
// that Unity's inspector stores (a target object, a method name and an optional argument); the host
// sets those up with StandIn.Engine.AddPersistentListener. Persistent calls are serialized, so
// Instantiate copies them and points their targets at the clone's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        // A method taking the static argument, else one taking the event's arguments, else one taking none.
        internal void Invoke(object[] args)
        {
            if (target == null) return;
            MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == methodName).ToArray();
            object[] use = argument != null ? new[] { argument } : args;
            MethodInfo method = methods.FirstOrDefault(m => Fits(m, use)) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
            {
                Debug.LogError("Invalid persistent call: " + target.GetType().Name + "." + methodName);
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : use);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length == args.Length && args.Length > 0 && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] private readonly List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }
        public void RemoveAllListeners() { listeners.Clear(); }

        protected void Add(Delegate call) { if (call != null) listeners.Add(call); }
        protected void Remove(Delegate call) { listeners.Remove(call); }

        // Persistent calls first, then the listeners added at run time, as Unity does.
        protected void InvokeAll(object[] args, Action<Delegate> call)
        {
            foreach (PersistentCall p in persistentCalls.ToArray()) p.Invoke(args);
            foreach (Delegate d in listeners.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
    }
}
