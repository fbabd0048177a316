/// <summary>
/// Called with the item when an ItemTweener animation completes.
/// </summary>
public delegate void ItemTweenerCallback(ItemDraggable itemDraggable);
