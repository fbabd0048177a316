/*
 * Screen corners in clockwise order, starting at the top left.
 */
namespace IxlaZo.Overlay.Data
{
	public enum AnchorPosition
	{
		TopLeft,
		TopRight,
		BottomRight,
		BottomLeft
	}
}
