/*
 * Restarts the sunflower animation on request, ignoring any request made while it is already
 * playing.
 */
using SVGImporter;
using UnityEngine;

public class StreetHouse1Sunflower : MonoBehaviour
{
    [SerializeField]
    private StreetSVGAnimator animator;

    public void Play()
    {
        if (!animator.isPlaying)
        {
            animator.Restart();
        }
    }
}
