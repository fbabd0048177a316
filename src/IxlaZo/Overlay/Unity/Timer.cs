/*
 * Schedules a callback to run after a delay, keeping each wait in a Task under an integer id so
 * Stop can cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class Timer : ITimer
    {
        private int _counter = int.MinValue;

        private readonly Dictionary<int, Task> _tasks = new Dictionary<int, Task>();

        public int WaitSeconds(float seconds, System.Action onTimeOver)
        {
            _counter++;
            // Ids start at int.MinValue + 1; on reaching MaxValue the counter wraps to MinValue,
            // so MaxValue is never returned.
            if (_counter == int.MaxValue)
            {
                _counter = int.MinValue;
            }
            _tasks.Add(_counter, new Task(Wait(seconds, onTimeOver), true));
            return _counter;
        }

        private static IEnumerator Wait(float seconds, System.Action onTimeOver)
        {
            yield return new WaitForSeconds(seconds);
            onTimeOver();
        }

        public void Stop(int id)
        {
            // Unknown or already stopped ids are ignored.
            if (_tasks.ContainsKey(id))
            {
                _tasks[id].Stop();
                _tasks.Remove(id);
            }
        }
    }
}
