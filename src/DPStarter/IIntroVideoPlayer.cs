/*
 * Plays an intro video by file name, fades it out, and raises completion events.
 */
using System;

namespace DPStarter
{
	public interface IIntroVideoPlayer
	{
		event Action OnVideoComplete;
		event Action OnAnimationOutComplete;
		void Play (string streamingAssetFileName);
		void AnimateOut (float fadingDuration);
	}
}
