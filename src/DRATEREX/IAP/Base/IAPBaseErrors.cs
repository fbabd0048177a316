namespace DRATEREX.IAP.Base
{
    public enum InitializeIAPBaseError
    {
        None,
        Unknown,
        NoInternet,
        IAPDisabledOnDevice,
        NoIAPItems,
        AppUnknown
    }

    public enum RestoreIAPBaseError
    {
        Unknown,
        NotImplemented
    }

    public enum IAPBasePurchaseError
    {
        None,
        Unknown,
        IAPUnavailable,
        ExistingPurchasePending,
        ItemUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined
    }
}
