/*
 * Setup keeps the caller's item list, picks the purchasing module, builds the configuration from
 * it, lets ConfigureBuilder register the products and starts Unity IAP with this object as
 * listener. Unity IAP answers later through OnInitialized or OnInitializeFailed, and through
 * ProcessPurchase or OnPurchaseFailed after Purchase. The item list and the store controller are
 * the shared state. Bought flags and receipts are written straight into the caller's items.
 * Purchase needs the controller, so it works only after a successful setup.
 */
using System;
using System.Collections.Generic;
using IxlaZo.Base;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// A store through Unity IAP. Setup picks the purchasing module, configures the builder and
    /// initialises Unity IAP; an item counts as bought only when its store receipt validates.
    /// Platform stores override the module, the builder and the receipt validation.
    /// </summary>
    public class IAPStoreUnity : IStoreListener, IStore
    {
        /// <summary>
        /// Each event is raised only when it has subscribers, from inside the matching Unity IAP
        /// callback or public call.
        /// </summary>
        public event Action OnSetupSucceeded;
        public event Action<InitializeIAPBaseError> OnSetupFailed;
        public event Action<List<IAPVendorData>> OnRestoringSucceeded;
        public event Action<RestoreIAPBaseError> OnRestoringFailed;
        public event Action OnReadyToResetPurchases;
        public event Action<IAPVendorData> OnPurchasingSucceeded;
        public event Action<IAPVendorData, IAPBasePurchaseError> OnPurchasingFailed;

        /// <summary>
        /// Filled by SetPurchasingModule before the builder is made; an override that leaves it
        /// unset hands null to ConfigurationBuilder.Instance.
        /// </summary>
        protected StandardPurchasingModule _purchasingModule;
        protected ConfigurationBuilder _builder;
        protected CrossPlatformValidator _validator;
        /// <summary>
        /// Holds the list passed to Setup, not a copy; GetProducts returns it and the bought flags
        /// are set on its items.
        /// </summary>
        protected List<IAPVendorData> initialVendorDatas = new List<IAPVendorData>();
        /// <summary>
        /// Null until OnInitialized runs.
        /// </summary>
        protected IExtensionProvider Extensions;

        /// <summary>
        /// Null until OnInitialized runs; CanPurchase and ValidateSubscriptionPurchases check for
        /// that, Purchase does not.
        /// </summary>
        private IStoreController _controller;

        public virtual void Setup(List<IAPVendorData> itemsSold)
        {
            // Must be stored first: AddItemsToBuilder, called from ConfigureBuilder, reads this
            // list.
            initialVendorDatas = itemsSold;
            SetPurchasingModule();
            // Needs the module chosen one line above, so SetPurchasingModule must run first.
            _builder = ConfigurationBuilder.Instance(_purchasingModule);
            ConfigureBuilder();
            IAPBaseLogger.Log(GetType().Name + " initialising with " + itemsSold.Count + " items.");
            // Returns at once; setup ends in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, _builder);
        }

        protected virtual void SetPurchasingModule()
        {
            _purchasingModule = StandardPurchasingModule.Instance();
        }

        protected virtual void ConfigureBuilder()
        {
            // An override that skips AddItemsToBuilder registers no products at all.
            AddItemsToBuilder();
        }

        protected void AddItemsToBuilder()
        {
            foreach (IAPVendorData vendorData in initialVendorDatas)
            {
                // Each item is registered under its own ID and product type.
                _builder.AddProduct(vendorData.ID, vendorData.GetProductType());
            }
        }

        /// <summary>
        /// Without a validator of its own a store counts any receipt it gives.
        /// </summary>
        protected virtual bool ValidateReceipt(string productID, string receipt, ProductType productType)
        {
            // A null or empty receipt fails; any other string passes.
            return !string.IsNullOrEmpty(receipt);
        }

        private IAPVendorData FindVendorData(string productID)
        {
            // Finds the first item whose ID matches exactly; gives null for a product that is not
            // in the list.
            return initialVendorDatas.FirstOrDefault(vendorData => vendorData.ID == productID);
        }

        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            Extensions = extensions;
            // Marks items whose stored receipts still validate as bought, which brings back
            // earlier purchases at setup. An item without a receipt keeps the flag it had, because
            // nothing here sets it to false.
            foreach (IAPVendorData vendorData in initialVendorDatas)
            {
                Product product = _controller.products.WithID(vendorData.ID);
                if (product != null && product.hasReceipt && ValidateReceipt(vendorData.ID, product.receipt, vendorData.GetProductType()))
                {
                    vendorData.SetItemBought(true);
                    vendorData.SetReceipt(product.receipt);
                }
            }
            // The count is taken after the receipts have been applied.
            IAPBaseLogger.Log(GetType().Name + " set up, " + GetBoughtProducts().Count + " items bought.");
            if (OnSetupSucceeded != null)
            {
                OnSetupSucceeded();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            IAPBaseLogger.Log(GetType().Name + " setup failed: " + error);
            if (OnSetupFailed != null)
            {
                OnSetupFailed(ConvertInitializationError(error));
            }
        }

        /// <summary>
        /// Reasons not listed here give Unknown.
        /// </summary>
        private static InitializeIAPBaseError ConvertInitializationError(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    return InitializeIAPBaseError.AppUnknown;
                case InitializationFailureReason.NoProductsAvailable:
                    return InitializeIAPBaseError.NoIAPItems;
                case InitializationFailureReason.PurchasingUnavailable:
                    return InitializeIAPBaseError.IAPDisabledOnDevice;
                default:
                    return InitializeIAPBaseError.Unknown;
            }
        }

        public List<IAPVendorData> GetProducts()
        {
            return initialVendorDatas;
        }

        public List<IAPVendorData> GetBoughtProducts()
        {
            // Builds a new list on each call; it is empty when nothing is bought.
            return initialVendorDatas.Where(vendorData => vendorData.IsBought).ToList();
        }

        public bool CanPurchase(IAPVendorData itemData)
        {
            Product product = _controller != null ? _controller.products.WithID(itemData.ID) : null;
            // Gives false before setup, when the store lacks the product or does not offer it. A
            // bought item can be bought again only when it is consumable: a bought non-consumable
            // gives false, a bought consumable gives true.
            return product != null && product.availableToPurchase && (!itemData.IsBought || itemData.GetProductType() == ProductType.Consumable);
        }

        public void Purchase(IAPVendorData itemData)
        {
            // Throws when called before OnInitialized has set the controller.
            _controller.InitiatePurchase(itemData.ID);
        }

        /// <summary>
        /// A purchase counts only when its receipt validates.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            // Null when the store reports an ID that is not in the item list.
            IAPVendorData vendorData = FindVendorData(product.definition.id);
            if (vendorData != null && ValidateReceipt(vendorData.ID, product.receipt, vendorData.GetProductType()))
            {
                vendorData.SetItemBought(true);
                vendorData.SetReceipt(product.receipt);
                if (OnPurchasingSucceeded != null)
                {
                    OnPurchasingSucceeded(vendorData);
                }
            }
            else if (OnPurchasingFailed != null)
            {
                // Reported as SignatureInvalid both for a receipt that fails validation and for an
                // unknown product, whose vendor data is then null.
                OnPurchasingFailed(vendorData, IAPBasePurchaseError.SignatureInvalid);
            }
            // Returns Complete in every case, so Unity IAP closes the transaction whether or not
            // it was accepted.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            IAPBaseLogger.Log(GetType().Name + " purchase of " + i.definition.id + " failed: " + p);
            if (OnPurchasingFailed != null)
            {
                // The vendor data is null when the failed ID is not in the item list.
                OnPurchasingFailed(FindVendorData(i.definition.id), ConvertPurchaseError(p));
            }
        }

        /// <summary>
        /// Failure reasons not listed here give Unknown.
        /// </summary>
        private static IAPBasePurchaseError ConvertPurchaseError(PurchaseFailureReason error)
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
                default:
                    return IAPBasePurchaseError.Unknown;
            }
        }

        /// <summary>
        /// Stores that restore purchases by themselves at setup have no restore to run.
        /// </summary>
        public virtual void RestorePurchases()
        {
            // The base store only reports NotImplemented through OnRestoringFailed.
            SendOnRestoringFailed(RestoreIAPBaseError.NotImplemented);
        }

        /// <summary>
        /// Tells the game that the store can be set up again from scratch.
        /// </summary>
        public virtual void ResetPurchases()
        {
            // Raises the event only; no flags or receipts are cleared here.
            if (OnReadyToResetPurchases != null)
            {
                OnReadyToResetPurchases();
            }
        }

        public void ValidateSubscriptionPurchases(List<IAPVendorData> iapVendorData)
        {
            foreach (IAPVendorData vendorData in iapVendorData)
            {
                // Only subscriptions that are currently marked bought are checked.
                if (vendorData.GetProductType() != ProductType.Subscription || !vendorData.IsBought)
                {
                    continue;
                }
                Product product = _controller != null ? _controller.products.WithID(vendorData.ID) : null;
                // The item stays bought only when the controller, the product and a receipt all
                // exist and the receipt validates. Before setup the controller is null, so every
                // bought subscription becomes unbought.
                vendorData.SetItemBought(product != null && product.hasReceipt && ValidateReceipt(vendorData.ID, product.receipt, ProductType.Subscription));
            }
        }

        /// <summary>
        /// C# events can be raised only by their declaring class, so subclasses raise
        /// OnRestoringSucceeded through this method.
        /// </summary>
        protected void SendOnRestoringSucceeded(List<IAPVendorData> boughtProducts)
        {
            if (OnRestoringSucceeded != null)
            {
                OnRestoringSucceeded(boughtProducts);
            }
        }

        /// <summary>
        /// Gives subclasses a way to raise OnRestoringFailed, which they cannot invoke directly.
        /// </summary>
        protected void SendOnRestoringFailed(RestoreIAPBaseError error)
        {
            if (OnRestoringFailed != null)
            {
                OnRestoringFailed(error);
            }
        }
    }
}
