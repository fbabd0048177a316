/*
 * Provides a promise with no value by handing every operation to an inner Promise<object> resolved
 * with null, so the settling rules, handler order and error propagation are those of the typed
 * class. Callbacks that would take a value are wrapped to drop it. The static All and Race combine
 * untyped promises, and the typed class's untyped ThenAll and ThenRace call them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxlaZo.Promises
{
    /// <summary>
    /// Untyped promise: a Promise carrying no value, with the same rules as Promise&lt;T&gt;.
    /// </summary>
    public class Promise : IPromise, IPendingPromise, IPromiseInfo
    {
        /// <summary>
        /// Never exposed; Id, Name and CurState read straight through to it.
        /// </summary>
        private readonly Promise<object> _promise = new Promise<object>();

        public int Id
        {
            get { return _promise.Id; }
        }

        public string Name
        {
            get { return _promise.Name; }
        }

        public PromiseState CurState
        {
            get { return _promise.CurState; }
        }

        public void Resolve()
        {
            // Null is the only value the inner promise ever carries.
            _promise.Resolve(null);
        }

        public void Reject(Exception ex)
        {
            _promise.Reject(ex);
        }

        public IPromise WithName(string name)
        {
            _promise.WithName(name);
            return this;
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            // The null value is discarded; like the typed Done, the one-argument form below
            // rethrows an unhandled rejection.
            _promise.Done(value => onResolved(), onRejected);
        }

        public void Done(Action onResolved)
        {
            _promise.Done(value => onResolved());
        }

        public void Done()
        {
            _promise.Done();
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            // As in the typed class, the returned promise is still rejected with the same error
            // after onRejected runs, and resolves when this one resolves.
            return Then(() => { }, onRejected);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            // The null value is dropped, and the chain goes on with the typed promise that
            // onResolved returns.
            return _promise.Then(value => onResolved());
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            return _promise.Then(value => onResolved());
        }

        public IPromise Then(Action onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            Promise result = new Promise();
            // The inner Then gives a Promise<object>, and Done copies its outcome into a new
            // untyped result; a throw from onResolved or onRejected rejects the inner promise and
            // so reaches result as a rejection.
            _promise.Then(value => onResolved(), onRejected).Done(value => result.Resolve(), result.Reject);
            return result;
        }

        /// <summary>
        /// Resolves once all the promises resolve; the first rejection rejects it.
        /// </summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            // ToList reads the sequence once, so the count and the subscriptions cover the same
            // promises.
            List<IPromise> list = promises.ToList();
            Promise result = new Promise();
            int remaining = list.Count;
            // Empty input resolves at once, and the loop then subscribes to nothing.
            if (remaining == 0)
            {
                result.Resolve();
            }
            foreach (IPromise promise in list)
            {
                promise.Done(() =>
                {
                    // Only a count is kept because untyped promises carry no values: with three
                    // promises, result resolves on the third resolution, in whatever order they
                    // arrive.
                    remaining--;
                    if (remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, ex =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Reject(ex);
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// Settles as the first of the promises settles.
        /// </summary>
        public static IPromise Race(IEnumerable<IPromise> promises)
        {
            List<IPromise> list = promises.ToList();
            // No promise could ever settle the result, so an empty list is rejected before any
            // subscription.
            if (list.Count == 0)
            {
                throw new InvalidOperationException("At least one promise must be passed to Race.");
            }
            Promise result = new Promise();
            foreach (IPromise promise in list)
            {
                promise.Done(() =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, ex =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Reject(ex);
                    }
                });
            }
            return result;
        }
    }
}
