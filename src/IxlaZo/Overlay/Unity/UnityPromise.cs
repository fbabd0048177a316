using System;
using System.Collections;
using IxlaZo.Promises;

namespace IxlaZo.Overlay.Unity
{
    /// <summary>
    /// A promise kept by a coroutine: setting Result resolves it, and an exception thrown by the
    /// coroutine rejects it. The coroutine starts on the next frame, so the caller holds the promise
    /// before the coroutine can set its Result.
    /// </summary>
    public class UnityPromise<T> : Promise<T>
    {
        private T _result;

        public UnityPromise(IEnumerator routine)
        {
            new Task(Run(routine));
        }

        public T Result
        {
            get { return _result; }
            set
            {
                _result = value;
                Resolve(value);
            }
        }

        private IEnumerator Run(IEnumerator routine)
        {
            yield return null;
            while (true)
            {
                object current;
                try
                {
                    if (!routine.MoveNext())
                    {
                        yield break;
                    }
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    if (CurState == PromiseState.Pending)
                    {
                        Reject(e);
                    }
                    yield break;
                }
                yield return current;
            }
        }
    }
}
