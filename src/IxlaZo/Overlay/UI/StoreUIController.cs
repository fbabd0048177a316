/*
 * Drives the store view. It holds the backend item data, fills the view for the current access
 * point through UIItemDataFetcher, loads item images, and turns view events into callbacks to its
 * owner (OnBuyingItem, OnRestoringItems, OnShopClosed). A buy click opens the IAPLock first, and
 * only an unlock success raises OnBuyingItem with the remembered item. Purchase results update the
 * data, spread ownership through bundles and grey out owned items on screen. Connection and setup
 * problems are shown as popups, with flags limiting how often they repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaZo.Base;
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
    public class StoreUIController : IUIController, IIAPLockListener
    {
        public Action OnShopClosed;
        public Action OnRestoringItems;
        public Action<string> OnBuyingItem;
        private readonly IStoreUI _ui;
        private readonly ImageLoaderFlow _imageLoaderFlow;
        private readonly IAPLock _iapLock;
        private  IAPBackendData _iapData;
        /// <summary>
        /// Limits the no-internet popup to one per store opening; Close resets it.
        /// </summary>
        private  bool _didShowNoInternetPopup;
        private IUIItem _itemClicked;
        /// <summary>
        /// Remembered from the last Open, so data that arrives later is shown for that access
        /// point.
        /// </summary>
        private string _accessPointID = "Start";
        /// <summary>
        /// Becomes false once cached data arrives, which silences the no-internet popup for the
        /// rest of this controller's life.
        /// </summary>
        private bool _didNotGetDataFromCache = true;
        private bool _setupFailedOnce;

        public StoreUIController(IStoreUI ui, ImageLoaderFlow imageLoaderFlow, IAPLock iapLock)
        {
            _ui = ui;
            _ui.Initialize();
            _ui.SetController(this);
            _iapLock = iapLock;
            // Done in the constructor, before anything can call Buy, because the lock's setters
            // throw once it is open.
            _iapLock.UIView = _ui;
            _iapLock.IAPLockListener = this;
            _imageLoaderFlow = imageLoaderFlow;
        }
        public void HideRestoreButton()
        {
            _ui.HideRestoreButton();
        }
        public void DoCachedBackendDataLoaded(IAPBackendData data)
        {
            _didNotGetDataFromCache = false;
            TransferData(data);
            LoadImages();
        }
        /// <summary>
        /// The indicator shows on every failure. The popup shows only if no cached data was ever
        /// loaded and it has not already been shown since the last Close.
        /// </summary>
        public void DoCannotConnectBackendServer()
        {
            ShowNoInternetIndicator();
            if (_didNotGetDataFromCache && !_didShowNoInternetPopup)
            {
                ShowMessagePopup(PopupMessage.LoadDataNoInternet);
                _didShowNoInternetPopup = true;
            }
        }
        public void DoBackendDataDownloaded(IAPBackendData data)
        {
            HideNoInternetIndicator();
            HideMessagePopup();
            TransferData(data);
            LoadImages();
        }

        /// <summary>
        /// Also used for setup data, which fills the view without loading images.
        /// </summary>
        public void TransferData(IAPBackendData data)
        {
            IAP.Logger.Log("Transfer Data to UI.");
            _iapData = data;
            FetchData(_accessPointID);
        }

        private void LoadImages()
        {
            _imageLoaderFlow.LoadFor(GetPool_UIItemsInUse());
        }

        private void FetchData(string accessPoint)
        {
            UIItemDataFetcher.FetchData(_iapData, _ui, accessPoint, Buy);
        }
        /// <summary>
        /// Large-pool items come first, then small-pool items.
        /// </summary>
        private IEnumerable<IUIItem> GetPool_UIItemsInUse()
        {
            List<IUIItem> list = (new List<IUIItem>(_ui.UILargeItemsPool.InUse()));
            list.AddRange(_ui.UISmallItemsPool.InUse());
            return list;
        }
        private void ShowNoInternetIndicator()
        {
            _ui.ShowNoInternetIndicator();
        }

        private void HideNoInternetIndicator()
        {
            _ui.HideNoInternetIndicator();
        }

        private void ShowMessagePopup(PopupMessage message)
        {
            _ui.ShowMessagePopup(message);
        }

        private void HideMessagePopup()
        {
            _ui.HideMessagePopup();
        }

        public void Buy(IUIItem item)
        {
            // Greyed-out items are treated as already owned and never reach the lock.
            if(item.GreyedOut)
            {
                IAP.Logger.Log("Item "+ item.ID +" already bought");
                return;
            }
            IAP.Logger.Log("Clicked on Buy Button for item : " + item.ID);
            _itemClicked = item;
            _iapLock.OpenLock();
        }

        /// <summary>
        /// Raised only after the lock reports success; _itemClicked is the item from the last Buy.
        /// </summary>
        public void DoOnUnlockingSucceeded()
        {
            if (OnBuyingItem != null)
                OnBuyingItem(_itemClicked.ID);
        }

        public void DoSucceedPurchaseItem(string itemID)
        {
            BackendItemData itemData = _iapData.GetItem(itemID);
            // Upgrade items return here, so they are neither marked bought nor greyed out.
            if (itemData.ItemType == ItemType.Upgrade)
                return;
            itemData.IsBought = true;
            // Bundles whose items are now all bought are marked first, then the purchased item's
            // own included items. For example, buying bundle B that lists X and Y marks X and Y in
            // the second call.
            DataSynchronizer.BuyBundlesWithAllItemsBought(_iapData);
            DataSynchronizer.BuyItemsIncludedInBoughtBundle(_iapData, itemData);
            SynchronizeUI();
        }

        /// <summary>
        /// Items with no view in either pool are skipped. Greying follows IsBought both ways, so it
        /// can also clear the grey state.
        /// </summary>
        private void SynchronizeUI()
        {
            foreach (BackendItemData itemData in _iapData.BackendItemDatas)
            {
                IUIItem uiItem = GetUIItem(itemData.ID);
                if(uiItem!=null)
                    uiItem.GreyedOut = itemData.IsBought;
            }
        }

        /// <summary>
        /// UserCancelled shows nothing, IAPUnavailable shows the device popup, and any other error
        /// shows the no-internet buy popup.
        /// </summary>
        public void DoPurchaseFailed(IAPBasePurchaseError error)
        {
            if(error == IAPBasePurchaseError.IAPUnavailable)
                ShowMessagePopup(PopupMessage.IAPDisabledOnDevice);
            else if (error != IAPBasePurchaseError.UserCancelled)
                ShowMessagePopup(PopupMessage.BuyItemNoInternet);
        }

        public void DoOnUnlockingFailed()
        {
            _itemClicked = null;
        }

        /// <summary>
        /// Without data the view opens unfilled, and the stored access point is used when data
        /// arrives through TransferData.
        /// </summary>
        public void Open(string accessPoint)
        {
            _accessPointID = accessPoint;
            if (_iapData != null)
            {
                FetchData(accessPoint);
                LoadImages();
            }
            _ui.Show();
        }
        /// <summary>
        /// Raises OnShopClosed whether the close came from the close button or from a call such as
        /// HideStoreUI.
        /// </summary>
        public void Close()
        {
            _ui.Hide();
            HideMessagePopup();
            _didShowNoInternetPopup = false;
            if (OnShopClosed != null)
                OnShopClosed();
        }
        public void Restore()
        {
            if(OnRestoringItems!=null)
                OnRestoringItems();
        }
        public void DoRestoreFailed()
        {
            ShowMessagePopup(PopupMessage.RestoreFailed);
        }
        public void ButtonClicked(IUIButton button)
        {
            if (button == _ui.CloseButton)
                Close();
            else if (button == _ui.RestoreButton)
                Restore();
        }

        /// <summary>
        /// Checks the large pool first, then the small pool, and returns null when neither holds
        /// the ID.
        /// </summary>
        private IUIItem GetUIItem(string itemID)
        {
            var uiItem = _ui.UILargeItemsPool.InUse().FirstOrDefault(item => item.ID == itemID);
            if(uiItem==null)
                uiItem = _ui.UISmallItemsPool.InUse().FirstOrDefault(item => item.ID == itemID);
            return uiItem;
        }

        /// <summary>
        /// Only the first failure shows a popup; later failures are silent.
        /// </summary>
        public void DoIAPBaseSetupFailed(InitializeIAPBaseError error)
        {
            if(_setupFailedOnce)
                return;
            PopupMessage popup = PopupMessage.SetupFailed;
            if (error == InitializeIAPBaseError.IAPDisabledOnDevice)
                popup = PopupMessage.IAPDisabledOnDevice;
            ShowMessagePopup(popup);
            _setupFailedOnce = true;
        }
    }
}
