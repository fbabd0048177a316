/*
 * A serialized list of the items sold; GetItems returns the list itself, so edits to it change the
 * database.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.IAP.Base
{
    [Serializable]
    public class IAPItemDatabase
    {
        [SerializeField] private List<IAPVendorData> items = new List<IAPVendorData>();

        public List<IAPVendorData> GetItems()
        {
            return items;
        }
    }
}
