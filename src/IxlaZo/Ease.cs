/*
 * Cubic easing curves: accelerating, decelerating, or both.
 */
namespace IxlaZo
{
	public enum Ease
	{
		CubicIn,
		CubicOut,
		CubicInOut
	}
}
