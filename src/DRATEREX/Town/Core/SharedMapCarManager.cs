/*
 * Keeps two map cars driving at random. At start, when a car reaches halfway, and when one
 * finishes, a random car is picked. If that car is idle, it plays one of two clips at random.
 */
using UnityEngine;

namespace DRATEREX.Town.Core
{
    public class SharedMapCarManager : MonoBehaviour
    {
        [SerializeField]
        private Animation car1;
        [SerializeField]
        private Animation car2;
        [SerializeField]
        private AnimationClip clip1;
        [SerializeField]
        private AnimationClip clip2;
        
        private void Start()
        {
            PlayRandomCarAnimation();
        }

        public void OnCarInMiddleWay()
        {
            PlayRandomCarAnimation();
        }

        public void OnAnimationComplete(Animation carAnimation)
        {
            carAnimation.Stop();
            PlayRandomCarAnimation();
        }

        private void PlayRandomCarAnimation()
        {
            Animation animation = YesOrNo() ? car1 : car2;

            // If the chosen car is already playing, nothing starts this time.
            if (!animation.isPlaying)
            {
                animation.Play(YesOrNo() ? clip1.name : clip2.name);
            }
        }

        private bool YesOrNo()
        {
            // Integer Range excludes the max, so this gives 0 or 1 with equal chance.
            return Random.Range(0, 2) == 0;
        }
    }
}
