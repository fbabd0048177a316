using System;
using DG.Tweening;

/// <summary>
/// Delayed calls that need no behaviour to run on.
/// </summary>
public static class InvokeHelper
{
    public static void Invoke<T>(Action<T> action, T argument, float delay)
    {
        DOVirtual.DelayedCall(delay, () => action(argument));
    }
}
