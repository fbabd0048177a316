/*
 * A UI element whose click action and button data can both be replaced.
 */
using System;
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{
	public interface IUIButton : IUIElement
	{
		Action Click{get; set;}
		ButtonData ButtonData{get;set;}				
	}
}
