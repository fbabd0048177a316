/*
 * A view that also exposes a shop button.
 */
using UnityEngine;

namespace IxlaZo.Overlay.UI
{
	public interface IStarterUI : IUIView
	{
		IUIButton ShopButton {get;}
	}
}
