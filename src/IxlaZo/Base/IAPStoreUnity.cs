/*
 * Wraps Unity IAP behind the IStore interface. Setup registers each item's ID and product type
 * with a configuration builder and starts initialization with this object as the IStoreListener.
 * Unity then calls OnInitialized or OnInitializeFailed, and later ProcessPurchase or
 * OnPurchaseFailed. Each of these callbacks turns its result into BaseItemData or the library's
 * own error enums and raises the matching event. The controller stored on initialization backs
 * GetProducts, GetBoughtProducts, CanBuy and Buy, so those need a successful setup first. The base
 * class reports NotImplemented when asked to restore purchases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IxlaZo.Base
{
    public class IAPStoreUnity : IStoreListener, IStore
    {
        public event
            Action OnSetupSucceeded;
        public event
            Action<List<BaseItemData>> OnRestoringSucceeded;
        public event
            Action<RestoreIAPBaseError> OnRestoringFailed;
        public event
            Action<InitializeIAPBaseError> OnSetupFailed;
        public event
            Action<BaseItemData> OnBuyingSucceeded;
        public event
            Action<IAPBasePurchaseError> OnBuyingFailed;

        /// <summary>
        /// Null until OnInitialized runs; every query and purchase method reads it.
        /// </summary>
        private IStoreController _controller;
        /// <summary>
        /// Protected so platform subclasses can fetch store-specific extensions, as the iOS store
        /// does for restores.
        /// </summary>
        protected IExtensionProvider Extensions;

        /// <summary>
        /// Uses the default purchasing module for the running platform; subclasses override this to
        /// choose a specific store.
        /// </summary>
        public virtual void Setup(List<BaseItemData> itemsSold)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            SetupBuilder(builder, itemsSold);
        }

        /// <summary>
        /// Adds every item before starting Unity IAP initialization; the outcome arrives later
        /// through OnInitialized or OnInitializeFailed.
        /// </summary>
        protected void SetupBuilder(ConfigurationBuilder builder, List<BaseItemData> itemsSold)
        {
            AddItemsToBuilder(builder, itemsSold);
            UnityPurchasing.Initialize(this, builder);
        }

        private static void AddItemsToBuilder(ConfigurationBuilder builder, List<BaseItemData> itemsSold)
        {
            for (int i = 0; i < itemsSold.Count; i++)
            {
                BaseItemData itemData = itemsSold[i];
                builder.AddProduct(itemData.ID, itemData.TypeOfProduct);
            }
        }

        /// <summary>
        /// Builds one entry per product the controller knows, copying the localized title,
        /// localized price, type and store-specific ID. Products that have a receipt are marked
        /// bought.
        /// </summary>
        public List<BaseItemData> GetProducts()
        {
            List<BaseItemData> products = new List<BaseItemData>();
            Product[] unityProducts = _controller.products.all;
            foreach (Product unityProduct in unityProducts)
            {
                ProductMetadata metadata = unityProduct.metadata;
                ProductDefinition definition = unityProduct.definition;
                var itemData = new BaseItemData(metadata.localizedTitle, metadata.localizedPriceString, definition.type, definition.storeSpecificId);
                if (unityProduct.hasReceipt)
                {
                    itemData.SetItemBought(true);
                }
                products.Add(itemData);
            }
            return products;
        }

        /// <summary>
        /// Uses the same mapping as GetProducts but keeps only products with a receipt, and does
        /// not call SetItemBought on them.
        /// </summary>
        public List<BaseItemData> GetBoughtProducts()
        {
            List<BaseItemData> products = new List<BaseItemData>();
            Product[] unityProducts = _controller.products.all;
            foreach (Product unityProduct in unityProducts)
            {
                if (!unityProduct.hasReceipt)
                {
                    continue;
                }
                ProductMetadata metadata = unityProduct.metadata;
                ProductDefinition definition = unityProduct.definition;
                var itemData = new BaseItemData(metadata.localizedTitle, metadata.localizedPriceString, definition.type, definition.storeSpecificId);
                products.Add(itemData);
            }
            return products;
        }

        public bool CanBuy(BaseItemData itemData)
        {
            // Looks the product up by the ID it was registered under in AddItemsToBuilder.
            Product product = _controller.products.WithID(itemData.ID);
            return product.availableToPurchase;
        }

        public void Buy(BaseItemData itemData)
        {
            // Only starts the purchase; the result comes back through ProcessPurchase or
            // OnPurchaseFailed and their events.
            _controller.InitiatePurchase(itemData.ID);
        }

        /// <summary>
        /// Fails at once with NotImplemented when no subclass provides a restore flow.
        /// </summary>
        public virtual void RestorePurchases()
        {
            if (OnRestoringFailed != null)
            {
                OnRestoringFailed(RestoreIAPBaseError.NotImplemented);
            }
        }

        /// <summary>
        /// Lets subclasses raise OnRestoringSucceeded, because a C# event can only be invoked from
        /// its declaring class.
        /// </summary>
        protected void SendOnRestoringSucceeded(List<BaseItemData> boughtProducts)
        {
            if (OnRestoringSucceeded != null)
            {
                OnRestoringSucceeded(boughtProducts);
            }
        }

        /// <summary>
        /// Unity IAP calls this once setup succeeds. The controller and extensions are stored
        /// before the event fires, so handlers can query products straight away.
        /// </summary>
        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            Extensions = extensions;
            if (OnSetupSucceeded != null)
            {
                OnSetupSucceeded();
            }
        }

        public virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            InitializeIAPBaseError evdeZoError = ConvertUnityInitErrorToEVDEZOError(error);
            if (OnSetupFailed != null)
            {
                OnSetupFailed(evdeZoError);
            }
        }

        /// <summary>
        /// Maps three known Unity reasons to the library's error enum; any other reason becomes
        /// Unknown.
        /// </summary>
        private InitializeIAPBaseError ConvertUnityInitErrorToEVDEZOError(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    return InitializeIAPBaseError.AppUnknown;
                case InitializationFailureReason.NoProductsAvailable:
                    return InitializeIAPBaseError.NoIAPItems;
                case InitializationFailureReason.PurchasingUnavailable:
                    return InitializeIAPBaseError.IAPDisabledOnDevice;
            }
            return InitializeIAPBaseError.Unknown;
        }

        /// <summary>
        /// Reports each purchase Unity delivers as bought and returns Complete, which tells Unity
        /// IAP the transaction is finished rather than pending.
        /// </summary>
        public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseInfo)
        {
            Product product = purchaseInfo.purchasedProduct;
            ProductMetadata metadata = product.metadata;
            ProductDefinition definition = product.definition;
            var itemData = new BaseItemData(metadata.localizedTitle, metadata.localizedPriceString, definition.type, definition.storeSpecificId);
            if (OnBuyingSucceeded != null)
            {
                OnBuyingSucceeded(itemData);
            }
            return PurchaseProcessingResult.Complete;
        }

        public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason error)
        {
            IAPBasePurchaseError evdezoError = ConvertUnityPurchaseErrorToEVDEZOError(error);
            if (OnBuyingFailed != null)
            {
                OnBuyingFailed(evdezoError);
            }
        }

        /// <summary>
        /// Maps each listed failure reason one to one. A reason outside these seven throws
        /// ArgumentOutOfRangeException instead of falling back to Unknown.
        /// </summary>
        private IAPBasePurchaseError ConvertUnityPurchaseErrorToEVDEZOError(PurchaseFailureReason error)
        {
            switch (error)
            {
                case PurchaseFailureReason.ExistingPurchasePending:
                    return IAPBasePurchaseError.ExistingPurchasePending;
                case PurchaseFailureReason.PaymentDeclined:
                    return IAPBasePurchaseError.PaymentDeclined;
                case PurchaseFailureReason.ProductUnavailable:
                    return IAPBasePurchaseError.ItemUnavailable;
                case PurchaseFailureReason.PurchasingUnavailable:
                    return IAPBasePurchaseError.IAPUnavailable;
                case PurchaseFailureReason.SignatureInvalid:
                    return IAPBasePurchaseError.SignatureInvalid;
                case PurchaseFailureReason.UserCancelled:
                    return IAPBasePurchaseError.UserCancelled;
                case PurchaseFailureReason.Unknown:
                    return IAPBasePurchaseError.Unknown;
            }
            throw new ArgumentOutOfRangeException("error", error, null);
        }
    }
}
