/*
 * Keeps one generated item ready. Once the scene finishes initializing, it generates an item and
 * passes it to the target area if that area accepts it. As soon as the item starts being dragged,
 * it generates a replacement.
 */
using UnityEngine;

public class ItemAutoGenerator : ItemGenerator {
	[SerializeField]
	private ActionAreaAttach targetArea;
	[SerializeField]
	private bool generateOnInitialize = true;
	
	protected ItemDraggable currentItem;

	protected override void DoInitialize() {
		if (Application.isPlaying && generateOnInitialize) {
			LocalSceneManager.Instance.OnSceneInitialized += TryGenerateItem;
		}
	}

	private void OnDestroy() {
		LocalSceneManager.Instance.OnSceneInitialized -= TryGenerateItem;
	}

	public void TryGenerateItem() {
		if (currentItem == null && DoGenerate(out currentItem)) {
			if (targetArea != null && targetArea.CanItemTriggerArea(currentItem)) {
				targetArea.TriggerAction(currentItem, true);
			}
			currentItem.OnItemDragStart += HandleOnItemDragStart;
		}
	}

	private void HandleOnItemDragStart (ItemDraggable item) {
		// Unsubscribing before clearing means later drags of the taken item no longer trigger
		// generation.
		currentItem.OnItemDragStart -= HandleOnItemDragStart;
		currentItem = null;
		TryGenerateItem();
	}
}
