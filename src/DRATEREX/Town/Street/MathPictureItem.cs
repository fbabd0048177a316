/*
 * Lets the player drag a picture onto the blackboard and keeps the other pictures and painters in
 * step through EventManager events. At drag start the item is reparented and the start is
 * announced. On release, a raycast at the item's position decides whether it landed on the area
 * named BlackboardArea. A hit tweens the item to the target, pulses its scale, sends an OpenStatus
 * picture event with its type, then hides it and slides it home. A miss slides it home and sends
 * CloseStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Town.Core;
using ZenvoRix;
using DG.Tweening;

namespace DRATEREX.Town.Street
{

	public class MathPictureItem : MonoBehaviour, ICameraBlocker
	{

		[SerializeField] private LayerMask raycastMask = ~0;
		[SerializeField] private PictureItemTypeEnum pictureItemType;

		[SerializeField] private DPDrag2D mDPDrag2D;
		[SerializeField] private Transform dragParent;
		[SerializeField] private Transform targetTransform;
		
		private Transform originalParent;
		private Vector3 originalPosition;
		private Vector3 targetPosition;
		private bool canShowMath;
		private Collider2D itemCollider;
		private BlackBoardPictureParam pictureDrag;

		/// <summary>
		/// Handlers are wrapped with a WeakReference to this component, and the same instances are
		/// kept so CleanData can remove them.
		/// </summary>
		private WeakDelegate weakFinishPaint;
		private WeakDelegate weakStartDragPicture;
		private WeakDelegate<BlackBoardPictureParam> weakPicture;

		/// <summary>
		/// Set when another picture type's event stopped this drag; it suppresses the CloseStatus
		/// event on the way home and is cleared by a finish-paint event.
		/// </summary>
		private bool isForceEndDrag;
		
		private void Awake()
		{
			InitData();
		}

		private void OnDestroy()
		{
			CleanData();
		}

		public void InitData()
		{
			mDPDrag2D.OnDragStart += OnDragStart;
			mDPDrag2D.OnDragEnd += OnDragEnd;
			originalPosition = transform.position;
			itemCollider = GetComponent<Collider2D>();
			pictureDrag = new BlackBoardPictureParam();
			originalParent = transform.parent;
			targetPosition = targetTransform.position;
			WeakReference weakref = new WeakReference (this);
			weakFinishPaint = new WeakDelegate(weakref,((MathPictureItem)weakref.Target).BlackBoardFinishPaint);
			weakStartDragPicture = new WeakDelegate(weakref, ((MathPictureItem)weakref.Target).BlackBoardStartDragPicture);
			weakPicture = new WeakDelegate<BlackBoardPictureParam>(weakref, ((MathPictureItem)weakref.Target).BlackBoardPictureDrag);
			
			EventManager.instance.AddListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
			EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
			EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
			isForceEndDrag = false;
		}

		public void CleanData()
		{
			mDPDrag2D.OnDragEnd -= OnDragEnd;
			mDPDrag2D.OnDragStart -= OnDragStart;
		
			EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
			EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
			EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
		}
		
		/// <summary>
		/// The hover check runs before the branch, so canShowMath reflects where the item was
		/// dropped.
		/// </summary>
		private void OnDragEnd(DPDrag drag)
		{
			TriggerHooverAreas();
			if (canShowMath)
			{
				transform.DOMove(targetPosition, 0.3f).OnComplete(ShowAttachHint);
			}
			else {
				transform.DOMove(originalPosition, 0.5f).OnComplete(DOMoveComplete);
			}
		}

		private void OnDragStart(DPDrag drag)
		{
			// dragParent stays the parent until DOMoveComplete restores originalParent; picture
			// listeners of the start event, this one included, turn off their colliders.
			transform.SetParent(dragParent);
			EventManager.instance.SendEvent(EventDefineEnum.BlackBoardPictureStartDrag);
		}

		/// <summary>
		/// Both paths end here. After an attach, it hides the item while it tweens home at normal
		/// scale, shows it again on arrival and clears canShowMath. After a plain return, it
		/// reports CloseStatus unless the drag was forced to end.
		/// </summary>
		private void DOMoveComplete()
		{
			transform.DOKill();
			if (canShowMath)
			{
				canShowMath = false;
				transform.DOMove(originalPosition, 0.3f).OnComplete(() => { gameObject.SetActive(true); });
				transform.DOScale(1, 0.3f);
				gameObject.SetActive(false);
			}
			else if(!isForceEndDrag){
				SendEvent(SwitchStatusEnum.CloseStatus);
			}
			transform.SetParent(originalParent);
		}

		private void BlackBoardFinishPaint()
		{
			itemCollider.enabled = true;
			isForceEndDrag = false;
		}
		
		private void BlackBoardStartDragPicture()
		{
			itemCollider.enabled = false;
		}

		/// <summary>
		/// This item's own OpenStatus event carries its own type, so only a different picture
		/// attaching cuts this drag short; any CloseStatus restores the collider that the
		/// start-drag event disabled.
		/// </summary>
		private void BlackBoardPictureDrag(BlackBoardPictureParam mPictureParam)
		{
			if (mPictureParam.dragStatus == SwitchStatusEnum.CloseStatus)
			{
				itemCollider.enabled = true;	
			}
			else if (mPictureParam.ItemType != pictureItemType)
			{
				isForceEndDrag = true;
				mDPDrag2D.ForceStopDragging();
			}

		}
		
		private void ShowAttachHint()
		{
			transform.DOScale(1.5f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(DOMoveComplete);
			SendEvent(SwitchStatusEnum.OpenStatus);
		}
		
		private void SendEvent(SwitchStatusEnum mDragStatus)
		{
			pictureDrag.dragStatus = mDragStatus;
			pictureDrag.ItemType = pictureItemType;
			EventManager.instance.SendEvent(EventDefineEnum.BlackBoardPictureDrag, pictureDrag);
		}
		
		protected void TriggerHooverAreas()
		{
			List<ActionArea> mActionAreas;
			// Areas inside this item's own hierarchy are skipped, since Transform.IsChildOf is
			// also true for the transform itself; only BlackboardArea sets canShowMath, and only
			// DOMoveComplete's attach branch clears it.
			if (SortedRaycaster.RaycastForwardUnsorted(transform.position, raycastMask, out mActionAreas))
			{
				foreach (var actionArea in mActionAreas)
				{
					if (!IsParentOf(actionArea.transform))
					{
						OnHoveringOverArea(actionArea);
					}
				}
			}
		}
		
		protected void OnHoveringOverArea(ActionArea area)
		{
			if (area.name.Equals("BlackboardArea"))
			{
				canShowMath = true;
			}
		}
		
		protected bool IsParentOf(Transform obj)
		{
			return obj.IsChildOf(transform);
		}


	}
}
