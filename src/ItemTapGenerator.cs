using ZenvoRix;
using UnityEngine;

// any item can be initialized by these two item generator, the generated item will be automatically initialized
public class ItemTapGenerator : ItemGenerator, ICameraBlocker {
	[SerializeField]
	private bool autoStartDrag = true;

	protected override void DoInitialize() {
		// Needs a DPRaycastReceiver on this object or a child.
		GetComponentInChildren<DPRaycastReceiver>().OnTouch += HandleOnTouch;
	}

	private void HandleOnTouch (DPRaycastHit touch) {
		ItemDraggable item;
		if (DoGenerate(out item)) {
			if (autoStartDrag) {
				item.Drag.ForceStartDragging(touch);
			}
		}
	}
}
