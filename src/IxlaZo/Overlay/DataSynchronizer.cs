/*
 * Merges the purchase state reported by the store base into the backend item data, then spreads
 * ownership through bundles. A bought bundle marks its included items as bought, and a bundle
 * whose included items are all bought is itself marked bought. These methods only ever set
 * ownership and never clear it.
 */
using System.Collections.Generic;
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay
{
    public static class DataSynchronizer
    {
        public static void SynchronizeData(List<Base.BaseItemData> iapBaseData,IAPBackendData backendData)
        {
            IAP.Logger.Log("Synchronize data from IAP Base with backend data.");
            foreach (var baseData in iapBaseData)
            {
                // Base items with no matching backend item are skipped.
                var backendItemData = backendData.GetItem(baseData.ID);
                if (backendItemData != null)
                {
                    backendItemData.Price = baseData.ItemPrice;
                    // Only raises the flag, so an item already bought in the backend data stays
                    // bought whatever the base reports.
                    if (baseData.IsBought)
                        backendItemData.IsBought = true;
                    if (backendItemData.IsBought)
                        BuyItemsIncludedInBoughtBundle(backendData,backendItemData);
                }
            }

            BuyBundlesWithAllItemsBought(backendData);
        }
        /// <summary>
        /// Example: bundle B lists X and Y. If both are bought, B becomes bought; if only X is, B
        /// is left unchanged. Bundles with a null or empty list are skipped, because an empty list
        /// would otherwise count as fully bought.
        /// </summary>
        public static void BuyBundlesWithAllItemsBought(IAPBackendData backendData)
        {
            foreach (var itemData in backendData.BackendItemDatas)
            {
                if(itemData.BundleIncludedItems == null || itemData.BundleIncludedItems.Length == 0)
                    continue;
                bool allItemsInBundleBought = true;
                foreach (var item in itemData.BundleIncludedItems)
                {
                    var includedItem = backendData.GetItem(item);
                    if (!includedItem.IsBought)
                    {
                        allItemsInBundleBought = false;
                        break;
                    }
                }
                if (allItemsInBundleBought)
                    itemData.IsBought = true;
            }
        }
        /// <summary>
        /// Does nothing for items whose included-items list is null.
        /// </summary>
        public static void BuyItemsIncludedInBoughtBundle(IAPBackendData iapBackendData, BackendItemData itemData)
        {
            if (itemData.BundleIncludedItems != null)
            {
                foreach (var item in itemData.BundleIncludedItems)
                {
                    var itemToBuy = iapBackendData.GetItem(item);
                    itemToBuy.IsBought = true;
                }
            }
        }
    }
}
