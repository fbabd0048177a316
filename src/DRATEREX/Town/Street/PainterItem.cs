/*
 * Makes a blackboard painter tool rise when enabled and sink when cancelled or when another tool
 * or a picture drag takes over. Enable and Cancel from BlackboardItem are extended to send a
 * BlackBoardItemClick event with this tool's stamp, color, type and sound, and then tween the
 * local Y. Each painter listens to that same event and sinks when the sender's type differs from
 * its own. A picture drag start sinks every painter and turns off its collider until a close or
 * finish-paint event.
 */
using System;
using UnityEngine;
using DRATEREX.Town.Core;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
    public class PainterItem : BlackboardItem
    {
        private float originalY;
        private float moveUpY;

        private WeakDelegate<BlackBoardPainterParam> weakBlackBoard;
        private BlackBoardPainterParam itemClick;
        private WeakDelegate<BlackBoardPictureParam> weakPicture;
        private WeakDelegate weakFinishPaint;
        private WeakDelegate weakStartDragPicture;

        private BoxCollider2D itemCollider;
        
        public override void InitData()
        {
            base.InitData();
            originalY = transform.localPosition.y;
            // The raised position is half a unit above the resting local Y read at init.
            moveUpY = originalY + 0.5f;
            itemClick = new BlackBoardPainterParam();
            WeakReference weakref = new WeakReference (this);
            weakBlackBoard = new WeakDelegate<BlackBoardPainterParam>(weakref, ((PainterItem)weakref.Target).BlackBoardItemClick);
            weakPicture = new WeakDelegate<BlackBoardPictureParam>(weakref, ((PainterItem)weakref.Target).BlackBoardPictureDrag);
            weakFinishPaint = new WeakDelegate(weakref, ((PainterItem)weakref.Target).BlackBoardFinishPaint);
            weakStartDragPicture = new WeakDelegate(weakref, ((PainterItem)weakref.Target).BlackBoardStartDragPicture);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardItemClick, weakBlackBoard);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
            itemCollider = GetComponent<BoxCollider2D>();
        }

        public override void CleanData()
        {
            base.CleanData();
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardItemClick, weakBlackBoard);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
        }

        public override void Enable()
        {
            base.Enable();

            SendEvent(SwitchStatusEnum.OpenStatus);
            MoveTo(moveUpY);
        }

        public override void Cancel()
        {
            base.Cancel();
            SendEvent(SwitchStatusEnum.CloseStatus);
            MoveTo(originalY);
        }

        private void BlackBoardItemClick(BlackBoardPainterParam param)
        {
            // A painter's own event comes back with its own type and is ignored; any other type
            // sinks this one and clears the base enable flag.
            if (param.ItemType != BlackboardItemType)
            {
                MoveDown();
            }
        }

        private void BlackBoardPictureDrag(BlackBoardPictureParam param)
        {
            // Every picture event sinks the painter; only a CloseStatus one also makes it
            // clickable again.
            if (param.dragStatus == SwitchStatusEnum.CloseStatus)
            {
                EnableClick(true);
            }

            MoveDown();
        }

        private void BlackBoardFinishPaint()
        {
            // Unlike the drag handlers, finishing paint clears the flag without tweening the
            // painter down.
            enable = false;
            EnableClick(true);
        }


        private void BlackBoardStartDragPicture()
        {
            EnableClick(false);
            MoveDown();
        }

        private void MoveDown()
        {
            enable = false;

            MoveTo(originalY);
        }

        private void MoveTo(float targetY)
        {
            transform.DOKill();
            // Duration is 0.1 s per unit of distance, so a full 0.5 rise takes 0.05 s, and a
            // painter already at the target gets a zero-length tween; DOKill first stops a move
            // still in flight so it does not fight the new one.
            var duration = Mathf.Abs(targetY - transform.localPosition.y) * 0.1f;
            transform.DOLocalMoveY(targetY, duration);
        }

        private void SendEvent(SwitchStatusEnum status)
        {
            // One param instance is overwritten on each send, so listeners see whatever this
            // painter sent last.
            itemClick.ItemStatus = status;
            itemClick.stamp = Stamp;
            itemClick.color = PainterColor;
            itemClick.ItemType = BlackboardItemType;
            itemClick.soundName = SoundName;
            EventManager.instance.SendEvent(EventDefineEnum.BlackBoardItemClick, itemClick);
        }

        private void EnableClick(bool bCanClick)
        {
            itemCollider.enabled = bCanClick;
        }
    }
}
