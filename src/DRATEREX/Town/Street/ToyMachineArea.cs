/*
 * Runs a toy vending machine. Items dropped in are placed at the posionPoints slots, with slot i
 * holding held item i, and DropCandy dispenses the first held item. Dispensing rotates the item
 * upright and moves it to exitStartPoint, then drops it vertically to exitPoint along dropCurve
 * while the machine shakes and a particle plays near the end. When the sequence completes, the
 * item is reactivated, released from this area and handed to targetActionArea if that area accepts
 * it. isTweening blocks a second drop until the first one finishes.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class ToyMachineArea : ActionAreaAttach
    {
        /// <summary>
        /// duration1 covers the upright rotation and the move to the exit start; duration2 covers
        /// the fall.
        /// </summary>
        [SerializeField]
        private float duration1 = 0.5f, duration2 = 1f;

        [SerializeField]
        private SoundPlayerHelper soundPlayerHelper;
        [SerializeField]
        private SimpleParticlePlayer simpleParticlePlayer;

        [SerializeField]
        private ActionAreaAttach targetActionArea;

        [SerializeField]
        private Transform exitStartPoint;
        [SerializeField]
        private Transform exitPoint;

        [SerializeField]
        private Transform shakeTransform;

        [SerializeField]
        private Transform[] posionPoints;

        [SerializeField]
        private PunchParam punchParam;

        [SerializeField]
        private AnimationCurve dropCurve;

        private bool isTweening;
        private Sequence sequence;

        public override void Initialize()
        {
            base.Initialize();
            // Positions the held items again once the scene has finished initializing.
            LocalSceneManager.Instance.OnSceneInitialized += ArrangCandy;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (sequence != null && sequence.IsPlaying())
            {
                sequence.Kill();
            }
        }

        private void ArrangCandy()
        {
            for (int i = 0; i < possessedObjects.Count; i++)
            {
                var item = possessedObjects[i] as ItemDraggable;
                // TriggerAction refuses items once the count reaches posionPoints.Length, which
                // keeps i inside the slot array for items added through it.
                item.transform.position = posionPoints[i].position;
                item.transform.rotation = posionPoints[i].rotation;
            }
        }

        public void DropCandy()
        {
            if (isTweening || possessedObjects.Count < 1)
            {
                return;
            }

            isTweening = true;
            soundPlayerHelper.PlayByName("ToyMachine");
            MoveBall();
            shakeTransform.DOPunchPosition(Vector3.down, punchParam.duration, punchParam.vibrato, punchParam.elasticity, punchParam.snapping);
        }

        private void MoveBall()
        {
            var ball = possessedObjects[0] as ItemDraggable;
            // ChangeBallLayer runs when this rotation ends and reads possessedObjects[0] again.
            // With matching durations, it fires as tween1 finishes.
            ball.transform.DORotate(Vector3.zero, duration1).OnComplete(ChangeBallLayer);

            sequence = DOTween.Sequence();
            // Targets are converted into the ball's parent space because these tweens work in
            // local coordinates. The fall tween changes only local y, so x stays at the exit
            // start.
            var tween1 = ball.transform.DOLocalMove(ball.transform.parent.InverseTransformPoint(exitStartPoint.position), duration1);
            sequence.Append(tween1);
            var tween2 = ball.transform.DOLocalMoveY(ball.transform.parent.InverseTransformPoint(exitPoint.position).y, duration2);
            sequence.Append(tween2);


            tween1.SetEase(Ease.Linear);
            tween2.SetEase(dropCurve);

            // Starts the particle 0.3 s before the fall ends. With durations of 0.5 s and 1 s,
            // that is 1.2 s after the drop begins.
            this.Invoke(simpleParticlePlayer.Play, (duration1 + duration2) - 0.3f);

            sequence.OnComplete(() =>
            {
                isTweening = false;
                ball.ToggleObject(ObjectState.Active, true);

                // Releases the ball from this area before offering it to the target area.
                InterruptAction(ball);

                if (targetActionArea != null && targetActionArea.CanItemTriggerArea(ball, false))
                {
                    targetActionArea.TriggerAction(ball, false);
                }

            });
        }

        private void ChangeBallLayer()
        {
            var ball = possessedObjects[0] as ItemDraggable;
            // Keeps the ball's sorting layer but sets its order one below this area's configured
            // sorting renderer.
            ball.SetSortingLayerValueAndOrder(ball.GetSortingLayerValue(), itemsSortingRendererSettings.sortingRenderer.sortingOrder - 1);
        }

        public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
        {
            // When the machine is full the item is refused: with 5 slots, a sixth item is rejected
            // before the base runs.
            if (possessedObjects.Count >= posionPoints.Length)
            {
                return false;
            }

            (item as ItemToyBall)?.SetToUnClicked();

            return base.TriggerAction(item, useTween, desiredPosition);
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            // Lays the items out again after each placement so the new item moves to its slot.
            ArrangCandy();
            itemDraggable.ToggleObject(ObjectState.InActive, true);
        }
    }
}
