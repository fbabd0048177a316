/*
 * Loads the overlay views and delivers them through a promise.
 */
using IxlaZo.Promises;

namespace IxlaZo.Overlay.UI
{
	public interface IUILoader
	{
		IPromise<IAPViews> LoadUI();
	}
}
