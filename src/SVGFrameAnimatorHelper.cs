/*
 * Sets the frame of an SVGFrameAnimator, taken from this object if unassigned. Play jumps to the
 * serialized frameIndex, PlayIndex jumps to a given frame, and PlayNextFrame steps forward.
 */
using SVGImporter;
using UnityEngine;

public class SVGFrameAnimatorHelper : MonoBehaviour
{
	public int frameIndex;
    
	[SerializeField]
    private SVGFrameAnimator svgFrameAnimator;
	
	void Initialize ()
    {
        if (svgFrameAnimator == null)
            svgFrameAnimator = GetComponent<SVGFrameAnimator>();
    }

    public void Play()
    {
        Initialize();

        if (svgFrameAnimator == null)
            return;

        svgFrameAnimator.frameIndex = frameIndex;
    }

    public void PlayIndex(int frameIndex)
    {
        Initialize();

        if (svgFrameAnimator == null)
            return;

        svgFrameAnimator.frameIndex = frameIndex;
    }

    public void PlayNextFrame()
    {
		Initialize();

        svgFrameAnimator.frameIndex ++;

        // Wraps past the last frame: with four frames, index 3 steps to 4 and resets to 0.
        if (svgFrameAnimator.frameIndex >= svgFrameAnimator.frames.Length)
            svgFrameAnimator.frameIndex = 0;
    }
}
