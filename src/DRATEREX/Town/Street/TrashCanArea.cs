/*
 * Runs a trash can that destroys dropped items. The lid opens while an item hovers over the can
 * and closes afterwards. Hovering starts two coroutines: one clears the hover flag at the end of
 * every frame, and the other checks every frame. Once no hover has been reported and no item is
 * moving in, the checker stops both coroutines and closes the lid. Items below the rim are first
 * lifted above topPoint before the base placement, which also shrinks the item; the lid closes
 * when placement finishes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class TrashCanArea : ActionAreaDestroy
    {
        [SerializeField]
        private Transform topPoint;

        [SerializeField] SVGAnimatorHelper svgAnimatorHelper;

        /// <summary>
        /// Non-null while hover tracking runs, and the marker that tracking is already active.
        /// </summary>
        IEnumerator hooverCheck;
        IEnumerator hooverUpdate;

        bool isOnHoovering = false;
        /// <summary>
        /// True from the start of placement until OnItemPositioned, which keeps the lid open while
        /// an item travels in.
        /// </summary>
        bool isMoving = false;

        public void ToggleTrashCan()
        {
            if (svgAnimatorHelper.IsPlaying)
            {
                return;
            }

            // Plays a close or open sound depending on whether the lid animation has already
            // played, before toggling it.
            if (svgAnimatorHelper.Played)
            {
                LocalSceneManager.Instance.SoundPlayer.Play("FreezerClose", transform);
            }
            else
            {
                LocalSceneManager.Instance.SoundPlayer.Play("FreezerOpen", transform);
            }
            svgAnimatorHelper.Toggle();
        }

        protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
        {
            isMoving = true;
            if (useTween)
            {
                Vector3 currentItemPos = itemDraggable.transform.position;
                // Items below the rim rise first. For example, with topPoint at y 2, the item
                // moves to y 2.5 in 0.3 s before the base placement starts.
                if (currentItemPos.y < topPoint.position.y)
                {
                    itemDraggable.transform.DOMove(topPoint.position + new Vector3(0, 0.5f, 0), 0.3f)
                        .OnComplete(() =>
                        {
                            base.PositionItem(itemDraggable, useTween, desiredPosition);
                            LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
                        });
                    return;
                }
            }

            base.PositionItem(itemDraggable, useTween, desiredPosition);
            LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
        }

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            isMoving = false;
            svgAnimatorHelper.PlayReverse();
        }

        protected override void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
        {
            base.StartPositionItemSequence(itemDraggable, targetPosition);
            // Adds a shrink to 0.3 scale over 0.5 s, joined into the placement sequence the base
            // just created for this item.
            itemDraggableSequences[itemDraggable].Join(itemDraggable.transform.DOScale(0.3f, 0.5f));
        }

        public override void OnItemHovering(ItemDraggable item)
        {
            base.OnItemHovering(item);
            isOnHoovering = true;

            // A running tracker means the lid is already opening or open, so repeated hover events
            // only refresh the flag.
            if (hooverCheck == null)
            {
                // The open sound plays only if the lid animation has not already played, for
                // example after a tap has opened it.
                if (!svgAnimatorHelper.Played)
                {
                    LocalSceneManager.Instance.SoundPlayer.Play("FreezerOpen", transform);
                }
                svgAnimatorHelper.Play();

                hooverUpdate = HooverLateUpdate();
                hooverCheck = HooverCheck();
                StartCoroutine(hooverCheck);
                StartCoroutine(hooverUpdate);
            }
        }

        private void OnHooverStop()
        {
            // Both coroutines are stopped and cleared together so the next hover starts fresh
            // tracking.
            StopCoroutine(hooverCheck);
            StopCoroutine(hooverUpdate);
            hooverCheck = hooverUpdate = null;
            svgAnimatorHelper.PlayReverse();
            LocalSceneManager.Instance.SoundPlayer.Play("FreezerClose", transform);
        }

        IEnumerator HooverCheck()
        {
            while (true)
            {
                // Closes the lid only when no hover arrived this frame and no item is being
                // placed.
                if (!isOnHoovering && !isMoving)
                {
                    OnHooverStop();
                }

                yield return null;
            }
        }

        IEnumerator HooverLateUpdate()
        {
            while (true)
            {
                // Because the flag is cleared at the end of each frame, it is true at the next
                // check only if OnItemHovering ran again in between.
                yield return new WaitForEndOfFrame();
                isOnHoovering = false;
            }
        }
    }
}
