/*
 * Pairs a WeakReference to a listener with the callback to invoke, in parameterless and
 * one-argument forms, as the blackboard classes register with the event manager.
 */
using UnityEngine;


public class WeakDalegateBase
{
    /// <summary>
    /// Reference to the object that owns the callback.
    /// </summary>
    public System.WeakReference Target;

    public WeakDalegateBase(System.WeakReference target)
    {
        Target = target;
    }
}


public class WeakDelegate : WeakDalegateBase
{
    
    public TDelegate Method;

    public WeakDelegate(System.WeakReference target, TDelegate method) :
        base(target)
    {
        Method = method;
    }
}


public class WeakDelegate<T> : WeakDalegateBase
{

    public TDelegate<T> Method;

    public WeakDelegate(System.WeakReference target, TDelegate<T> method) :
        base(target)
    {
        Method = method;
    }
}
