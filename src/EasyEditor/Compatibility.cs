/*
 * Platforms as distinct powers of two, so combinations made with bitwise OR stay unambiguous.
 */
namespace EasyEditor
{
	public enum Compatibility
	{
		iOS = 1,
		Android = 2,
		WindowsPhone = 4,
		PS4 = 8,
		Wii = 16,
		XBoxOne = 32,
		WindowsDesktop = 64,
		Linux = 128,
		MacOS = 256
	}
}
