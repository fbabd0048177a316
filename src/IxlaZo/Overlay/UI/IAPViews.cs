/*
 * Pairs the starter and store views that UILoader resolves its promise with.
 */
namespace IxlaZo.Overlay.UI {
	public class IAPViews {
		public readonly IStarterUI StarterUI;
		public readonly IStoreUI StoreUI;

		public IAPViews(IStarterUI starterUI, IStoreUI storeUI) {
			StarterUI = starterUI;
			StoreUI = storeUI;
		}
	}
}
