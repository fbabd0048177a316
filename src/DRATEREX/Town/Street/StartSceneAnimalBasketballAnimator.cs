/*
 * Animates a basketball with DOTween in three modes: moving it into the hand, bouncing it on a
 * loop, and throwing it up and back on a loop. Only one tween is kept in ballTween. Each mode
 * first kills it, then re-parents the ball and resets its transform, so every animation starts
 * from a fixed state. Initialize must run first, since the modes restore the ball scale captured
 * there.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StartSceneAnimalBasketballAnimator : MonoBehaviour, IInitializeable
    {
        [SerializeField] private Transform playingStartPoint;
        [SerializeField] private Transform playingEndPoint;
        [SerializeField] private Transform throwingStartPoint;
        [SerializeField] private Transform throwingEndPoint;
        [SerializeField] private Transform handAttachPoint;
        [SerializeField] private Transform ball;

        private Vector3 initialScale;
        /// <summary>
        /// Holds whichever sequence is running so that the next mode or OnDestroy can kill it.
        /// Sequences looped with -1 never finish on their own.
        /// </summary>
        private Tween ballTween;

        public void Initialize()
        {
            this.initialScale = this.ball.transform.localScale;
        }

        private void OnDestroy()
        {
            this.TryKillBallTween();
        }

        private void TryKillBallTween()
        {
            if (this.ballTween != null)
            {
                this.ballTween.Kill();
            }
        }

        public void PutBallInHand()
        {
            this.TryKillBallTween();

            this.ball.parent = this.handAttachPoint;
            this.ball.localScale = this.initialScale;

            // Position and rotation both move to the hand's origin over 0.2 seconds. Join runs the
            // rotation at the same time as the appended move.
            Sequence catchBallSequence = DOTween.Sequence();

            Tweener catchBallTween =
                this.ball.DOLocalMove(Vector3.zero, 0.2f).SetEase(Ease.InOutSine);
            Tweener rotateBallTween = this.ball.DOLocalRotate(Vector3.zero, 0.2f)
                .SetEase(Ease.InOutSine);

            catchBallSequence.Append(catchBallTween);
            catchBallSequence.Join(rotateBallTween);

            this.ballTween = catchBallSequence;
        }

        public void AnimatePlaying()
        {
            this.TryKillBallTween();

            // Re-parenting back to this object undoes PutBallInHand, so a bounce can follow
            // holding.
            this.ball.parent = this.transform;
            this.ball.localPosition = this.playingStartPoint.localPosition;
            this.ball.localScale = this.initialScale;

            Sequence playingSequence = DOTween.Sequence();

            Tweener toBottomTween =
                this.ball.DOLocalMove(this.playingEndPoint.localPosition, 0.1f).SetEase(Ease.InCubic);
            Tweener squeezeTween = this.ball.DOScale(new Vector3(1.1f, 0.8f, 1), 0.1f)
                .SetEase(Ease.OutCubic);
            Tweener scaleTween = this.ball.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutCubic);
            Tweener toTopTween = this.ball
                .DOLocalMove(this.playingStartPoint.localPosition, 0.1f)
                .SetEase(Ease.OutCubic);

            // One loop lasts 0.3 seconds: 0.1 falling, the ground sound at contact, 0.1 squashing
            // to 1.1 by 0.8, then 0.1 scaling to Vector3.one while rising, since the rise is
            // joined to the scale. SetLoops(-1) repeats this until the tween is killed.
            playingSequence.Append(toBottomTween);
            playingSequence.AppendCallback(() =>
            {
                StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Basketball_HitsTheGround");
            });
            playingSequence.Append(squeezeTween);
            playingSequence.Append(scaleTween);
            playingSequence.Join(toTopTween);
            playingSequence.SetLoops(-1);

            this.ballTween = playingSequence;
        }

        public void AnimateThrowing()
        {
            this.TryKillBallTween();

            this.ball.parent = this.transform;
            this.ball.localPosition = this.throwingStartPoint.localPosition;
            this.ball.localRotation = Quaternion.identity;
            this.ball.localScale = this.initialScale;

            Sequence throwingSequence = DOTween.Sequence();
            Tweener throwBallTween = this.ball
                .DOLocalMove(this.throwingEndPoint.localPosition, 0.4f).SetEase(Ease.OutCubic);
            Tweener returnBallTween = this.ball
                .DOLocalMove(this.throwingStartPoint.localPosition, 0.4f).SetEase(Ease.InOutCubic);

            // Each 0.8 second loop moves out for 0.4 seconds and back for 0.4. The in-air sound
            // plays once the ball is back at the start point, just before the next loop begins.
            throwingSequence.Append(throwBallTween);
            throwingSequence.Append(returnBallTween);
            throwingSequence.AppendCallback(() =>
            {
                StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Basketball_InTheAir");
            });
            throwingSequence.SetLoops(-1);

            this.ballTween = throwingSequence;
        }
    }
}
