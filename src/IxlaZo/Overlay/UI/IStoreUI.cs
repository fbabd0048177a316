/*
 * Store view contract: close and restore buttons, separate pools for large and small items, a
 * write-only background color, popups and a no-internet indicator.
 */
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
	public interface IStoreUI : IUIView 
	{
		IUIButton CloseButton { get; }
		IUIButton RestoreButton { get; }
		UIItemPool UILargeItemsPool { get; }
		UIItemPool UISmallItemsPool {get;}
		Color BackgroundColor { set; }
		void ShowNoInternetIndicator();
		void HideNoInternetIndicator();
		void ShowMessagePopup(PopupMessage message);
		void HideMessagePopup();
		void HideRestoreButton();
	}
}
