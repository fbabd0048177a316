/*
 * Text element whose content comes from settable label data.
 */
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
	public interface IUILabel : IUIElement
	{
		LabelData LabelData { get; set; }
	}
}
