/*
 * Adds purchase restoring for Apple stores through the Apple extension, reporting the products
 * that hold receipts once Unity calls back.
 */
using UnityEngine.Purchasing;

namespace IxlaZo.Base
{
    public class IAPStoreiOS : IAPStoreUnity
    {
        public override void RestorePurchases()
        {
            IAppleExtensions apple = Extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(OnRestoringUpdating);
        }

        private void OnRestoringUpdating(bool complete)
        {
            SendOnRestoringSucceeded(GetBoughtProducts());
        }
    }
}
