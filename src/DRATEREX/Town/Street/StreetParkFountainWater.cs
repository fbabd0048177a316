/*
 * Runs one fountain jet through the stopped, start, loop and end states. Only the animation for
 * the current state is shown, and a fountain sound plays from the start until the end. Play and
 * Stop are the entry points. PlayStartAnimationEnd and PlayEndAnimationEnd are not called here;
 * they move start to loop and end to stopped when the start and end animations finish. SetState
 * jumps directly to any of the states.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;
namespace DRATEREX.Town.Street
{
    public class StreetParkFountainWater : MonoBehaviour
    {
        public enum FountainWaterState
        {
            stopped,
            start,
            loop,
            end
        }


        /// <summary>
        /// StreetParkFountain reads this to decide whether a touch starts or ends the jet.
        /// </summary>
        public FountainWaterState waterState;


        [SerializeField]
        StreetSVGAnimator startAnimaton;

        [SerializeField]
        StreetSVGAnimator loopAnimation;

        [SerializeField]
        StreetSVGAnimator endAnimation;

        [SerializeField]
        private float delayTime;

        /// <summary>
        /// Handle of the fountain sound that is playing, or null when there is none. Start and loop
        /// check it so they never start a second sound, and end uses it to stop that exact sound.
        /// </summary>
        int? soundID;

        public void Play()
        {
            PlayStartAnimation();
        }
        public void Stop()
        {
            PlayEndAnimation();
        }

        public void SetState(FountainWaterState state)
        {
            switch(state)
            {
                // Hides all three animations without changing waterState or the sound.
                case FountainWaterState.stopped:
                    loopAnimation.gameObject.SetActive(false);
                    startAnimaton.gameObject.SetActive(false) ;
                    endAnimation.gameObject.SetActive(false);
                    break;
                case FountainWaterState.start:
                    PlayStartAnimation();
                    break;
                case FountainWaterState.loop:
                    PlayLoopAnimation();
                    break;
                case FountainWaterState.end:
                    PlayEndAnimation();
                    break;
            }
        }

        void PlayStartAnimation()
        {
            startAnimaton.Restart();
            startAnimaton.gameObject.SetActive(true);
            loopAnimation.gameObject.SetActive(false);
            endAnimation.gameObject.SetActive(false);
            waterState = FountainWaterState.start;
            // A start that follows an end, or a repeated start, begins a sound only if none is
            // held.
            if (soundID == null)
            {
                soundID = LocalSceneManager.Instance.SoundPlayer.Play("Fountain", transform);
            }
        }

        public void PlayStartAnimationEnd()
        {
            PlayLoopAnimation();
        }

        void PlayLoopAnimation()
        {
            loopAnimation.Restart();
            loopAnimation.gameObject.SetActive(true);
            startAnimaton.gameObject.SetActive(false);
            endAnimation.gameObject.SetActive(false);
            waterState = FountainWaterState.loop;
            if (soundID == null)
            {
                soundID = LocalSceneManager.Instance.SoundPlayer.Play("Fountain", transform);
            }
        }

        void PlayEndAnimation()
        {
            endAnimation.Restart();
            endAnimation.gameObject.SetActive(true);
            startAnimaton.gameObject.SetActive(false);
            loopAnimation.gameObject.SetActive(false);
            waterState = FountainWaterState.end;
            // The handle is cleared after stopping, so a second end call does not stop anything
            // again.
            if (soundID != null)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID.Value);
                soundID = null;
            }
        }

        public  void PlayEndAnimationEnd()
        {
            // Only after this does a touch start the jet again.
            waterState = FountainWaterState.stopped;
        }

    }

}
