/*
 * Display size of a store item, small or large.
 */
namespace IxlaZo.Overlay.Data
{
	public enum ItemSize
	{
		Small,
		Large
	}
}
