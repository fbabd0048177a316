/*
 * Decides when a player may draw on the blackboard's TextureDrawer, and plays the crayon or eraser
 * effect and sound while a finger moves over it. Two colliders gate drawing. OnTouching treats an
 * enabled drawerBlocker as no drawing, and the drawer's own collider is switched on by a touch on
 * the receiver and off on release. Tool click events pick the stamp and mode, while picture-drag
 * and finish-paint events lock drawing during automatic painting and unlock it afterwards.
 */
using UnityEngine;
using System;
using ZenvoRix;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class BlackboardManager : SaveableObjectStatic
    {
        [UnityEngine.SerializeField]
        private ZenvoRix.TextureDrawer txtDrawer;
        [UnityEngine.SerializeField]
        private Collider drawerBlocker;
        [UnityEngine.SerializeField]
        private ZenvoRix.DPRaycastReceiver mRaycastReceiver;
        [UnityEngine.SerializeField]
        private Transform effectTrans;
        [UnityEngine.SerializeField]
        private EffectController crayonEffect;
        [UnityEngine.SerializeField]
        private EffectController eraserEffect;

        private Collider txtDrawerCollider;

        /// <summary>
        /// The event handlers are held through weak delegates built in InitData and removed in
        /// OnDestroy.
        /// </summary>
        private WeakDelegate<BlackBoardPainterParam> weakPainter;
        private BlackBoardPainterParam currentPainter;

        private WeakDelegate<BlackBoardPictureParam> weakPicture;
        private BlackBoardPictureParam currentPicture;

        private WeakDelegate weakFinishPaint;
        private WeakDelegate weakStartDragPicture;

        /// <summary>
        /// Chooses between the eraser and crayon effects when a stroke starts.
        /// </summary>
        private BlackboardItemTypeEnum currentBlackboardItemTyp;

        /// <summary>
        /// False during automatic painting; touches, releases and tool clicks then leave the
        /// colliders alone.
        /// </summary>
        private bool enableDrawing = true;
        private bool isPlayEffect;

        private Ray ray;

        private int soundID = -1;

        /// <summary>
        /// Data and listeners are set up only in play mode.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (Application.isPlaying)
            {
                InitData();
                AddListener();
            }
        }

        private void OnDestroy()
        {
            this.RemoveListener();
        }

        void InitData()
        {
            WeakReference weakThis = new WeakReference(this);
            weakPainter = new WeakDelegate<BlackBoardPainterParam>(weakThis, this.BlackBoardItemClick);
            weakPicture = new WeakDelegate<BlackBoardPictureParam>(weakThis, this.BlackBoardPictureDrag);
            weakFinishPaint = new WeakDelegate(weakThis, this.BlackBoardFinishPaint);
            weakStartDragPicture = new WeakDelegate(weakThis, this.BlackBoardStartDragPicture);

            enableDrawing = true;
            txtDrawerCollider = txtDrawer.GetComponent<Collider>();
            isPlayEffect = false;
        }

        void AddListener()
        {
            mRaycastReceiver.OnTouch += OnTouch;
            DPInput.Instance.OnTouchUp += OnRelease;
            DPInput.Instance.OnTouching += OnTouching;
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardItemClick, weakPainter);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
        }

        void RemoveListener()
        {
            mRaycastReceiver.OnTouch -= OnTouch;
            DPInput.Instance.OnTouchUp -= OnRelease;
            DPInput.Instance.OnTouching -= OnTouching;
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardItemClick, weakPainter);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardFinishPaint, weakFinishPaint);
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureStartDrag, weakStartDragPicture);
        }

        void OnTouch(ZenvoRix.DPRaycastHit touch)
        {
            // A touch on the receiver turns the drawer's collider on, and OnRelease turns it off
            // again.
            if (enableDrawing)
            {
                txtDrawerCollider.enabled = true;
            }
        }
        void OnRelease(ZenvoRix.DPTouch touch)
        {
            // Effects and the sound started in OnTouching are stopped on every release.
            if (enableDrawing)
                txtDrawerCollider.enabled = false;
            //关闭绘画
            if (isPlayEffect)
            {
                isPlayEffect = false;
                eraserEffect.Stop();
                crayonEffect.Stop();
            }
            if (soundID > -1)
            {
                StopSound(soundID);
            }
        }
        void OnTouching(ZenvoRix.DPTouch touch)
        {
            // Effects run only while the drawer collider is on and the blocker is off.
            if (txtDrawerCollider.enabled && !drawerBlocker.enabled)
            {
                effectTrans.position = this.GetTouchWorldPosition(touch.touchPosition, effectTrans.position.z);
                // isPlayEffect makes the effect and sound start once per press instead of every
                // frame.
                if (!isPlayEffect)
                {
                    isPlayEffect = true;
                    //开启绘画,开启声音
                    if (currentBlackboardItemTyp == BlackboardItemTypeEnum.Eraser)
                    {
                        eraserEffect.Play(0);
                    }
                    else
                    {
                        crayonEffect.Play(0);
                    }
                    // With no painter selected, the effect still plays but no sound does.
                    if (currentPainter != null)
                    {
                        this.PlaySound(currentPainter.soundName);
                    }
                }
            }
        }

        void BlackBoardItemClick(BlackBoardPainterParam param)
        {

            if (param.ItemStatus == SwitchStatusEnum.On)
            {
                currentPainter = param;
                TryEnablePainter();
            }
            else
            {
                currentPainter = null;
                DisableDrawing();
            }
        }

        void BlackBoardPictureDrag(BlackBoardPictureParam param)
        {
            // A drag with dragStatus On starts automatic painting and locks player drawing until
            // BlackBoardFinishPaint; any other status only switches the blocker on.
            if (param.dragStatus == SwitchStatusEnum.On)
            {
                currentPicture = null;//随机出画时会发出这个事件,其它数字被丢弃掉了
                HandleOnAnimateBegin();
            }
            else
            {
                DisableDrawing();
            }
        }
        void BlackBoardFinishPaint()
        {
            // enableDrawing and the collider are reset before the blocker is switched on. Only a
            // new tool click calls EnableDrawing, so a tool must be chosen again before drawing.
            this.HandleOnAnimateEnd();
            DisableDrawing();
        }

        void BlackBoardStartDragPicture()
        {
            DisableDrawing();
        }

        void TryEnablePainter()
        {
            // Tool clicks during automatic painting return here before the stamp is changed,
            // though currentPainter has already been stored.
            if (!enableDrawing)
            {
                return;
            }

            EnableDrawing();
            SetPainterToDrawer();
        }

        void SetPainterToDrawer()
        {
            if (currentPainter != null)
            {
                txtDrawer.SetUpStamp(currentPainter.stamp);
                currentBlackboardItemTyp = currentPainter.ItemType;
                // With alpha 0.1 or less (the eraser), the original is brought back.
                if (currentPainter.color.a > 0.1f)
                {
                    // For example, alpha 0.5 paints over in that color, while exactly 0.1 falls
                    // through to Restore.
                    txtDrawer.DrawingType = DrawingType.DrawOver;
                    txtDrawer.UseCustomColor(true, currentPainter.color);
                }
                else
                {
                    txtDrawer.DrawingType = DrawingType.Restore;
                }
            }
            else
            {
                DisableDrawing();
            }
        }

        void EnableDrawing()
        {
            drawerBlocker.enabled = false;
        }

        void DisableDrawing()
        {
            drawerBlocker.enabled = true;
        }

        void HandleOnAnimateBegin()
        {
            // During automatic painting the drawer's collider is kept on, so physics raycasts
            // against it can hit; enableDrawing false stops touches and releases from switching
            // it.
            enableDrawing = false;
            txtDrawerCollider.enabled = true;
        }

        void HandleOnAnimateEnd()
        {
            enableDrawing = true;
            txtDrawerCollider.enabled = false;
        }
        #region 特效位置
        private Vector3 GetTouchWorldPosition(Vector2 touchPosition, float currentPositionZ)
        {
            ray = LocalSceneManager.Instance.CameraController.MainCamera.ScreenPointToRay(touchPosition);
            // GetPoint(0) is the ray's origin, which is passed with the effect's current z to
            // CopyChangeZ.
            return ray.GetPoint(0).CopyChangeZ(currentPositionZ);
        }
        #endregion
        #region 声音
        private void StopSound(int soundID)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
            }
        }
        private void PlaySound(string mSoundName)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
            {
                // The sound tracked in soundID is stopped before the new one starts, and only the
                // newest id is kept.
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
                soundID = LocalSceneManager.Instance.SoundPlayer.Play(mSoundName, this.transform);
            }
        }
        #endregion
    }
}
