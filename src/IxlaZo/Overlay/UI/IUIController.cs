/*
 * Views hand each clicked button to the controller they were given.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IUIController
	{
		void ButtonClicked(IUIButton button);
	}
}
