/*
 * Horizontal image alignment choices: Left, Center and Right as 0, 1 and 2.
 */
namespace IxlaZo.EasyEditor
{
	public enum ImageAlignement
	{
		Left,
		Center,
		Right
	}
}
