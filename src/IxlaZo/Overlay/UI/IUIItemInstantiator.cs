/*
 * Factory method that returns a store item element.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IUIItemInstantiator
	{
		IUIItem Instantiate();
	}
}
