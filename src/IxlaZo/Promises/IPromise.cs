/*
 * Chainable promise of a value. The Then overloads map the value to a new promise, to a plain
 * value, or to a side effect; Done ends a chain; Catch takes exceptions.
 */
using System;
using System.Collections.Generic;

namespace IxlaZo.Promises
{
    public interface IPromise<TPromised>
    {
        /// <summary>
        /// Returns a promise, so a name can be attached in the middle of a chain.
        /// </summary>
        IPromise<TPromised> WithName(string name);

        void Done(Action<TPromised> onResolved, Action<System.Exception> onRejected);

        void Done(Action<TPromised> onResolved);

        void Done();

        IPromise<TPromised> Catch(Action<System.Exception> onRejected);

        /// <summary>
        /// Each Then has a form that also takes an exception handler for the same step.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<TPromised, IPromise<ConvertedT>> onResolved);

        IPromise Then(Func<TPromised, IPromise> onResolved);

        IPromise<TPromised> Then(Action<TPromised> onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<TPromised, IPromise<ConvertedT>> onResolved, Action<System.Exception> onRejected);

        IPromise Then(Func<TPromised, IPromise> onResolved, Action<System.Exception> onRejected);

        IPromise<TPromised> Then(Action<TPromised> onResolved, Action<System.Exception> onRejected);

        /// <summary>
        /// Converts the value directly with a function; Transform has the same signature and is
        /// marked obsolete in its favour.
        /// </summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<TPromised, ConvertedT> transform);

        [Obsolete("Use Then instead")]
        IPromise<ConvertedT> Transform<ConvertedT>(Func<TPromised, ConvertedT> transform);

        /// <summary>
        /// ThenAll maps the value to several promises and yields one promise of all their results;
        /// ThenRace takes the same input but yields a single result.
        /// </summary>
        IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<TPromised, IEnumerable<IPromise<ConvertedT>>> chain);

        IPromise ThenAll(Func<TPromised, IEnumerable<IPromise>> chain);

        IPromise<ConvertedT> ThenRace<ConvertedT>(Func<TPromised, IEnumerable<IPromise<ConvertedT>>> chain);

        IPromise ThenRace(Func<TPromised, IEnumerable<IPromise>> chain);
    }
}
