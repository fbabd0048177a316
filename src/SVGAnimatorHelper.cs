/*
 * Plays a StreetSVGAnimator forward or in reverse, with played recording the last direction so
 * Toggle alternates. played is serialized, so an object saved as played reverses on its first
 * Toggle.
 */
using SVGImporter;
using UnityEngine;

public class SVGAnimatorHelper : MonoBehaviour
{
    [SerializeField]
    private StreetSVGAnimator svgLegacyAnimator;
    [SerializeField]
    private bool played;

    public bool Played
    {
        get { return played; }
    }
    public bool IsPlaying
    {
        get { return svgLegacyAnimator.isPlaying; }
    }

    public void Play()
    {
        played = true;
        svgLegacyAnimator.direction = true;
        svgLegacyAnimator.Play();
    }

    public void PlayReverse()
    {
        played = false;
        svgLegacyAnimator.direction = false;
        svgLegacyAnimator.Play();
    }

    public void Toggle()
    {
        if (played)
            PlayReverse();
        else
            Play();
    }
}
