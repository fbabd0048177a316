/*
 * A drawer that doubles as an item drop area. Touching it slides its cover down to open, or back
 * up to close, with a half-second tween, and the area is active only while the drawer is open.
 * While the upper drawer is open, this drawer refuses items. The linker collider follows the
 * area's Active state.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationFileCabinetArea : ActionAreaAttach
    {
        [SerializeField] private Transform cover;
        [SerializeField] private BoxCollider2D linker;
        [SerializeField] private StreetPoliceStationFileCabinetArea upperDrawer;
        private bool isOpen;
        /// <summary>
        /// Also serves as the busy flag: touches are ignored while this tween is active.
        /// </summary>
        private Tweener tween;
        private float moveInY;
        private float moveOutY;
        public bool IsOpen => isOpen;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (tween != null)
            {
                tween.Kill();
            }

            // Leaves the area hidden and the linker disabled when the object is destroyed.
            ToggleArea(ObjectState.InActiveAndHiding);
        }

        public override void Initialize()
        {
            base.Initialize();
            moveInY = transform.position.y;
            // The open position sits 1.33 units below the closed one, and both come from this
            // area's own world Y. With the area at y 2.0, the cover moves between 2.0 and 0.67.
            moveOutY = moveInY - 1.33f;
            ToggleArea(ObjectState.InActiveAndHiding);
        }

        public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
        {
            // Items are refused while the drawer above is open.
            if (upperDrawer != null && upperDrawer.isOpen)
            {
                return false;
            }

            return base.CanItemTriggerArea(item, ignoreActiveStatus);
        }

        public void OnTouch()
        {
            if (tween != null && tween.IsActive())
            {
                return;
            }

            isOpen = !isOpen;
            // Closing deactivates the area at once, but hides it only after the cover finishes
            // moving, in OnMoveComplete.
            ToggleArea(isOpen ? ObjectState.Active : ObjectState.InActive);

            tween = cover.DOMoveY(!isOpen ? moveInY : moveOutY, 0.5f);
            tween.OnComplete(OnMoveComplete);
            LocalSceneManager.Instance.SoundPlayer.Play(!isOpen ? "SFX_Cabinet_Close" : "SFX_Cabinet_Open");
        }

        private void OnMoveComplete()
        {
            tween.Kill();
            if (!isOpen)
            {
                ToggleArea(ObjectState.InActiveAndHiding);
            }
        }

        public override void ToggleArea(ObjectState state, bool withChildren = true)
        {
            base.ToggleArea(state, withChildren);
            // The linker is enabled only for Active; InActive and InActiveAndHiding both disable
            // it.
            linker.enabled = state == ObjectState.Active;
        }
    }
}
