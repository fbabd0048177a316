using System;
using System.Collections.Generic;
using IxlaZo.Base;

namespace DRATEREX.IAP.Base
{
    /// <summary>
    /// A platform store. Setup, purchase and restore answer through the events.
    /// </summary>
    public interface IStore
    {
        event Action OnSetupSucceeded;
        event Action<InitializeIAPBaseError> OnSetupFailed;
        event Action<List<IAPVendorData>> OnRestoringSucceeded;
        event Action<RestoreIAPBaseError> OnRestoringFailed;
        event Action OnReadyToResetPurchases;
        event Action<IAPVendorData> OnPurchasingSucceeded;
        event Action<IAPVendorData, IAPBasePurchaseError> OnPurchasingFailed;

        void Setup(List<IAPVendorData> itemsSold);

        bool CanPurchase(IAPVendorData itemData);

        List<IAPVendorData> GetProducts();

        List<IAPVendorData> GetBoughtProducts();

        void Purchase(IAPVendorData itemData);

        void RestorePurchases();

        void ResetPurchases();

        /// <summary>
        /// Checks the bought subscriptions again; one that no longer validates is no longer bought.
        /// </summary>
        void ValidateSubscriptionPurchases(List<IAPVendorData> iapVendorData);
    }
}
