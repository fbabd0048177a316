/*
 * Sequence helpers: an empty sequence, an eager Each with an optional index, and a lazy LazyEach.
 */
using System;
using System.Collections.Generic;

namespace IxlaZo.Promises
{
  public static class EnumerableExt
  {
    public static IEnumerable<T> Empty<T>()
    {
      return new T[0];
    }

    /// <summary>
    /// The action runs only as the result is enumerated, and again on every new enumeration.
    /// </summary>
    public static IEnumerable<T> LazyEach<T>(this IEnumerable<T> source, Action<T> fn)
    {
      foreach (var item in source)
      {
        fn(item);
        yield return item;
      }
    }

    public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
    {
      foreach (var item in source)
      {
        fn(item);
      }
    }

    public static void Each<T>(this IEnumerable<T> source, Action<T, int> fn)
    {
      int i = 0;
      foreach (var item in source)
      {
        fn(item, i++);
      }
    }
  }
}
