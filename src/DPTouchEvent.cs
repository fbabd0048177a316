/*
 * Serializable UnityEvent with a touch argument, for listeners assigned in the inspector.
 */
using UnityEngine.Events;
using ZenvoRix;

[System.Serializable]
public class DPTouchEvent : UnityEvent<DPTouch> { }
