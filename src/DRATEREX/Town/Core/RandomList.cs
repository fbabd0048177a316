using System.Collections.Generic;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Picks random entries of a list.
    /// </summary>
    public class RandomList<T>
    {
        private readonly List<T> items;

        public RandomList(List<T> items)
        {
            this.items = items;
        }

        /// <summary>
        /// Any entry, each as likely; the default value for an empty list.
        /// </summary>
        public T GetAny()
        {
            if (items == null || items.Count == 0)
            {
                return default(T);
            }

            return items[UnityEngine.Random.Range(0, items.Count)];
        }
    }
}
