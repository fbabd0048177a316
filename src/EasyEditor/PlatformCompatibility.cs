/*
 * Holds the same power-of-two values as Compatibility, so a cast between them keeps the meaning.
 */
namespace EasyEditor
{
	public enum PlatformCompatibility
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
