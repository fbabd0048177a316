/*
 * A frog that alternates blinking and looking around on two countdown timers, and plays a click
 * animation with a sound when tapped. Update counts both timers down each frame and fires the
 * matching animation once a timer reaches zero or below. Each animation shows only its own object
 * and hides the other two. A look-around or a click also resets the blink timer to 3.2 to 4.8 s.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetParkFrog : MonoBehaviour, IInitializeable
    {

        [SerializeField]
        StreetSVGAnimator click;

        [SerializeField]
        StreetSVGAnimator lookAround;

        [SerializeField]
        StreetSVGAnimator blink;


        float blinkCountdown;
        float lookAroundCountdown;

        public void Initialize()
        {
            click.gameObject.SetActive(false);
            lookAround.gameObject.SetActive(false);
            blink.gameObject.SetActive(false);
            // lookAroundCountdown starts at 0, so the first Update follows this blink with an
            // immediate look-around.
            DoBlink();
        }
        private void Update()
        {            
            if (lookAroundCountdown>0)
            {
                lookAroundCountdown -= Time.deltaTime;
            }
            else
            {
                DoLookAround();
            }
            if (blinkCountdown > 0)
            {
                blinkCountdown -= Time.deltaTime;
            }
            else
            {
                DoBlink();
            }
        }       

        void DoBlink()
        {
            click.gameObject.SetActive(false);
            lookAround.gameObject.SetActive(false);
            blink.gameObject.SetActive(true);
            blink.Play();
            ResetBlinkCountdown();
        }
        void DoLookAround()
        {
            click.gameObject.SetActive(false);
            lookAround.gameObject.SetActive(true);
            blink.gameObject.SetActive(false);
            lookAround.Play();           
            ResetLookAroundCountdown();
        }
        void DoClickAnimation()
        {
            // Taps while the click animation is still playing are ignored.
            if(click.isPlaying)
            {
                return;
            }
            click.gameObject.SetActive(true);
            lookAround.gameObject.SetActive(false);
            blink.gameObject.SetActive(false);
            click.Play();
            LocalSceneManager.Instance.SoundPlayer.Play("Frog", transform);

            // After a click, the next look-around comes 8 to 12 s later and the next blink 3.2 to
            // 4.8 s later.
            ResetLookAroundCountdown();
        }

        void ResetBlinkCountdown()
        {
            // 0.8 to 1.2 times 2 gives a blink every 1.6 to 2.4 s.
            blinkCountdown = Random.Range(0.8f,1.2f)*2f;
        }
        void ResetLookAroundCountdown()
        {
            // A look-around every 8 to 12 s; the blink timer is set to 3.2 to 4.8 s.
            lookAroundCountdown = Random.Range(0.8f, 1.2f) * 10;
            blinkCountdown = Random.Range(0.8f, 1.2f) * 4;
        }

        #region event

        public void PlayClickAnimation()
        {
            DoClickAnimation();
        }
        

        #endregion
    }
}
