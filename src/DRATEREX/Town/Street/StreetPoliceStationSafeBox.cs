/*
 * A safe box that opens after two touches on its dial wheel. The first touch spins the wheel one
 * turn and lights star1. The second spins it again, lights star2 and, when that spin ends, swaps
 * the static door for the door animator and plays it open. A touch on an open box plays the door
 * closed. OnDoorAnimationCompleted records the final direction and swaps colliders; after a close,
 * it also restores the static door and hides the owned areas.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationSafeBox : SaveableObjectStatic
    {
        [SerializeField] private Transform wheel;
        [SerializeField] private GameObject door;
        [SerializeField] private GameObject star1;
        [SerializeField] private GameObject star2;
        [SerializeField] private StreetSVGAnimator doorAnimation;
        [SerializeField] private Collider2D openedCollider;
        [SerializeField] private Collider2D closedCollider;
        private bool isOpened;
        /// <summary>
        /// Counts dial turns toward opening: 0 before the first turn, 1 after it, and reset to 0 on
        /// the second.
        /// </summary>
        private int touchedTimes;
        private Tweener tween;

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            SetAreaState(ObjectState.InActive);
        }

        public void Toggle()
        {
            // Touches are dropped while the wheel spins or the door animates.
            if ((tween != null && tween.IsActive()) || doorAnimation.isPlaying)
            {
                return;
            }

            // Trace: closed with count 0, the first touch spins and sets 1. The next touch spins,
            // sets 0 and opens. The touch after that sees count 0 with isOpened true and closes.
            if (touchedTimes == 0)
            {
                if (isOpened)
                {
                    SetAreaState(ObjectState.InActive);
                    doorAnimation.direction = false;
                    doorAnimation.Restart();
                    LocalSceneManager.Instance.SoundPlayer.Play("SFX_Safe_Close");
                }
                else
                {
                    touchedTimes = 1;
                    // LocalAxisAdd turns the wheel a further -360 degrees about Z over one second,
                    // relative to its current angle.
                    tween = wheel.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.LocalAxisAdd);
                    star1.SetActive(true);
                    LocalSceneManager.Instance.SoundPlayer.Play("SFX_Safe_Door_Wheel");
                }
            }
            else
            {
                tween = wheel.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.LocalAxisAdd);
                star2.SetActive(true);
                tween.OnComplete(OnWheelAnimationComplete);
                touchedTimes = 0;
                LocalSceneManager.Instance.SoundPlayer.Play("SFX_Safe_Door_Wheel");
            }
        }

        private void OnWheelAnimationComplete()
        {
            // The areas become active when the door starts opening, not when it finishes.
            SetAreaState(ObjectState.Active);
            // Zeroes the wheel so each opening starts its turns from the same angle.
            wheel.localEulerAngles = Vector3.zero;
            doorAnimation.gameObject.SetActive(true);
            door.SetActive(false);
            star1.SetActive(false);
            star2.SetActive(false);
            doorAnimation.direction = true;
            doorAnimation.Restart();
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Safe_Open");
        }

        public void OnDoorAnimationCompleted()
        {
            // isOpened comes from the animation direction, so it changes only when a run
            // completes.
            isOpened = doorAnimation.direction;
            if (!isOpened)
            {
                // On closing, the areas stay InActive during the animation and are hidden only at
                // its end.
                SetAreaState(ObjectState.InActiveAndHiding);
                door.SetActive(true);
                doorAnimation.gameObject.SetActive(false);
            }

            openedCollider.enabled = isOpened;
            closedCollider.enabled = !isOpened;
        }

        private void SetAreaState(ObjectState state)
        {
            for (int index = 0; index < ownedAreas.Count; index++)
            {
                ownedAreas[index].ToggleArea(state);
            }
        }
    }
}
