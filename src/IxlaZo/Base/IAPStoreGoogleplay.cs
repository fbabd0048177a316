/*
 * Sets up Unity IAP against the Google Play store with the item list. It then gives the Google
 * Play configuration a public key from the build data and initializes with this object as
 * listener.
 */
using System.Collections.Generic;
using SelneNia;
using UnityEngine.Purchasing;

namespace IxlaZo.Base
{
    public class IAPStoreGooglePlay : IAPStoreUnity
    {
        public override void Setup(List<BaseItemData> itemsSold)
        {
            AndroidStore store = AndroidStore.GooglePlay;
            StandardPurchasingModule module = StandardPurchasingModule.Instance(store);
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            SetupBuilder(builder, itemsSold);
            IGooglePlayConfiguration googleConfiguration = builder.Configure<IGooglePlayConfiguration>();
            googleConfiguration.SetPublicKey(GetPublicLVLKey());
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Reads the key from the data that BuildChecker returns for the current build.
        /// </summary>
        private static string GetPublicLVLKey()
        {
            BuildChecker.BuildData buildData = BuildChecker.GetData();
            return buildData.googleLVLKey;
        }
    }
}
