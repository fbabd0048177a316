/*
 * Huawei store: Setup creates a GameObject that receives SDK callbacks and calls a static Java
 * class with the config JSON and the product IDs. All results come back later through the
 * HuaweiIAP events. On successful initialization, bought flags from the disk cache are applied
 * first, then SDK data replaces each matching item with a new one carrying the SDK price and
 * purchase state. Purchase remembers the item so the payment callbacks can report it. Restore,
 * reset and subscription validation do nothing here.
 */
using System;
using System.Collections.Generic;
using IxlaZo.Base;
using System.Linq;
using UnityEngine;
using DRATEREX.IAP.Base.Huawei;
using DRATEREX.Base;
using DRATEREX.Base.Data;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreHuawei : IStore
    {
        public event Action OnSetupSucceeded;
        public event Action<InitializeIAPBaseError> OnSetupFailed;
        /// <summary>
        /// Handlers added or removed here are never stored, only logged, so subscribers to the
        /// restore and reset events are never called.
        /// </summary>
        public event Action<List<IAPVendorData>> OnRestoringSucceeded
        {
            add
            {
                ShowNotImplementedMessage("OnRestoringSucceeded");
            }
            remove
            {
                ShowNotImplementedMessage("OnRestoringSucceeded");
            }
        }
        public event Action<RestoreIAPBaseError> OnRestoringFailed
        {
            add
            {
                ShowNotImplementedMessage("OnRestoringFailed");
            }
            remove
            {
                ShowNotImplementedMessage("OnRestoringFailed");
            }
        }
        public event Action OnReadyToResetPurchases
        {
            add
            {
                ShowNotImplementedMessage("OnReadyToResetPurchases");
            }
            remove
            {
                ShowNotImplementedMessage("OnReadyToResetPurchases");
            }
        }
        public event Action<IAPVendorData> OnPurchasingSucceeded;
        public event Action<IAPVendorData, IAPBasePurchaseError> OnPurchasingFailed;

        const string HuaweiUnityIAPJavaClassName = "com.zenletix.huawei.iap.HuaweiUnityIAP";
        const string HuaweiUnityIAP_Initialize_MethodName = "Initialize";
        const string HuaweiUnityIAP_Pay_MethodName = "Pay";

        /// <summary>
        /// Joined after every ID, so the list always ends with the separator.
        /// </summary>
        const string ProductIDSeparator = "-";

        /// <summary>
        /// Assigned in InitializeJavaPlugin; Purchase relies on it, so it must run after a
        /// successful Setup.
        /// </summary>
        AndroidJavaClass _huaweiUnityIAPJavaClass;

        /// <summary>
        /// Filled from the SDK's initialization JSON in the success callback.
        /// </summary>
        HuaweiIAPItemDatabase HuaweiIAPItemDatabase;

        /// <summary>
        /// The list passed to Setup; entries in it are later replaced with new IAPVendorData
        /// objects, so the caller's list sees those changes.
        /// </summary>
        List<IAPVendorData> _items;
        /// <summary>
        /// The item whose payment is in progress; the payment callbacks report it and then clear
        /// it.
        /// </summary>
        IAPVendorData _currentIAPVendorData;

        void CreateHuaweiIAPGameObject()
        {
            GameObject huaweiIAPGameObject = new GameObject(typeof(HuaweiIAP).Name); //Name must match game object name to sign up for functions

            // The component is initialized before the store subscribes to its events.
            HuaweiIAP huaweiIAP = huaweiIAPGameObject.AddComponent<HuaweiIAP>();
            huaweiIAP.Initialize();

            huaweiIAP.OnSDKInitialized += HuaweiIAP_OnSDKInitializeSuccess;
            huaweiIAP.OnSDKInitializeFailed += HuaweiIAP_OnSDKInitializeFailed;
            huaweiIAP.OnPurchaseSuccess += HuaweiIAP_OnPaymentSuccess;
            huaweiIAP.OnPurchaseFailed += HuaweiIAP_OnPaymentFailed;
        }

        void InitializeJavaPlugin()
        {
            // Example: IDs "a" and "b" give "a-b-", with a separator after the last ID; an empty
            // list gives an empty string.
            string[] itemsJoinedResult = _items.Select( x => x.ID ).ToArray();

            string itemsIDJoin = string.Empty;
            foreach (string item in itemsJoinedResult)
            {
                itemsIDJoin += item + ProductIDSeparator;
            }

            _huaweiUnityIAPJavaClass = new AndroidJavaClass(HuaweiUnityIAPJavaClassName);
            _huaweiUnityIAPJavaClass.CallStatic(HuaweiUnityIAP_Initialize_MethodName, GetHuaweiIAPConfigJSON(), itemsIDJoin);
        }

        /// <summary>
        /// Any exception while creating the GameObject or calling Java is logged with its stack
        /// trace and reported as InitializeIAPBaseError.Unknown. Success is reported only later,
        /// from the SDK callback.
        /// </summary>
        public void Setup(List<IAPVendorData> itemsSold)
        {
            _items = itemsSold;

            try
            {
                CreateHuaweiIAPGameObject();
                InitializeJavaPlugin();
            }
            catch(Exception e)
            {
                Log("Error setting up Huawei store:\n" + e.StackTrace);

                if(OnSetupFailed != null)
                {
                    OnSetupFailed(InitializeIAPBaseError.Unknown);
                }
            }
        }

        /// <summary>
        /// Depends only on the bought flag, so an item already marked bought can never be bought
        /// again.
        /// </summary>
        public bool CanPurchase(IAPVendorData itemData)
        {
            return !itemData.IsBought;
        }

        public List<IAPVendorData> GetBoughtProducts()
        {
            // Builds a new filtered list on every call, in the order of _items.
            List<IAPVendorData> result = _items.Where(x => x.IsBought).ToList();
            return result;
        }

        public List<IAPVendorData> GetProducts()
        {
            return _items;
        }

        /// <summary>
        /// Only one pending item is tracked, so a second Purchase before a callback arrives
        /// replaces the first and both results report the later item.
        /// </summary>
        public void Purchase(IAPVendorData itemData)
        {
            SetCurrentVendorData(itemData);
            _huaweiUnityIAPJavaClass.CallStatic(HuaweiUnityIAP_Pay_MethodName, itemData.ID);
        }

        void HuaweiIAP_OnSDKInitializeSuccess(string huaweiIAPItemsDatabaseJSON)
        {
            // Runs before the SDK data is merged, so cached bought flags are already on _items
            // when the else-if branch checks vendorData.IsBought.
            SynchronizeWithCache();

            HuaweiIAPItemDatabase = JsonUtility.FromJson<HuaweiIAPItemDatabase>(huaweiIAPItemsDatabaseJSON);
            foreach (HuaweiIAPItem item in HuaweiIAPItemDatabase.IAPItems)
            {
                Log("Got Huawei Item: " + item.PrintItemInfo());
                IAPVendorData vendorData = _items.FirstOrDefault( (x) => x.ID == item.ID );

                // SDK items whose ID is not among the sold items are ignored.
                if (vendorData == null)
                    continue;

                int indexOfVendorData = _items.IndexOf(vendorData);

                // A new object is built with the SDK's price, while the name, type and ID come
                // from the existing item.
                IAPVendorData newVendorData = new IAPVendorData(vendorData.ItemName, item.Price, vendorData.GetProductType(), vendorData.ID);

                // The SDK purchase state wins and brings its receipt. If the SDK says unpurchased
                // but the item was bought in the cache, it stays bought with no receipt.
                if (item.IsPurchased)
                {
                    newVendorData.SetItemBought(true);
                    newVendorData.SetReceipt(item.Receipt);
                }
                else if (vendorData.IsBought)
                {
                    Log("Setting item: " + item.ID + " as bought because it was marked as bought in the cached data.");
                    newVendorData.SetItemBought(true);
                }

                // The item is replaced in place, so its position in _items does not change.
                _items[indexOfVendorData] = newVendorData;
            }


            Log("Setup Success");
            if (OnSetupSucceeded != null)
                OnSetupSucceeded();
        }

        void HuaweiIAP_OnSDKInitializeFailed(string message)
        {
            Log("SetupFailed Message:\n" + message);
            if(OnSetupFailed != null)
            {
                OnSetupFailed(InitializeIAPBaseError.Unknown);
            }
        }

        void HuaweiIAP_OnPaymentSuccess(string message)
        {
            Log("Purchase Success:\n" + message);
            if(OnPurchasingSucceeded != null)
                OnPurchasingSucceeded(_currentIAPVendorData);

            // Cleared after the event fires, so handlers still see the purchased item.
            SetCurrentVendorData(null);
        }

        void HuaweiIAP_OnPaymentFailed(string message)
        {
            Log("PurchaseFailed Message:\n" + message);
            if(OnPurchasingFailed != null)
            {
                OnPurchasingFailed(_currentIAPVendorData, IAPBasePurchaseError.Unknown);
            }
            SetCurrentVendorData(null);
        }

        /// <summary>
        /// Reads the Huawei IDs and keys from runtime core data; all other config fields keep their
        /// HuaweiIAPConfig defaults in the JSON.
        /// </summary>
        string GetHuaweiIAPConfigJSON()
        {
            DPBaseData dpBaseData = new DPBaseData();
            IAPInformationData IAPInformationData = dpBaseData.GetRuntimeCoreData().iapInformationData;

            HuaweiIAPConfig huaweiIAPConfig = new HuaweiIAPConfig()
            {
                AppID = IAPInformationData.huaweiAppID,
                CPID = IAPInformationData.huaweiCPID,
                PrivatePaymentKey = IAPInformationData.huaweiPrivatePaymentKey,
                PublicPaymentKey = IAPInformationData.huaweiPublicPaymentKey
            };

            string huaweiIAPConfigJSON = JsonUtility.ToJson(huaweiIAPConfig);

            Log("Using Huawei IAP Config for AppID: " + huaweiIAPConfig.AppID);

            return huaweiIAPConfigJSON;
        }

        /// <summary>
        /// Does nothing when no cache exists. Only cached items marked bought are applied, matched
        /// by ID, so this can set bought flags but never clears them.
        /// </summary>
        void SynchronizeWithCache()
        {
            StorageAction storageAction = new StorageAction(new StorageIO());
            if (storageAction.HasCache())
            {
                //Retrieve Items.
                IAPItemDatabase cachedDB = storageAction.LoadFromDisk();
                List<IAPVendorData> cachedItemsList = cachedDB.GetItems();
                foreach (IAPVendorData cachedVendorData in cachedItemsList)
                {
                    if (cachedVendorData.IsBought)
                    {
                        IAPVendorData foundVendorItem = _items.FirstOrDefault((item) => item.ID == cachedVendorData.ID);
                        if (foundVendorItem != null)
                        {
                            int index = _items.IndexOf(_items.FirstOrDefault((item) => item.ID == cachedVendorData.ID));
                            if (index >= 0)
                                _items[index].SetItemBought(true);
                        }    
                    }
                }
            }

        }

        void Log(string message)
        {
            IAPBaseLogger.Log(this.GetType() + ": " + message);
        }

        void SetCurrentVendorData(IAPVendorData vendorData)
        {
            _currentIAPVendorData = vendorData;
        }

        void ShowNotImplementedMessage(string funcName)
        {
            Log(funcName + " not implemented for Huawei.");
        }

        /// <summary>
        /// Empty body, so calling it has no effect.
        /// </summary>
        public void RestorePurchases()
        {
        }

        /// <summary>
        /// Empty body; no reset state is kept for Huawei.
        /// </summary>
        public void ResetPurchases()
        {
        }

        /// <summary>
        /// Empty body; subscription purchases are not checked for Huawei.
        /// </summary>
        public void ValidateSubscriptionPurchases(List<IAPVendorData> iapVendorData)
        {
        }
    }
}
