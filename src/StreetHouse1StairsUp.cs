/*
 * Toggles a staircase between down and up on tap. It restarts one of two animators and shows only
 * that animator's object. A tap is ignored while either animator is playing. isStairDowned changes
 * only in the two completion callbacks, and the down callback also activates the upper area.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;

public class StreetHouse1StairsUp : MonoBehaviour
{
    [SerializeField]
    private StreetSVGAnimator animationDown;
    [SerializeField]
    private StreetSVGAnimator animationUp;
    [SerializeField]
    private GameObject upArea;

    private bool isStairDowned;
    #region Animation
    public void OnPlayStairsDownOver()
    {
        isStairDowned = true;
        upArea.gameObject.SetActive(true);
    }

    public void OnPlayStairsUpOver()
    {
        isStairDowned = false;
    }

    public void OnStariRingTap()
    {
        if (animationDown.isPlaying || animationUp.isPlaying)
        {
            return;
        }

        if (isStairDowned)
        {
            animationUp.Restart();
            animationUp.gameObject.SetActive(true);
            animationDown.gameObject.SetActive(false);
        }
        else
        {
            animationDown.Restart();
            animationDown.gameObject.SetActive(true);
            animationUp.gameObject.SetActive(false);
        }
    }
    #endregion
}
