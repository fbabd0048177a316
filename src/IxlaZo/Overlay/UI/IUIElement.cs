/*
 * Base for UI elements, each of which takes an Initialize call.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IUIElement
	{
		void Initialize();
	}
}
