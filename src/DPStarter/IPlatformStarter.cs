/*
 * Starts a platform, then raises events when it is ready to load the scene and to animate out.
 */
using System;

namespace DPStarter
{
	public interface IPlatformStarter
	{
		event Action OnReadyForLoadScene;
		event Action OnReadyForAnimationOut;
		event Action OnAnimationOutComplete;
		void Initialize ();
		void AnimateOut ();
	}
}
