/*
 * Keeps a list of listeners for each event type and sends an event by calling the matching
 * listeners in order. Adding ignores null and duplicates. Sending first prunes the list, then
 * calls a copy of it: plain listeners for SendEvent, WeakDelegate<T> listeners for SendEvent<T>.
 */
using System.Collections.Generic;

/// <summary>
/// Events between objects that do not know each other. Listeners are held weakly: one whose
/// owner has been collected or destroyed is dropped instead of called.
/// </summary>
public enum EventDefineEnum
{
    BlackBoardItemClick,
    BlackBoardPictureDrag,
    BlackBoardFinishPaint,
    BlackBoardPictureStartDrag,
    PlantLightState
}

public class EventManager : TSingleton<EventManager>
{
    /// <summary>
    /// A list is created on the first Add for its event type and is never removed, even once it is
    /// empty.
    /// </summary>
    private readonly Dictionary<EventDefineEnum, List<WeakDalegateBase>> listeners = new Dictionary<EventDefineEnum, List<WeakDalegateBase>>();

    public void AddListener(EventDefineEnum eventType, WeakDelegate listener)
    {
        Add(eventType, listener);
    }

    public void AddListener<T>(EventDefineEnum eventType, WeakDelegate<T> listener)
    {
        Add(eventType, listener);
    }

    public void RemoveListener(EventDefineEnum eventType, WeakDelegate listener)
    {
        Remove(eventType, listener);
    }

    public void RemoveListener<T>(EventDefineEnum eventType, WeakDelegate<T> listener)
    {
        Remove(eventType, listener);
    }

    public void SendEvent(EventDefineEnum eventType)
    {
        foreach (WeakDalegateBase listener in GetLiveListeners(eventType))
        {
            // A typed listener registered for the same event is skipped by this overload.
            WeakDelegate plain = listener as WeakDelegate;
            if (plain != null && plain.Method != null)
            {
                plain.Method();
            }
        }
    }

    /// <summary>
    /// Only listeners that take a T are called.
    /// </summary>
    public void SendEvent<T>(EventDefineEnum eventType, T argument)
    {
        foreach (WeakDalegateBase listener in GetLiveListeners(eventType))
        {
            // The as-cast needs exactly T, because generic classes are invariant: a
            // WeakDelegate<object> is not called by SendEvent<string>.
            WeakDelegate<T> typed = listener as WeakDelegate<T>;
            if (typed != null && typed.Method != null)
            {
                typed.Method(argument);
            }
        }
    }

    private void Add(EventDefineEnum eventType, WeakDalegateBase listener)
    {
        if (listener == null)
        {
            return;
        }
        List<WeakDalegateBase> list;
        if (!listeners.TryGetValue(eventType, out list))
        {
            list = new List<WeakDalegateBase>();
            listeners.Add(eventType, list);
        }
        // Contains uses the listener's Equals, so adding the same instance twice keeps one entry.
        if (!list.Contains(listener))
        {
            list.Add(listener);
        }
    }

    private void Remove(EventDefineEnum eventType, WeakDalegateBase listener)
    {
        List<WeakDalegateBase> list;
        if (listeners.TryGetValue(eventType, out list))
        {
            // Nothing happens for an unknown event type or an unknown listener.
            list.Remove(listener);
        }
    }

    /// <summary>
    /// A copy, so listeners may add or remove listeners while the event is sent.
    /// </summary>
    private List<WeakDalegateBase> GetLiveListeners(EventDefineEnum eventType)
    {
        List<WeakDalegateBase> list;
        if (!listeners.TryGetValue(eventType, out list))
        {
            return new List<WeakDalegateBase>();
        }
        // Pruning happens only here, that is only when an event is sent.
        list.RemoveAll(listener => !IsAlive(listener));
        return new List<WeakDalegateBase>(list);
    }

    private static bool IsAlive(WeakDalegateBase listener)
    {
        // A listener without a Target wrapper counts as alive, so it is never pruned.
        if (listener.Target == null)
        {
            return true;
        }
        object owner = listener.Target.Target;
        if (owner == null)
        {
            return false;
        }
        UnityEngine.Object unityOwner = owner as UnityEngine.Object;
        // An owner that is not a Unity object is alive while it is referenced. A Unity object
        // whose native part was destroyed compares equal to null through Unity's operator, so a
        // destroyed behaviour is dropped even though it is still referenced.
        return ReferenceEquals(unityOwner, null) || unityOwner != null;
    }
}
