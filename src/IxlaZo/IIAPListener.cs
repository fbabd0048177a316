/*
 * Receives store notices: setup completed, shop window toggled, item bought by ID.
 */
namespace IxlaZo
{
	public interface IIAPListener
	{
		void DoSetupCompleted();
		void DoToggleShopWindow(bool isOpen);
		void DoItemBought(string ID);
	}
}
