/*
 * View contract: show, hide, attach a controller, initialize, and switch interaction on or off.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IUIView
	{
		void Show();
		void Hide();
		void SetController(IUIController controller);
		void Initialize ();
		void EnableInteraction();
		void DisableInteraction();
	}
}
