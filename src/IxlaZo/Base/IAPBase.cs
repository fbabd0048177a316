/*
 * Joins a store made for the running platform with an item database and a JSON cache of bought
 * items. Setup marks cached purchases in the database before the store answers, subscribes to the
 * new store's events and asks it to set up. On success, the store's prices and bought products are
 * copied into the database and the cache is rewritten. Buy, Restore and IsBought work on that
 * database and report their results only through the events. _isPurchasing allows one purchase at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelneNia.Platforms;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IxlaZo.Base
{
    /// <summary>
    /// The billing layer under the overlay: sets up the store of the platform, buys and restores
    /// through it and keeps the bought items, with the store's prices, in a cache file, so they count
    /// as bought before the store is set up again.
    /// </summary>
    public class IAPBase
    {
        private const string CacheFileName = "IAPItemDatabase.json";

        /// <summary>
        /// Any event may have no subscriber, so every raise checks for null first.
        /// </summary>
        public event Action<List<BaseItemData>> OnSetupWasSuccessful;
        public event Action<InitializeIAPBaseError> OnSetupWasUnsuccessful;
        public event Action<BaseItemData> OnPurchaseSucceed;
        public event Action<IAPBasePurchaseError> OnPurchaseFailed;
        public event Action OnRestoreFailed;

        private readonly IStorageIO _storageIO;
        private IStore _store;
        /// <summary>
        /// Null until Setup. Buy and IsBought check for it, while the store callbacks use it
        /// directly, since they come only from a store made in Setup.
        /// </summary>
        private IAPItemDatabase _itemDatabase;
        /// <summary>
        /// Set only when the store reports a successful setup. Nothing in this class resets it.
        /// </summary>
        private bool _isSetup;
        private bool _isPurchasing;

        public IAPBase()
        {
            _storageIO = new StorageIO();
        }

        private static string CachePath
        {
            get { return Path.Combine(Application.persistentDataPath, CacheFileName); }
        }

        /// <summary>
        /// The items bought as the cache has them.
        /// </summary>
        public List<BaseItemData> GetCachedData()
        {
            // Reads the file on every call rather than _itemDatabase, so the result matches the
            // last SaveCache. A missing file gives an empty list.
            return LoadCache().GetItems().Where(item => item.IsBought).ToList();
        }

        private IAPItemDatabase LoadCache()
        {
            return _storageIO.FileExists(CachePath) ? _storageIO.Load(CachePath) : new IAPItemDatabase();
        }

        private void SaveCache()
        {
            // Writes the whole database, prices and unbought items included. GetCachedData filters
            // out the unbought ones.
            _storageIO.Save(CachePath, _itemDatabase);
        }

        /// <summary>
        /// Google builds use the Google Play store, Apple builds the App Store, others Unity's
        /// default store. The result comes through OnSetupWasSuccessful or OnSetupWasUnsuccessful.
        /// </summary>
        public void Setup(IPlatform platform, IAPItemDatabase itemDatabase)
        {
            // A null platform or database throws here, before any state has changed.
            Logger.Log("Setup for platform " + platform.GetType().Name + " with " + itemDatabase.GetItems().Count + " items.");
            _itemDatabase = itemDatabase;
            // Runs before the store is set up, so items bought in an earlier session count as
            // bought even if the store fails or answers late. For example, if the cache holds X as
            // bought, the new database's X gets IsBought true, and Buy("X") then succeeds once set
            // up without asking the store.
            foreach (BaseItemData cachedItem in GetCachedData())
            {
                BaseItemData item = _itemDatabase.GetItem(cachedItem.ID);
                if (item != null)
                {
                    item.SetItemBought(true);
                }
            }
            // Unsubscribing the previous store keeps its late callbacks from reaching this
            // instance after a new Setup.
            if (_store != null)
            {
                UnsubscribeStore(_store);
            }
            _store = CreateStore(platform);
            _store.OnSetupSucceeded += Store_OnSetupSucceeded;
            _store.OnSetupFailed += Store_OnSetupFailed;
            _store.OnBuyingSucceeded += Store_OnBuyingSucceeded;
            _store.OnBuyingFailed += Store_OnBuyingFailed;
            _store.OnRestoringSucceeded += Store_OnRestoringSucceeded;
            _store.OnRestoringFailed += Store_OnRestoringFailed;
            // The subscriptions come before this call, so a store that answers during Setup is
            // still heard.
            _store.Setup(_itemDatabase.GetItems());
        }

        private void UnsubscribeStore(IStore store)
        {
            store.OnSetupSucceeded -= Store_OnSetupSucceeded;
            store.OnSetupFailed -= Store_OnSetupFailed;
            store.OnBuyingSucceeded -= Store_OnBuyingSucceeded;
            store.OnBuyingFailed -= Store_OnBuyingFailed;
            store.OnRestoringSucceeded -= Store_OnRestoringSucceeded;
            store.OnRestoringFailed -= Store_OnRestoringFailed;
        }

        private static IStore CreateStore(IPlatform platform)
        {
            if (platform is Google)
            {
                return new IAPStoreGooglePlay();
            }
            if (platform is Apple)
            {
                return new IAPStoreiOS();
            }
            return new IAPStoreUnity();
        }

        private void Store_OnSetupSucceeded()
        {
            _isSetup = true;
            // Only items in the database take the store's price. Products with unknown ids are
            // ignored.
            foreach (BaseItemData product in _store.GetProducts())
            {
                BaseItemData item = _itemDatabase.GetItem(product.ID);
                if (item != null)
                {
                    item.SetItemPrice(product.ItemPrice);
                }
            }
            // Consumables in this list stay unbought in the database, but the whole list,
            // consumables included, is passed to OnSetupWasSuccessful.
            List<BaseItemData> boughtProducts = _store.GetBoughtProducts();
            foreach (BaseItemData product in boughtProducts)
            {
                MarkBought(product.ID);
            }
            // Each successful setup rewrites the cache, replacing the earlier file.
            SaveCache();
            Logger.Log("Setup succeeded, " + boughtProducts.Count + " products bought.");
            if (OnSetupWasSuccessful != null)
            {
                OnSetupWasSuccessful(boughtProducts);
            }
        }

        private void Store_OnSetupFailed(InitializeIAPBaseError error)
        {
            Logger.Log("Setup failed: " + error);
            if (OnSetupWasUnsuccessful != null)
            {
                OnSetupWasUnsuccessful(error);
            }
        }

        /// <summary>
        /// Consumables are never kept as bought.
        /// </summary>
        private BaseItemData MarkBought(string id)
        {
            // Returns the database item even when it is a consumable left unmarked, and null for
            // an unknown id.
            BaseItemData item = _itemDatabase.GetItem(id);
            if (item != null && item.TypeOfProduct != ProductType.Consumable)
            {
                item.SetItemBought(true);
            }
            return item;
        }

        public void Buy(string id)
        {
            BaseItemData item = _itemDatabase != null ? _itemDatabase.GetItem(id) : null;
            // The checks run in this order: not set up or unknown id, a purchase in progress,
            // already bought, refused by the store. Each one reports through an event and returns
            // without asking the store to buy.
            if (!_isSetup || item == null)
            {
                Logger.Log("Cannot buy " + id + ": " + (_isSetup ? "unknown item." : "the store is not set up."));
                Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.CannotBuy);
                SendPurchaseFailed(_isSetup ? IAPBasePurchaseError.ItemUnavailable : IAPBasePurchaseError.IAPUnavailable);
                return;
            }
            if (_isPurchasing)
            {
                Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.AlreadyPurchasingEvent);
                SendPurchaseFailed(IAPBasePurchaseError.ExistingPurchasePending);
                return;
            }
            if (item.IsBought)
            {
                Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.AlreadyBought);
                // An already bought item reports success again without asking the store, so
                // callers unlock it the same way as after a real purchase.
                SendPurchaseSucceed(item);
                return;
            }
            if (!_store.CanBuy(item))
            {
                Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.CannotBuy);
                SendPurchaseFailed(IAPBasePurchaseError.ItemUnavailable);
                return;
            }
            Logger.Log("Buying " + id);
            // Only the store's buying callbacks clear this flag. Until one arrives, every later
            // Buy fails with ExistingPurchasePending.
            _isPurchasing = true;
            _store.Buy(item);
        }

        private void Store_OnBuyingSucceeded(BaseItemData product)
        {
            _isPurchasing = false;
            // Falls back to the store's own product when the id is not in the database. For a
            // consumable, the database item is returned unmarked.
            BaseItemData item = MarkBought(product.ID) ?? product;
            SaveCache();
            Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.BuySuccess);
            SendPurchaseSucceed(item);
        }

        private void Store_OnBuyingFailed(IAPBasePurchaseError error)
        {
            _isPurchasing = false;
            Logger.Log("Buying failed: " + error);
            Analytics.SendEvent(Analytics.PurchaseEventParameter, Analytics.BuyFailed);
            SendPurchaseFailed(error);
        }

        private void SendPurchaseSucceed(BaseItemData item)
        {
            if (OnPurchaseSucceed != null)
            {
                OnPurchaseSucceed(item);
            }
        }

        private void SendPurchaseFailed(IAPBasePurchaseError error)
        {
            if (OnPurchaseFailed != null)
            {
                OnPurchaseFailed(error);
            }
        }

        public void Restore()
        {
            if (!_isSetup)
            {
                // Goes through the same handler as a store failure, so callers get OnRestoreFailed
                // without the store being asked.
                Store_OnRestoringFailed(RestoreIAPBaseError.Unknown);
                return;
            }
            _store.RestorePurchases();
        }

        /// <summary>
        /// Each restored item that was not bought yet is reported as a purchase.
        /// </summary>
        private void Store_OnRestoringSucceeded(List<BaseItemData> restoredProducts)
        {
            Logger.Log("Restored " + restoredProducts.Count + " products.");
            List<BaseItemData> newlyBought = new List<BaseItemData>();
            foreach (BaseItemData product in restoredProducts)
            {
                BaseItemData item = _itemDatabase.GetItem(product.ID);
                // Items already bought are skipped, so a second restore reports nothing again.
                // Consumables pass this check every time, because MarkBought never marks them.
                if (item != null && !item.IsBought)
                {
                    MarkBought(item.ID);
                    newlyBought.Add(item);
                }
            }
            // The cache is saved before any event is raised, so a listener that reads it sees the
            // restored items.
            SaveCache();
            foreach (BaseItemData item in newlyBought)
            {
                SendPurchaseSucceed(item);
            }
        }

        private void Store_OnRestoringFailed(RestoreIAPBaseError error)
        {
            Logger.Log("Restore failed: " + error);
            if (OnRestoreFailed != null)
            {
                OnRestoreFailed();
            }
        }

        public bool IsBought(string id)
        {
            // Before Setup, the answer comes from the cache file. After Setup it comes only from
            // the database, which Setup filled from that cache.
            BaseItemData item = _itemDatabase != null ? _itemDatabase.GetItem(id) : GetCachedData().Find(cached => cached.ID == id);
            return item != null && item.IsBought;
        }
    }
}
