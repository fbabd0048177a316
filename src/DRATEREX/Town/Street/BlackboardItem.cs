/*
 * A touchable blackboard tool that exposes its stamp, color, type and sound. Each touch on its
 * raycast receiver flips the enable flag, calling Enable when it turns on and Cancel when it turns
 * off. Awake subscribes the touch handler through InitData, OnDestroy unsubscribes it through
 * CleanData, and subclasses fill in Enable and Cancel.
 */
using UnityEngine;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
    public class BlackboardItem : MonoBehaviour
    {
        [SerializeField]
        private Texture2D stamp;
        [SerializeField]
        private Color color;
        [SerializeField]
        private BlackboardItemTypeEnum itemType;
        [SerializeField]
        private ZenvoRix.DPRaycastReceiver receiver;
        [SerializeField]
        private string soundName;

        private Collider2D receiverCollider;

        public string SoundName
        {
            get
            {
                return this.soundName;
            }
        }
        public Texture2D Stamp
        {
            get
            {
                return stamp;
            }
        }

        public Color PainterColor
        {
            get
            {
                return color;
            }
        }

        public BlackboardItemTypeEnum BlackboardItemType
        {
            get
            {
                return itemType;
            }
        }

        /// <summary>
        /// Settable only within this assembly; it starts false, so the first touch calls Enable.
        /// </summary>
        public bool enable
        {
            get;
            internal set;
        }
        void Awake()
        {
            this.InitData();
        }

        void OnDestroy()
        {
            CleanData();
        }

        /// <summary>
        /// Both this and EnableTouch use the Collider2D cached in InitData, so InitData must have
        /// run first.
        /// </summary>
        protected void DisableTouch()
        {
            receiverCollider.enabled = false;
        }

        protected void EnableTouch()
        {
            receiverCollider.enabled = true;
        }

        void HandleOnTouch(ZenvoRix.DPRaycastHit touch)
        {
            DoOnTouchInteract();
        }

        protected virtual void DoOnTouchInteract()
        {
            enable = !enable;

            if(enable)
            {
                Enable();
            }
            else
            {
                Cancel();
            }
        }

        /// <summary>
        /// An override that skips this base call leaves receiverCollider unset and touches
        /// unhandled.
        /// </summary>
        public virtual void InitData()
        {
            receiverCollider = receiver.GetComponent<Collider2D>();
            receiver.OnTouch += HandleOnTouch;
        }

        public virtual void CleanData()
        {
            receiver.OnTouch -= HandleOnTouch;
        }

        public virtual void Enable()
        {

        }

        public virtual void Cancel()
        {

        }
    }
}
