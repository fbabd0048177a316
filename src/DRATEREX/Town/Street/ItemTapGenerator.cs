/*
 * Generates an item each time its child raycast receiver is touched. When auto start drag is on,
 * it starts dragging the item with that same touch, so the finger carries it.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class ItemTapGenerator : ItemGenerator, ICameraBlocker
    {
        [SerializeField]
        private bool autoStartDrag = true;

        protected override void DoInitialize()
        {
            // Needs a DPRaycastReceiver among its children; the handler is hooked once during
            // initialization.
            GetComponentInChildren<ZenvoRix.DPRaycastReceiver>().OnTouch += HandleOnTouch;
        }

        private void HandleOnTouch(ZenvoRix.DPRaycastHit touch)
        {
            ItemDraggable item;
            if (DoGenerate(out item) && autoStartDrag)
            {
                item.Drag.ForceStartDragging(touch);
            }
        }
    }
}
