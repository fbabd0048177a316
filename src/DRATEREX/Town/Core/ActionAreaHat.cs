namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Head slot that takes hats only; a new hat pushes the old one off like any swap slot.
    /// </summary>
    public class ActionAreaHat : ActionAreaSwap
    {
        public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
        {
            return item is ItemHat && base.CanItemTriggerArea(item, ignoreActiveStatus);
        }
    }
}
