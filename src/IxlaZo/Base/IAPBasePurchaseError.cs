/*
 * Reasons a purchase can fail; None, the default value 0, means no error.
 */
namespace IxlaZo.Base
{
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
