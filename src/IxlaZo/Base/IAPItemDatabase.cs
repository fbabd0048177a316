using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxlaZo.Base
{
    /// <summary>
    /// The items sold, one per ID. It is also what the cache stores.
    /// </summary>
    [Serializable]
    public class IAPItemDatabase
    {
        [SerializeField] private List<BaseItemData> _items = new List<BaseItemData>();

        /// <summary>
        /// An item with the same ID is replaced.
        /// </summary>
        public void AddItem(BaseItemData item)
        {
            _items.RemoveAll(existing => existing.ID == item.ID);
            _items.Add(item);
        }

        public List<BaseItemData> GetItems()
        {
            return _items;
        }

        public BaseItemData GetItem(string id)
        {
            return _items.Find(item => item.ID == id);
        }
    }
}
