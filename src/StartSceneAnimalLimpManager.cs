/*
 * Poses and animates a character built from a head, a body, two hands and two legs with DOTween.
 * Initialize records each part's starting local rotation, and later tweens return to that neutral
 * pose or swing around it. Every public Animate method first kills and forgets all tweens in
 * limpTweeners, then starts its own and registers them there. Switching animations therefore never
 * leaves an older tween fighting a newer one, and OnDestroy kills whatever remains. SetSize only
 * sets head height and body scale, independent of the tweens.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class StartSceneAnimalLimpManager : MonoBehaviour, IInitializeable
{
    [SerializeField]
    private Transform head;
    [SerializeField]
    private Transform body;

    [SerializeField]
    private Transform handLeft;
    [SerializeField]
    private Transform handRight;

    [SerializeField]
    private Transform legLeft;
    [SerializeField]
    private Transform legRight;

    public bool IsChild
    {
        get { return isChild; }
    }
    /// <summary>
    /// Set only by SetSize; false until it is called.
    /// </summary>
    private bool isChild;

    /// <summary>
    /// Uniform scale factors SetSize applies to the body.
    /// </summary>
    private const float BodyScaleChild = 0.6f;
    private const float BodyScaleNormal = 0.85f;

    private const float HeadPosition = 2.95f;

    /// <summary>
    /// Starting local euler rotation of each part, keyed by its transform; filled by Initialize.
    /// </summary>
    private Dictionary<Transform, Vector3> limpRotationLookUp = new Dictionary<Transform, Vector3>();

    /// <summary>
    /// Every tween or sequence currently running on any part; emptied at the start of each
    /// animation.
    /// </summary>
    private List<Tween> limpTweeners = new List<Tween>();

    public void Initialize()
    {
        RegisterLimpsDefaultRotation();
    }

    private void RegisterLimpsDefaultRotation()
    {
        // Dictionary.Add throws ArgumentException for a key already present, so Initialize can run
        // only once and the six serialized fields must reference six different transforms.
        limpRotationLookUp.Add(head, head.localRotation.eulerAngles);
        limpRotationLookUp.Add(body, body.localRotation.eulerAngles);

        limpRotationLookUp.Add(handLeft, handLeft.localRotation.eulerAngles);
        limpRotationLookUp.Add(handRight, handRight.localRotation.eulerAngles);

        limpRotationLookUp.Add(legLeft, legLeft.localRotation.eulerAngles);
        limpRotationLookUp.Add(legRight, legRight.localRotation.eulerAngles);
    }

    public void SetSize(bool isChild)
    {
        this.isChild = isChild;

        // The head height is the same for both sizes; only the body scale differs, e.g. a child
        // gets (0.6, 0.6, 0.6).
        head.localPosition = Vector3.up * HeadPosition;
        body.localScale = !this.isChild ? Vector3.one * BodyScaleNormal : Vector3.one * BodyScaleChild;
    }

    private void OnDestroy()
    {
        TryKillLimpTweeners();
    }

    private void RegisterLimpTweener(Tween tween)
    {
        // Skipping a tween already listed keeps it from being killed twice.
        if (!limpTweeners.Contains(tween))
        {
            limpTweeners.Add(tween);
        }
    }

    private void TryKillLimpTweeners()
    {
        Tween tween = null;

        // Walking backwards lets RemoveAt drop the current entry without shifting the ones still
        // to visit; the list is empty afterwards.
        for (int i = limpTweeners.Count; i-- > 0; )
        {
            tween = limpTweeners[i];
            if (tween != null)
            {
                tween.Kill();
            }

            limpTweeners.RemoveAt(i);
        }
    }

    private Vector3 GetLimpDefaultRotation(Transform limp)
    {
        var rotation = Vector3.zero;
        // TryGetValue writes default(Vector3) on a miss, so a transform not registered by
        // Initialize gets a zero rotation, and before Initialize every part does.
        limpRotationLookUp.TryGetValue(limp, out rotation);

        return rotation;
    }

    /// <summary>
    /// Point of reference
    /// </summary>
    public void AnimateToDefaultPose()
    {
        // Tweens from wherever the parts are back to the recorded rotations, 0.2 s for head and
        // body and 0.15 s for hands and legs, while the body drops to local Y 0.
        TryKillLimpTweeners();

        TweenHeadDefaultRotation();
        TweenBodyDefaultRotation();
        TweenBodyDefaultPosition();

        TweenHandDefaultRotation(handLeft);
        TweenHandDefaultRotation(handRight);

        TweenLegDefaultRotation(legLeft);
        TweenLegDefaultRotation(legRight);
    }

    public void AnimateWalking()
    {
        TryKillLimpTweeners();

        // The head is not touched and keeps its current rotation. The body yoyos at 0.2 s per half
        // swing and the limbs at 0.15 s, so body and limbs drift in and out of phase.
        TweenBodyWalkingRotation();
        TweenBodyWalkingUpAndDown();

        TweenHandWalking(handLeft);
        TweenHandWalking(handRight);

        TweenLegWalking(legLeft);
        TweenLegWalking(legRight);
    }

    public void AnimateWaving(bool toLeft)
    {
        TryKillLimpTweeners();

        TweenBodyWavingRotation(toLeft);
        TweenHeadWavingRotation(toLeft);

        // toLeft waves the right hand and puts the left hand and left leg out to the side; false
        // mirrors this.
        var wavingHand = toLeft ? handRight : handLeft;
        TweenHandWavingRotation(wavingHand);

        var restingHand = toLeft ? handLeft : handRight;
        TweenHandOnSideRotation(restingHand);

        var restingLeg = toLeft ? legRight : legLeft;
        TweenLegDefaultRotation(restingLeg);

        var wavingLeg = toLeft ? legLeft : legRight;
        TweenLegOnSideRotation(wavingLeg);
    }

    public void AnimateWavingBothHands()
    {
        TryKillLimpTweeners();

        // Body lean matches AnimateWaving(false), but the head tilts only 2 degrees instead of 8,
        // and both hands wave at once.
        TweenBodyWavingRotation(false);
        TweenHeadWavingComboRotation(false);

        TweenHandComboWavingRotation(handRight);
        TweenHandComboWavingRotation(handLeft);

        TweenLegDefaultRotation(legLeft);
        TweenLegOnSideRotation(legRight);
    }

    public void AnimateJumping()
    {
        TryKillLimpTweeners();

        // Body, hand and leg cycles each last 0.7 s, so every part returns to the ground pose
        // together on each loop.
        TweenBodyJumpingPosition();

        TweenHandJumpingRotation(handLeft);
        TweenHandJumpingRotation(handRight);

        TweenLegJumpingRotation(legLeft);
        TweenLegJumpingRotation(legRight);
    }

    public void AnimatePlayingBasketballDown()
    {
        TryKillLimpTweeners();

        // Snaps every part into a fixed stance at once; afterwards only the right hand keeps
        // moving.
        RotateLimpsToBasketballPosition();
        TweenHandBasketballDownRotation();
    }

    public void AnimatePlayingBasketballUp()
    {
        TryKillLimpTweeners();

        // Only the right hand is reset and tweened; every other part keeps its current rotation,
        // such as the stance AnimatePlayingBasketballDown sets.
        TweenHandBasketballUpRotation();
    }

    private void TweenHeadDefaultRotation()
    {
        var tween = head.DOLocalRotate(GetLimpDefaultRotation(head), 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenBodyDefaultRotation()
    {
        var tween = body.DOLocalRotate(GetLimpDefaultRotation(body), 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }
    private void TweenBodyDefaultPosition()
    {
        var tween = body.DOLocalMoveY(0f, 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }
    private void TweenHandDefaultRotation(Transform hand)
    {
        var tween = hand.DOLocalRotate(GetLimpDefaultRotation(hand), 0.15f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenLegDefaultRotation(Transform leg)
    {
        var tween = leg.DOLocalRotate(GetLimpDefaultRotation(leg), 0.15f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenBodyWalkingRotation()
    {
        var defaultRotation = GetLimpDefaultRotation(body);
        var relativeRotation = new Vector3(0, 0, 2);

        // Snapping to default minus 2 degrees before tweening to default plus 2 makes the yoyo
        // sway symmetrically, e.g. a default z of 0 sways between -2 and 2.
        body.localRotation = Quaternion.Euler(defaultRotation - relativeRotation);

        var tween = body.DOLocalRotate(defaultRotation + relativeRotation, 0.2f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenBodyWalkingUpAndDown()
    {
        // Resetting to the local origin first makes the yoyo bob between Y 0 and 0.1, and clears
        // any X or Z offset.
        body.localPosition = Vector3.zero;

        var tween = body.DOLocalMoveY(0.1f, 0.2f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenHandWalking(Transform hand)
    {
        bool isLeft = hand == handLeft;
        // The sides swing in opposite directions: a left hand at default z 0 swings to 15, a right
        // one at 0 swings to -15. Unlike the body, the swing runs from the default to the default
        // plus the offset, not around it.
        var relativeRotation = isLeft ? new Vector3(0, 0, 15) : new Vector3(0, 0, -15);

        var defaultRotation = GetLimpDefaultRotation(hand);

        hand.localRotation = Quaternion.Euler(defaultRotation);
        var tween = hand.DOLocalRotate(defaultRotation + relativeRotation, 0.15f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenLegWalking(Transform leg)
    {
        bool isLeft = leg == legLeft;
        // Same scheme as TweenHandWalking with 20-degree swings.
        var relativeRotation = isLeft ? new Vector3(0, 0, 20) : new Vector3(0, 0, -20);

        var defaultRotation = GetLimpDefaultRotation(leg);

        leg.localRotation = Quaternion.Euler(defaultRotation);
        var tween = leg.DOLocalRotate(defaultRotation + relativeRotation, 0.15f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenBodyWavingRotation(bool toLeft)
    {
        // These angles are absolute, not offsets from the recorded default rotation.
        var tween = body.DOLocalRotate(new Vector3(0, 0, toLeft ? -10 : 10), 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenHeadWavingRotation(bool toLeft)
    {
        var tween = head.DOLocalRotate(new Vector3(0, 0, toLeft ? -8 : 8), 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenHeadWavingComboRotation(bool toLeft)
    {
        var tween = head.DOLocalRotate(new Vector3(0, 0, toLeft ? -2 : 2), 0.2f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenHandWavingRotation(Transform hand)
    {
        bool isLeft = hand == handLeft;
        // Right-hand angles mirror the left ones across 180 degrees: left swings 0 to 30, right
        // 180 to 150, 0.2 s each way.
        hand.localRotation = Quaternion.Euler(isLeft ? Vector3.zero : Vector3.forward * 180);

        var tween = hand.DOLocalRotate(new Vector3(0, 0, isLeft ? 30 : 150), 0.2f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenHandComboWavingRotation(Transform hand)
    {
        bool isLeft = hand == handLeft;
        // Unlike the single wave, the sides are not exact mirrors: left swings 0 to 20, right 190
        // to 170, 0.3 s each way.
        hand.localRotation = Quaternion.Euler(isLeft ? Vector3.zero : Vector3.forward * 190);

        var tween = hand.DOLocalRotate(new Vector3(0, 0, isLeft ? 20 : 170), 0.3f)
            .SetEase(Ease.InOutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenHandOnSideRotation(Transform hand)
    {
        bool isLeft = hand == handLeft;

        // Fixed resting angles mirrored across 180 degrees: left 332 (that is, -28), right 208.
        var tween = hand.DOLocalRotate(new Vector3(0, 0, isLeft ? 332 : 208), 0.15f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenLegOnSideRotation(Transform leg)
    {
        bool isLeft = leg == legLeft;

        // Left 305, right 235, again mirrored across 180 degrees.
        var tween = leg.DOLocalRotate(new Vector3(0, 0, isLeft ? 305 : 235), 0.15f)
            .SetEase(Ease.InOutSine);

        RegisterLimpTweener(tween);
    }

    private void TweenBodyJumpingPosition()
    {
        var sequence = DOTween.Sequence();

        // Resetting rotation and position makes each loop start from the default pose at ground
        // level.
        body.localRotation = Quaternion.Euler(GetLimpDefaultRotation(body));
        body.localPosition = Vector3.zero;

        var upTween = body.DOLocalMoveY(2, 0.35f)
            .SetEase(Ease.InOutSine);

        var downTween = body.DOLocalMoveY(0, 0.35f)
            .SetEase(Ease.InSine);

        // 0.35 s up to Y 2 plus 0.35 s down gives a 0.7 s cycle; InSine on the way down makes the
        // fall speed up toward the ground.
        sequence.Append(upTween)
            .Append(downTween)
            .SetLoops(-1);

        RegisterLimpTweener(sequence);
    }

    private void TweenHandJumpingRotation(Transform hand)
    {
        bool isLeft = hand == handLeft;
        var sequence = DOTween.Sequence();

        hand.localRotation = Quaternion.Euler(GetLimpDefaultRotation(hand));

        // Raises left to 20 and right to 160 (mirrored across 180) and returns to the recorded
        // default, 0.35 s each way, matching the body's 0.7 s cycle.
        var upTween = hand.DOLocalRotate(new Vector3(0, 0, isLeft ? 20 : 160), 0.35f)
            .SetEase(Ease.InOutSine);

        var downTween = hand.DOLocalRotate(GetLimpDefaultRotation(hand), 0.35f)
            .SetEase(Ease.InOutSine);

        sequence.Append(upTween)
            .Append(downTween)
            .SetLoops(-1);

        RegisterLimpTweener(sequence);
    }

    private void TweenLegJumpingRotation(Transform leg)
    {
        bool isLeft = leg == legLeft;
        var sequence = DOTween.Sequence();

        leg.localRotation = Quaternion.Euler(GetLimpDefaultRotation(leg));

        var upTween = leg.DOLocalRotate(new Vector3(0, 0, isLeft ? 290 : 250), 0.25f)
            .SetEase(Ease.OutSine);

        var downTween = leg.DOLocalRotate(GetLimpDefaultRotation(leg), 0.25f)
            .SetEase(Ease.InSine);

        // 0.25 s out, 0.2 s held, 0.25 s back totals 0.7 s, the same as the body jump, so the legs
        // stay in step with it.
        sequence.Append(upTween)
            .AppendInterval(0.2f)
            .Append(downTween)
            .SetLoops(-1);

        RegisterLimpTweener(sequence);
    }

    private void RotateLimpsToBasketballPosition()
    {
        // Plain assignments with no tweens, so this stance appears instantly.
        head.localRotation = Quaternion.Euler(new Vector3(0, 0, 8));
        body.localRotation = Quaternion.Euler(new Vector3(0, 0, 6));

        handLeft.localRotation = Quaternion.Euler(new Vector3(0, 0, 328));
        handRight.localRotation = Quaternion.Euler(new Vector3(0, 0, 190));

        legLeft.localRotation = Quaternion.Euler(new Vector3(0, 0, 285));
        legRight.localRotation = Quaternion.Euler(new Vector3(0, 0, 264));
    }

    private void TweenHandBasketballDownRotation()
    {
        handRight.localRotation = Quaternion.Euler(new Vector3(0, 0, 190));

        // Yoyos between 190 and 220 degrees, 0.15 s each way.
        var tween = handRight.DOLocalRotate(new Vector3(0, 0, 220), 0.15f)
            .SetEase(Ease.OutSine)
            .SetLoops(-1, LoopType.Yoyo);

        RegisterLimpTweener(tween);
    }

    private void TweenHandBasketballUpRotation()
    {
        var sequence = DOTween.Sequence();

        // A cycle is 0.15 s up to 170, 0.15 s to 195, a 0.4 s hold and 0.1 s back to 210, 0.8 s in
        // all; ending on the start angle lets Restart loop without a visible jump.
        handRight.localRotation = Quaternion.Euler(new Vector3(0, 0, 210));

        var upTween = handRight.DOLocalRotate(new Vector3(0, 0, 170), 0.15f)
            .SetEase(Ease.OutSine);

        var halfDownTween = handRight.DOLocalRotate(new Vector3(0, 0, 195), 0.15f)
            .SetEase(Ease.OutSine);

        var downTween = handRight.DOLocalRotate(new Vector3(0, 0, 210), 0.1f)
            .SetEase(Ease.OutSine);

        sequence.Append(upTween)
            .Append(halfDownTween)
            .AppendInterval(0.4f)
            .Append(downTween)
            .SetLoops(-1, LoopType.Restart);

        RegisterLimpTweener(sequence);
    }
}
