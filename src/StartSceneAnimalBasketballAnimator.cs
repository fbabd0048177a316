/*
 * Moves a ball transform through three DOTween animations: easing into a hand attach point, a
 * looping bounce, and a looping throw between two points. Each mode first kills the sequence held
 * in ballTween, so only one ball animation runs at a time, and OnDestroy kills what is left.
 * Initialize must run first, because every mode restores the scale captured there, which is
 * Vector3.zero until then.
 */
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimalBasketballAnimator : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private Transform playingStartPoint;
    [SerializeField]
    private Transform playingEndPoint;
    [SerializeField]
    private Transform throwingStartPoint;
    [SerializeField]
    private Transform throwingEndPoint;

    [SerializeField]
    private Transform handAttachPoint;
    [SerializeField]
    private Transform ball;

    private Vector3 initialScale;

    private Tween ballTween;

    public void Initialize()
    {
        initialScale = ball.transform.localScale;
    }

    private void OnDestroy()
    {
        TryKillBallTween();
    }

    private void TryKillBallTween()
    {
        if (ballTween != null)
        {
            ballTween.Kill();
        }
    }

    public void PutBallInHand()
    {
        TryKillBallTween();

        // Setting parent keeps the world pose, so the joined 0.2 s move and rotate tweens ease the
        // ball from where it was onto the attach point's origin instead of snapping.
        ball.parent = handAttachPoint;
        ball.localScale = initialScale;

        var sequence = DOTween.Sequence();
        var moveTween = ball.DOLocalMove(Vector3.zero, 0.2f)
            .SetEase(Ease.InOutSine);

        var rotateTween = ball.DOLocalRotate(Vector3.zero, 0.2f)
            .SetEase(Ease.InOutSine);

        sequence.Append(moveTween)
            .Join(rotateTween);

        ballTween = sequence;
    }

    public void AnimatePlaying()
    {
        TryKillBallTween();

        ball.parent = transform;
        ball.localPosition = playingStartPoint.localPosition;
        ball.localScale = initialScale;

        var sequence = DOTween.Sequence();

        var downTween = ball.DOLocalMove(playingEndPoint.localPosition, 0.1f)
            .SetEase(Ease.InCubic);

        var squashForward = ball.DOScale(new Vector3(1.1f, 0.8f, 1f), 0.1f)
            .SetEase(Ease.OutCubic);

        var scaleBack = ball.DOScale(Vector3.one, 0.1f)
            .SetEase(Ease.OutCubic);

        var upTween = ball.DOLocalMove(playingStartPoint.localPosition, 0.1f)
            .SetEase(Ease.OutCubic);

        // One cycle lasts 0.3 s: 0.1 s falling, the ground-hit sound as it lands, a 0.1 s squash,
        // then 0.1 s in which the scale release and the rise run together through Join;
        // SetLoops(-1) repeats this until killed.
        sequence.Append(downTween)
            .AppendCallback(() => StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Basketball_HitsTheGround"))
            .Append(squashForward)
            .Append(scaleBack)
            .Join(upTween)
            .SetLoops(-1);

        ballTween = sequence;
    }

    public void AnimateThrowing()
    {
        TryKillBallTween();

        ball.parent = transform;
        ball.localPosition = throwingStartPoint.localPosition;
        ball.localRotation = Quaternion.identity;
        ball.localScale = initialScale;

        var sequence = DOTween.Sequence();

        var comeTween = ball.DOLocalMove(throwingEndPoint.localPosition, 0.4f)
            .SetEase(Ease.OutCubic);

        var goTween = ball.DOLocalMove(throwingStartPoint.localPosition, 0.4f)
            .SetEase(Ease.InOutCubic);

        // One cycle is 0.8 s: 0.4 s out to throwingEndPoint, 0.4 s back, then the in-air sound
        // fires at the start point just before the loop restarts.
        sequence.Append(comeTween)
            .Append(goTween)
            .AppendCallback(() => StartSceneSoundHelper.Instance.SoundPlayer.Play("Splash_Basketball_InTheAir"))
            .SetLoops(-1);

        ballTween = sequence;
    }
}
