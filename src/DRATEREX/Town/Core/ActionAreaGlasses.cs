namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Face slot that takes glasses only; new glasses push the old ones off like any swap slot.
    /// </summary>
    public class ActionAreaGlasses : ActionAreaSwap
    {
        public override bool CanItemTriggerArea(ItemDraggable item, bool ignoreActiveStatus = false)
        {
            return item is ItemGlasses && base.CanItemTriggerArea(item, ignoreActiveStatus);
        }
    }
}
