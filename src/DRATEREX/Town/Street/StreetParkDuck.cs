/*
 * Animates one duck through idle bobbing, a rocking swim, an eating sequence and a jump, and
 * records which one is active in currentType. Initialize starts the bobbing and a
 * self-rescheduling eye blink. Swimming and jumping are requested from outside, and PlayEating
 * starts an eating sequence. That sequence steps through start, loop and end SVG animations by way
 * of the public *PlayedEnd methods, which nothing in this class calls. A jump pauses the swim and
 * idle tweens, shows the jump animation, drops the duck back down, and then reports completion
 * through the callback given to PlayJumping. PlayJumpSound is the hook that subclasses override to
 * add sound.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;
using UnityEngine.Events;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetParkDuck : MonoBehaviour
    {
        public delegate void JumpCallback ();

        public enum DuckType
        {
            none,
            idle,
            preSwiming,
            swiming,
            jumping,
            eating
        }

        [SerializeField]
        private Animation idleAnimation;
        [SerializeField]
        private GameObject normalSvg;
        [SerializeField]
        private StreetSVGAnimator startAnimation;
        [SerializeField]
        private StreetSVGAnimator loopAnimation;
        [SerializeField]
        private StreetSVGAnimator endAnimation;
        [SerializeField]
        private StreetSVGAnimator jumpAnimation;
        [SerializeField]
        private StreetSVGAnimator jumpEyeAnimation;
        [SerializeField]
        private StreetSVGAnimator normalEye;

        /// <summary>
        /// Seconds after the end animation before isEating clears and a new eating sequence may
        /// begin.
        /// </summary>
        [SerializeField]
        private float eatCoolDownTime;

        [SerializeField]
        private Transform duckSvgs;

        /// <summary>
        /// Bob height and speed; 0.15 / 0.15 gives 1 s for each half of the up-down cycle.
        /// </summary>
        private float upDownDistance = 0.15f;
        private float upDownSpeed = 0.15f;

        /// <summary>
        /// Rock angle in degrees and speed in degrees per second; 3 / 6 = 0.5 s to tilt from level
        /// to one side.
        /// </summary>
        private float rockDistance = 3;
        private float rockSpeed = 6;

        private DuckType currentType;

        private Tweener idleTween;
        private Tweener swimTween;

        private JumpCallback jumpCallback;

        /// <summary>
        /// Kept apart from currentType. The state goes back to idle when the end animation
        /// finishes, but isEating stays true until the cooldown ends. During that cooldown the duck
        /// can swim or jump but cannot start eating again.
        /// </summary>
        private bool isEating;
        
        public void Initialize()
        {
            // Nothing is started outside play mode.
            if( Application.isPlaying)
            {
            PlayIdleAnimation();
            // PlayNormalEyeBlink schedules itself again after every blink, so the blinks continue
            // until Jump cancels them; JumpingFinished starts them again.
            Invoke("PlayNormalEyeBlink",Random.Range(1f,3f));
            }
        }
        private void OnDestroy()
        {
            if (idleTween != null && idleTween.IsActive())
            {
                idleTween.Kill();
            }
            if (swimTween != null && swimTween.IsActive())
            {
                swimTween.Kill();
            }
            duckSvgs.DOKill(false);
        }

        public DuckType CurrentType
        {
            get { return currentType; }
        }

        /// <summary>
        /// Eating and jumping block state changes; the eating check relies on currentType, which
        /// PlayEating sets.
        /// </summary>
        public bool IsCanChangeState { 
            get
            {
                if (currentType == DuckType.eating ||
                    currentType == DuckType.jumping )
                {
                    return false;
                }
                return true;                
            }
        }

        public void PlayIdleAnimation()
        {
            // The tween is created only once and later calls do nothing, so after a jump the bob
            // is resumed by Restart in JumpingFinished.
            if (idleTween == null)
            {
                // A random start delay of up to 1 s keeps ducks that share a group from bobbing in
                // step.
                float delay = Random.Range(0, 1f); 
                float time = upDownDistance / upDownSpeed;
                duckSvgs.localPosition = Vector3.zero;
                idleTween = duckSvgs.DOLocalMoveY(upDownDistance, time).SetDelay(delay).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            }
        }        
        void PlayNormalEyeBlink()
        {
            normalEye.Restart();
            Invoke("PlayNormalEyeBlink", Random.Range(1f,3f));
        }

        public void PlaySwimAnimation()
        {
            // Ignored while eating or jumping. On the first call, with the duck level, it tilts to
            // +3 degrees over 0.5 s after a delay of up to 0.5 s. OnComplete then calls this
            // method again; z is now non-zero, so the else branch starts the endless rocking.
            if (IsCanChangeState==true && currentType!=DuckType.swiming)
            {
                swimTween.Kill();
                // An exact zero test works because StopSwimAnimatonFinished sets the angle exactly
                // to zero.
                if(duckSvgs.localEulerAngles.z==0)
                {
                    float delay = Random.Range(0,0.5f);
                    float time = rockDistance / rockSpeed;
                    swimTween = duckSvgs.DOLocalRotate(new Vector3(0, 0, rockDistance), time).SetDelay(delay).OnComplete(PlaySwimAnimation);
                    currentType = DuckType.preSwiming;
                }
                else
                {                    
                    // 3 / 6 * 2 = 1 s for each full swing from +3 to -3 degrees.
                    float time = rockDistance / rockSpeed*2;
                    // The duck is snapped to +3 degrees so the yoyo starts from one extreme.
                    duckSvgs.localEulerAngles = new Vector3(0,0,rockDistance);
                    swimTween = duckSvgs.DOLocalRotate(new Vector3(0, 0,-rockDistance ), time).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
                    currentType = DuckType.preSwiming;
                }
            }
           
        }
        public void StopSwimAnimation()
        {
            // Does nothing unless the swim tween is currently playing.
            if (swimTween != null&& swimTween.IsPlaying())
            {
                swimTween.Kill();            
                // Return time scales with the current tilt; localEulerAngles.z is 0..360, so it is
                // mapped to the signed angle first, making -3 (read as 357) take 3 / 6 = 0.5 s.
                float time = Mathf.Abs(Mathf.DeltaAngle(0f, duckSvgs.transform.localEulerAngles.z))/ rockSpeed;
                swimTween = duckSvgs.DOLocalRotate(Vector3.zero, time).OnComplete(StopSwimAnimatonFinished);
            }
        }
        /// <summary>
        /// Snapping exactly to zero lets the next PlaySwimAnimation take the level branch.
        /// </summary>
        private void StopSwimAnimatonFinished()
        {
            duckSvgs.localEulerAngles = Vector3.zero;
            currentType = DuckType.idle;
        }

        public void PlayEating()
        {
            // Blocks a second request until EatFinished clears the flag after the cooldown.
            if(isEating==true)
            {
                return;
            }
            isEating = true;
            // The eating state makes IsCanChangeState false, so swim and jump requests are ignored
            // until EndAnimationPlayedEnd.
            currentType = DuckType.eating;
            Invoke("PlayEatingAnimation",Random.Range(0f,1f));
        }

        public void PlayEatingAnimation()
        {
            // Stops the idle Animation component; EatFinished plays it again.
            idleAnimation.Stop();
            startAnimation.Restart();
            startAnimation.gameObject.SetActive(true);
            normalSvg.SetActive(false);
        }
        public void StartAnimationPlayedEnd()
        {
            loopAnimation.Restart();
            loopAnimation.gameObject.SetActive(true);
            startAnimation.gameObject.SetActive(false);
        }
        public void LoopAnimationPlayedEnd()
        {
            endAnimation.Restart();
            endAnimation.gameObject.SetActive(true);
            loopAnimation.gameObject.SetActive(false);
        }
        public void EndAnimationPlayedEnd()
        {
            normalSvg.SetActive(true);
            endAnimation.gameObject.SetActive(false);
            currentType = DuckType.idle;
            Invoke("EatFinished",eatCoolDownTime);
        }

        void EatFinished()
        {
            isEating = false;
            idleAnimation.Play();
        }

        public void PlayJumping(JumpCallback callback)
        {
            if(IsCanChangeState==false)
            {
                return;
            }
            // The state is set at once, so other callers see the jump before the delayed Jump runs
            // 0 to 0.3 s later.
            currentType = DuckType.jumping;
            jumpCallback = callback;
            Invoke("Jump", Random.Range(0f,0.3f));

        }

        void Jump()
        {
            CancelInvoke("PlayNormalEyeBlink");
            swimTween.Kill();
            idleTween.Pause();

            // Tilt and height are reset so the jump always rises from rest to local y 1 over 0.3
            // s.
            duckSvgs.localEulerAngles = Vector3.zero;
            duckSvgs.localPosition = Vector3.zero;
            duckSvgs.DOLocalMoveY(1, 0.3f);

            normalSvg.SetActive(false);
            jumpAnimation.gameObject.SetActive(true);            
            jumpAnimation.Restart();
            // The listener is added for each jump and removed in FlyingAnimationFinished, so it
            // fires once per jump.
            jumpAnimation.OnComplete.AddListener(FlyingAnimationFinished);

            jumpEyeAnimation.Restart();
            PlayJumpSound();
        }

        /// <summary>
        /// Empty in the base duck; StreetParkMotherDuck overrides it to play sounds.
        /// </summary>
        protected virtual void PlayJumpSound()
        {
            
        }

        private void FlyingAnimationFinished(StreetSVGAnimator animator)
        {
            animator.OnComplete.RemoveListener(FlyingAnimationFinished);
            normalSvg.SetActive(true);
            jumpAnimation.gameObject.SetActive(false);

            jumpEyeAnimation.Restart();
            // The duck drops back to y 0 over 0.5 s, and OutBack makes it overshoot slightly
            // before settling.
            duckSvgs.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack).OnComplete(JumpingFinished);
        }

        void JumpingFinished()
        {
            idleTween.Restart();
            // The callback runs before the state returns to idle; the group area counts these
            // calls to know when every duck has landed.
            jumpCallback();
            currentType = DuckType.idle;
            Invoke("PlayNormalEyeBlink", Random.Range(1f,3f));
        }





    }

}
