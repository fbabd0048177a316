/*
 * Element that shows a sticker described by settable sticker data.
 */
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
	public interface IUISticker : IUIElement
	{
		StickerData StickerData { get; set; }
	}
}
