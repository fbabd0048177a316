/*
 * Sits between the app, the store UI and the purchase connector. It builds the starter and store
 * UI controllers once the views load, routes UI requests (buy, restore, close) to the connector,
 * and routes the connector's results back to the store UI and to the listener. Show and hide
 * requests that arrive before DoUILoaded are recorded in flags and replayed once the controllers
 * exist. Opening the store from the starter button locks the screen and hides the starter UI, and
 * closing that store undoes both. The backend and setup notifications use the store controller
 * directly, so they assume DoUILoaded has already run.
 */
using SelneNia.Platforms;
using IxlaZo.Base;
using IxlaZo.Overlay;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;

namespace IxlaZo
{
    public class IAPInputProcessor : IFlowClient
    {
        private readonly IIAPBaseConnector _iapBaseConnector;
        private StarterUIController _starterUIController;
        private StoreUIController _storeUIController;
        /// <summary>
        /// Pending requests: set by Show or Hide calls made while the controllers are still null,
        /// and read once by DisplayUI_If_WasRequested_BeforeLoaded.
        /// </summary>
        private bool _showStarterUiOnLoad;
        private bool _showStoreUiOnLoad;
        private string _accessPointOnLoad;
        /// <summary>
        /// True only while the store is open because of the starter button, so that closing it
        /// unlocks the screen and brings the starter UI back. Stores opened through ShowStoreUI
        /// leave it false.
        /// </summary>
        private bool _storeOpenedFromStarterButton;
        private readonly IIAPListener _listener;
        private readonly IScreenInfo _screenInfo;

        public IAPInputProcessor(IIAPBaseConnector iapBaseConnector, IIAPListener listener, IScreenInfo screenInfo)
        {
            _iapBaseConnector = iapBaseConnector;
            ListenToBaseConnectorEvents();
            _listener = listener;
            _screenInfo = screenInfo;
        }
        public bool HasPurchasedItem(string itemID)
        {
            return _iapBaseConnector.HasPurchasedItem(itemID);
        }
        private void ListenToBaseConnectorEvents()
        {
            _iapBaseConnector.OnRestoreFailed += IAPBaseConnector_OnRestoreFailed;
            _iapBaseConnector.OnPurchaseSucceed += IAPBaseConnector_OnPurchaseSucceed;
            _iapBaseConnector.OnPurchaseFailed += IAPBaseConnector_OnPurchaseFailed;
        }

        /// <summary>
        /// Must run before the store can open. The controllers built here make the deferral flags
        /// unnecessary, and any show request made earlier is replayed at the end, after every
        /// callback is wired.
        /// </summary>
        public void DoUILoaded(IAPViews views, IPlatform platform)
        {
            _starterUIController = ObjectBuilder.Instance.BuildStarterUIController(views.StarterUI,OpenShop);
            _storeUIController = ObjectBuilder.Instance.BuildStoreUIController(views.StoreUI);
            _storeUIController.OnShopClosed = StoreUIController_OnShopClosed;
            _storeUIController.OnBuyingItem = StoreUIController_OnBuyingItem;
            _storeUIController.OnRestoringItems = StoreUIController_OnRestoringItems;
            if (!SupportRestoreButton(platform))
            {
                _storeUIController.HideRestoreButton();
            }
            DisplayUI_If_WasRequested_BeforeLoaded();
        }

        /// <summary>
        /// Returns true unless the runtime type is exactly one of the two platform types compared
        /// here, so subclasses of those types still count as supporting restore.
        /// </summary>
        private static bool SupportRestoreButton(IPlatform platform)
        {
            return platform.GetType() != typeof(Google) && platform.GetType() != typeof(Amazon);
        }

        private void DisplayUI_If_WasRequested_BeforeLoaded()
        {
            if(_showStarterUiOnLoad)
                ShowStarterUI();
            if(_showStoreUiOnLoad)
                ShowStoreUI(_accessPointOnLoad);
        }
        private void OpenShop()
        {
            // Does nothing while the screen info reports the screen as covered. Otherwise it locks
            // the screen and marks the store as opened from the starter, which
            // StoreUIController_OnShopClosed later undoes.
            if (!_screenInfo.IsScreenCovered())
            {
                _screenInfo.LockScreen();
                _storeOpenedFromStarterButton = true;
                HideStarterUI();
                // "Start" is also the store controller's default access point.
                ShowStoreUI("Start");
            }
        }
        /// <summary>
        /// Runs on every store close, including HideStoreUI. The listener always gets
        /// DoToggleShopWindow(false), but only a store opened from the starter button unlocks the
        /// screen and shows the starter UI again.
        /// </summary>
        private void StoreUIController_OnShopClosed()
        {
            if (_storeOpenedFromStarterButton)
            {
                _screenInfo.UnlockScreen();
                ShowStarterUI();
                _storeOpenedFromStarterButton = false;
            }
            _listener.DoToggleShopWindow(false);
        }
        public void ShowStarterUI()
        {
            if (_starterUIController != null)
            {
                _starterUIController.ShowUI();
            }
            else
                _showStarterUiOnLoad = true;
        }
        public void HideStarterUI()
        {
            if (_starterUIController != null)
            {
                _starterUIController.HideUI();
            }
            else
                _showStarterUiOnLoad = false;
        }
        /// <summary>
        /// Before load, only the last requested access point is kept. For example, ShowStoreUI("A")
        /// followed by ShowStoreUI("B") opens at "B" after DoUILoaded.
        /// </summary>
        public void ShowStoreUI(string accessPoint)
        {
            if (_storeUIController != null)
            {
                _storeUIController.Open(accessPoint);
                _listener.DoToggleShopWindow(true);
            }
            else
            {
                _showStoreUiOnLoad = true;
                _accessPointOnLoad = accessPoint;
            }
        }
        public void HideStoreUI()
        {
            if (_storeUIController != null)
            {
                _storeUIController.Close();
            }
            else
                _showStoreUiOnLoad = false;
        }

        public void DoCachedBackendDataLoaded(IAPBackendData data)
        {
            _storeUIController.DoCachedBackendDataLoaded(data);
        }
        public void DoCannotConnectBackendServer()
        {
            _storeUIController.DoCannotConnectBackendServer();
        }
        public void DoBackendDataDownloaded(IAPBackendData data)
        {
            _storeUIController.DoBackendDataDownloaded(data);
        }

        /// <summary>
        /// The data reaches the store UI before the listener hears that setup is complete.
        /// </summary>
        public void DoIAPBaseSetupSucceeded(IAPBackendData data)
        {
            _storeUIController.TransferData(data);
            _listener.DoSetupCompleted();
        }

        public void DoIAPBaseSetupFailed(InitializeIAPBaseError error)
        {
            _storeUIController.DoIAPBaseSetupFailed(error);
        }

        /// <summary>
        /// If the connector has not finished setup, the purchase is reported as failed at once with
        /// Unknown and is not queued.
        /// </summary>
        public void StoreUIController_OnBuyingItem(string id)
        {
            IAP.Logger.Log("Requested purchase of : " + id);
            if (_iapBaseConnector.IsSetup)
                _iapBaseConnector.PurchaseItem(id);
            else
                _storeUIController.DoPurchaseFailed(IAPBasePurchaseError.Unknown);
        }

        public void IAPBaseConnector_OnPurchaseSucceed(string itemPurchasedID)
        {
            IAP.Logger.Log("Purchase of " + itemPurchasedID + " succeed");
            _storeUIController.DoSucceedPurchaseItem(itemPurchasedID);
            _listener.DoItemBought(itemPurchasedID);
        }
        public void IAPBaseConnector_OnPurchaseFailed(IAPBasePurchaseError purchaseError)
        {
            IAP.Logger.Log("Purchase failed with error : " + purchaseError);
            _storeUIController.DoPurchaseFailed(purchaseError);
        }

        /// <summary>
        /// Uses the same guard as buying: without a completed setup, the store shows its
        /// restore-failed popup.
        /// </summary>
        private void StoreUIController_OnRestoringItems()
        {
            IAP.Logger.Log("Requested Restore items");
            if (_iapBaseConnector.IsSetup)
                _iapBaseConnector.Restore();
            else
                _storeUIController.DoRestoreFailed();
        }
        public void IAPBaseConnector_OnRestoreFailed()
        {
            _storeUIController.DoRestoreFailed();
        }
    }
}
