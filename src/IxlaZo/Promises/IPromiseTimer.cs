/*
 * Timer that hands out promises and is advanced by calls to Update with the elapsed delta time.
 */
using System;

namespace IxlaZo.Promises
{
    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);

        IPromise WaitUntil(Func<TimeData, bool> predicate);

        IPromise WaitWhile(Func<TimeData, bool> predicate);

        void Update(float deltaTime);
    }
}
