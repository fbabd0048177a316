/*
 * Drives the limb poses of a start-scene animal with DOTween. Initialize records the local Euler
 * rotation of each of the six limb transforms as that limb's default pose. SetSize places the head
 * and scales the body. Each public Animate method first kills every tween in limpTweeners, then
 * starts new tweens and adds each one to that list, so only one animation's tweens run at a time.
 * OnDestroy kills the list the same way. Many of these tweens loop with -1, so they run until the
 * next Animate call or destruction. Call Initialize before any animation that reads default
 * rotations, or those rotations come back as zero.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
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

        /// <summary>
        /// Uniform body scales for child and non-child animals, and the local Y given to the head
        /// for both sizes.
        /// </summary>
        private const float BodyScaleChild = 0.6f;
        private const float BodyScaleNormal = 0.85f;
        private const float HeadPosition = 2.95f;

        /// <summary>
        /// Default local Euler angles keyed by limb transform, filled once by Initialize and read
        /// through GetLimpDefaultRotation.
        /// </summary>
        private Dictionary<Transform, Vector3> limpRotationLookUp = new Dictionary<Transform, Vector3>();
        /// <summary>
        /// Every tween or sequence started by the current animation, kept so the next animation or
        /// OnDestroy can kill them together.
        /// </summary>
        private List<Tween> limpTweeners = new List<Tween>();
        private bool isChild;

        #region propeties
        public bool IsChild
        {
            get
            {
                return isChild;
            }
        }
        #endregion

        #region init
        public void Initialize()
        {
            RegisterLimpsDefaultRotation();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a key that is already present. Calling
        /// Initialize a second time, or assigning one transform to two limb fields, therefore
        /// throws. Unity reports eulerAngles in the 0 to 360 range.
        /// </summary>
        private void RegisterLimpsDefaultRotation()
        {
            limpRotationLookUp.Add(head, head.localRotation.eulerAngles);
            limpRotationLookUp.Add(body, body.localRotation.eulerAngles);
            limpRotationLookUp.Add(handLeft, handLeft.localRotation.eulerAngles);
            limpRotationLookUp.Add(handRight, handRight.localRotation.eulerAngles);
            limpRotationLookUp.Add(legLeft, legLeft.localRotation.eulerAngles);
            limpRotationLookUp.Add(legRight, legRight.localRotation.eulerAngles);
        }
        #endregion

        #region set props
        /// <summary>
        /// The head is always moved to (0, 2.95, 0), whatever the size. Only the body scale depends
        /// on the flag: 0.85 for a non-child and 0.6 for a child.
        /// </summary>
        public void SetSize(bool isChild)
        {
            this.isChild = isChild;

            head.localPosition = Vector3.up * HeadPosition;
            body.localScale = (this.isChild == false) ? Vector3.one * BodyScaleNormal : Vector3.one * BodyScaleChild;
        }
        #endregion

        #region animation management
        private void OnDestroy()
        {
            TryKillLimpTweeners();
        }

        /// <summary>
        /// The Contains check stops one tween from being listed twice.
        /// </summary>
        private void RegisterLimpTweener(Tween tween)
        {
            if (limpTweeners.Contains(tween) == false)
            {
                limpTweeners.Add(tween);
            }
        }

        /// <summary>
        /// Walking the list backwards lets RemoveAt(i) run without shifting entries that are still
        /// to be visited. Null entries are removed without a Kill call, and the list is empty when
        /// the loop ends.
        /// </summary>
        private void TryKillLimpTweeners()
        {
            Tween tweener = null;
            for (int i = (limpTweeners.Count - 1); i >= 0; i--)
            {
                tweener = limpTweeners[i];
                if (tweener != null)
                {
                    tweener.Kill();
                }

                limpTweeners.RemoveAt(i);
            }
        }
        #endregion

        #region getters
        /// <summary>
        /// TryGetValue leaves the out value at its default on a miss, so a limb that was never
        /// registered yields Vector3.zero.
        /// </summary>
        private Vector3 GetLimpDefaultRotation(Transform limp)
        {
            Vector3 rotation = Vector3.zero;
            limpRotationLookUp.TryGetValue(limp, out rotation);
            return rotation;
        }
        #endregion

        #region animation launch methods
        /// <summary>
        /// Tweens every limb back to its recorded rotation and moves the body back to Y 0 over 0.15
        /// to 0.2 seconds. None of these tweens loop, so the motion settles and stops.
        /// </summary>
        public void AnimateToDefaultPose()
        {
            TryKillLimpTweeners();

            TweenHeadDefaultRotation();
            TweenBodyDefaultRotation();
            TweenBodyDefaultPosition();
            TweenHandDefaultRotation(handLeft);
            TweenHandDefaultRotation(handRight);
            TweenLegDefaultRotation(legLeft);
            TweenLegDefaultRotation(legRight);
        }

        /// <summary>
        /// Every tween here yoyos forever: the body rocks and bobs while the hands and legs swing.
        /// </summary>
        public void AnimateWalking()
        {
            TryKillLimpTweeners();

            TweenBodyWalkingRotation();
            TweenBodyWalkingUpAndDown();
            TweenHandWalking(handLeft);
            TweenHandWalking(handRight);
            TweenLegWalking(legLeft);
            TweenLegWalking(legRight);
        }

        /// <summary>
        /// When toLeft is false, the left hand waves, the right hand rests at the side, the left
        /// leg returns to default and the right leg moves to the side, with body and head tilted to
        /// +10 and +8. When toLeft is true, every choice is mirrored and the tilts become -10 and
        /// -8.
        /// </summary>
        public void AnimateWaving(bool toLeft)
        {
            TryKillLimpTweeners();

            TweenBodyWavingRotation(toLeft);
            TweenHeadWavingRotation(toLeft);
            TweenHandWavingRotation((toLeft == false) ? handLeft : handRight);
            TweenHandOnSideRotation((toLeft == false) ? handRight : handLeft);
            TweenLegDefaultRotation((toLeft == false) ? legLeft : legRight);
            TweenLegOnSideRotation((toLeft == false) ? legRight : legLeft);
        }

        /// <summary>
        /// Uses the same body tilt as AnimateWaving(false) but a smaller head tilt of 2. Both hands
        /// run the combo wave, and the right leg moves to the side.
        /// </summary>
        public void AnimateWavingBothHands()
        {
            TryKillLimpTweeners();

            TweenBodyWavingRotation(false);
            TweenHeadWavingComboRotation(false);
            TweenHandComboWavingRotation(handRight);
            TweenHandComboWavingRotation(handLeft);
            TweenLegDefaultRotation(legLeft);
            TweenLegOnSideRotation(legRight);
        }

        /// <summary>
        /// Body position and limb rotations run as looping sequences with equal 0.7 second cycles,
        /// so the limbs stay in step with the jump.
        /// </summary>
        public void AnimateJumping()
        {
            TryKillLimpTweeners();

            TweenBodyJumpingPosition();
            TweenHandJumpingRotation(handLeft);
            TweenHandJumpingRotation(handRight);
            TweenLegJumpingRotation(legLeft);
            TweenLegJumpingRotation(legRight);
        }

        /// <summary>
        /// Snaps all six limbs to the fixed basketball pose at once, then loops only the right
        /// hand.
        /// </summary>
        public void AnimatePlayingBasketballDown()
        {
            TryKillLimpTweeners();

            RotateLimpsToBasketballPosition();
            TweenHandBasketballDownRotation();
        }

        /// <summary>
        /// Only the right hand is tweened. The other limbs keep whatever rotation the previous
        /// animation left them at, for example the pose set by AnimatePlayingBasketballDown.
        /// </summary>
        public void AnimatePlayingBasketballUp()
        {
            TryKillLimpTweeners();

            TweenHandBasketballUpRotation();
        }
        #endregion

        #region tween methods
        /// <summary>
        /// DOLocalRotate aims for the absolute angles stored by Initialize, so the head returns to
        /// its default pose from any tilt.
        /// </summary>
        private void TweenHeadDefaultRotation()
        {
            Tweener tweener = head.DOLocalRotate(GetLimpDefaultRotation(head), 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        private void TweenBodyDefaultRotation()
        {
            Tweener tweener = body.DOLocalRotate(GetLimpDefaultRotation(body), 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Returns body Y to 0, undoing the walking bob or the jump height.
        /// </summary>
        private void TweenBodyDefaultPosition()
        {
            Tweener tweener = body.DOLocalMoveY(0f, 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        private void TweenHandDefaultRotation(Transform hand)
        {
            Tweener tweener = hand.DOLocalRotate(GetLimpDefaultRotation(hand), 0.15f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        private void TweenLegDefaultRotation(Transform leg)
        {
            Tweener tweener = leg.DOLocalRotate(GetLimpDefaultRotation(leg), 0.15f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Snaps the body to default minus 2 degrees on z, then yoyos to default plus 2 every 0.2
        /// seconds. With a default z of 0, the body rocks -2, 2, -2, centred on its default.
        /// </summary>
        private void TweenBodyWalkingRotation()
        {
            Vector3 startRotation = GetLimpDefaultRotation(body);
            Vector3 diff = new Vector3(0f, 0f, 2f);

            body.localRotation = Quaternion.Euler(startRotation - diff);
            Tweener tweener = body.DOLocalRotate(startRotation + diff, 0.2f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Snapping to the local origin also resets X and Z. The body then bobs between Y 0 and 0.1
        /// every 0.2 seconds.
        /// </summary>
        private void TweenBodyWalkingUpAndDown()
        {
            body.localPosition = Vector3.zero;
            Tweener tweener = body.DOLocalMoveY(0.1f, 0.2f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Each hand yoyos from its default to its default plus 15 degrees on z for the left hand,
        /// or minus 15 for the right, so the two hands swing to opposite sides. A left hand at
        /// default z 10 swings between 10 and 25.
        /// </summary>
        private void TweenHandWalking(Transform hand)
        {
            bool isLeftHand = (hand == handLeft);
            Vector3 targetRotation = (isLeftHand == false) ? new Vector3(0f, 0f, -15f) : new Vector3(0f, 0f, 15f);
            Vector3 startRotation = GetLimpDefaultRotation(hand);

            hand.localRotation = Quaternion.Euler(startRotation);
            Tweener tweener = hand.DOLocalRotate(startRotation + targetRotation, 0.15f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Works the same way as TweenHandWalking, but with ±20 degrees for the legs.
        /// </summary>
        private void TweenLegWalking(Transform leg)
        {
            bool isLeftLeg = (leg == legLeft);
            Vector3 targetRotation = (isLeftLeg == false) ? new Vector3(0f, 0f, -20f) : new Vector3(0f, 0f, 20f);
            Vector3 startRotation = GetLimpDefaultRotation(leg);

            leg.localRotation = Quaternion.Euler(startRotation);
            Tweener tweener = leg.DOLocalRotate(startRotation + targetRotation, 0.15f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// The target is an absolute angle, not an offset from the default, so x and y also go to
        /// 0.
        /// </summary>
        private void TweenBodyWavingRotation(bool toLeft)
        {
            Tweener tweener = body.DOLocalRotate(new Vector3(0f, 0f, (toLeft == false) ? 10f : -10f), 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        private void TweenHeadWavingRotation(bool toLeft)
        {
            Tweener tweener = head.DOLocalRotate(new Vector3(0f, 0f, (toLeft == false) ? 8f : -8f), 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        private void TweenHeadWavingComboRotation(bool toLeft)
        {
            Tweener tweener = head.DOLocalRotate(new Vector3(0f, 0f, (toLeft == false) ? 2f : -2f), 0.2f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// The right hand snaps to 180 and yoyos to 150; the left hand snaps to 0 and yoyos to 30.
        /// Either way the hand swings through 30 degrees every 0.2 seconds.
        /// </summary>
        private void TweenHandWavingRotation(Transform hand)
        {
            bool isLeftHand = (hand == handLeft);
            hand.localRotation = Quaternion.Euler((isLeftHand == false) ? new Vector3(0f, 0f, 180f) : Vector3.zero);
            Tweener tweener = hand.DOLocalRotate(new Vector3(0f, 0f, (isLeftHand == false) ? 150f : 30f), 0.2f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// The right hand moves between 190 and 170 and the left between 0 and 20, with 0.3 second
        /// half-cycles.
        /// </summary>
        private void TweenHandComboWavingRotation(Transform hand)
        {
            bool isLeftHand = (hand == handLeft);
            hand.localRotation = Quaternion.Euler((isLeftHand == false) ? new Vector3(0f, 0f, 190f) : Vector3.zero);
            Tweener tweener = hand.DOLocalRotate(new Vector3(0f, 0f, (isLeftHand == false) ? 170f : 20f), 0.3f);
            tweener.SetEase(Ease.InOutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Fixed resting angles: 208 for the right hand and 332 for the left.
        /// </summary>
        private void TweenHandOnSideRotation(Transform hand)
        {
            bool isLeftHand = (hand == handLeft);
            Tweener tweener = hand.DOLocalRotate(new Vector3(0f, 0f, (isLeftHand == false) ? 208f : 332f), 0.15f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Fixed side angles: 235 for the right leg and 305 for the left.
        /// </summary>
        private void TweenLegOnSideRotation(Transform leg)
        {
            bool isLeftLeg = (leg == legLeft);
            Tweener tweener = leg.DOLocalRotate(new Vector3(0f, 0f, (isLeftLeg == false) ? 235f : 305f), 0.15f);
            tweener.SetEase(Ease.InOutSine);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// Resets rotation and position, then rises to Y 2 in 0.35 seconds and falls back to 0 in
        /// 0.35 seconds. SetLoops(-1) restarts the sequence every 0.7 seconds. Only the sequence is
        /// registered, and killing it also stops the tweens nested inside it.
        /// </summary>
        private void TweenBodyJumpingPosition()
        {
            Sequence sequence = DOTween.Sequence();

            body.localRotation = Quaternion.Euler(GetLimpDefaultRotation(body));
            body.localPosition = Vector3.zero;

            Tweener tweener = body.DOLocalMoveY(2f, 0.35f);
            tweener.SetEase(Ease.InOutSine);

            Tweener tweener01 = body.DOLocalMoveY(0f, 0.35f);
            tweener01.SetEase(Ease.InSine);

            sequence.Append(tweener);
            sequence.Append(tweener01);
            sequence.SetLoops(-1);

            RegisterLimpTweener(sequence);
        }

        /// <summary>
        /// Raises the hand to 160 (right) or 20 (left), then returns it to default, 0.35 seconds
        /// each. That matches the body's 0.7 second rise and fall.
        /// </summary>
        private void TweenHandJumpingRotation(Transform hand)
        {
            bool isLeftHand = (hand == handLeft);
            Sequence sequence = DOTween.Sequence();

            hand.localRotation = Quaternion.Euler(GetLimpDefaultRotation(hand));

            Tweener tweener = hand.DOLocalRotate(new Vector3(0f, 0f, (isLeftHand == false) ? 160f : 20f), 0.35f);
            tweener.SetEase(Ease.InOutSine);

            Tweener tweener01 = hand.DOLocalRotate(GetLimpDefaultRotation(hand), 0.35f);
            tweener01.SetEase(Ease.InOutSine);

            sequence.Append(tweener);
            sequence.Append(tweener01);
            sequence.SetLoops(-1);

            RegisterLimpTweener(sequence);
        }

        /// <summary>
        /// The leg moves out for 0.25 seconds, pauses 0.2 seconds and returns in 0.25 seconds, a
        /// 0.7 second cycle that matches the body jump.
        /// </summary>
        private void TweenLegJumpingRotation(Transform leg)
        {
            bool isLeftLeg = (leg == legLeft);
            Sequence sequence = DOTween.Sequence();

            leg.localRotation = Quaternion.Euler(GetLimpDefaultRotation(leg));

            Tweener tweener = leg.DOLocalRotate(new Vector3(0f, 0f, (isLeftLeg == false) ? 250f : 290f), 0.25f);
            tweener.SetEase(Ease.OutSine);

            Tweener tweener01 = leg.DOLocalRotate(GetLimpDefaultRotation(leg), 0.25f);
            tweener01.SetEase(Ease.InSine);

            sequence.Append(tweener);
            sequence.AppendInterval(0.2f);
            sequence.Append(tweener01);
            sequence.SetLoops(-1);

            RegisterLimpTweener(sequence);
        }

        /// <summary>
        /// Sets absolute angles instantly with no tween. The right hand's 190 matches the start of
        /// the dribble loop.
        /// </summary>
        private void RotateLimpsToBasketballPosition()
        {
            head.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 8f));
            body.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 6f));
            handLeft.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 328f));
            handRight.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 190f));
            legLeft.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 285f));
            legRight.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 264f));
        }

        /// <summary>
        /// The snap to 190 repeats the pose angle, so the yoyo to 220 starts without a jump.
        /// </summary>
        private void TweenHandBasketballDownRotation()
        {
            handRight.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 190f));
            Tweener tweener = handRight.DOLocalRotate(new Vector3(0f, 0f, 220f), 0.15f);
            tweener.SetEase(Ease.OutSine);
            tweener.SetLoops(-1, LoopType.Yoyo);

            RegisterLimpTweener(tweener);
        }

        /// <summary>
        /// One cycle runs 210 to 170 in 0.15 seconds, then to 195 in 0.15, holds 0.4, and returns
        /// to 210 in 0.1, a 0.8 second total. Because the cycle ends at 210, where it started, each
        /// Restart loop continues smoothly.
        /// </summary>
        private void TweenHandBasketballUpRotation()
        {
            Sequence sequence = DOTween.Sequence();

            handRight.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 210f));
            Tweener tweener = handRight.DOLocalRotate(new Vector3(0f, 0f, 170f), 0.15f).SetEase(Ease.OutSine);
            Tweener tweener01 = handRight.DOLocalRotate(new Vector3(0f, 0f, 195f), 0.15f).SetEase(Ease.OutSine);
            Tweener tweener02 = handRight.DOLocalRotate(new Vector3(0f, 0f, 210f), 0.1f).SetEase(Ease.OutSine);

            sequence.Append(tweener);
            sequence.Append(tweener01);
            sequence.AppendInterval(0.4f);
            sequence.Append(tweener02);
            sequence.SetLoops(-1, LoopType.Restart);

            RegisterLimpTweener(sequence);
        }
        #endregion
    }
}
