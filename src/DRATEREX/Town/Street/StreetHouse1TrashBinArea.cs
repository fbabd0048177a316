/*
 * A destroy area for a trash bin that also bounces when touched. A dropped item either jumps to
 * the attach point with a one-second tween and is destroyed on landing, or goes straight to the
 * base destroy action. The landing plays the bin animation and the Trashcan sound, and an
 * interrupted action kills a running jump.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using ZenvoRix;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
	public class StreetHouse1TrashBinArea : ActionAreaDestroy
	{
		[SerializeField] private StreetSVGAnimator animation;
		[SerializeField] private DPRaycastReceiver receiver;

		private Sequence jumpSequence;
		
		public override void Initialize()
		{
			base.Initialize();
			// The touch handler is attached only in play mode and only when a receiver is
			// assigned.
			if (Application.isPlaying && receiver != null)
			{
				receiver.OnTouch += HandleOnTouch;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			TryKillTween();
		}

		private void HandleOnTouch(DPRaycastHit touch)
		{
			if (!animation.isPlaying)
			{
				PlayAnimation();
			}
		}

		public override bool TriggerAction(ItemDraggable item, bool useTween = false,Vector2? desiredPosition = null)
		{
			// Any position the caller gives is replaced by the slot attach point, or by the area's
			// own position when there is no attach point.
			desiredPosition = slotAttachPoint == null ? transform.position : slotAttachPoint.position;
			if (CanItemTriggerArea(item))
			{
				var forceData = (item as IAreaColliderBlocker);
				// Items implementing IAreaColliderBlocker have that collider state forced off
				// before the item is made InActive and recorded.
				forceData?.ForceToSetAreaColliderState(false);
				item.ToggleObject(ObjectState.InActive, true);

                RecordDestroyingObject(item);

				if (useTween)
				{
                    // One jump of height 1 lasting 1 second; on completion OnItemOnDestroyPoint
                    // runs the base destroy action.
                    jumpSequence = item.transform.DOJump(desiredPosition.Value, 1, 1, 1).OnComplete(() => {
                        OnItemOnDestroyPoint(item, desiredPosition);
                    });
					return true; //already triggered animtion, need not to trigger by destroy action
				}

				return base.TriggerAction(item, useTween, desiredPosition);
			}

			return false;
		}

		protected override void OnActionInterrupted(ItemDraggable itemDraggable)
		{
			base.OnActionInterrupted(itemDraggable);
			TryKillTween();
		}

		void OnItemOnDestroyPoint(ItemDraggable item, Vector2? desiredPosition = null)
		{
			base.TriggerAction(item, true, desiredPosition);
            jumpSequence = null;
            PlayAnimation();
		}

		private void PlayAnimation()
		{
			animation.Restart();
            LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
		}

		protected override void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
		{
			base.StartPositionItemSequence(itemDraggable, targetPosition);
			// Adds a shrink to 0.3 scale over 0.5 seconds, joined so it runs alongside the base
			// position sequence.
			itemDraggableSequences[itemDraggable].Join(itemDraggable.transform.DOScale(0.3f, 0.5f));
		}

		private void TryKillTween()
		{
			// Only a jump that is still playing is killed.
			if (jumpSequence != null && jumpSequence.IsPlaying())
			{
				jumpSequence.Kill();
			}
		}
	}
}
