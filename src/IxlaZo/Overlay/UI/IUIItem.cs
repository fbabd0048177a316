/*
 * Store item element that groups a title, description, buy button, image and sticker; ID and
 * placement are settable, size is read-only, and it can be greyed out or recycled.
 */
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
	public interface IUIItem : IUIElement
	{
		string ID { get; set; }
		ItemSize ItemSize { get; }
		IUILabel Title { get; }
		IUILabel Description { get; }
		IUIButton BuyButton { get; }
		IUIImage Image { get; }
		IUISticker Sticker { get; }
		
		ItemPlacement Placement {get;set;}

		bool GreyedOut { set; get; }
		
		
		void Recycle();
	}
}
