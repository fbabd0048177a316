/*
 * Counts IncreaseTapCount calls and fires TapPlay once needTapCount is reached, then starts over.
 * A positive timeLimit restarts the count at 1 when a tap comes too long after the previous one.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ObjectTapHelper))]
public class TapCountHelper : MonoBehaviour
{
    [SerializeField]
    private int needTapCount = 1;
    [SerializeField]
    private float timeLimit = -1;
    [SerializeField]
    private UnityEvent TapPlay;

    private int tapCount;
    private float lastTimeTaped = -1;

    public void IncreaseTapCount ()
    {
        // Limit 0.5 and three taps needed: taps at 10, 10.3 and 11 give counts 1, 2, then 1 again,
        // because the gap is 0.7.
        if(timeLimit > 0 && lastTimeTaped > 0 && Time.time - lastTimeTaped > timeLimit)
        {
            tapCount = 1;
            lastTimeTaped = Time.time;
            return;
        }

        lastTimeTaped = Time.time;
        tapCount ++;

        if (tapCount >= needTapCount)
        {
            tapCount = 0;
            lastTimeTaped = -1;

            if(TapPlay != null)
                TapPlay.Invoke();
        }
    }
}
