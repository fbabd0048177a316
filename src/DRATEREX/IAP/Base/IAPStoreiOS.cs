/*
 * Apple App Store store built on IAPStoreUnity. Setup creates a receipt validator before the base
 * setup, and receipt validation checks product IDs and subscription expiry. Restore is sent
 * through the Apple extension and reported as restore success or failure.
 */
using System;
using System.Collections.Generic;
using IxlaZo.Base;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using DRATEREX.Deploy.Runtime;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreiOS : IAPStoreUnity
    {
        public override void Setup(List<IAPVendorData> itemsSold)
        {
            _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            base.Setup(itemsSold);
        }

        protected override void SetPurchasingModule()
        {
            _purchasingModule = StandardPurchasingModule.Instance(AppStore.AppleAppStore);
        }

        /// <summary>
        /// Filled by the first ValidateReceipt call. Later calls reuse these parsed receipts and do
        /// not parse the receipt they are given.
        /// </summary>
        IPurchaseReceipt[] _receipts;
        void GetReceipts(string initialReceipt)
        {
            _receipts = _validator.Validate(initialReceipt);
        }

        protected override bool ValidateReceipt(string productID, string receipt, ProductType productType)
        {
            bool validPurchase = false;

            try
            {
                if (_receipts == null)
                    GetReceipts(receipt);

                // Looks for any parsed entry with the product ID; no match means the purchase is
                // invalid.
                IPurchaseReceipt productReceipt = _receipts.FirstOrDefault(x => x.productID == productID);
                validPurchase = productReceipt != null;

				if (validPurchase) {
					// A matching subscription is also checked for expiry; other product types are
					// valid as soon as the ID is found.
					if (productType == ProductType.Subscription)
						validPurchase = ValidateSubscription(productReceipt);
				}
            }
            catch (IAPSecurityException exception)
            {
                IAPBaseLogger.Log("Invalid receipt: "+exception);
            }

            return validPurchase;
        }

        public override void RestorePurchases()
        {
            IAppleExtensions appleExtensions = Extensions.GetExtension<IAppleExtensions>();
            // Completion arrives asynchronously through OnRestoringUpdating.
            appleExtensions.RestoreTransactions(OnRestoringUpdating);
        }

        bool ValidateSubscription(IPurchaseReceipt productReceipt)
        {
            bool result = false;
            AppleInAppPurchaseReceipt appleReceipt = productReceipt as AppleInAppPurchaseReceipt;
            if (appleReceipt != null)
            {
                // Valid only while the expiration date is later than the current UTC time; a
                // receipt that is not an Apple in-app receipt gives false.
                result = appleReceipt.subscriptionExpirationDate > DateTime.Now.ToUniversalTime ();
            }
			Debug.Log (this.GetType () + ": Subscription expiration date :" + appleReceipt.subscriptionExpirationDate + "|| System Date: " + DateTime.Now.ToUniversalTime ());
            return result;
        }

        void OnRestoringUpdating(bool complete)
        {
            // On success the restore reports the currently bought products; on failure it reports
            // RestoreIAPBaseError.Unknown.
            if (complete)
                SendOnRestoringSucceeded (GetBoughtProducts ());
            else
                SendOnRestoringFailed (RestoreIAPBaseError.Unknown);

        }
    }
}
