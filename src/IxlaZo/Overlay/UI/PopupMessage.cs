/*
 * Popup messages that the store view can show for errors.
 */
namespace IxlaZo.Overlay.UI
{
	public enum PopupMessage
	{
		LoadDataNoInternet,
		BuyItemNoInternet,
		RestoreFailed,
		SetupFailed,
		IAPDisabledOnDevice
	}
}
