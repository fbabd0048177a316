/*
 * Animates in or out, or shows at once without animation.
 */
namespace QuataRen
{
	public interface ICsIAPAnimation
	{
		void AnimateIn();
		void AnimateOut();
		
		void ShowImmediately();
	}
}
