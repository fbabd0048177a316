/*
 * Drives a saveable, poseable skeleton figure: it caches its visual, a touch receiver on the hat
 * area and drag components on the two arms and two legs, and plays sounds when they fire.
 * Initialize must run first, because it fills every cached field that the handlers, the save
 * methods and OnDestroy use. Save data carries the location id, the world position and rotation,
 * the costume type and each limb's world rotation, and ApplySaveData writes those same fields
 * back. The two sound ids persist between calls, so each new sound first stops the one started
 * before it.
 */
using DRATEREX.Town.Core;
using DRATEREX.Town.Furnishing.Storage;
using ZenvoRix;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class SkeletonControl : SaveableObjectStatic, ICameraBlocker
    {
        [SerializeField]
        private ActionAreaSkeletionWear clothesArea;

        [SerializeField]
        private ActionAreaHat hatArea;

        [SerializeField]
        private Transform rightArmTrans;

        [SerializeField]
        private Transform LeftArmTrans;

        [SerializeField]
        private Transform rightLegTrans;

        [SerializeField]
        private Transform LeftLegTrans;

        [SerializeField]
        private string headSoundName;

        [SerializeField]
        private string moveSkeletonSound;

        public ActionAreaHat HatArea
        {
            get
            {
                return this.hatArea;
            }
        }

        public ActionAreaSkeletionWear ClothesArea
        {
            get
            {
                return this.clothesArea;
            }
        }

        /// <summary>
        /// Returns the cached SkeletonVisual, which stays null until Initialize has run.
        /// </summary>
        public SkeletonVisual AnimalVisual
        {
            get
            {
                return this.visual;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            this.visual = base.GetComponent<SkeletonVisual>();
            this.visual.Initialize();

            // The touch receiver is searched among the hat area's children, while the Animation
            // must sit on the hat area object itself. Either may be missing, and the null checks
            // below and in OnHeadTouch allow for that.
            this.headRaycast = this.hatArea.GetComponentInChildren<DPRaycastReceiver>();
            this.headAnimation = this.hatArea.GetComponent<Animation>();

            // A limb without a drag component leaves its field null, and that limb is then skipped
            // when handlers are subscribed.
            this.mRightArmDrag = this.rightArmTrans.GetComponent<ZenvoRix.DPDrag2D>();
            this.mLeftArmDrag = this.LeftArmTrans.GetComponent<ZenvoRix.DPDrag2D>();

            this.mRightLegDrag = this.rightLegTrans.GetComponent<ZenvoRix.DPDrag2D>();
            this.mLeftLegDrag = this.LeftLegTrans.GetComponent<ZenvoRix.DPDrag2D>();

            if (this.headRaycast)
            {
                this.headRaycast.OnTouch += this.OnHeadTouch;
            }

            // All four limbs share one start handler and one end handler. Dragging any limb starts
            // the single movement sound, and releasing any limb stops it.
            if (this.mRightArmDrag)
            {
                this.mRightArmDrag.OnDragStart += this.OnDragStart;
            }

            if (this.mLeftArmDrag)
            {
                this.mLeftArmDrag.OnDragStart += this.OnDragStart;
            }

            if (this.mRightLegDrag)
            {
                this.mRightLegDrag.OnDragStart += this.OnDragStart;
            }

            if (this.mLeftLegDrag)
            {
                this.mLeftLegDrag.OnDragStart += this.OnDragStart;
            }

            if (this.mRightArmDrag)
            {
                this.mRightArmDrag.OnDragEnd += this.OnDragEnd;
            }

            if (this.mLeftArmDrag)
            {
                this.mLeftArmDrag.OnDragEnd += this.OnDragEnd;
            }

            if (this.mRightLegDrag)
            {
                this.mRightLegDrag.OnDragEnd += this.OnDragEnd;
            }

            if (this.mLeftLegDrag)
            {
                this.mLeftLegDrag.OnDragEnd += this.OnDragEnd;
            }
        }

        public override void ApplySaveData(SaveData data)
        {
            base.ApplySaveData(data);

            // The cast expects the SkeletonSaveData built by GetSaveData, and its fields are read
            // below without a null check.
            SkeletonSaveData skeletionData = data as SkeletonSaveData;

            // skeletion
            this.transform.position = skeletionData.Position.position.CopyChangeZ(0f);
            // The position set just above always has its Z forced to 0 on load, whatever Z was
            // saved. The rotation is restored unchanged.
            this.transform.rotation = skeletionData.Position.rotation;

            // visual
            this.visual.SetCostumeType(skeletionData.costumeType);

            // hierarchy
            this.rightArmTrans.rotation = skeletionData.RightArmRotation;
            // Limb rotations are world rotations and are written after the body's own rotation.
            // For limbs parented under this transform, this order keeps the later body rotation
            // from shifting them.
            this.LeftArmTrans.rotation = skeletionData.LeftArmRotation;
            this.rightLegTrans.rotation = skeletionData.RightLegRotation;
            this.LeftLegTrans.rotation = skeletionData.LeftLegRotation;
        }


        public override SaveData GetSaveData()
        {
            SkeletonSaveData skeletionData = new SkeletonSaveData(base.GetSaveData());

            skeletionData.LocationId = LocationTypeHelper.GetCurrentLocationId();
            skeletionData.Position = new PositionData(this.transform);
            skeletionData.costumeType = this.visual.GetAnimalCostumeType();

            // Transform.rotation is the world rotation, so the saved limb angles already include
            // the body's rotation. ApplySaveData sets them back in the same space.
            skeletionData.RightArmRotation = this.rightArmTrans.rotation;
            skeletionData.LeftArmRotation = this.LeftArmTrans.rotation;
            skeletionData.RightLegRotation = this.rightLegTrans.rotation;
            skeletionData.LeftLegRotation = this.LeftLegTrans.rotation;

            return skeletionData;
        }

        /// <summary>
        /// The sound sits inside the Animation check, so with no Animation on the hat area,
        /// touching the head neither animates nor plays a sound.
        /// </summary>
        private void OnHeadTouch(DPRaycastHit touch)
        {
            if (this.headAnimation)
            {
                this.headAnimation.Play("SkeletonHeadAnimation");
                this.PlaySound(this.headSoundName, ref this.headSoundId);
            }
        }

        /// <summary>
        /// Passing moveSoundId means a new drag stops any movement sound still playing before it
        /// starts another one.
        /// </summary>
        private void OnDragStart(ZenvoRix.DPDrag drag)
        {
            this.PlaySound(this.moveSkeletonSound, ref this.moveSoundId);
        }

        private void OnDragEnd(ZenvoRix.DPDrag drag)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
                LocalSceneManager.Instance.SoundPlayer.Stop(this.moveSoundId, -1f);
        }

        private int CalculateSortingOrderShift()
        {
            int max = 1;
            return max;
        }

        /// <summary>
        /// Detaches every handler that Initialize attached, using the same null checks, so the drag
        /// and touch components keep no delegates pointing at this destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            if (this.headRaycast)
            {
                this.headRaycast.OnTouch -= this.OnHeadTouch;
            }

            if (this.mRightArmDrag)
            {
                this.mRightArmDrag.OnDragStart -= this.OnDragStart;
            }

            if (this.mLeftArmDrag)
            {
                this.mLeftArmDrag.OnDragStart -= this.OnDragStart;
            }

            if (this.mRightLegDrag)
            {
                this.mRightLegDrag.OnDragStart -= this.OnDragStart;
            }

            if (this.mLeftLegDrag)
            {
                this.mLeftLegDrag.OnDragStart -= this.OnDragStart;
            }

            if (this.mRightArmDrag)
            {
                this.mRightArmDrag.OnDragEnd -= this.OnDragEnd;
            }

            if (this.mLeftArmDrag)
            {
                this.mLeftArmDrag.OnDragEnd -= this.OnDragEnd;
            }

            if (this.mRightLegDrag)
            {
                this.mRightLegDrag.OnDragEnd -= this.OnDragEnd;
            }

            if (this.mLeftLegDrag)
            {
                this.mLeftLegDrag.OnDragEnd -= this.OnDragEnd;
            }
        }

        /// <summary>
        /// soundID is passed by reference, so the id of the newly played sound replaces the old one
        /// in the caller's field. For example, headSoundId starts at -1, so the first call stops -1
        /// and stores the returned id, and the next call stops that id before playing again. With
        /// no sound player nothing happens and the id keeps its value.
        /// </summary>
        private void PlaySound(string soundName, ref int soundID)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID, -1f);
                soundID = LocalSceneManager.Instance.SoundPlayer.Play(soundName, this.transform);
            }
        }        

        private SkeletonVisual visual;
        private Animation headAnimation;
        private DPRaycastReceiver headRaycast;
        /// <summary>
        /// -1 is the value before any sound has played, and it is what the first Stop call
        /// receives.
        /// </summary>
        private int headSoundId = -1;
        private int moveSoundId = -1;
        private ZenvoRix.DPDrag2D mRightArmDrag;
        private ZenvoRix.DPDrag2D mLeftArmDrag;
        private ZenvoRix.DPDrag2D mRightLegDrag;
        private ZenvoRix.DPDrag2D mLeftLegDrag;
    }
}
