/*
 * An attach area whose items follow the area's own state and stack in draw order as they arrive.
 * It remembers the order of the first item and renumbers all items from it when an action is
 * interrupted.
 */
using DRATEREX.Town.Core;
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1ChestInsideArea : ActionAreaAttach
    {
        /// <summary>
        /// Stays int.MinValue until an item is sorted while the area holds exactly one object.
        /// </summary>
        private int basicOrder = int.MinValue;

        protected override void OnItemPositioned(ItemDraggable itemDraggable)
        {
            base.OnItemPositioned(itemDraggable);
            itemDraggable.ToggleObject(currentState);
            itemDraggable.gameObject.SetActive(currentState == ObjectState.Active);
        }

        protected override void SortInArea(ISortingProxy sortingProxy, Vector2 position)
        {
            base.SortInArea(sortingProxy, position);
            int layer = sortingProxy.GetSortingLayerValue();
            // The order is offset by the object count minus one. For example, a proxy order of 10
            // with three objects gives 12, and with one object the offset is zero.
            int order = sortingProxy.GetOrderInLayer() + PossessedObjects.Count-1;
            sortingProxy.SetSortingLayerValueAndOrder(layer, order);
            if (PossessedObjects.Count == 1)
            {
                basicOrder = order;
            }
        }

        protected override void OnActionInterrupted(ItemDraggable itemDraggable)
        {
            base.OnActionInterrupted(itemDraggable);
            // Items are renumbered from basicOrder by list index, so orders stay consecutive in
            // list order. For example, basicOrder 10 gives 10, 11, 12.
            for(int i = 0; i < PossessedObjects.Count; i++)
            {
                SaveableObject item = PossessedObjects[i];
                int layer = item.GetSortingLayerValue();
                int order = basicOrder + i;
                item.SetSortingLayerValueAndOrder(layer, order);
            }
        }
    }
}
