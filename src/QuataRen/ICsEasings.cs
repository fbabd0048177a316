/*
 * Easing function signature taking time, start value, change and duration.
 */
namespace QuataRen
{
	public delegate double EaseDelegate(double t, double b, double c, double d);
}
