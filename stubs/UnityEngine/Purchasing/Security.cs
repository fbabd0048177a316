// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and the
// GooglePlayTangle/AppleTangle classes its obfuscator generates. The stand-in holds no store keys,
// so no receipt validates: Validate always throws IAPSecurityException.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public GooglePurchaseState purchaseState { get; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime subscriptionExpirationDate { get; }
    }

    public class CrossPlatformValidator
    {
        private readonly string _appBundleId;

        /// <summary>
        /// The Google key and the Apple root certificate are ignored here and only the bundle id is
        /// kept, whereas Unity's validator checks receipts against that key and certificate.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt for " + _appBundleId + " cannot be validated: the store stand-in has no keys");
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
