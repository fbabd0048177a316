/*
 * Small sequence helpers: an empty sequence, eager Each overloads that run an action on every item
 * (one also passes its zero-based position), and LazyEach, which defers the action to enumeration.
 */
using System;
using System.Collections.Generic;

namespace ZenvoRix.Promises {
    public static class EnumerableExt {
        public static IEnumerable<T> Empty<T>() {
            return new T[0];
        }

        /// <summary>
        /// Nothing runs until the result is enumerated; each item goes to fn just before it is
        /// yielded, and enumerating twice runs fn twice.
        /// </summary>
        public static IEnumerable<T> LazyEach<T>(this IEnumerable<T> source, Action<T> fn) {
            foreach (var val in source) {
                fn(val);
                yield return val;
            }
        }

        public static void Each<T>(this IEnumerable<T> source, Action<T> fn) {
            foreach (var val in source) {
                fn(val);
            }
        }

        public static void Each<T>(this IEnumerable<T> source, Action<T, int> fn) {
            var i = 0;
            foreach (var val in source) {
                fn(val, i);
                i++;
            }
        }
    }
}
