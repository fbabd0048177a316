using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers on vectors and MonoBehaviours.
/// </summary>
public static class UnityExtensions
{
    public static Vector3 CopyChangeY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector3 CopyChangeZ(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    public static Vector3 CopyChangeXY(this Vector3 vector, float x, float y)
    {
        return new Vector3(x, y, vector.z);
    }

    /// <summary>
    /// The same direction with its length held between min and max (a negative min lets any
    /// short vector through).
    /// </summary>
    public static Vector3 CopyClampMagnitude(this Vector3 vector, float min, float max)
    {
        float magnitude = vector.magnitude;
        if (magnitude > max)
        {
            return vector * (max / magnitude);
        }
        if (magnitude < min && magnitude > 0f)
        {
            return vector * (min / magnitude);
        }
        return vector;
    }

    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    /// <summary>
    /// Calls the action after delay seconds, as a coroutine of this behaviour; the returned
    /// enumerator stops it through StopIEnumerator. Nothing is started while the behaviour is
    /// inactive or disabled.
    /// </summary>
    public static IEnumerator Invoke(this MonoBehaviour behaviour, Action action, float delay)
    {
        IEnumerator routine = InvokeRoutine(action, delay);
        if (behaviour.isActiveAndEnabled)
        {
            behaviour.StartCoroutine(routine);
        }
        return routine;
    }

    public static void StopIEnumerator(this MonoBehaviour behaviour, IEnumerator routine)
    {
        if (routine != null)
        {
            behaviour.StopCoroutine(routine);
        }
    }

    private static IEnumerator InvokeRoutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
