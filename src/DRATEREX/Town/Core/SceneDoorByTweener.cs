/*
 * Moves the door transform with one tween at a time toward the open or the closed point.
 * IsAnimating is true while that tween is alive, so the base door ignores taps until the move
 * ends.
 */
using DG.Tweening;
using UnityEngine;

namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Scene door (a lid, a hatch) that slides between its closed and open points.
    /// </summary>
    public class SceneDoorByTweener : SceneDoorBase
    {
        [SerializeField]
        private Transform door;
        [SerializeField]
        private Transform closePoint;
        [SerializeField]
        private Transform openPoint;
        [SerializeField]
        private float duration = 0.5f;

        private Tweener doorTweener;

        public override bool IsAnimating
        {
            get { return doorTweener != null && doorTweener.IsActive(); }
        }

        private void OnDestroy()
        {
            // Killing the tween here stops it from moving the door after this object is gone.
            KillTween();
        }

        protected override void PlayDoorAnimation(bool open)
        {
            // Killing any running tween first lets the new move start from wherever the door is
            // now.
            KillTween();
            doorTweener = door.DOMove(open ? openPoint.position : closePoint.position, duration).SetEase(Ease.OutQuad);
            // Clearing the field on completion makes IsAnimating false once the door arrives.
            doorTweener.OnComplete(() => doorTweener = null);
        }

        protected override void ShowDoorImmediately(bool open)
        {
            KillTween();
            door.position = open ? openPoint.position : closePoint.position;
        }

        private void KillTween()
        {
            if (doorTweener != null)
            {
                doorTweener.Kill();
                doorTweener = null;
            }
        }
    }
}
