/*
 * Declares the chaining and completion calls of a promise that carries no value; Promise
 * implements them over a typed promise resolved with null.
 */
using System;

namespace IxlaZo.Promises
{
    /// <summary>
    /// Untyped form of IPromise: it settles without a value.
    /// </summary>
    public interface IPromise
    {
        IPromise WithName(string name);

        void Done(Action onResolved, Action<Exception> onRejected);

        void Done(Action onResolved);

        void Done();

        IPromise Catch(Action<Exception> onRejected);

        /// <summary>
        /// The handler returns a typed promise, so the chain goes on carrying that promise's value.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise Then(Action onResolved);

        IPromise Then(Action onResolved, Action<Exception> onRejected);
    }
}
