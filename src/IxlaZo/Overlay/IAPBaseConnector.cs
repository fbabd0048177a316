/*
 * Adapts the IAPBase purchase engine to IIAPBaseConnector. It converts backend item data into a
 * base item database, runs setup once behind a promise, and re-raises the base's purchase and
 * restore events with item IDs in place of item data. Setup state lives in IsSetup, _isBeingSetup
 * and the shared promise. PurchaseItem and Restore forward to the base without checking IsSetup,
 * and IAPInputProcessor checks it before calling them.
 */
using System;
using System.Collections.Generic;
using SelneNia.Platforms;
using IxlaZo.Base;
using IxlaZo.Overlay.Data;
using IxlaZo.Promises;

namespace IxlaZo.Overlay
{
    public class IAPBaseConnector : IIAPBaseConnector
    {
        public event Action OnRestoreFailed;
        public event Action<string> OnPurchaseSucceed;
        public event Action<IAPBasePurchaseError> OnPurchaseFailed;
        public bool IsSetup { get; private set; }
        private readonly  IAPBase _iapBase;
        private bool _isBeingSetup;
        /// <summary>
        /// One promise per setup attempt. Every Setup call made while an attempt is running, or
        /// after one has succeeded, gets this same instance.
        /// </summary>
        private Promise<List<BaseItemData>> _setupIAPBaseConnectorPromise;

        public IAPBaseConnector()
        {
            _iapBase = new IAPBase();
            ListenToIAPBaseEvents();
        }
        private void ListenToIAPBaseEvents()
        {
            _iapBase.OnRestoreFailed += IAPBase_OnRestoreFailed;
            _iapBase.OnPurchaseSucceed += IAPBase_OnPurchaseSucceed;
            _iapBase.OnPurchaseFailed += IAPBase_OnPurchaseFailed;
        }
        public List<BaseItemData> GetCachedData()
        {
            return _iapBase.GetCachedData();
        }

        public Promise<List<BaseItemData>> Setup(IAPBackendData iapData)
        {
            // After a failure both flags are false, so the next call starts a fresh attempt with a
            // new promise.
            if (IsSetup || _isBeingSetup)
                return _setupIAPBaseConnectorPromise;

            _setupIAPBaseConnectorPromise = new Promise<List<BaseItemData>>();
            IPlatform platform = GetPlatform();
            BaseItemData[] iapItemDatas = ConvertBackendDataToBaseData(iapData);
            IAPItemDatabase iapItemDatabase = GetItemDatabase(iapItemDatas);
            // Subscribed once per attempt and removed by whichever handler runs, so retries do not
            // stack handlers.
            _iapBase.OnSetupWasSuccessful += HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful += HandleOnSetupWasUnsuccessful;
            // Set before Setup, so a result reported at once clears it.
            _isBeingSetup = true;
            _iapBase.Setup(platform,iapItemDatabase);
            return _setupIAPBaseConnectorPromise;
        }
        /// <summary>
        /// IsSetup is set before Resolve, so continuations already see the connector as ready.
        /// </summary>
        private void HandleOnSetupWasSuccessful(List<BaseItemData> boughtItems)
        {
            _iapBase.OnSetupWasSuccessful -= HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful -= HandleOnSetupWasUnsuccessful;
            IsSetup = true;
            _isBeingSetup = false;
            _setupIAPBaseConnectorPromise.Resolve(boughtItems);
        }
        /// <summary>
        /// Leaves IsSetup false and rejects the promise with a SetupFailedException that carries
        /// the base's error.
        /// </summary>
        private void HandleOnSetupWasUnsuccessful(InitializeIAPBaseError initializeError)
        {
            _iapBase.OnSetupWasSuccessful -= HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful -= HandleOnSetupWasUnsuccessful;
            _isBeingSetup = false;
            _setupIAPBaseConnectorPromise.Reject(new SetupFailedException(initializeError));
        }
        private static IPlatform GetPlatform()
        {
            return SelneNia.BuildChecker.GetPlatform();
        }
        /// <summary>
        /// Builds one base item per backend item, in the same order. The backend ID is passed as
        /// both the first and the last constructor argument, an empty string as the second, and the
        /// item type as its integer value.
        /// </summary>
        private static BaseItemData[] ConvertBackendDataToBaseData(IAPBackendData backendData)
        {
            BackendItemData[] backendItemDatas = backendData.BackendItemDatas;
            BaseItemData[] iapItemDatas = new BaseItemData[backendItemDatas.Length];
            for (int i = 0; i < backendItemDatas.Length; i++)
            {
                BackendItemData backendItemData = backendItemDatas[i];
                BaseItemData iapItemData = new BaseItemData(backendItemData.ID,string.Empty,(int)backendItemData.ItemType,backendItemData.ID);
                iapItemDatas[i] = iapItemData;
            }
            return iapItemDatas;
        }
        private static IAPItemDatabase GetItemDatabase(BaseItemData[] iapItemDatas)
        {
            IAPItemDatabase database = new IAPItemDatabase();
            for (int i = 0; i < iapItemDatas.Length; i++)
            {
                database.AddItem(iapItemDatas[i]);
            }
            return database;
        }

        public void PurchaseItem(string itemID)
        {
            _iapBase.Buy(itemID);
        }

        /// <summary>
        /// Subscribers receive only the ID of the purchased item.
        /// </summary>
        private void IAPBase_OnPurchaseSucceed(Base.BaseItemData iapItemData)
        {
            if(OnPurchaseSucceed!=null)
                OnPurchaseSucceed(iapItemData.ID);
        }

        private void IAPBase_OnPurchaseFailed(IAPBasePurchaseError purchaseError)
        {
            if(OnPurchaseFailed!=null)
                OnPurchaseFailed(purchaseError);
        }

        public void Restore()
        {
            _iapBase.Restore();
        }

        private void IAPBase_OnRestoreFailed()
        {
            if(OnRestoreFailed!=null)
                OnRestoreFailed();
        }

        public bool HasPurchasedItem(string itemID)
        {
            return _iapBase.IsBought(itemID);
        }
    }

    public class SetupFailedException : Exception
    {
        private readonly InitializeIAPBaseError _error;
        public SetupFailedException(InitializeIAPBaseError error)
        {
            _error = error;
        }
        public InitializeIAPBaseError Error
        {
            get { return _error; }
        }

        public override string Message
        {
            get { return "IAP Base initialization failed with error " + _error; }
        }
    }
}
