/*
 * Extends the item effects with a combine effect that shares the renderer controller's sorting and
 * sits halfway between the steam and dripping heights.
 */
using UnityEngine;
using ZenvoRix;

public class ItemFoodVisualEffects : ItemDraggableVisualEffects {

	public override SortedRendererController RenderController {
		get {
			return base.RenderController;
		}
		set {
			base.RenderController = value;
			if (combineEffect != null) {
				combineEffect.SetSortingRendererController(renderController);
			}
		}
	}

	protected override void UpdateEffectPositions() {
		base.UpdateEffectPositions();
		if (combineEffect == null) {
			return;
		}
		// Example: steam at 1 and dripping at -1 give diff 2, so the combine effect sits at -1 + 1
		// = 0.
		float diff = steamEffect.transform.localPosition.y - drippingEffect.transform.localPosition.y;
		combineEffect.transform.localPosition = drippingEffect.transform.localPosition.CopyChangeY(drippingEffect.transform.localPosition.y + diff / 2);
	}

	[SerializeField]
	private EffectController combineEffect;
	public void ShowCombineEffect() {
		if(combineEffect != null) {
			combineEffect.Play();
		}
	}
}
