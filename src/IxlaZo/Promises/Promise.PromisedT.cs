/*
 * Implements a promise that settles once: Resolve or Reject leaves Pending, stores the value or
 * error and runs the handlers that Subscribe queued, and every Done, Then and Catch overload goes
 * through Subscribe. Each Then creates a new result promise and passes it to Subscribe as the
 * rejectable, so a throwing handler rejects it; otherwise the handler's outcome settles it, which
 * is how values and errors flow along a chain. The private All and Race helpers, like the public
 * ones in Promise, subscribe to several promises with Done and settle one result only while it is
 * still Pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace IxlaZo.Promises
{
    /// <summary>
    /// A value that arrives later. Handlers added after the promise settled run at once. A handler
    /// that throws rejects the promise returned with it; Catch and the rejection handlers only
    /// observe an error, so the promise they return is rejected with it too. A rejection that
    /// reaches Done without a handler is rethrown.
    /// </summary>
    public class Promise<PromisedT> : IPromise<PromisedT>, IPendingPromise<PromisedT>, IPromiseInfo
    {
        /// <summary>
        /// Pairs a resolution callback with the promise to reject if that callback throws; the
        /// rejectable is null for Done, whose errors propagate instead.
        /// </summary>
        private struct ResolveHandler
        {
            public Action<PromisedT> callback;
            public IRejectable rejectable;
        }

        /// <summary>
        /// Static fields of a generic class exist once per constructed type, so each PromisedT has
        /// its own counter and Ids are unique only among promises of the same type; the untyped
        /// Promise uses Promise&lt;object&gt;'s counter.
        /// </summary>
        private static int _nextPromiseId;

        private readonly List<ResolveHandler> _resolveHandlers = new List<ResolveHandler>();
        private readonly List<RejectHandler> _rejectHandlers = new List<RejectHandler>();
        private PromisedT _resolveValue;
        private Exception _rejectionException;

        public Promise()
        {
            // Pre-increment, so the first promise of each type gets Id 1.
            Id = ++_nextPromiseId;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public PromiseState CurState { get; private set; }

        public void Resolve(PromisedT value)
        {
            // Settling happens once: a second Resolve, or a Resolve after Reject, throws rather
            // than being ignored, which is why All and Race check CurState before settling.
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Promise " + Id + " is already " + CurState + " and cannot be resolved.");
            }
            _resolveValue = value;
            CurState = PromiseState.Resolved;
            // Copies the handlers and clears both lists before running any, so the rejection
            // handlers queued alongside are dropped, and a handler that subscribes during the loop
            // sees Resolved and runs at once instead of being added to a list being iterated.
            List<ResolveHandler> handlers = new List<ResolveHandler>(_resolveHandlers);
            ClearHandlers();
            foreach (ResolveHandler handler in handlers)
            {
                Run(handler.callback, value, handler.rejectable);
            }
        }

        public void Reject(Exception ex)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException("Promise " + Id + " is already " + CurState + " and cannot be rejected.");
            }
            // The same one-shot order as Resolve: store, change state, copy, clear, then run only
            // the rejection handlers.
            _rejectionException = ex;
            CurState = PromiseState.Rejected;
            List<RejectHandler> handlers = new List<RejectHandler>(_rejectHandlers);
            ClearHandlers();
            foreach (RejectHandler handler in handlers)
            {
                Run(handler.callback, ex, handler.rejectable);
            }
        }

        private void ClearHandlers()
        {
            _resolveHandlers.Clear();
            _rejectHandlers.Clear();
        }

        private static void Run<T>(Action<T> callback, T argument, IRejectable rejectable)
        {
            try
            {
                callback(argument);
            }
            catch (Exception e)
            {
                // With no promise to reject, as for Done, the error escapes to whoever called
                // Resolve, Reject or Subscribe; otherwise it becomes the rejection of the chained
                // promise and Run returns normally, so the remaining handlers still run.
                if (rejectable == null)
                {
                    throw;
                }
                rejectable.Reject(e);
            }
        }

        /// <summary>
        /// A settled promise runs the matching handler synchronously inside this call; a pending
        /// one queues both handlers, and only one of the two lists is ever run.
        /// </summary>
        private void Subscribe(Action<PromisedT> onResolved, Action<Exception> onRejected, IRejectable rejectable)
        {
            if (CurState == PromiseState.Resolved)
            {
                Run(onResolved, _resolveValue, rejectable);
            }
            else if (CurState == PromiseState.Rejected)
            {
                Run(onRejected, _rejectionException, rejectable);
            }
            else
            {
                _resolveHandlers.Add(new ResolveHandler { callback = onResolved, rejectable = rejectable });
                _rejectHandlers.Add(new RejectHandler { callback = onRejected, rejectable = rejectable });
            }
        }

        private static void Rethrow(Exception ex)
        {
            // Throws the stored exception again with its original stack trace kept, instead of a
            // trace that starts here.
            ExceptionDispatchInfo.Capture(ex).Throw();
        }

        public IPromise<PromisedT> WithName(string name)
        {
            Name = name;
            return this;
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            Subscribe(onResolved, onRejected, null);
        }

        public void Done(Action<PromisedT> onResolved)
        {
            // Rethrow is used as the rejection handler with no rejectable, so Run lets it escape:
            // an unhandled rejection throws from the Reject call that settles the promise, or from
            // this Done if the promise is already rejected.
            Subscribe(onResolved, Rethrow, null);
        }

        public void Done()
        {
            Subscribe(value => { }, Rethrow, null);
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            // The empty resolution handler makes the returned promise resolve with this promise's
            // value, so a chain can go on after Catch.
            return Then(value => { }, onRejected);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            // A null rejection handler is allowed; Observe then only forwards the rejection.
            return Then(onResolved, null);
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
        {
            Promise<ConvertedT> result = new Promise<ConvertedT>();
            // The result follows the promise that onResolved returns, copying its value or error;
            // if onResolved throws, or returns null so the Done call throws, Run catches the
            // exception and rejects result.
            Subscribe(value => onResolved(value).Done(result.Resolve, result.Reject), Observe(onRejected, result), result);
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected)
        {
            Promise result = new Promise();
            Subscribe(value => onResolved(value).Done(result.Resolve, result.Reject), Observe(onRejected, result), result);
            return result;
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
            // onResolved runs before result resolves, so a throw from it rejects result and the
            // value is not passed on.
            Subscribe(value =>
            {
                onResolved(value);
                result.Resolve(value);
            }, Observe(onRejected, result), result);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            Promise<ConvertedT> result = new Promise<ConvertedT>();
            // No handler observes the error here: result.Reject is the rejection handler, so
            // errors pass through unchanged, while a throw from transform rejects result through
            // Run.
            Subscribe(value => result.Resolve(transform(value)), result.Reject, result);
            return result;
        }

        [Obsolete("Use Then instead")]
        public IPromise<ConvertedT> Transform<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            return Then(transform);
        }

        public IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain)
        {
            // chain runs only after this promise resolves; its promises are gathered into a list
            // and combined, and the returned promise settles with the combined outcome.
            return Then(value => All(chain(value).ToList()));
        }

        public IPromise ThenAll(Func<PromisedT, IEnumerable<IPromise>> chain)
        {
            return Then(value => Promise.All(chain(value).ToList()));
        }

        public IPromise<ConvertedT> ThenRace<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain)
        {
            return Then(value => Race(chain(value).ToList()));
        }

        public IPromise ThenRace(Func<PromisedT, IEnumerable<IPromise>> chain)
        {
            return Then(value => Promise.Race(chain(value).ToList()));
        }

        /// <summary>
        /// The rejection handler of a Then or Catch: it runs, then the promise it returned is
        /// rejected with the same error.
        /// </summary>
        private static Action<Exception> Observe(Action<Exception> onRejected, IRejectable result)
        {
            return ex =>
            {
                if (onRejected != null)
                {
                    onRejected(ex);
                }
                // Runs after the optional handler; if the handler throws, Run rejects result with
                // that exception instead and this line is not reached.
                result.Reject(ex);
            };
        }

        /// <summary>
        /// Resolves with every value, in the order given, once all resolve; the first rejection
        /// rejects it.
        /// </summary>
        private static IPromise<IEnumerable<ConvertedT>> All<ConvertedT>(List<IPromise<ConvertedT>> promises)
        {
            Promise<IEnumerable<ConvertedT>> result = new Promise<IEnumerable<ConvertedT>>();
            // Values are stored by position, not by arrival, so their order matches the input: for
            // [A, B], B resolving 2 and then A resolving 1 gives values [1, 2], with remaining
            // going 2, 1, 0 before result resolves.
            ConvertedT[] values = new ConvertedT[promises.Count];
            int remaining = promises.Count;
            // With no promises no callback ever fires, so the empty array resolves result here and
            // the loop below does nothing.
            if (remaining == 0)
            {
                result.Resolve(values);
            }
            for (int i = 0; i < promises.Count; i++)
            {
                // Copied on each pass because the lambdas run later, and a captured loop variable
                // would hold its final value by then.
                int index = i;
                promises[i].Done(value =>
                {
                    values[index] = value;
                    remaining--;
                    // The Pending check keeps a late value from calling Resolve after an earlier
                    // rejection, which would throw.
                    if (remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(values);
                    }
                }, ex =>
                {
                    // Only the first rejection settles result; later rejections are dropped, and
                    // later values still decrement remaining but find result no longer Pending.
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
        private static IPromise<ConvertedT> Race<ConvertedT>(List<IPromise<ConvertedT>> promises)
        {
            if (promises.Count == 0)
            {
                // No promise could ever settle the result, so an empty list is rejected up front.
                throw new InvalidOperationException("At least one promise must be passed to Race.");
            }
            Promise<ConvertedT> result = new Promise<ConvertedT>();
            foreach (IPromise<ConvertedT> promise in promises)
            {
                promise.Done(value =>
                {
                    // Whichever promise settles first wins, by value or error; promises already
                    // settled run during the loop, so among those the first in the list wins.
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(value);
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
