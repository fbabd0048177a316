/*
 * The serialized fields carry the state, and the store changes it in place. isBought starts false
 * and receipt null until Unity IAP reports a receipt that validates.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// One item sold: its store ID, name, price text, product type, bought flag and receipt.
    /// </summary>
    [Serializable]
    public class IAPVendorData
    {
        [SerializeField] private string itemName;
        [SerializeField] private string itemPrice;
        [SerializeField] private ProductType productType;
        [SerializeField] private string id;
        [SerializeField] private bool isBought;
        [SerializeField] private string receipt;

        private IAPVendorData()
        {
        }

        public IAPVendorData(string itemName, string itemPrice, ProductType productType, string id)
        {
            this.itemName = itemName;
            this.itemPrice = itemPrice;
            this.productType = productType;
            this.id = id;
        }

        public string ID
        {
            get { return id; }
        }

        public string ItemName
        {
            get { return itemName; }
        }

        public bool IsBought
        {
            get { return isBought; }
        }

        public ProductType GetProductType()
        {
            return productType;
        }

        /// <summary>
        /// Clears as well as sets; ValidateSubscriptionPurchases passes false for a subscription
        /// that no longer validates.
        /// </summary>
        public void SetItemBought(bool bought)
        {
            isBought = bought;
        }

        /// <summary>
        /// Set only together with the bought flag when a receipt validates.
        /// </summary>
        public void SetReceipt(string storeReceipt)
        {
            receipt = storeReceipt;
        }
    }
}
