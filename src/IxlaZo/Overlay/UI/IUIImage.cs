/*
 * Image element keyed by ID; its content is write-only, with load start and end notices.
 */
namespace IxlaZo.Overlay.UI
{
	public interface IUIImage : IUIElement
	{
		string ImageID { get; set; }
		object ImageContent {set;}
		void InformLoadStarted();
		void InformLoadEnded();
	}
}
