/*
 * An attach area that moves a group of ducks around a box region and passes input on to them.
 * After Initialize, it keeps tweening its own transform to random points inside the boundaries
 * collider, waiting 2 to 3 s before each leg. Starting a leg sets every duck rocking and flips the
 * group to face the way it is moving. Choosing the next leg first stops the rocking. An item
 * hovering over the area makes every duck eat. A click makes all ducks jump while the group
 * movement is paused, and movement resumes after every duck has reported back.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Town.Core;
using DG.Tweening;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
    public class StreetParkDuckGroupArea : ActionAreaAttach
    {
        [SerializeField]
        List<StreetParkDuck> duckList;

        [SerializeField]
        BoxCollider2D boundaries;

        [SerializeField]
        float swimSpeed = 1;

        Vector2 targetPos;
        Tweener swimTween;

        bool initialized = false;

        public override void Initialize()
        {
            // The base call runs every time, while the flag makes sure the ducks and the swim loop
            // start only once.
            base.Initialize();            
            if(Application.isPlaying==true && initialized==false)
            {
                initialized = true;
                foreach (var duck in duckList)
                {
                    duck.Initialize();
                }
                SwimToRandomPosition();
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (swimTween!=null&&swimTween.IsActive())
            {
                swimTween.Kill();
            }
        }

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);
            foreach (var duck in duckList)
            {
                duck.PlayEating();
            }
        }

        public void OnClick()
        {
            foreach (var duck in duckList)
            {
                // The whole click is ignored if any duck is eating or jumping, so either all ducks
                // jump together or none do.
                if(duck.IsCanChangeState==false)
                {
                    return;
                }
            }
            swimTween.Pause();
            JumpCount = 0;
            foreach (var duck in duckList)
            {
                duck.PlayJumping(JumpingFinished);
            }
        }

        /// <summary>
        /// Counts finished jumps. With 3 ducks, the third callback makes the count 3, which equals
        /// duckList.Count and resumes the swim.
        /// </summary>
        int JumpCount;
        void JumpingFinished()
        {
            JumpCount++;
            if (JumpCount>=duckList.Count)
            {
                swimTween.Play();
            }
        }


        void SwimToRandomPosition()
        {
            StopSwimAnimation();
            GetNewTargetPos();
            // Time is distance divided by speed scaled by 0.9 to 1.1. For example, 4 units at
            // speed 1 with a factor of 1.0 takes 4 s.
            float time = Vector2.Distance(transform.position, targetPos) / (swimSpeed * Random.Range(0.9f,1.1f));
            float delay = Random.Range(2f, 3f);
            // OnComplete calls this method again, so the swimming never stops. OnPlay fires when
            // the tween starts playing and also when it resumes after a click pause, which
            // restarts the rocking and reapplies the facing.
            swimTween = transform.DOMove( targetPos, time).SetDelay(delay).SetEase(Ease.InOutQuad).OnComplete(SwimToRandomPosition).OnPlay(OnSwimmingTweenStart);
        }

        void OnSwimmingTweenStart()
        {
            PlaySwimAnimation();
            UpdateDucksOrientation();
        }

        void UpdateDucksOrientation()
        {
            // Scale x is 1 when the target lies to the left and -1 when it lies to the right or
            // straight ahead.
            if (transform.position.x > targetPos.x)
            {
                transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        void GetNewTargetPos()
        {
            // World-space bounds are used so the target matches the world position that DOMove
            // moves to.
            Vector2 minPos = (Vector2)boundaries.bounds.min;
            Vector2 maxPos = boundaries.bounds.max;
            targetPos = new Vector2(Random.Range(minPos.x, maxPos.x), Random.Range(minPos.y, maxPos.y));
        }
        void PlaySwimAnimation()
        {
            foreach (var duck in duckList)
            {
                duck.PlaySwimAnimation();
            }
        }
        void StopSwimAnimation()
        {
            foreach (var duck in duckList)
            {
                duck.StopSwimAnimation();
            }
        }



    }

}
