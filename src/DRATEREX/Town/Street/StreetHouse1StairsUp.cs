/*
 * Switches between two stair animators on tap. When the stairs are down, the up animator restarts
 * and the down one is hidden; otherwise the reverse happens. The OnPlayStairs…Over methods set
 * isStairDowned, and lowering the stairs also activates upArea.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1StairsUp : MonoBehaviour
    {
        [SerializeField] private StreetSVGAnimator animationDown;
        [SerializeField] private StreetSVGAnimator animationUp;

        [SerializeField] private GameObject upArea;
        
        private bool isStairDowned;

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
            // A tap is ignored only when both animators report playing.
            if (animationDown.isPlaying && animationUp.isPlaying)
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
    }
}
