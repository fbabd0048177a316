/// <summary>
/// Accepts an item only if it is an Animal whose visual is a child, then applies the base slot
/// rules.
/// </summary>
public class BabyCarAreaSlot : ActionAreaAttachSlot {
    public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false) {
        Animal animal = item as Animal;
        if (animal == null || !animal.AnimalVisual.IsChild) return false;
        return base.CanItemTriggerArea(item, ignoreActiveStatus);
    }
}
