/*
 * Reports whether this object currently covers the screen.
 */
namespace QuataRen
{
	public interface ICsScreenCoverable
	{
		bool IsScreenCovering();
	}
}
