/*
 * Google Play store built on IAPStoreUnity. Setup creates a receipt validator, the builder is
 * given the license public key, and receipts are checked by product ID. A reset request is stored
 * in PlayerPrefs so it survives a restart. On the next builder configuration the transaction log
 * is cleared and products are registered as consumables. When that first initialization finishes,
 * the builder is rebuilt with the normal products and UnityPurchasing initializes again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using DRATEREX.Deploy.Runtime;
using DRATEREX.Base.Data;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreGooglePlay : IAPStoreUnity
    {
        /// <summary>
        /// PlayerPrefs int key: 1 means a reset is pending, 0 or missing means none.
        /// </summary>
        const string ResetPurchasesKey = "ResetPurchases";

        /// <summary>
        /// Set while configuring and read again in OnInitialized, which tells the reset pass apart
        /// from a normal initialization.
        /// </summary>
        bool resetPurchases = false;

        public override void Setup(List<IAPVendorData> itemsSold)
        {
            // The validator must exist before base.Setup, because validation can run as soon as
            // the base store initializes.
            _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            base.Setup(itemsSold);
        }

        protected override void SetPurchasingModule()
        {
            _purchasingModule = StandardPurchasingModule.Instance(AppStore.GooglePlay);
        }

        protected override void ConfigureBuilder()
        {
            // The flag is read first so that both the configuration here and the later
            // OnInitialized see the same decision.
            CheckIfBuilderProductsShouldReset();
            ConfigureBuilderForGoogle();
            if (resetPurchases)
            {
                IAPBaseLogger.Log(GetType().Name + " Will Reset purchases.");
                // The stored flag is cleared right away, so the reset runs only once even if this
                // launch never finishes initializing.
                PlayerPrefs.SetInt(ResetPurchasesKey, 0);

                UnityPurchasing.ClearTransactionLog();

				// In the reset pass every initial vendor item is registered as Consumable,
				// whatever its real type; AddItemsToBuilder is skipped.
				for (int i = 0; i < initialVendorDatas.Count; i++) {
					IAPVendorData initialVendorData = initialVendorDatas [i];
					_builder.AddProduct(initialVendorData.ID, ProductType.Consumable);
				}
            }
            else
                AddItemsToBuilder();
        }

        void CheckIfBuilderProductsShouldReset()
        {
            // Example: a stored 1 gives true, while 0 or a missing key gives false.
            resetPurchases = PlayerPrefs.GetInt(ResetPurchasesKey, 0) == 1;
        }

        void ConfigureBuilderForGoogle()
        {
            string publicLVLKey = GetPublicLVLKey();
            _builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publicLVLKey);
        }

        /// <summary>
        /// A subscription counts only when the receipt is a GooglePlayReceipt in the Purchased
        /// state; any other receipt type gives false.
        /// </summary>
        bool ValidateSubscription(IPurchaseReceipt productReceipt)
        {
            bool result = false;

            GooglePlayReceipt googleReceipt = productReceipt as GooglePlayReceipt;
            if (googleReceipt != null)
                result = googleReceipt.purchaseState == GooglePurchaseState.Purchased;

            return result;
        }

        public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // After the reset pass, the store builds a fresh builder with the key and the normal
            // products and initializes again. That second OnInitialized finds the flag false and
            // goes to the base handler.
            if (resetPurchases)
            {
                IAPBaseLogger.Log(GetType().Name + " Reset purchases complete.");
                resetPurchases = false;
                _builder = ConfigurationBuilder.Instance(_purchasingModule);
                ConfigureBuilderForGoogle();
                AddItemsToBuilder();
                UnityPurchasing.Initialize(this, _builder);
            }
            else
                base.OnInitialized(controller, extensions);
        }

        /// <summary>
        /// The full receipt is validated, then the first parsed entry whose product ID matches
        /// decides the result. Only IAPSecurityException is caught and yields false; other
        /// exceptions propagate.
        /// </summary>
        protected override bool ValidateReceipt(string productID, string receipt, ProductType productType)
        {
            bool validPurchase = false;

            try
            {
                var results = _validator.Validate(receipt);
                foreach (var productReceipt in results)
                {
                    if (productReceipt.productID == productID)
                    {
                        if (productType == ProductType.Subscription)
                        {
                            IAPBaseLogger.Log("ValidateReceipt: ProductType.Subscription");
                            validPurchase = ValidateSubscription(productReceipt);
                        }
                        else
                        {
                            IAPBaseLogger.Log("ValidateReceipt found ID for: " + productReceipt.productID);
                            // Any product type other than a subscription is accepted once its ID
                            // appears in the validated receipt.
                            validPurchase = true;
                        }
                        // Stops at the first match, so a later entry with the same ID is never
                        // looked at.
                        break;
                    }
                }
            }
            catch (IAPSecurityException exception)
            {
                IAPBaseLogger.Log("Invalid receipt: " + exception);
            }

            return validPurchase;
        }

        public override void ResetPurchases()
        {
            // The flag is stored before the base call, so the reset is picked up the next time the
            // builder is configured.
            PlayerPrefs.SetInt(ResetPurchasesKey, 1);
            base.ResetPurchases();
        }

        static string GetPublicLVLKey()
        {
            BuildChecker.BuildData buildData = BuildChecker.GetData();
            return buildData.GoogleLVLKey;
        }
    }
}
